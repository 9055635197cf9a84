/*
 * Exercises the extension manager end to end against a loopback HTTP server whose responses come
 * from the Files dictionary. ExtensionHost builds unpacked, zipped and CRX3 extensions in temp
 * folders, rewrites the Configs folder under the application's startup path, installs the URL and
 * sync callbacks and then calls ExtensionHelper.Init. Each test that depends on config state calls
 * ExtensionHost.Init first, because that replaces center.json and the sync dictionary the
 * callbacks return. Results are checked through the files the manager writes: package zips under
 * Packages, unpacked copies under Extensions, and the JSON configs. UI tests find controls by
 * name, drive them on a window thread and answer dialogs automatically.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BeldaNix.ExtensionMgr;
using BeldaNix.ExtensionMgr.Controls;
using BeldaNix.ExtensionMgr.Models;
using BeldaNix.ExtensionMgr.Utils;
using Newtonsoft.Json;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>The host's part for 010: the extension center served on 127.0.0.1, the three callbacks and Init.
    /// 010 keeps its state under the host exe's folder, which here is the test host's.</summary>
    public static class ExtensionHost
    {
        /// <summary>
        /// Package, Unpacked and Config all read below this folder, and Init writes its Configs
        /// subfolder.
        /// </summary>
        public static readonly string Base = Path.Combine(Application.StartupPath, "Extension");
        /// <summary>
        /// Maps a request path to a response body, and any path not added here is answered with an
        /// empty body. Tests add their entries before Init so that the manager's downloads after
        /// Init can find them.
        /// </summary>
        public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>
        /// The lambda looks up r.Path in Files on every request, so entries added after the server
        /// is created are still served. Url reads the port back from Center.Port.
        /// </summary>
        public static readonly LoopbackHttpServer Center = new LoopbackHttpServer(0, r => Files.TryGetValue(r.Path, out var body) ? body : new byte[0]);
        /// <summary>
        /// Returned by the read-sync callback and mapping an extension id to its enabled flag. Init
        /// replaces it with each test's dictionary.
        /// </summary>
        public static Dictionary<string, bool> Sync = new Dictionary<string, bool>();
        /// <summary>
        /// Holds the last JSON the manager passed to the update-sync callback. The card test
        /// deserializes it to check the enabled flag.
        /// </summary>
        public static string LastSync;

        public static string Url(string path) => "http://127.0.0.1:" + Center.Port + path;

        /// <summary>
        /// Returns a 64x64 square of a single colour as PNG bytes. These serve as icon files inside
        /// extensions and as icon responses from the center.
        /// </summary>
        public static byte[] Png(Color color)
        {
            using (var bmp = new Bitmap(64, 64))
            using (var ms = new MemoryStream())
            {
                // Clears the whole bitmap to the colour, and its Graphics is released before the
                // bitmap is encoded.
                using (var g = Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>An unpacked extension: manifest.json and a root icon.</summary>
        public static string MakeExtension(string name, string manifestIcons = "{\"128\":\"icon128.png\"}")
        {
            // Creates a new GUID-named temp folder on every call, so extensions made by different
            // tests never share files.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ext-" + Guid.NewGuid().ToString("N"))).FullName;
            // The description is the name followed by " does tests", which the folder test
            // compares. manifestIcons is inserted as raw JSON, so callers pass an object literal,
            // with {} meaning no icons.
            File.WriteAllText(Path.Combine(folder, "manifest.json"), "{\"name\":\"" + name + "\",\"description\":\"" + name + " does tests\",\"manifest_version\":3,\"icons\":" + manifestIcons + "}");
            // The file on disk is always icon128.png, whatever manifestIcons names. The
            // manifest-rules test relies on this by pointing one icon entry at a file that does
            // not exist.
            File.WriteAllBytes(Path.Combine(folder, "icon128.png"), Png(Color.Blue));
            return folder;
        }

        /// <summary>
        /// Zips the folder's contents without the folder itself, so manifest.json sits at the zip
        /// root, and returns the bytes.
        /// </summary>
        public static byte[] Zip(string folder)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            ZipFile.CreateFromDirectory(folder, path);
            return File.ReadAllBytes(path);
        }

        /// <summary>A CRX3 file: "Cr24", version 3, a header block, then the zip.</summary>
        public static byte[] Crx3(byte[] zip)
        {
            // The header content is arbitrary. A reader only needs its length field to know how
            // many bytes to skip before the zip.
            var header = Encoding.ASCII.GetBytes("signed header bytes");
            // The layout is 4 magic bytes, then version 3 and the header length as 4-byte integers
            // in machine byte order, then the header, then the zip. With this 19-byte header, the
            // zip starts at offset 4 + 4 + 4 + 19 = 31.
            return Encoding.ASCII.GetBytes("Cr24").Concat(BitConverter.GetBytes(3)).Concat(BitConverter.GetBytes(header.Length)).Concat(header).Concat(zip).ToArray();
        }

        /// <summary>Fresh Configs (the shipped plain files, center.json with the given entries), callbacks, Init.</summary>
        public static void Init(Dictionary<string, ExtensionInfo> center, Dictionary<string, bool> sync)
        {
            // Configs lives under Base, the folder the manager reads from.
            var configs = Path.Combine(Base, "Configs");
            Directory.CreateDirectory(configs);
            // Repo walks up from the test binaries to the repository. Every shipped file in the
            // folder of center.json is copied over, replacing copies left by earlier tests.
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(MailServer.Repo("BeldaNix.ExtensionMgr/Extension/Configs/center.json"))))
                File.Copy(file, Path.Combine(configs, Path.GetFileName(file)), true);
            // Only center.json is then overwritten with this test's entries, serialized as a map
            // from id to ExtensionInfo.
            File.WriteAllText(Path.Combine(configs, "center.json"), JsonConvert.SerializeObject(center));
            // Set before the callbacks and Init, so the first read already returns this test's
            // flags.
            Sync = sync;
            // The template keeps a {0} placeholder for the id, and the Files keys use the same "/"
            // + id + ".zip" form.
            ExtensionDeleteHelper.SetFuncGetExtensionUrl(() => Url("/{0}.zip"));
            ExtensionDeleteHelper.SetFuncReadExtensionSyncData(() => Sync);
            // Records the JSON and reports success by returning true.
            ExtensionDeleteHelper.SetFuncUpdateExtensionSyncData(json => { LastSync = json; return true; });
            // Runs last, after the configs and all three callbacks are in place.
            ExtensionHelper.Init(null, null);
        }

        /// <summary>
        /// Locates an extension's package zip, its unpacked folder and a named JSON config, all
        /// under Base.
        /// </summary>
        public static string Package(string id) => Path.Combine(Base, "Packages", id + ".zip");
        public static string Unpacked(string id) => Path.Combine(Base, "Extensions", id);
        public static string Config(string name) => File.ReadAllText(Path.Combine(Base, "Configs", name + ".json"));

        /// <summary>
        /// Polls every 100 ms up to seconds * 10 times (200 tries, about 20 s, by default). It then
        /// asserts the condition once more, so a timeout fails the test.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so window tests do not overlap.
    /// </summary>
    [Collection("winforms")]
    public class ExtensionMgrTests
    {
        /// <summary>
        /// Builds a center entry whose icon URL points at "/{id}.png" on the loopback server.
        /// </summary>
        static ExtensionInfo Info(string id, string name) => new ExtensionInfo { EId = id, Name = name, Description = name + " from the center", Author = "Maker", Icon = ExtensionHost.Url("/" + id + ".png") };

        [Fact]
        public void Init_downloads_enabled_center_packages_and_the_manager_shows_both_lists_with_icons()
        {
            // A random suffix keeps this test's packages and config entries apart from those of
            // earlier runs in the same folder.
            var id = "center" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ExtensionHost.Files["/" + id + ".zip"] = ExtensionHost.Zip(ExtensionHost.MakeExtension("Center One"));
            ExtensionHost.Files["/" + id + ".png"] = ExtensionHost.Png(Color.Red);
            // There are two center entries, but only the first is enabled in the sync data and
            // only its zip and icon are served.
            ExtensionHost.Init(new Dictionary<string, ExtensionInfo> { [id] = Info(id, "Center One"), ["other" + id] = Info("other" + id, "Center Two") },
                new Dictionary<string, bool> { [id] = true });
            // The package arrives after Init returns, so the test waits for the unpacked manifest
            // before checking anything else.
            ExtensionHost.WaitFor(() => File.Exists(Path.Combine(ExtensionHost.Unpacked(id), "manifest.json")));
            Assert.True(File.Exists(ExtensionHost.Package(id)));
            Assert.True(ExtensionHelper.GetExtensionEnableStatus(id, false));

            // Adds a local extension with a null image, so the manager window shows center and
            // local cards together.
            Assert.True(ExtensionHelper.AddLocalExtension(ExtensionEntity.FromFolder(ExtensionHost.MakeExtension("Local One"), "Local One", "Local One does tests", null), out string error), error);

            var form = new FormExtensionMgr();
            Ui.ShowAndClose(form, () =>
            {
                // Cards and their parts are found by control name. Center Two still gets a card
                // even though no package was served for it.
                var cards = form.Controls.Find("UCExtensionItem", true).Cast<UCExtensionItem>().ToList();
                var names = cards.Select(c => c.Controls.Find("labName", true)[0].Text).ToList();
                Assert.Contains("Center One", names);
                Assert.Contains("Center Two", names);
                Assert.Contains("Local One", names);
                var center = cards.Single(c => c.Controls.Find("labName", true)[0].Text == "Center One");
                // The icon is the red PNG served at the entry's Icon URL.
                Assert.NotNull(((PictureBox)center.Controls.Find("picIcon", true)[0]).Image);
                Assert.True(((CheckBox)center.Controls.Find("cbEnable", true)[0]).Checked);
                // The remove panel is hidden on a center card.
                Assert.False(center.Controls.Find("panelBtnRemove", true)[0].Visible);
            });
            // the fetched icons are cached as base64 PNG
            Assert.Contains(id, JsonConvert.DeserializeObject<Dictionary<string, string>>(ExtensionHost.Config("icon")).Keys);
        }

        [Fact]
        public void Add_from_a_folder_a_crx_and_a_zip_reads_the_manifest_and_keeps_a_package()
        {
            // Empty center and sync data mean only local extensions are involved.
            ExtensionHost.Init(new Dictionary<string, ExtensionInfo>(), new Dictionary<string, bool>());
            var folder = ExtensionHost.MakeExtension("Folder Ext");
            // Reads the title, description and icon path from the folder's manifest, and image is
            // a full path ending in icon128.png.
            Assert.True(ExtensionHelper.CheckFolderExtension(folder, out string title, out string description, out string image, out string error), error);
            Assert.Equal(("Folder Ext", "Folder Ext does tests"), (title, description));
            Assert.Equal("icon128.png", Path.GetFileName(image));
            var entity = ExtensionEntity.FromFolder(folder, title, description, image);
            Assert.True(ExtensionHelper.AddLocalExtension(entity, out error), error);
            // The added entity must have a package zip on disk. The out path itself is not checked
            // here.
            Assert.True(ExtensionHelper.CheckExtensionExist(entity.ID, true, out string package));
            using (var zip = ZipFile.OpenRead(ExtensionHost.Package(entity.ID)))
                Assert.Contains("manifest.json", zip.Entries.Select(e => e.FullName));
            Assert.Contains("Folder Ext", ExtensionHost.Config("local"));

            // The .crx is built by Crx3, so reading it requires skipping the header to reach the
            // zip.
            var crx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".crx");
            File.WriteAllBytes(crx, ExtensionHost.Crx3(ExtensionHost.Zip(ExtensionHost.MakeExtension("Crx Ext"))));
            Assert.True(ExtensionHelper.CheckCrxExtension(crx, out title, out description, out image, out error), error);
            Assert.Equal("Crx Ext", title);
            var fromCrx = ExtensionEntity.FromFile(crx, title, description, image);
            Assert.True(ExtensionHelper.AddLocalExtension(fromCrx, out error), error);
            Assert.True(ExtensionHelper.CheckExtensionExist(fromCrx.ID, true, out _));

            var zipFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(zipFile, ExtensionHost.Zip(ExtensionHost.MakeExtension("Zip Ext")));
            // CheckCrxExtension also accepts a plain zip with no CRX header.
            Assert.True(ExtensionHelper.CheckCrxExtension(zipFile, out title, out _, out _, out error), error);
            Assert.Equal("Zip Ext", title);
        }

        [Fact]
        public void Manifest_rules_and_their_errors()
        {
            // The manifest lists a 48 icon that exists and a 16 icon that does not, and
            // icon128.png is the one reported.
            var folder = ExtensionHost.MakeExtension("Small Icon", "{\"48\":\"icon128.png\",\"16\":\"x.png\"}");
            Assert.True(ExtensionHelper.CheckFolderExtension(folder, out _, out _, out string image, out _));
            Assert.Equal("icon128.png", Path.GetFileName(image));
            // With an empty icons object the check still succeeds, and image is the empty string.
            Assert.True(ExtensionHelper.CheckFolderExtension(ExtensionHost.MakeExtension("No Icon", "{}"), out string title, out _, out image, out _));
            Assert.Equal(("No Icon", ""), (title, image));

            Assert.False(ExtensionHelper.CheckFolderExtension("/no/such/folder", out _, out _, out _, out string error));
            Assert.Equal("The directory does not exist!", error);
            File.Delete(Path.Combine(folder, "manifest.json"));
            Assert.False(ExtensionHelper.CheckFolderExtension(folder, out _, out _, out _, out error));
            Assert.Equal("The manifest file does not exist!", error);
            Assert.False(ExtensionHelper.CheckCrxExtension("/no/such.crx", out _, out _, out _, out error));
            // Only a Chrome Web Store detail URL passes the URL check.
            Assert.False(ExtensionHelper.CheckChromeExtensionUrlVaild("https://example.test/detail/x", out error));
            Assert.True(ExtensionHelper.CheckChromeExtensionUrlVaild("https://chromewebstore.google.com/detail/name/abc", out _));
        }

        [Fact]
        public void Enable_disable_and_remove_a_local_extension()
        {
            // Empty center and sync data mean only this local extension is involved.
            ExtensionHost.Init(new Dictionary<string, ExtensionInfo>(), new Dictionary<string, bool>());
            var entity = ExtensionEntity.FromFolder(ExtensionHost.MakeExtension("Toggle Ext"), "Toggle Ext", "", null);
            Assert.True(ExtensionHelper.AddLocalExtension(entity, out string error), error);
            // Enabling unpacks the package into Extensions/{id} and records true under the id in
            // config.json. Disabling deletes that folder and records false.
            ExtensionHelper.SetExtensionEnableStatus(entity.ID, true, true);
            Assert.True(File.Exists(Path.Combine(ExtensionHost.Unpacked(entity.ID), "manifest.json")));
            Assert.True(JsonConvert.DeserializeObject<Dictionary<string, bool>>(ExtensionHost.Config("config"))[entity.ID]);
            ExtensionHelper.SetExtensionEnableStatus(entity.ID, true, false);
            Assert.False(Directory.Exists(ExtensionHost.Unpacked(entity.ID)));
            Assert.False(JsonConvert.DeserializeObject<Dictionary<string, bool>>(ExtensionHost.Config("config"))[entity.ID]);

            // Enabled again so that removal also has an unpacked folder to delete.
            ExtensionHelper.SetExtensionEnableStatus(entity.ID, true, true);
            Assert.True(ExtensionHelper.RemoveLocalExtension(entity.ID));
            Assert.False(File.Exists(ExtensionHost.Package(entity.ID)));
            Assert.False(Directory.Exists(ExtensionHost.Unpacked(entity.ID)));
            Assert.DoesNotContain(entity.ID, ExtensionHost.Config("local"));
            Assert.DoesNotContain(entity.ID, ExtensionHost.Config("config"));
            // A second removal of the same id returns false.
            Assert.False(ExtensionHelper.RemoveLocalExtension(entity.ID));
        }

        /// <summary>A user's click on the box.</summary>
        static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

        [Fact]
        public void A_center_card_asks_first_then_downloads_the_missing_package_and_enables_it()
        {
            // A random suffix keeps this test's package and config entries apart from those of
            // other runs.
            var id = "card" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ExtensionHost.Files["/" + id + ".zip"] = ExtensionHost.Zip(ExtensionHost.MakeExtension("Card Ext"));
            // The center entry has no sync flag and no package yet, so enabling it has to download
            // the zip.
            ExtensionHost.Init(new Dictionary<string, ExtensionInfo> { [id] = Info(id, "Card Ext") }, new Dictionary<string, bool>());
            // Collects the texts of the AntdUI modals shown while the first click is answered No.
            var questions = new List<string>();
            // These defaults fail the asserts if the Shown handler never runs.
            bool refused = true, enabled = false;
            // the card lives on its window's thread, as in a host
            Ui.Run(() =>
            {
                var form = new Form();
                var card = new UCExtensionItem(id, false, "Card Ext", "", null, "Maker");
                form.Controls.Add(card);
                var cb = (CheckBox)card.Controls.Find("cbEnable", true)[0];
                // BeginInvoke defers the clicks until after Shown returns, so the dialogs open
                // while the message loop is running.
                form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                {
                    // The first click is answered No, so the box must stay unchecked and no
                    // package may be downloaded.
                    using (Ui.AnswerDialogs(DialogResult.No, d => { if (d.Name == "AntdUIModal") questions.Add(d.Controls.Find("content", true)[0].Text); }))
                        Click(cb);
                    refused = !cb.Checked && !File.Exists(ExtensionHost.Package(id));
                    // The second click is answered OK, so the package is downloaded and the box
                    // ends up checked.
                    using (Ui.AnswerDialogs(DialogResult.OK))
                        Click(cb);
                    enabled = cb.Checked;
                    form.Close();
                }));
                // Runs the message loop on this thread until form.Close ends it.
                Application.Run(form);
            });
            Assert.True(refused);
            Assert.True(enabled);
            Assert.Contains("enable this extension", questions.Single());
            Assert.True(File.Exists(Path.Combine(ExtensionHost.Unpacked(id), "manifest.json")));
            // The enable is also pushed through the update-sync callback with true for the id.
            Assert.True(JsonConvert.DeserializeObject<Dictionary<string, bool>>(ExtensionHost.LastSync)[id]);
        }

        [Fact]
        public void Add_from_a_chrome_web_store_url_identifies_and_downloads_it_through_the_proxy_setting()
        {
            // A subfolder named by the extension id holds the unpacked extension that the local
            // store serves.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"))).FullName;
            var id = "abcdefghijklmnopabcdefghijklmnop";
            Directory.Move(ExtensionHost.MakeExtension("Store Ext"), Path.Combine(root, id));
            var pem = Path.Combine(root, "c.pem");
            var pfx = Path.Combine(root, "c.pfx");
            // openssl creates a one-day self-signed certificate naming the store host names, then
            // packs the key and certificate into a PKCS#12 file with password x.
            foreach (var args in new[] { $"req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=stand-in -addext subjectAltName=DNS:chromewebstore.google.com,DNS:chrome.google.com,DNS:clients2.google.com -keyout \"{root}/k.pem\" -out \"{pem}\"",
                $"pkcs12 -export -out \"{pfx}\" -inkey \"{root}/k.pem\" -in \"{pem}\" -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }).WaitForExit();
            ExtensionHost.Init(new Dictionary<string, ExtensionInfo>(), new Dictionary<string, bool>());

            // The proxy and certificate check are process-wide, so both are saved and restored in
            // finally.
            var savedProxy = WebRequest.DefaultWebProxy;
            var savedCheck = ServicePointManager.ServerCertificateValidationCallback;
            using (var store = ChromeWebStore.Start(0, root, new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx, "x")))
            {
                WebRequest.DefaultWebProxy = new WebProxy(store.ProxyUrl, true);
                // Accepts any server certificate while the store runs, because this run's
                // certificate is self-signed.
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the certificate made for this run
                try
                {
                    var url = "https://chromewebstore.google.com/detail/store-ext/" + id;
                    // eid comes back equal to the id at the end of the URL.
                    Assert.True(ExtensionHelper.CheckChromeExtension(url, out string title, out string description, out string image, out string eid, out string error), error);
                    Assert.Equal(("Store Ext", "Store Ext does tests", id), (title, description, eid));
                    // The icon URL is the one the local store reports for the id.
                    Assert.Equal("https://chromewebstore.google.com/icon/" + id + ".png", image);
                    Assert.NotNull(ExtensionHelper.GetExtensionIcon(id, image));

                    // Adding by URL downloads the package through the proxy into
                    // Packages/{id}.zip.
                    Assert.True(ExtensionHelper.AddLocalExtension(ExtensionEntity.FromUrl(url, title, description, image, eid), out error), error);
                    using (var zip = ZipFile.OpenRead(ExtensionHost.Package(id)))
                        Assert.Contains("manifest.json", zip.Entries.Select(e => e.FullName));
                    Assert.Contains("Store Ext", ExtensionHost.Config("local"));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = savedProxy;
                    ServicePointManager.ServerCertificateValidationCallback = savedCheck;
                }
            }
        }

        [Fact]
        public void A_download_shows_its_progress_window_and_cancel_deletes_the_partial_file()
        {
            // Port 0 lets the listener take a free port. The thread serves one connection that
            // promises 100000000 bytes but writes 4 KB every 50 ms, at most 600 times (about 2.4
            // MB over 30 s), so the download is still running when it is cancelled.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100000000\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    // An IOException ends the writes once the client cancels and closes the
                    // connection.
                    try { for (int i = 0; i < 600; i++) { stream.Write(new byte[4096], 0, 4096); Thread.Sleep(50); } }
                    catch (IOException) { }
                }
            }) { IsBackground = true }.Start();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".crx");
            // ShowDownloadForm makes StartDownload open a DownloadFileForm, which the second
            // thread looks for.
            var helper = new DownloadFileHelper("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/big.crx", path) { ShowDownloadForm = true };
            string progress = null;
            new Thread(() =>
            {
                // Waits for the progress window and for some bytes on disk, then one more second
                // for the label to update. It then reads the label and clicks Cancel on the form's
                // own thread through Invoke.
                ExtensionHost.WaitFor(() => Application.OpenForms.OfType<DownloadFileForm>().Any() && File.Exists(path) && new FileInfo(path).Length > 0);
                Thread.Sleep(1000);
                var form = Application.OpenForms.OfType<DownloadFileForm>().First();
                form.Invoke((Action)(() =>
                {
                    progress = form.Controls.Find("labelXCompleteSize", true)[0].Text;
                    ((AntdUI.Button)form.Controls.Find("btnCancel", true)[0]).PerformClick();
                }));
            }) { IsBackground = true }.Start();
            // Returns only after the cancel, and by then progress has been read.
            helper.StartDownload("big.crx");
            listener.Stop();
            // The completed-size label shows a KB figure.
            Assert.Contains("KB", progress);
            Assert.False(helper.IsDownloadSuccess);
            // Cancelling deletes the partial file.
            Assert.False(File.Exists(path));

            // the window is gone when the title comes
            var closed = new DownloadFileForm("big.crx");
            // Updating the title of a disposed window must not throw.
            closed.Dispose();
            closed.UpdateDownloadTitle("big.crx done");

            // a saved part, and a server that ignores the range and sends the whole file
            var body = Encoding.ASCII.GetBytes("the whole package");
            ExtensionHost.Files["/resume.crx"] = body;
            // The first 4 bytes are already on disk, but the server ignores ranges and sends the
            // whole body. The result must equal the body, not those 4 bytes followed by the full
            // body.
            File.WriteAllBytes(path, body.Take(4).ToArray());
            Assert.True(new WebDownloadFile().DownloadFile(ExtensionHost.Url("/resume.crx"), path));
            Assert.Equal(body, File.ReadAllBytes(path));
        }
    }
}
