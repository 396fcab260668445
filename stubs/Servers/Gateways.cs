// Stand-ins for the gateways that the Demo library's actions send to (see Program.cs): the SMS
// gateways sms77, smstrade and fittcom, the Cityruf gateway, Twitter, the push backend V2,
// Prowl and NotifyMyAndroid. Each answers from the request and the accounts in accounts.xml,
// with the codes that the calling code reads; nothing is sent on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml;

namespace Servers
{
    static class Gateways
    {
        static readonly XmlDocument Accounts = new XmlDocument();

        static Gateways()
        {
            Accounts.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.xml"));
        }

        /// <summary>Whether the service holds an account with all the given attribute values.</summary>
        static bool Known(string service, params string[] attributeValues)
        {
            foreach (XmlElement account in Accounts.GetElementsByTagName("account"))
            {
                bool all = account.GetAttribute("service") == service;
                for (int i = 0; i < attributeValues.Length; i += 2)
                    all &= account.GetAttribute(attributeValues[i]) == (attributeValues[i + 1] ?? "");
                if (all)
                    return true;
            }
            return false;
        }

        static string Get(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        static bool IsNumber(string nr)
        {
            return Regex.IsMatch(nr, @"^\+?[0-9]{6,16}$");
        }

        public static Response Answer(Request req)
        {
            var f = req.Form;
            switch (req.Url.Host + req.Url.AbsolutePath)
            {
                case "gateway.sms77.de/":
                    return new Response(200, Sms77(f));
                case "gateway.smstrade.de/":
                    return new Response(200, SmsTrade(f));
                case "www.fittcom.de/cgi/smssend.pl":
                    return new Response(200, Fittcom(f));
                case "inetgateway.emessage.de/cgi-bin/funkruf2.cgi":
                    if (Get(f, "number") == "" || Get(f, "message") == "")
                        return new Response(200, "<html><body>Fehler: Rufnummer und Nachricht werden benötigt</body></html>");
                    return new Response(200, "<html><body>Die Nachricht an " + Get(f, "number") + " wurde angenommen</body></html>");
                case "twitter.com/statuses/update.xml":
                    return Twitter(req);
                case "push.push-backend.example/messages":
                    return Push(req);
                case "api.prowlapp.com/publicapi/add":
                    return Xml("prowl", Known("prowl", "key", Get(f, "apikey")));
                case "www.notifymyandroid.com/publicapi/notify":
                    return Xml("nma", Get(f, "apikey").Split(',').All(k => Known("nma", "key", k)));
            }
            return new Response(404, "Nicht gefunden: " + req.Url);
        }

        static string Sms77(Dictionary<string, string> f)
        {
            if (Get(f, "u") == "" || Get(f, "p") == "") return "300";
            if (Get(f, "to") == "") return "301";
            if (Get(f, "type") == "") return "304";
            if (Get(f, "text") == "") return "305";
            if (!Known("sms77", "user", Get(f, "u"), "password", Get(f, "p"))) return "900";
            if (!IsNumber(Get(f, "to"))) return "202";
            return "100";
        }

        static string SmsTrade(Dictionary<string, string> f)
        {
            if (!Known("smstrade", "key", Get(f, "key"))) return "50";
            if (!IsNumber(Get(f, "to"))) return "10";
            if (Get(f, "message") == "") return "30";
            if (!new[] { "basic", "economy", "gold", "direct" }.Contains(Get(f, "route"))) return "40";
            return "100";
        }

        static string Fittcom(Dictionary<string, string> f)
        {
            if (!Known("fittcom", "id", Get(f, "id"), "password", Get(f, "pw"))) return "ERR 10";
            if (!IsNumber(Get(f, "dnr"))) return "ERR 30";
            return "OK";
        }

        static Response Twitter(Request req)
        {
            string auth;
            if (req.Headers.TryGetValue("Authorization", out auth) && auth.StartsWith("Basic "))
            {
                string[] login = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2);
                if (login.Length == 2 && Known("twitter", "user", login[0], "password", login[1]))
                {
                    var status = new XmlDocument();
                    XmlElement root = status.CreateElement("status");
                    root.AppendChild(status.CreateElement("text")).InnerText = Get(req.Form, "status");
                    root.AppendChild(status.CreateElement("user")).AppendChild(status.CreateElement("screen_name")).InnerText = login[0];
                    status.AppendChild(root);
                    return new Response(200, status.OuterXml) { ContentType = "application/xml; charset=utf-8" };
                }
            }
            var refused = new Response(401, "<hash><error>Could not authenticate you.</error></hash>") { ContentType = "application/xml; charset=utf-8" };
            refused.Headers.Add("WWW-Authenticate: Basic realm=\"Twitter API\"");
            return refused;
        }

        static Response Push(Request req)
        {
            var message = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(req.Text);
            var sources = ((object[])message["sources"]).Select(s => s.ToString()).ToList();
            var ignored = sources.Where(s => !Known("push", "key", s)).ToList();
            Console.WriteLine("Push \"{0}\": {1} ({2}, {3})", message["title"], message["message"], message["lat"], message["lng"]);
            if (ignored.Count == 0)
                return new Response(200, "{}") { ContentType = "application/json" };
            string json = new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { "ignored_sources", ignored } });
            return new Response(ignored.Count < sources.Count ? 207 : 422, json) { ContentType = "application/json" };
        }

        /// <summary>The XML answer of Prowl and NotifyMyAndroid: success, or error 401 for an unknown key.</summary>
        static Response Xml(string root, bool known)
        {
            if (known)
                return new Response(200, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><" + root + "><success code=\"200\" remaining=\"999\" /></" + root + ">") { ContentType = "text/xml" };
            return new Response(401, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><" + root + "><error code=\"401\">Invalid API key</error></" + root + ">") { ContentType = "text/xml" };
        }
    }
}
