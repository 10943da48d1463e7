using System.Linq;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class TechDetailTests
    {
        private readonly GameFixture game;

        public TechDetailTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>Fighter II's details on the science lab's Tech menu name the knowledge it needs.</summary>
        [Fact]
        public void TechDetailsShowTheKnowledgeNeeded()
        {
            game.StartGame();
            try
            {
                ForegroundObject lab = Game.Instance.globalFgObjectsInternal.Values.First(o => o.UnitData.PlayerNumber == 0 && o.UnitData.Immutable.Type == ForegroundObjectType.ScienceLab);
                game.Select(lab);
                game.ClickButton(b => b.Type == GameButtonType.TechTypeCategory && b.Tag is TechType && (TechType)b.Tag == TechType.CategoryIIthruIII);
                GameButton fighterII = Game.Instance.ButtonRows.SelectMany(row => row).First(b => b != null && b.Type == GameButtonType.TechType && b.Tag is TechType && (TechType)b.Tag == TechType.UnlockFighterII);
                string needed = Language.ReqKnowledge + DatabaseContent.TechPrototypes[(int)TechType.UnlockFighterII].PurchaseCost.ToString("#,###0");
                // The knowledge icon loads over the first frames; the cost is drawn beside it.
                for (int frame = 0; !GUI.DrawnForHost.Any(item => item.Text == needed); frame++)
                {
                    Assert.True(frame < 300, "no \"" + needed + "\" in the tech's details");
                    fighterII.HandleMouseover();
                    game.Frame();
                }
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
