/*
 * Checks that a mobile repair station limited to two simultaneous repairs picks the two
 * lowest-health ships of four damaged ones. The cap is lowered on player 0's type data, the
 * station and four copies of an existing mobile ship are spawned at that ship's position, and
 * frames run until the station has picked targets. The old cap is put back in the finally block.
 */
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class RepairTests
    {
        private readonly GameFixture game;

        public RepairTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// A mobile repair station capped at two simultaneous repairs, beside four of the player's
        /// ships at 20, 40, 60 and 80 percent health: it repairs the two most damaged.
        /// </summary>
        [Fact]
        public void CappedRepairStationRepairsTheMostDamagedShips()
        {
            game.StartGame();
            ForegroundUnitTypeImmutable repairStation = Game.Instance.players[0].UnitTypes[(int)ForegroundObjectType.MobileRepairStation].Immutable;
            int cap = repairStation.SimultaneousRepairCap;
            // Set before the station is created; the old value was read just above so the finally
            // block can restore it.
            repairStation.SimultaneousRepairCap = 2;
            try
            {
                ForegroundObject first = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
                ForegroundObject station = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), first.LocationCenter.X, first.LocationCenter.Y, first.CurrentPlanet,
                    ForegroundObjectType.MobileRepairStation, 0, true, false, false, false, true, true, true, ActionStatus.Normal, null);
                ForegroundObject[] ships = new[] { 20, 40, 60, 80 }.Select(percent =>
                {
                    ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), first.LocationCenter.X, first.LocationCenter.Y, first.CurrentPlanet,
                        first.UnitData.Immutable.Type, 0, true, false, false, false, true, true, true, ActionStatus.Normal, null);
                    // Health is MaxHealth * percent / 100: for a MaxHealth of 500 the four ships
                    // get 100, 200, 300 and 400.
                    ship.SetHealth(ship.UnitData.MaxHealth * percent / 100, false, false, false);
                    return ship;
                }).ToArray();
                for (int frame = 0; station.MultiRepairObjects == null || station.MultiRepairObjects.Count == 0; frame++)
                {
                    Assert.True(frame < 60 * 10, "the repair station picked no ships to repair");
                    game.Frame();
                }
                // Sorting the picked ships by health makes the check independent of the order the
                // station stores them in; ships[0] and ships[1] are the 20 and 40 percent ones.
                Assert.Equal(new[] { ships[0], ships[1] }, station.MultiRepairObjects.OrderBy(s => s.Health));
            }
            finally
            {
                repairStation.SimultaneousRepairCap = cap;
                game.MainMenu();
            }
        }
    }
}
