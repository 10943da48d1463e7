/*
 * Handles lobby and session networking for the game: it places joining connections into player
 * slots, sends slot, readiness, map and option state as pipe-separated strings, and runs loading a
 * savegame and starting from the lobby as multi-stage processes. Most senders check
 * IsGameHostNonSim. The host sends C_ messages through the server wrapper to one player or to all,
 * and a client sends S_ messages to the host through the client wrapper. A multi-stage process
 * runs one step per call of ContinueMultiStageProcess. Each step runs only after the GUI has
 * called SetLastGUIMultiStageProcess to record the step it has shown.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Steamworks;
using ExcelLibrary.SpreadSheet;

public partial class Game
{
	/// <summary>
	/// Handles a new connection on the host. Because the joiner has no player number yet, every
	/// reply goes to its ConnectionIndex. If the game is past GameStart, the joiner either takes
	/// back a human slot with the same name or claims an unnamed human slot. In the lobby, a
	/// duplicate name is refused and otherwise the first Open slot is taken. In either mode, a
	/// joiner who finds no slot gets C_LobbyGameIsFull with a reason text.
	/// </summary>
	public void AssignNumberToPlayer( int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions )
	{
		if ( this.RunStatus != RunStatus.GameStart )
		{
			//check if the player is already in the game.  If so, just REconnect that player in.
			foreach ( Player p in this.players )
			{
				// The slot this process is logged in as is skipped, so a joiner with the host's
				// name can never take over the host's own slot.
				if ( p.Name == PlayerName && p.Type == PlayerType.Player && p.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) )
				{
					p.IsTrialPlayer = IsTrialPlayer; //IF THEY DISCONNECT FROM THE SERVER WITHOUT RECONNECTING, THIS IS MEMORY LEAK
					// The reply payload is "number|name", and the method returns at once, leaving
					// the slot's name and expansions as they were.
					NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_ReconnectPlayer, p.Number + "|" + PlayerName, ConnectionIndex );
					return;
				}
			}
			//else, if there's an open slot, take it.  This time if they become disconnected, we'll work hard to prevent a memory leak
			foreach ( Player p in this.players )
			{
				// A human slot whose name is empty or "???" counts as unclaimed in a running game.
				if ( (p.Name == "" || p.Name == "???") && p.Type == PlayerType.Player && p.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) )
				{
					p.Name = PlayerName;
					p.IsTrialPlayer = IsTrialPlayer;
					string[] parsedExpansions;
					int index;

					// All expansion flags are cleared first, so flags left by the slot's earlier
					// holder do not carry over, and an empty AvailableExpansions leaves them all
					// false.
					for ( index = 0; index < p.AvailableExpansions.Length; index++ )
						p.AvailableExpansions[index] = false;

					if ( AvailableExpansions.Length > 0 )
					{
						// The list holds dash-separated indices. For example, "0-2-5" sets flags
						// 0, 2 and 5, while an entry that is not a number or is outside the
						// array's length is skipped.
						parsedExpansions = AvailableExpansions.Split( new char[] {'-'} );
						foreach ( string s in parsedExpansions )
						{
							int expansionIndex;
							if ( int.TryParse( s, out expansionIndex ) && expansionIndex >= 0 && expansionIndex < p.AvailableExpansions.Length )
								p.AvailableExpansions[expansionIndex] = true;
						}
					}
						
					NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_ReconnectPlayer, p.Number + "|" + PlayerName, ConnectionIndex );
					// ToPlayer -1 broadcasts the changed slot, and DefinitelySend gets past
					// SendPlayerUpdate's filter, which would otherwise hold back a human slot.
					SendPlayerUpdate( p.Number, -1, true );
					return;
				}
			}
			//if all else failed, we're full
			NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("InProgress"), ConnectionIndex );
		}
		else
		{
			//If the player's name matches another player's, that's bad.
			foreach ( Player p in this.players )
			{
				// Every slot is compared regardless of type, so a name that matches an AI slot's
				// name is refused as well.
				if ( p.Name == PlayerName )
				{
					NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("DuplicateNameA"), ConnectionIndex );
					// Passing true sends the notice through lobby chat to all players, not just
					// the local list.
					AddLobbyMessage( Language.Current.GetValue("DuplicateNameB1") + ConnectionIndex + Language.Current.GetValue("DuplicateNameB2"), true );
					return;
				}
			}
			
			foreach ( Player p in this.players )
			{
				// Only the slot's type changes here. The name goes back to the connection in the
				// reply but is not stored on the slot.
				if ( p.Type == PlayerType.Open )
				{
					p.Type = PlayerType.Player;
					StringBuilder builder = new StringBuilder();
					this.Options.CreateStateString( builder );
					// The payload is "number|name|options", and the options state string takes
					// everything after the second pipe.
					NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_LobbyPlayerNumberAssigned, p.Number + "|" + PlayerName + "|" + builder.ToString(), ConnectionIndex );
					return;
				}
			}
			
			NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.C_LobbyGameIsFull, Language.Current.GetValue("NoSlotsA"), ConnectionIndex );
			AddLobbyMessage( Language.Current.GetValue("NoSlotsB1") + ConnectionIndex + Language.Current.GetValue("NoSlotsB2"), true );
		}
	}

	/// <summary>
	/// Serializes one slot and sends it. It sends when the host reports a non-human slot, when the
	/// slot is this process's own, or when DefinitelySend is set. So a client reports only its own
	/// slot, and the host sends human slots only when forced.
	/// </summary>
	public void SendPlayerUpdate( int PlayerNumber, int ToPlayer, bool DefinitelySend )
	{
		Player p = this.players[PlayerNumber];
		if ( (this.IsGameHostNonSim && p.Type != PlayerType.Player) || Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) == p.Number || DefinitelySend )
		{
			// The field order is number, type, color as int, name, AI difficulty, the AI type
			// list, handicap, trial flag, three hide flags, role and reserved flag. A reader of
			// C_/S_LobbyPlayerUpdate depends on this exact order.
			string toSend = PlayerNumber + "|"
				+ (int)p.Type + "|"
				+ ColorMath.SerializeToInt(p.Color) + "|"
				+ p.Name + "|"
				+ p.AIDifficulty.RawValue + "|";

			// AI types are joined by commas, so types 3 and 7 give "3,7". An empty list leaves an
			// empty field, and the string then holds "||" there.
			bool isFirst = true;
			foreach (AIType aiType in p.AITypeData.AITypes)
			{
				if (isFirst) { isFirst = false; } else { toSend += ","; }
				toSend += (int)aiType;
			}
				
			// Bool fields become "True" or "False" through string concatenation.
			toSend += "|" + p.HandicapInteger
				+ "|" + p.IsTrialPlayer
				+ "|" + p.HideAITypeOnGalaxyStats
				+ "|" + p.HideAIDifficultyOnGalaxyStats
				+ "|" + p.HideHandicapOnGalaxyStats
				+ "|" + (int)p.HumanPlayerRole
				+ "|" + p.SlotIsReservedInLobby;
			
			if ( this.IsGameHostNonSim )
			{
				// A ToPlayer of 0 or more targets one player, and a negative ToPlayer broadcasts.
				// The leading flag is the same one SendLobbyChat passes as SendToSelf.
				if ( ToPlayer >= 0 )
					NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_LobbyPlayerUpdate, toSend, ToPlayer );
				else
					NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_LobbyPlayerUpdate, toSend );
			}
			else
			{
				// On a client ToPlayer has no effect, because the update always goes to the host.
				NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyPlayerUpdate, toSend );
			}
		}
	}
	
	/// <summary>
	/// Uses the same send rule as SendPlayerUpdate. The payload is "number|True" or "number|False".
	/// </summary>
	public void SendReadinessUpdate( int PlayerNumber, int ToPlayer, bool DefinitelySend )
	{
		Player p = this.players[PlayerNumber];
		if ( (this.IsGameHostNonSim && p.Type != PlayerType.Player) || Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) == p.Number || DefinitelySend )
		{
			string toSend = PlayerNumber + "|" + p.IsReadyToStart;
			
			if ( this.IsGameHostNonSim )
			{
				if ( ToPlayer >= 0 )
					NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_LobbyReadinessUpdate, toSend, ToPlayer );
				else
					NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_LobbyReadinessUpdate, toSend );
			}
			else
			{
				NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyReadinessUpdate, toSend );
			}
		}
	}
	
	/// <summary>
	/// Sends through the server wrapper with no host check. The payload is
	/// "planets|seed|IsFirst|style|campaign", and the enums are sent as ints.
	/// </summary>
	public void SendLobbyMapUpdate( int NumberPlanets, int MapSeed, MapStyle MapStyle, CampaignType CampaignType, int ToPlayer, bool IsFirst )
	{
		if ( ToPlayer >= 0 )
			NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle + "|" + (int)CampaignType, ToPlayer );
		else
			NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_LobbyMapUpdate, NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle + "|" + (int)CampaignType );
	}
	
	/// <summary>
	/// Produces the same options state string that AssignNumberToPlayer adds to its slot-assignment
	/// reply.
	/// </summary>
	public void SendLobbyGameOptionsUpdate( int ToPlayer )
	{
		StringBuilder builder = new StringBuilder();
		this.Options.CreateStateString( builder );
		
		if ( ToPlayer >= 0 )
			NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_LobbyGameOptionsUpdate, builder.ToString(), ToPlayer );
		else
			NetworkServerWrapper.Instance.SendGlobalMessage( false, NetworkMessageType.C_LobbyGameOptionsUpdate, builder.ToString() );
	}
	
	/// <summary>
	/// Does nothing for an empty message, or when the lobby screen is not due to be drawn next
	/// frame. With SendToAllPlayers the message goes out as lobby chat to everyone, itself
	/// included. Otherwise it is only added to the local chat list.
	/// </summary>
	public void AddLobbyMessage( string Message, bool SendToAllPlayers )
	{
		if ( Message.Length == 0 )
			return;
	
		if ( LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame )
		{
			if ( SendToAllPlayers )
				Game.Instance.SendLobbyChat( Message, true );
			else
				LobbyPlayer.Instance.ChatMessages.Add( Message );
		}
	}
	
	/// <summary>
	/// Expects "id|text", where id is the sender's player number, as built by
	/// ComposeAndSendIngameChat. A message without a pipe is dropped, as is any message while a
	/// tutorial runs. The text shows only when the sender is on the local player's team and a
	/// renderer exists.
	/// </summary>
	public void AddIngameChatMessageRaw( string Message, bool SendToAllPlayers )
	{
		if ( Message == "" || Message.IndexOf("|") < 0 || this.CurrentTutorial != null )
			return;
			
		// A prefix that is not a number makes Convert.ToInt32 throw out of this method.
		int id = Convert.ToInt32( Message.Substring( 0, Message.IndexOf("|") ) );
		// For example, "3|Ann:    hi" gives id 3 and the text "Ann:    hi", with the local short
		// time in front.
		string messageToShow = DateTime.Now.ToShortTimeString() + " - " + Message.Substring( Message.IndexOf("|")+1 );
		
		if ( Player.AreSameTeam( Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs), id ) && this.renderer != null )
		{
			TextLine chat = new TextLine( "", messageToShow, FontType.ChatText, ColorMath.White );
			ZenmevelGUIManager.Instance.AddLocalMessage( chat );
		}
	}
	
	/// <summary>
	/// Acts only on the host. It sends the player's connection a forced disconnect, resets that
	/// slot, and then broadcasts the reset slot to everyone.
	/// </summary>
	public void KickPlayer( int PlayerNumber )
	{
		if ( this.IsGameHostNonSim )
		{
			NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_ForceDisconnect, "", PlayerNumber );
			Player p = this.players[PlayerNumber];
			p.Reset( true );
			SendPlayerUpdate( p.Number, -1, true );
		}
	}
	
	/// <summary>
	/// The host broadcasts the S_ message type directly, while a client sends it to the host.
	/// </summary>
	public void SendLobbyChat(string Message, bool SendToSelf)
	{
		if ( this.IsGameHostNonSim )
			NetworkServerWrapper.Instance.SendGlobalMessage( SendToSelf, NetworkMessageType.S_LobbyChatMessage, Message );
		else
			NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyChatMessage, Message );
	}
	
	/// <summary>
	/// Follows the same host or client routing as SendLobbyChat, using the in-game chat message
	/// type.
	/// </summary>
	public void SendIngameChat(string Message, bool SendToSelf)
	{
		if ( this.IsGameHostNonSim )
			NetworkServerWrapper.Instance.SendGlobalMessage( SendToSelf, NetworkMessageType.S_ChatMessage, Message );
		else
			NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ChatMessage, Message );
	}
	
	/// <summary>
	/// A line starting with "load_script:" reads ChatScripts/&lt;name&gt;.txt from the local
	/// application data folder and sends each line as if typed. Because this is recursive, a script
	/// line can load another script. A missing file or a read error does nothing. Any other text is
	/// sent as "number|name:    text", with a cheat or command label added when one applies.
	/// </summary>
	public void ComposeAndSendIngameChat( string InputText )
	{
		if ( InputText != null && InputText != "" )
		{
			string loadScriptPrefix = "load_script:";
			if ( InputText.StartsWith( loadScriptPrefix ) )
			{
				// "load_script:" with nothing after it is ignored.
				if ( InputText.Length > loadScriptPrefix.Length )
				{
					string scriptName = InputText.Substring( loadScriptPrefix.Length, InputText.Length - loadScriptPrefix.Length );

					string FilePath = Configuration.GetLocalApplicationDataFolder() + "ChatScripts/"+scriptName+".txt";
					
					if ( File.Exists( FilePath ) )
					{
						string[] lines;
						int index;
						
						try
						{
							lines = File.ReadAllLines( FilePath );
							
							// Empty lines in the script fall to the null or empty check at the top
							// and send nothing.
							for ( index = 0; index < lines.Length; index++ )
							{
								ComposeAndSendIngameChat( lines[index] );
							}
						}
						catch
						{ }
					}
				}
			}
			else
			{
				// The check's result is used here only to pick the label added to the sent line.
				CheatType type = Cheats.CheckCheat( InputText );

				this.SendIngameChat( Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) + "|" + Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs).Name + ":    " + InputText
				+ ( type == CheatType.Cheat ? Language.Current.GetValue("Cheat") : type == CheatType.Command ? Language.Current.GetValue("Command") : ""), true );
			}
		}
	}
	
	/// <summary>
	/// A client asks the host for a control change. On the host this returns, because the host
	/// sends the notice instead.
	/// </summary>
	public void SendPlanetControlRequest( int PlanetNumber, int ControllingPlayer )
	{
		if ( this.IsGameHostNonSim )
			return;
	
		NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_PlanetControlChangeRequest, PlanetNumber + "|" + ControllingPlayer );
	}
	
	/// <summary>
	/// Runs only on the host and tells all players about the new controller.
	/// </summary>
	public void SendPlanetControlChangeNotice( int PlanetNumber, int ControllingPlayer )
	{
		if ( !this.IsGameHostNonSim )
			return;
	
		NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_LobbyPlanetControlChange, PlanetNumber + "|" + ControllingPlayer );
	}
	
	/// <summary>
	/// The client-side request for a bonus ship change, sent as "planet|shipType".
	/// </summary>
	public void SendPlanetBonusShipChangeRequest( int PlanetNumber, ShipType NewShipType )
	{
		if ( this.IsGameHostNonSim )
			return;
	
		NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_PlanetBonusShipChangeRequest, PlanetNumber + "|" + (int)NewShipType );
	}
	
	/// <summary>
	/// Before broadcasting, checks that the planet index is in range and that the planet is not
	/// null.
	/// </summary>
	public void SendPlanetBonusShipChangeNotice( int PlanetNumber, ShipType NewShipType )
	{
		if ( !this.IsGameHostNonSim )
			return;
		if ( PlanetNumber < 0 || PlanetNumber >= Instance.planets.Count )
			return;
		Planet planet = Instance.planets[PlanetNumber];
		if ( planet == null )
			return;
	
		NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_LobbyPlanetBonusShipChange, PlanetNumber + "|" + (int)NewShipType );
	}
	
	/// <summary>
	/// A client asks the host for every planet's controller. It then sets each local planet's
	/// controller to -1, so no earlier value stays behind.
	/// </summary>
	public void QueryAllPlanetControl()
	{
		if ( this.IsGameHostNonSim )
			return;
	
		NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyQueryAllPlanetControl, "" );
		foreach ( Planet p in this.planets )
			p.SetControllingPlayer( -1 );
	}
	
	/// <summary>
	/// Does nothing on the host and sends an empty payload.
	/// </summary>
	public void QueryAllLobbyData()
	{
		if ( this.IsGameHostNonSim )
			return;
	
		NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_LobbyQueryAllData, "" );
	}
	
	/// <summary>
	/// A client asks the host for permission, and the host broadcasts the change straight away.
	/// </summary>
	public void RequestPlanetControl( int PlanetNumber, int Player )
	{
		if ( !Game.Instance.IsGameHostNonSim ) //if a client, ask the host for permission
			Game.Instance.SendPlanetControlRequest( PlanetNumber, Player );
		else //if a host, just tell all players what is happening
			Game.Instance.SendPlanetControlChangeNotice( PlanetNumber, Player );
	}
	
	public void RequestBonusShipChange( int PlanetNumber, ShipType NewBonusType )
	{
		if ( !Game.Instance.IsGameHostNonSim ) //if a client, ask the host for permission
			Game.Instance.SendPlanetBonusShipChangeRequest( PlanetNumber, NewBonusType );
		else //if a host, just tell all players what is happening
			Game.Instance.SendPlanetBonusShipChangeNotice( PlanetNumber, NewBonusType );
	}
	
	/// <summary>
	/// Only one process can run at a time. A second start plays a buzz and is ignored. Setting the
	/// GUI record to None and -1 blocks ContinueMultiStageProcess until the GUI records step 0.
	/// </summary>
	public void StartMultiStageProcess( MultiStageProcessType Process )
	{
		if ( this.CurrentMultiStageProcess != MultiStageProcessType.None )
		{
			Game.Instance.PlaySound( "Buzz", SoundType.Interface );
			return;
		}
		
	
		this.CurrentMultiStageProcess = Process;
		this.CurrentMultiStageProcessStep = 0;
		this.LastGUIMultiStageProcess = MultiStageProcessType.None;
		this.LastGUIMultiStageProcessStep = -1;
	}

	
	/// <summary>
	/// Setting the step to -1 along with None means the step check in ContinueMultiStageProcess
	/// cannot match until a new process starts.
	/// </summary>
	public void StopMultiStageProcess()
	{
		this.CurrentMultiStageProcess = MultiStageProcessType.None;
		this.CurrentMultiStageProcessStep = -1;
	}

	/// <summary>
	/// Runs one step, and only after the GUI has recorded the current process and step. A step that
	/// returns false ends the process. Otherwise the step goes up by one, so a step that takes one
	/// off beforehand runs again on the next call.
	/// </summary>
	public void ContinueMultiStageProcess()
	{
		if ( this.LastGUIMultiStageProcess != this.CurrentMultiStageProcess || this.LastGUIMultiStageProcessStep != this.CurrentMultiStageProcessStep )
			return;

		switch ( this.CurrentMultiStageProcess )
		{
			case MultiStageProcessType.GameInit:
				if ( !this.ContinueInitializeGame() )
					StopMultiStageProcess();
				break;
			case MultiStageProcessType.LoadSavegame:
				if ( !this.ContinueLoadingGame() )
				{
					StopMultiStageProcess();
				}
				break;
			case MultiStageProcessType.StartGameFromLobby:
				if ( !this.ContinueStartingGameFromLobby() )
				{
					StopMultiStageProcess();
				}
				break;
			default:
				// A process type with no handler throws an exception.
				throw new System.Exception( this.CurrentMultiStageProcess+" not defined!" );
		}

		if ( this.CurrentMultiStageProcess != MultiStageProcessType.None )
			this.CurrentMultiStageProcessStep++;

		// A generation-0 collection follows every step.
		GC.Collect(0);
	}
	
	public void SetLastGUIMultiStageProcess()
	{
		this.LastGUIMultiStageProcess = this.CurrentMultiStageProcess;
		this.LastGUIMultiStageProcessStep = this.CurrentMultiStageProcessStep;
	}
	
	/// <summary>
	/// Hides windows, starts the LoadSavegame process, and resets the values ContinueLoadingGame
	/// reads: file name, version, parse index and sync flag.
	/// </summary>
	public void DoLoadGame( string Filename )
	{
		this.HideAllWindows();
		GC.Collect();
		
		StartMultiStageProcess( MultiStageProcessType.LoadSavegame );
		this.LoadingGameFilename = Filename;
		
		this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame1");
		this.MustFullSyncAfterLoad = false;
		this.LoadingGameMessages = null;
		this.LoadingVersionInternal = 0;
		this.MessageParsingIndex = 0;
	}
	
	//MultiStageProcessType.LoadSavegame
	private bool ContinueLoadingGame()
	{
		// Runs load step CurrentMultiStageProcessStep and returns true to go on or false to stop.
		// Both finishing at step 17 and every failure return false. Any exception unfreezes the
		// loop, clears the host flag, logs, and shows a load-failed popup.
		if ( this.CurrentMultiStageProcess != MultiStageProcessType.LoadSavegame )
			return false;
		
		try
		{
			string[] parsedMessages;
			string xmlString;
			string compressedString;
			
			switch ( this.CurrentMultiStageProcessStep )
			{
				case 0:
					// The game loop stays frozen while loading. The host flag is cleared until
					// step 16 sets it again.
					this.FreezeGameLoop = true;
					Instance.IsGameHostNonSim = false;
					Instance.SetLoggedInLocalPlayerNumberAs( 0 ); //our processor is the human player again, since that player's AI is no longer
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame2a");
					break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					// Steps 1 to 10 reset one slot each, so step 1 resets players[0] and step 10
					// resets players[9].
					this.players[this.CurrentMultiStageProcessStep-1].Reset( true );
					break;
				case 11:
					GC.Collect();
					this.LoadingGameMessages = File.ReadAllLines( this.LoadingGameFilename );
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame2b");
					break;
				case 12:
					if ( this.LoadingGameMessages.Length > 1 && this.LoadingGameMessages[0].StartsWith("COMP") )
					{
						compressedString = this.LoadingGameMessages[1];
						try
						{
							xmlString = Compressor.DecompressStringGZip( compressedString, false );
							compressedString = null;
							this.LoadingGameMessages = null;
							GC.Collect();
							this.LoadingGameMessages = xmlString.Split( '\n' );
						}
						catch
						{
							Debug.Log( "Decompression of savegame failed.  Will now try to read as decompressed." );
							GC.Collect();
						}
					}
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3");
					break;
				case 13:
					parsedMessages = this.LoadingGameMessages[0].Split( '|' );
					int intVersion = 0;
					try
					{
						intVersion = Convert.ToInt32( parsedMessages[0] );
					}
					catch
					{
					}
					if ( intVersion > GameVersion )
					{
						this.ShowModelessPopup( Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + "\n" + Language.Current.GetValue("LoadFailed2") + intVersion + Language.Current.GetValue("LoadFailed3") + GameVersion + Language.Current.GetValue("LoadFailed4") + intVersion + Language.Current.GetValue("LoadFailed5"));
						this.FreezeGameLoop = false;
						return false;
					}
					
					if ( intVersion > 0 )
						this.LoadingVersionInternal = intVersion;
					else if ( parsedMessages.Length > 1 )
						this.LoadingVersionInternal = Convert.ToInt32( parsedMessages[1] );
					
					break;
				case 14:
					// Feeds at most 4500 lines per call to ClientReceivingEncodedData. When it
					// hits the cap, it takes one off the step, so the next call runs step 14 again
					// and resumes at MessageParsingIndex. For example, 10000 lines take calls of
					// 4500, 4500 and 1000.
					int numThisFrame = 0;
					while ( this.MessageParsingIndex < this.LoadingGameMessages.Length )
					{
						this.ClientReceivingEncodedData( this.LoadingGameMessages[this.MessageParsingIndex] );
						this.MessageParsingIndex++;
						numThisFrame++;
						if ( numThisFrame >= 4500 ) //Was 1,500 which was plenty on 64bit OS but not on 32bit
						{
							this.CurrentMultiStageProcessStep--;
							this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3a") + " " + this.MessageParsingIndex + " / " + this.LoadingGameMessages.Length;
							numThisFrame = 0;
							break;
						}
					}
					break;
				case 15:
					//Release some memory first
					this.LoadingGameMessages = null;				
					// Each enabled expansion must be Available or TrialOnly. The full name of any
					// other is added to the message, one per line.
					string errorMessage = "";
					if ( Options.EnabledExpansions != null )
					{
						for ( Expansion ex = Expansion.None; ex < Expansion.Length; ex++ )
						{
							if ( !Options.EnabledExpansions[(int)ex] )
								continue;
							
							switch ( GetExpansionStatus( ex ) )
							{
								case ExpansionsStatus.TrialOnly:
								case ExpansionsStatus.Available:
									//we're fine
									break;
								default:
									if ( errorMessage != "" )
										errorMessage += "\n";
									errorMessage += Language.Current.GetValue("Expansion"+(int)ex+"NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
									break;
							}
						}
					}
					// If an expansion is missing or the save loaded no planets, networking and AI
					// stop and the game is cleared back to GameStart. The popup appears only for
					// the expansion case.
					if ( errorMessage != "" || planets.Count == 0)
					{
						NetworkServerWrapper.Instance.ShutDown( false );
						NetworkClientWrapper.Instance.ShutDown( false );
						AILoop.Instance.IsAIRunning = false;
						this.ClearEntireGame( true, true );
						this.SetRunStatus( RunStatus.GameStart, false );
						this.HideAllWindows();
						if ( errorMessage != "" )
						{
							Instance.ShowModelessPopup( Language.Current.GetValue("ExpansionStartTitle"), errorMessage );
						}
						return false;
					}
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame4");
					GC.Collect();
					break;
				case 16:
					// The map generator is seeded from MapRandomSeed and advanced by 100 draws
					// before the population checks. All non-AI checks and the first AI pass, which
					// passes 1, finish before any second AI pass, which passes 2.
					Instance.IsGameHostNonSim = true;
					MersenneTwister mapRandom = new MersenneTwister( this.MapRandomSeed );
					for ( int i = 0; i < 100; i++ )
						mapRandom.Next();

					int humanPlayers = 0;
					int originalNumberOfObjects = Instance.globalFgObjectsInternal.Count;
					AIStartup.CleanupErroneousShipPopulationsFromPreviousVersions();
					foreach ( Player p in Instance.players )
					{
						if ( p.Type == PlayerType.Player )
							humanPlayers++;
						if ( p.Type != PlayerType.AI )
						{
							AIStartup.CheckPlayerPopulation( p, this.LoadingVersionInternal );
						}
						else
						{
							AIStartup.CheckCapturablePopulation( p, mapRandom, 1, this.LoadingVersionInternal );
						}
					}
					foreach ( Player p in Instance.players )
					{
						if ( p.Type == PlayerType.AI )
						{
							AIStartup.CheckCapturablePopulation( p, mapRandom, 2, this.LoadingVersionInternal );
						}
					}
					// A full sync is needed only when there is more than one human player and the
					// checks changed the number of global objects.
					if ( humanPlayers > 1 && originalNumberOfObjects != Instance.globalFgObjectsInternal.Count )
						this.MustFullSyncAfterLoad = true;
					
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame10");
					break;
				case 17:
					// No server starts during a tutorial. Each remote human slot is registered
					// with the server by number and name, and connection index -1 is passed.
					if ( this.CurrentTutorial == null )
						NetworkServerWrapper.Instance.StartServer();
					
					foreach ( Player p in this.players )
					{
						if ( p.Type == PlayerType.Player && p.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) )
						{
							NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, NetworkMessageType.S_RememberPlayerConnection, p.Number + "|" + p.Name, -1 );
						}
					}
					LobbyPlayer.Instance.BeginGameAfterFullSync();
					if ( this.MustFullSyncAfterLoad )
						this.DoFullSync( false, false, -1, true );
					this.MustFullSyncAfterLoad = false;
					// Returning false here ends the process after a load that succeeded.
					return false;
			}

		}
		catch ( Exception e )
		{
			this.FreezeGameLoop = false;
			Instance.IsGameHostNonSim = false;
			Debug.Log( e.Message + "\n-----------------\n" + e.StackTrace );
			this.ShowModelessPopup( Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1")+"\n" + e );
			return false;
		}
	
		return true;
	}
	
	/// <summary>
	/// Starts the game from the lobby only if every check passes, and each failed check broadcasts
	/// a lobby message. There must be a map with at least two planets that are neither obstacles
	/// nor offroad nor controlled. Colors must be unique among human, AI and reserved slots, and
	/// every human player needs a role.
	/// </summary>
	public void StartGameFromLobby()
	{
		if ( Instance.planets.Count == 0 )
		{
			this.AddLobbyMessage( Language.Current.GetValue("NoMap1"), true );
		}
		else
		{
			int numValidPlanets = 0;
			foreach ( Planet p in Instance.planets )
			{
				// For example, 5 planets with 2 obstacles and 2 controlled leave 1 valid planet,
				// so the start is refused.
				if ( p.IsObstacle || p.IsOffroad || p.ControllingPlayer >= 0 )
					continue;
				numValidPlanets++;
			}
			if ( numValidPlanets < 2 )
			{
				this.AddLobbyMessage( Language.Current.GetValue("NoPlanetsForAI"), true );
			}
			else
			{
				Dictionary<Color,bool> colorsInUse = new Dictionary<Color,bool>();
				int numHumanPlayers = 0;
				bool humanPlayersNotReady = false;
				bool noHumansHaveANormalRole = true;
				foreach ( Player p in Instance.players )
				{
					// Open slots that are not reserved take no part in the color check.
					if ( p.Type == PlayerType.Player || p.Type == PlayerType.AI || p.SlotIsReservedInLobby )
					{
						if ( colorsInUse.ContainsKey(p.Color) )
						{
							this.AddLobbyMessage( Language.Current.GetValue("ColorConflictM"), true );
							return;
						}
						colorsInUse[p.Color] = true;
					}
					if ( p.Type == PlayerType.Player )
					{
						numHumanPlayers++;
						if ( !p.IsReadyToStart )
							humanPlayersNotReady = true;
						if ( p.GetMaySelectHomeworlds() )
							noHumansHaveANormalRole = false;
						if ( p.HumanPlayerRole == HumanPlayerRole.None )
						{
							this.AddLobbyMessage( Language.Current.GetValue("AllHumanPlayersMustHaveARole"), true );
							return;
						}
					}
					else if ( !p.SlotIsReservedInLobby )
						p.HumanPlayerRole = HumanPlayerRole.None;
				}
				// This also fails with no human players, because the flag stays true.
				if ( noHumansHaveANormalRole )
				{
					this.AddLobbyMessage( Language.Current.GetValue("OneHumanPlayersMustHaveNormalRole"), true );
				}
				else if ( numHumanPlayers > 1 && humanPlayersNotReady )
				{
					//someone's not ready! Send the correction!
					this.AddLobbyMessage( Language.Current.GetValue("NotReadyM"), true );
				}
				else
				{
					HideAllWindows();
					MapUntangling.StopUntanglingMap();
					// A new generator is built from MapRandomSeed and kept in
					// StartGameFromLobby_mapRandom for the start process that follows.
					StartGameFromLobby_mapRandom = new MersenneTwister( Instance.MapRandomSeed );
					this.StartMultiStageProcess( MultiStageProcessType.StartGameFromLobby );
					this.CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_1");
				}
			}
		}
	}
}
