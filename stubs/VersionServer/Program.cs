// Stand-in for the two web services TelbeNor talks to, which are not rebuilt: the version server
// that VersionChecker asks for the newest version, and YouTube's upload service (its sign-in and
// the rest of YouTube are not rebuilt either). An HTTP server on 127.0.0.1 only:
//   GET  any path            the version document VersionChecker reads, with the version given
//   POST /upload?name=FILE   stores the request's body as FILE in the upload folder
// Anything else is refused with 404.
// Usage: mono VersionServer.exe PORT VERSION [UPLOAD_FOLDER]   (the folder defaults to ./uploads)
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace VersionServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string version = args[1];
            string uploadFolder = Path.GetFullPath(args.Length > 2 ? args[2] : "uploads");
            Directory.CreateDirectory(uploadFolder);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Version " + version + " on http://127.0.0.1:" + port + "/, uploads to " + uploadFolder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context, port, version, uploadFolder);
                }
                catch (Exception e)
                {
                    Console.WriteLine(context.Request.Url + ": " + e.Message);
                }
                context.Response.Close();
            }
        }

        private static void Serve(HttpListenerContext context, int port, string version, string uploadFolder)
        {
            HttpListenerRequest request = context.Request;
            string reply;
            if (request.HttpMethod == "GET")
            {
                reply = "<version><component name=\"Core\" version=\"" + SecurityElement.Escape(version) +
                    "\" updateURL=\"http://127.0.0.1:" + port + "/\" /></version>";
            }
            else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/upload" && !string.IsNullOrEmpty(request.QueryString["name"]))
            {
                string file = Path.Combine(uploadFolder, Path.GetFileName(request.QueryString["name"]));
                using (FileStream stream = File.Create(file))
                {
                    request.InputStream.CopyTo(stream);
                }
                Console.WriteLine("Stored " + file + " (" + new FileInfo(file).Length + " bytes)");
                reply = "<upload status=\"ok\" bytes=\"" + new FileInfo(file).Length + "\" />";
            }
            else
            {
                context.Response.StatusCode = 404;
                reply = "<error>not found</error>";
            }
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/xml";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
