using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class UpdateCheckTests
    {
        private readonly GameFixture game;

        public UpdateCheckTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The update check as the main menu runs it, its request answered by a proxy on this
        /// machine: versions above GameVersion are listed, older ones and betas older than the
        /// newest official release are not, and a malformed entry is skipped.
        /// </summary>
        [Fact]
        public void UpdateCheckListsOnlyNewerVersions()
        {
            // With GameVersion 100, official 102 is listed and 99 is not. Beta 101 is older than
            // official 102 and dropped, beta 103 is kept, and "bad" is skipped.
            string list = "<updates><update>" + (Game.GameVersion + 2) + "|new</update><update>" + (Game.GameVersion - 1) + "|old</update>" +
                "<update>B" + (Game.GameVersion + 1) + "|old beta</update><update>B" + (Game.GameVersion + 3) + "|new beta</update><update>bad</update></updates>";
            // Port 0 lets the system pick a free port, read back below.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // Background, so the blocked accept loop cannot keep the test process alive.
            Thread answering = new Thread(() => Answer(proxy, list)) { IsBackground = true };
            answering.Start();
            IWebProxy previous = WebRequest.DefaultWebProxy;
            // Whatever host the game requests, the default proxy sends it to this listener.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port);
            try
            {
                // A check still running from the start ignores the call; it is repeated until one runs.
                for (int frame = 0; Game.Instance.OfficialUpdates.Count == 0; frame++)
                {
                    Assert.True(frame < 600, "the update check found nothing");
                    Game.Instance.CheckForUpdates(MainCameraLogic.Instance);
                    game.Frame();
                    Thread.Sleep(10);
                }
                Assert.Equal(new[] { Game.GameVersion + 2 }, Game.Instance.OfficialUpdates.ConvertAll(v => v.VersionNumber));
                Assert.Equal(new[] { Game.GameVersion + 3 }, Game.Instance.BetaUpdates.ConvertAll(v => v.VersionNumber));
            }
            finally
            {
                // The proxy is restored and the lists cleared so later tests in the shared game
                // see no updates.
                WebRequest.DefaultWebProxy = previous;
                proxy.Stop();
                Game.Instance.OfficialUpdates.Clear();
                Game.Instance.BetaUpdates.Clear();
            }
        }

        private static void Answer(TcpListener proxy, string list)
        {
            try
            {
                // Stop() makes AcceptTcpClient throw SocketException, which ends this loop.
                while (true)
                    using (TcpClient client = proxy.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        // The request headers are read up to the blank line before the reply is
                        // written.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        byte[] body = Encoding.UTF8.GetBytes(list);
                        // Content-Length counts the UTF-8 body bytes, and the connection closes
                        // after each reply.
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
            }
            catch (SocketException)
            {
                // Stopped.
            }
        }
    }
}
