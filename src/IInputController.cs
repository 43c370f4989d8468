/*
 * Declares a single update call that receives the Controller2D it acts on.
 */
namespace QuavaRa
{
	public interface IInputController
	{
		void Update( Controller2D controller );
	}
}
