using System.Collections.Generic;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class StartupTests
    {
        private readonly GameFixture game;

        public StartupTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartLoadsSettingsLanguageAndEveryUnitType()
        {
            Assert.Equal("", game.StartupErrors);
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

        /// <summary>
        /// A new user's main menu draws before the start's last step, which asks for a first
        /// profile while none is saved: the menu shows a placeholder name but saves no profile.
        /// </summary>
        [Fact]
        public void MainMenuBeforeAnyProfileSavesNone()
        {
            GameSettings settings = Game.Instance.GameSettings;
            List<PlayerProfile> profiles = new List<PlayerProfile>(settings.PlayerProfiles);
            PlayerProfile current = settings.CurrentProfile;
            game.MainMenu();
            try
            {
                settings.PlayerProfiles.Clear();
                settings.CurrentProfile = null;
                game.Frame();
                Assert.Equal("TestPlayerName", settings.CurrentPlayerName);
                Assert.Empty(settings.PlayerProfiles);
            }
            finally
            {
                settings.PlayerProfiles.Clear();
                settings.PlayerProfiles.AddRange(profiles);
                settings.CurrentProfile = current;
            }
        }

        /// <summary>
        /// Escape and Return pressed at the main menu open neither the in-game menu nor the chat
        /// popup, their bindings' keys.
        /// </summary>
        [Fact]
        public void EscapeAndReturnAtTheMainMenuOpenNoInGameWindow()
        {
            game.MainMenu();
            // Key bindings are read once the frames since focus have passed.
            for (int frame = 0; frame < 30; frame++)
                game.Frame();
            foreach (UnityEngine.KeyCode key in new[] { UnityEngine.KeyCode.Escape, UnityEngine.KeyCode.Return })
            {
                UnityEngine.Event.current = new UnityEngine.Event { type = UnityEngine.EventType.KeyDown, keyCode = key };
                game.Frame();
                UnityEngine.Event.current = new UnityEngine.Event { type = UnityEngine.EventType.KeyUp, keyCode = key };
                game.Frame();
            }
            Assert.False(InGameMenu.Instance.ShouldBeDrawnNextGUIFrame);
            Assert.False(ChatPopup.Instance.ShouldBeDrawnNextGUIFrame);
        }
    }
}
