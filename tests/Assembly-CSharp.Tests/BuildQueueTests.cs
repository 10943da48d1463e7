using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class BuildQueueTests
    {
        private readonly GameFixture game;

        public BuildQueueTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Selecting the home space dock fills the build menu with its ships; clicking the
        /// fighter's button queues one, and the dock builds it; the stats count it as built.
        /// </summary>
        [Fact]
        public void SpaceDockBuildMenuQueuesAFighterThatGetsBuilt()
        {
            game.StartGame();
            ForegroundObject dock = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.SpaceDock);
            int fighters = Game.Instance.globalFgObjectsInternal.Values.Count(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.Fighter);
            int built = Game.Instance.players[0].Stats.TotalShipsBuilt;
            game.Frame();
            dock.IsSelectedNonSim = true;
            Game.Instance.SelectedChangedNonSim = true;
            game.Frame();
            GameButton fighterButton = Game.Instance.ButtonRows.SelectMany(row => row).First(b => b != null && b.Tag is ForegroundUnitType && ((ForegroundUnitType)b.Tag).Immutable.Type == ForegroundObjectType.Fighter);

            fighterButton.DoTypeClicked(true, true);
            for (int frame = 0; Game.Instance.globalFgObjectsInternal.Values.Count(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.Fighter && !o.IsSelfBuilding) <= fighters; frame++)
            {
                Assert.True(frame < 60 * 90, "no fighter was built");
                game.Frame();
            }
            Assert.Equal(built + 1, Game.Instance.players[0].Stats.TotalShipsBuilt);
        }

        /// <summary>
        /// Clicking the matter converter's button in its tab of the home command station's build
        /// menu starts placing one: the placement hint stands on screen just above the window
        /// describing it.
        /// </summary>
        [Fact]
        public void PlacingAStructureShowsItsHintAboveItsDetails()
        {
            game.StartGame();
            try
            {
                ForegroundObject station = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome);
                game.Select(station);
                // The menu opens on the tab last chosen in its group, in this game or an earlier one.
                game.ClickButton(b => b.Tag is Buy && ((Buy)b.Tag).SubTypes.Contains(ForegroundObjectType.MatterConverter));
                GameButton converterButton = Game.Instance.ButtonRows.SelectMany(row => row).First(b => b != null && b.Tag is ForegroundUnitType && ((ForegroundUnitType)b.Tag).Immutable.Type == ForegroundObjectType.MatterConverter);

                converterButton.DoTypeClicked(true, true);
                game.Frame();
                game.Frame();
                UnityEngine.GUI.DrawnForHostItem hint = UnityEngine.GUI.DrawnForHost.First(item => item.Text == Language.ShipPlacement);
                UnityEngine.GUI.DrawnForHostItem details = UnityEngine.GUI.DrawnForHost.First(item => item.Text.StartsWith(((ForegroundUnitType)converterButton.Tag).Immutable.TypeName));
                Assert.InRange(details.Rect.y - hint.Rect.y, 18, 40);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// The fighter button's details show its cost and count the fighters in service: after the
        /// home space dock builds one more, the count it shows is one higher.
        /// </summary>
        [Fact]
        public void BuildButtonDetailsCountABuiltFighter()
        {
            game.StartGame();
            try
            {
                ForegroundObject dock = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.SpaceDock);
                game.Select(dock);
                GameButton fighterButton = Game.Instance.ButtonRows.SelectMany(row => row).First(b => b != null && b.Tag is ForegroundUnitType && ((ForegroundUnitType)b.Tag).Immutable.Type == ForegroundObjectType.Fighter);
                System.Func<string> shown = () =>
                {
                    fighterButton.HandleMouseover();
                    game.Frame();
                    return UnityEngine.GUI.DrawnForHost.First(item => item.Text.Contains(Language.ShipsInService2)).Text;
                };
                int fighters = ((ForegroundUnitType)fighterButton.Tag).ShipCapUsed;
                Assert.Contains("(" + fighters + Language.ShipsInService1, shown());
                // The details draw the fighter's cost row, its metal cost first.
                Assert.Contains(UnityEngine.GUI.DrawnForHost, item => item.Text == ((ForegroundUnitType)fighterButton.Tag).MetalCostString);

                fighterButton.DoTypeClicked(true, true);
                for (int frame = 0; ((ForegroundUnitType)fighterButton.Tag).ShipCapUsed <= fighters; frame++)
                {
                    Assert.True(frame < 60 * 90, "no fighter was built");
                    game.Frame();
                }
                Assert.Contains("(" + (fighters + 1) + Language.ShipsInService1, shown());
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
