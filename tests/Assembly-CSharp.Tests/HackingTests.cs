using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class HackingTests
    {
        private readonly GameFixture game;

        public HackingTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>A sensor hacker of the player's on an AI planet hacks it within a few seconds.</summary>
        [Fact]
        public void SensorHackerOnAnAIPlanetHacksIt()
        {
            game.StartGame();
            Planet planet = Game.Instance.planets.First(p => p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.PlayerNumber >= 8);
            ForegroundObject hacker = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), 0, 0, planet, ForegroundObjectType.SensorHacker, 0,
                true, false, false, false, true, true, true, ActionStatus.Normal, null);
            Assert.NotNull(hacker);
            try
            {
                for (int frame = 0; !planet.PreviouslyPerformedHackingTypes.Contains(HackerType.SensorHacker); frame++)
                {
                    Assert.True(frame < 60 * 10, "the planet was not hacked");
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
