/*
 * FishNet Writer and Reader extensions that send sole game data and its players over the network.
 * Each Read method must read the same fields, in the same order and with the same types, as its
 * Write method. Any change to one side must be made on the other, or every field after the change
 * is misread. Lists are sent as an Int32 count followed by their items. Floats are sent as
 * fixed-point Int32 values in thousandths.
 */
using System.Collections.Generic;
using ArenaMode;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using FishNet.Serializing;

namespace ArenaMode.SolePvpGameplay {
    public static class CustomSerializerPvpGameData {
        // For Sole
        public static void WritePvpGameData(this Writer writer, ArenaSoleGameData value) {
            writer.WriteInt32(value.id);
            writer.WriteString(value.mode);
            writer.WriteString(value.instance_host);
            writer.WriteInt32(value.instance_port);
            writer.WriteBoolean(value.is_over);
            // A null players list is written as count 0, so the reader gets back an empty list,
            // not null.
            var size = value.players?.Count ?? 0;
            writer.WriteInt32(size);
            if (value.players != null) {
                foreach (var playerData in value.players) {
                    WriteMatchPlayerData(writer, playerData);
                }
            }

            writer.WriteInt32(value.betting_rewards?.Count ?? 0);
            if (value.betting_rewards != null) {
                foreach (var bettingReward in value.betting_rewards) {
                    // The float is scaled to thousandths and truncated. For example, 1.2345 is
                    // sent as 1234 and read back as 1.234. Values above about 2.1 million do not
                    // fit in an Int32.
                    writer.WriteInt32((int)(bettingReward * 1000));
                }
            }
        }

        /// <summary>
        /// Reads the fields in exactly the order WritePvpGameData writes them.
        /// </summary>
        public static ArenaSoleGameData ReadPvpGameData(this Reader reader) {
            int id = reader.ReadInt32();
            string mode = reader.ReadString();
            string instanceHost = reader.ReadString();
            int instancePort = reader.ReadInt32();
            bool isOver = reader.ReadBoolean();
            var size = reader.ReadInt32();
            var players = new List<MatchPlayerData>();
            for (int i = 0; i < size; ++i) {
                players.Add(ReadMatchPlayerData(reader));
            }
            var bettingRewardsSize = reader.ReadInt32();
            var bettingRewards = new List<float>();
            for (int i = 0; i < bettingRewardsSize; ++i) {
                bettingRewards.Add(reader.ReadInt32() / 1000f);
            }
            
            return new ArenaSoleGameData() {
                id = id,
                mode = mode,
                instance_host = instanceHost,
                instance_port = instancePort,
                is_over = isOver,
                players = players,
                betting_rewards = bettingRewards,
            };
        }

        /// <summary>
        /// The nullable betting amount is sent as a presence flag, followed by the value only when
        /// one exists.
        /// </summary>
        public static void WriteMatchPlayerData(this Writer writer, MatchPlayerData value) {
            writer.WriteInt32(value.user_id);
            writer.WriteBoolean(value.bot);
            writer.WriteString(value.hero);
            writer.WriteInt32(value.hero_skin);
            writer.WriteString(value.weapon);
            writer.WriteInt32(value.team);
            writer.WriteBoolean(value.betting_amount != null);
            if (value.betting_amount != null) {
                // Truncated to thousandths, the same as the betting rewards.
                writer.WriteInt32((int)(value.betting_amount * 1000));
            }
        }

        /// <summary>
        /// When the flag is false, betting stays null, so "no bet" and a bet of 0 stay distinct
        /// after the round trip.
        /// </summary>
        public static MatchPlayerData ReadMatchPlayerData(this Reader reader) {
            int userId = reader.ReadInt32();
            bool isBot = reader.ReadBoolean();
            string heroId = reader.ReadString();
            int skinId = reader.ReadInt32();
            string weaponId = reader.ReadString();
            int team = reader.ReadInt32();
            float? betting = null;
            bool hasBetting = reader.ReadBoolean();
            if (hasBetting) {
                betting = reader.ReadInt32() / 1000f;
            }
            return new MatchPlayerData() {
                user_id = userId,
                hero = heroId,
                weapon = weaponId,
                hero_skin = skinId,
                bot = isBot,
                team = team,
                betting_amount = betting,
            };
        }
    }
}
