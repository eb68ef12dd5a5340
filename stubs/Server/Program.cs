// Stand-in for the media server NLite is a client of (the host program that renders the menus
// and serves the media; it is not part of this code base and is not rebuilt). It speaks NLite's
// protocol as NLite reads it, over HTTP on 127.0.0.1 (or the address given), and answers the
// UDP discovery broadcast on port 16891. Its screen is a NUtility screen plugin (MediaMenu) drawn
// with the shipped skin; it serves the media folder and the recordings of the TelbeNor database
// in its data folder. It is also the short example of NUtility's plugin API.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NShared;
using NUtility;

namespace Server
{
    static class Program
    {
        private const int DiscoveryPort = 16891;

        static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("Usage: Server.exe PORT PIN MEDIA_FOLDER DATA_FOLDER [ADDRESS]");
                return 1;
            }
            int port = int.Parse(args[0]);
            string address = args.Length > 4 ? args[4] : "127.0.0.1";
            string dataFolder = Path.GetFullPath(args[3]);

            // The shipped skin and master config go into the data folder where it lacks them.
            CopyMissing(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), dataFolder);
            SettingsHelper.DisableRegistryLookup();
            SettingsHelper.SetDataDirectory(dataFolder);
            SettingsHelper.SetDatabaseFilename("capture.db3");
            Logger.SetLogFileName(Path.Combine("logs", "server.log"));
            Logger.EnableConsoleOutput();
            UpdateManager.DoDatabaseUpdates();

            HttpServer server = new HttpServer(address, port, args[1], new ClientHost(new MediaMenu(Path.GetFullPath(args[2]))));
            server.Start();
            Logger.Info("Serving NLite on http://" + address + ":" + port + "/");

            // Discovery: "LANDARIA?" is answered with "host:port:pin" and a NUL.
            UdpClient discovery = new UdpClient(new IPEndPoint(IPAddress.Any, DiscoveryPort));
            byte[] reply = Encoding.UTF8.GetBytes(address + ":" + port + ":" + args[1] + "\0");
            while (true)
            {
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                byte[] datagram = discovery.Receive(ref sender);
                if (Encoding.UTF8.GetString(datagram) == "LANDARIA?")
                {
                    discovery.Send(reply, reply.Length, sender);
                }
            }
        }

        private static void CopyMissing(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                string target = Path.Combine(to, Path.GetFileName(file));
                if (!File.Exists(target))
                {
                    File.Copy(file, target);
                }
            }
            foreach (string directory in Directory.GetDirectories(from))
            {
                CopyMissing(directory, Path.Combine(to, Path.GetFileName(directory)));
            }
        }
    }
}
