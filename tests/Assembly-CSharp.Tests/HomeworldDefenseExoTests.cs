using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class HomeworldDefenseExoTests
    {
        private readonly GameFixture game;

        public HomeworldDefenseExoTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// A game whose first AI's homeworld defense exo is 600 seconds away, as a save carries it:
        /// with the Hunters homeworld defense exo modifier off the countdown in the alert stays at
        /// 10:00; turned on, it counts down one second each game second.
        /// </summary>
        [Fact]
        public void CountdownRunsOnlyWithTheModifierOn()
        {
            game.StartGame();
            try
            {
                SpecialLogic_CoreGameShenanigans.Instance.ReadStateFromString("2,600,-1,20000,20000,0");
                // The lobby does not list this modifier, so the game's options are set directly.
                Game.Instance.Options.AIMods[(int)AIModifier.HuntersHomeworldDefenseExo] = false;
                RunTwoSeconds();
                Assert.Equal(Alert(600), ShownAlert());

                Game.Instance.Options.AIMods[(int)AIModifier.HuntersHomeworldDefenseExo] = true;
                RunTwoSeconds();
                Assert.Equal(Alert(598), ShownAlert());
            }
            finally
            {
                game.MainMenu();
            }
        }

        private void RunTwoSeconds()
        {
            int start = Game.Instance.GameSecond;
            for (int frame = 0; Game.Instance.GameSecond < start + 2; frame++)
            {
                Assert.True(frame < 60 * 4, "the game did not run two seconds");
                game.Frame();
            }
        }

        private static string Alert(int seconds)
        {
            return string.Format(Language.Current.GetValue("HomeworldDefenseExo"), Configuration.ToMinutesString(seconds), Game.Instance.players[8].AIPlayerOnly_GetHomeworld().Name);
        }

        private static string ShownAlert()
        {
            string prefix = Language.Current.GetValue("HomeworldDefenseExo").Split('{')[0];
            return Game.Instance.incomingWaveInfo.Select(alert => alert.Message).FirstOrDefault(message => message.StartsWith(prefix));
        }
    }
}
