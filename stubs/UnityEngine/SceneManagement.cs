// Stand-in for the Unity engine (not Unity itself): scene loading. Scenes are registered by the
// host in build order; loading one destroys every object not kept by DontDestroyOnLoad and runs
// the scene's builder. An async load stops at 0.9 progress while activation is held back.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    internal sealed class AsyncOperationScene : AsyncOperation
    {
        readonly int index;
        internal AsyncOperationScene(int index) { this.index = index; }

        /// <summary>Called at the end of each frame: first the scene is loaded, then activated.</summary>
        internal void Advance()
        {
            if (progress < 0.9f)
            {
                progress = 0.9f;
                return;
            }
            if (!allowSceneActivation) return;
            Engine.PendingScene = null;
            Engine.SwitchScene(index);
            progress = 1f;
            isDone = true;
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            int index = Engine.ActiveSceneIndex;
            return new Scene { buildIndex = index, name = index < 0 ? null : Engine.Scenes[index].Key };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex).progress = 0.9f;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(Engine.Scenes.FindIndex(s => s.Key == sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperationScene operation = new AsyncOperationScene(sceneBuildIndex);
            Engine.PendingScene = operation;
            return operation;
        }
    }
}
