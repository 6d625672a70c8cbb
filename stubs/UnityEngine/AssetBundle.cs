// Stand-in for Unity's UnityEngine.AssetBundle (the engine is not here); only what src/ calls.
// A bundle's contents can't be read here: a bundle loaded from an existing file gives blank placeholder assets by name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string key = type.FullName + ":" + name;
            Object o;
            if (!m_Assets.TryGetValue(key, out o) || !o) m_Assets[key] = o = Placeholder.Create(type, Path.GetFileNameWithoutExtension(name));
            return o;
        }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { Object o = LoadAsset(name, type); return o != null ? new[] { o } : new Object[0]; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Assets.Values) DestroyImmediate(o);
            m_Assets.Clear();
            DestroyImmediate(this);
        }
    }
}
