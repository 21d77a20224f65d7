/*
 * Traps pieces reported by EnemyManager's move and capture events when they land on this tile, so
 * TriggerPower does nothing here. Start caches the tile and subscribes to both events, and
 * OnDestroy removes the handlers. Both events lead to one handler. It ignores other tiles and
 * respects the TILE_EXHAUST strain, then raises TileManager's hunter event. If the tile is flagged
 * as hunter, it also plays the effect and sound and traps the piece.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class HunterTilePower : MonoBehaviour, ITilePower
    {
        private TileBehaviour m_Tile = default;
        public TileBehaviour Tile
        {
            get { return m_Tile; }
            set { m_Tile = value; }
        }

        private void Start()
        {
            Tile = GetComponent<TileBehaviour>();
            
            SingletonMonoBehaviour<EnemyManager>.Instance.OnMove += CaptureEffect;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += CaptureEffect;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnMove -= CaptureEffect;
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= CaptureEffect;
            }
        }

        /// <summary>
        /// The capture overload drops the captured piece and reuses the plain move logic.
        /// </summary>
        private void CaptureEffect(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            CaptureEffect(piece, tile);
        }

        private void CaptureEffect(BasePieceBehaviour piece, TileBehaviour tile)
        {
            // Ici on ne check pas si tile est le current tile du joueur, parce que les movements des ennemis
            // peuvent avoir lieu lors de l'animation de mouvement du joueur sur le hunter tile. Ca change le
            // current tile, et achtung.

            if (tile != Tile) return; 

            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (tile.PowerUsed) return;
            }
            
            // The event and the HunterTileUsed flag happen before the IsHunter check, so they
            // occur even when the tile is not flagged as hunter.
            SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed?.Invoke(piece, tile);
            DataManager.Instance.Data.HunterTileUsed = true;
            
            if (tile == Tile && tile.IsHunter)
            {
                tile.GetComponent<TileVisual>().HunterEffect();
                AudioManager.Play(AudioEvents.TrapTile, false, null, null, 0f, 0.3f);
                
                piece.Modifier.Trap();
                // Marks the power as used, so under TILE_EXHAUST later pieces landing here are not
                // trapped.
                tile.PowerUsed = true;
            }
        }

        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            
        }
    }
}
