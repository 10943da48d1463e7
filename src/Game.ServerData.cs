/*
 * Routes network messages that reach the server and decodes raw messages that reach a client.
 * ServerReceivingData switches on the message type. Planet requests are checked against current
 * ownership before notices go out. Turn-start messages carry a compressed batch of game commands,
 * whose first data slot is filled with server-allocated numbers before each command is queued in
 * ServerCommands. Lobby messages are either answered or relayed to every player, and any exception
 * is written to an error file instead of being thrown. ClientReceivingEncodedData splits a
 * "type|payload" string and hands both parts to ClientReceivingData.
 */
using System;
using System.Text;

public partial class Game
{
    public void ServerReceivingData(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, string Message)
	{
		try
		{
            // Any message from a player number in range marks that player as connected before the
            // type is even looked at; out-of-range numbers such as -1 skip this.
            if ((FromPlayerNumber >= 0) && (FromPlayerNumber < players.Length)) players[FromPlayerNumber].IsConnected = true;

			switch (Type)
			{
				case NetworkMessageType.S_PlanetControlChangeRequest:
				{
					// The message is "planetIndex|newController". The change is broadcast only if
					// the sender already controls the planet or nobody does, which is when
					// ControllingPlayer is below zero.
					string[] Parts = Message.Split('|');
					Planet p = planets[Convert.ToInt32(Parts[0])];
					if ((p.ControllingPlayer == FromPlayerNumber) || (p.ControllingPlayer < 0)) 
						SendPlanetControlChangeNotice(Convert.ToInt32(Parts[0]), Convert.ToInt32(Parts[1]));
				}
				break;

				case NetworkMessageType.S_PlanetBonusShipChangeRequest:
				{
					string[] Parts = Message.Split('|');
					Planet p = planets[Convert.ToInt32(Parts[0])];
					// This uses the same ownership rule as control requests; Parts[1] is cast
					// straight to ShipType.
					if ((p.ControllingPlayer == FromPlayerNumber) || (p.ControllingPlayer < 0)) 
						SendPlanetBonusShipChangeNotice(Convert.ToInt32(Parts[0]), (ShipType)Convert.ToInt32(Parts[1]));
				}
				break;

				case NetworkMessageType.S_TurnStarting:
				{
					// The parts are: [0] score string, [1] turn number, [2] compressed commands or
					// empty, [3] trial flag text read by Convert.ToBoolean.
					string[] Parts = Message.Split('|');

					if (Parts[2] != "")
					{
						// After decompression each line holds one command's state string.
						string s = Compressor.DecompressStringGZip(Parts[2], true);
						string[] Commands = s.Split('\n');

						foreach (string CommandData in Commands)
						{
                            GameCommand Command = GameCommand.CreateFromStateString(CommandData);

                            if ((Command.Data != null) && (Command.Data != null))
                            {
                                switch (Command.Type)
                                {
                                    case GameCommandType.GiveUnits:
                                        #region
                                        // Data[0] holds a unit count. Values at or above -1 get
                                        // one number; lower values give the count as a negative.
                                        // For example, -3 runs the loop for i = 0, -1 and -2, so
                                        // Data[0] becomes three numbers joined as "a,b,c".
                                        int NegatedUnitCount = Command.GetInt(0);

                                        if (NegatedUnitCount >= -1)
                                        {
                                            Command.Data[0] = GetNextFGObjectNumber().ToString();
                                        }
                                        else
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            bool IsFirst = true;

                                            for (int i = 0; i > NegatedUnitCount; --i)
                                            {
                                                if (IsFirst)
                                                    IsFirst = false;
                                                else
                                                    sb.Append(",");

                                                sb.Append(GetNextFGObjectNumber());
                                            }

                                            Command.Data[0] = sb.ToString();
                                        }
                                        #endregion
                                        break;
                                    case GameCommandType.PlaceNewShip:
                                    case GameCommandType.AIBuyShip:
                                    case GameCommandType.ReclaimUnits:
                                    case GameCommandType.AllocateFgObjectNumber:
                                    case GameCommandType.MetamorphoseUnit:
                                    case GameCommandType.ReplicateUnit:
                                    case GameCommandType.AutoCreateUnitInside:
                                    case GameCommandType.AutoCreateDroneForHybridHive:
                                    case GameCommandType.RebuildShip:
                                    case GameCommandType.AIReplaceModule:
                                    case GameCommandType.AICreateBarracks:
                                        // Each of these types gets exactly one new number in
                                        // Data[0], overwriting whatever the sender put there.
                                        Command.Data[0] = GetNextFGObjectNumber().ToString();
                                        break;
                                    case GameCommandType.AutoCreateUnitOutside:
                                    case GameCommandType.SpawnEventAttack:
                                    case GameCommandType.PlaceConstructionTemplate:
                                        {
                                            // This uses the same negative-count encoding as
                                            // GiveUnits but counts upward. For example, Count -2
                                            // runs twice (-2, then -1) and stops at 0, giving
                                            // "a,b".
                                            int Count = Command.GetInt(0);

                                            if (Count >= -1)
                                            {
                                                Command.Data[0] = GetNextFGObjectNumber().ToString();
                                            }
                                            else
                                            {
                                                StringBuilder sbReturn = new StringBuilder();
                                                bool WasLastFG = true;

                                                while (Count < 0)
                                                {
                                                    if (WasLastFG)
                                                        WasLastFG = false;
                                                    else
                                                        sbReturn.Append(",");

                                                    sbReturn.Append(GetNextFGObjectNumber());
                                                    ++Count;
                                                }

                                                Command.Data[0] = sbReturn.ToString();
                                            }
                                        }
                                        break;
                                }

                                // Numbers are handed out in the order commands arrive, so the
                                // queued commands carry a sequence that depends on message order.
                                ServerCommands.Add(Command);
                            }
						}
					}

					Player p = players[FromPlayerNumber];
					p.LastScoreString = Parts[0];
					int ThisTurn = Convert.ToInt32(Parts[1]);
					// LastStartedTurn only moves forward: an older turn number leaves it
					// unchanged, but the flag is still set.
					if (ThisTurn > p.LastStartedTurn) p.LastStartedTurn = ThisTurn;
					p.IsLastStartedTurnSet = true;
                    p.IsTrialPlayer = Convert.ToBoolean(Parts[3]);
				}
				break;

                case NetworkMessageType.S_PingServer:
                    {
                        NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_PingResponse, "", FromPlayerNumber);
                    }
				break;

				case NetworkMessageType.S_ReportPause:
				{
					NetworkServerWrapper.Instance.SendGlobalMessage(
						true, NetworkMessageType.C_ReportPause, Message);
				}
				break;

				case NetworkMessageType.S_RequestSpeedChange:
					{
						// Requests add up in the offset. For example, two requests of +1 before it
						// is used give +2.
						ServerNextGameSpeedOffset += Convert.ToInt32(Message);
					}
					break;

				case NetworkMessageType.S_RequestFullSync:
				{
					// While ConsecutiveTurnCount is positive, the sync goes to every player (-1);
					// otherwise it goes only to the requester. Latency is reset in both cases.
					if (ConsecutiveTurnCount > 0) DoFullSync(false, false, -1, true);
					else DoFullSync(false, false, FromPlayerNumber, true);

					ResetLatency();
				}
				break;
				
				case NetworkMessageType.S_LobbyPlayerConnecting:
				{
					// The reply carries GameVersion and, unless the lobby is being drawn, the
					// enabled expansions. The sender is then numbered from Parts[0] and the flag
					// in Parts[1], with Parts[2] defaulting to empty when absent.
					NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, 
						NetworkMessageType.C_LobbyVersionCheck, GameVersion + "|" 
							+ (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ? "" : CurrentOptions.GetStringFromEnabledExpansions(Options.EnabledExpansions)), 
						ConnectionIndex);

					string[] Parts = Message.Split('|');
					AssignNumberToPlayer(ConnectionIndex, Parts[0], Convert.ToBoolean(Parts[1]), (Parts.Length > 2) ? Parts[2] : "");
				}
				break;

