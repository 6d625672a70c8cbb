// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode; the engine is not here); only what src/ calls.
// No scene files exist: loading the scene "X" creates the scene's root "SceneX" (the name the project's scenes give it,
// e.g. cSceneController looks it up) holding the project's class cSceneX (found by
// reflection in the loaded assemblies). Build indices (OnLevelWasLoaded's argument) are given in the order scenes are
// first loaded.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    // The project loads scenes one at a time (Single): the new scene replaces all but DontDestroyOnLoad objects.
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        static readonly List<string> s_BuildOrder = new List<string>();
        static Scene s_Active;
        static string s_Pending;

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        // As in Unity, a load asked for during a frame happens when the frame ends; outside a frame it happens at once.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (PlayerLoop.s_InFrame) { s_Pending = sceneName; return; }
            Load(sceneName);
        }

        internal static void RunPendingLoad()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            Load(name);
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

        static void Load(string sceneName)
        {
            Type type = FindSceneClass(sceneName);
            if (type == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no class cScene" + sceneName + " in the loaded assemblies");
                return;
            }
            PlayerLoop.DestroyRoots(true);
            int index = s_BuildOrder.IndexOf(sceneName);
            if (index < 0) { index = s_BuildOrder.Count; s_BuildOrder.Add(sceneName); }
            s_Active = new Scene { m_Name = sceneName };
            new GameObject("Scene" + sceneName).AddComponent(type);
            foreach (MonoBehaviour mb in PlayerLoop.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnLevelWasLoaded", index);
        }
    }
}
