/*
 * Visual effect data: id, network flag, graphic path, lifetime, the bone to attach to, graphic
 * offsets and controller path.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ArenaMode
{
    public interface IArenaVfxData
    {
        string ID { get; }
        bool UseNetwork { get; }
        string GraphicPath { get; }
        /// <summary>
        /// LifeTime is a float here, while IArenaSfxData.LifeTime is an int.
        /// </summary>
        float LifeTime { get; }
        string AttachBoneName { get; }
        Vector3 GraphicPositionOffset { get; }
        Quaternion GraphicRotationOffset { get; }
        string ControllerPath { get; }
    }
}
