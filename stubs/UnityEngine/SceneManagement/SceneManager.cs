// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built in code by the builders
// registered with PlayerLoop.AddScene; their build index is the order of registration. A load
// asked for by a script happens at the end of the frame, as in Unity.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        int m_Index;

        internal Scene(int index) { m_Index = index; }

        public int buildIndex { get { return m_Index; } }
        public string name { get { return PlayerLoop.SceneName(m_Index); } }
    }

    public class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(PlayerLoop.ActiveSceneIndex); }

        public static void LoadScene(int sceneBuildIndex) { PlayerLoop.RequestSceneLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { PlayerLoop.RequestSceneLoad(PlayerLoop.SceneIndex(sceneName)); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            PlayerLoop.RequestSceneLoad(sceneBuildIndex, operation);
            return operation;
        }

        internal static void RaiseSceneLoaded(int index)
        {
            var handler = sceneLoaded;
            if (handler != null)
                handler(new Scene(index), LoadSceneMode.Single);
        }
    }
}
