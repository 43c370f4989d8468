/*
 * Names the three visual themes, in the same order as the Forest, Castle and Cave scenes.
 */
namespace QuavaRa.LevelCreator
{
	public enum SkinType
	{
		Forest,
		Castle,
		Cave
	}
}
