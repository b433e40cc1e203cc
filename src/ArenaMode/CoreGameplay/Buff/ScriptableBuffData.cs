/*
 * Buff definition authored as an editor asset and exposed as `IArenaBuffData`. Its id is the asset
 * name, and its display name falls back to the asset name when `buffName` is empty. `duration`
 * defaults to -1 and `maxStackCount` to 1. Effects are stored as a by-reference list, so each
 * entry can be a different `ArenaBuffEffect` subclass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    [CreateAssetMenu(fileName = "ScriptableBuffData", menuName = "Arena/CoreGameplay/Config/Buff/BuffData", order = 10)]
    public class ScriptableBuffData : ScriptableObject, IArenaBuffData
    {
        [SerializeField] private string buffName;
        [SerializeField] private string buffController;

        [Space]
        [SerializeField] private int duration = -1;
        [SerializeField] private int tick;
        [SerializeField] private int maxStackCount = 1;
        [SerializeField] private bool unlimitedStackCount;

        [Space]
        [SerializeField] private KeyValuePairData[] additionalData;

        /// <summary>
        /// `SerializeReference` keeps each element's concrete subclass when the asset is saved and
        /// loaded.
        /// </summary>
        [SerializeReference] private List<ArenaBuffEffect> effectCreator = new List<ArenaBuffEffect>();

        public string ID => name;
        /// <summary>
        /// Empty and null both fall back to the asset name.
        /// </summary>
        public string Name => string.IsNullOrEmpty(buffName) ? name : buffName;
        public string BuffController => buffController;
        public int Duration => duration;
        public int Tick => tick;
        public int MaxStackCount => maxStackCount;
        public bool UnlimitedStackCount => unlimitedStackCount;
        public IEnumerable<KeyValuePairData> AdditionalData => additionalData;
        public IEnumerable<IArenaBuffEffectCreator> EffectCreator => effectCreator;
    }
}
