using System;
using System.IO;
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

        public GameFixture()
        {
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Screen.SetDisplayForHost(1280, 800);
            GameObject camera = new GameObject("Main Camera");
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
            for (int frame = 0; Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None; frame++)
            {
                Assert.True(frame < 1000, "GameInit did not finish");
                Game.Instance.SetLastGUIMultiStageProcess();
                Game.Instance.ContinueMultiStageProcess();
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
