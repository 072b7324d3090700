// Stand-in for UnityEngine.LayerMask, Gizmos and Shader globals (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones and the game's own.
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LoadingScene", "NoCollision" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here; Unity draws the wire sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Shader
    {
        static readonly List<string> s_ids = new List<string>();
        public static readonly Dictionary<int, Vector4> GlobalVectors = new Dictionary<int, Vector4>();
        public static int PropertyToID(string name)
        {
            if (!s_ids.Contains(name)) s_ids.Add(name);
            return s_ids.IndexOf(name);
        }
        public static void SetGlobalVector(int nameID, Vector4 value) { GlobalVectors[nameID] = value; }
    }
}
