/*
 * Lists the five groups that level creator brushes fall into, numbered from zero in declaration
 * order.
 */
namespace QuavaRa.LevelCreator
{
	public enum BrushCategory
	{
		Characters,
		Platforms,
		Obstacles,
		Misc,
		Collectables
	}
}
