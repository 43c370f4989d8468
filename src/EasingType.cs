/*
 * Names seven easing curves, from Step through Quintic, numbered from zero in declaration order.
 */
namespace QuavaRa
{
	public enum EasingType
	{
		Step,
		Linear,
		Sine,
		Quadratic,
		Cubic,
		Quartic,
		Quintic
	}
}
