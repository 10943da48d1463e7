using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    /// <summary>
    /// Starts the game once the way the host does: a "Main Camera" with MainCameraLogic and an
    /// "audio" object, the first Update (StartInternal: DoFirstUpdateInitialization and
    /// LoadFirstCriticalData), then the GameInit multi-stage process driven to its end. Settings
    /// and logs go to a fresh folder so the user's own are not touched.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "zenmevel-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        private readonly GameObject camera;

        public GameFixture()
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Screen.SetDisplayForHost(1280, 800);
            camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            MainCameraLogic logic = camera.AddComponent<MainCameraLogic>();
            // The styles the scene's inspector sets.
            foreach (FieldInfo field in typeof(MainCameraLogic).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.FieldType == typeof(GUIStyle))
                    field.SetValue(logic, new GUIStyle { name = field.Name, fontSize = 12 });
            logic.CurrentSkin = new GUISkin { customStyles = new GUIStyle[64] };
            for (int i = 0; i < logic.CurrentSkin.customStyles.Length; i++)
                logic.CurrentSkin.customStyles[i] = new GUIStyle { name = "custom" + i, fontSize = 12 };
            new GameObject("audio").AddComponent<AudioSource>();
            camera.SendMessage("OnEnable");
            camera.SendMessage("Start");
            camera.SendMessage("Update");
            Game.Instance.InitializeGame();
            RunProcess();
            string errors = Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt";
            StartupErrors = File.Exists(errors) ? File.ReadAllText(errors) : "";
        }

        /// <summary>What the start logged as unhandled errors (its stages catch and log them).</summary>
        public readonly string StartupErrors;

        /// <summary>
        /// Drives the current multi-stage process to its end as the frames do: the loading window
        /// acknowledges each stage (SetLastGUIMultiStageProcess), then the next stage runs.
        /// </summary>
        public void RunProcess()
        {
            for (int frame = 0; Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None; frame++)
            {
                Assert.True(frame < 1000, Game.Instance.CurrentMultiStageProcess + " did not finish");
                Game.Instance.SetLastGUIMultiStageProcess();
                Game.Instance.ContinueMultiStageProcess();
            }
        }

        /// <summary>
        /// A hosted lobby as a player opens one: back to the main menu, a profile, then Host, and
        /// lobby frames until the lobby has made its galaxy and seated the host.
        /// </summary>
        public void HostLobby()
        {
            MainMenu();
            GameSettings settings = Game.Instance.GameSettings;
            if (settings.CurrentProfile == null)
            {
                settings.CurrentProfile = new PlayerProfile("Tester", Player.AvailableColors[0]);
                settings.PlayerProfiles.Add(settings.CurrentProfile);
                settings.NetworkPort = FreePort();
                settings.LastMapSeed = 20261213; // the lobby's galaxy, the same every run
            }
            NetworkServerWrapper.Instance.StartServer();
            Game.Instance.IsGameHostNonSim = true;
            Game.Instance.InLobby = true;
            for (int frame = 0; Game.Instance.planets.Count == 0 || Game.Instance.players[0].Type != PlayerType.Player || !NetworkServerWrapper.Instance.IsServerRunning; frame++)
            {
                Assert.True(frame < 100, "the lobby did not open");
                Frame();
            }
        }

        /// <summary>Leaves any game or lobby for the main menu, as its Exit does.</summary>
        public void MainMenu()
        {
            Game.Instance.ShutdownGame(false, true);
        }

        /// <summary>
        /// A new hosted game as a player starts one: the lobby, then Start and the start stages.
        /// Each caller gets a game of its own, whatever an earlier test did to its game.
        /// </summary>
        public void StartGame()
        {
            HostLobby();
            Game.Instance.StartGameFromLobby();
            RunProcess();
            Assert.True(Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful") == Game.Instance.CurrentMultiStageProcessMessage, Popup.Instance.Content);
        }

        /// <summary>A galaxy as the lobby makes one (LobbyOptions.GenerateMapNow).</summary>
        public void GenerateGalaxy(int seed, int planets)
        {
            new MapGenerator(seed, planets, MapStyle.Simple, CampaignTypeData.Dictionary[CampaignType.Conquest], true);
        }

        public static int FreePort()
        {
            using (UdpClient probe = new UdpClient(0))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        /// <summary>A frame as the host runs it: Update, coroutines, OnPostRender, then OnGUI for layout and repaint, with the mouse at this point of the screen.</summary>
        public void Frame(Vector2 mouse = default(Vector2))
        {
            Time.AdvanceFrameForHost(1f / 60f);
            camera.SendMessage("Update");
            MonoBehaviour.RunCoroutinesForHost();
            camera.SendMessage("OnPostRender");
            Event.current = new Event { type = EventType.Layout, mousePosition = mouse };
            camera.SendMessage("OnGUI");
            Event.current = new Event { type = EventType.Repaint, mousePosition = mouse };
            camera.SendMessage("OnGUI");
        }

        /// <summary>Selects this unit alone, as a click on it does, with a frame before and after.</summary>
        public void Select(ForegroundObject unit)
        {
            Frame();
            foreach (ForegroundObject other in Game.Instance.globalFgObjectsInternal.Values)
                other.IsSelectedNonSim = other == unit;
            Game.Instance.SelectedChangedNonSim = true;
            Frame();
        }

        /// <summary>
        /// A hacker of the player's that the AI planet's station and guards cannot shoot down during
        /// its 30-second wait: it waits at home, then comes, the guards cleared, far from the station.
        /// </summary>
        public ForegroundObject ReadyHacker(Planet planet, ForegroundObjectType type, int playerNumber)
        {
            ZenmevelPoint commandStation = planet.OrbitalCommandStation.LocationCenter;
            ForegroundObject hacker = Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), commandStation.X > 0 ? -30000 : 30000, commandStation.Y > 0 ? -30000 : 30000,
                Game.Instance.planets.First(p => p.PlayerHomePlanet == playerNumber), type, playerNumber,
                true, false, false, false, true, true, true, ActionStatus.Normal, null);
            for (int frame = 0; hacker.AbilityRechargeSeconds > 0 || hacker.ExistedSinceGameSecond >= Game.Instance.GameSecond - 1; frame++)
            {
                Assert.True(frame < 60 * 60, "the hacker did not wait out its 30 seconds");
                Frame();
            }
            foreach (ForegroundObject guard in planet.FgPlayerUnits.Where(o => o != planet.OrbitalCommandStation).ToList())
                guard.Die(DeathCause.Cheat, null);
            hacker.SetCurrentPlanet(planet, true, true);
            return hacker;
        }

        /// <summary>Clicks the first shown HUD button that matches, then runs a frame.</summary>
        public void ClickButton(Func<GameButton, bool> which)
        {
            Game.Instance.ButtonRows.SelectMany(row => row).First(b => b != null && which(b)).DoTypeClicked(true, true);
            Frame();
        }

        public void Dispose()
        {
            Directory.Delete(DataFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public sealed class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
