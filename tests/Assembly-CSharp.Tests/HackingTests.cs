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

        /// <summary>
        /// A sensor hacker of the player's on an AI planet cleared of its guards hacks it, then
        /// waits its recharge before it hacks again.
        /// </summary>
        [Fact]
        public void SensorHackerOnAnAIPlanetHacksItThenWaitsItsRecharge()
        {
            game.StartGame();
            Planet planet = Game.Instance.planets.First(p => p.PlayerHomePlanet < 0 && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.PlayerNumber >= 8);
            try
            {
                ForegroundObject hacker = game.ReadyHacker(planet, ForegroundObjectType.SensorHacker, 0);
                for (int frame = 0; !planet.PreviouslyPerformedHackingTypes.Contains(HackerType.SensorHacker); frame++)
                {
                    Assert.True(frame < 60 * 60, "the planet was not hacked");
                    game.Frame();
                }
                // No second hack (which would raise the next one's cost) for 20 seconds.
                long costAfterOneHack = HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack(true).RawValue;
                int hackedAt = Game.Instance.GameSecond;
                while (Game.Instance.GameSecond < hackedAt + 20)
                    game.Frame();
                Assert.Equal(costAfterOneHack, HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack(true).RawValue);
                Assert.False(hacker.ToBeRemoved, "the hacker was shot down, so it could not hack again");
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
