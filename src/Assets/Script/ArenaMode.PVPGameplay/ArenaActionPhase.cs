/*
 * Three phase labels, numbered 0 to 2: action phase data, start game data and end game data.
 */
using FishNet.Serializing;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public enum ArenaActionPhase
    {
        ActionPhaseData,
        StartGameData,
        EndGameData,
    }
}
