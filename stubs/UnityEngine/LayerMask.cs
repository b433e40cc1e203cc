// Stand-in for UnityEngine (Unity engine): LayerMask with the game's fixed layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            // Layer names come from this fixed table, not from project settings as in Unity.
            string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Character", "HardBlock", "SoftBlock", "Collider Detector" };
            Array.Copy(names, s_Names, names.Length);
        }

        [SerializeField] private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n?.Trim()); if (l != -1) mask |= 1 << l; }
            return mask;
        }
    }
}
