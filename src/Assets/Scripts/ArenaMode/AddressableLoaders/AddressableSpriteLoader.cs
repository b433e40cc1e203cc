/*
 * Loads Sprites through Addressables by path, using a sprites config read from Resources in the
 * constructor to turn each path into an AssetReference. LoadSpriteAsync resolves the reference,
 * and LoadSprite then checks four things in order: the per-path cache, an asset already held by
 * the reference, a load already in flight, and finally a fresh LoadAssetAsync whose result is
 * cached. Any exception from the lookup or the load is logged, and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;


namespace ArenaMode
{
    public class AddressableSpriteLoader
    {
        private const string SPRITE_REFERENCE_CONFIG_PATH = "Scriptable/Addressables/Addressable_SpritesConfig";

        private AddressableAssetReferenceConfig spriteReference;
        private Dictionary<string, Sprite> cached = new Dictionary<string, Sprite>();
        /// <summary>
        /// Records references whose load has begun, so concurrent requests for the same sprite
        /// share one load.
        /// </summary>
        private List<AssetReference> beingLoadReferences = new List<AssetReference>();

        
        public AddressableSpriteLoader()
        {
            this.beingLoadReferences = new List<AssetReference>();
            this.cached = new Dictionary<string, Sprite>();
            spriteReference = Resources.Load<AddressableAssetReferenceConfig>(SPRITE_REFERENCE_CONFIG_PATH);
        }


        public async Task<Sprite> LoadSpriteAsync(string path)
        {
            try
            {
                return await LoadSprite(path, spriteReference.GetReference(path));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        private async Task<Sprite> LoadSprite(string path, AssetReference assetReference)
        {
            if (cached.ContainsKey(path))
                return cached[path];

            if (assetReference == null)
            {
                Debug.LogError($"There is no reference for <{path}>");
                return null;
            }

            // If the reference already holds an asset, for example one loaded under another path,
            // that asset is returned as a Sprite without being cached under this path.
            if(assetReference.Asset != null)
                return assetReference.Asset as Sprite;
            
            if (beingLoadReferences.Contains(assetReference))
            {
                await UniTask.WaitUntil(() => assetReference.IsDone);
                return assetReference.Asset as Sprite;
            }
                
            // The reference is recorded before the await, so a call that arrives during the load
            // takes the waiting branch above instead.
            beingLoadReferences.Add(assetReference);
            var result = await assetReference.LoadAssetAsync<Sprite>();
            cached.Add(path, result);
            return result;
        }
    }
}
