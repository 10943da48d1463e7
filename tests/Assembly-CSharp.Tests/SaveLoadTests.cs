using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class SaveLoadTests
    {
        private readonly GameFixture game;

        public SaveLoadTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void SavedGameLoadsBackTheSameGalaxyPlayersAndUnits()
        {
            game.StartGame();
            string file = Path.Combine(GameFixture.DataFolder, "Save", "round trip.sav");
            Game.Instance.DoSaveGame(file);
            string saved = Summary();

            Game.Instance.DoLoadGame(file);
            game.RunProcess();
            Assert.Equal(saved, Summary());
        }

        private static string Summary()
        {
            StringBuilder text = new StringBuilder().Append(Game.Instance.Turn).Append('\n');
            foreach (Player player in Game.Instance.players)
                text.Append(player.Number).Append(player.Type).Append(player.Name).Append(player.AIDifficulty).Append('\n');
            foreach (Planet planet in Game.Instance.planets)
                text.Append(planet.Name).Append(planet.GalaxyLocationOriginalCenter).Append(planet.ControllingPlayer)
                    .Append(string.Join(",", planet.LinkedPlanets.Select(p => p.PlanetNumber))).Append('\n');
            foreach (var units in Game.Instance.globalFgObjectsInternal.Values.GroupBy(o => o.UnitData.PlayerNumber + " " + o.UnitData.Immutable.Type).OrderBy(g => g.Key))
                text.Append(units.Key).Append(' ').Append(units.Count()).Append('\n');
            return text.ToString();
        }
    }
}
