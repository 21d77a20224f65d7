/*
 * Blesses the piece that lands on this tile by playing the activation sound and the tile's effect,
 * then calling the piece modifier's Benediction. It then raises TileManager's
 * OnBenedictionTileUsed and sets BlessedTileUsed in DataManager's data.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class BenedictionTilePower : MonoBehaviour, ITilePower
    {
        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            // Under the TILE_EXHAUST strain a tile fires only once; otherwise PowerUsed is set but
            // never checked here.
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (currentTile.PowerUsed) return;
            }

            currentTile.PowerUsed = true;

            if (currentPiece == null)
            {
                Debug.LogError("CURRENT PIECE IS MISSING");
                return;
            }

            AudioManager.Play(AudioEvents.Benediction_Activation);

            currentTile.TileVisual.BenedictionEffect();
            currentPiece.Modifier.Benediction();

            SingletonMonoBehaviour<TileManager>.Instance.OnBenedictionTileUsed?.Invoke(currentPiece, currentTile);
            DataManager.Instance.Data.BlessedTileUsed = true;
        }
    }
}
