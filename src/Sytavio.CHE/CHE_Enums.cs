/*
 * Shared game enums for pieces, tiles, difficulty, gambits, strains, unlocks and input behaviour.
 * Unity serializes enum fields by integer value, so reordering or inserting implicitly numbered
 * members changes what saved data and inspector fields refer to.
 */
namespace Sytavio.CHE 
{
	/// <summary>
	/// Enum pour savoir de quelle couleur est la pièce
	/// </summary>
	public enum PieceColor
	{
        WHITE, 
        BLACK,
        /// <summary>
        /// NONE comes after the two colours, so it is 2, not 0.
        /// </summary>
        NONE
	}
	
	/// <summary>
	/// Idem pour la case
	/// </summary>
	public enum TileColor
	{
        WHITE, 
        BLACK 
	}
    
    public enum DIFFICULTY
    {
        /// <summary>
        /// CUSTOM sits outside the 0–5 range of the ranked levels, so code iterating 0 to 5 skips
        /// it.
        /// </summary>
        CUSTOM = -1,
        PAWN   = 0,
        ROOK   = 1,
        KNIGHT = 2,
        BISHOP = 3,
        QUEEN = 4,
        KING = 5,
    }
    
    [System.Serializable]
    [System.FlagsAttribute]
    public enum PressBehaviour
    {
        /// <summary>
        /// Flag values: Any is Short|Long (3), so a bitwise test such as (Any &amp; Short) != 0 is
        /// true. None is 4, not 0, so a zero value matches no named member.
        /// </summary>
        Short = (1 << 0),
        Long = (1 << 1),
        Any = (1 << 0) | (1 << 1),
        None = (1 << 2),
        Tap = (1 << 3),
        PRESSED_AND_HELD = (1 << 4),
    }
    
    public enum PieceType
    {
        PAWN,
        ROOK,
        KNIGHT,
        BISHOP,
        QUEEN,
        KING,
        NONE
    }
    
    public enum PieceState
    {
        NONE,
        BOSS,
        CRUMBLER,
        MAGICIAN,
        INVOKER,
        STASIS
    }

    /// <summary>
    /// This ordering differs from PieceType; for example, KING is 1 here but 5 there, so casting
    /// between the two by integer mismatches pieces.
    /// </summary>
    public enum PieceHierarchy
    {
        PAWN,
        KING,
        KNIGHT,
        ROOK,
        BISHOP,
        QUEEN
    }

    public enum Gambit_Focus
    {
        PAWN,
        ROOK,
        KNIGHT,
        BISHOP,
        QUEEN,
        KING,
        MONEY,
        UTILITY,
        PROMOTION,
        BLESS,
        GOLDEN,
        PROTECTIVE,
        TRAP,
        WAIT,
        PHANTOM,
        LANDING,
        SACRIFICE,
        PIECE_SELLER,
        GAMBIT_SELLER,
        CRUMBLE,

        /// <summary>
        /// NONE is last, so it equals the count of real focuses (20).
        /// </summary>
        NONE
    }

    public enum Strain
    {
        NO_QUEEN,
        PLAY_FIRST,
        GAMBIT_EXPIRE,
        FIRST_RAW,
        BIG_INTEREST,
        /// <summary>
        /// Names are used as written.
        /// </summary>
        _2O_PERCENT,
        COSTLY_WAIT,
        LOCKS_STOCK,
        BIG_CRUMBLE,
        RANDOM_PROMOTION,
        MODIFICATOR_ARMY,
        CRUMBLE_STOCK_TO_BOARD,
        DIFFICULT_START,
        LOCKS,
        COSTLY_PROMOTION,
        QUEEN_ARMY,
        NO_HERO,
        TILE_EXHAUST,
        FINAL_BOSS,
    }

    public enum TileType
    {
        NULL,
        GOLD,
        BENEDICTION,
        SHIELD,
        HUNTER,
        PHANTOM,
        CURSED
    }

    public enum TokenType
    {
        GAMBIT,
        CHESS_PIECE,
        TILE,
        NONE
    }

    public enum StrainBonus
    {
        BROKEN_WHEEL,
        POCKET_MONEY,
        MODIFIED_TILE,
        COOL_START,
    }

    public enum Rarity
    {
        COMMON,
        RARE,
        EPIC,
        LEGENDARY,
        STRAIN
    }

    public enum Unlock_Infos
    {
        /// <summary>
        /// NONE is 0, the default for an unset field.
        /// </summary>
        NONE,

        APOCALYPSE,
        ARTEMIS,
        AXE,
        BAIT,
        BANNER,
        BARRON,
        BRAVE_KNIGHT,
        BRIBE,
        BUBBLE,
        CANDLE,
        CAULDRON,
        COWBOY,
        DAINSLEAF,
        EMPRESS,
        EXORCIST,
        GLORIOUS_EVOLUTION,
        GOLDEN_CLOVER,
        GOLDEN_IDOL,
        GOLDEN_STAIRS,
        GOLDEN_TREASURE,
        HERO_ARMOR,
        COMMERCIAL_GESTURE,
        GOLD_SEEKER,
        HUNTER_TROPHEE,
        KING_OF_WINTER,
        LICH,
        LUCKY_COIN,
        MAKIBISHI,
        MEDAL,
        MERCHANT_MASK,
        MINI_ROOK,
        MIRACLE,
        NECROMANCER,
        OUIJA,
        PENDANT,
        PRIEST,
        REINCARNATION,
        SERAPHIN,
        SHOOTING_STAR,
        SPY,
        STEEL_JAW,
        SUN,
        SUPPLY_BOX,
        TRAMPOLINE,
        VALHALLA,
        VIOLET,
        WHITE_CROWN,
        MONGER,
        WAR_HORSE,
        COPYCAT,
        RESURRECTION_STONE,
        SQUIRE,
        JOKEY,
        DEPTH_CREATURE,
        MERCENARY,
        GLUTTONY,
        DISCORD,
        POPE,
        OLD_SHIELD,
        PEGASUS,
        CN_OPENING,
        THE_ROOK,
        SAVAGE_MAT,
        BULLET,
        ENIGMA,
        BETH,
        GOAT,
        NEMO,
        ANNA,
        DINA,
        SHIELD,
    }

    /// <summary>
    /// Each piece has its own bit, so several medals combine; for example, PAWN|QUEEN is 1 + 16 =
    /// 17, and NONE (0) means no medal.
    /// </summary>
    [System.FlagsAttribute]
    public enum GambitMedal
    {
        NONE = 0,
        PAWN = (1 << 0),
        ROOK = (1 << 1),
        KNIGHT = (1 << 2),
        BISHOP = (1 << 3),
        QUEEN = (1 << 4),
        KING = (1 << 5)
    }

    public enum GambitIndex
    {
        FIRST,
        SECOND,
        THIRD
    }

    public enum MASK_COLOR
    {
        WHITE,
        BLACK,
    }
    
    /// <summary>
    /// Directions combine as flags; for example, Right|Up is 1 + 4 = 5. There is no zero member.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    public enum EDirection
    {
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
    }
}