				case NetworkMessageType.S_LobbyPlayerInit:
				{
					string[] Parts = Message.Split('|');

					// receiving data from the player just connecting...
					players[FromPlayerNumber].Color = ColorMath.DeserializeFromInt(Convert.ToInt32(Parts[0]));
					players[FromPlayerNumber].Name = Parts[1];
                    players[FromPlayerNumber].IsTrialPlayer = Convert.ToBoolean(Parts[2]);

					string EnabledExpansions = Parts[3];

					Player p = players[FromPlayerNumber];
					// All flags are cleared first so that nothing from an earlier init persists.
					// Parts[3] such as "0-2" then sets indexes 0 and 2, and an empty string leaves
					// every flag false.
					for (int expansionIndex = 0; expansionIndex < p.AvailableExpansions.Length; expansionIndex = expansionIndex + 1) p.AvailableExpansions[expansionIndex] = false;

					if (EnabledExpansions.Length > 0)
					{
						string[] Nums = EnabledExpansions.Split('-');
						foreach (string num in Nums) p.AvailableExpansions[Convert.ToInt32(num)] = true;
					}

					// The new player's data goes to everyone (-1). Each other player's data then
					// goes to the new player alone, followed by the current map settings.
					SendPlayerUpdate(FromPlayerNumber, -1, true);

					for (int i = 0; i < players.Length; ++i)
					{
						if (i == FromPlayerNumber) continue;
						SendPlayerUpdate(i, FromPlayerNumber, true);
					}

					// update the map on the new player...
					SendLobbyMapUpdate(LobbyOptions.Instance.NumberOfPlanetsSelect.GetSelectedItem(),
							Convert.ToInt32(LobbyOptions.Instance.MapSeedTextbox.GetText()),
                            LobbyOptions.Instance.MapStyleSelect.GetSelectedItem().Style, 
                            LobbyOptions.Instance.CampaignTypeSelect.GetSelectedItem().Type, 
							FromPlayerNumber, true);
				}
				break;

