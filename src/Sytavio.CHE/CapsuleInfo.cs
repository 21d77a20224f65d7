/*
 * Kinds of game events and statistics recorded as capsule info, from moves to most-used items.
 */
namespace Sytavio.CHE 
{
	public enum CapsuleInfo
	{
		PIECE_MOVED,
        PIECE_CAPTURED,
        TILE_PLACED,
        GAMBIT_PURCHASED,
        PIECE_PURCHASED,
        TOKEN_PURCHASED,
        ROUND,
        GAME,
        REROLL,
        MOST_USED_PIECE,
        MOST_USED_TILE,
        PIECE_LOST,
    }
}
