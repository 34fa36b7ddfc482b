namespace Shop {
	/// <summary>
	/// How a skin is unlocked; the values match PlayerCell.Mode's locked modes.
	/// </summary>
	public enum SkinType {
		None = -1,
		Default = 0,
		Rewarded = 1,
		Custom1 = 4,
	}
}
