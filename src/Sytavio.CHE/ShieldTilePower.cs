/*
 * Protects the piece standing on the tile. It marks the tile's power as used, plays the shield
 * visual and sound, and applies the piece's protection modifier. It then raises TileManager's
 * protective-tile event and records the use in DataManager data.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ShieldTilePower : MonoBehaviour, ITilePower
    {
        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (currentTile.PowerUsed) return;
            }
            
            currentTile.PowerUsed = true;
            
            // With no piece, only an error is logged; no effect, sound, event or data flag
            // follows.
            if (currentPiece == null)
            {
                Debug.LogError("CURRENT PIECE IS MISSING");
                return;
            }
            
            currentTile.GetComponent<TileVisual>().ShieldEffect();
            
            currentPiece.Modifier.Protect();
            
            AudioManager.Play(AudioEvents.Shield_Activation);
            
            SingletonMonoBehaviour<TileManager>.Instance.OnProtectiveTileUsed?.Invoke(currentPiece, currentTile);
            DataManager.Instance.Data.ProtectiveTileUsed = true;
        }
    }
}
