/*
 * Loads sound-effect AudioClips through Addressables by path. A config asset, read from Resources
 * when the loader is constructed, maps each path to an AssetReference. LoadAudioClip looks up that
 * reference and passes it to LoadClip. LoadClip tries four sources in order: the per-path cache,
 * an asset the reference already holds, a load this loader already started, and finally a new load
 * whose result is cached. Exceptions from the lookup or the load are logged and returned as a null
 * clip.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;


namespace ArenaMode
{
    public class AddressableSfxLoader
    {
        private const string SFX_REFERENCE_CONFIG_PATH = "Scriptable/Addressables/Addressable_SFXsConfig";

        private AddressableAssetReferenceConfig sfxReference;
        /// <summary>
        /// Keyed by the requested path, not by the reference, so two paths that map to the same
        /// reference get separate entries.
        /// </summary>
        private Dictionary<string, AudioClip> cached = new Dictionary<string, AudioClip>();
        /// <summary>
        /// References this loader has started loading. A second request for one of them waits for
        /// that load instead of calling LoadAssetAsync again.
        /// </summary>
        private List<AssetReference> beingLoadReferences;


        public AddressableSfxLoader()
        {
            this.beingLoadReferences = new List<AssetReference>();
            this.cached = new Dictionary<string, AudioClip>();
            sfxReference = Resources.Load<AddressableAssetReferenceConfig>(SFX_REFERENCE_CONFIG_PATH);
        }


        public async Task<AudioClip> LoadAudioClip(string path)
        {
            try
            {
                return await LoadClip(path, sfxReference.GetReference(path));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        private async Task<AudioClip> LoadClip(string path, AssetReference assetReference)
        {
            if (cached.ContainsKey(path))
                return cached[path];

            if (assetReference == null)
            {
                Debug.LogError($"There is no reference for <{path}> registered in config");
                return null;
            }

            if (assetReference.Asset != null)
                return assetReference.Asset as AudioClip;

            // This branch waits on the reference's IsDone and returns its asset without adding
            // anything to the cache.
            if (beingLoadReferences.Contains(assetReference))
            {
                await UniTask.WaitUntil(() => assetReference.IsDone);
                return assetReference.Asset as AudioClip;
            }

            beingLoadReferences.Add(assetReference);
            var result = await assetReference.LoadAssetAsync<AudioClip>();
            cached.Add(path, result);
            return result;
        }
    }
}
