/*
 * Curses the piece that lands on this tile by stripping its blessing and its protection, each with
 * its own visuals. It then raises TileManager's OnCursedTileUsed, and also
 * OnCursedTileWithNoEffectUsed when the piece had neither. Under the TILE_EXHAUST strain the tile
 * acts only once.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class CursedTilePower : MonoBehaviour, ITilePower
    {
        public void TriggerPower(TileBehaviour currentTile, TileBehaviour previousTile, BasePieceBehaviour currentPiece)
        {
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
            {
                if (currentTile.PowerUsed) return;
            }

            // PowerUsed is set before the null check, so a call with no piece still uses up an
            // exhausting tile.
            currentTile.PowerUsed = true;

            if (currentPiece == null)
            {
                Debug.LogError("CURRENT PIECE IS MISSING");
                return;
            }

            AudioManager.Play(AudioEvents.S_CursedTile_Used, false, Random.Range(0.9f, 1.2f));
            currentTile.TileVisual.CurseEffect();

            // The curse takes away the blessing and the protection of the piece that lands here
            bool hasEffect = false;
            PieceModifier modifier = currentPiece.Modifier;

            // Blessing and protection are checked independently, so a piece that has both loses
            // both in one landing.
            if (modifier.IsBenediction)
            {
                modifier.BenedictionDurationCounter = 1000;
                modifier.IsBenediction = false;
                currentPiece.VisualEffect.HideBenediction();
                currentPiece.VisualEffect.UnBlessEffect();
                hasEffect = true;
            }

            if (modifier.IsProtected)
            {
                modifier.ProtectionDurationCounter = 1000;
                modifier.IsProtected = false;
                currentPiece.VisualEffect.HideShield();
                currentPiece.VisualEffect.UnProtectEffect();
                hasEffect = true;
            }

            // OnCursedTileUsed fires whether or not anything was removed, after both flags are
            // cleared, so listeners see the piece's new state.
            SingletonMonoBehaviour<TileManager>.Instance.OnCursedTileUsed?.Invoke(currentPiece, currentTile);

            if (!hasEffect)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnCursedTileWithNoEffectUsed?.Invoke();
            }
        }
    }
}
