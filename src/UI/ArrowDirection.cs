/*
 * Names the four sides an arrow can point to.
 */
namespace QuavaRa.UI
{
	public enum ArrowDirection
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
