/*
 * Round-trips game state through the save and load paths and checks what comes back. Each save
 * test starts a game, alters some state, calls DoSaveGame on a file in the fixture's Save folder,
 * then DoLoadGame followed by RunProcess before asserting. Comparisons use either a text summary
 * of galaxy, players and units or single values read after the load. Changes to shared unit type
 * data are undone in finally blocks, and one test writes a hand-made file with a higher version to
 * check that the load is refused.
 */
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
            OffroadScenarioLogic scenarios = OffroadScenarioLogic.Instance;
            // Distinctive values, so the summary matches only if these scenario settings survive
            // the save and load.
            scenarios.AllowDuplicateScenarios = true;
            scenarios.TotalAlternateChampionUnlockMagnitude = 1234567;
            scenarios.SpentAlternateChampionUnlockMagnitude = 89;
            ForegroundObject ship = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.MoveSpeed > 0 && o.CurrentPlanet != null);
            // A neighbour of a neighbour that is neither the start nor a direct neighbour, so the
            // path order must pass through another planet.
            Planet twoAway = ship.CurrentPlanet.LinkedPlanets.SelectMany(p => p.LinkedPlanets).First(p => p != ship.CurrentPlanet && !ship.CurrentPlanet.LinkedPlanets.Contains(p));
            GameCommand order = GameCommand.Create(GameCommandType.SetWormholePath, false);
            order.Fill(ship.FGObjectNumber.ToString(), "A" + twoAway.PlanetNumber, 0, 1, 0);
            order.Execute();
            string file = Path.Combine(GameFixture.DataFolder, "Save", "round trip.sav");
            Game.Instance.DoSaveGame(file);
            // Taken right after saving, before any frame runs, so it describes exactly the saved
            // state.
            string saved = Summary();

            Game.Instance.DoLoadGame(file);
            game.RunProcess();
            Assert.Equal(saved, Summary());
        }

        /// <summary>
        /// A save loads with the game second, metal and knowledge it was saved with: the load does
        /// not pay the saved second's income again.
        /// </summary>
        [Fact]
        public void LoadedGameKeepsTheSavedTimeMetalAndKnowledge()
        {
            game.StartGame();
            // A few game seconds of per-second events run before saving, so metal and knowledge
            // have moved on from the start.
            for (int frame = 0; Game.Instance.GameSecond < 3; frame++)
                game.Frame();
            string file = Path.Combine(GameFixture.DataFolder, "Save", "income.sav");
            Game.Instance.DoSaveGame(file);
            Player human = Game.Instance.players[0];
            // Joined into one string so a single Equal compares all three and a failure shows
            // each.
            string saved = Game.Instance.GameSecond + " " + human.StoredMetal + " " + human.StoredKnowledge;
            // Read right after the save, to compare with the loaded game before any frame runs.
            int eventsSecond = Game.Instance.LastGameSecondCheckedPerGameSecondEvents;

            Game.Instance.DoLoadGame(file);
            game.RunProcess();
            // The saved second's per-second events have run; the loaded game does not run them again.
            Assert.Equal(eventsSecond, Game.Instance.LastGameSecondCheckedPerGameSecondEvents);
            // Fetched from the loaded game's player list so the values checked come from after the
            // load.
            human = Game.Instance.players[0];
            int turn = Game.Instance.ProcessingTurn;
            // Waits for one processing turn, at most 60 frames; the values must still equal the
            // saved ones, which would fail if the load paid the saved second's income again.
            for (int frame = 0; Game.Instance.ProcessingTurn == turn; frame++)
            {
                Assert.True(frame < 60, "the loaded game did not run a turn");
                game.Frame();
            }
            Assert.Equal(saved, Game.Instance.GameSecond + " " + human.StoredMetal + " " + human.StoredKnowledge);
        }

        /// <summary>
        /// A mimic AI's salvaged unit types load back with their counts.
        /// </summary>
        [Fact]
        public void MimicAISalvagedTypesLoadBack()
        {
            game.StartGame();
            Player ai = Game.Instance.players.First(p => p.Type == PlayerType.AI);
            // The AI keeps its existing types and gains Mime; the salvaged count set next is what
            // the load must bring back.
            ai.AITypeData = new AITypeData(new System.Collections.Generic.List<AIType>(ai.AITypeData.AITypes) { AIType.Mime });
            ai.MimeSalvagedTypes[ForegroundObjectType.Fighter] = 3;
            string file = Path.Combine(GameFixture.DataFolder, "Save", "mimic.sav");
            Game.Instance.DoSaveGame(file);

            Game.Instance.DoLoadGame(file);
            game.RunProcess();
            // Looked up by number in the loaded player list rather than through the old ai
            // reference.
            Assert.Equal(3, Game.Instance.players[ai.Number].MimeSalvagedTypes[ForegroundObjectType.Fighter]);
        }

        /// <summary>
        /// A player's modular fortress carrying a forcefield module: after a save and load the
        /// module is still a forcefield module, not a spire capital ship's shield generator.
        /// </summary>
        [Fact]
        public void ForcefieldModuleOnAFortressLoadsBackAsAForcefieldModule()
        {
            game.StartGame();
            ForegroundUnitTypeImmutable fortressType = Game.Instance.players[0].UnitTypes[(int)ForegroundObjectType.ModularHumanFortress].Immutable;
            // Kept so the finally block can restore the type's original hardpoints.
            ShipAttachmentPoint[] points = fortressType.ShipAttachmentPoints;
            // No hardpoint in the built data takes a forcefield module, so the fortress is given one that does.
            fortressType.ShipAttachmentPoints = new[] { new ShipAttachmentPoint(0, 0, new[] { ForegroundObjectType.ForcefieldModule }) };
            try
            {
                ForegroundObject home = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome);
                ForegroundObject fortress = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), home.LocationCenter.X + 3000, home.LocationCenter.Y, home.CurrentPlanet,
                    ForegroundObjectType.ModularHumanFortress, 0, true, false, false, false, true, true, true, ActionStatus.Normal, null);
                // The fortress is passed as the module's last argument, tying the module to the
                // single hardpoint set above.
                ForegroundObject module = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), fortress.LocationCenter.X, fortress.LocationCenter.Y, home.CurrentPlanet,
                    ForegroundObjectType.ForcefieldModule, 0, true, false, false, false, true, true, true, ActionStatus.Normal, fortress);
                string file = Path.Combine(GameFixture.DataFolder, "Save", "forcefield module.sav");
                Game.Instance.DoSaveGame(file);

                Game.Instance.DoLoadGame(file);
                game.RunProcess();
                // The module is found after the load by the object number it had before saving.
                Assert.Equal(ForegroundObjectType.ForcefieldModule, Game.Instance.globalFgObjectsInternal[module.FGObjectNumber].UnitData.Immutable.Type);
            }
            finally
            {
                fortressType.ShipAttachmentPoints = points;
            }
        }

        [Fact]
        public void SaveFromANewerVersionIsRefused()
        {
            game.MainMenu();
            string file = Path.Combine(GameFixture.DataFolder, "Save", "newer.sav");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The file holds only a version one above GameVersion followed by |1.
            File.WriteAllText(file, (Game.GameVersion + 1) + "|1\n");
            Game.Instance.DoLoadGame(file);
            game.RunProcess();
            // Refusal shows the LoadFailedT popup naming the too-new version, and no galaxy is
            // created.
            Assert.Equal(Language.Current.GetValue("LoadFailedT"), Popup.Instance.ToolbarText);
            Assert.Contains((Game.GameVersion + 1).ToString(), Popup.Instance.Content);
            Assert.Empty(Game.Instance.planets);
        }

        /// <summary>
        /// Builds a text fingerprint compared across a save and load: the turn, the scenario values
        /// set by the round-trip test, each player's number, type, name and difficulty, each
        /// planet's name, original location, controller and link numbers, unit counts per player
        /// and type, and player 0's units with position, destination and commands. Values on a line
        /// are appended without separators, so only the whole string is meaningful.
        /// </summary>
        private static string Summary()
        {
            OffroadScenarioLogic scenarios = OffroadScenarioLogic.Instance;
            StringBuilder text = new StringBuilder().Append(Game.Instance.Turn).Append('\n')
                .Append(scenarios.AllowDuplicateScenarios).Append(scenarios.TotalAlternateChampionUnlockMagnitude).Append(',').Append(scenarios.SpentAlternateChampionUnlockMagnitude).Append('\n');
            foreach (Player player in Game.Instance.players)
                text.Append(player.Number).Append(player.Type).Append(player.Name).Append(player.AIDifficulty).Append('\n');
            foreach (Planet planet in Game.Instance.planets)
                text.Append(planet.Name).Append(planet.GalaxyLocationOriginalCenter).Append(planet.ControllingPlayer)
                    .Append(string.Join(",", planet.LinkedPlanets.Select(p => p.PlanetNumber))).Append('\n');
            // Groups are sorted by key text so count lines come out in the same order whatever the
            // dictionary's order.
            foreach (var units in Game.Instance.globalFgObjectsInternal.Values.GroupBy(o => o.UnitData.PlayerNumber + " " + o.UnitData.Immutable.Type).OrderBy(g => g.Key))
                text.Append(units.Key).Append(' ').Append(units.Count()).Append('\n');
            // Sorted by object number for the same reason; each command becomes its type, >, and
            // its target planet number or -1, which is where the two-away path order shows.
            foreach (ForegroundObject unit in Game.Instance.globalFgObjectsInternal.Values.Where(o => o.UnitData.PlayerNumber == 0).OrderBy(o => o.FGObjectNumber))
                text.Append(unit.FGObjectNumber).Append(unit.LocationCenter).Append(unit.DestinationPoint)
                    .Append(unit.CurrentCommands == null ? "" : string.Join(",", unit.CurrentCommands.Select(c => c.Type + ">" + (c.TargetPlanet == null ? -1 : c.TargetPlanet.PlanetNumber)))).Append('\n');
            return text.ToString();
        }
    }
}
