/*
 * Tests the updater end to end against a loopback HTTP server that serves a remote config and the
 * files it lists. Each instance gets a fresh temp folder and a unique download folder name, then
 * calls Start to write the configs and call Initialize. Tests follow the updater's progress by
 * polling files, counters and the KillProcess signal, and answer its prompt from the test thread.
 * UpdatePro.exe is copied beside the test host in the constructor; it does the final copying,
 * which is why some checks wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BrowserUpDateClass;
using StandIns;
using WhiteHatBoxPack;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins the WinForms collection, so these tests never run in parallel with other tests that
    /// show forms.
    /// </summary>
    [Collection("winforms")]
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// The trailing slash matters because every path below is built by concatenation, such as
        /// dir + "app" and dir + "server.json".
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// This unique folder name is used as the QuotePath of entries meant to download straight
        /// into a folder under the host's startup path; Downloaded resolves it and Dispose deletes
        /// it.
        /// </summary>
        readonly string quote = "q" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Keys are request paths with their leading "/"; the server answers any other path with an
        /// empty body.
        /// </summary>
        readonly Dictionary<string, string> files = new Dictionary<string, string>();
        readonly List<string> configs = new List<string> { "remote.json" };
        readonly LoopbackHttpServer server;
        readonly Update update = new Update();
        readonly ManualResetEvent killed = new ManualResetEvent(false);

        public UpdateTests()
        {
            Directory.CreateDirectory(dir + "app");
            // Port 0 lets the server choose a free port, which Url reads back. The lambda reads
            // files on each request, so entries added later by Start are still served.
            server = new LoopbackHttpServer(0, r => files.TryGetValue(r.Path, out var body) ? body : "");
            update.KillProcess += () => killed.Set();
            // The updater starts UpdatePro.exe from the host exe's folder, which here is the test host's.
            File.Copy(MailServer.Repo("stubs/UpdatePro/bin/Debug/net48/UpdatePro.exe"), Path.Combine(Application.StartupPath, "UpdatePro.exe"), true);
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(Downloaded(""))) Directory.Delete(Downloaded(""), true);
        }

        string Url(string name) => "http://127.0.0.1:" + server.Port + "/" + name;

        /// <summary>Serves a remote config of (file, md5, quote path, note) entries and starts the updater.</summary>
        void Start(string localConfig, params (string name, string md5, string quotePath, string note)[] entries)
        {
            // Every served body is "content of " plus the name, the same text that Md5 hashes. So
            // an entry given Md5(name) matches its download, while "new" or "m3" does not.
            foreach (var e in entries) files["/" + e.name] = "content of " + e.name;
            // The serialized JSON is also what the first test expects local.json to hold once
            // UpdatePro has copied the remote config over it.
            files["/remote.json"] = Newtonsoft.Json.JsonConvert.SerializeObject(entries.Select(e =>
                new Dictionary<string, string> { ["WebsitAeddress"] = Url(e.name), ["MD5"] = e.md5, ["QuotePath"] = e.quotePath, ["UpDateMes"] = e.note }));
            File.WriteAllText(dir + "server.json", Newtonsoft.Json.JsonConvert.SerializeObject(configs.Select(c => new { ServerConfigurationFilePath = Url(c) })));
            File.WriteAllText(dir + "local.json", localConfig);
            // Initialize returns before the prompt is answered, because Answer and WaitFor poll
            // for the updater's progress afterwards on this same thread.
            update.Initialize(dir + "server.json", dir + "local.json", dir + "app/", dir + "load/", dir + "app/none.exe");
        }

        /// <summary>Waits for the update prompt, answers it, and gives back the notes it showed.</summary>
        static string Answer(DialogResult result)
        {
            // Polls for up to 300 × 100 ms, which is 30 s.
            for (int i = 0; i < 300; i++)
            {
                var alert = Application.OpenForms.OfType<FormAlert>().FirstOrDefault(f => f.Visible);
                if (alert != null)
                {
                    string notes = null;
                    // The alert belongs to the updater's UI thread, so it is read and answered
                    // through Invoke. Setting DialogResult closes the modal prompt.
                    alert.Invoke((Action)(() => { notes = alert.Controls.Find("txtNotes", true)[0].Text; alert.DialogResult = result; }));
                    return notes;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no update prompt");
        }

        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++) Thread.Sleep(100);
            // Checks the condition once more after the loop, so a timeout fails as an assertion
            // instead of passing silently.
            Assert.True(condition());
        }

        static string Md5(string name) => string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("content of " + name)).Select(b => b.ToString("x2")));

        string Downloaded(string name) => Application.StartupPath + "/" + quote + "/" + name;

        [Fact]
        public void Yes_downloads_dat_files_stages_dlls_and_hands_them_to_UpdatePro()
        {
            // d.dll's content is not what its MD5 says, so it is not staged
            Start("[{\"MD5\":\"old\"}]", ("a.dll", Md5("a.dll"), "", "Fixes the login"), ("b.dat", "new", quote, ""), ("c.xml", Md5("c.xml").ToUpper(), "", "New settings"), ("d.dll", "new", "", ""));
            // The notes list only non-empty UpdateMes values, each quoted and ended by CRLF, which
            // leaves out b.dat and d.dll.
            Assert.Equal("\"Fixes the login\"\r\n\"New settings\"\r\n", Answer(DialogResult.Yes));
            Assert.True(killed.WaitOne(30000));
            Assert.Equal("content of b.dat", File.ReadAllText(Downloaded("b.dat")));
            Assert.Equal("content of a.dll", File.ReadAllText(dir + "load/a.dll"));
            // All four remote entries are counted, but only three count as downloads.
            Assert.Equal(4, update.DllFiletotal);
            Assert.Equal(3, update.DownloadFileNum);
            // UpdatePro copies the staged files to their targets and the remote config over the local one
            WaitFor(() => File.Exists(dir + "app/c.xml"));
            Assert.Equal("content of a.dll", File.ReadAllText(dir + "app/a.dll"));
            WaitFor(() => File.ReadAllText(dir + "local.json") == files["/remote.json"]);
            Assert.False(File.Exists(dir + "load/d.dll") || File.Exists(dir + "app/d.dll"));
        }

        [Fact]
        public void No_stages_nothing()
        {
            // b.png downloads to its QuotePath folder even though the answer is No. a.dll is never
            // staged, and the 3 s sleep gives a late staging or KillProcess time to show up.
            Start("[{\"MD5\":\"old\"}]", ("a.dll", "new", "", "Fixes"), ("b.png", "new", quote, ""));
            Answer(DialogResult.No);
            Thread.Sleep(3000);
            Assert.False(killed.WaitOne(0));
            Assert.False(File.Exists(dir + "load/a.dll"));
            Assert.True(File.Exists(Downloaded("b.png")));
            Assert.Equal(1, update.DownloadFileNum);
        }

        [Fact]
        public void Matching_md5_updates_nothing_and_a_broken_local_config_updates_everything()
        {
            // The local MD5 "same" equals the remote one, so nothing is fetched. The fetched
            // remote config appearing in load/ marks that the updater has finished comparing.
            Start("[{\"MD5\":\"same\"}]", ("b.dat", "same", quote, ""));
            WaitFor(() => File.Exists(dir + "load/remote.json"));
            Thread.Sleep(3000);
            Assert.Equal(1, update.DllFiletotal);
            Assert.Equal(0, update.DownloadFileNum);
            Assert.False(File.Exists(Downloaded("b.dat")));

            var again = new Update();
            // The local config is truncated JSON, so it cannot be parsed, and the test expects
            // b.dat to be downloaded as if nothing were current.
            File.WriteAllText(dir + "local.json", "[{\"MD5\":");
            again.Initialize(dir + "server.json", dir + "local.json", dir + "app/", dir + "load/", dir + "app/none.exe");
            WaitFor(() => File.Exists(Downloaded("b.dat")));
            WaitFor(() => again.DownloadFileNum == 1);
        }

        [Fact]
        public void A_named_local_entry_is_compared_with_its_own_file_and_each_server_config_is_handled_once()
        {
            // the local config as UpdatePro leaves it, a copy of a server config: b.dat is current, c.dat is not
            configs.Add("empty.json");
            // A second server config with no entries, whose copy in load/ shows that both configs
            // have been handled.
            files["/empty.json"] = "[]";
            // The local entries carry WebsitAeddress, so each is matched with its own remote file:
            // b.dat's m2 matches, while c.dat's "old" differs from m3.
            Start("[{\"WebsitAeddress\":\"" + Url("b.dat") + "\",\"MD5\":\"m2\"},{\"WebsitAeddress\":\"" + Url("c.dat") + "\",\"MD5\":\"old\"}]",
                ("b.dat", "m2", quote, ""), ("c.dat", "m3", quote, ""));
            WaitFor(() => File.Exists(dir + "load/empty.json"));
            Thread.Sleep(3000);
            Assert.True(File.Exists(Downloaded("c.dat")));
            Assert.False(File.Exists(Downloaded("b.dat")));
            Assert.Equal(1, update.DownloadFileNum); // the second config does not fetch c.dat again
        }
    }
}
