/*
 * Contract for an entity's visual side: the loaded model, its holder transform, an animator and a
 * vfx visualizer. LoadGraphic is asynchronous. The animator calls match IEntityAnimator's, and the
 * other members set the layer, the bush display, model scale, local position and rotation. There
 * are also lookups for bones, parts and renderers by name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace ArenaMode
{
    public interface IEntityGraphic
    {
        GameObject Model { get; }
        Transform GraphicHolder { get; }
        IEntityAnimator Animator { get; }
        IEntityVfxVisualizer VfxVisualizer { get; }
        bool IsShowBushGraphic { get; }
        /// <summary>
        /// Returns a System.Threading.Tasks.Task, so callers can await loading before they use the
        /// model.
        /// </summary>
        Task LoadGraphic(string modelPath, string animatorPath, int skinId, Vector3 graphicPositionOffset, Quaternion graphicRotationOffset);
        void SetObjectLayer(int layer);
        void TriggerAnimator(string triggerName);
        void ResetTriggerAnimator(string triggerName);
        void SetBoolAnimator(string boolName, bool value);
        void SetFloatAnimator(string floatName, float value);
        void SetIntAnimator(string intName, int value);
        void ShowBushGraphic(bool canSeeThrough);
        void HideBushGraphic();
        /// <summary>
        /// The float overload defaults to 1f; the Vector3 overload sets each axis separately.
        /// </summary>
        void SetModelScale(float value = 1f);
        void SetModelScale(Vector3 scale);
        void SetModelLocalPosition(Vector3 localPosition);
        void SetModelLocalRotation(Quaternion rotation);
        void ResetModelPosition();
        void ResetModelRotation();
        GameObject GetContainer();
        /// <summary>
        /// Name lookups: bones come back as Transforms, model parts as GameObjects, and graphic
        /// parts as Renderers.
        /// </summary>
        Transform FindModelBone(string boneName);
        GameObject GetModelPart(string partName);
        Renderer GetGraphicPart(string partName);
        IEnumerable<Renderer> GetAllModelGraphicPart();
        IEnumerable<Transform> GetAllModelBone();
        IEnumerable<GameObject> GetAllModelPart();
    }
}
