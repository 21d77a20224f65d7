/*
 * When a piece triggers this tile, a piece of the same type is added to the stock at the tile's
 * piece position after a short delay. TriggerPower stores the piece, type, position and tile in
 * fields. It then starts the coroutine, raises TileManager's phantom event and records the use.
 * After waiting, the coroutine plays the sound and the tile effect and may roll the resurrection
 * stone gambit. It adds the piece only if the stock has room.
 */
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PhantomTilePower : MonoBehaviour, ITilePower
    {
        
        private TileBehaviour m_CurrentTile;

        private PieceType m_Type = PieceType.NONE;
        private Vector3 m_Position = Vector3.zero;
        private BasePieceBehaviour m_Piece;

        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (currentTile.PowerUsed) return;
            }

            // The coroutine reads these fields after its delay, so it uses whatever the latest
            // trigger stored.
            m_Piece = currentPiece;
            currentTile.PowerUsed = true;
            // The type and position are taken at trigger time, so the added piece uses those
            // values rather than later ones.
            m_Type = currentPiece.GetPieceType();
            m_Position = currentTile.PlaceToPutPieces.position;
            m_CurrentTile = currentTile;
            StartCoroutine(CO_TriggerEffect());
            
            SingletonMonoBehaviour<TileManager>.Instance.OnPhantomTileUsed?.Invoke(currentPiece, currentTile);
            DataManager.Instance.Data.PhantomTileUsed = true;
        }

        private IEnumerator CO_TriggerEffect()
        {
            yield return new WaitForSeconds(0.2f);
            AudioManager.Play(AudioEvents.PhantomTile);
            m_CurrentTile.GetComponent<TileVisual>().PhantomEffect();
            
            // Passed to AddPiece; only a successful resurrection stone roll sets it to false.
            bool shouldDecrementPieceInfectionCount = true;
            if (SingletonMonoBehaviour<GambitManager>.Instance.ResurrectionStone)
            {
                if (SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1f, 4f, "RESURRECTION_STONE_CHANCE"))
                {
                    shouldDecrementPieceInfectionCount = false;
                    SingletonMonoBehaviour<GambitManager>.Instance.OnResurrectionStoneUsed?.Invoke();

                    if (m_Piece != null)
                    {
                        m_Piece.VisualEffect.ResurrectionStoneEffect();
                        // Cleared so the stone effect is not replayed on this stored piece.
                        m_Piece = null;
                    }
                }
                else
                {
                    // A failed roll only raises the no-luck event; the infection-count flag stays
                    // true.
                    SingletonMonoBehaviour<GambitManager>.Instance.OnResurrectionStoneUsedNoLuck?.Invoke();
                }
                
            }

            // With no free stock room, no piece is added, although the sound, effects and events
            // above have already fired.
            if (SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable())
            {

                SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_Type, m_Position, false, false, shouldDecrementPieceInfectionCount, false
                    );
            }
        }
    }
}
