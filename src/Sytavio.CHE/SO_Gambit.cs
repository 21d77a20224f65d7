/*
 * A ScriptableObject asset, created from the CHE/Gambit asset menu, that holds one gambit's data
 * as read-only properties over inspector fields. RunInfoCanvas counts a gambit as unlocked when
 * its ID appears in the save's unlocked list. No member changes at run time. The Focus property
 * hands out the serialized list itself, so a caller that edits it edits the asset's list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// The data of a gambit: its id, texts keys, visual, rarity, focus, price and the keywords its description shows.
    /// </summary>
    [CreateAssetMenu(fileName = "SO_Gambit", menuName = "CHE/Gambit")]
    public class SO_Gambit : ScriptableObject
    {
        #region SerializeFields

        [Header("INFOS")]
        [SerializeField] private string m_ID;
        [SerializeField] private string m_GambitName;
        [SerializeField] private string m_GambitDescription;
        [SerializeField] private Sprite m_GambitVisual;
        [SerializeField] private int m_Gambit_Library_Index;

        [Header("SHOP")]
        [SerializeField] private Rarity m_Rarity;
        /// <summary>
        /// Starts as an empty list, so a new asset with no focus entries yields an empty list
        /// rather than null.
        /// </summary>
        [SerializeField] private List<Gambit_Focus> m_Focus = new List<Gambit_Focus>();
        [SerializeField] private int m_PriceCost;

        [Header("UNLOCK")]
        [SerializeField] private Unlock_Infos m_UnlockInfos;
        [SerializeField] private int m_GambitToUnlockToHaveAHint;

        [Header("KEYWORDS")]
        [SerializeField] private bool m_ShowBless;
        [SerializeField] private bool m_ShowBlessedTile;
        [SerializeField] private bool m_ShowConsideredAs;
        [SerializeField] private bool m_ShowGolden;
        [SerializeField] private bool m_ShowGoldenTile;
        [SerializeField] private bool m_ShowLanding;
        [SerializeField] private bool m_ShowPhantom;
        [SerializeField] private bool m_ShowPhantomTile;
        [SerializeField] private bool m_ShowPromotion;
        [SerializeField] private bool m_ShowProtect;
        [SerializeField] private bool m_ShowProtectedTile;
        [SerializeField] private bool m_ShowTrap;
        [SerializeField] private bool m_ShowTrapTile;
        [SerializeField] private bool m_ShowWait;

        #endregion

        #region Properties

        public string ID => m_ID;
        public string GambitName => m_GambitName;
        public string GambitDescription => m_GambitDescription;
        public Sprite GambitVisual => m_GambitVisual;
        public int Gambit_Library_Index => m_Gambit_Library_Index;
        public Rarity Rarity => m_Rarity;
        /// <summary>
        /// Returns the serialized list itself, not a copy.
        /// </summary>
        public List<Gambit_Focus> Focus => m_Focus;
        public int PriceCost => m_PriceCost;
        public Unlock_Infos UnlockInfos => m_UnlockInfos;
        public int GambitToUnlockToHaveAHint => m_GambitToUnlockToHaveAHint;
        public bool ShowBless => m_ShowBless;
        public bool ShowBlessedTile => m_ShowBlessedTile;
        public bool ShowConsideredAs => m_ShowConsideredAs;
        public bool ShowGolden => m_ShowGolden;
        public bool ShowGoldenTile => m_ShowGoldenTile;
        public bool ShowLanding => m_ShowLanding;
        public bool ShowPhantom => m_ShowPhantom;
        public bool ShowPhantomTile => m_ShowPhantomTile;
        public bool ShowPromotion => m_ShowPromotion;
        public bool ShowProtect => m_ShowProtect;
        public bool ShowProtectedTile => m_ShowProtectedTile;
        public bool ShowTrap => m_ShowTrap;
        public bool ShowTrapTile => m_ShowTrapTile;
        public bool ShowWait => m_ShowWait;

        #endregion
    }
}
