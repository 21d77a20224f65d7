/*
 * When triggered, turns the piece on the tile to gold through its modifier and visual effect. It
 * also plays the tile's gold effect, marks the tile's power as used, raises TileManager's
 * golden-tile event and records the use in DataManager data.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GoldTilePower : MonoBehaviour, ITilePower
    {
        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            // Under the TILE_EXHAUST strain, a tile whose power is already used does nothing;
            // otherwise the power can fire again.
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (currentTile.PowerUsed) return;
            }

            AudioManager.Play(AudioEvents.Shield_Activation);

            currentTile.PowerUsed = true;
            currentTile.TileVisual.GoldEffect();
            currentPiece.Modifier.TurnToGold();
            currentPiece.VisualEffect.TurnToGold();
            
            SingletonMonoBehaviour<TileManager>.Instance.OnGoldenTileUsed?.Invoke(currentPiece, currentTile);
            
            DataManager.Instance.Data.GoldenTileUsed = true;
        }
    }
}
