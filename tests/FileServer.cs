using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Serves one file over http on the loopback address, as NLite's server hands out
    /// recordings; any other path is not found.
    /// </summary>
    public class FileServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string file;
        public readonly string Url;

        public FileServer(string file)
        {
            this.file = file;
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Serve()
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
                if (context.Request.Url.AbsolutePath == "/" + Path.GetFileName(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Stop()
        {
            listener.Close();
        }
    }
}
