// Stand-in for radio-recorder.exe, which records a sound card line to an MP3 file and is not in
// this repository: it takes the same arguments (-device= -line= -dir= -sr= -br= -v= -filename=
// -duration=) and writes the named file into -dir, without sound.
using System;
using System.Collections.Generic;
using System.IO;

namespace RadioRecorder
{
    static class Program
    {
        static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            foreach (string arg in args)
                options[arg.Split('=')[0]] = arg.Substring(arg.IndexOf('=') + 1);

            string dir, file;
            if (!options.TryGetValue("-dir", out dir) || !options.TryGetValue("-filename", out file))
            {
                Console.Error.WriteLine("-dir und -filename werden benötigt");
                return 1;
            }

            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, file), "");
            Console.WriteLine("{0}: {1} ({2}) nach {3}, {4} s", options["-device"], options["-line"], file, dir, options["-duration"]);
            return 0;
        }
    }
}
