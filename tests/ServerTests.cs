using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using NShared;
using Server;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The server stand-in NLite talks to, over HTTP on loopback (its UDP discovery is not started
    /// here), asked the way NLite's Session and MainForm ask it.
    /// </summary>
    public class ServerTests : IDisposable
    {
        internal const string Pin = "4321";
        private readonly string media = Path.Combine(TestData.Directory, "media");
        internal readonly string server;
        private readonly HttpServer http;
        internal readonly ClientHost host;

        public ServerTests()
        {
            UpdateManager.DoDatabaseUpdates();
            Directory.CreateDirectory(media);
            File.WriteAllBytes(Path.Combine(media, "A clip.ts"), Enumerable.Repeat(Enumerable.Range(0, 256), 4).SelectMany(Enumerable.AsEnumerable).Take(1000).Select<int, byte>(Convert.ToByte).ToArray());
            File.WriteAllBytes(Path.Combine(media, "B clip.ts"), new byte[10]);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = "http://127.0.0.1:" + port;
            host = new ClientHost(new MediaMenu(media));
            http = new HttpServer("127.0.0.1", port, Pin, host);
            http.Start();
        }

        public void Dispose()
        {
            http.Stop();
        }

        /// <summary>NLite's Session.Login: initiate, then login with MD5(":" + lower(MD5(pin)) + ":" + salt).</summary>
        private string Login(string pin)
        {
            string initiated = new WebClient().DownloadString(server + "/service?method=session.initiate&ver=1.0&device=scripthelper");
            string sid = Regex.Match(initiated, "<sid>(.*)</sid>").Groups[1].Value;
            string salt = Regex.Match(initiated, "<salt>(.*)</salt>").Groups[1].Value;
            string hash = Md5(":" + Md5(pin).ToLower() + ":" + salt);
            string reply = new WebClient().DownloadString(server + "/service?method=session.login&sid=" + sid + "&md5=" + hash);
            return reply.Contains("<rsp stat=\"ok\">") ? sid : null;
        }

        private static string Md5(string text)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "");
        }

        /// <summary>A /control request at the skin's own size (SkinHelper's screen size is process-wide).</summary>
        private byte[] Control(WebClient client, string sid, string input)
        {
            return client.DownloadData(server + "/control?res=1920x1200&sid=" + sid + "&" + input);
        }

        [Fact]
        public void LoginTakesThePinAndRefusesAWrongOne()
        {
            Assert.Null(Login("0000"));
            WebException refused = Assert.Throws<WebException>(WebRequest.Create(server + "/control?res=1920x1200&sid=none&key=31").GetResponse);
            Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)refused.Response).StatusCode);

            string sid = Login(Pin);
            Assert.NotNull(sid);
            WebClient client = new WebClient();
            byte[] screen = Control(client, sid, "key=31");
            Assert.Equal("image/png", client.ResponseHeaders["Content-Type"]);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, screen.Take(4));
        }

        [Fact]
        public void AKeyMovesTheSelectionAndTheNextScreenShowsIt()
        {
            string sid = Login(Pin);
            WebClient client = new WebClient();
            byte[] listFocused = Control(client, sid, "key=39&activity=xml");
            byte[] moved = Control(client, sid, "key=40&activity=xml");
            Assert.NotEqual(listFocused, moved);
            Assert.Null(client.ResponseHeaders["X-Activity"]);
            Assert.Contains("<needsRendering>false</needsRendering>", client.DownloadString(server + "/activity?res=1920x1200&sid=" + sid + "&updates=1"));
        }

        [Fact]
        public void ActivatingAVideoHandsNLiteItsUrlServedWithRanges()
        {
            string sid = Login(Pin);
            WebClient client = new WebClient();
            Control(client, sid, "key=39&activity=xml");
            Control(client, sid, "key=13&activity=xml");
            string activity = Encoding.UTF8.GetString(Convert.FromBase64String(client.ResponseHeaders["X-Activity"]));
            Assert.Equal("<activity><url>/media/0/A%20clip.ts</url></activity>", activity);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(server + "/media/0/A%20clip.ts?sid=" + sid);
            request.AddRange(100, 199);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                MemoryStream body = new MemoryStream();
                response.GetResponseStream().CopyTo(body);
                Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
                Assert.Equal("bytes 100-199/1000", response.Headers["Content-Range"]);
                Assert.Equal(Enumerable.Range(100, 100).Select<int, byte>(Convert.ToByte), body.ToArray());
            }
            // The activity went out once; while the video plays the screen is a hidden OSD.
            Assert.Equal("<activity/>", client.DownloadString(server + "/activity?res=1920x1200&sid=" + sid));
            Assert.Empty(Control(client, sid, "media=3&activity=xml"));
        }
    }
}