				case NetworkMessageType.S_LobbyPlayerUpdate:
					NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlayerUpdate, Message);
					break;
				case NetworkMessageType.S_LobbyReadinessUpdate:
					NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyReadinessUpdate, Message);
					break;
				case NetworkMessageType.S_LobbyChatMessage:
					SendLobbyChat(Message, true);
					break;
				case NetworkMessageType.S_ChatMessage:
					SendIngameChat(Message, true);
					break;

				case NetworkMessageType.S_LobbyQueryAllPlanetControl:
                    foreach (Planet p in planets)
                    {
                        // Unowned planets send no control notice, but every planet sends its bonus
                        // ship type.
                        if (p.ControllingPlayer >= 0) SendPlanetControlChangeNotice(p.PlanetNumber, p.ControllingPlayer);
                        SendPlanetBonusShipChangeNotice(p.PlanetNumber, p.StartingBonusShipType);
                    }
					break;

				case NetworkMessageType.S_LobbyQueryAllData:
				{
					// The loop includes the requester's own player, so the requester gets the full
					// player list.
					for (int i = 0; i < players.Length; ++i)
					{
						SendPlayerUpdate(i, FromPlayerNumber, true);
					}

					// update the map on the new player...
					SendLobbyMapUpdate(LobbyOptions.Instance.NumberOfPlanetsSelect.GetSelectedItem(),
							Convert.ToInt32(LobbyOptions.Instance.MapSeedTextbox.GetText()),
                            LobbyOptions.Instance.MapStyleSelect.GetSelectedItem().Style, 
                            LobbyOptions.Instance.CampaignTypeSelect.GetSelectedItem().Type, 
							FromPlayerNumber, true);

					SendLobbyGameOptionsUpdate(FromPlayerNumber);
					break;
				}

				case NetworkMessageType.S_RequestNetworkChange:
				{
					NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_SetNetworkChange, Message);
					break;
				}

				case NetworkMessageType.S_LoadProgress:
				{
					foreach (Player p in players)
					{
						// Progress is forwarded only to connected players who are not being waited
						// on.
						if ((p.IsBeingWaitedOn) || (p.IsConnected == false)) continue;
						NetworkServerWrapper.Instance.SendPerPlayerMessage(true, NetworkMessageType.C_LoadProgress, Message, p.Number);
					}
					break;
				}

                default:
					// Unknown types are logged with their payload and otherwise ignored.
					Configuration.WriteToErrorFile("ServerReceivingData.txt", "Unknown server message type", Type + "|" + Message);
                    break;
			}
		}
		catch (Exception e)
        {
            // Malformed payloads, such as missing parts or non-numeric text, end here. Changes
            // made before the exception are kept.
            Configuration.WriteToErrorFile("ServerReceivingData.txt", "Server Receiving Data Error", e.ToString());
        }
	}

	public string GetDiscoveryStatus(string RemotePlayerName)
	{
		// While the lobby is drawn the status is always "Lobby". Otherwise, a player with exactly
		// this name who is waited on or disconnected gives "WaitingForYou".
		if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame) return Language.Current.GetValue("Lobby");

		foreach (Player p in players)
		{
			if ((p.Name == RemotePlayerName) && (p.IsBeingWaitedOn || (p.IsConnected == false)))
			{
				return Language.Current.GetValue("WaitingForYou");
			}
		}

		return Language.Current.GetValue("InProgress");
	}

	public void ClientReceivingEncodedData(string EncodedMessage)
	{
		// Only the first "|" splits the string, so the payload may contain more pipes. For
		// example, "12|a|b" gives type 12 and message "a|b".
		if ((EncodedMessage == "") || (EncodedMessage.IndexOf("|") < 0)) return;

		string s = EncodedMessage.Substring(0, EncodedMessage.IndexOf("|"));
		string Message = EncodedMessage.Substring(EncodedMessage.IndexOf("|") + 1);

		NetworkMessageType t = NetworkMessageType.None;

		// Any non-digit character, including a minus sign, drops the message, as does any value
		// above 255.
		for (int c = 0; c < s.Length; ++c) if (Char.IsDigit(s[c]) == false) return;

		int ToInt = Convert.ToInt32(s);

		if (ToInt > 255) return;

		t = (NetworkMessageType)ToInt;
		ClientReceivingData(t, Message);
	}
}
