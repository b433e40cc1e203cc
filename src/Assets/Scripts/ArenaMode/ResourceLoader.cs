/*
 * A static entry point that sends each asset request to one of four shared loaders: models,
 * projectiles, level props, equipment and VFX to the model loader, and sprites, animators and
 * audio clips to their own loaders. Each method returns the loader's task directly. Because the
 * loaders live in static fields, one instance of each, with its cache, serves every caller for the
 * lifetime of the type.
 */
using System.Threading.Tasks;
using UnityEngine;


namespace ArenaMode
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Static initializers create each loader once, the first time the type is used. The shown
        /// sprite and SFX loaders read their configs from Resources at that point.
        /// </summary>
        private static AddressableModelLoader modelLoader = new AddressableModelLoader();
        private static AddressableSpriteLoader spriteLoader = new AddressableSpriteLoader();
        private static AddressableAnimatorLoader animatorLoader = new AddressableAnimatorLoader();
        private static AddressableSfxLoader sfxLoader = new AddressableSfxLoader();


        public static Task<GameObject> LoadCharacterModel(string path)
        {
            return modelLoader.LoadCharacterModelAsync(path);
        }

        public static Task<GameObject> LoadProjectileModel(string path)
        {
            return modelLoader.LoadProjectileModelAsync(path);
        }

        public static Task<GameObject> LoadLevelPropModel(string path)
        {
            return modelLoader.LoadLevelPropModelAsync(path);
        }

        public static Task<GameObject> LoadEquipmentModel(string path)
        {
            return modelLoader.LoadEquipmentModelAsync(path);
        }
        
        public static Task<GameObject> LoadVfx(string path)
        {
            return modelLoader.LoadVfxAsync(path);
        }
        
        public static Task<Sprite> LoadSprite(string path)
        {
            return spriteLoader.LoadSpriteAsync(path);
        }
        
        public static Task<RuntimeAnimatorController> LoadAnimator(string path)
        {
            return animatorLoader.LoadAnimatorAsync(path);
        }
        
        public static Task<AudioClip> LoadAudioClip(string path)
        {
            // Errors are already logged inside the SFX loader, so this task yields null on failure
            // instead of throwing.
            return sfxLoader.LoadAudioClip(path);
        }
    }
}
