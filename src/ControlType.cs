/*
 * Names the four movement control schemes, with explicit values 0 to 3 so the numbers stay fixed
 * even if members are reordered.
 */
namespace QuavaRa
{
	public enum ControlType
	{
		Jump        = 0,
		Gravity     = 1,
		Blink       = 2,
		DoubleJump  = 3
	}
}
