/*
 * Declares a generic load-by-path method, constrained to Unity object types, that returns the
 * asset as T.
 */
namespace I2.Loc
{
	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T> (string path) where T : UnityEngine.Object;
	}
}
