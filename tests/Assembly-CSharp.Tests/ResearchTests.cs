/*
 * Starts a game through the shared fixture, drives it frame by frame, and checks that research
 * unlocks techs and ship designs, spends or refuses knowledge, and updates the tech menu. Each
 * test first calls StartWithKnowledge and returns to the main menu in its finally block, so the
 * next test in the collection begins from the menu even after a failure. Menu buttons are found in
 * Game.Instance.ButtonRows by button type and tech tag. Research commands are either clicked
 * through those buttons or built and executed directly. Every wait on a game condition asserts a
 * frame cap, so a condition that never comes true fails the test instead of hanging it.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel and share one GameFixture, which they
    /// need because they all drive the single Game.Instance.
    /// </summary>
    [Collection("Game")]
    public class ResearchTests
    {
        private readonly GameFixture game;

        public ResearchTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The science lab's Tech menu offers Fighter II, its details naming the knowledge needed; the
        /// research its button sends spends the tech's knowledge and lets the player build Fighter IIs.
        /// </summary>
        [Fact]
        public void ResearchFromTheScienceLabUnlocksFighterIIAndSpendsItsCost()
        {
            Player player = StartWithKnowledge();
            try
            {
                // First throws if the player owns no science lab, which fails the test before
                // anything is clicked.
                ForegroundObject lab = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == player.Number && o.UnitData.Immutable.Type == ForegroundObjectType.ScienceLab);
                game.Select(lab);
                // One frame is run after opening the category and before the Fighter II button is
                // looked up.
                TechButton(GameButtonType.TechTypeCategory, TechType.CategoryIIthruIII).DoTypeClicked(true, true);
                game.Frame();
                GameButton fighterII = TechButton(GameButtonType.TechType, TechType.UnlockFighterII);
                // The prototype table is indexed by the tech's enum value.
                int cost = DatabaseContent.TechPrototypes[(int)TechType.UnlockFighterII].PurchaseCost;
                int knowledge = player.StoredKnowledge;
                // This precondition makes the final Contains check prove that the research added
                // Fighter II.
                Assert.DoesNotContain(ForegroundObjectType.FighterII, Buildable(player));
                // Its details name the knowledge it needs, drawn beside the knowledge icon once that has loaded.
                string needed = Language.ReqKnowledge + cost.ToString("#,###0");
                // The test hovers over the button every frame, for at most 300 frames, until an
                // item drawn for the host has exactly the expected text.
                for (int frame = 0; !UnityEngine.GUI.DrawnForHost.Any(item => item.Text == needed); frame++)
                {
                    Assert.True(frame < 300, "no \"" + needed + "\" in the tech's details");
                    fighterII.HandleMouseover();
                    game.Frame();
                }

                // The tech comes from the button's own tag, so the test checks what the button
                // would send rather than a constant.
                Research((TechType)fighterII.Tag, Game.Instance.relatedPlayer);

                // A zero cost would let the next check pass with nothing spent.
                Assert.True(cost > 0);
                Assert.Equal(knowledge - cost, player.StoredKnowledge);
                Assert.Contains(ForegroundObjectType.FighterII, Buildable(player));
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>Research before its prerequisite, or without the knowledge, is refused and costs nothing.</summary>
        [Fact]
        public void ResearchWithoutPrerequisiteOrKnowledgeIsRefused()
        {
            Player player = StartWithKnowledge();
            try
            {
                int knowledge = player.StoredKnowledge;
                // Fighter III is asked for while Fighter II is still locked, so only the
                // prerequisite can refuse it.
                Research(TechType.UnlockFighterIII, player.Number);
                Assert.DoesNotContain(TechType.UnlockFighterIII, player.UnlockedTechTypes);
                Assert.Equal(knowledge, player.StoredKnowledge);

                // The knowledge is set one below the cost; for a cost of 2000 that leaves 1999,
                // which is not enough.
                player.StoredKnowledge = DatabaseContent.TechPrototypes[(int)TechType.UnlockFighterII].PurchaseCost - 1;
                Research(TechType.UnlockFighterII, player.Number);
                Assert.DoesNotContain(TechType.UnlockFighterII, player.UnlockedTechTypes);
                Assert.Equal(DatabaseContent.TechPrototypes[(int)TechType.UnlockFighterII].PurchaseCost - 1, player.StoredKnowledge);
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>
        /// An AI planet with an advanced research station, cleared of its guards and hacked by a
        /// ship design hacker, then taken with the cheats (all units destroyed, the player's
        /// command station and station spawned): the station's hacked-design category unlocks one
        /// of the planet's designs for the player, using up the planet's unlock and no knowledge.
        /// </summary>
        [Fact]
        public void ResearchFromTheHackedDesignCategoryUnlocksThePlanetsDesign()
        {
            Player player = StartWithKnowledge();
            try
            {
                // The chosen planet is not any player's home (PlayerHomePlanet < 0), has at least
                // one bonus type to unlock, and has an AI-owned orbital command station.
                Planet planet = Game.Instance.planets.First(p => p.PlayerHomePlanet < 0 && p.AvailableBonusTypes.Count > 0 && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI);
                ForegroundObject hacker = game.ReadyHacker(planet, ForegroundObjectType.ShipDesignHacker, player.Number);
                // The test waits up to 3600 frames (60 × 60) for the ship design hack to be
                // recorded on the planet.
                for (int frame = 0; !planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignHacker); frame++)
                {
                    Assert.True(frame < 60 * 60, "the planet was not hacked");
                    game.Frame();
                }
                Assert.False(hacker.ToBeRemoved, "the hacker was shot down");
                Game.Instance.SetPlanet(planet, false, true);
                // The cheat commands are built from the localized cheat names, so they match
                // whatever language is loaded.
                Cheats.RunCheat(Language.Current.GetValue("Cheat_DestroyAllUnitsOnPlanet"), player.Number, planet);
                Cheats.RunCheat(Language.Current.GetValue("Cheat_SpawnSpecificFGType") + ",orbitalcommandstation,500,500", player.Number, planet);
                Cheats.RunCheat(Language.Current.GetValue("Cheat_SpawnSpecificFGType") + ",advancedresearchstation,1500,500", player.Number, planet);
                ForegroundObject station = null;
                // The spawn cheats take effect over frames, so the test polls the planet's player
                // units for up to 300 frames.
                for (int frame = 0; station == null; frame++)
                {
                    Assert.True(frame < 60 * 5, "the cheats made no station");
                    game.Frame();
                    station = planet.FgPlayerUnits.FirstOrDefault(o => o.UnitData.PlayerNumber == player.Number && o.UnitData.Immutable.Type == ForegroundObjectType.AdvancedResearchStation);
                }
                game.Select(station);
                TechButton(GameButtonType.TechTypeCategory, TechType.CategoryUnlockShipDesignHackedBonusTypes).DoTypeClicked(true, true);
                game.Frame();
                // The test picks the first enabled design whose ship type the player cannot use
                // yet, so unlocking it is observable.
                GameButton design = Game.Instance.ButtonRows.SelectMany(row => row).First(b => b.Type == GameButtonType.TechType && b.IsEnabled && !player.GetCanUseBonusType(DatabaseContent.TechShipTypes[(int)(TechType)b.Tag]));
                ShipType type = DatabaseContent.TechShipTypes[(int)(TechType)design.Tag];
                // Knowledge may keep arriving while frames run, so the later check allows it to
                // rise but not to fall.
                int knowledge = player.StoredKnowledge;

                design.DoTypeClicked(true, true);
                for (int frame = 0; !player.GetCanUseBonusType(type); frame++)
                {
                    Assert.True(frame < 60 * 5, "the design was not unlocked");
                    game.Frame();
                }

                Assert.Contains(type, planet.AvailableBonusTypes);
                // Zero remaining unlocks for the player shows that the planet's unlock was used
                // up.
                Assert.Equal(0, planet.RemainingBonusShipTypeUnlocksByPlayer[player.Number]);
                Assert.True(player.StoredKnowledge >= knowledge, "knowledge was spent");
                // The category checks the unlocked design, and only that one.
                game.Select(station);
                TechButton(GameButtonType.TechTypeCategory, TechType.CategoryUnlockShipDesignHackedBonusTypes).DoTypeClicked(true, true);
                game.Frame();
                Assert.All(Game.Instance.ButtonRows.SelectMany(row => row).Where(b => b != null && b.Type == GameButtonType.TechType),
                    b => Assert.Equal(DatabaseContent.TechShipTypes[(int)(TechType)b.Tag] == type, b.DrawTechCheck));
            }
            finally
            {
                game.MainMenu();
            }
        }

        /// <summary>A started game once the player's starting knowledge has come in.</summary>
        private Player StartWithKnowledge()
        {
            game.StartGame();
            Player player = Game.Instance.players[0];
            // Starting knowledge arrives over frames; the test waits up to 1800 frames (60 × 30)
            // for it to become nonzero.
            for (int frame = 0; player.StoredKnowledge == 0; frame++)
            {
                Assert.True(frame < 60 * 30, "no starting knowledge came in");
                game.Frame();
            }
            return player;
        }

        private static GameButton TechButton(GameButtonType Type, TechType Tech)
        {
            // The tag is type-checked before the cast because other buttons' tags need not be a
            // TechType. First throws if no button matches.
            return Game.Instance.ButtonRows.SelectMany(row => row).First(b => b.Type == Type && b.Tag is TechType && (TechType)b.Tag == Tech);
        }

        /// <summary>The research command as the Tech button sends it, run as a turn runs it.</summary>
        private static void Research(TechType Tech, int PlayerNumber)
        {
            GameCommand command = GameCommand.Create(GameCommandType.ResearchTech, false);
            // The command is filled with the tech's enum value first and the player number second.
            command.Fill((int)Tech, PlayerNumber);
            command.Execute();
        }

        private static List<ForegroundObjectType> Buildable(Player Player)
        {
            // A fresh list on each call keeps results from separate calls from mixing.
            List<ForegroundObjectType> types = new List<ForegroundObjectType>();
            Player.FillListWithTypesBuildableByThisPlayer(types, false, false);
            return types;
        }
    }
}
