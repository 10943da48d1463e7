using System.Text;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class SettingsTests
    {
        public SettingsTests(GameFixture game)
        {
        }

        [Fact]
        public void SettingsSavedToDiskLoadBackTheSame()
        {
            GameSettings settings = new GameSettings();
            settings.DisableMusic = !settings.DisableMusic;
            settings.WindowWidth = 1111;
            settings.MusicVolume = 37;
            settings.MouseDoubleClickThreshold = 0.25f;
            settings.PlayerProfiles.Add(new PlayerProfile("Alpha", Player.AvailableColors[2]));
            settings.PlayerProfiles.Add(new PlayerProfile("Beta", Player.AvailableColors[5]));
            settings.CurrentProfile = settings.PlayerProfiles[1];
            settings.SaveToDisk();

            GameSettings loaded = GameSettings.LoadFromDisk();
            Assert.Equal(Text(settings), Text(loaded));
            Assert.Equal("Beta", loaded.CurrentPlayerName);
            Assert.Equal(Player.AvailableColors[5], loaded.CurrentPreferredColor);
        }

        private static string Text(GameSettings settings)
        {
            StringBuilder text = new StringBuilder();
            settings.WriteStateToStringBuilder(text);
            return text.ToString();
        }
    }
}
