/*
 * Serializable wrapper holding one Unity layer index, read through LayerIndex.
 */
using UnityEngine;

namespace ArenaMode
{
    [System.Serializable]
    public class SingleUnityLayer
    {
        [SerializeField] private int layerIndex;

        public int LayerIndex => layerIndex;
    }
}
