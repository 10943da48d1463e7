/*
 * Exercises the game's update check end to end against a local https proxy. The test makes a
 * self-signed certificate, starts a loopback listener whose background thread answers tunnelled
 * requests with a fixed update list, points WebRequest's default proxy at it and accepts only that
 * certificate, then calls CheckForUpdates each frame until official updates appear. The list mixes
 * entries that should and should not be listed. The proxy, the validation callback and both update
 * lists are restored or cleared in the finally block.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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
        /// The update check as the main menu runs it, its request answered over https by a proxy on
        /// this machine: versions above GameVersion are listed, older ones and betas older than the
        /// newest official release are not, and a malformed entry or one whose package is at a plain
        /// http location is skipped.
        /// </summary>
        [Fact]
        public void UpdateCheckListsOnlyNewerVersions()
        {
            // Only GameVersion + 2 should be official and only B + 3 beta: the + 1 beta is older
            // than the newest official, - 1 is older than the game, bad has no version and + 4 is
            // at http.
            string list = "<updates><update>" + (Game.GameVersion + 2) + "|https://updates.example/new.zip</update><update>" + (Game.GameVersion - 1) + "|https://updates.example/old.zip</update>" +
                "<update>B" + (Game.GameVersion + 1) + "|https://updates.example/old-beta.zip</update><update>B" + (Game.GameVersion + 3) + "|https://updates.example/new-beta.zip</update><update>bad</update>" +
                "<update>" + (Game.GameVersion + 4) + "|http://updates.example/plain.zip</update></updates>";
            X509Certificate2 certificate = SelfSigned();
            // Port 0 lets the system choose a free port, read back from LocalEndpoint when the
            // proxy is set.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // A background thread, so its blocked AcceptTcpClient cannot keep the test process
            // alive.
            Thread answering = new Thread(() => Answer(proxy, list, certificate)) { IsBackground = true };
            answering.Start();
            IWebProxy previous = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port);
            // This test's certificate, and no other, is trusted until the test ends.
            RemoteCertificateValidationCallback previousValidation = ServicePointManager.ServerCertificateValidationCallback;
            // Comparing certificate hashes passes only the certificate made here, whatever chain
            // errors are reported.
            ServicePointManager.ServerCertificateValidationCallback = (sender, presented, chain, errors) => presented.GetCertHashString() == certificate.GetCertHashString();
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
                WebRequest.DefaultWebProxy = previous;
                ServicePointManager.ServerCertificateValidationCallback = previousValidation;
                // Stopping the listener makes the blocked accept throw, which ends Answer's loop.
                proxy.Stop();
                // Cleared so later tests in the collection start with empty update lists.
                Game.Instance.OfficialUpdates.Clear();
                Game.Instance.BetaUpdates.Clear();
            }
        }

        /// <summary>Answers a CONNECT, the way https goes through a proxy, with the list over TLS; a plain http request gets no answer.</summary>
        private static void Answer(TcpListener proxy, string list, X509Certificate2 certificate)
        {
            try
            {
                // Connections are served one at a time on this thread; one whose first line is not
                // CONNECT is dropped by closing it.
                while (true)
                    using (TcpClient client = proxy.AcceptTcpClient())
                    using (NetworkStream tunnel = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(tunnel, Encoding.ASCII);
                        if (!reader.ReadLine().StartsWith("CONNECT "))
                            continue;
                        // Skips the rest of the CONNECT request's headers, up to the blank line.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        // After this reply the client starts TLS on the same socket, so the tunnel
                        // is wrapped in an SslStream acting as server.
                        byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                        tunnel.Write(established, 0, established.Length);
                        using (SslStream stream = new SslStream(tunnel))
                        {
                            stream.AuthenticateAsServer(certificate);
                            reader = new StreamReader(stream, Encoding.ASCII);
                            // Reads and discards the tunnelled request; the same list is sent
                            // whatever path was asked for.
                            while (!string.IsNullOrEmpty(reader.ReadLine()))
                            {
                            }
                            byte[] body = Encoding.UTF8.GetBytes(list);
                            // Content-Length and Connection: close tell the client where the body
                            // ends; disposing the streams then closes the connection.
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                    }
            }
            catch (SocketException)
            {
                // Stopped.
            }
        }

        /// <summary>
        /// A self-signed certificate for updates.example with its private key, written out in DER
        /// (Mono has no CertificateRequest).
        /// </summary>
        private static X509Certificate2 SelfSigned()
        {
            // Assembles the certificate body field by field with Der, signs it with this key, then
            // wraps body, algorithm and signature into the final certificate.
            RSA key = RSA.Create(2048);
            RSAParameters publicKey = key.ExportParameters(false);
            byte[] signatureAlgorithm = Der(0x30, Der(6, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 1, 1, 11 }), Der(5));
            byte[] name = Der(0x30, Der(0x31, Der(0x30, Der(6, new byte[] { 0x55, 4, 3 }), Der(12, Encoding.ASCII.GetBytes("updates.example")))));
            byte[] validity = Der(0x30, Der(23, Encoding.ASCII.GetBytes("000101000000Z")), Der(23, Encoding.ASCII.GetBytes("491231235959Z")));
            byte[] subjectPublicKey = Der(0x30, Der(0x30, Der(6, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 1, 1, 1 }), Der(5)),
                Der(3, new byte[] { 0 }, Der(0x30, Der(2, new byte[] { 0 }, publicKey.Modulus), Der(2, publicKey.Exponent))));
            // The same name serves as issuer and subject, which is what makes the certificate
            // self-signed.
            byte[] signed = Der(0x30, Der(2, new byte[] { 1 }), signatureAlgorithm, name, validity, name, subjectPublicKey);
            byte[] signature = key.SignData(signed, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // CopyWithPrivateKey attaches the key so AuthenticateAsServer can prove ownership of
            // the certificate.
            return new X509Certificate2(Der(0x30, signed, signatureAlgorithm, Der(3, new byte[] { 0 }, signature))).CopyWithPrivateKey(key);
        }

        /// <summary>
        /// Joins the parts into one element of tag byte, length and content. Lengths under 128 take
        /// one byte, under 256 take 0x81 and one byte, otherwise 0x82 and two bytes high first: 300
        /// content bytes give 0x82 0x01 0x2C.
        /// </summary>
        private static byte[] Der(int tag, params byte[][] parts)
        {
            byte[] content = parts.SelectMany(part => part).ToArray();
            byte[] length = content.Length < 128 ? new[] { (byte)content.Length } : content.Length < 256 ? new byte[] { 0x81, (byte)content.Length } : new byte[] { 0x82, (byte)(content.Length >> 8), (byte)content.Length };
            return new[] { (byte)tag }.Concat(length).Concat(content).ToArray();
        }
    }
}
