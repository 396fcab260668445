/*
 * Checks the network actions of RuleAction. Each test builds a settings object for one provider
 * and runs it through Perform with a chosen ActionTypeDetail. A FakeWeb handler or a FakeSmtp
 * listener answers the requests. Each FakeWeb handler maps a request and its body to a status code
 * and a response text. The tests then compare the recorded request lines, the returned flag and
 * the returncode text. Every Perform call hands over the same WildCards table, so placeholders
 * such as {Kennung} come out as the fixed values written into the expected URLs and bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Demo;
using Xunit;

namespace Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Placeholder values given to every action through Perform. The expected URLs, subjects
        /// and JSON bodies below are written against these three values, so changing one means
        /// changing those strings too. {GPS} is the only one read as two numbers, by the JSON push
        /// backend.
        /// </summary>
        private static readonly Dictionary<string, string> WildCards = new Dictionary<string, string>
        {
            { "{Kennung}", "61234567" },
            { "{Text}", "Brand Wohnhaus" },
            { "{GPS}", "50.11,8.68" }
        };

        /// <summary>
        /// Builds a fresh RuleAction with a new Guid for each call, so no state carries over
        /// between calls. ActionType stays 2, and detail decides which settings the action reads: 0
        /// with SMS, 1 with Mail, 13 with Twitter, 14 with Prowling, 15 and 16 with AndroidPush, 20
        /// with Cityruf. The action's own bool is returned, its message comes back in returncode,
        /// and test is passed through unchanged.
        /// </summary>
        private static bool Perform(int detail, object settings, out string returncode, bool test = false)
        {
            var action = new RuleAction(Guid.NewGuid()) { ActionType = 2, ActionTypeDetail = detail, Settings = settings, WildCardDict = WildCards };
            return action.perform(test, out returncode);
        }

        /// <summary>
        /// Base SMS settings for the provider tests: two recipients, the first with a parenthesised
        /// label, and a text made only of placeholders. Tests change single fields on the result,
        /// which is safe because each call builds a new object.
        /// </summary>
        private static SMS Sms(string provider)
        {
            return new SMS { provider = provider, username = "ffw", password = "geheim", key = "KEY", type = "gold", to = new List<string> { "0171111 (Max)", "0172222" }, text = "{Kennung} {Text}" };
        }

        private static Tuple<int, string> Ok(string body)
        {
            return Tuple.Create(200, body);
        }

        [Fact]
        public void SmsGoesToEachRecipientAndReturnsTheGatewaysText()
        {
            // The handler answers 100 only when the query carries the right password and 900
            // otherwise, so one handler covers both the success case and the wrong-password case.
            using (var web = new FakeWeb((req, body) => Ok(req.QueryString["p"] == "geheim" ? "100" : "900")))
            {
                string returncode;
                // Even with the test flag set, both requests go out: one GET per recipient, in
                // list order. The label in parentheses after the first number never reaches the to
                // parameter.
                Assert.True(Perform(0, Sms("sms77"), out returncode, true));
                Assert.Equal("SMS wurde erfolgreich verschickt", returncode);
                Assert.Equal(new[]
                {
                    "GET http://gateway.sms77.de/?u=ffw&p=geheim&to=0171111&text=61234567+Brand+Wohnhaus&type=gold&no_reload=0",
                    "GET http://gateway.sms77.de/?u=ffw&p=geheim&to=0172222&text=61234567+Brand+Wohnhaus&type=gold&no_reload=0"
                }, web.Requests);

                var wrong = Sms("sms77");
                wrong.password = "falsch";
                // A gateway error code still leaves the result true. Only returncode carries the
                // gateway's verdict, here the message for code 900.
                Assert.True(Perform(0, wrong, out returncode));
                Assert.Equal("Benutzer/Passwort-Kombination falsch", returncode);
            }
        }

        [Theory]
        [InlineData("sms77", null, "http://gateway.sms77.de/?u=ffw&p=geheim&to=0171111&text=%e4+%26+b&type=gold&no_reload=0")]
        [InlineData("smsTrade", null, "http://gateway.smstrade.de/?key=KEY&to=0171111&message=%e4+%26+b&route=gold&concat=1&charset=UTF-8")]
        [InlineData("smsTrade", "FFW", "http://gateway.smstrade.de/?key=KEY&to=0171111&message=%e4+%26+b&route=gold&concat=1&from=FFW&charset=UTF-8")]
        [InlineData("Fittcom", "FFW", "http://www.fittcom.de/cgi/smssend.pl?appid=2&id=ffw&pw=geheim&dnr=0171111&snr=FFW&msg=%C3%A4+&+b&msglength=5&msgtype=gold")]
        public void SmsSenderBuildsEachProvidersUrl(string provider, string sender, string url)
        {
            // One recipient and a text with an umlaut and an ampersand, so each expected URL pins
            // the provider's parameter names and escaping. The sms77 and smsTrade rows escape the
            // umlaut as the single byte %e4, while the Fittcom row escapes it as two UTF-8 bytes.
            // The two smsTrade rows show that a from parameter appears only when Sender is set.
            var sms = Sms(provider);
            sms.Sender = sender;
            sms.to = new List<string> { "0171111" };
            sms.text = "ä & b";
            using (var web = new FakeWeb((req, body) => Ok("100")))
            {
                string returncode;
                Assert.True(Perform(0, sms, out returncode));
                Assert.Equal("GET " + url, web.Requests.Single());
            }
        }

        [Theory]
        [InlineData("sms77", "305", "Variable text nicht gesetzt")]
        [InlineData("smsTrade", "50", "Identifikation fehlgeschlagen Parameter: key (Gateway Key überprüfen)")]
        [InlineData("smsTrade", "100", "SMS wurde angenommen und versendet")]
        [InlineData("Fittcom", "ERR 30", "Empfängernummer ist ungültig (z.B. 004901711234567)")]
        [InlineData("Fittcom", "OK<br>", "SMS erfolgreich versendet")]
        public void SmsTurnsTheGatewaysCodeIntoItsText(string provider, string answer, string text)
        {
            // Each provider answers in its own format, either a numeric code or a short text such
            // as ERR 30 or OK<br>. The expected strings are the messages the action maps these
            // answers to. The flag stays true in every row, including the error answers.
            using (new FakeWeb((req, body) => Ok(answer)))
            {
                string returncode;
                Assert.True(Perform(0, Sms(provider), out returncode));
                Assert.Equal(text, returncode);
            }
        }

        [Fact]
        public void MailSendsOneMessagePerRecipientOrTheError()
        {
            using (var smtp = new FakeSmtp())
            {
                // Two recipients, one with a parenthesised label that must not reach the RCPT TO
                // command. Port comes from the FakeSmtp instance so the action connects to that
                // listener.
                var mail = new Mail { From = "alarm@ffw.example", To = new List<string> { "max@ffw.example (Max)", "eva@ffw.example" }, Subject = "Alarm {Kennung}", Content = "{Text}", SmtpServer = "127.0.0.1", Port = smtp.Port, User = "alarm", Pass = "geheim" };
                string returncode;
                Assert.True(Perform(1, mail, out returncode));
                // One SMTP session per recipient, so two addresses give two recorded mails. The
                // user name and the body appear base64-encoded in the transcript, so the
                // assertions encode the expected text the same way before searching.
                Assert.Equal(2, smtp.Mails.Count);
                Assert.Contains("RCPT TO:<max@ffw.example>", smtp.Mails[0]);
                Assert.Contains("RCPT TO:<eva@ffw.example>", smtp.Mails[1]);
                Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("alarm")), smtp.Mails[0]);
                Assert.Contains("Subject: Alarm 61234567", smtp.Mails[1]);
                Assert.Contains(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Brand Wohnhaus")), smtp.Mails[1]);

                // Nobody listens on the port any more.
                smtp.Dispose();
                // With the connection refused, the action returns false and puts a non-empty
                // message in returncode. The test checks only that some message exists, not its
                // wording.
                Assert.False(Perform(1, mail, out returncode));
                Assert.NotEqual("", returncode);

                // A sender that is no address: nothing is sent, and the error comes back.
                mail.From = "Alarm FFW";
                Assert.False(Perform(1, mail, out returncode));
                Assert.NotEqual("", returncode);
            }
        }

        [Fact]
        public void TwitterPostsTheTextWithTheCredentials()
        {
            // Expected Basic credentials, built from user:password the same way HTTP clients build
            // the Authorization header. The handler answers 401 to any request without exactly
            // this header.
            string login = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("ffw:geheim"));
            using (var web = new FakeWeb((req, body) => req.Headers["Authorization"] == login ? Ok("<status><text>Einsatz: Brand</text></status>") : Tuple.Create(401, "")))
            {
                string returncode;
                Assert.True(Perform(13, new Twitter { User = "ffw", Pass = "geheim", Text = "Einsatz: Brand" }, out returncode));
                // The recorded line holds the method, the URL, the form body and the Authorization
                // header. The colon in the status text is form-escaped as %3a.
                Assert.Equal("POST http://twitter.com/statuses/update.xml status=Einsatz%3a+Brand&source=ffw " + login, web.Requests.Last());

                Assert.False(Perform(13, new Twitter { User = "ffw", Pass = "falsch", Text = "x" }, out returncode));
                // A 401 answer turns into false, and the status code appears in parentheses in
                // returncode.
                Assert.Contains("(401)", returncode);
            }
        }

        [Fact]
        public void ProwlNotifiesEachKeyAndNamesAnInvalidOne()
        {
            // A body containing apikey=K3 is refused with 401, and every other key is accepted.
            using (var web = new FakeWeb((req, body) => body.Contains("apikey=K3") ? Tuple.Create(401, "<prowl><error code=\"401\"/></prowl>") : Ok("<prowl><success code=\"200\"/></prowl>")))
            {
                // AppKey is a comma-separated list, and a parenthesised label after a key is
                // stripped before sending.
                var prowl = new Prowling { AppKey = "K1 (Max),K2", Event = "Alarm {Kennung}", Desc = "{Text}", Prio = 2 };
                string returncode;
                // One POST per key, in list order, each with the placeholders in event and
                // description filled in.
                Assert.True(Perform(14, prowl, out returncode));
                Assert.Equal(new[]
                {
                    "POST http://api.prowlapp.com/publicapi/add apikey=K1&application=Radio+Operator&event=Alarm+61234567&description=Brand+Wohnhaus&priority=2",
                    "POST http://api.prowlapp.com/publicapi/add apikey=K2&application=Radio+Operator&event=Alarm+61234567&description=Brand+Wohnhaus&priority=2"
                }, web.Requests);

                prowl.AppKey = "K3,K1";
                // K3 comes first and is refused, so the action stops there and K1 is not sent. The
                // two earlier requests plus this one make 3 in the log.
                Assert.False(Perform(14, prowl, out returncode));
                Assert.Equal("Api Key eines Empfängers ist ungültig", returncode);
                Assert.Equal(3, web.Requests.Count);
            }
        }

        [Fact]
        public void NotifyMyAndroidPushesToAllKeysOrFails()
        {
            using (var web = new FakeWeb((req, body) => body.Contains("K3") ? Tuple.Create(401, "<nma><error code=\"401\">Invalid</error></nma>") : Ok("<nma><success code=\"200\"/></nma>")))
            {
                // Unlike detail 14, detail 15 joins all keys into one apikey value, with the comma
                // escaped as %2c, so a single request covers both keys.
                var push = new AndroidPush { AppKey = "K1 (Max),K2", Event = "Alarm {Kennung}", Desc = "{Text}", Prio = 1 };
                string returncode;
                Assert.True(Perform(15, push, out returncode));
                Assert.Equal("POST http://www.notifymyandroid.com/publicapi/notify apikey=K1%2cK2&application=Radio+Operator&event=Alarm+61234567&description=Brand+Wohnhaus&priority=1", web.Requests.Single());
                push.AppKey = "K1,K3";
                // The keys travel together, so one refused key fails the whole push.
                Assert.False(Perform(15, push, out returncode));
            }
        }

        [Theory]
        [InlineData(200, "{}", "DEBUG Server returned OK")]
        [InlineData(207, "{\"ignored_sources\":[\"K2\"]}", "WARN Folgende Source Keys konnten nicht zugestellt werden: K2")]
        [InlineData(422, "{\"ignored_sources\":[\"K1\",\"K2\"]}", "WARN Folgende Source Keys konnten nicht zugestellt werden: K1,K2")]
        [InlineData(500, "", "ERROR Push-Nachricht(en) konnte(n) nicht zugestellt werden.")]
        public void PushBackendV2AnswersAreLogged(int status, string answer, string logged)
        {
            // A MemoryAppender collects the log events so each answer's log line can be checked.
            // BasicConfigurator attaches it to the root logger.
            var log = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            using (var web = new FakeWeb((req, body) => Tuple.Create(status, answer)))
            {
                // Detail 16 with Version = 1 selects the JSON backend. sources gets the keys with
                // their labels stripped, and lat and lng come from the {GPS} placeholder split at
                // its comma.
                var push = new AndroidPush { AppKey = "K1 (Max),K2", Event = "Alarm {Kennung}", Desc = "{Text}", Version = 1 };
                string returncode;
                // The flag is true for every status in the table, 500 included. The outcome shows
                // only in the log: DEBUG for 200, WARN naming the ignored_sources for 207 and 422,
                // and ERROR for 500.
                Assert.True(Perform(16, push, out returncode));
                Assert.Equal("POST http://push.push-backend.example/messages {\"sources\":[\"K1\",\"K2\"],\"title\":\"Alarm 61234567\",\"message\":\"Brand Wohnhaus\",\"lat\":50.11,\"lng\":8.68}", web.Requests.Single());
                Assert.Contains(log.GetEvents(), e => e.Level + " " + e.RenderedMessage == logged);
            }
        }

        [Fact]
        public void CityrufSendsPerRecipientAndStopsAtTheFirstError()
        {
            // A body containing number=222 gets an error text inside a 200 answer, so the action
            // has to detect the failure from the text alone.
            using (var web = new FakeWeb((req, body) => Ok(body.Contains("number=222") ? "Fehler: Nummer unbekannt" : "Nachricht angenommen")))
            {
                string returncode;
                // Success leaves returncode empty. Recipients go out as one POST each, in list
                // order.
                Assert.True(Perform(20, new Cityruf { Message = "{Kennung} {Text}", To = new List<string> { "111", "333" } }, out returncode));
                Assert.Equal("", returncode);
                Assert.Equal("POST http://inetgateway.emessage.de/cgi-bin/funkruf2.cgi number=111&service=1&class=4&language=de&action=SendMessage&message=61234567+Brand+Wohnhaus&remLentext=57", web.Requests[0]);
                Assert.Contains("number=333", web.Requests[1]);

                // 222 is refused first, so 444 is never sent. The two earlier requests plus this
                // one make 3.
                Assert.False(Perform(20, new Cityruf { Message = "x", To = new List<string> { "222", "444" } }, out returncode));
                Assert.Equal("Fehler: Nummer unbekannt", returncode);
                Assert.Equal(3, web.Requests.Count);

                // The plus sign in the number and the umlaut and ampersand in the message are all
                // escaped. The umlaut becomes the single byte %d6.
                Assert.True(Perform(20, new Cityruf { Message = "Öl & Gas", To = new List<string> { "+49555" } }, out returncode));
                Assert.Contains("number=%2b49555&service=1&class=4&language=de&action=SendMessage&message=%d6l+%26+Gas&remLentext=72", web.Requests[3]);
            }
        }

        [Fact]
        public void ProxySettingsSendTheRequestThroughTheGivenProxy()
        {
            using (var web = new FakeWeb((req, body) => Ok(req.Url.Host.Contains("sms77") ? "100" : "<x><success/></x>")))
            {
                // The port of the current default proxy is read before that proxy is replaced. The
                // Proxy settings then name this port, while the new default points at port 1, so
                // only an explicitly configured proxy reaches the handler.
                int port = ((WebProxy)WebRequest.DefaultWebProxy).Address.Port;
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
                var proxy = new Proxy { Active = true, Url = "127.0.0.1", Port = port, User = "u", Pass = "p" };
                string returncode;

                var sms = Sms("sms77");
                sms.ProxySettings = proxy;
                Assert.True(Perform(0, sms, out returncode));
                Assert.True(Perform(14, new Prowling { AppKey = "K1", Event = "e", Desc = "d", ProxySettings = proxy }, out returncode));
                Assert.True(Perform(15, new AndroidPush { AppKey = "K1", Event = "e", Desc = "d", ProxySettings = proxy }, out returncode));
                // Two SMS recipients plus one Prowling request and one AndroidPush request make 4,
                // all routed through the explicit proxy.
                Assert.Equal(4, web.Requests.Count);

                proxy.Active = false;
                // With Active switched off the request must fail. This shows that the explicit
                // proxy, not the default one set above, carried the earlier calls.
                Assert.False(Perform(15, new AndroidPush { AppKey = "K1", Event = "e", Desc = "d", ProxySettings = proxy }, out returncode));
            }
        }
    }
}
