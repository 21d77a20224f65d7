/*
 * Responds to the first special-tile use of any kind by converting one random board tile to that
 * same kind. After a conversion it shows the m_UsedTransform marker.
 * ChessDataManager.Alchemist_Used is the shared once-only flag: Behave sets it, and it is cleared
 * again when the state becomes BOARD_PLACEMENT or SHOP, or when this gambit is sold. Start shows
 * the marker at full size if the flag is already set, so the used state carries across recreation
 * of this object.
 */
using System;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class Gambit_Alchemist : BaseGambit
    {
        [SerializeField] private Transform m_UsedTransform;
        
        private void Start()
        {
            // Each of the six tile-used events maps through a thin wrapper to Behave with its
            // TileType. Protective tiles map to SHIELD.
            TileManager.Instance.OnBenedictionTileUsed += BehaveBenediction;
            TileManager.Instance.OnGoldenTileUsed += BehaveGold;
            TileManager.Instance.OnHunterTileUsed += BehaveHunter;
            TileManager.Instance.OnProtectiveTileUsed += BehaveProtective;
            TileManager.Instance.OnPhantomTileUsed += BehavePhantom;
            TileManager.Instance.OnCursedTileUsed += BehaveCursed;
            GameManager.Instance.onStateChanged += Reset;
            SellManager.Instance.OnSellGambit += ResetSave;
            
            // Restores the used marker immediately, without a tween, when the flag is still set
            // from earlier.
            if (ChessDataManager.Instance.Alchemist_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        private void OnDestroy()
        {
            if (TileManager.Instance)
            {
                TileManager.Instance.OnBenedictionTileUsed -= BehaveBenediction;
                TileManager.Instance.OnGoldenTileUsed -= BehaveGold;
                TileManager.Instance.OnHunterTileUsed -= BehaveHunter;
                TileManager.Instance.OnProtectiveTileUsed -= BehaveProtective;
                TileManager.Instance.OnPhantomTileUsed -= BehavePhantom;
                TileManager.Instance.OnCursedTileUsed -= BehaveCursed;
            }
            
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
            
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetSave;
            }
        }

        /// <summary>
        /// Compares the sold gambit with the GambitBehaviour on this object, so selling another
        /// gambit leaves the flag alone.
        /// </summary>
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.Alchemist_Used = false;
            }
        }

        private void BehaveBenediction(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.BENEDICTION);
        }
        
        private void BehavePhantom(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.PHANTOM);
        }
        
        private void BehaveCursed(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.CURSED);
        }

        private void BehaveGold(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.GOLD);
        }
        
        private void BehaveHunter(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.HUNTER);
        }
        
        private void BehaveProtective(BasePieceBehaviour _, TileBehaviour __)
        {
            Behave(TileType.SHIELD);
        }

        private void Reset(State state)
        {
            // The once-only limit is renewed only on entry to these two states, and the marker
            // shrinks away over 0.3s.
            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                ChessDataManager.Instance.Alchemist_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void Behave(TileType tileType)
        {
            // The flag is set before the tile search, so a second tile event during the same
            // period is ignored even if the search finds nothing.
            if (ChessDataManager.Instance.Alchemist_Used)
                return;
            ChessDataManager.Instance.Alchemist_Used = true;
            
            SelectTilesToModify(tileType);
        }

        private void SelectTilesToModify(TileType tileType)
        {
            var board = BoardManager.Instance.Board;

            // The column range widens by one every 5 waves, starting at 5 and capped at 8. For
            // example, wave 12 gives 12/5 = 2, so 7, and wave 20 gives 4 + 5 = 9, capped to 8.
            int maxRange = Mathf.Min(8, (ChessDataManager.Instance.CurrentWave / 5 ) + 5);
            int maxRow = 5;

            // At most 100 rejected draws. The counter only grows on rejection, and the first
            // accepted tile ends the loop with break. If every draw is rejected, no tile changes.
            int loop = 100;
            int i = 0;
            while (i < loop)
            {
                int x = ChessDataManager.Instance.GetRandomOccurrence("ALCHEMIST", 0, maxRange);
                int y = ChessDataManager.Instance.GetRandomOccurrence("ALCHEMIST", 0, maxRow);

                // The board is indexed row first, so y is the row and x the column.
                var visual = board[y, x];

                // Fallen, mid-modification and inactive tiles are rejected and cost one attempt
                // each.
                if (visual.HasFell)
                {
                    ++i;
                    continue;
                }
                
                if (visual.TileVisual.IsModifying)
                {
                    ++i;
                    continue;
                }
                
                if (!visual.gameObject.activeInHierarchy)
                {
                    ++i;
                    continue;
                }
                
                // Becomes true when the tile already carries the effect being applied. Any
                // TileType outside these six throws.
                bool hasSpecialEffect = false;

                switch (tileType)
                {
                    case TileType.GOLD:
                        if (!visual.IsGolden)
                            break;

                        hasSpecialEffect = true;
                        break;
                    case TileType.BENEDICTION:
                        if (!visual.IsBenediction)
                            break;

                        hasSpecialEffect = true;
                        break;
                    case TileType.SHIELD:
                        if (!visual.IsProtection)
                            break;

                        hasSpecialEffect = true;
                        break;
                    case TileType.HUNTER:
                        if (!visual.IsHunter)
                            break;

                        hasSpecialEffect = true;
                        break;
                    case TileType.PHANTOM:
                        if (!visual.IsPhantom)
                            break;

                        hasSpecialEffect = true;
                        break;
                    case TileType.CURSED:
                        if (!visual.IsCursed)
                            break;
                        
                        hasSpecialEffect = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(tileType), tileType, null);
                }

                // A tile is skipped only when it is both modified and already of this kind. A tile
                // modified with a different effect is converted.
                if (visual.IsModified() && hasSpecialEffect)
                {
                    ++i;
                    continue;
                }
                
                switch (tileType)
                {
                    case TileType.GOLD:
                        visual.TurnToGold();
                        break;
                    case TileType.BENEDICTION:
                        visual.TurnToBenediction();
                        break;
                    case TileType.SHIELD:
                        visual.TurnToShield();
                        break;
                    case TileType.HUNTER:
                        visual.TurnToHunter();
                        break;
                    case TileType.PHANTOM:
                        visual.TurnToPhantom();
                        break;
                    case TileType.CURSED:
                        visual.TurnToCursed();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(tileType), tileType, null);
                }
                
                // Runs the tile's own alchemist effect, then this gambit's Trigger for the marker
                // and gambit effect.
                visual.TileVisual.AlchemistEffect();
                Trigger();

                break;
            }
        }

        public override void Trigger()
        {
            // Pops the used marker in with an OutBack ease over 0.3s.
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            VisualEffect();
        }
    }
}
