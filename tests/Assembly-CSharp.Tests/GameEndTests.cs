using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class GameEndTests
    {
        private readonly GameFixture game;

        public GameEndTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Shooting down every AI home command station ends the game as a victory for the human,
        /// writes the win to the journal and logs the result in the profile.
        /// </summary>
        [Fact]
        public void DestroyingTheAIHomesWinsTheGame()
        {
            game.StartGame();
            try
            {
                DestroyTheAIHomes();
                Assert.True(Game.Instance.players[0].HasWon);
                Assert.True(JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.VanillaGuerilla));
                Assert.Contains(Game.Instance.GameSettings.CurrentProfile.BestMapResults.Values, r => r.IsVictory && r.IsGameOver);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// A win over AIs whose average handicap is half a unit below the player's is logged in the
        /// profile with an adjusted score: a difference under one whole unit leaves the score as it
        /// is. (The lobby's handicaps go in steps of ten, which reach such a difference only with
        /// seven human players, so the AI handicaps are set in the game.)
        /// </summary>
        [Fact]
        public void WinOverAIsHalfAHandicapBelowIsLoggedWithAScore()
        {
            game.StartGame();
            try
            {
                Game.Instance.players[8].HandicapInteger = -1;
                Game.Instance.players[9].HandicapInteger = 0;
                // The first result on this map, whatever an earlier test logged for the same seed.
                Game.Instance.GameSettings.CurrentProfile.BestMapResults.Remove(Game.Instance.MapRandomSeed);
                DestroyTheAIHomes();
                PlayerGameResult result = Game.Instance.GameSettings.CurrentProfile.BestMapResults[Game.Instance.MapRandomSeed];
                Assert.Equal(FInt.FromParts(0, 500), result.HandicapDiff);
                Assert.True(result.AdjustedScore > 0);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>A human ship shoots down the AI home command stations; the frames run until the game ends.</summary>
        private void DestroyTheAIHomes()
        {
            ForegroundObject human = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.AttackPower > 0);
            foreach (Planet home in Game.Instance.planets.Where(p => p.PlayerHomePlanet >= 8 && p.OrbitalCommandStation != null).ToList())
                home.OrbitalCommandStation.Die(DeathCause.KilledFromShotHit, human);
            for (int frame = 0; !Game.Instance.IsGameOver; frame++)
            {
                Assert.True(frame < 600, "the game did not end");
                game.Frame();
            }
        }
    }
}
