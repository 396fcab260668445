// Stand-in for the update server updates.example (see Program.cs). It holds no key of the
// product: the signature it hands out is a plain SHA-1 hash, which the updater's check refuses.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Servers
{
    static class UpdateServer
    {
        const string Base = "http://updates.example/download/";

        /// <summary>The changelog (-changes, by default changes.xml beside the program): the newest version comes first.</summary>
        static string ChangesFile
        {
            get { return Program.Options["-changes"]; }
        }

        static string NewestVersion()
        {
            var doc = new XmlDocument();
            doc.Load(ChangesFile);
            return doc.GetElementsByTagName("version")[0].Attributes["name"].Value;
        }

        /// <summary>The setup file of a version: its name repeated up to 1 MiB.</summary>
        static byte[] Setup(string name)
        {
            var setup = new byte[1024 * 1024];
            byte[] text = Encoding.ASCII.GetBytes(name + "\n");
            for (int i = 0; i < setup.Length; i++)
                setup[i] = text[i % text.Length];
            return setup;
        }

        public static Response Answer(Request req)
        {
            string path = req.Url.AbsolutePath;
            if (req.Method == "POST" && path == "/update.php")
            {
                var form = req.Form;
                string version, arch;
                if (!form.TryGetValue("version", out version) || version == "" || !form.TryGetValue("arch", out arch) || arch == "")
                    return new Response(200, "SERVER ERROR: version und arch werden benötigt");

                string newest = NewestVersion();
                if (new Version(version) >= new Version(newest))
                    return new Response(200, "FALSE");

                string setup = string.Format("RadioOperator-setup-{0}-{1}.exe", newest, arch);
                string signature = Convert.ToBase64String(SHA1.Create().ComputeHash(Setup(setup)));
                return new Response(200, string.Join("\n", newest, Base + setup, signature, Base + "changes.xml"));
            }
            if (path == "/download/changes.xml")
                return new Response(200, File.ReadAllText(ChangesFile)) { ContentType = "text/xml; charset=utf-8" };
            if (path.StartsWith("/download/RadioOperator-setup-"))
                return new Response(200, "") { ContentType = "application/octet-stream", Body = Setup(path.Substring(10)) };
            return new Response(404, "Nicht gefunden: " + path);
        }
    }
}
