using ArenaMode.SolePvpGameplay;
using Xunit;

namespace ArenaMode.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void BotsMatchReachesPlaying()
        {
            var game = TestGame.Start("Fox", "Bufeno");
            Assert.True(game.TickUntilState(GameState.Playing));
            Assert.NotNull(game.Hero(1));
        }
    }
}
