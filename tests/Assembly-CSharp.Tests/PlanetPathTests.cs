/*
 * Checks that an AI engineer drone placed on a freed planet the humans have never seen leaves it
 * through one of that planet's links while unscouted links are hidden. The test frees the planet
 * by killing its AI command station, runs frames until the planet has no controller, adds the
 * drone, then runs frames until it stands elsewhere. The option and the main menu are restored in
 * the finally block whatever the outcome.
 */
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class PlanetPathTests
    {
        private readonly GameFixture game;

        public PlanetPathTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// An AI engineer on a freed planet the humans have never seen, with unscouted links
        /// hidden: it retreats through those links toward an AI planet, since its retreat does not
        /// ask for links the humans can see.
        /// </summary>
        [Fact]
        public void AIEngineerRetreatsFromAnUnseenPlanetThroughUnseenLinks()
        {
            game.StartGame();
            // The option belongs to Game.Instance and outlives this test, so its prior value is
            // kept for the finally block.
            bool showsLinks = Game.Instance.Options.ShowsNonScoutedWormholeLinks;
            Game.Instance.Options.ShowsNonScoutedWormholeLinks = false;
            try
            {
                // Player 8's non-home, never-seen planet guarded by an AI-type command station;
                // killing that station is what can leave it uncontrolled.
                Planet planet = Game.Instance.planets.First(p => p.ControllingPlayer == 8 && p.PlayerHomePlanet < 0 && !p.HasEverBeenSeen
                    && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationAI);
                planet.OrbitalCommandStation.Die(DeathCause.Cheat, null);
                // A ControllingPlayer of -1 is the freed state this loop waits for.
                for (int frame = 0; planet.ControllingPlayer != -1; frame++)
                {
                    Assert.True(frame < 600, "the planet was not freed");
                    game.Frame();
                }
                ForegroundObject engineer = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), 0, 0, planet, ForegroundObjectType.EngineerDrone, 8,
                    true, false, false, false, true, true, true, ActionStatus.Normal, null);
                for (int frame = 0; engineer.CurrentPlanet == planet; frame++)
                {
                    Assert.True(frame < 60 * 60, "the engineer did not leave " + planet.Name);
                    game.Frame();
                }
                Assert.True(planet.LinkedPlanets.Contains(engineer.CurrentPlanet), "the engineer did not go through a link of " + planet.Name);
            }
            finally
            {
                Game.Instance.Options.ShowsNonScoutedWormholeLinks = showsLinks;
                game.MainMenu();
            }
        }
    }
}
