/*
 * Test doubles and helpers for the tests. FakeWeb runs an HttpListener, makes itself the default
 * web proxy, records each request and answers through a replaceable function. FakeSmtp is a
 * loopback SMTP stub that stores each mail's commands and text. UI pumps the WinForms message
 * loop, answers modal dialogs from a timer, and reads private fields or calls methods by
 * reflection. Both servers run on background threads, and their lists are filled under a lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share the default web proxy and the forms' message loop, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The test's own web server: set as the default web proxy, it receives every request that the
    /// code under test sends, whatever host the code names, and answers through Answer.
    /// </summary>
    public sealed class FakeWeb : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// The field initializer runs before the constructor replaces the default proxy, so this
        /// keeps the earlier one for Dispose to restore.
        /// </summary>
        private readonly IWebProxy _oldProxy = WebRequest.DefaultWebProxy;
        /// <summary>
        /// Each entry is method, raw URL, body and Authorization header joined by spaces and
        /// trimmed. For example, a POST to /x with body a=1 and no header gives "POST /x a=1".
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// Gets the request and its body, and returns the status code and the response text. It is
        /// public so a test can swap it while the server runs.
        /// </summary>
        public Func<HttpListenerRequest, string, Tuple<int, string>> Answer;

        public FakeWeb(Func<HttpListenerRequest, string, Tuple<int, string>> answer)
        {
            Answer = answer;
            // Binding port 0 on loopback lets the OS pick a free port; the probe is stopped at
            // once so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://*:" + port + "/");
            _listener.Start();
            // WebRequest.Create uses DefaultWebProxy for requests that set no proxy of their own,
            // so they reach this listener.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            // A background thread does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, which ends this thread.
                try { c = _listener.GetContext(); } catch { return; }
                // The body is always read as UTF-8, whatever the request's content type says.
                string body = new System.IO.StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (Requests) Requests.Add((c.Request.HttpMethod + " " + c.Request.RawUrl + " " + body + " " + c.Request.Headers["Authorization"]).Trim());
                Tuple<int, string> a = Answer(c.Request, body);
                byte[] bytes = Encoding.UTF8.GetBytes(a.Item2);
                c.Response.StatusCode = a.Item1;
                // HttpWebRequest sends configured credentials only after such a challenge, so the
                // retry appears in Requests with its Authorization header.
                if (a.Item1 == 401)
                    c.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Test\"");
                // The length is set before the body is written, so the client reads exactly these
                // bytes.
                c.Response.ContentLength64 = bytes.Length;
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _oldProxy;
            _listener.Close();
        }
    }

    /// <summary>
    /// The test's own mail server on a loopback port: takes every command, AUTH LOGIN included,
    /// and keeps each mail's envelope and text.
    /// </summary>
    public sealed class FakeSmtp : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Mails = new List<string>();
        /// <summary>
        /// This is valid only after Start in the constructor has bound the port.
        /// </summary>
        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public FakeSmtp()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); } catch { return; }
                using (client)
                using (var r = new System.IO.StreamReader(client.GetStream()))
                using (var w = new System.IO.StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
                {
                    var mail = new StringBuilder();
                    // The client waits for this 220 greeting before it sends EHLO.
                    w.WriteLine("220 test");
                    for (string line = r.ReadLine(); line != null && !line.StartsWith("QUIT"); line = r.ReadLine())
                    {
                        // Every command line, including MAIL FROM and RCPT TO, goes into the text,
                        // so a stored mail holds its envelope followed by the message.
                        mail.AppendLine(line);
                        // The EHLO reply advertises AUTH LOGIN, so a client with credentials
                        // authenticates.
                        if (line.StartsWith("EHLO"))
                            w.WriteLine("250-test\r\n250 AUTH LOGIN");
                        else if (line.StartsWith("AUTH LOGIN"))
                        {
                            // The client answers each prompt with one line, the user name and then
                            // the password; both lines are kept exactly as sent.
                            w.WriteLine("334 VXNlcm5hbWU6");
                            mail.AppendLine(r.ReadLine());
                            w.WriteLine("334 UGFzc3dvcmQ6");
                            mail.AppendLine(r.ReadLine());
                            w.WriteLine("235 OK");
                        }
                        else if (line == "DATA")
                        {
                            w.WriteLine("354 go");
                            for (line = r.ReadLine(); line != "."; line = r.ReadLine())
                                mail.AppendLine(line);
                            // One entry is stored per DATA block. Clearing the text lets a second
                            // mail on the same connection start fresh.
                            lock (Mails) Mails.Add(mail.ToString());
                            mail.Clear();
                            w.WriteLine("250 OK");
                        }
                        else
                            w.WriteLine("250 OK");
                    }
                    // QUIT or the end of the stream ends the session.
                    w.WriteLine("221 Bye");
                }
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes AcceptTcpClient throw, which ends Serve.
            _listener.Stop();
        }
    }

    public static class UI
    {
        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more here, so it still counts if it became true just
            // at the deadline.
            return until();
        }

        /// <summary>
        /// Answers every dialog that opens while it lives with the given result, after the
        /// action before, and keeps it; MessageText reads a message box.
        /// </summary>
        public static IDisposable Dialogs(List<Form> shown, DialogResult answer = DialogResult.OK, Action<Form> before = null)
        {
            // Takes up the quit message that an earlier Application.Exit left, which would end
            // the next dialog at once.
            Application.DoEvents();
            // A Windows Forms timer ticks only while this thread pumps messages, for example
            // inside a dialog's modal loop or in Pump.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Setting DialogResult closes forms, so the loop walks a copy of OpenForms.
                foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
                    if (f.Modal && f.Visible)
                    {
                        // A dialog that is still open at the next tick is added again.
                        shown.Add(f);
                        if (before != null)
                            before(f);
                        // Any result other than None ends that form's ShowDialog with this result.
                        f.DialogResult = answer;
                    }
            };
            timer.Start();
            // Disposing the returned timer stops the answering.
            return timer;
        }

        public static string MessageText(Form messageBox)
        {
            // If the form has no private instance field with this name, GetField returns null and
            // Field throws NullReferenceException.
            return Field<string>(messageBox, "msgbox_text");
        }

        public static T Field<T>(object o, string name)
        {
            // GetField sees only fields declared on the runtime type, not private fields of its
            // base classes.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // Passing a Type calls a static method of that type, so the target is null; any other
            // object calls its own method.
            var t = o as Type ?? o.GetType();
            var flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            // GetMethod by name alone throws AmbiguousMatchException when the name is overloaded.
            return t.GetMethod(name, flags).Invoke(o is Type ? null : o, args);
        }
    }
}
