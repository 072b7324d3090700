// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by the builders the host
// registers (UnityStub.Engine.RegisterScene) and loaded at the next frame, as Unity does.
using System.Linq;
using UnityStub;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Engine.SceneRecord m_record;
        public string name { get { return m_record == null ? null : m_record.Name; } }
        public bool isLoaded { get { return m_record != null && Engine.s_scenes.Contains(m_record); } }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.s_scenes.Count; } }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode); }
        public static Scene GetSceneAt(int index) { return new Scene { m_record = Engine.s_scenes[index] }; }
    }
}
