using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class CrossPlanetAttackTests
    {
        private readonly GameFixture game;

        public CrossPlanetAttackTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The "massive CPA" cheat's effect once the first minute's free ships have become special
        /// forces: the first AI announces a cross-planet attack, which sends them into the threat
        /// fleet, and the fleet travels through the wormholes to its target planet.
        /// </summary>
        [Fact]
        public void ForcedCrossPlanetAttackSendsAThreatFleetToItsTarget()
        {
            game.StartGame();
            for (int frame = 0; Game.Instance.GameSecond < 61; frame++)
                game.Frame();
            Player ai = Game.Instance.players[(int)PlayerEnum.S0_HumanPlayer];
            ai.ForceCPAOnNextCheck = true;
            ai.ForceMassiveCPA = true;
            for (int frame = 0; !Game.Instance.globalFgObjectsInternal.Values.Any(o => o.AIBehaviorType == AIBehaviorType.ThreatFleet
                && o.CurrentPlanet != null && o.CurrentPlanet.PlanetNumber == ThreatFleetLogic.Instance.CurrentTargetPlanetID); frame++)
            {
                Assert.True(frame < 60 * 400, "no threat fleet ship reached the target");
                game.Frame();
            }
        }
    }
}
