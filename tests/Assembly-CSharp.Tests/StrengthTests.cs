using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class StrengthTests
    {
        public StrengthTests(GameFixture game)
        {
        }

        /// <summary>
        /// The AI's start-up guards, hacking responses and waves count ships by strength: a full
        /// cap of any type is worth one standard cap, and a mark multiplies it.
        /// </summary>
        [Fact]
        public void AFullCapOfAnyShipIsWorthOneStandardCap()
        {
            foreach (ForegroundObjectType type in new[] { ForegroundObjectType.Fighter, ForegroundObjectType.FighterIII })
            {
                ForegroundUnitTypeImmutable ship = DatabaseContent.UnitTypes[(int)type].Immutable;
                Assert.Equal((FInt)ForegroundUnitTypeImmutable.NewStandardShipCap, ship.BaseStrengthIgnoringMark * ship.BaseShipCap);
                Assert.Equal(Mat.One, ship.BaseStrengthIgnoringMark * ship.BaseNumberThatFitInOneStrengthIgnoringMark);
                Assert.Equal(ship.BaseStrengthIgnoringMark * ship.ShipLevel, ship.BaseStrength);
            }
        }
    }
}
