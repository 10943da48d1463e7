using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class StartupTests
    {
        [Fact]
        public void StartLoadsSettingsLanguageAndEveryUnitType()
        {
            Assert.NotNull(Game.Instance.GameSettings);
            Assert.True(Language.Current.WasFileOpened);
            Assert.NotEqual("", Language.Yes);
            Assert.DoesNotContain("MISSING", Language.Yes);
            int built = 0;
            foreach (ForegroundUnitType unitType in DatabaseContent.UnitTypes)
                if (unitType != null)
                    built++;
            Assert.True(built > 300, built + " unit types");
            Assert.Equal(ForegroundObjectType.Fighter, DatabaseContent.UnitTypes[(int)ForegroundObjectType.Fighter].Immutable.Type);
        }
    }
}
