// Stand-in for the mail server that the Mail action sends through (see Program.cs): a small SMTP
// server on a loopback port that takes each mail and writes it, with its envelope, to a file
// in a folder instead of delivering it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    static class SmtpServer
    {
        static int _count;

        public static void Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SMTP stand-in on 127.0.0.1:{0}, mails to {1}", port, folder);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client, folder));
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client, string folder)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
            using (var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true })
            {
                var envelope = new StringBuilder();
                writer.WriteLine("220 localhost SMTP stand-in");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Split(' ')[0].ToUpperInvariant();
                    string argument = line.Substring(command.Length).Trim();
                    switch (command)
                    {
                        case "EHLO":
                            writer.WriteLine("250-localhost\r\n250-AUTH LOGIN PLAIN\r\n250 OK");
                            break;
                        case "HELO":
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "AUTH":
                            envelope.AppendLine("X-Auth-User: " + Authenticate(argument, reader, writer));
                            // Any credentials pass here; a real SMTP server answers 535 to a wrong
                            // user name or password.
                            writer.WriteLine("235 Authentication successful");
                            break;
                        case "MAIL":
                            envelope.AppendLine("X-Mail-From: " + argument.Substring(5).Trim());
                            writer.WriteLine("250 OK");
                            break;
                        case "RCPT":
                            envelope.AppendLine("X-Rcpt-To: " + argument.Substring(3).Trim());
                            writer.WriteLine("250 OK");
                            break;
                        case "RSET":
                            envelope.Clear();
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var mail = new StringBuilder(envelope.ToString());
                            while ((line = reader.ReadLine()) != null && line != ".")
                                mail.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                            string file = Path.Combine(folder, string.Format("{0:yyyyMMdd-HHmmss}-{1}.eml", DateTime.Now, Interlocked.Increment(ref _count)));
                            File.WriteAllText(file, mail.ToString());
                            Console.WriteLine("Mail -> {0}", file);
                            envelope.Clear();
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        /// <summary>Takes AUTH LOGIN or AUTH PLAIN and returns the user name.</summary>
        static string Authenticate(string argument, StreamReader reader, StreamWriter writer)
        {
            string[] parts = argument.Split(' ');
            if (parts[0].ToUpperInvariant() == "LOGIN")
            {
                writer.WriteLine("334 VXNlcm5hbWU6");
                string user = Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadLine()));
                writer.WriteLine("334 UGFzc3dvcmQ6");
                reader.ReadLine();
                return user;
            }
            string plain = parts.Length > 1 ? parts[1] : null;
            if (plain == null)
            {
                writer.WriteLine("334 ");
                plain = reader.ReadLine();
            }
            return Encoding.UTF8.GetString(Convert.FromBase64String(plain)).Split('\0')[1];
        }
    }
}
