using System;
using System.Net;
using Lidgren.Network;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class LanTests
    {
        private readonly GameFixture game;

        public LanTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Another machine joins the hosted lobby over loopback: the host asks who it is, seats it
        /// in the first open slot and tells it its number.
        /// </summary>
        [Fact]
        public void JoiningPlayerIsAskedItsNameAndSeatedInTheLobby()
        {
            game.HostLobby();
            using (NetClient peer = new NetClient(new NetConfiguration("aiwar")))
            {
                peer.Connect(new IPEndPoint(IPAddress.Loopback, Game.Instance.GameSettings.NetworkPort));
                Assert.Equal("", Receive(peer, NetworkMessageType.C_LobbyPlayerNameCheck));

                NetBuffer reply = new NetBuffer();
                reply.Write((byte)NetworkMessageType.S_LobbyPlayerConnecting);
                reply.Write("Remote|False|");
                peer.SendMessage(reply, NetChannel.ReliableInOrder1);

                Assert.StartsWith("1|Remote|", Receive(peer, NetworkMessageType.C_LobbyPlayerNumberAssigned));
                Assert.Equal(PlayerType.Player, Game.Instance.players[1].Type);
            }
        }

        /// <summary>Runs host frames until the peer gets a message of this type; returns its text.</summary>
        private string Receive(NetClient peer, NetworkMessageType wanted)
        {
            NetBuffer buffer = peer.CreateBuffer();
            DateTime giveUp = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < giveUp)
            {
                game.Frames(1);
                NetMessageType type;
                while (peer.ReadMessage(buffer, out type))
                {
                    if (type != NetMessageType.Data)
                        continue;
                    NetworkMessageType received = (NetworkMessageType)buffer.ReadByte();
                    string text = buffer.ReadString();
                    if (received == wanted)
                        return text;
                }
                System.Threading.Thread.Sleep(5);
            }
            throw new TimeoutException("no " + wanted);
        }
    }
}
