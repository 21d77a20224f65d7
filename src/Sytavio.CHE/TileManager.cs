/*
 * Tracks which special tile the player is about to place and applies it. One TileIs* call picks a
 * mode, and each ChangeTile call then converts a tile, lowers the matching gambit influence in
 * BuildBalanceManager and raises OnPlaceTile. It also keeps the hunter value, which
 * IncreaseHunterValue doubles and which goes back to 1 when a state change enters INGAME. Tile
 * colours are filtered through the Enigma, Yin and Yang gambits. Of the Action fields, only
 * OnPlaceTile, OnYinActivated and OnYangActivated are raised here; the rest are for other code to
 * raise and hear.
 */
using UnityEngine;
using Sytavio.Core;
using System;
using TMPro;

namespace Sytavio.CHE
{
    public class TileManager : SingletonMonoBehaviour<TileManager>
    {
        [SerializeField]
        private bool m_IsGold = false, m_IsShield = false;

        [SerializeField]
        private bool m_IsBenediction = false, m_IsHunter = false, m_IsPhantom = false;

        /// <summary>
        /// True while no special mode is chosen. Reset sets it and every TileIs* call clears it.
        /// </summary>
        [SerializeField]
        private bool m_Default = true;

        [SerializeField]
        private bool m_YinGambitActivated = false;

        [SerializeField]
        private bool m_YangGambitActivated = false;

        public bool YinGambitActivated {get{return this.m_YinGambitActivated;} set{this.m_YinGambitActivated = value;}}
        public bool YangGambitActivated {get{return this.m_YangGambitActivated;} set{this.m_YangGambitActivated = value;}}

        [SerializeField]
        private bool m_EnigmaGambitActivated = false;
        public bool EnigmaGambitActivated {get{return this.m_EnigmaGambitActivated;} set{this.m_EnigmaGambitActivated = value;}}

        public Action OnYinActivated;
        public Action OnYangActivated;
        public Action<BasePieceBehaviour,TileBehaviour> OnHunterTileUsed;
        public Action<BasePieceBehaviour,TileBehaviour> OnProtectiveTileUsed;
        public Action<BasePieceBehaviour,TileBehaviour> OnGoldenTileUsed;
        public Action<BasePieceBehaviour,TileBehaviour> OnBenedictionTileUsed;
        public Action<BasePieceBehaviour,TileBehaviour> OnPhantomTileUsed;
        public Action<BasePieceBehaviour,TileBehaviour> OnCursedTileUsed;
        public Action OnCursedTileWithNoEffectUsed;
        public Action<TileType> OnPlaceTile;
        public Action OnModifyTile;

        /// <summary>
        /// Starts at 1 and doubles on each IncreaseHunterValue call: 1, 2, 4, 8.
        /// </summary>
        private int m_HunterValue = 1;
        public int HunterValue {get{return this.m_HunterValue;} set{this.m_HunterValue = value;}}

        void Start()
        {
            GameManager.Instance.onStateChanged += ResetHunterTile;
        }

        void OnDestroy()
        {
            if(GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= ResetHunterTile;
            }
        }

        /// <summary>
        /// Returning from PAUSE or RUN_INFO is treated as resuming the same game, so the hunter
        /// value is kept. Any other change into INGAME starts it again at 1.
        /// </summary>
        void ResetHunterTile(State state)
        {
            if(GameManager.Instance.PreviousState == State.PAUSE) return;
            if(GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if(state == State.INGAME)
            {
                HunterValue = 1;
            }
        }

        /// <summary>
        /// Clears every special mode back to the plain tile. Unity also calls a method named Reset
        /// on a component when that component is reset in the editor.
        /// </summary>
        private void Reset()
        {
            m_IsGold = m_IsShield = m_IsBenediction = m_IsHunter = m_IsPhantom = false;
            m_Default = true;
        }

        /// <summary>
        /// Each TileIs* method calls Reset first, so exactly one mode is set at a time.
        /// </summary>
        public void TileIsGold()
        {
            Reset();
            m_IsGold = true;
            m_Default = false;
        }
        public void TileIsShield()
        {
            Reset();
            m_IsShield = true;
            m_Default = false;
        }
        public void TileIsBenediction()
        {
            Reset();
            m_IsBenediction = true;
            m_Default = false;
        }
        public void TileIsHunter()
        {
            Reset();
            m_IsHunter = true;
            m_Default = false;
        }
        public void TileIsPhantom()
        {
            Reset();
            m_IsPhantom = true;
            m_Default = false;
        }

        /// <summary>
        /// The chosen mode stays in force after the conversion, so consecutive calls convert each
        /// tile the same way until another TileIs* or Reset call. Checks run in the order shield,
        /// gold, benediction, hunter, phantom, so if serialized flags were set together the first
        /// one wins. Each special conversion takes 1 from that gambit's influence.
        /// </summary>
        public void ChangeTile(TileBehaviour tile)
        {
            TileType type = TileType.NULL;

            if(m_IsShield)
            {
                tile.TurnToShield(true);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.PROTECTIVE, -1);
                type = TileType.SHIELD;
            }
            else if(m_IsGold)
            {
                tile.TurnToGold(true);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.GOLDEN, -1);
                type = TileType.GOLD;
            }
            else if(m_IsBenediction)
            {
                tile.TurnToBenediction(true);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.BLESS, -1);
                type = TileType.BENEDICTION;
            }
            else if(m_IsHunter)
            {
                tile.TurnToHunter(true);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.TRAP, -1);
                type = TileType.HUNTER;
            }
            else if(m_IsPhantom)
            {
                tile.TurnToPhantom(true);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.PHANTOM, -1);
                type = TileType.PHANTOM;
            }
            else if(m_Default)
            {
                tile.TurnToDefault();
            }

            // A plain tile raises no OnPlaceTile, so listeners only hear of special tiles.
            if(m_Default) return;

            OnPlaceTile?.Invoke(type);
        }

        public void IncreaseHunterValue()
        {
            HunterValue *= 2;
        }

        /// <summary>
        /// Enigma first swaps the colour: BLACK becomes WHITE and anything else becomes BLACK. Yin
        /// or Yang may then flip the result through ChanceManager's roll with 1 and 3, raising its
        /// event. Example: with Enigma and Yin on, WHITE comes in, turns BLACK, and on a successful
        /// roll comes back as WHITE.
        /// </summary>
        public TileColor GetTileColor(TileColor tileColor)
        {
            if(EnigmaGambitActivated)
            {
                if(tileColor == TileColor.BLACK) tileColor = TileColor.WHITE;
                
                else tileColor = TileColor.BLACK;
            }

            // Because of the else, a single call makes at most one Yin or Yang roll.
            if(YinGambitActivated && tileColor == TileColor.BLACK)
            {
                if(ChanceManager.Instance.ComputeChance(1,3, "YIN_CHANCE"))
                {
                    OnYinActivated?.Invoke();
                    return TileColor.WHITE;
                }
            }

            else if(YangGambitActivated && tileColor == TileColor.WHITE)
            {
                if(ChanceManager.Instance.ComputeChance(1,3, "YANG_CHANCE"))
                {
                    OnYangActivated?.Invoke();
                    return TileColor.BLACK;
                }
            }

            return tileColor;
        }
    }
}
