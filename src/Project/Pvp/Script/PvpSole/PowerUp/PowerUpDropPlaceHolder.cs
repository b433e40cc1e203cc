/*
 * Placeholder variant listing the power-up ids the prop placed here may drop.
 */
using ArenaMode;
using ArenaMode.CoreGameplay;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay {
    public class PowerUpDropPlaceHolder : PropPlaceHolder {
        [Space]
        public string[] powerUpIdsShouldDrop;
    }
}
