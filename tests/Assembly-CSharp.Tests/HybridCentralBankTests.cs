using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class HybridCentralBankTests
    {
        private readonly GameFixture game;

        public HybridCentralBankTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// With the hybrid hives on, ten minutes in and every AI home and core planet freed, a deposit
        /// that brings the central bank to the Super Hybrid Investigator's cost finds no planet to
        /// spawn it on, so the bank keeps its points.
        /// </summary>
        [Fact]
        public void BankKeepsItsPointsWhenNoPlanetCanSpawnTheInvestigator()
        {
            game.StartGame();
            try
            {
                ForegroundObject human = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.AttackPower > 0);
                foreach (Planet planet in AIHomeAndCorePlanets())
                    planet.OrbitalCommandStation.Die(DeathCause.KilledFromShotHit, human);
                for (int frame = 0; AIHomeAndCorePlanets().Count > 0; frame++)
                {
                    Assert.True(frame < 600, "the AI home and core planets were not freed");
                    game.Frame();
                }
                // The hybrid hives' options, and a game ten minutes in: a request waits 600 seconds.
                Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] = true;
                Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_Subroutines] = 1;
                Game.Instance.GameSecond = 601;

                AIPlotLogic_StandardHybrids.Instance.AddToCentralMaturityPointsBank(720000);
                Assert.Equal(720000, AIPlotLogic_StandardHybrids.Instance.AccumulatedCentralBankMaturityPoints);
            }
            finally
            {
                game.MainMenu();
            }
        }

        private static List<Planet> AIHomeAndCorePlanets()
        {
            return Game.Instance.planets.Where(p => p.ControllingPlayer >= Game.EXPANSION_PLAYER_NUM_START && (p.PlayerHomePlanet >= 0 || p.IsCoreAIPlanet)).ToList();
        }
    }
}
