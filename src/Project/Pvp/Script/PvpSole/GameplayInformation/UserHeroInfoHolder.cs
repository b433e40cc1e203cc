/*
 * Network behaviour with an empty Awake override and no other members.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class UserHeroInfoHolder : NetworkBehaviour {

        public override void Awake() {
        }
    }
}
