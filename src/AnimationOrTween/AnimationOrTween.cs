namespace AnimationOrTween
{
	/// <summary>
	/// Direction to animate in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, with Toggle as 0 between them.
		/// </summary>
		Reverse = -1,
		Toggle	= 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with the target when playing starts.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
	}

	/// <summary>
	/// What to do with the target when playing finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These numbers mirror Direction, so -1 pairs with Reverse and 1 with Forward when cast to
		/// int.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable		= 0,
		DisableAfterForward = 1,
	}
}
