/*
 * Loads gameplay configuration assets by id from Unity Resources, with one folder per kind of
 * data. Every getter follows the same path: build "folder/id", load it as a ScriptableObject, cast
 * it with as to the wanted interface, log an error if the result is null, and return it anyway. A
 * missing asset and an asset of the wrong type therefore look the same to the caller: a logged
 * error and a null result. Nothing is cached here, so each call goes back to Resources.Load.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class CoreGamePlayContentProvider : AContentProvider
    {
        /// <summary>
        /// Folder paths are relative to a Resources folder and carry no trailing slash; the getters
        /// add the slash before the id.
        /// </summary>
        private const string CHARACTER_DATA_LOAD_PATH = "CoreGameplay/Configs/CharacterDatas";
        private const string EQUIPMENT_DATA_LOAD_PATH = "CoreGameplay/Configs/EquipmentDatas";
        private const string PROJECTILE_DATA_LOAD_PATH = "CoreGameplay/Configs/ProjectileDatas";
        /// <summary>
        /// Map prop data is read from the LevelPropDatas folder, not from a MapPropDatas one.
        /// </summary>
        private const string MAP_PROP_DATA_LOAD_PATH = "CoreGameplay/Configs/LevelPropDatas";
        private const string BUFF_DATA_LOAD_PATH = "CoreGameplay/Configs/BuffDatas";
        private const string SPELL_DATA_LOAD_PATH = "CoreGameplay/Configs/SpellDatas";
        private const string VFX_DATA_LOAD_PATH = "CoreGameplay/Configs/VfxDatas";
        private const string POWER_UP_ENTITY_DATA_LOAD_PATH = "CoreGameplay/Configs/PowerUpEntityDatas";
        private const string SPELL_INDICATOR_DATA_LOAD_PATH = "CoreGameplay/Configs/SpellIndicatorDatas";
        private const string SFX_DATA_LOAD_PATH = "CoreGameplay/Configs/SfxDatas";
        /// <summary>
        /// Bot configs are looked up by the id the caller passes; CreateBotController in the game
        /// controller passes a character id here.
        /// </summary>
        private const string BOT_CONFIG_LOAD_PATH = "CoreGameplay/Configs/BotConfigs";
        
        public override IArenaCharacterData GetCharacterData(string id)
        {
            // For id "abc" this loads "CoreGameplay/Configs/CharacterDatas/abc"; if that asset
            // exists but does not implement IArenaCharacterData, the as cast yields null.
            var asset = Resources.Load<ScriptableObject>($"{CHARACTER_DATA_LOAD_PATH}/{id}") as IArenaCharacterData;
            // The error is only logged, so callers must handle the null return themselves.
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for character [{id}]");
            }

            return asset;
        }
        
        public override IEquipmentData GetEquipmentData(string id)
        {
            // An id that contains a slash reaches into a subfolder of the equipment folder,
            // because the id is joined to the path as it stands.
            var asset = Resources.Load<ScriptableObject>($"{EQUIPMENT_DATA_LOAD_PATH}/{id}") as IEquipmentData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for equipment [{id}]");
            }

            return asset;
        }

        public override IProjectileData GetProjectileData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{PROJECTILE_DATA_LOAD_PATH}/{id}") as IProjectileData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for projectile [{id}]");
            }

            return asset;
        }

        public override IArenaSpellData GetSpellData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{SPELL_DATA_LOAD_PATH}/{id}") as IArenaSpellData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for spell [{id}]");
            }

            return asset;
        }

        public override IArenaBuffData GetBuffData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{BUFF_DATA_LOAD_PATH}/{id}") as IArenaBuffData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for buff [{id}]");
            }

            return asset;
        }

        public override IMapPropData GetMapPropData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{MAP_PROP_DATA_LOAD_PATH}/{id}") as IMapPropData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for map prop [{id}]");
            }

            return asset;
        }

        public override IArenaVfxData GetVfxData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{VFX_DATA_LOAD_PATH}/{id}") as IArenaVfxData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for vfx [{id}]");
            }

            return asset;
        }

        public override IPowerUpEntityData GetPowerUpEntityData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{POWER_UP_ENTITY_DATA_LOAD_PATH}/{id}") as IPowerUpEntityData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for power up entity [{id}]");
            }

            return asset;
        }

        public override ISpellIndicatorData GetIndicatorData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{SPELL_INDICATOR_DATA_LOAD_PATH}/{id}") as ISpellIndicatorData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for spell indicator [{id}]");
            }

            return asset;
        }
        
        public override IArenaSfxData GetSfxData(string id)
        {
            var asset = Resources.Load<ScriptableObject>($"{SFX_DATA_LOAD_PATH}/{id}") as IArenaSfxData;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for sfx [{id}]");
            }

            return asset;
        }

        public override IBotConfig GetBotConfig(string id)
        {
            // This uses the same load, cast and log pattern, with the id used as the asset name
            // inside BotConfigs.
            var asset = Resources.Load<ScriptableObject>($"{BOT_CONFIG_LOAD_PATH}/{id}") as IBotConfig;
            if (asset == null)
            {
                Debug.LogError($"Cannot find data for bot config [{id}]");
            }

            return asset;
        }
    }
}
