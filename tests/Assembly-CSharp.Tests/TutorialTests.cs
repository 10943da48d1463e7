using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class TutorialTests
    {
        private readonly GameFixture game;

        public TutorialTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The first tutorial as Play Selected starts it: its galaxy runs with the home planet in
        /// view, its first step shows, and Enter moves on to the next step.
        /// </summary>
        [Fact]
        public void FirstTutorialRunsAndEnterMovesToTheNextStep()
        {
            game.MainMenu();
            try
            {
                Tutorial tutorial = Tutorial.Tutorials[0];
                tutorial.Start();
                for (int frame = 0; frame < 120; frame++)
                    game.Frame();
                Assert.Same(Game.Instance.planets[0], Game.Instance.LocalCurrentPlanetNonSim);
                Assert.True(Game.Instance.GameSecond > 0, "the tutorial's game did not run");
                Assert.Contains(ZenmevelGUIManager.Instance.LocalMessages, m => m.DrawnText == Language.CurrentTutorialSteps.GetValue("Basic1_0"));

                tutorial.OnEnterKeyPressed();
                for (int frame = 0; !ZenmevelGUIManager.Instance.LocalMessages.Any(m => m.DrawnText == Language.CurrentTutorialSteps.GetValue("Basic1_1")); frame++)
                {
                    Assert.True(frame < 120, "the second step did not show");
                    game.Frame();
                }
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
