namespace QuavaRa 
{
	/// <summary>
	/// Declared in QuavaRa, not QuavaRa.UI like the neighbouring UI types.
	/// </summary>
	public enum WheelItemType
	{
		Coins,
		Char
	}
}
