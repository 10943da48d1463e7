/*
 * Tests that share the one game GameFixture starts for the "Game" collection. They check three
 * things: that a seeded galaxy has the requested size, is connected and comes out the same each
 * time; that a hosted lobby starts a game with AI players 8 and 9 on their homeworlds; and that
 * lobby choices either start a game or block the start. HostLobby and StartGame begin with
 * MainMenu, so each lobby test starts from the menu whatever the previous test left. Tests that
 * open a lobby go back to the menu in a finally block.
 */
using System.Collections.Generic;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class GameStartTests
    {
        /// <summary>
        /// xUnit builds the fixture once for the whole collection and passes the same instance to
        /// every test class in it.
        /// </summary>
        private readonly GameFixture game;

        public GameStartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void SeededGalaxyIsConnectedWithTheRequestedPlanetCount()
        {
            // The test reads the generated galaxy back from Game.Instance.planets.
            game.GenerateGalaxy(1234, 40);
            // Obstacles are left out, so only the non-obstacle planets must number 40.
            List<Planet> planets = Game.Instance.planets.FindAll(p => !p.IsObstacle);
            Assert.Equal(40, planets.Count);
            // Breadth-first walk over LinkedPlanets from the first planet. reached.Add returns
            // false for a planet already seen, so each planet is queued once. Equal counts mean
            // every counted planet is reachable.
            HashSet<Planet> reached = new HashSet<Planet> { planets[0] };
            Queue<Planet> next = new Queue<Planet>(reached);
            while (next.Count > 0)
                foreach (Planet linked in next.Dequeue().LinkedPlanets)
                    if (reached.Add(linked))
                        next.Enqueue(linked);
            Assert.Equal(planets.Count, reached.Count);

            // The same seed must give the same layout. Any difference in names, positions, link
            // counts or planet order makes the two strings differ.
            string layout = Layout();
            game.GenerateGalaxy(1234, 40);
            Assert.Equal(layout, Layout());
        }

        /// <summary>
        /// Writes name, original centre and link count for each planet in list order, so the order
        /// of the planets also counts.
        /// </summary>
        private static string Layout()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (Planet planet in Game.Instance.planets)
                text.Append(planet.Name).Append(planet.GalaxyLocationOriginalCenter).Append(planet.LinkedPlanets.Count).Append(';');
            return text.ToString();
        }

        [Fact]
        public void HostedLobbyStartsAGameWithTheAIPlayersSetUp()
        {
            // StartGame already asserts that the start stages reported success.
            game.StartGame();
            // Players 8 and 9 must each be AI and hold a planet that is both controlled by them
            // and their own home.
            foreach (int number in new[] { 8, 9 })
            {
                Player ai = Game.Instance.players[number];
                Assert.Equal(PlayerType.AI, ai.Type);
                Planet home = Game.Instance.planets.Find(p => p.ControllingPlayer == number && p.PlayerHomePlanet == number);
                Assert.NotNull(home);
            }
            Assert.Contains(Game.Instance.planets, p => p.ControllingPlayer == 0 && p.PlayerHomePlanet == 0);
            // Both the first AI and the host must have units on the map after the start.
            Assert.Contains(Game.Instance.globalFgObjectsInternal.Values, o => o.UnitData.PlayerNumber == 8);
            Assert.Contains(Game.Instance.globalFgObjectsInternal.Values, o => o.UnitData.PlayerNumber == 0);
        }

        /// <summary>
        /// A minor faction and an AI plot past the older counts chosen in the lobby start a game; the
        /// lobby's last values kept in the settings had room for the older counts only.
        /// </summary>
        [Fact]
        public void LobbyWithALaterMinorFactionAndPlotStarts()
        {
            game.HostLobby();
            GameSettings settings = Game.Instance.GameSettings;
            // The finally block empties the last AI minor factions and plots kept in the shared
            // settings. Later lobbies in this collection then do not open with these selections.
            try
            {
                // Each selection is added with a count of 1.
                LobbyOptions.Instance.MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[(int)AIMinorFaction.ParasitesGreatPower], 1);
                LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[(int)AIPlot.AggressiveSpread], 1);
                Game.Instance.StartGameFromLobby();
                game.RunProcess();
                // If the start fails, the popup's text is the assertion message.
                Assert.True(Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful") == Game.Instance.CurrentMultiStageProcessMessage, Popup.Instance.Content);
            }
            finally
            {
                System.Array.Clear(settings.LastAIMinorFactions, 0, settings.LastAIMinorFactions.Length);
                System.Array.Clear(settings.LastFirstAIPlayerPlots, 0, settings.LastFirstAIPlayerPlots.Length);
                game.MainMenu();
            }
        }

        /// <summary>
        /// An AI given the host's colour in the lobby stops Start Game with the colour message.
        /// </summary>
        [Fact]
        public void LobbyAIOnTheHostsColorStopsTheStart()
        {
            game.HostLobby();
            try
            {
                // The first AI slot is given player 0's colour, and HandleChangeToAIPlayer applies
                // the change.
                LobbyAIPlayerControlSet ai = LobbyPlayer.Instance.AIPlayerControlSets[0];
                ai.PlayerColorSelect.SetSelectedItem(Game.Instance.players[0].Color);
                ai.HandleChangeToAIPlayer();
                Game.Instance.StartGameFromLobby();
                // The start is refused at once: no multi-stage process begins.
                Assert.Equal(MultiStageProcessType.None, Game.Instance.CurrentMultiStageProcess);
                // The colour message reaches the lobby chat within 60 frames, or the test fails.
                for (int frame = 0; !LobbyPlayer.Instance.ChatMessages.Contains(Language.Current.GetValue("ColorConflictM")); frame++)
                {
                    Assert.True(frame < 60, "no colour message");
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
