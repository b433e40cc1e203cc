/*
 * Loads Unity assets through Addressables and caches them by path. AddressableAnimatorLoader loads
 * animator controllers by address. AddressableModelLoader reads five reference configs from
 * Resources in its constructor; each public method finds the AssetReference for a path in one
 * config and passes both to LoadModel, which returns a cached model, waits on a load in progress
 * for that reference, or starts one. Errors surface to callers as null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Cysharp.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace ArenaMode
{
    public class AddressableAnimatorLoader
    {
        /// <summary>
        /// Maps address to loaded controller; entries are never removed, so repeated calls for a
        /// path skip Addressables.
        /// </summary>
        private Dictionary<string, RuntimeAnimatorController> cached;
        public AddressableAnimatorLoader()
        {
            cached = new Dictionary<string, RuntimeAnimatorController>();
        }

        public async Task<RuntimeAnimatorController> LoadAnimatorAsync(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;

            if (cached.ContainsKey(path)) return cached[path];

            // Two calls for a path not yet cached can both reach this load, since the cache is
            // filled only after the await.
            var animator = await Addressables.LoadAssetAsync<RuntimeAnimatorController>(path);

            // A null result is logged and not cached, so a later call for the path tries again.
            if (animator == null)
            {
                Debug.Log("Asset not found, path: " + path);
                return null;
            }

            // Checked again because another call may have cached this path during the await; Add
            // would throw on a duplicate key.
            if (!cached.ContainsKey(path))
                cached.Add(path, animator);

            return animator;
        }
    }

    public class AddressableModelLoader
    {
        private const string CHARACTER_REFERENCE_CONFIG_PATH = @"Scriptable/Addressables/Addressable_CharacterModelsConfig";
        private const string EQUIPMENT_REFERENCE_CONFIG_PATH = @"Scriptable/Addressables/Addressable_EquipmentModelsConfig";
        private const string LEVEL_PROP_REFERENCE_CONFIG_PATH = @"Scriptable/Addressables/Addressable_LevelPropModelsConfig";
        private const string PROJECTILE_REFERENCE_CONFIG_PATH = @"Scriptable/Addressables/Addressable_ProjectileModelsConfig";
        private const string VFX_REFERENCE_CONFIG_PATH = @"Scriptable/Addressables/Addressable_VfxsConfig";
        private AddressableAssetReferenceConfig characterReference;
        private AddressableAssetReferenceConfig equipmentReference;
        private AddressableAssetReferenceConfig levelPropReference;
        private AddressableAssetReferenceConfig projectileReference;
        private AddressableAssetReferenceConfig vfxReference;
        /// <summary>
        /// References whose load has started; an entry is removed only when its load throws.
        /// </summary>
        private List<AssetReference> beingLoadReferences;
        private Dictionary<string, GameObject> cached = new Dictionary<string, GameObject>();
        public AddressableModelLoader()
        {
            beingLoadReferences = new List<AssetReference>();

            cached = new Dictionary<string, GameObject>();
            // Resources.Load returns null for a missing config, and the matching Load method then
            // fails inside its try and returns null.
            characterReference = Resources.Load<AddressableAssetReferenceConfig>(CHARACTER_REFERENCE_CONFIG_PATH);
            equipmentReference = Resources.Load<AddressableAssetReferenceConfig>(EQUIPMENT_REFERENCE_CONFIG_PATH);
            levelPropReference = Resources.Load<AddressableAssetReferenceConfig>(LEVEL_PROP_REFERENCE_CONFIG_PATH);
            projectileReference = Resources.Load<AddressableAssetReferenceConfig>(PROJECTILE_REFERENCE_CONFIG_PATH);
            vfxReference = Resources.Load<AddressableAssetReferenceConfig>(VFX_REFERENCE_CONFIG_PATH);
        }

        /// <summary>
        /// Each public loader differs only in the config it reads; any exception from lookup or
        /// loading is logged and becomes a null result.
        /// </summary>
        public async Task<GameObject> LoadLevelPropModelAsync(string path)
        {
            try
            {
                return await LoadModel(path, levelPropReference.GetReference(path));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        public async Task<GameObject> LoadEquipmentModelAsync(string path)
        {
            try
            {
                return await LoadModel(path, equipmentReference.GetReference(path));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        public async Task<GameObject> LoadProjectileModelAsync(string path)
        {
            try
            {
                return await LoadModel(path, projectileReference.GetReference(path));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        public async Task<GameObject> LoadCharacterModelAsync(string path)
        {
            try
            {
                return await LoadModel(path, characterReference.GetReference(path));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        public async Task<GameObject> LoadVfxAsync(string path)
        {
            try
            {
                return await LoadModel(path, vfxReference.GetReference(path));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        private async Task<GameObject> LoadModel(string path, AssetReference assetReference)
        {
            // Cache hits by path return before the reference is checked.
            if (cached.ContainsKey(path))
            {
                return cached[path];
            }

            if (assetReference == null)
            {
                Debug.LogError("There is no reference for <" + path + "> registered in config");
                return null;
            }

            try
            {
                // An asset already held by the reference is returned without being added to the
                // cache.
                if (assetReference.Asset != null) return assetReference.Asset as GameObject;

                if (beingLoadReferences.Contains(assetReference))
                {
                    // Another call started this reference's load, so this call polls IsDone once
                    // per player loop step instead of loading again.
                    await UniTask.WaitUntil(() => assetReference.IsDone);
                    return assetReference.Asset as GameObject;
                }

                beingLoadReferences.Add(assetReference);

                var model = await assetReference.LoadAssetAsync<GameObject>();
                // Only the call that started the load writes the cache entry.
                cached.Add(path, model);

                return model;
            }
            catch (System.Exception e)
            {
                // Removing it lets a later call start a fresh load rather than wait; the rethrown
                // exception reaches the public wrapper, which logs it.
                beingLoadReferences.Remove(assetReference);
                throw e;
            }
        }
    }
}
