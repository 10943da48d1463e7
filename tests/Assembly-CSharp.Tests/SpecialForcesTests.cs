using System.IO;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class SpecialForcesTests
    {
        private readonly GameFixture game;

        public SpecialForcesTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// With the AI progress raised to 2,000, the special forces' spawn pass at game second 63
        /// shares their strength among all their ship roles without an error logged.
        /// </summary>
        [Fact]
        public void SpawnPassAtHighAIProgressLogsNoError()
        {
            game.StartGame();
            try
            {
                Player.IncrementAIProgression(2000, "");
                for (int frame = 0; Game.Instance.GameSecond <= 63; frame++)
                {
                    Assert.True(frame < 60 * 90, "the game did not reach second 64");
                    game.Frame();
                }
                string errors = Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt";
                Assert.DoesNotContain("SpecialForcesLogic", File.Exists(errors) ? File.ReadAllText(errors) : "");
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
