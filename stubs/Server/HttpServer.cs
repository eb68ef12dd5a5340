// Part of the stand-in for NLite's media server (Program.cs): it stands in for the server's web
// side, NLite's protocol over HTTP as NLite's Session, MainForm and players use it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NShared.Visible;
using NUtility;

namespace Server
{
    /// <summary>
    /// NLite's protocol over HTTP: /service (session.initiate, session.login checked against the
    /// pin, session.logout), /control (input for the screen, answered with its image and the
    /// X-Activity header), /activity, /background, /live (a recording by id, a channel's live
    /// stream) and the /media URLs the host handed out, served with byte ranges.
    /// </summary>
    public class HttpServer
    {
        private HttpListener listener = new HttpListener();
        private string pin;
        private ClientHost host;
        private Dictionary<string, string> salts = new Dictionary<string, string>();
        private List<string> sessions = new List<string>();

        public HttpServer(string address, int port, string pin, ClientHost host)
        {
            this.pin = pin;
            this.host = host;
            listener.Prefixes.Add("http://" + address + ":" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        private void Handle(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerResponse response = context.Response;
            NameValueCollection query = context.Request.QueryString;
            string path = context.Request.Url.AbsolutePath;
            try
            {
                if (path == "/service")
                {
                    Service(query, response);
                }
                else if (path.StartsWith("/media/"))
                {
                    string file;
                    lock (host)
                    {
                        file = host.GetServedFile(int.Parse(path.Split('/')[2]));
                    }
                    SendFile(file, context.Request, response);
                }
                else if (!LoggedIn(query["sid"]))
                {
                    response.StatusCode = 403;
                }
                else if (path == "/control")
                {
                    Control(query, response);
                }
                else if (path == "/activity")
                {
                    string xml;
                    lock (host)
                    {
                        xml = query["updates"] == "1"
                            ? "<activity><needsRendering>" + (host.ScreenChanged() ? "true" : "false") + "</needsRendering></activity>"
                            : host.TakeActivity();
                    }
                    Reply(response, "text/xml", Encoding.UTF8.GetBytes(xml != null ? xml : "<activity/>"));
                }
                else if (path == "/background")
                {
                    Reply(response, "image/png", ClientHost.RenderBackground(Resolution(query)));
                }
                else if (path == "/live" && query["recording_id"] != null)
                {
                    ScheduledRecording recording = ScheduledRecording.LoadByOID(int.Parse(query["recording_id"]));
                    SendFile(recording != null ? recording.Filename : null, context.Request, response);
                }
                else if (path == "/live" && query["channel_id"] != null)
                {
                    SendLiveStream(int.Parse(query["channel_id"]), response);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error answering " + path + ": " + ex.Message);
            }
            try
            {
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        private void Service(NameValueCollection query, HttpListenerResponse response)
        {
            string sid = query["sid"];
            string reply = "<rsp stat=\"fail\"><err msg=\"Unknown method or wrong pin\"/></rsp>";
            lock (sessions)
            {
                string salt;
                switch (query["method"])
                {
                    case "session.initiate":
                        sid = Guid.NewGuid().ToString("N");
                        salt = Guid.NewGuid().ToString("N");
                        salts[sid] = salt;
                        reply = "<rsp stat=\"ok\"><sid>" + sid + "</sid><salt>" + salt + "</salt></rsp>";
                        break;
                    case "session.login":
                        // As the client hashes it: MD5(":" + lower(pin hash) + ":" + salt), where a pin
                        // under 10 characters is hashed first.
                        if (sid != null && salts.TryGetValue(sid, out salt))
                        {
                            string hashedPin = pin.Length < 10 ? Md5(pin) : pin;
                            if (query["md5"] == Md5(":" + hashedPin.ToLower() + ":" + salt))
                            {
                                sessions.Add(sid);
                                reply = "<rsp stat=\"ok\"></rsp>";
                            }
                        }
                        break;
                    case "session.logout":
                        sessions.Remove(sid);
                        reply = "<rsp stat=\"ok\"></rsp>";
                        break;
                }
            }
            Reply(response, "text/xml", Encoding.UTF8.GetBytes(reply));
        }

        private void Control(NameValueCollection query, HttpListenerResponse response)
        {
            if (query["exit"] == "true")
            {
                lock (sessions)
                {
                    sessions.Remove(query["sid"]);
                }
                return;
            }
            byte[] image;
            string contentType;
            string activity = null;
            lock (host)
            {
                if (query["key"] != null)
                {
                    host.Key(int.Parse(query["key"]));
                }
                else if (query["click"] != null)
                {
                    host.Click(Location(query["click"]), false);
                }
                else if (query["dblclick"] != null)
                {
                    host.Click(Location(query["dblclick"]), true);
                }
                else if (query["move"] != null)
                {
                    host.Move(Location(query["move"]));
                }
                else if (query["media"] != null)
                {
                    host.Media(int.Parse(query["media"]));
                }
                else if (query["message"] != null)
                {
                    host.Message(query["message"]);
                }
                image = host.Render(Resolution(query), query["prefer"] == "jpg", out contentType);
                if (query["activity"] == "xml")
                {
                    activity = host.TakeActivity();
                }
            }
            if (activity != null)
            {
                response.AddHeader("X-Activity", Convert.ToBase64String(Encoding.UTF8.GetBytes(activity)));
            }
            Reply(response, contentType, image);
        }

        /// <summary>
        /// A channel's live stream: the first capture source that has the channel writes it to a
        /// growing file, which goes out as it grows until the client goes away.
        /// </summary>
        private void SendLiveStream(int channelOID, HttpListenerResponse response)
        {
            Channel channel = Channel.LoadByOID(channelOID);
            string reason = "No capture source has channel " + channelOID;
            foreach (CaptureSource source in CaptureSource.LoadAll())
            {
                ChannelMapping mapping = channel != null ? channel.GetChannelMapping(source.OID) : null;
                if (mapping == null)
                {
                    continue;
                }
                string file = Path.Combine(SettingsHelper.GetInstance().GetDataDirectory(), "live-" + Guid.NewGuid().ToString("N") + ".ts");
                int handle = source.Recorder.StartStream(mapping, "LIVE&" + file, out reason);
                if ((handle & 0xffff) == 0)
                {
                    continue;
                }
                try
                {
                    response.ContentType = "video/mp2t";
                    response.SendChunked = true;
                    while (!File.Exists(file))
                    {
                        Thread.Sleep(100);
                    }
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        byte[] buffer = new byte[65536];
                        // Ends when writing to a client that went away throws.
                        while (true)
                        {
                            int read = stream.Read(buffer, 0, buffer.Length);
                            if (read == 0)
                            {
                                Thread.Sleep(100);
                            }
                            else
                            {
                                response.OutputStream.Write(buffer, 0, read);
                            }
                        }
                    }
                }
                finally
                {
                    source.Recorder.StopStream(handle);
                    File.Delete(file);
                    if (!RuntimePlatform.IsWindows())
                    {
                        // The capture's timing alternate data stream is a file of its own here.
                        File.Delete(file + ":timing.info");
                    }
                }
            }
            response.StatusCode = 503;
            response.StatusDescription = reason;
        }

        /// <summary>A file, or the part of it a "Range: bytes=first-last" (or "-suffix") header asks for.</summary>
        private static void SendFile(string file, HttpListenerRequest request, HttpListenerResponse response)
        {
            if (file == null || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                long length = stream.Length;
                long first = 0;
                long last = length - 1;
                string range = request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    string[] bounds = range.Substring(6).Split('-');
                    if (bounds[0] == "")
                    {
                        first = Math.Max(0, length - long.Parse(bounds[1]));
                    }
                    else
                    {
                        first = long.Parse(bounds[0]);
                        if (bounds[1] != "")
                        {
                            last = Math.Min(last, long.Parse(bounds[1]));
                        }
                    }
                    if (first > last)
                    {
                        response.StatusCode = 416;
                        response.AddHeader("Content-Range", "bytes */" + length);
                        return;
                    }
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", "bytes " + first + "-" + last + "/" + length);
                }
                response.AddHeader("Accept-Ranges", "bytes");
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = last - first + 1;
                stream.Seek(first, SeekOrigin.Begin);
                byte[] buffer = new byte[65536];
                long remaining = last - first + 1;
                while (remaining > 0)
                {
                    int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                    if (read <= 0)
                    {
                        break;
                    }
                    response.OutputStream.Write(buffer, 0, read);
                    remaining -= read;
                }
            }
        }

        private bool LoggedIn(string sid)
        {
            lock (sessions)
            {
                return sid != null && sessions.Contains(sid);
            }
        }

        private static void Reply(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>"WxH" in pixels.</summary>
        private static Size Resolution(NameValueCollection query)
        {
            string[] size = (query["res"] != null ? query["res"] : "1280x720").Split('x');
            return new Size(int.Parse(size[0]), int.Parse(size[1]));
        }

        /// <summary>"XxY" in percent of the screen.</summary>
        private static PointF Location(string value)
        {
            string[] point = value.Split('x');
            return new PointF(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture));
        }

        /// <summary>Uppercase hex MD5 of the ASCII text, as the client writes it.</summary>
        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "");
            }
        }
    }
}
