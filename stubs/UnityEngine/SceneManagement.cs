// Stand-in for the game engine's scene manager: loads the host's code-built scenes at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return Engine.CurrentScene; } }
        public int buildIndex { get { return Engine.CurrentSceneIndex; } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
