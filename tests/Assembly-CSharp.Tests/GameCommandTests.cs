using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class GameCommandTests
    {
        private readonly GameFixture game;

        public GameCommandTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// An order to fly to a neighbouring planet as a turn carries it: written to its state
        /// string, read back and run, then the frames take the ship through the wormhole.
        /// </summary>
        [Fact]
        public void WormholeOrderSurvivesTheTurnTextAndTakesTheShipToThePlanet()
        {
            game.StartGame();
            ForegroundObject ship = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
            Planet target = ship.CurrentPlanet.LinkedPlanets[0];
            GameCommand order = GameCommand.Create(GameCommandType.SetWormholePath, false);
            order.Fill(ship.FGObjectNumber.ToString(), "A" + target.PlanetNumber, 0, 1, 0);
            ZenmevelCharacterBuffer turnText = new ZenmevelCharacterBuffer();
            order.WriteStateString(turnText);

            GameCommand received = GameCommand.CreateFromStateString(turnText.ToString());
            Assert.Equal(GameCommandType.SetWormholePath, received.Type);
            received.Execute();
            for (int frame = 0; ship.CurrentPlanet != target; frame++)
            {
                Assert.True(frame < 60 * 120, "the ship did not reach " + target.Name);
                game.Frame();
            }
        }
    }
}
