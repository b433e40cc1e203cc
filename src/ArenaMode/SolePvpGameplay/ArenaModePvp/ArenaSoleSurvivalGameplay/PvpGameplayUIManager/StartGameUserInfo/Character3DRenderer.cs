/*
 * Renders a character with its equipped weapon into a RenderTexture for display in UI.
 * ShowCharacter creates the texture on first use and points the render camera at it, then destroys
 * the previous character and weapon. It then loads the character model, its animator and the
 * weapon model in sequence and attaches the weapon to a bone named in the equipment data. The
 * texture belongs to this component and is destroyed with it.
 */
using CombatSystem.GamePlay;
using System.Linq;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class Character3DRenderer : MonoBehaviour
    {
        [SerializeField]
        private Transform characterHolder;
        /// <summary>
        /// Size of the output texture, 500 by 500 pixels.
        /// </summary>
        private Vector2Int renderTextureSize = new Vector2Int(500, 500);
        [SerializeField]
        private Camera renderCamera;

        /// <summary>
        /// Models from the last ShowCharacter call, destroyed before the next one builds new ones.
        /// </summary>
        private GameObject currentCharacter;
        private GameObject currentWeapon;

        /// <summary>
        /// This texture will be dynamically instantiated
        /// </summary>
        public RenderTexture OutputTexture { get; protected set; }

        private void OnDestroy()
        {
            Destroy(OutputTexture);
        }

        /// <summary>
        /// async void, so callers do not wait, and the new model appears only after every load
        /// finishes; an empty characterId keeps the current model.
        /// </summary>
        public async void ShowCharacter(string characterId, int skinId, string weaponId, int weaponRarity)
        {
            if (string.IsNullOrEmpty(characterId))
            {
                return;
            }

            if (OutputTexture == null)
            {
                // Created once and reused by later calls, with a 32-bit depth buffer.
                OutputTexture = new RenderTexture(renderTextureSize.x, renderTextureSize.y, 32, RenderTextureFormat.ARGB32);
            }
            renderCamera.targetTexture = OutputTexture;

            if (currentCharacter != null)
            {
                Destroy(currentCharacter);
            }
            if (currentWeapon != null)
            {
                Destroy(currentWeapon);
            }

            //Character
            var characterData = AContentProvider.Instance.GetCharacterData(characterId);

            //Weapon
            var equipmentData = AContentProvider.Instance.GetEquipmentData(weaponId);

            // The model key is ModelCode plus the skin id padded to two digits, so skin 3 gives
            // "ModelCode_03".
            var characterModel = await ResourceLoader.LoadCharacterModel($"{characterData.ModelCode}_{skinId.ToString("00")}");
            currentCharacter = Instantiate(characterModel, characterHolder);

            var animatorCode = characterData.AnimatorCode;
            // A weapon can switch to another animation set by appending its suffix to the
            // character's animator code.
            if (!string.IsNullOrEmpty(equipmentData.OverrideAnimationSuffix))
            {
                animatorCode += equipmentData.OverrideAnimationSuffix;
            }

            var animatorController = await ResourceLoader.LoadAnimator(animatorCode);
            currentCharacter.TryGetComponent<Animator>(out var characterAnimator);

            // An Animator is added only when there is a loaded controller to give it.
            if (animatorController != null && characterAnimator == null)
            {
                characterAnimator = currentCharacter.AddComponent<Animator>();
            }

            if (characterAnimator != null)
            {
                characterAnimator.runtimeAnimatorController = animatorController;
            }

            //Weapon
            var weaponModel = await ResourceLoader.LoadEquipmentModel(equipmentData.GraphicCode);
            // The bone name comes from the entry keyed "attach_bone" in the equipment's
            // AdditionalDatas.
            var attachBone = equipmentData.AdditionalDatas.FirstOrDefault(data => data.key.Equals("attach_bone")).value;
            // The character model needs a BaseBoneManager component to resolve the bone.
            var attachBoneTransform = currentCharacter.GetComponent<BaseBoneManager>().GetBone(attachBone);

            currentWeapon = Instantiate(weaponModel, attachBoneTransform);
            // Zeroing the local position and rotation puts the weapon exactly on the bone.
            currentWeapon.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
        }
    }
}
