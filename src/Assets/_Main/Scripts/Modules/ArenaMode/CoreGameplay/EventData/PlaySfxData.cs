/*
 * Event payload for playing a sound: an id, a position, an optional entity to attach to and an
 * optional callback that receives the created handler.
 */
using System;
using UnityEngine;

namespace ArenaMode.CoreGameplay
{
    public class PlaySfxData
    {
        public string sfxId;
        public Vector3 position;
        public ArenaEntity attachTarget;

        /// <summary>
        /// NonSerialized keeps the delegate out of any serializer that honors the attribute.
        /// </summary>
        [NonSerialized]
        public Action<IArenaSfxHandler> createdSfxHandler;

        public PlaySfxData()
        {
        }

        public PlaySfxData(string sfxId, Vector3 position, ArenaEntity attachTarget = null, Action<IArenaSfxHandler> createdSfxHandler = null)
        {
            this.sfxId = sfxId;
            this.position = position;
            this.attachTarget = attachTarget;
            this.createdSfxHandler = createdSfxHandler;
        }
    }
}
