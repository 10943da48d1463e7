using System.Linq;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class GalaxyMapTests
    {
        private readonly GameFixture game;

        public GalaxyMapTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// On the galaxy map, with a ship of the player's selected on its planet, the cursor over a
        /// planet two hops away names that planet with its hops.
        /// </summary>
        [Fact]
        public void HoveredPlanetShowsItsHopsFromTheSelection()
        {
            game.StartGame();
            try
            {
                ForegroundObject ship = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
                Planet home = ship.CurrentPlanet;
                Planet target = home.LinkedPlanets.SelectMany(p => p.LinkedPlanets).First(p => p != home && !p.IsObstacle && !home.LinkedPlanets.Contains(p));
                Game.Instance.SetCurrentPlanet(home);
                ship.IsSelectedNonSim = true;
                Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                // The map leaves the lobby's layout over its first frames; the cursor follows the target.
                string label = target.Name + " (2 " + Language.Hops + ")";
                for (int frame = 0; !GUI.DrawnForHost.Any(item => item.Text == label); frame++)
                {
                    Assert.True(frame < 10, "no " + label + " on the map");
                    game.Frame(new Vector2(target.DisplayOnly_EffectiveGalaxyLocationCenter.X, target.DisplayOnly_EffectiveGalaxyLocationCenter.Y));
                }
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// On the galaxy map, the cursor over the first small button beside it shows that button's
        /// tooltip.
        /// </summary>
        [Fact]
        public void HoveredSmallButtonShowsItsTooltip()
        {
            game.StartGame();
            try
            {
                Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                for (int frame = 0; frame < 5; frame++)
                    game.Frame();
                GameSmallButton first = Game.Instance.GalaxySmallButtons[0];
                GUI.DrawnForHostItem button = GUI.DrawnForHost.First(item => item.Kind == "Button" && item.Rect.width == 23 && item.Rect.height == 23);
                game.Frame(new Vector2(button.Rect.x + button.Rect.width / 2, button.Rect.y + button.Rect.height / 2));
                Assert.Contains(GUI.DrawnForHost, item => item.Text == first.PopupText);
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
