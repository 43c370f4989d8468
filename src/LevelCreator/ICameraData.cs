/*
 * Describes a camera entry by its asset name plus two read-write flags that flip it along X and Y.
 */
namespace QuavaRa.LevelCreator
{
	public interface ICameraData
	{
		string AssetName
		{
			get;
			set;
		}

		bool FlipX
		{
			get;
			set;
		}

		bool FlipY
		{
			get;
			set;
		}
	}
}
