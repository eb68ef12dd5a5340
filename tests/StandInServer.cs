using System;
using System.IO;
using NShared;
using Server;

namespace Tests
{
    /// <summary>
    /// The server stand-in NLite's tests talk to, over HTTP on loopback (its UDP discovery is not
    /// started here), serving a media folder whose first item is a short video.
    /// </summary>
    public class StandInServer : IDisposable
    {
        internal const string Pin = "4321";
        private readonly string media = Path.Combine(TestData.Directory, "media");
        internal readonly string server;
        private readonly HttpServer http;
        internal readonly ClientHost host;

        public StandInServer()
        {
            UpdateManager.DoDatabaseUpdates();
            Directory.CreateDirectory(media);
            if (!File.Exists(Path.Combine(media, "A clip.ts")))
            {
                File.Copy(NLiteTests.Video("clip.ts", 3), Path.Combine(media, "A clip.ts"));
            }
            File.WriteAllBytes(Path.Combine(media, "B clip.ts"), new byte[10]);
            int port = TelbeNorFormTests.FreePort();
            server = "http://127.0.0.1:" + port;
            host = new ClientHost(new MediaMenu(media));
            http = new HttpServer("127.0.0.1", port, Pin, host);
            http.Start();
        }

        public void Dispose()
        {
            http.Stop();
        }
    }
}
