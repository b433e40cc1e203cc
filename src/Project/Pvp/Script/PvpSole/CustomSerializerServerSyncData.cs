/*
 * FishNet Writer and Reader pair for GameControllerSyncData. The field order and types must match
 * on both sides. The start countdown is sent as Int32 thousandths of a second, so 3.25 s is sent
 * as 3250.
 */
using System.Collections.Generic;
using ArenaMode;
using ArenaMode.CoreGameplay;
using FishNet.Serializing;

namespace ArenaMode.SolePvpGameplay {
    public static class CustomSerializerServerSyncData {
        public static void WriteServerSyncData(this Writer writer, GameControllerSyncData value) {
            writer.WriteInt32(value.currentState);
            writer.WriteInt32((int)(value.currentStartCountdown * 1000));
            // The long sync time is written as a double and cast back to long on read. Values
            // beyond 2^53 lose precision.
            writer.WriteDouble(value.serverSyncTime);
            writer.WriteInt32(value.remainAlivePeto);
            writer.WriteInt32(value.currentGameDuration);
            // FishNet writes the list length, then each int.
            writer.WriteList(value.finishedPlayers);
        }

        public static GameControllerSyncData ReadServerSyncData(this Reader reader) {
            int currentState = reader.ReadInt32();
            float currentStartCountdown = reader.ReadInt32()/1000f;
            var serverTime = (long)reader.ReadDouble();
            var remainAlive = reader.ReadInt32();
            var currentGameDuration = reader.ReadInt32();
            var finishedPlayers = new List<int>();
            reader.ReadList(ref finishedPlayers);
            return new GameControllerSyncData(currentState, currentStartCountdown, serverTime, remainAlive, currentGameDuration, finishedPlayers);
        }
    }
}
