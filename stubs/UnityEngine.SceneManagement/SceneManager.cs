// Stand-in for Unity's scene manager: the host registers a builder per scene name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
    }
}
