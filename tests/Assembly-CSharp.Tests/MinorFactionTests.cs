using System.Linq;
using System.Reflection;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class MinorFactionTests
    {
        private readonly GameFixture game;

        public MinorFactionTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// An AI-allied roaming enclave of the second AI and a guard of the first AI on the same
        /// planet are not enemies, whichever of the two asks. IsEnemyOf is private and nothing in
        /// the game calls it, so it is reached by reflection.
        /// </summary>
        [Fact]
        public void AIAllyEnclaveAndAnAIGuardAreNotEnemies()
        {
            game.StartGame();
            ForegroundObject guard = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == (int)PlayerEnum.S0_HumanPlayer && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
            ForegroundObject enclave = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), guard.LocationCenter.X, guard.LocationCenter.Y, guard.CurrentPlanet,
                ForegroundObjectType.NeinzulRoamingEnclaveAIAlly, (int)PlayerEnum.S1_NeinzulQPlayer, true, false, false, false, true, true, true, ActionStatus.MinorFaction, null);
            ForegroundUnitTypeImmutable enclaveType = enclave.UnitData.Immutable;
            MinorFactionStance stance = enclaveType.MinorFactionStance;
            // No type is given a stance in the built data, so the enclave is given the one its spawn names.
            enclaveType.MinorFactionStance = MinorFactionStance.AIAlly;
            try
            {
                MethodInfo isEnemyOf = typeof(ForegroundObject).GetMethod("IsEnemyOf", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(MinorFactionStance.NeverAMinorFaction, guard.UnitData.Immutable.MinorFactionStance);
                Assert.False((bool)isEnemyOf.Invoke(enclave, new object[] { guard }), "the enclave sees the guard as an enemy");
                Assert.False((bool)isEnemyOf.Invoke(guard, new object[] { enclave }), "the guard sees the enclave as an enemy");
            }
            finally
            {
                enclaveType.MinorFactionStance = stance;
                game.MainMenu();
            }
        }
    }
}
