// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in: scenes are registered by the player through EngineHost).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost._activeScene };

        // The load happens at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.QueueScene(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            return EngineHost.QueueScene(sceneName, mode, op) ? op : null;
        }
    }
}
