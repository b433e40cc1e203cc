/*
 * Serialized asset that maps string paths to Addressables asset references, filled in the
 * Inspector and queried by path at runtime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ArenaMode
{
    [CreateAssetMenu(fileName = "AddressableAssetReferenceConfig", menuName = "Arena/Addressables/AddressableAssetReferenceConfig", order = 0)]
    public class AddressableAssetReferenceConfig : ScriptableObject
    {
        [System.Serializable]
        public class AssetReferenceEntry
        {
            public string path;
            public AssetReference reference;
        }

        [SerializeField] private List<AssetReferenceEntry> references = new List<AssetReferenceEntry>();

        public AssetReference GetReference(string path)
        {
            // Linear search in list order: with duplicate paths the first entry wins, and an
            // unknown path gives null.
            foreach (var entry in references)
            {
                if (entry.path == path)
                {
                    return entry.reference;
                }
            }

            return null;
        }
    }
}
