/*
 * Tests of Language loading and of localized GUI text. Each file test writes a language set into
 * its own folder under Configuration.CurrentDirectory + "/Language/", builds a Language from it
 * and deletes the folder in finally. The last test reads what the GUI drew in the objectives tab
 * during frames.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class LanguageTests
    {
        private readonly GameFixture game;

        public LanguageTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void LanguageSetReadsBaseThenExpansionFilesAndFormatsText()
        {
            string folder = Configuration.CurrentDirectory + "/Language/TestSet/";
            Directory.CreateDirectory(folder);
            try
            {
                // The Lines entry carries an escaped CR LF and a tab, and the Tab entry a lone
                // tab. "1main.xml" is read as the expansion file for the base name "main".
                File.WriteAllText(folder + "main.xml", "<root><ln id=\"One\">base</ln><ln id=\"Lines\">a&#13;&#10;b\tc</ln><ln id=\"Tab\">x\ty</ln></root>");
                File.WriteAllText(folder + "1main.xml", "<root><ln id=\"One\">expansion</ln><ln id=\"Two\">added</ln></root>");
                Language language = new Language("TestSet", "main", false);

                Assert.True(language.WasFileOpened);
                // "One" is in both files and the base value is expected. "Two" is only in the
                // expansion file and is still added.
                Assert.Equal("base", language.GetValue("One"));
                Assert.Equal("added", language.GetValue("Two"));
                // CR LF reads back as "\n" and the tab in Lines as five spaces, while the tab in
                // Tab is kept.
                Assert.Equal("a\nb     c", language.GetValue("Lines"));
                Assert.Equal("x\ty", language.GetValue("Tab"));
                // A missing id gives "MISSING LOCALIZATION:" plus the id from GetValue, but an
                // empty string from GetValueIfExists.
                Assert.Equal("MISSING LOCALIZATION:Three", language.GetValue("Three"));
                Assert.Equal("", language.GetValueIfExists("Three"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LanguageFileEntryWithoutIdIsLoggedAndSkipped()
        {
            string folder = Configuration.CurrentDirectory + "/Language/NoIdSet/";
            Directory.CreateDirectory(folder);
            try
            {
                // The entry without an id comes first, so loading must skip it and still read the
                // entry after it.
                File.WriteAllText(folder + "main.xml", "<root><ln>no id</ln><ln id=\"One\">base</ln></root>");
                Language language = new Language("NoIdSet", "main", false);

                Assert.Equal("base", language.GetValue("One"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The objectives tab of a new game draws its lines from ids passed through the objective
        /// helpers, and each line shows a tooltip under the mouse read from the id plus "_Tooltip".
        /// </summary>
        [Fact]
        public void ObjectivesTabListsItsObjectivesWithTooltips()
        {
            game.StartGame();
            try
            {
                InGameStatsWindow.Instance.Show(InGameStatsWindow.StatsWindowTab.Objectives);
                // Five frames give the tab time to lay out and draw.
                for (int i = 0; i < 5; i++)
                    game.Frame();
                Assert.DoesNotContain(GUI.DrawnForHost, item => item.Text.Contains("MISSING LOCALIZATION"));
                // An objective line is a button wider than 800 with a non-blank label at the same
                // y.
                List<GUI.DrawnForHostItem> lines = GUI.DrawnForHost.FindAll(item => item.Kind == "Button" && item.Rect.width > 800
                    && GUI.DrawnForHost.Exists(label => label.Kind == "Label" && label.Rect.y == item.Rect.y && label.Text.Trim().Length > 0));
                Assert.NotEmpty(lines);
                // Baseline drawn count with the mouse at the default (0, 0), away from the lines.
                int drawnWithoutTooltip = GUI.DrawnForHost.Count;
                foreach (GUI.DrawnForHostItem line in lines)
                {
                    // With the mouse at the line's centre, more items must be drawn than the
                    // baseline, and the extra item is the tooltip.
                    game.Frame(new Vector2(line.Rect.x + line.Rect.width / 2, line.Rect.y + line.Rect.height / 2));
                    Assert.True(GUI.DrawnForHost.Count > drawnWithoutTooltip, "no tooltip at " + line.Rect);
                    Assert.DoesNotContain(GUI.DrawnForHost, item => item.Text.Contains("MISSING LOCALIZATION"));
                }
            }
            finally
            {
                game.MainMenu();
            }
        }
    }
}
