using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class ResearchTests
    {
        private readonly GameFixture game;

        public ResearchTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The science lab's Tech menu offers Fighter II; the research its button sends spends the
        /// tech's knowledge and lets the player build Fighter IIs.
        /// </summary>
        [Fact]
        public void ResearchFromTheScienceLabUnlocksFighterIIAndSpendsItsCost()
        {
            Player player = StartWithKnowledge();
            try
            {
                ForegroundObject lab = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == player.Number && o.UnitData.Immutable.Type == ForegroundObjectType.ScienceLab);
                lab.IsSelectedNonSim = true;
                Game.Instance.SelectedChangedNonSim = true;
                game.Frame();
                TechButton(GameButtonType.TechTypeCategory, TechType.CategoryIIthruIII).DoTypeClicked(true, true);
                game.Frame();
                GameButton fighterII = TechButton(GameButtonType.TechType, TechType.UnlockFighterII);
                int cost = DatabaseContent.TechPrototypes[(int)TechType.UnlockFighterII].PurchaseCost;
                int knowledge = player.StoredKnowledge;
                Assert.DoesNotContain(ForegroundObjectType.FighterII, Buildable(player));

                Research((TechType)fighterII.Tag, Game.Instance.relatedPlayer);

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
                Research(TechType.UnlockFighterIII, player.Number);
                Assert.DoesNotContain(TechType.UnlockFighterIII, player.UnlockedTechTypes);
                Assert.Equal(knowledge, player.StoredKnowledge);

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

        /// <summary>A started game once the player's starting knowledge has come in.</summary>
        private Player StartWithKnowledge()
        {
            game.StartGame();
            Player player = Game.Instance.players[0];
            for (int frame = 0; player.StoredKnowledge == 0; frame++)
            {
                Assert.True(frame < 60 * 30, "no starting knowledge came in");
                game.Frame();
            }
            return player;
        }

        private static GameButton TechButton(GameButtonType Type, TechType Tech)
        {
            return Game.Instance.ButtonRows.SelectMany(row => row).First(b => b.Type == Type && b.Tag is TechType && (TechType)b.Tag == Tech);
        }

        /// <summary>The research command as the Tech button sends it, run as a turn runs it.</summary>
        private static void Research(TechType Tech, int PlayerNumber)
        {
            GameCommand command = GameCommand.Create(GameCommandType.ResearchTech, false);
            command.Fill((int)Tech, PlayerNumber);
            command.Execute();
        }

        private static List<ForegroundObjectType> Buildable(Player Player)
        {
            List<ForegroundObjectType> types = new List<ForegroundObjectType>();
            Player.FillListWithTypesBuildableByThisPlayer(types, false, false);
            return types;
        }
    }
}
