/*
 * Names the three menu screens, from the main menu down to level selection.
 */
namespace QuavaRa
{
	public enum MenuType
	{
		MainMenu,
		WorldSelect,
		LevelSelect
	}
}
