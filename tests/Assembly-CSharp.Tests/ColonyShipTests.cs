/*
 * Plays a colony ship's whole path, from purchase to capture, in the shared game fixture. The test
 * clears a neighbouring planet of its units and buys the ship from the home command station's
 * Constructors tab. It then runs frames until a finished ship exists. A wormhole order flies the
 * ship to the neighbour, where a placement command sets down an Orbital Command Station beside it.
 * Frames run until player 0 controls the planet, and the ship must then be marked for removal.
 */
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class ColonyShipTests
    {
        private readonly GameFixture game;

        public ColonyShipTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The home command station's Constructor tab queues a colony ship; flown to a neutral
        /// neighbouring planet, it places an Orbital Command Station from its own menu and is used
        /// up, and the planet becomes the player's.
        /// </summary>
        [Fact]
        public void HomeCommandStationsColonyShipTakesANeutralPlanet()
        {
            game.StartGame();
            try
            {
                ForegroundObject station = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome);
                // A neighbour is freed as its command station's fall frees it; the AI's guards go with it.
                Planet target = station.CurrentPlanet.LinkedPlanets[0];
                // ToList copies the planet's units first, so the loop does not walk the live
                // collection while they die.
                foreach (ForegroundObject guard in target.FgPlayerUnits.ToList())
                    guard.Die(DeathCause.Cheat, null);
                game.Select(station);
                game.ClickButton(b => b.Tag is Buy && ((Buy)b.Tag).Type == BuyCategory.Constructors);
                game.ClickButton(b => b.Tag is ForegroundUnitType && ((ForegroundUnitType)b.Tag).Immutable.Type == ForegroundObjectType.ColonyShip);
                ForegroundObject ship = null;
                // Each frame looks for a colony ship of player 0 that is no longer self-building;
                // the test fails after 5400 frames.
                for (int frame = 0; ship == null; frame++)
                {
                    Assert.True(frame < 60 * 90, "no colony ship was built");
                    game.Frame();
                    ship = Game.Instance.globalFgObjectsInternal.Values.FirstOrDefault(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.ColonyShip && !o.IsSelfBuilding);
                }

                GameCommand order = GameCommand.Create(GameCommandType.SetWormholePath, false);
                // The destination is written as the planet number prefixed with A, the same form
                // the wormhole order test uses.
                order.Fill(ship.FGObjectNumber.ToString(), "A" + target.PlanetNumber, 0, 1, 0);
                Game.Instance.RequestGameCommand(order);
                for (int frame = 0; ship.CurrentPlanet != target; frame++)
                {
                    Assert.True(frame < 60 * 120, "the colony ship did not reach " + target.Name);
                    game.Frame();
                }
                Game.Instance.SetCurrentPlanet(target);
                game.Select(ship);
                game.ClickButton(b => b.Tag is ForegroundUnitType && ((ForegroundUnitType)b.Tag).Immutable.Type == ForegroundObjectType.OrbitalCommandStation);
                GameCommand place = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                // Places the station 1000 units to the right of the ship on the target planet,
                // with the ship's number in the second slot.
                place.Fill(new object[] { -1, ship.FGObjectNumber, (int)ForegroundObjectType.OrbitalCommandStation, 0, target.PlanetNumber, ship.LocationCenter.X + 1000, ship.LocationCenter.Y, 0, 0 });
                Game.Instance.RequestGameCommand(place);
                for (int frame = 0; target.ControllingPlayer != 0; frame++)
                {
                    Assert.True(frame < 60 * 120, target.Name + " did not become the player's");
                    game.Frame();
                }
                Assert.True(ship.ToBeRemoved, "the colony ship was not used up");
            }
            finally
            {
                // Returning to the main menu ends the game even when an assertion fails, so the
                // shared fixture is ready for the next test.
                game.MainMenu();
            }
        }
    }
}
