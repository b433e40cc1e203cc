/*
 * Holds one visual effect's settings as an asset and exposes them read-only through IArenaVfxData.
 * The settings are a network flag, controller and graphic paths, a lifetime, a position and
 * rotation offset for the graphic, and the name of a bone to attach to.
 */
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    
    [CreateAssetMenu(fileName = "ScriptableBaseVfxData", menuName = "Arena/CoreGameplay/Config/Vfxs/ScriptableBaseVfxData", order = 0)]
    public class ScriptableBaseVfxData : ScriptableObject, IArenaVfxData
    {
        [SerializeField] private bool useNetwork;

        [Space]
        [SerializeField] private string controllerPath;

        [Space]
        [SerializeField] private float lifeTime;

        [Space]
        [SerializeField] private string graphicPath;
        [SerializeField] private Vector3 graphicPositionOffset;
        [SerializeField] private Quaternion graphicRotationOffset;

        [Space]
        [SerializeField] private string attachBoneName;

        /// <summary>
        /// The ID is the asset's name, so renaming the asset changes the ID returned here and the
        /// string that any effect id must equal to refer to it.
        /// </summary>
        public string ID => name;
        public bool UseNetwork => useNetwork;
        public string GraphicPath => graphicPath;
        public float LifeTime => lifeTime;
        public Vector3 GraphicPositionOffset => graphicPositionOffset;
        public Quaternion GraphicRotationOffset => graphicRotationOffset;
        public string ControllerPath => controllerPath;
        public string AttachBoneName => attachBoneName;
    }
}
