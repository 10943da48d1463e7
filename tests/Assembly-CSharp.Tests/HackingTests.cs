using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class HackingTests
    {
        private readonly GameFixture game;

        public HackingTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// A sensor hacker of the player's on an AI planet cleared of its guards hacks it, then
        /// waits its recharge before it hacks again.
        /// </summary>
        [Fact]
        public void SensorHackerOnAnAIPlanetHacksItThenWaitsItsRecharge()
        {
            game.StartGame();
            Planet planet = Game.Instance.planets.First(p => p.PlayerHomePlanet < 0 && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.PlayerNumber >= 8);
            try
            {
                ForegroundObject hacker = game.ReadyHacker(planet, ForegroundObjectType.SensorHacker, 0);
                for (int frame = 0; !planet.PreviouslyPerformedHackingTypes.Contains(HackerType.SensorHacker); frame++)
                {
                    Assert.True(frame < 60 * 60, "the planet was not hacked");
                    game.Frame();
                }
                // No second hack (which would raise the next one's cost) for 20 seconds.
                long costAfterOneHack = HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack(true).RawValue;
                int hackedAt = Game.Instance.GameSecond;
                while (Game.Instance.GameSecond < hackedAt + 20)
                    game.Frame();
                Assert.Equal(costAfterOneHack, HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack(true).RawValue);
                Assert.False(hacker.ToBeRemoved, "the hacker was shot down, so it could not hack again");
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// On an AI planet with hacked designs on offer, cleared and given an advanced research
        /// station of the player's with the cheats, the station's hacked-design category checks
        /// the one design the player has unlocked, and only that one.
        /// </summary>
        [Fact]
        public void HackedDesignCategoryChecksAnUnlockedDesign()
        {
            game.StartGame();
            try
            {
                Player player = Game.Instance.players[0];
                Planet planet = null;
                for (int frame = 0; planet == null; frame++)
                {
                    Assert.True(frame < 60 * 5, "no planet offers hacked designs");
                    game.Frame();
                    planet = Game.Instance.planets.FirstOrDefault(p => p.PlayerHomePlanet < 0 && p.AvailableBonusTypes.Count > 1);
                }
                Game.Instance.SetPlanet(planet, false, true);
                Cheats.RunCheat(Language.Current.GetValue("Cheat_DestroyAllUnitsOnPlanet"), player.Number, planet);
                Cheats.RunCheat(Language.Current.GetValue("Cheat_SpawnSpecificFGType") + ",advancedresearchstation,1500,500", player.Number, planet);
                ForegroundObject station = null;
                for (int frame = 0; station == null; frame++)
                {
                    Assert.True(frame < 60 * 5, "the cheats made no station");
                    game.Frame();
                    station = planet.FgPlayerUnits.FirstOrDefault(o => o.UnitData.PlayerNumber == player.Number && o.UnitData.Immutable.Type == ForegroundObjectType.AdvancedResearchStation);
                }
                ShipType unlocked = planet.AvailableBonusTypes[0];
                player.UnlockBonusShipType(unlocked, false);

                game.Select(station);
                game.ClickButton(b => b.Type == GameButtonType.TechTypeCategory && b.Tag is TechType && (TechType)b.Tag == TechType.CategoryUnlockShipDesignHackedBonusTypes);
                GameButton[] designs = Game.Instance.ButtonRows.SelectMany(row => row).Where(b => b != null && b.Type == GameButtonType.TechType).ToArray();

                Assert.Equal(planet.AvailableBonusTypes.Count, designs.Length);
                Assert.All(designs, b => Assert.Equal(DatabaseContent.TechShipTypes[(int)(TechType)b.Tag] == unlocked, b.DrawTechCheck));
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
