/*
 * Abstract lookup for game content: a concrete subclass answers each data query by string id, and
 * the static Instance set in Awake gives access to it.
 */
using ArenaMode.CoreGameplay;
using UnityEngine;

namespace ArenaMode
{
    public abstract class AContentProvider : MonoBehaviour
    {
        public static AContentProvider Instance { get; private set; }

        protected virtual void Awake()
        {
            // The last provider to wake becomes Instance, replacing any earlier one.
            Instance = this;
        }

        protected virtual void OnDestroy()
        {
            // Clears only while this object is still the current instance, so destroying an older,
            // replaced provider leaves the newer one in place.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public abstract IArenaCharacterData GetCharacterData(string id);
        public abstract IEquipmentData GetEquipmentData(string id);
        public abstract IProjectileData GetProjectileData(string id);
        public abstract IArenaSpellData GetSpellData(string id);
        public abstract IArenaBuffData GetBuffData(string id);
        public abstract IMapPropData GetMapPropData(string id);
        public abstract IArenaVfxData GetVfxData(string id);
        public abstract IPowerUpEntityData GetPowerUpEntityData(string id);
        public abstract ISpellIndicatorData GetIndicatorData(string id);
        public abstract IArenaSfxData GetSfxData(string id);
        public abstract IBotConfig GetBotConfig(string id);
    }
}
