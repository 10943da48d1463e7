using System.IO;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class LanguageTests
    {
        public LanguageTests(GameFixture game)
        {
        }

        [Fact]
        public void LanguageSetReadsBaseThenExpansionFilesAndFormatsText()
        {
            string folder = Configuration.CurrentDirectory + "/Language/TestSet/";
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(folder + "main.xml", "<root><ln id=\"One\">base</ln><ln id=\"Lines\">a&#13;&#10;b\tc</ln><ln id=\"Tab\">x\ty</ln></root>");
                File.WriteAllText(folder + "1main.xml", "<root><ln id=\"One\">expansion</ln><ln id=\"Two\">added</ln></root>");
                Language language = new Language("TestSet", "main", false);

                Assert.True(language.WasFileOpened);
                Assert.Equal("base", language.GetValue("One"));
                Assert.Equal("added", language.GetValue("Two"));
                Assert.Equal("a\nb     c", language.GetValue("Lines"));
                Assert.Equal("x\ty", language.GetValue("Tab"));
                Assert.Equal("MISSING LOCALIZATION:Three", language.GetValue("Three"));
                Assert.Equal("", language.GetValueIfExists("Three"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
