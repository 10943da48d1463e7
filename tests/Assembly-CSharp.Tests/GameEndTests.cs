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
                ForegroundObject human = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.AttackPower > 0);
                foreach (Planet home in Game.Instance.planets.Where(p => p.PlayerHomePlanet >= 8 && p.OrbitalCommandStation != null).ToList())
                    home.OrbitalCommandStation.Die(DeathCause.KilledFromShotHit, human);
                for (int frame = 0; !Game.Instance.IsGameOver; frame++)
                {
                    Assert.True(frame < 600, "the game did not end");
                    game.Frame();
                }
                Assert.True(Game.Instance.players[0].HasWon);
                Assert.True(JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.VanillaGuerilla));
                Assert.Contains(Game.Instance.GameSettings.CurrentProfile.BestMapResults.Values, r => r.IsVictory && r.IsGameOver);
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
