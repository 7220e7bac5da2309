// Stand-in for the promotion server (which can't be had here): serves the more-games list and icons on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PromoServer
{
    public static class Server
    {
        public static HttpListener Start(int port, string dataDir)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; } // listener stopped or closed
                    try { Handle(context, dataDir); }
                    catch (Exception e) { Console.WriteLine("error: " + e.Message); }
                }
            });
            return listener;
        }

        static void Handle(HttpListenerContext context, string dataDir)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string file = null;
            string contentType = null;
            bool get = request.HttpMethod == "GET";
            if (get && path == "/promotion/v0/moregame")
            {
                string lang = request.QueryString["lang"];
                if (IsLetters(lang)) { file = Path.Combine(dataDir, lang + ".json"); contentType = "application/json; charset=utf-8"; }
            }
            else if (get && path.StartsWith("/icons/"))
            {
                string name = Uri.UnescapeDataString(path.Substring("/icons/".Length));
                if (name.Length > 0 && name == Path.GetFileName(name)) { file = Path.Combine(dataDir, "icons", name); contentType = "image/png"; }
            }

            HttpListenerResponse response = context.Response;
            if (file != null && File.Exists(file))
            {
                byte[] body = File.ReadAllBytes(file);
                response.StatusCode = 200;
                response.ContentType = contentType;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                response.StatusCode = 404;
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + response.StatusCode);
            response.Close();
        }

        static bool IsLetters(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))) return false;
            return true;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            Server.Start(port, dataDir);
            Console.WriteLine("promo server on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite); // runs until killed (Ctrl-C / SIGTERM); does not read stdin
        }
    }
}
