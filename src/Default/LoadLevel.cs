using UnityEngine;
using UnityEngine.SceneManagement;

namespace Default
{
    /// <summary>
    /// The loading screen. Show covers the screen and loads a scene; the new scene's initializer
    /// calls Hide once it is set up. The screen lives across scene loads.
    /// </summary>
    public class LoadLevel : MonoBehaviour
    {
        private static LoadLevel instance;

        /// <summary>
        /// With async the scene loads in the background behind the screen; otherwise at once.
        /// </summary>
        public static void Show(string sceneName, bool async)
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load<LoadLevel>("LoadLevel"));
                DontDestroyOnLoad(instance.gameObject);
            }

            instance.gameObject.SetActive(true);
            if (async)
            {
                SceneManager.LoadSceneAsync(sceneName);
            }
            else
            {
                SceneManager.LoadScene(sceneName);
            }
        }

        public static void Hide()
        {
            if (instance != null)
            {
                instance.gameObject.SetActive(false);
            }
        }
    }
}
