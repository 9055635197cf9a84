using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>update &lt;server config&gt; &lt;local config&gt;: runs the updater as a host would, with this exe's folder
        /// as the app folder and UpdateTemp/ as the staging folder; exits on KillProcess or on Enter.</summary>
        static int Update(string[] args)
        {
            var app = Application.StartupPath + "/";
            var staging = app + "UpdateTemp/";
            var update = new BrowserUpDateClass.Update();
            var killed = new ManualResetEvent(false);
            update.KillProcess += () => killed.Set();
            update.Initialize(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]), app, staging, Application.ExecutablePath);
            Console.WriteLine("checking for updates; press Enter to stop");
            var enter = new Thread(() => Console.ReadLine()) { IsBackground = true };
            enter.Start();
            while (!killed.WaitOne(200) && enter.IsAlive) { }
            Console.WriteLine($"remote files: {update.DllFiletotal}, downloaded: {update.DownloadFileNum}{(killed.WaitOne(0) ? ", UpdatePro started, exiting" : "")}");
            if (Directory.Exists(staging))
                foreach (var file in Directory.GetFiles(staging)) Console.WriteLine("staged: " + file);
            if (killed.WaitOne(0)) Environment.Exit(0); // KillProcess ends the host, with the updater's thread
            return 0;
        }
    }
}
