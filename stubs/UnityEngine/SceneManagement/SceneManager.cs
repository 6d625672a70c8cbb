// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode; the engine is not here); only what src/ calls.
// No scene files exist: loading the scene "X" creates the scene's root "SceneX" (the name the project's scenes give it,
// e.g. cSceneController looks it up) holding the project's class cSceneX (found by
// reflection in the loaded assemblies). Build indices are given in the order scenes are first loaded.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;
        internal Scene(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; }

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            bool dontDestroy = m_Name == "DontDestroyOnLoad";
            foreach (GameObject go in GameObject.s_All)
                if (!go.m_Destroyed && go.transform.parent == null && go.m_DontDestroyOnLoad == dontDestroy) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly List<string> s_BuildOrder = new List<string>();
        static Scene s_Active;
        internal static readonly Scene s_DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        static string s_Pending;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }
        public static int sceneCountInBuildSettings { get { return s_BuildOrder.Count; } }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildOrder.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded"); return; }
            LoadScene(s_BuildOrder[sceneBuildIndex], mode);
        }
        // As in Unity, a load asked for during a frame happens when the frame ends; outside a frame it happens at once.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (PlayerLoop.s_InFrame) { s_Pending = sceneName; s_PendingMode = mode; return; }
            Load(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending = sceneName; s_PendingMode = mode; s_PendingOp = op;
            return op;
        }

        internal static void RunPendingLoad()
        {
            if (s_Pending == null) return;
            if (s_PendingOp != null && !s_PendingOp.allowSceneActivation) return;
            string name = s_Pending; AsyncOperation op = s_PendingOp;
            s_Pending = null; s_PendingOp = null;
            Load(name, s_PendingMode);
            op?.Finish();
        }

        static Type FindSceneClass(string sceneName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType("cScene" + sceneName, false);
                if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Type type = FindSceneClass(sceneName);
            if (type == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no class cScene" + sceneName + " in the loaded assemblies");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in GameObject.s_All.ToArray())
                    if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) Object.DestroyImmediate(go);
            int index = s_BuildOrder.IndexOf(sceneName);
            if (index < 0) { index = s_BuildOrder.Count; s_BuildOrder.Add(sceneName); }
            var scene = new Scene(sceneName, index);
            if (mode == LoadSceneMode.Single) s_Active = scene;
            Time.LevelLoaded();
            new GameObject("Scene" + sceneName).AddComponent(type);
            if (mode == LoadSceneMode.Single)
                foreach (MonoBehaviour mb in PlayerLoop.s_Behaviours.ToArray())
                    if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnLevelWasLoaded", index);
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
