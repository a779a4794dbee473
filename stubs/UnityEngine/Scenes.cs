// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the ones the player registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        // As in Unity, the new scene replaces the old one at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestScene(Engine.SceneIndex(sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene, name = Engine.SceneName(Engine.activeScene) };
    }
}
