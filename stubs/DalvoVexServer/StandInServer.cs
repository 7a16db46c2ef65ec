// Stand-in for the game's server: answers each path with the data folder's file named after it
// (/offers/opened -> offers_opened.json), as it stands. A GET with no such file gets 404; a POST
// with none gets {"status":200,"reason":""}. Each POST's body is appended as one line to
// received.jsonl in the folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace DalvoVexServer
{
    public class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        private readonly string folder;

        private readonly Thread loop;

        /// <summary>
        /// Starts answering on http://localhost:port/.
        /// </summary>
        public StandInServer(int port, string folder)
        {
            this.folder = folder;
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true };
            loop.Start();
        }

        private void Serve()
        {
            while (true)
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
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string file = Path.Combine(folder, context.Request.Url.AbsolutePath.Trim('/').Replace('/', '_') + ".json");
            string answer = File.Exists(file) ? File.ReadAllText(file) : null;
            int status = 200;
            if (context.Request.HttpMethod == "POST")
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    File.AppendAllText(Path.Combine(folder, "received.jsonl"), reader.ReadToEnd().ReplaceLineEndings(" ") + "\n");
                }
                answer = answer ?? "{\"status\":200,\"reason\":\"\"}";
            }
            else if (answer == null)
            {
                status = 404;
                answer = "{\"status\":404,\"reason\":\"no " + Path.GetFileName(file) + "\"}";
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
            loop.Join();
        }
    }
}
