using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class AchievementTests
    {
        private readonly GameFixture game;

        public AchievementTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The end-of-game check (below the trial check that keeps a trial from recording it)
        /// reaches the ten-victory achievement with a profile's tenth finished victory; nine, or a
        /// map played again, do not.
        /// </summary>
        [Fact]
        public void TenthFinishedVictoryReachesTheTenVictoryAchievement()
        {
            game.StartGame();
            PlayerProfile profile = new PlayerProfile("Veteran", Player.AvailableColors[0]);
            for (int seed = 1; seed <= 9; seed++)
                profile.LogGameResult(Won(seed));
            Assert.DoesNotContain(AchievementType.First10Victory_Gold, Achievement.GetTenGameAchievementsReached(profile, Won(9)));
            Assert.Contains(AchievementType.First10Victory_Gold, Achievement.GetTenGameAchievementsReached(profile, Won(10)));
        }

        /// <summary>A finished game of the running one, as the game's end logs it: the host still holds its home.</summary>
        private static PlayerGameResult Won(int seed)
        {
            PlayerGameResult result = new PlayerGameResult(seed, Game.Instance.Options, Game.Instance.players, 0, 600, true);
            Assert.True(result.IsVictory);
            return result;
        }
    }
}
