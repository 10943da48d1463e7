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

        /// <summary>
        /// A right click with the player's ship and an AI ship selected on an AI planet: the order
        /// reaches the player's ship, and the AI ship is not sent there.
        /// </summary>
        [Fact]
        public void RightClickMovesOnlyThePlayersOwnSelectedShips()
        {
            game.StartGame();
            Planet planet = Game.Instance.planets.First(p => p.FgPlayerUnits.Any(o => o.UnitData.PlayerNumber >= 8 && o.UnitData.MoveSpeed > 0 && o.CanBeSelectedNonSim));
            ForegroundObject aiShip = planet.FgPlayerUnits.First(o => o.UnitData.PlayerNumber >= 8 && o.UnitData.MoveSpeed > 0 && o.CanBeSelectedNonSim);
            ForegroundObjectType type = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0).UnitData.Immutable.Type;
            ForegroundObject ship = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), aiShip.LocationCenter.X, aiShip.LocationCenter.Y, planet, type, 0,
                true, false, false, false, true, true, true, ActionStatus.Normal, null);
            try
            {
                Game.Instance.SetCurrentPlanet(planet);
                ship.IsSelectedNonSim = true;
                aiShip.IsSelectedNonSim = true;
                ZenmevelPoint point = ZenmevelPoint.Create(aiShip.LocationCenter.X + 3000, aiShip.LocationCenter.Y + 3000);
                Game.Instance.SendMoveCommand(point, null);
                for (int frame = 0; ship.DestinationPoint.X != point.X || ship.DestinationPoint.Y != point.Y; frame++)
                {
                    Assert.True(frame < 60 * 5, "the player's ship did not take the order");
                    game.Frame();
                }
                Assert.NotEqual(point, aiShip.DestinationPoint);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// The low power toggle with the player's unit and an AI unit selected on an AI planet: the
        /// player's unit switches, the AI unit keeps its state.
        /// </summary>
        [Fact]
        public void LowPowerToggleReachesOnlyThePlayersOwnSelectedUnits()
        {
            game.StartGame();
            System.Func<ForegroundObject, bool> toggles = o => o.CanBeSelectedNonSim && o.ActionStatus == ActionStatus.Normal &&
                (o.GetEffectiveCanPause() || (o.UnitData.Immutable.BuyCategories.Length > 0 && o.UnitData.Immutable.HasBuildQueue));
            ForegroundObject aiUnit = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber >= 8 && toggles(o));
            ForegroundObjectType type = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && toggles(o)).UnitData.Immutable.Type;
            ForegroundObject unit = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), aiUnit.LocationCenter.X + 2000, aiUnit.LocationCenter.Y, aiUnit.CurrentPlanet, type, 0,
                true, false, false, false, true, true, true, ActionStatus.Normal, null);
            try
            {
                Game.Instance.SetCurrentPlanet(aiUnit.CurrentPlanet);
                unit.IsSelectedNonSim = true;
                aiUnit.IsSelectedNonSim = true;
                bool enabled = unit.IsBuyQueueEnabled, aiEnabled = aiUnit.IsBuyQueueEnabled;
                // A second of play: the loading window closes and key bindings are read again.
                for (int frame = 0; frame < 60; frame++)
                    game.Frame();
                Game.Instance.OnKeyDownFirst(KeyBind.ToggleLowPowerMode);
                for (int frame = 0; unit.IsBuyQueueEnabled == enabled; frame++)
                {
                    Assert.True(frame < 60 * 5, "the player's unit did not switch");
                    game.Frame();
                }
                Assert.Equal(aiEnabled, aiUnit.IsBuyQueueEnabled);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// Twelve ships ordered to one point, more than the ten that share a spot: each is given a
        /// spot of its own around the point.
        /// </summary>
        [Fact]
        public void CrowdOrderedToOnePointSpreadsAroundIt()
        {
            game.StartGame();
            ForegroundObject first = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
            ForegroundObject[] ships = Enumerable.Range(0, 12).Select(i => Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), first.LocationCenter.X, first.LocationCenter.Y,
                first.CurrentPlanet, first.UnitData.Immutable.Type, 0, true, false, false, false, true, true, true, ActionStatus.Normal, null)).ToArray();
            try
            {
                GameCommand order = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                order.Fill(string.Join(",", ships.Select(s => s.FGObjectNumber)), first.LocationCenter.X + 20000, first.LocationCenter.Y, 0, 0, 0, 0);
                Game.Instance.RequestGameCommand(order);
                for (int frame = 0; frame < 60; frame++)
                    game.Frame();
                Assert.Equal(12, ships.Select(s => s.DestinationPoint.X + "," + s.DestinationPoint.Y).Distinct().Count());
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// The control group key pressed with the add modifier (shift) held and three of the group's
        /// members selected: one unset command is requested for the group, carrying all three.
        /// </summary>
        [Fact]
        public void ControlGroupKeyWithAddModifierRequestsOneUnsetForEverySelectedMember()
        {
            game.StartGame();
            ForegroundObject first = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
            ForegroundObject[] ships = Enumerable.Range(0, 3).Select(i => Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), first.LocationCenter.X + 2000, first.LocationCenter.Y,
                first.CurrentPlanet, first.UnitData.Immutable.Type, 0, true, false, false, false, true, true, true, ActionStatus.Normal, null)).ToArray();
            try
            {
                Game.Instance.SetCurrentPlanet(first.CurrentPlanet);
                GameCommand assign = GameCommand.Create(GameCommandType.SetControlGroup, false);
                assign.Fill(1, string.Join(",", ships.Select(s => s.FGObjectNumber)), false);
                Game.Instance.RequestGameCommand(assign);
                // At least a second of play: the loading window closes and key bindings are read.
                for (int frame = 0; frame < 60 || Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).HumanControlGroups[1].Count < 3; frame++)
                {
                    Assert.True(frame < 60 * 5, "the ships did not join group 1");
                    game.Frame();
                }
                foreach (ForegroundObject ship in ships)
                    ship.IsSelectedNonSim = true;
                UnityEngine.Event.current = new UnityEngine.Event { type = UnityEngine.EventType.KeyDown, keyCode = UnityEngine.KeyCode.LeftShift };
                game.Frame();
                Game.Instance.OnKeyDownFirst(KeyBind.ControlGroup_1);
                GameCommand unset = Assert.Single(Game.Instance.ClientRequestedCommands, c => c.Type == GameCommandType.UnsetControlGroup);
                Assert.Equal(1, unset.GetInt(0));
                Assert.Equal(ships.Select(s => s.FGObjectNumber).OrderBy(n => n), unset.GetString(1).Split(',').Select(int.Parse).OrderBy(n => n));
            }
            finally
            {
                UnityEngine.Event.current = new UnityEngine.Event { type = UnityEngine.EventType.KeyUp, keyCode = UnityEngine.KeyCode.LeftShift };
                game.MainMenu();
            }
        }
    }
}
