/*
 * Event payload for showing a visual effect: id, position, rotation, an optional attach target and
 * an optional callback for the created handler. Both optional constructor arguments default to
 * null.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class ShowVfxData
    {
        public string vfxId;
        public Vector3 position;
        public Quaternion rotation;
        public ArenaEntity attachTarget;

        /// <summary>
        /// NonSerialized keeps the delegate out of any serializer that honors the attribute.
        /// </summary>
        [NonSerialized]
        public Action<IArenaVfxHandler> createdVfxHandler;

        public ShowVfxData()
        {
        }

        public ShowVfxData(string vfxId, Vector3 position, Quaternion rotation, ArenaEntity attachTarget = null , Action<IArenaVfxHandler> createdVfxHandler = null)
        {
            this.vfxId = vfxId;
            this.position = position;
            this.rotation = rotation;
            this.attachTarget = attachTarget;
            this.createdVfxHandler = createdVfxHandler;
        }
    }
}
