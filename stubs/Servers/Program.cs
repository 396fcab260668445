// Stand-in for the outside servers that the programs call (the update server updates.example,
// the gateways in Gateways.cs, a mail server in SmtpServer.cs): not the real services. A small
// HTTP server on a loopback port; the programs reach it through http_proxy, which puts the whole
// URL into the request line, so it answers by host and path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public class Request
    {
        public string Method;
        public Uri Url;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body;

        public string Text { get { return Encoding.UTF8.GetString(Body); } }

        /// <summary>Form fields of the body, or of the query string when there is no body.</summary>
        public Dictionary<string, string> Form
        {
            get
            {
                var form = new Dictionary<string, string>();
                string s = Body.Length > 0 ? Text : Url.Query.TrimStart('?');
                foreach (string pair in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    form[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
                return form;
            }
        }
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public List<string> Headers = new List<string>();
        public byte[] Body = new byte[0];

        public Response(int status, string text)
        {
            Status = status;
            Body = Encoding.UTF8.GetBytes(text);
        }
    }

    static class Program
    {
        /// <summary>The options -http=PORT, -smtp=PORT, -mails=DIR and -changes=FILE, each with its default.</summary>
        public static Dictionary<string, string> Options = new Dictionary<string, string>
        {
            { "-http", "8080" },
            { "-smtp", "2525" },
            { "-mails", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mails") },
            { "-changes", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "changes.xml") }
        };

        static void Main(string[] args)
        {
            foreach (string arg in args)
                Options[arg.Split('=')[0]] = arg.Substring(arg.IndexOf('=') + 1);
            SmtpServer.Start(int.Parse(Options["-smtp"]), Options["-mails"]);
            int port = int.Parse(Options["-http"]);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("HTTP stand-in on 127.0.0.1:{0}", port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static Response Answer(Request req)
        {
            switch (req.Url.Host)
            {
                case "updates.example":
                    return UpdateServer.Answer(req);
            }
            return Gateways.Answer(req);
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    Request req = Read(stream);
                    Response res = Answer(req);
                    Console.WriteLine("{0} {1} -> {2}", req.Method, req.Url, res.Status);
                    var head = new StringBuilder();
                    head.AppendFormat("HTTP/1.1 {0} {1}\r\n", res.Status, (HttpStatusCode)res.Status);
                    head.AppendFormat("Content-Type: {0}\r\nContent-Length: {1}\r\nConnection: close\r\nProxy-Connection: close\r\n", res.ContentType, res.Body.Length);
                    foreach (string h in res.Headers)
                        head.Append(h + "\r\n");
                    byte[] h1 = Encoding.ASCII.GetBytes(head + "\r\n");
                    stream.Write(h1, 0, h1.Length);
                    // Sent in parts, so a client sees the download progress.
                    for (int i = 0; i < res.Body.Length; i += 65536)
                    {
                        stream.Write(res.Body, i, Math.Min(65536, res.Body.Length - i));
                        Thread.Sleep(50);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        static string ReadLine(Stream s)
        {
            var line = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0 && c != '\n')
                if (c != '\r') line.Append((char)c);
            return line.ToString();
        }

        static Request Read(Stream s)
        {
            var req = new Request();
            string[] first = ReadLine(s).Split(' ');
            req.Method = first[0];
            string line;
            while ((line = ReadLine(s)) != "")
            {
                int colon = line.IndexOf(':');
                req.Headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
            }
            req.Url = first[1].StartsWith("/") ? new Uri("http://" + req.Headers["Host"] + first[1]) : new Uri(first[1]);
            string value;
            if (req.Headers.TryGetValue("Expect", out value) && value.Contains("100"))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(cont, 0, cont.Length);
            }
            // Only a Content-Length body is read; a chunked request body, which an HTTP/1.1 server
            // must accept, is read as empty here.
            int length = req.Headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0;
            req.Body = new byte[length];
            for (int read = 0, n = 1; read < length && n > 0; read += n)
                n = s.Read(req.Body, read, length - read);
            return req;
        }
    }
}
