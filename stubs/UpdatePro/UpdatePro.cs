// Stand-in for UpdatePro.exe, the outside updater program that BrowserUpDateClass starts next to the host exe.
// Arguments: true "<exe to restart>" then one group per file: "<note>"|"<staged file>"|"<target file>"|"<staged config>"|"<local config>".
// It copies each staged file that exists to its target, then the staged config over the local config, then starts the exe.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace StandIns
{
    public static class UpdatePro
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "true") return 2;
            foreach (var group in args.Skip(2))
            {
                var fields = group.Split('|').Select(f => f.Trim('"')).ToArray();
                if (fields.Length < 5) continue;
                Copy(fields[1], fields[2]);
                Copy(fields[3], fields[4]);
            }
            if (File.Exists(args[1])) Process.Start(args[1]);
            return 0;
        }

        static void Copy(string from, string to)
        {
            if (!File.Exists(from)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(to)));
            File.Copy(from, to, true);
            Console.WriteLine("UpdatePro: " + from + " -> " + to);
        }
    }
}
