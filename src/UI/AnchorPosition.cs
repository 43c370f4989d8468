/*
 * Names nine anchor points, ordered up the left column, down the middle column, then up the right
 * column, rather than row by row.
 */
namespace QuavaRa.UI
{
	public enum AnchorPosition
	{
		LowerLeft,
		MiddleLeft,
		UpperLeft,
		UpperMiddle,
		Middle,
		LowerMiddle,
		LowerRight,
		MiddleRight,
		UpperRight           
	}
}
