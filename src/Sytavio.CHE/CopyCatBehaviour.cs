using Sytavio.Core;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When sold, this gambit replaces every white bishop with a new white piece of
    /// GambitManager.CopyCatPieceType.
    /// </summary>
    public class CopyCatBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            // While chaos mode is active, selling is refused. Only the cancel sound and particle
            // play, and no money, slot or piece changes.
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
                return;
            }
            AudioManager.Play(AudioEvents.Sell, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
            int price = SingletonMonoBehaviour<SellManager>.Instance.GetSellPriceGambit(Info);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, price);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(price);
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit?.Invoke(this);
            // The slot is cleared before the piece swap, so the sold gambit no longer occupies it.
            GetComponentInParent<GambitPlaceBehaviour>().CurrentGambit = null;
            bool changeStock = false;
            // Bishops are converted only while GambitManager.IsFull() is false. Otherwise the sale
            // just pays out.
            if (!SingletonMonoBehaviour<GambitManager>.Instance.IsFull())
            {
                foreach (BishopPieceBehaviour piece in FindObjectsOfType<BishopPieceBehaviour>())
                {
                    if (piece.PieceColor != PieceColor.WHITE) continue;
                    
                    TileBehaviour tile = null;

                    // Casts along +Z from the bishop, up to 20 units, against layer 6 only (1<<6 =
                    // 64), to find the tile it stands on.
                    RaycastHit2D hit = Physics2D.Raycast(
                        piece.transform.position,
                        Vector3.forward,
                        20, 
                        1<<6
                    );
                    if(hit.transform)
                        tile = hit.transform.GetComponent<TileBehaviour>();
                    
                    BasePieceBehaviour p = Instantiate(SingletonMonoBehaviour<Library>.Instance.GetPiece(SingletonMonoBehaviour<GambitManager>.Instance.CopyCatPieceType, PieceColor.WHITE), piece.transform.position - Vector3.forward, Quaternion.identity,
                        tile.PlaceToPutPieces);
                    
                    p.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = true;
                    SingletonMonoBehaviour<PieceManager>.Instance.CopyPieceCaractericstics(piece, p, tile);

                    if (piece.InStock)
                    {
                        changeStock = true;
                    }
                    // The old bishop is removed after 0.1 s, not in this frame.
                    Destroy(piece.gameObject, 0.1f);
                }
            }

            // The stock event fires once per sale, and only if at least one replaced bishop was in
            // stock.
            if (changeStock)
            {
                SingletonMonoBehaviour<StockManager>.Instance.OnUpdateStock?.Invoke();   
            }
            // 0.11 s is just longer than the 0.1 s destroy delay above.
            SingletonMonoBehaviour<PieceManager>.Instance.OnSellCopycat?.Invoke(0.11f);
            Destroy(gameObject);
        }
    }
}
