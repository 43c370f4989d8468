using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuavaRa.UI
{
    /// <summary>
    /// Loads GameManager.SceneToLoad in the background with activation held back until a delay has
    /// passed.
    /// </summary>
    public class Loading : MonoBehaviour
    {
        //=======================================
        // Constants
        //=======================================

        private const float _progressToWaitFor = 0.9f;

        //=======================================
        // Privates
        //=======================================
        
        /// <summary>
        /// Used for debugging and choreographing loading.
        /// </summary>
        [SerializeField]
        private float _loadingDelay;

        //=======================================
        // Unity functions
        //=======================================

        private void Start()
        {
            StartCoroutine(AsyncLevelLoading());
        }

        //=======================================
        // Coroutines
        //=======================================

        /// <summary>
        /// Coroutine for loading next scene.
        /// </summary>
        /// <remarks>
        /// Based on: http://answers.unity3d.com/questions/1025267/asynchronously-loading-a-new-scene-but-other-objec.html
        /// </remarks>
        /// <returns></returns>
        private IEnumerator AsyncLevelLoading()
        {
            // Wait for complete loading background render (it cannot be smooth without that).
            yield return null;

            AudioManager.Instance.CrossFadeMusic(GameManager.Instance.SceneToLoad);
            
            Resources.UnloadUnusedAssets();

            // The scene enum value is used directly as the build index, so the enum order must
            // match the build settings.
            AsyncOperation loading = SceneManager.LoadSceneAsync((int)GameManager.Instance.SceneToLoad);
            // With activation off, progress stops at 0.9 and isDone stays false until activation
            // is allowed again.
            loading.allowSceneActivation = false;

            while (!loading.isDone)
            {
                // Scene has loaded.
                if (loading.progress >= _progressToWaitFor)
                {
                    // Holds the loading screen for the configured delay before the new scene takes
                    // over.
                    yield return new WaitForSeconds(_loadingDelay);
                    AudioManager.Instance.StopSfx();
                    loading.allowSceneActivation = true;
                }

                yield return null;
            }
        }
    }
}
