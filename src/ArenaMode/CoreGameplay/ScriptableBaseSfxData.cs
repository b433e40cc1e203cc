/*
 * Holds one sound effect's settings as an editable asset and exposes them read-only through
 * IArenaSfxData. Its ID is the asset's own name, so renaming the asset changes it.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableBaseSfxData", menuName = "Arena/CoreGameplay/Config/Sfxs/ScriptableBaseSfxData", order = 0)]
    public class ScriptableBaseSfxData : ScriptableObject, IArenaSfxData
    {
        [SerializeField] private int lifetime;
        [SerializeField] private string path;
        [SerializeField] private string controller;

        public string ID => name;
        public int LifeTime => lifetime;
        public string Path => path;
        public string Controller => controller;
    }
}
