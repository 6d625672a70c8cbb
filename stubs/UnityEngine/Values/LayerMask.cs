// Stand-in for Unity's UnityEngine.LayerMask (the engine is not here); only what src/ calls.
// Layers 0-7 carry Unity's built-in names. The project's own layer names live in its settings, which are not here:
// such a name takes the next free layer from 8 to 31 the first time it is asked for, and keeps it.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        static readonly string[] s_Layers = new string[32];

        static LayerMask() { Array.Copy(s_Names, s_Layers, s_Names.Length); }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Layers)
            {
                int free = -1;
                for (int i = 0; i < 32; i++)
                {
                    if (s_Layers[i] == layerName) return i;
                    if (free < 0 && i >= 8 && s_Layers[i] == null) free = i;
                }
                if (free >= 0) s_Layers[free] = layerName;
                return free;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (s_Layers) { return s_Layers[layer] ?? ""; }
        }
    }
}
