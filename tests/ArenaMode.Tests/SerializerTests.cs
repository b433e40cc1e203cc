using System.Collections.Generic;
using System.Linq;
using ArenaMode;
using ArenaMode.CoreGameplay;
using ArenaMode.SolePvpGameplay;
using FishNet.Serializing;
using Xunit;

namespace ArenaMode.Tests
{
    // The game's own Write*/Read* pairs round-trip through the Writer and Reader.
    public class SerializerTests
    {
        /// <summary>
        /// Writes with the given action into a fresh Writer and wraps its written segment in a
        /// Reader, so each test reads back only its own bytes, in the order they were written.
        /// </summary>
        private static Reader RoundTrip(System.Action<Writer> write)
        {
            var writer = new Writer();
            write(writer);
            return new Reader(writer.GetArraySegment());
        }

        [Fact]
        public void PvpGameDataRoundTripsPlayersAndBettingRewards()
        {
            // The bot player leaves hero_skin and betting_amount unset, so the round trip has to
            // carry default and missing values as well as filled ones.
            var data = new ArenaSoleGameData
            {
                id = 7, mode = "sole", instance_host = "localhost", instance_port = 7770, is_over = false,
                players = new List<MatchPlayerData>
                {
                    new MatchPlayerData { user_id = 1, hero = "Fox", hero_skin = 2, weapon = "Sword", team = 1, betting_amount = 1.5f },
                    new MatchPlayerData { user_id = 2, bot = true, hero = "Luna", weapon = "Wand", team = 2 },
                },
                betting_rewards = new List<float> { 10f, 2.5f },
            };
            var read = RoundTrip(w => w.WritePvpGameData(data)).ReadPvpGameData();
            Assert.Equal((7, "sole", "localhost", 7770, false), (read.id, read.mode, read.instance_host, read.instance_port, read.is_over));
            Assert.Equal(new[] { 10f, 2.5f }, read.betting_rewards);
            Assert.Equal(2, read.players.Count);
            var human = read.players[0];
            // bot was never set for the first player, so it must come back false, and
            // betting_amount is nullable, so it is compared as float? 1.5.
            Assert.Equal((1, false, "Fox", 2, "Sword", 1, (float?)1.5f), (human.user_id, human.bot, human.hero, human.hero_skin, human.weapon, human.team, human.betting_amount));
            Assert.True(read.players[1].bot);
            // An unset betting_amount must stay null after reading rather than turn into 0.
            Assert.Null(read.players[1].betting_amount);
        }

        [Fact]
        public void ServerSyncDataRoundTrips()
        {
            // The constructor arguments follow the order of the fields compared below: state 3,
            // countdown 4.25, sync time, 5 alive, duration 90, then the finished players.
            var data = new GameControllerSyncData(3, 4.25f, 1700000000123L, 5, 90, new List<int> { 4, 2 });
            var read = RoundTrip(w => w.WriteServerSyncData(data)).ReadServerSyncData();
            Assert.Equal((3, 4.25f, 1700000000123L, 5, 90), (read.currentState, read.currentStartCountdown, read.serverSyncTime, read.remainAlivePeto, read.currentGameDuration));
            Assert.Equal(new[] { 4, 2 }, read.finishedPlayers);
        }

        [Fact]
        public void StatRoundTripsAndAShortBufferKeepsDefaults()
        {
            var stat = new CharacterStat(StatCalculatingType.Normal, 100f, 0f, 1000f) { FlatBonus = 20f, PercentBonus = 50f };
            var read = RoundTrip(w => w.WriteArenaUnitStat(stat)).ReadArenaUnitStat();
            // The expected 180 is (100 + 20) × 1.5, so it only matches if both the flat and the
            // percent bonus survive the trip.
            Assert.Equal(180f, read.GetTotal());
            Assert.Equal((stat.BaseValue, stat.FlatBonus, stat.PercentBonus, stat.Minimum, stat.Maximum, stat.CalculatingType),
                (read.BaseValue, read.FlatBonus, read.PercentBonus, read.Minimum, read.Maximum, read.CalculatingType));

            // Only one Int32 of 5000 is written here, and the reader still yields a base of 5
            // while the later fields keep their 0 defaults.
            var partial = RoundTrip(w => w.WriteInt32(5000)).ReadArenaUnitStat();
            Assert.Equal((5f, 0f, 0f), (partial.BaseValue, partial.FlatBonus, partial.Maximum));
        }

        [Fact]
        public void StatusRoundTripsBaseLogicAndModifiers()
        {
            var status = new CharacterStatus();
            status.SetBaseValue(true, CharacterStatusLogic.And);
            status.AddModifier(true);
            status.AddModifier(false);
            var read = RoundTrip(w => w.WriteCharacterStatus(status)).ReadCharacterStatus();
            // With And logic, a true base combined with the modifiers true and false gives false,
            // so GetValue confirms that the logic and the modifiers came back together.
            Assert.Equal((true, CharacterStatusLogic.And, false), (read.BaseValue, read.Logic, read.GetValue()));
            // The modifiers must come back in the order they were added.
            Assert.Equal(new[] { true, false }, read.Modifiers.ToArray());
        }
    }
}
