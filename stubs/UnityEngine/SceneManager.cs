// Stands in for UnityEngine.SceneManagement.SceneManager: scenes built from the JSON files under src/Scenes (see AssetLoader).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Host.OnReset += () => sceneLoaded = null;
        }

        public static Scene GetActiveScene()
        {
            return Scene.Active;
        }

        // Loads at once (Unity waits for the end of the frame); objects of the old scene get OnDisable/OnDestroy first.
        public static void LoadScene(string sceneName)
        {
            if (!Exists(sceneName))
                return;
            var roots = AssetLoader.BuildScene(sceneName);
            Object.DestroySceneObjects(Scene.Active);
            var scene = Scene.Open(sceneName);
            Time.LevelLoaded();
            Object.Activate(roots, scene);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        // The scene loads at the start of the first frame after the call on which allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Exists(sceneName))
                return null;
            var operation = new AsyncOperation();
            operation.Run(() =>
            {
                if (!operation.allowSceneActivation)
                    return 0.9f;
                LoadScene(sceneName);
                return 1f;
            });
            return operation;
        }

        static bool Exists(string sceneName)
        {
            if (AssetLoader.SceneFile(sceneName) != null)
                return true;
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }
    }
}
