/*
 * Names the two ways a window can be shown: the default mode or as an overlay.
 */
namespace QuavaRa.UI
{
	public enum WindowMode
	{
		Default,
		Overlay
	}
}
