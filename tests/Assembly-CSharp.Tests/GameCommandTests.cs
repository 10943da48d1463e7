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
        /// A move order as a turn carries it: written to its state string, read back and run, then
        /// the ship takes up its command as the simulation does each frame.
        /// </summary>
        [Fact]
        public void MoveOrderSurvivesTheTurnTextAndMovesTheShip()
        {
            game.StartGame();
            ForegroundObject ship = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0);
            ZenmevelPoint target = ZenmevelPoint.Create(ship.LocationCenter.X + 3000, ship.LocationCenter.Y - 2000);
            GameCommand order = GameCommand.Create(GameCommandType.SetMoveDestination, false);
            order.Fill(ship.FGObjectNumber.ToString(), target.X, target.Y, 0, 0, 0, 0);
            ZenmevelCharacterBuffer turnText = new ZenmevelCharacterBuffer();
            order.WriteStateString(turnText);

            GameCommand received = GameCommand.CreateFromStateString(turnText.ToString());
            Assert.Equal(GameCommandType.SetMoveDestination, received.Type);
            received.Execute();
            ship.CheckExecCommands();
            Assert.Equal(target, ship.DestinationPoint);
        }
    }
}
