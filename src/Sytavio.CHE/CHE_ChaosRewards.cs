/*
 * Rarity tiers and kinds (money, piece, gambit) of chaos rewards.
 */
namespace Sytavio.CHE
{
	public enum ChaosRewardRarity
	{
        SMALL,
        MEDIUM,
        BIG
    }

    public enum ChaosRewardType
	{
        MONEY,
        PIECE,
        GAMBIT
    }
}
