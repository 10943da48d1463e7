/*
 * Runs the game's per-frame loop from one Unity camera component. Update runs start-up once, then
 * MainUpdateLogic for input, display sizing and networking. It then runs a rate-limited number of
 * simulation steps through OuterRunFrame and finishes with ActuallyRender for frame counting and
 * delayed drawing. OnGUI draws the immediate-mode interface and a held-keys hint, and OnPostRender
 * resets the counter that ActuallyRender uses to decide the window has lost focus. Static flags
 * and shared Game counters carry state between these Unity callbacks. Messages from Unity's log
 * callback and exceptions caught in the frame methods go to LogWritten, which appends errors to an
 * error file.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class MainCameraLogic : MonoBehaviour
{
	public GUIStyle StyleLightNormal;
	public GUIStyle StyleLightNormalNowrap;
	public GUIStyle StyleLightSmall;
	public GUIStyle StyleBlackBig;
	public GUIStyle StyleBlackSemiSmall;
	public GUIStyle StyleBlackSmall;
	public GUIStyle StyleChatText;
	public GUIStyle StyleMediumBold;
	public GUIStyle StyleMediumInfo;
	public GUIStyle StyleMediumSmallerInfo;
	public GUIStyle StyleMediumTooltip;
	public GUIStyle StyleNormal;
	public GUIStyle StyleNormalSmaller;
	public GUIStyle StyleSemiMiniscule;
	public GUIStyle StyleSmallBold;
	public GUIStyle StyleSmallInfo;
	public GUIStyle StyleTinyBold;
	public GUIStyle StyleTinyTiny;
	public GUIStyle StyleIngameOverlay;
	public GUIStyle StyleWinLossGiant;
	/// <summary>
	/// Set once by StartInternal; until it is true, Update only attempts start-up and OnGUI,
	/// OnPostRender and ActuallyRender do no frame work.
	/// </summary>
	public static bool HasStarted = false;
	/// <summary>
	/// Assigned in Start and again in StartInternal.
	/// </summary>
	public static MainCameraLogic Instance = null;
	public GUISkin CurrentSkin;
	public static Texture2D texture1;
	/// <summary>
	/// Read only by AlertAndClose, whose first call just sets it.
	/// </summary>
	private static bool hasAlerted = false;
	/// <summary>
	/// Starts an hour in the past so the held-keys hint in OnGUI can show at once; each repaint
	/// that finds no keys held moves it to now.
	/// </summary>
	private static DateTime lastNoKeysTime = DateTime.Now.AddHours(-1);
	/// <summary>
	/// Every log string passed on by LogWrittenFromUnity, used outside the editor to drop repeats
	/// for the rest of the run; it grows by one entry per distinct message.
	/// </summary>
	private readonly List<string> errorMessagesReceivedFromUnityDuringThisExecution = new List<string>();
	/// <summary>
	/// Checked by StartInternal, OnGUI, OuterRunFrame, MainUpdateLogic and OnPostRender, each of
	/// which stops its frame work while it is true.
	/// </summary>
	private bool hasHadError = false;

	/// <summary>
	/// Only registers the log callback and raises background loading priority; the rest of start-up
	/// is done by StartInternal from the first Update.
	/// </summary>
	private void Start()
	{
		Instance = this;
		this.RegisterLogCallback();
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}

	/// <summary>
	/// The callback is registered here, in Start and in the first frames of MainUpdateLogic; each
	/// registration names the same method of this instance.
	/// </summary>
	private void OnEnable()
	{
		SteamworksController.Initialize();
		this.RegisterLogCallback();
	}

	private void RegisterLogCallback()
	{
		Application.RegisterLogCallback(new Application.LogCallback(this.LogWrittenFromUnity));
	}

	/// <summary>
	/// Guarded by HasStarted so it runs at most once. HasStarted is set before the try block, so a
	/// failure inside is logged and not retried, and LoadFirstCriticalData runs after the try in
	/// either case.
	/// </summary>
	private void StartInternal()
	{
		if (MainCameraLogic.HasStarted || this.hasHadError)
		{
			return;
		}
		MainCameraLogic.Instance = this;
		MainCameraLogic.HasStarted = true;
		Debug.Log(string.Concat(new object[]
		{
			"graphicsShaderLevel:",
			SystemInfo.graphicsShaderLevel,
			"\ngraphicsDeviceID:",
			SystemInfo.graphicsDeviceID,
			"\ngraphicsDeviceName:",
			SystemInfo.graphicsDeviceName,
			"\ngraphicsDeviceVendor:",
			SystemInfo.graphicsDeviceVendor,
			"\ngraphicsDeviceVendorID:",
			SystemInfo.graphicsDeviceVendorID,
			"\ngraphicsDeviceVersion:",
			SystemInfo.graphicsDeviceVersion,
			"\ngraphicsMemorySize:",
			SystemInfo.graphicsMemorySize,
			"\ngraphicsPixelFillrate:",
			SystemInfo.graphicsPixelFillrate,
			"\noperatingSystem:",
			SystemInfo.operatingSystem,
			"\nprocessorCount:",
			SystemInfo.processorCount,
			"\nprocessorType:",
			SystemInfo.processorType,
			"\nsupportsImageEffects:",
			SystemInfo.supportsImageEffects,
			"\nsupportsRenderTextures:",
			SystemInfo.supportsRenderTextures,
			"\nsupportsShadows:",
			SystemInfo.supportsShadows,
			"\nsupportsVertexPrograms:",
			SystemInfo.supportsVertexPrograms,
			"\nsystemMemorySize:",
			SystemInfo.systemMemorySize
		}));
		try
		{
			Game.Instance.DoFirstUpdateInitialization();
			Game.Instance.ssNormal = Shader.Find("Sprite Shader Main");
			Game.Instance.ssAdditive = Shader.Find("Sprite Shader Additive");
			Game.Instance.ssPartialBlend = Shader.Find("Sprite Shader Partial Blend");
			Game.Instance.ssMultiplicative = Shader.Find("Sprite Shader Multiplicative");
			Game.Instance.ssInverseAdditive = Shader.Find("Sprite Shader Inverse Additive");
			Game.Instance.ssAdditiveDouble = Shader.Find("Sprite Shader Additive Double");
			Game.Instance.ssExperimental = Shader.Find("Sprite Shader Experimental");
			Game.Instance.ssHSV = Shader.Find("Sprite Shader HSV");
			Game.Instance.ssHSVAdditive = Shader.Find("Sprite Shader HSV Additive");
			Game.Instance.musicObj = GameObject.Find("audio");
			// Each slot of soundObjs gets its own copy of the scene object named audio, so the
			// array's length decides how many copies are made.
			for (int i = 0; i < Game.Instance.soundObjs.Length; i++)
			{
				Game.Instance.soundObjs[i] = (GameObject)UnityEngine.Object.Instantiate(Game.Instance.musicObj);
			}
			// The camera clears to solid black before each render.
			Game.Instance.MainCameraCamera = base.gameObject.camera;
			Game.Instance.MainCameraCamera.backgroundColor = Color.black;
			Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.Color;
		}
		catch (Exception ex)
		{
			this.LogWritten("StartInternal: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
		}
		Game.Instance.LoadFirstCriticalData();
	}

	/// <summary>
	/// Receives every message Unity logs. Outside the editor a text already seen this run is
	/// dropped, so a repeating error is recorded once; in the editor repeats pass through. Texts
	/// are stored before the level filter in LogWritten, so plain logs and warnings are stored as
	/// well.
	/// </summary>
	public void LogWrittenFromUnity(string LogString, string StackTrace, LogType Type)
	{
		if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor && this.errorMessagesReceivedFromUnityDuringThisExecution.Contains(LogString))
		{
			return;
		}
		this.errorMessagesReceivedFromUnityDuringThisExecution.Add(LogString);
		this.LogWritten(LogString, StackTrace, Type, null, true);
	}

	public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause)
	{
		this.LogWritten(LogString, StackTrace, Type, Cause, false);
	}

	/// <summary>
	/// Only Error, Assert and Exception entries get past the switch. A pthread_getschedparam
	/// message is handled once per run: the first one gets resource and memory counts appended,
	/// sets Game.HasHadPThreadError and posts a local message, and later ones are dropped.
	/// </summary>
	public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause, bool CameFromUnity)
	{
		switch (Type)
		{
			case LogType.Log:
			case LogType.Warning:
				return;
		}
		if (LogString.Contains("pthread_getschedparam"))
		{
			if (!Game.HasHadPThreadError)
			{
				LogString = string.Concat(new object[]
				{
					LogString,
					" (audioObjects: ",
					Game.Instance.audioObjects.Count,
					", inProgressWWWs: ",
					Game.Instance.inProgressWWWCount,
					", GC.GetTotalMemory: ",
					GC.GetTotalMemory(false).ToString("#,##0"),
					", LoadedTextureWWWs: ",
					GameImage.LoadedTextureWWWs.ToString("#,##0"),
					" [",
					GameImage.LoadedTextureWWWErrors.ToString("#,##0"),
					"], LoadedMusicWWWs: ",
					GameMusic.LoadedMusicWWWs.ToString("#,##0"),
					" [",
					GameMusic.LoadedMusicWWWErrors.ToString("#,##0"),
					"], LoadedWebServiceWWWs: ",
					ZenmevelWebServices.LoadedWebServiceWWWs.ToString("#,##0"),
					" [",
					ZenmevelWebServices.LoadedWebServiceWWWErrors.ToString("#,##0"),
					"], LoadedUpdateWWWs: ",
					Game.LoadedUpdateWWWs.ToString("#,##0"),
					" [",
					Game.LoadedUpdateWWWErrors.ToString("#,##0"),
					"])"
				});
				Game.HasHadPThreadError = true;
				ZenmevelGUIManager.Instance.AddLocalMessage("Sound disabled by pthread_getschedparam error!  Advice: save your game and restart the program asap.");
			}
			else
			{
				return;
			}
		}
		// The entry has the current time and game version, a dashed line with the log type, then
		// the message and stack trace, with null parts written as empty.
		string text = string.Concat(new object[]
		{
			DateTime.Now,
			" (",
			Game.GameVersionString,
			")\n-----------------------------------",
			Type,
			"-----------------------------------Log String: ",
			(LogString == null) ? "" : LogString,
			"\nStack Trace: ",
			(StackTrace == null) ? "" : StackTrace,
			"\n"
		});
		// This Debug.Log comes back through LogWrittenFromUnity as a Log entry, which the switch
		// above returns on, so it does not loop.
		Debug.Log(text);
		// Engine messages go to ErrorsReportedByEngine.txt and messages from this class's catch
		// blocks go to UnhandledErrors.txt.
		if (CameFromUnity)
		{
			Configuration.WriteToErrorFile("ErrorsReportedByEngine.txt", "ErrorsReportedByEngine", text);
		}
		else
		{
			Configuration.WriteToErrorFile("UnhandledErrors.txt", "UnhandledErrors", text);
		}
	}

	/// <summary>
	/// The first call only sets hasAlerted, and every later call goes on to ExitAndOpen; neither
	/// parameter is read.
	/// </summary>
	private static void AlertAndClose(string LogString, LogType Type)
	{
		if (MainCameraLogic.hasAlerted)
		{
			MainCameraLogic.ExitAndOpen();
		}
		else
		{
			MainCameraLogic.hasAlerted = true;
		}
	}

	/// <summary>
	/// Tries to open the unhandled-errors file with the system's handler for that file, ignores any
	/// failure, then force-closes the game.
	/// </summary>
	private static void ExitAndOpen()
	{
		try
		{
			System.Diagnostics.Process.Start(Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt");
		}
		catch
		{
		}
		Game.Instance.ForceClose();
	}

	/// <summary>
	/// Unity calls this once per GUI event, several times a frame. It returns early before
	/// start-up, without settings, while the app acts as unfocused, or when input binding overrides
	/// take a key event.
	/// </summary>
	private void OnGUI()
	{
		if (!MainCameraLogic.HasStarted || Game.Instance.GameSettings == null || this.hasHadError)
		{
			return;
		}
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, true))
		{
			return;
		}
		if ((Event.current.type == EventType.KeyUp || Event.current.type == EventType.KeyDown) && InputBindings.CheckOnGUIEventOverrides())
		{
			return;
		}
		if (SteamworksController.IsOverlayActive)
		{
			Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
		}
		GUI.depth = 1;
		// rawType is read so that these flags follow the real event even after a control has
		// marked it Used.
		Game.IsFirstOnGUICallOfGUIFrame = (Event.current.rawType == EventType.Layout);
		Game.IsLastOnGUICallBeforeActualRepaint = (Event.current.rawType == EventType.Repaint);
		if (Game.IsLastOnGUICallBeforeActualRepaint)
		{
			Game.Instance.SetLastGUIMultiStageProcess();
		}
		// Mouse input from the GUI is skipped for the first 20 calls after focus returns;
		// OnApplicationFocus resets this count and the end of this method increments it.
		if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
		{
			Game.Instance.CheckMouseInputFromGUI();
		}
		try
		{
			if (Game.Instance.GameSettings != null && Language.Current != null)
			{
				if (Game.IsLastOnGUICallBeforeActualRepaint)
				{
					DelayedGUIText.RenderAll();
					Game.Instance.InitializeImages();
				}
				ZenmevelGUIManager.Instance.EnsureSkinIsSet(this.CurrentSkin);
				ZenmevelGUIManager.Instance.DrawGUI();
				// Each repaint that finds no keys held restarts a four-second wait. While no keys
				// are down this check therefore runs about every four seconds, and keys pressed
				// during the wait show once it ends.
				if (Game.IsLastOnGUICallBeforeActualRepaint && Game.Instance.IsHUDEnabled && (DateTime.Now - MainCameraLogic.lastNoKeysTime).TotalMilliseconds >= 4000.0)
				{
					StringBuilder stringBuilder = new StringBuilder();
					for (int i = 0; i < Game.Instance.ActiveKeyboardKeyCodes.Length; i++)
					{
						if (Game.Instance.ActiveKeyboardKeyCodes[i])
						{
							if (stringBuilder.Length > 0)
							{
								stringBuilder.Append("+");
							}
							// The array index is cast to KeyCode, so slot i names the key whose
							// enum value is i, and the names are joined like LeftShift+A.
							stringBuilder.Append(((KeyCode)i).ToString());
						}
					}
					if (stringBuilder.Length > 0)
					{
						GUIStyle gUIStyle = UnityRenderer.GetGUIStyle(FontType.TinyTiny);
						gUIStyle.normal.textColor = ColorMath.White;
						// The label sits 20 pixels right of and below the mouse point, in a 1000
						// by 40 area.
						GUI.Label(new Rect((float)(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X + 20), (float)(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y + 20), 1000f, 40f), stringBuilder.ToString(), gUIStyle);
					}
					else
					{
						MainCameraLogic.lastNoKeysTime = DateTime.Now;
					}
				}
			}
		}
		catch (Exception ex)
		{
			this.LogWritten("OnGUI: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
		}
		Game.OnGUICallsSinceApplicationLastGotFocus++;
	}

	/// <summary>
	/// Runs one simulation step unless the app acts as unfocused, the error flag is set, start-up
	/// is still pending (it runs start-up instead), a multi-stage process is active (music is
	/// paused with 0.2), or items remain while ConsecutiveTurnCount is zero. Exceptions are logged
	/// and swallowed, so the loops in Update keep calling it.
	/// </summary>
	private void OuterRunFrame()
	{
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, false))
		{
			return;
		}
		if (this.hasHadError)
		{
			return;
		}
		if (!MainCameraLogic.HasStarted)
		{
			this.StartInternal();
			return;
		}
		try
		{
			if (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None)
			{
				if (Game.Instance.currentMusic != null)
				{
					Game.Instance.currentMusic.Pause(0.2f);
				}
				return;
			}
			else if (Game.Instance == null)
			{
				return;
			}
			else if (Game.Instance.RemainingItems > 0 && Game.Instance.ConsecutiveTurnCount == 0)
			{
				return;
			}
			Game.Instance.RunFrame();
		}
		catch (Exception ex)
		{
			this.LogWritten("OuterRunFrame: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
		}
	}

	/// <summary>
	/// Unity's mouse origin is the bottom left; subtracting from ActualHeight moves it to the top
	/// left, so y 100 in a 768-pixel view becomes 668.
	/// </summary>
	public void HandleMouseFronmUpdate()
	{
		int currentX = Mathf.RoundToInt(Input.mousePosition.x);
		int currentY = Game.Instance.ActualHeight - Mathf.RoundToInt(Input.mousePosition.y);
		ZenmevelMouseInput.NonGUIInstance.Update(currentX, currentY);
	}

	/// <summary>
	/// Each frame it makes sure start-up has run, picks the frame rate and a simulation interval,
	/// and runs MainUpdateLogic. It then runs zero or more simulation steps, then scrolling, a
	/// display refresh and ActuallyRender.
	/// </summary>
	private void Update()
	{
		if (!MainCameraLogic.HasStarted)
		{
			this.StartInternal();
			return;
		}
		// Seconds between simulation steps. It stays at -1 during GameStart, and any value of zero
		// or less means exactly one step per Update with no limiting.
		float simFrameInterval = -1f;
		if (Game.Instance.RunStatus == RunStatus.GameStart)
		{
			Application.targetFrameRate = 30;
		}
		else if (Game.Instance.Options == null || Game.Instance.Options.Performance == null)
		{
			simFrameInterval = 0.66f;
			Application.targetFrameRate = 30;
		}
		else
		{
			simFrameInterval = Game.Instance.Options.Performance.TargetTiming;
			Application.targetFrameRate = Game.Instance.Options.Performance.TargetFramerate;
			// Higher speeds shorten the interval: TargetTiming 0.1 at speed 3 gives 0.1 × 0.7 =
			// 0.07 s. Speeds of 10 and above use a factor of 0.05.
			if (Game.Instance.GameSpeed > 0)
			{
				float speedUpFactor = 1f;
				switch (Game.Instance.GameSpeed)
				{
					case 1:
						speedUpFactor = 0.87f;
						break;
					case 2:
						speedUpFactor = 0.8f;
						break;
					case 3:
						speedUpFactor = 0.7f;
						break;
					case 4:
						speedUpFactor = 0.6f;
						break;
					case 5:
						speedUpFactor = 0.5f;
						break;
					case 6:
						speedUpFactor = 0.4f;
						break;
					case 7:
						speedUpFactor = 0.3f;
						break;
					case 8:
						speedUpFactor = 0.2f;
						break;
					case 9:
						speedUpFactor = 0.1f;
						break;
					default:
						speedUpFactor = 0.05f;
						break;
				}
				simFrameInterval *= speedUpFactor;
			}
			else if (Game.Instance.GameSpeed < 0)
			{
				float slowDownFactor = 1f;
				switch (Game.Instance.GameSpeed)
				{
					case -1:
						slowDownFactor = 1.05f;
						break;
					case -2:
						slowDownFactor = 1.1f;
						break;
					case -3:
						slowDownFactor = 1.15f;
						break;
					case -4:
						slowDownFactor = 1.2f;
						break;
					case -5:
						slowDownFactor = 1.4f;
						break;
					case -6:
						slowDownFactor = 1.6f;
						break;
					case -7:
						slowDownFactor = 1.8f;
						break;
					case -8:
						slowDownFactor = 2f;
						break;
					case -9:
						slowDownFactor = 2.4f;
						break;
					default:
						slowDownFactor = 3.5f;
						break;
				}
				simFrameInterval *= slowDownFactor;
			}
			else
			{
				float zeroSpeedFactor = 0.97f;
				simFrameInterval *= zeroSpeedFactor;
			}
		}
		// Starts the stopwatch when it is idle so the catch-up budget below always reads a running
		// clock.
		if (!Game.SimFrameLimiterStopwatch.IsRunning)
		{
			Game.SimFrameLimiterStopwatch.Reset();
			Game.SimFrameLimiterStopwatch.Start();
		}
		bool shouldRunSimFrames = true;
		if (simFrameInterval <= 0f)
		{
			Game.TimeRemainingForNextFrame = 0f;
		}
		else
		{
			// TimeRemainingForNextFrame is an accumulator. Adding simFrameInterval keeps leftover time, so the
			// average rate holds even when Update intervals vary.
			Game.TimeRemainingForNextFrame -= Time.deltaTime;
			// With a 0.07 s interval and 0.016 s Updates, a step becomes due about once every four
			// or five Updates.
			if (Game.TimeRemainingForNextFrame > 0f)
			{
				shouldRunSimFrames = false;
			}
			else
			{
				Game.TimeRemainingForNextFrame += simFrameInterval;
			}
		}
		// Runs on every Update whether or not a step is due; its result gates scrolling and the
		// display refresh below.
		bool fullUpdateRan = this.MainUpdateLogic();
		if (shouldRunSimFrames)
		{
			Game.SimFrameLimiterStopwatch.Reset();
			Game.SimFrameLimiterStopwatch.Start();
			bool ranHyperspeed = false;
			// At speed 10 or more while running, if exactly one of the eight player slots is Open
			// or Player, steps run back to back for 250 ms of wall time, ignoring the interval.
			if (Game.Instance.RunStatus == RunStatus.Running && Game.Instance.GameSpeed >= 10)
			{
				int openOrPlayerSlots = 0;
				for (int i = 0; i < 8; i++)
				{
					Player player = Game.Instance.players[i];
					if (player.Type == PlayerType.Open || player.Type == PlayerType.Player)
					{
						openOrPlayerSlots++;
					}
				}
				if (openOrPlayerSlots == 1)
				{
					ranHyperspeed = true;
					Game.HyperspeedStopwatch.Stop();
					Game.HyperspeedStopwatch.Reset();
					Game.HyperspeedStopwatch.Start();
					while (Game.HyperspeedStopwatch.ElapsedMilliseconds < 250L)
					{
						this.OuterRunFrame();
					}
					Game.HyperspeedStopwatch.Stop();
				}
			}
			if (!ranHyperspeed)
			{
				if (simFrameInterval <= 0f)
				{
					this.OuterRunFrame();
				}
				else
				{
					// One step always runs, then more while the accumulator is negative, each
					// adding one interval back. After six extra steps (catchUpFramesLeft reaches
					// -1), or once 125 ms have passed since the stopwatch restart above, the
					// backlog is dropped by zeroing the accumulator, which ends the loop.
					this.OuterRunFrame();
					int catchUpFramesLeft = 5;
					while (Game.TimeRemainingForNextFrame < 0f)
					{
						Game.TimeRemainingForNextFrame += simFrameInterval;
						this.OuterRunFrame();
						catchUpFramesLeft--;
						if (catchUpFramesLeft < 0 || Game.SimFrameLimiterStopwatch.ElapsedMilliseconds >= 125L)
						{
							Game.TimeRemainingForNextFrame = 0f;
							Game.SimFrameLimiterStopwatch.Reset();
							Game.SimFrameLimiterStopwatch.Start();
						}
					}
				}
			}
		}
		if (!Game.IsUILess && fullUpdateRan)
		{
			Game.Instance.ScrollHandling();
		}
		// The display is refreshed only after a full update, and only when a redraw was flagged or
		// the galaxy view is shown; the flag is then cleared.
		if (fullUpdateRan && (Game.IsThereAnyReasonToDrawAFrameRightNow || Game.Instance.ShowGalaxyView))
		{
			Game.Instance.UpdateDisplay(true);
			Game.IsThereAnyReasonToDrawAFrameRightNow = false;
		}
		this.ActuallyRender();
	}

	/// <summary>
	/// Always updates the mouse and display size. It returns false, skipping the rest, before
	/// start-up, on error, during a multi-stage process (which it advances instead) or when
	/// settings or language are missing. Otherwise it runs animations, streaming, networking, input
	/// and loading bookkeeping and returns true.
	/// </summary>
	private bool MainUpdateLogic()
	{
		this.HandleMouseFronmUpdate();
		try
		{
			int cameraWidth = Mathf.CeilToInt(base.camera.pixelWidth);
			int cameraHeight = Mathf.CeilToInt(base.camera.pixelHeight);
			// Display variables are rebuilt when the camera's pixel size differs from the stored
			// one or when the lobby options are due to be drawn in the next GUI frame.
			if (Game.Instance.ActualWidth != cameraWidth || Game.Instance.ActualHeight != cameraHeight || LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
			{
				Game.Instance.ActualWidth = cameraWidth;
				Game.Instance.ActualHeight = cameraHeight;
				Game.Instance.InitializeDisplayVariablesFromDeviceDimensions();
			}
			Game.Instance.SetOrthographicPerfect();
		}
		catch (Exception ex)
		{
			this.LogWritten("MainUpdateLogic: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
		}
		// This pause check comes before the early returns below, so it runs even during a
		// multi-stage process.
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, false))
		{
			Game.Instance.PeriodicallyPauseIfNotPausedAlready();
		}
		if (!MainCameraLogic.HasStarted || this.hasHadError)
		{
			return false;
		}
		else if (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None)
		{
			Game.Instance.ContinueMultiStageProcess();
			return false;
		}
		else if (Game.Instance.GameSettings == null || Language.Current == null)
		{
			return false;
		}
		Game.Instance.UpdateNonFixedAnimations();
		Game.Instance.UpdateStreaming();
		Game.Instance.DoNetworkHandling();
		Game.Instance.PingHandling();
		// The log callback is registered again on each of the first four full updates.
		if (Game.numberOfFrames < 4)
		{
			Game.numberOfFrames++;
			this.RegisterLogCallback();
		}
		if (!Game.Instance.HasStartedInit)
		{
			Game.Instance.InitializeGame();
		}
		int remainingItems = Game.Instance.RemainingItems;
		// All three delta times take the same Time.deltaTime value.
		Game.Instance.GameDeltaTime = Time.deltaTime;
		Game.Instance.RealFullDeltaTime = Time.deltaTime;
		Game.Instance.RealControlsDeltaTime = Time.deltaTime;
		ZenmevelGUIManager.Instance.DeltaTimeSinceLastRepaint += Game.Instance.RealControlsDeltaTime;
		Game.Instance.DeltaTimeSinceLastDoubleClickSelect += Game.Instance.GameDeltaTime;
		// Input is checked only after 20 OnGUI calls since focus returned; until then all input is
		// cleared every frame.
		if (Game.OnGUICallsSinceApplicationLastGotFocus > 20)
		{
			Game.Instance.CanDoFullInputCheck = true;
			Game.Instance.CheckInput();
		}
		else
		{
			Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
		}
		if (!Game.IsUILess)
		{
			SteamworksController.PerCycleCheck();
			NetworkClientWrapper.Instance.CheckClient();
			NetworkServerWrapper.Instance.CheckServer();
			NetworkClientWrapper.Instance.DiscoveryStatusCheck();
		}
		try
		{
			if ((Game.Instance.LoadingItems > 0 || remainingItems > 100) && Game.Instance.ConsecutiveTurnCount == 0)
			{
				if (Game.Instance.LoadingItems < remainingItems)
				{
					Game.Instance.LoadingItems = remainingItems;
				}
				if (remainingItems == 0)
				{
					Game.Instance.LoadingItems = 0;
				}
			}
			Game.Instance.LoadingItems = 0;
		}
		catch (Exception ex)
		{
			this.LogWritten("Update: " + ex.ToString(), ex.StackTrace, LogType.Error, ex);
		}
		return true;
	}

	/// <summary>
	/// Runs after the camera renders and treats the render as a sign of focus. It marks focus
	/// present, zeroes the Update counter that ActuallyRender watches, clears the pause-issued flag
	/// and draws delayed renders with true. Before start-up or after an error it only counts a
	/// skipped call.
	/// </summary>
	private void OnPostRender()
	{
		if (!MainCameraLogic.HasStarted || this.hasHadError)
		{
			Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
			return;
		}
		// Input is cleared first if the app was still being treated as unfocused.
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(false, false))
		{
			Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
		}
		Game.NumberUpdateCallsSinceLastPostRender = 0;
		Game.ApplicationHasFocus = true;
		Game.Instance.HasIssuedPauseCommandSinceFocusWasLost = false;
		DelayedRenderer.RenderAll(true);
	}

	/// <summary>
	/// Called at the end of each Update. Once two Updates have passed with no OnPostRender between
	/// them, the next call marks focus lost and counts a skip. Otherwise it updates the per-second
	/// frame counts and draws delayed renders with false.
	/// </summary>
	private void ActuallyRender()
	{
		if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(false, true))
		{
			Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
			return;
		}
		if (!MainCameraLogic.HasStarted || Game.Instance == null)
		{
			return;
		}
		if (Game.NumberUpdateCallsSinceLastPostRender > 1)
		{
			Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
			Game.ApplicationHasFocus = false;
			return;
		}
		Game.NumberUpdateCallsSinceLastPostRender++;
		// When the wall-clock second changes, every slot shifts one place older and slot 0
		// restarts counting the new second.
		if (Game.lastUpdateSecond != DateTime.Now.Second)
		{
			Game.lastUpdateSecond = DateTime.Now.Second;
			for (int i = Game.FramesPerSecond.Length - 1; i > 0; i--)
			{
				Game.FramesPerSecond[i] = Game.FramesPerSecond[i - 1];
			}
			Game.FramesPerSecond[0] = 0;
		}
		Game.FramesPerSecond[0]++;
		float framesPerSecondTotal = 0f;
		float sampleCount = 0f;
		int framesInSlot = 0;
		// The average leaves out slot 0, the partial current second, and any empty slots, so
		// counts of 12, 60, 58 and 0 average (60 + 58) / 2 = 59.
		for (int j = 1; j < Game.FramesPerSecond.Length; j++)
		{
			framesInSlot = Game.FramesPerSecond[j];
			if (framesInSlot != 0)
			{
				framesPerSecondTotal += (float)framesInSlot;
				sampleCount += 1f;
			}
		}
		if (sampleCount > 0f)
		{
			Game.AverageFramesPerSecond = framesPerSecondTotal / sampleCount;
		}
		DelayedRenderer.RenderAll(false);
	}

	private void OnApplicationPause()
	{
	}

	/// <summary>
	/// It reads no focus argument, so every call marks focus present, restarts the OnGUI count that
	/// delays input checks, and clears input.
	/// </summary>
	private void OnApplicationFocus()
	{
		Game.ApplicationHasFocus = true;
		Game.OnGUICallsSinceApplicationLastGotFocus = 0;
		Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
	}

	/// <summary>
	/// Only in the editor does it stop AI and map-untangling work and clear the game, ignoring any
	/// failure while clearing; in a built player it does nothing.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			if (AILoop.Instance != null)
			{
				AILoop.Instance.PerformEditorOnApplicationQuitDuties();
			}
			MapUntangling.StopUntanglingMap();
			try
			{
				if (Game.Instance != null)
				{
					Game.Instance.ClearEntireGame(true, true);
				}
			}
			catch
			{
			}
		}
	}
}
