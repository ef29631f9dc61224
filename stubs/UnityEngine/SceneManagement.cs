// Stand-in for Unity engine: SceneManager loads the scenes the host registered (see Engine.RegisterScene), at the next frame or asynchronously.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }
        // Roots of the loaded scene (objects kept across loads are not part of it).
        public GameObject[] GetRootGameObjects() => Engine.LiveObjects().Where(g => g.transform._parent == null && !g._keep).ToArray();
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestSceneAsync(sceneName);
        public static Scene GetActiveScene() => Engine.ActiveScene;
    }
}
