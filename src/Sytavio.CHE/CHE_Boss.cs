namespace Sytavio.CHE 
{
	/// <summary>
	/// ENUM pour la définition des différents Boss, il servira à la fois à savoir le type de Boss, mais également à spawn le bon en fonction du RNG
	/// </summary>
	public enum Boss
	{
		/// <summary>
		/// Values are set explicitly, so inserting a member does not shift the others.
		/// </summary>
		COMPUTER = 0,
        GEISHA = 1,
        MASK = 2,
        PORTAL = 3,
        CLOCK = 4,
        DEER = 5,
        FISH = 6,
        FINAL = 7
	}

	public enum BossState
	{
		APPEAR = 0,
		IDLE = 1,
		HAPPY = 2,
		THINK = 3,
		SAD = 4,
		DIE = 5
	}

	public enum GlyphPlacement
	{
		/// <summary>
		/// None is the first member, so it is the default value 0.
		/// </summary>
		None,
		Inside,
		Left,
        Right,
        Up,
        Down,
	}
}
