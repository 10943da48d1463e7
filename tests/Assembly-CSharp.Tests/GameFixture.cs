using System;
using System.IO;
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
        }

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

        private bool gameStarted;

        /// <summary>
        /// A hosted lobby as a player opens one: back to the main menu, a profile, then Host, and
        /// lobby frames until the lobby has made its galaxy and seated the host.
        /// </summary>
        public void HostLobby()
        {
            gameStarted = false;
            GameSettings settings = Game.Instance.GameSettings;
            if (settings.CurrentProfile == null)
            {
                settings.CurrentProfile = new PlayerProfile("Tester", Player.AvailableColors[0]);
                settings.PlayerProfiles.Add(settings.CurrentProfile);
                settings.NetworkPort = FreePort();
            }
            Game.Instance.ShutdownGame(false, true);
            NetworkServerWrapper.Instance.StartServer();
            Game.Instance.IsGameHostNonSim = true;
            Game.Instance.InLobby = true;
            for (int frame = 0; Game.Instance.planets.Count == 0 || Game.Instance.players[0].Type != PlayerType.Player || !NetworkServerWrapper.Instance.IsServerRunning; frame++)
            {
                Assert.True(frame < 100, "the lobby did not open");
                Frames(1);
            }
        }

        /// <summary>
        /// A hosted game as a player starts one: the lobby, then Start and the start stages. Done
        /// once; HostLobby and GenerateGalaxy replace it, so the next caller starts afresh.
        /// </summary>
        public void StartGame()
        {
            if (gameStarted)
                return;
            HostLobby();
            Game.Instance.StartGameFromLobby();
            RunProcess();
            Assert.True(Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful") == Game.Instance.CurrentMultiStageProcessMessage, Popup.Instance.Content);
            gameStarted = true;
        }

        /// <summary>A galaxy as the lobby makes one (LobbyOptions.GenerateMapNow).</summary>
        public void GenerateGalaxy(int seed, int planets)
        {
            gameStarted = false;
            new MapGenerator(seed, planets, MapStyle.Simple, CampaignTypeData.Dictionary[CampaignType.Conquest], true);
        }

        public static int FreePort()
        {
            using (UdpClient probe = new UdpClient(0))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        /// <summary>Frames as the host runs them: Update, coroutines, OnPostRender, then OnGUI for layout and repaint.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Time.AdvanceFrameForHost(1f / 60f);
                camera.SendMessage("Update");
                MonoBehaviour.RunCoroutinesForHost();
                camera.SendMessage("OnPostRender");
                Event.current = new Event { type = EventType.Layout };
                camera.SendMessage("OnGUI");
                Event.current = new Event { type = EventType.Repaint };
                camera.SendMessage("OnGUI");
            }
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
