// Stand-in for UnityEngine.SceneManagement (engine, not rebuilt): scene loads run the host's registered builders.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.s_scene }; }

        // At the end of the frame: the scene's objects (but DontDestroyOnLoad ones) go, the builder runs, "scene NAME".
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_scene = sceneName };
            Engine.s_loads.Add(op);
            return op;
        }
    }
}
