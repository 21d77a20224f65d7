/*
 * Holds inspector-configured game data in a single scene component: run length, UI and gameplay
 * colors, enemy outline materials, and lookup tables keyed by piece type, tile type, rarity,
 * strain, boss and gambit focus. Most lookups use TryGetValue and return null or -1 when an entry
 * is missing, but GetTileSprite and GetPieceMovementVisual index their tables directly. The
 * description builders read localized text from LocalizationManager, fill placeholders from the
 * current state of ChessDataManager or GambitManager, and pass the result through
 * RewriteDescription last. The strain lock checks read unlock flags from Core.DataManager's Data
 * on every call, so they reflect the latest saved progress without caching.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sytavio.CHE
{
    /// <summary>
    /// Inherits from Core.SingletonMonoBehaviour so that other code can reach one shared Library
    /// through Library.Instance. Nothing in it changes at runtime except through the public
    /// setters.
    /// </summary>
    public class Library : Core.SingletonMonoBehaviour<Library>
    {
        /// <summary>
        /// FormerlySerializedAs lets values stored under the serialized name StepPerBlitz load into
        /// this field. Without it, scenes or prefabs holding that key would fall back to the
        /// default of 5.
        /// </summary>
        [FormerlySerializedAs("StepPerBlitz")]
        [HeaderAttribute("RUN SETTINGS")]
        public int StepPerRound = 5;
        public int RoundPerRun = 5;
        [HeaderAttribute("SELECTION COLOR")]
        [SerializeField] private Color m_PlayerColor = Color.black;
        [HeaderAttribute("ENEMY MATERIAL")]
        public Material DefaultEnemyMaterial = null;
        public Material EliteOutlineMaterial = null;
        public Material MagicianOutlineMaterial = null;
        public Material CrumblerOutlineMaterial = null;
        public Material InvokerOutlineMaterial = null;
        public Material StasisOutlineMaterial = null;
        
        [HeaderAttribute("COLORS")]
        public Color CanBuyColor = Color.white;
        public Color CanNotBuyColor = Color.white;
        public Color CanNotBuyColorIcon = Color.white;

        [HeaderAttribute("PIECES")]
        [SerializeField] private Color m_PawnColor = Color.black;
        public Color PawnColor => m_PawnColor;
        [SerializeField] private Color m_RookColor = Color.black;
        public Color RookColor => m_RookColor;
        [SerializeField] private Color m_KnightColor = Color.black;
        public Color KnightColor => m_KnightColor;
        [SerializeField] private Color m_BishopColor= Color.black;
        public Color BishopColor => m_BishopColor;
        [SerializeField] private Color m_QueenColor = Color.black;
        public Color QueenColor => m_QueenColor;
        [SerializeField] private Color m_KingColor = Color.black;
        public Color KingColor => m_KingColor;
        public Color PlayerColor { get => m_PlayerColor; set => m_PlayerColor = value; }

        [HeaderAttribute("MONEY")]
        [SerializeField] private Color m_MoneyColor = Color.black;
        public Color MoneyColor => m_MoneyColor;
        [HeaderAttribute("PIECE TYPE")]
        [SerializeField] private Color m_WoodenColor = Color.black;
        public Color WoodenColor => m_WoodenColor;
        [SerializeField] private Color m_SpecialPiece= Color.black;
        public Color SpecialPiece { get => m_SpecialPiece; set => m_SpecialPiece = value; }
        [SerializeField] private Color m_GoldenColor = Color.black;
        public Color GoldenColor => m_GoldenColor;

        [SerializeField] private Color m_SilverColor = Color.black;
        public Color SilverColor => m_SilverColor;
        
        [HeaderAttribute("TILE TYPE")]
        [SerializeField] private Color m_WhiteTileColor = Color.black;
        public Color WhiteTileColor { get => m_WhiteTileColor; set => m_WhiteTileColor = value; }
        [SerializeField] private Color m_BlackTileColor = Color.black;
        public Color BlackTileColor { get => m_BlackTileColor; set => m_BlackTileColor = value; }

        [HeaderAttribute("PROMOTION")] 
        [SerializeField] private Color m_PromotionColor = Color.black;
        public Color PromotionColor { get => m_PromotionColor; set => m_PromotionColor = value; }

        [HeaderAttribute("CHANCE")] 
        [SerializeField] private Color m_ChanceColor = Color.black;
        public Color ChanceColor { get => m_ChanceColor; set => m_ChanceColor = value; }

        [HeaderAttribute("GAMEPLAY")]
        [SerializeField] private Color m_WaitColor = Color.black;
        public Color WaitColor => m_WaitColor;
        [SerializeField] private Color m_LandingColor = Color.black;
        public Color LandColor => m_LandingColor;
        [SerializeField] private Color m_ConsideredAsColor = Color.black;
        public Color ConsideredAs => m_ConsideredAsColor;

        [HeaderAttribute("TILE COLORS")]
        [SerializeField] private Color m_ShieldTileColor = Color.black;
        public Color ShieldTileColor => m_ShieldTileColor;
        [SerializeField] private Color m_BlessTileColor = Color.black;
        public Color BlessTileColor => m_BlessTileColor;
        [SerializeField] private Color m_TrapTileColor = Color.black;
        public Color TrapTileColor => m_TrapTileColor;
        [SerializeField] private Color m_GoldTileColor = Color.black;
        public Color GoldTileColor => m_GoldTileColor;
        [SerializeField] private Color m_PhantomTileColor = Color.black;
        public Color PhantomTileColor => m_PhantomTileColor;
        
        [HeaderAttribute("SPECIAL COLORS")]
        [SerializeField] private Color m_GambitColor = Color.black;
        public Color GambitColor { get => m_GambitColor; set => m_GambitColor = value; }
        [SerializeField] private Color m_TokenGambit = Color.black;
        public Color TokenGambit { get => m_TokenGambit; set => m_TokenGambit = value; }
        [SerializeField] private Color m_ChessPieces = Color.black;
        public Color ChessPieces { get => m_ChessPieces; set => m_ChessPieces = value; }
        
        [HeaderAttribute("BOSSES")] 
        [SerializeField] private Color m_FinalBossColor = Color.black;
        public Color FinalBossColor { get => m_FinalBossColor; set => m_FinalBossColor = value; }


        /// <summary>
        /// Maps each Boss value to a GameObject reference. The field defaults to null, so it must
        /// be assigned in the inspector before BossPerName is read.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<Boss, GameObject> m_BossPerName = default;
        public Core.SerializableDictionary<Boss, GameObject> BossPerName { get => m_BossPerName; set => m_BossPerName = value; }
        [SerializeField] private float m_BossCinematicDelay = 12;
        public float BossCinematicDelay { get => m_BossCinematicDelay; set => m_BossCinematicDelay = value; }

        
        [HeaderAttribute("STRAINS")]
        [SerializeField] private Core.SerializableDictionary<Strain, StrainInfo> StrainInfos = new Core.SerializableDictionary<Strain, StrainInfo>();
        public Core.SerializableDictionary<Strain, StrainInfo> StrainInfo { get => StrainInfos; set => StrainInfos = value; }
        
        [SerializeField] private Core.SerializableDictionary<StrainBonus, StrainInfo> m_StrainInfoBonus = new Core.SerializableDictionary<StrainBonus, StrainInfo>();
        public Core.SerializableDictionary<StrainBonus, StrainInfo> StrainInfoBonus { get => m_StrainInfoBonus; set => m_StrainInfoBonus = value; }
        
        [Space(5f)]
        [SerializeField] private Core.SerializableDictionary<PieceType, Sprite> m_PieceMovement = default;
        
        /// <summary>
        /// Read by GetSprite, which returns null for a piece type with no entry.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<PieceType, Sprite> m_SpritePerPiece = default;
        [SerializeField] private Core.SerializableDictionary<PieceType, int> m_PromotionCostPerPiece = default;
        public Core.SerializableDictionary<PieceType, int> PromotionCostPerPiece { get =>  m_PromotionCostPerPiece ; set => m_PromotionCostPerPiece = value; }
        /// <summary>
        /// Despite its name, this table is keyed by TileType and is read by GetTileSprite.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<TileType, Sprite> m_TileSpritePerPiece = default;
        /// <summary>
        /// The property is declared before its backing field, which changes nothing; both refer to
        /// m_ColorlessSpritePerPiece.
        /// </summary>
        public Core.SerializableDictionary<PieceType, Sprite> ColorlessSpritePerPiece { get => m_ColorlessSpritePerPiece ; set => m_ColorlessSpritePerPiece = value; }
        [SerializeField] private Core.SerializableDictionary<PieceType, Sprite> m_ColorlessSpritePerPiece = default;
        
        /// <summary>
        /// Read by GetPrice, where a missing entry yields -1 instead of an exception.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<PieceType, int> m_PricePerPiece = default;
        /// <summary>
        /// The white and black tables are chosen in GetPiece by PieceColor, so each piece type
        /// needs an entry in both for both sides to resolve.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<PieceType, BasePieceBehaviour> m_PiecePerType_W = default;
        [SerializeField] private Core.SerializableDictionary<PieceType, BasePieceBehaviour> m_PiecePerType_B = default;
        [SerializeField] private Core.SerializableDictionary<PieceType, SO_PiecesInfo> m_PieceInfoPerType = default;

        [SerializeField] private Core.SerializableDictionary<Rarity, RarityColor> m_ColorPerRarity= default;
        public Core.SerializableDictionary<Rarity, RarityColor> ColorPerRarity { get => m_ColorPerRarity ; set => m_ColorPerRarity = value; }

        /// <summary>
        /// The values are keys into the localization "focus" section, used by EugenicsDescription,
        /// not display text.
        /// </summary>
        [SerializeField] private Core.SerializableDictionary<Gambit_Focus, string> m_NamePerFocus= default;
        
        [HeaderAttribute("SELL")]
        public float HoldToSellDay = .4f;

        public Sprite GetSprite(PieceType pieceType)
        {
            // Returns null for an unmapped type, so callers must check the result before use.
            return m_SpritePerPiece.TryGetValue(pieceType, out var sprite) ? sprite : null;
        }

        public BasePieceBehaviour GetPiece(PieceType pieceType, PieceColor pieceColor)
        {
            // Only BLACK selects the black table; every other PieceColor value falls through to
            // the white table.
            if (pieceColor == PieceColor.BLACK)
            {
                return m_PiecePerType_B.TryGetValue(pieceType, out var piece) ? piece : null;
            }
            else
            {
                return m_PiecePerType_W.TryGetValue(pieceType, out var piece) ? piece : null;
            }
        }
        
        public int GetPrice(PieceType pieceType)
        {
            // A result of -1 marks a piece type with no configured price, so callers need to tell
            // it apart from a real price of zero.
            return m_PricePerPiece.TryGetValue(pieceType, out var price) ? price : -1;
        }

        public SO_PiecesInfo GetInfo(PieceType pieceType)
        {
            return m_PieceInfoPerType.TryGetValue(pieceType, out var info) ? info : null;
        }
        
        /// <summary>
        /// Builds a TextMeshPro-style rich-text tag around the localized name. For a pawn whose
        /// PawnColor is (1, 0.5, 0), the result is "&lt;color=#FF8000&gt;" + name +
        /// "&lt;/color&gt;". ToHtmlStringRGB drops alpha, so transparency in the configured color
        /// is ignored.
        /// </summary>
        public string GetPieceNameWithColor(PieceType pieceType, bool plural = false)
        {
            var output = "<color=#";

            var color = Color.magenta;
            switch (pieceType)
            {
                case PieceType.PAWN:
                    color = PawnColor;
                    break;
                case PieceType.ROOK:
                    color = RookColor;
                    break;
                case PieceType.KNIGHT:
                    color = KnightColor;
                    break;
                case PieceType.BISHOP:
                    color = BishopColor;
                    break;
                case PieceType.QUEEN:
                    color = QueenColor;
                    break;
                case PieceType.KING:
                    color = KingColor;
                    break;
                // Types outside the six pieces get magenta. GetPieceName and GetPieceNamePlural
                // return "" for them, so the output is an empty tag, "<color=#FF00FF></color>".
                default:
                    color = Color.magenta;
                    break;
            }

            // Plural names come from the "focus" section and singular ones from the "piece"
            // section, through the two methods below.
            if (plural)
            {
                output += (ColorUtility.ToHtmlStringRGB(color) + ">" + GetPieceNamePlural(pieceType) + "</color>");
            }
            else
            {
                output += (ColorUtility.ToHtmlStringRGB(color) + ">" + GetPieceName(pieceType) + "</color>");
            }

            return output;
        }
        
        /// <summary>
        /// Looks up the singular name in the "piece" section of the current translation for each
        /// call, so a change of language shows up on the next call.
        /// </summary>
        public string GetPieceName(PieceType pieceType)
        {
            var output = "";
            switch (pieceType)
            {
                case PieceType.PAWN:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["pawn"];
                    break;
                case PieceType.ROOK:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["rook"];
                    break;
                case PieceType.KNIGHT:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["knight"];
                    break;
                case PieceType.BISHOP:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["bishop"];
                    break;
                case PieceType.QUEEN:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["queen"];
                    break;
                case PieceType.KING:
                    output = (string)LocalizationManager.Instance.GetTraduction()["piece"]["king"];
                    break;
                default:
                    // Returns directly and skips the localization lookup for any type that is not
                    // one of the six pieces.
                    return ("");
            }

            return output;
        }
        
        /// <summary>
        /// Uses the "focus" section, the same section EugenicsDescription reads its placeholder
        /// from, with keys such as "pawns" and "kings".
        /// </summary>
        public string GetPieceNamePlural(PieceType pieceType)
        {
            var output = "";
            switch (pieceType)
            {
                case PieceType.PAWN:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["pawns"];
                    break;
                case PieceType.ROOK:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["rooks"];
                    break;
                case PieceType.KNIGHT:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["knights"];
                    break;
                case PieceType.BISHOP:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["bishops"];
                    break;
                case PieceType.QUEEN:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["queens"];
                    break;
                case PieceType.KING:
                    output = (string)LocalizationManager.Instance.GetTraduction()["focus"]["kings"];
                    break;
                default:
                    return ("");
            }

            return output;
        }

        /// <summary>
        /// Fills two placeholders in the dragon egg text. Every "&amp;" becomes the colored name of
        /// the current DragonEggRarity, and every "|" becomes the colored name of the rarity it
        /// advances to. ColorPerRarity supplies RarityName, which is then used as the key into the
        /// "rarity-colored" section.
        /// </summary>
        public string DragonEggDescription()
        {
            var output = (string) LocalizationManager.Instance.GetTraduction()["gambit"]["dragon-egg_description"];
            Debug.Log("text = " + output);
            
            var replacer = (string) LocalizationManager.Instance.GetTraduction()["rarity-colored"][ColorPerRarity[ChessDataManager.Instance.DragonEggRarity].RarityName];
            output = output.Replace("&", replacer);

            var nextRarity = Rarity.COMMON;

            // The rarities advance in a cycle: COMMON goes to RARE, RARE to EPIC, EPIC to
            // LEGENDARY, and LEGENDARY back to COMMON. STRAIN also leads to COMMON, and any other
            // value throws before any "|" is replaced.
            switch (ChessDataManager.Instance.DragonEggRarity)
            {
                case Rarity.COMMON:
                    nextRarity = Rarity.RARE;
                    break;
                case Rarity.RARE:
                    nextRarity = Rarity.EPIC;
                    break;
                case Rarity.EPIC:
                    nextRarity = Rarity.LEGENDARY;
                    break;
                case Rarity.LEGENDARY:
                    nextRarity = Rarity.COMMON;
                    break;
                case Rarity.STRAIN:
                    nextRarity = Rarity.COMMON;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The next rarity also needs an entry in ColorPerRarity, because it is read the same
            // way as the current one.
            replacer = (string)LocalizationManager.Instance.GetTraduction()["rarity-colored"][ColorPerRarity[nextRarity].RarityName];
            output = output.Replace("|", replacer);
            
            Debug.Log("text replaced = " + output);
            
            // RewriteDescription runs after both substitutions, so the inserted rarity text passes
            // through it along with the base description.
            output = LocalizationManager.Instance.RewriteDescription(output);
            
            Debug.Log("text rewrote = " + output);
            
            return output;
        }
        
        /// <summary>
        /// Fetches the translation once and reuses it. The current GambitFocus is mapped through
        /// m_NamePerFocus to a key in the "focus" section, whose text replaces every "&amp;" in the
        /// eugenics description.
        /// </summary>
        public string EugenicsDescription()
        {
            var traduction = LocalizationManager.Instance.GetTraduction();
            
            var output = (string)traduction["gambit"]["eugenics_description"];
            
            var replacer = (string)traduction["focus"][m_NamePerFocus[GambitManager.Instance.GambitFocus]];
            output = output.Replace("&", replacer);
            
            output = LocalizationManager.Instance.RewriteDescription(output);

            return output;
        }
        
        /// <summary>
        /// Replaces every "&amp;" in the copycat description with the piece's entry from the
        /// "sprite" section, followed by a space and the colored plural name. For QUEEN this is the
        /// sprite text, a space, then the queens name in a color tag tinted with QueenColor.
        /// </summary>
        public string CopyCatDescription()
        {
            var traduction = LocalizationManager.Instance.GetTraduction();
            
            var output = (string)traduction["gambit"]["copycat_description"];

            var replacer = "";
            switch (GambitManager.Instance.CopyCatPieceType)
            {
                case PieceType.PAWN:
                    replacer = (string)traduction["sprite"]["pawn"];
                    break;
                case PieceType.ROOK:
                    replacer = (string)traduction["sprite"]["rook"];
                    break;
                case PieceType.KNIGHT:
                    replacer = (string)traduction["sprite"]["knight"];
                    break;
                case PieceType.BISHOP:
                    replacer = (string)traduction["sprite"]["bishop"];
                    break;
                case PieceType.QUEEN:
                    replacer = (string)traduction["sprite"]["queen"];
                    break;
                case PieceType.KING:
                    replacer = (string)traduction["sprite"]["king"];
                    break;
                // Any CopyCatPieceType other than the six pieces throws here, before
                // GetPieceNameWithColor could produce its magenta fallback.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Passing true gives the plural form, so the colored name is read from the "focus"
            // section.
            replacer += " " + GetPieceNameWithColor(GambitManager.Instance.CopyCatPieceType, true);

            output = output.Replace("&", replacer);
            
            output = LocalizationManager.Instance.RewriteDescription(output);

            return output;
        }

        /// <summary>
        /// Indexes the table directly instead of using TryGetValue, so it has no null fallback like
        /// GetSprite has.
        /// </summary>
        public Sprite GetTileSprite(TileType tile)
        {
            return m_TileSpritePerPiece[tile];
        }
        
        /// <summary>
        /// Returns true when the saved unlock flag for the strain is false. Each case inverts one
        /// flag, and CRUMBLE_STOCK_TO_BOARD reads the HeavyLanding flag. Any strain not listed here
        /// counts as unlocked.
        /// </summary>
        public bool IsStrainLocked(Strain strain)
        {
            var data = Core.DataManager.Instance.Data;
            return strain switch
            {
                Strain.BIG_CRUMBLE => !data.Strain_BigCrumble_Unlocked,
                Strain.RANDOM_PROMOTION => !data.Strain_RandomPromotion_Unlocked,
                Strain.QUEEN_ARMY => !data.Strain_QueenArmy_Unlocked,
                Strain.CRUMBLE_STOCK_TO_BOARD => !data.Strain_HeavyLanding_Unlocked,
                Strain.DIFFICULT_START => !data.Strain_DifficultStart_Unlocked,
                Strain.LOCKS => !data.Strain_Locks_Unlocked,
                Strain.COSTLY_PROMOTION => !data.Strain_CostlyPromotion_Unlocked,
                Strain.MODIFICATOR_ARMY => !data.Strain_ModificatorArmy_Unlocked,
                Strain.NO_HERO => !data.Strain_NoHero_Unlocked,
                Strain.TILE_EXHAUST => !data.Strain_TileExhaust_Unlocked,
                _ => false
            };
        }
        
        /// <summary>
        /// Works like IsStrainLocked for bonuses. BROKEN_WHEEL is never locked, and values not
        /// listed here also count as unlocked.
        /// </summary>
        public bool IsStrainBonusLocked(StrainBonus strain)
        {
            var data = Core.DataManager.Instance.Data;
            return strain switch
            {
                StrainBonus.COOL_START => !data.Bonus_CoolStart_Unlocked,
                StrainBonus.BROKEN_WHEEL => false,
                StrainBonus.POCKET_MONEY => !data.Bonus_PocketMoney_Unlock,
                StrainBonus.MODIFIED_TILE => !data.Bonus_ModifiedTile_Unlock,
                _ => false
            };
        }

        /// <summary>
        /// Like GetTileSprite, this reads the table through its indexer, with no null fallback.
        /// </summary>
        public Sprite GetPieceMovementVisual(PieceType pieceType)
        {
            return m_PieceMovement[pieceType];
        }
    }
}
