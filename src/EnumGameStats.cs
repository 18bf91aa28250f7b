public enum EnumGameStats {
	/// <summary>0 crafts at once, 2 in half the time, other values in the recipe's time.</summary>
	CraftTimer
}
