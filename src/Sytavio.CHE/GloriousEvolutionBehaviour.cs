/*
 * Sells this gambit. In chaos mode the sale is refused with a cancel sound and a particle effect.
 * A real sale pays the SellManager price, raises OnSellGambit and frees the slot. Unless
 * GambitManager reports full, it then replaces every white pawn in the scene with a white queen on
 * the same tile before destroying the gambit.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class GloriousEvolutionBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, false, UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
            }
            else
            {
                AudioManager.Play(AudioEvents.Sell, false, UnityEngine.Random.Range(0.9f, 1.1f));
                int price = SingletonMonoBehaviour<SellManager>.Instance.GetSellPriceGambit(Info);
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, price);
                SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(price);

                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit?.Invoke(this);
                GetComponentInParent<GambitPlaceBehaviour>().CurrentGambit = null;

                // Set when any converted pawn was in stock, so OnUpdateStock fires once after the
                // loop rather than once per pawn.
                bool stockIsImpacted = false;

                // La reine est créée aux mêmes coordonnées, à la place de la / des pièces
                if(!SingletonMonoBehaviour<GambitManager>.Instance.IsFull())
                {
                    PawnPieceBehaviour[] pawns = FindObjectsOfType<PawnPieceBehaviour>();
                    foreach (PawnPieceBehaviour pawn in pawns)
                    {
                        if (pawn.PieceColor != PieceColor.WHITE)
                        {
                            // NE PAS CONVERTIR>!!!
                            continue;
                        }
                        TileBehaviour tile = null;
                        // Finds the tile under the pawn with a 2D raycast on layer mask 64; the
                        // queen is parented to that tile's PlaceToPutPieces.
                        RaycastHit2D hit = Physics2D.Raycast(pawn.transform.position, Vector3.forward, 20, 64);
                        if (hit.transform)
                        {
                            tile = hit.transform.GetComponent<TileBehaviour>();
                        }

                        BasePieceBehaviour newPiece;
                        // The queen is spawned one unit toward -z from the pawn, with its
                        // apparition animation enabled.
                        newPiece = Instantiate(SingletonMonoBehaviour<Library>.Instance.GetPiece(PieceType.QUEEN, PieceColor.WHITE), pawn.transform.position - Vector3.forward, Quaternion.identity, tile.PlaceToPutPieces);
                        newPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = true;
                        SingletonMonoBehaviour<PieceManager>.Instance.CopyPieceCaractericstics(pawn, newPiece, tile);
                        if (pawn.InStock)
                            stockIsImpacted = true;
                        // Removal is delayed by 0.1 s, so the pawn and its queen briefly exist
                        // side by side.
                        Destroy(pawn.gameObject, 0.1f);
                    }
                }
                
                if(stockIsImpacted)
                    SingletonMonoBehaviour<StockManager>.Instance.OnUpdateStock?.Invoke();

                // Invoked whether or not any pawn was converted.
                SingletonMonoBehaviour<PieceManager>.Instance.OnSellGreatEvolution?.Invoke(0.11f);

                Destroy(gameObject);
            }

            
        }
    }
}
