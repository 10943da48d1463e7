/*
 * Checks that killing AI player 8's command station on a non-home planet frees the planet and
 * raises that AI's effective progression by exactly 20. Before the kill, it also checks that the
 * planet's enemy-team military list is not empty. The station's death is credited to a human unit
 * that can attack, and frames then run until the planet's ControllingPlayer becomes -1, within 600
 * frames.
 */
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class PlanetCaptureTests
    {
        private readonly GameFixture game;

        public PlanetCaptureTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Shooting down an AI planet's command station frees the planet and raises the AI's
        /// progress; human ships on an AI planet see its guards as enemies.
        /// </summary>
        [Fact]
        public void DestroyingAnAICommandStationFreesThePlanetAndRaisesAIProgress()
        {
            game.StartGame();
            Planet planet = Game.Instance.planets.First(p => p.ControllingPlayer == 8 && p.PlayerHomePlanet < 0
                && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationAI);
            ForegroundObject human = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.AttackPower > 0);
            // The planet's enemy team must list military units before the station dies.
            Assert.NotEmpty(planet.TeamUnits[(int)PlanetTeamType.Enemy].EnemyMilitary);
            int progress = Game.Instance.players[8].AIProgressionLevelEffective;

            planet.OrbitalCommandStation.Die(DeathCause.KilledFromShotHit, human);
            for (int frame = 0; planet.ControllingPlayer != -1; frame++)
            {
                Assert.True(frame < 600, "the planet was not freed");
                game.Frame();
            }
            // For example, progress 30 before the kill must read 50 afterwards.
            Assert.Equal(progress + 20, Game.Instance.players[8].AIProgressionLevelEffective);
        }
    }
}
