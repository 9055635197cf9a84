/*
 * Keeps files beside the application in step with server-side JSON manifests. Initialize stores
 * the paths, runs one check pass at once, and then repeats the pass every ten minutes from a
 * timer. Each pass runs on a background thread. It reads a local list of manifest URLs, downloads
 * each manifest into the staging folder, and compares the manifest's MD5 values with the local
 * configuration, or takes every entry if that configuration does not parse. Queued dat and png
 * files go straight to their destination; queued dll and xml files are offered to the user as
 * update notes and, if accepted, are staged and MD5-checked before UpdatePro.exe is started and
 * KillProcess is raised. DownLoadFileList persists across passes until Initialize runs again, so
 * each manifest address is queued at most once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Linq;
using System.Reflection;
using WhiteHatBoxPack;
using System.Security.Policy;

namespace BrowserUpDateClass
{
    /// <summary>
    /// All instance state is written by the background pass that UpdateDll starts. The per-manifest
    /// lists are cleared for each manifest, while DownLoadFileList and UpdateFailed keep growing
    /// until Initialize replaces them, and DownloadFileNum is never reset here.
    /// </summary>
    public class Update
    {
        bool FileExists = false;

        /// <summary>
        /// Set to the entry count of the manifest last read, whether or not any entry gets queued.
        /// In the compare branch it is set again for every local entry, with the same value.
        /// </summary>
        public int DllFiletotal = 0;
        public int DatFiletotal = 0;

        /// <summary>
        /// Counts successful dat/png downloads and MD5-verified dll/xml downloads over the object's
        /// whole life, because Initialize does not reset it.
        /// </summary>
        public int DownloadFileNum = 0;

        /// <summary>
        /// Hold the local configuration entry being compared. The address is null when that entry
        /// has no WebsitAeddress, and the update test then lets it match every server entry.
        /// </summary>
        private string MoBanmd5 = "";
        private string MoBanAddress = "";

        /// <summary>
        /// Hold the server manifest entry currently examined. They are scratch values, overwritten
        /// for each entry, and keep the last entry's values after the loop.
        /// </summary>
        private string PeiZhimd5 = "";
        private string PeiZhiAddress = "";

        private string updateDirectory;
        private Version currentVersion;
        private Version latestVersion;
        private string backupDirectory;

        /// <summary>
        /// Rebuilt for each queued entry into five double-quoted fields separated by '|': note,
        /// staged path, destination path, downloaded manifest path and local configuration path.
        /// </summary>
        private string UpDateMes = "";

        private string MoBanIsInternal = "";
        private string PeiZhiIsInternal = "";
        /// <summary>
        /// The current entry's subfolder under Application.StartupPath. When it is empty, the
        /// destination field falls back to LocalDllFileLocation.
        /// </summary>
        private string PeiZhiQuotePath = "";
        private string ReferenceFileLocation = "";
        private string FileDownloadLocation = "";
        /// <summary>
        /// Set by Initialize so that every timer-driven pass through Updatedll reuses the same
        /// paths.
        /// </summary>
        private string ServerConfigurationFile;
        private string LocalConfigurationFile;
        private string LocalDllFileLocation;
        private string LoadFileLocation;
        private string exeLocation;
        private string url;

        /// <summary>
        /// Addresses already queued in this object's lifetime. A manifest entry whose address is
        /// listed here is skipped, and only Initialize empties the list. OnUpdateTimerElapsed also
        /// adds bare file names to it.
        /// </summary>
        private List<string> DownLoadFileList = new List<string>();
        /// <summary>
        /// Messages for the manifest being processed. They feed both the dialog notes and the
        /// UpdatePro.exe argument string.
        /// </summary>
        private List<string> UpDateMesList = new List<string>();
        /// <summary>
        /// Holds name:message entries for dll/xml downloads that threw or failed the MD5 check.
        /// </summary>
        private List<string> UpdateFailed = new List<string>();

        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, Boolean IsRestart);

        /// <summary>
        /// Raised on the pass's background thread right after UpdatePro.exe has been started, and
        /// only when the user accepted a dll/xml update.
        /// </summary>
        public event KillProcessEventHandler KillProcess;

        public delegate void KillProcessEventHandler();

        /// <summary>
        /// The null-conditional invoke makes raising the event with no subscribers a no-op.
        /// </summary>
        protected virtual void OnKillProcess()
        {
            KillProcess?.Invoke();
        }

        private void ShowUpdatePrompt()
        {
        }
        /// <summary>
        /// Starts one update pass asynchronously. The ThreadStart delegate is run through
        /// BeginInvoke, so the caller (Initialize or the timer) returns at once and all file,
        /// network and dialog work happens on a pool thread. The parameters shadow the fields of
        /// the same names. LoadFileLocation is joined to file names without a separator in several
        /// places, so it should end with a backslash.
        /// </summary>
        private void UpdateDll(string ServerConfigurationFile,string LocalConfigurationFile, string LocalDllFileLocation,string LoadFileLocation,string exeLocation)
        {
            new ThreadStart(delegate
            {
                try
                {
                    // A failure to create the staging folder is only logged. HttpDownload calls
                    // CreateDirectory again before each download.
                    if (Directory.Exists(LoadFileLocation))
                    {
                        Console.WriteLine("文件夹已存在");
                    }
                    else
                    {
                        try
                        {
                            Directory.CreateDirectory(LoadFileLocation);
                            Console.WriteLine("文件夹已成功创建");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("无法创建文件夹：" + ex.Message);
                        }
                    }
                    // OpenOrCreate turns a missing list file into an empty one instead of
                    // throwing. The text is expected to be a JSON array whose items carry
                    // ServerConfigurationFilePath, the URL of one manifest each.
                    using (FileStream fsRead = new FileStream(ServerConfigurationFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (StreamReader reader = new StreamReader(fsRead, Encoding.Default))
                        {
                            var result = reader.ReadToEnd();
                            // configJson is dynamic, so a malformed list or a missing key only
                            // fails at run time and is caught by the outermost handler, ending the
                            // pass.
                            dynamic configJson = JsonConvert.DeserializeObject(result);
                            // Manifests are handled one after another, with a one-second pause
                            // between them.
                            for (int i = 0; i < configJson.Count; i++)
                            {
                                string ServerConfigurationFilePath = configJson[i]["ServerConfigurationFilePath"].ToString();
                                // Each server config queues, downloads and asks for its own files only.
                                UpDateMesList.Clear();
                                dllFileADDList.Clear();
                                datFileADDList.Clear();

                                // Saves the manifest as LoadFileLocation plus its file name, and
                                // both branches below read that saved copy. If the download fails,
                                // nothing else happens for this manifest.
                                bool downloaded = HttpDownload(ServerConfigurationFilePath, LoadFileLocation);

                                FileExists = false;
                                if (downloaded)
                                {
                                    bool LocalConfiguration = false;
                                    // The local configuration is also opened with OpenOrCreate. If
                                    // its text fails to parse, LocalConfiguration is set, and
                                    // every manifest entry with an address and an MD5 is queued
                                    // without any comparison.
                                    using (FileStream fsReadLocalConfiguration = new FileStream(LocalConfigurationFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        using (StreamReader readerLocalConfiguration = new StreamReader(fsReadLocalConfiguration, Encoding.Default))
                                        {
                                            dynamic resultLocalConfiguration = null;
                                            try
                                            {
                                                resultLocalConfiguration = JsonConvert.DeserializeObject(readerLocalConfiguration.ReadToEnd());

                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.Message);
                                                LocalConfiguration = true;
                                            }
                                            try
                                            {
                                                dynamic configJsonServer;
                                                // Branch for an unparsable local configuration: the
                                                // whole manifest is treated as new.
                                                if (LocalConfiguration)
                                                {
                                                    //云端下载下的配置文件
                                                    using (FileStream fsReadServer = new FileStream(LoadFileLocation + "\\" + Path.GetFileName(ServerConfigurationFilePath), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                                                    {
                                                        using (StreamReader readerServer = new StreamReader(fsReadServer, Encoding.Default))
                                                        {
                                                            configJsonServer = JsonConvert.DeserializeObject(readerServer.ReadToEnd());


                                                            DllFiletotal = configJsonServer.Count;

                                                            for (int j = 0; j < configJsonServer.Count; j++)
                                                            {
                                                                PeiZhiAddress = configJsonServer[j]["WebsitAeddress"].ToString();
                                                                // List.Find on strings returns null when nothing
                                                                // matches, so this test means the address has not
                                                                // yet been queued in this object's lifetime.
                                                                if (DownLoadFileList.Find(file => file == PeiZhiAddress) == null)
                                                                {//未被修改
                                                                    if (!string.IsNullOrEmpty(PeiZhiAddress))
                                                                    {//是否下载
                                                                        PeiZhimd5 = configJsonServer[j]["MD5"].ToString();
                                                                        if (!string.IsNullOrEmpty(PeiZhimd5))
                                                                        {//是否下载MD5
                                                                            PeiZhiQuotePath = configJsonServer[j]["QuotePath"].ToString();


                                                                            if (!string.IsNullOrEmpty(PeiZhiQuotePath))
                                                                            {//有指定目录地址
                                                                                // Creates StartupPath\QuotePath before any file is
                                                                                // placed there. A failure to create it is only
                                                                                // logged, and the entry is still queued.
                                                                                if (Directory.Exists(Application.StartupPath + "\\" + PeiZhiQuotePath))
                                                                                {
                                                                                    Console.WriteLine("文件夹已存在");
                                                                                }
                                                                                else
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        Directory.CreateDirectory(Application.StartupPath + "\\" + PeiZhiQuotePath);
                                                                                        Console.WriteLine("文件夹已成功创建");
                                                                                    }
                                                                                    catch (Exception ex)
                                                                                    {
                                                                                        Console.WriteLine("无法创建文件夹：" + ex.Message);
                                                                                    }
                                                                                }
                                                                            }
                                                                            UpDateMes = configJsonServer[j]["UpDateMes"].ToString();


                                                                            PeiZhiAddress = configJsonServer[j]["WebsitAeddress"].ToString();

                                                                            if (!string.IsNullOrEmpty(PeiZhiQuotePath))
                                                                            {//有指定目录地址
                                                                                 //将所有文件替换掉
                                                                                UpDateMes = "\"" + UpDateMes + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + Application.StartupPath + "\\" + PeiZhiQuotePath + "\\" + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(ServerConfigurationFilePath) + "\"" + "|" + "\"" + LocalConfigurationFile + "\"";
                                                                            }
                                                                            else
                                                                            {
                                                                                UpDateMes = "\"" + UpDateMes + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LocalDllFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(ServerConfigurationFilePath) + "\"" + "|" + "\"" + LocalConfigurationFile + "\"";
                                                                            }

                                                                            // Matching uses Contains rather than EndsWith, and
                                                                            // only the png and xml tests lower-case the name. So
                                                                            // a.DAT fits no list, while a.dll.config counts as
                                                                            // dll. The dat test runs first, so a name containing
                                                                            // both .dat and .dll is treated as dat. Entries that
                                                                            // fit neither list get no message but are still
                                                                            // recorded in DownLoadFileList.
                                                                            if (Path.GetFileName(PeiZhiAddress).Contains(".dat") || Path.GetFileName(PeiZhiAddress).ToLower().Contains(".png"))
                                                                            {
                                                                                //获取dat文件

                                                                                UpDateMesList.Add(UpDateMes);
                                                                                // dat/png entries carry no MD5, because they are
                                                                                // later downloaded without a hash check.
                                                                                AdressAndQuotePath adressAndQuotePath = new AdressAndQuotePath();
                                                                                adressAndQuotePath.address = PeiZhiAddress;
                                                                                adressAndQuotePath.quotePath = PeiZhiQuotePath;
                                                                                datFileADDList.Add(adressAndQuotePath);
                                                                            }
                                                                            else if (Path.GetFileName(PeiZhiAddress).Contains(".dll") || Path.GetFileName(PeiZhiAddress).ToLower().Contains(".xml"))
                                                                            {
                                                                                //获取dllFileADDList

                                                                                UpDateMesList.Add(UpDateMes);
                                                                                AdressAndQuotePath adressAndQuotePath = new AdressAndQuotePath();
                                                                                adressAndQuotePath.address = PeiZhiAddress;
                                                                                adressAndQuotePath.quotePath = PeiZhiQuotePath;
                                                                                // dll/xml entries keep the manifest MD5 so that
                                                                                // OnUpdateTimerElapsed can verify the downloaded
                                                                                // file against it.
                                                                                adressAndQuotePath.md5 = PeiZhimd5;
                                                                                dllFileADDList.Add(adressAndQuotePath);
                                                                            }

                                                                            // Recording the address before any download means
                                                                            // later entries and later passes skip it, whether or
                                                                            // not its download succeeds or the user accepts the
                                                                            // update.
                                                                            DownLoadFileList.Add(PeiZhiAddress);
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {//本地配置文件没有损坏
                                                    // Branch for a parsed local configuration. Each
                                                    // local entry is compared with the manifest, which
                                                    // is reopened and parsed again for every local
                                                    // entry.
                                                    for (int m = 0; m < resultLocalConfiguration.Count; m++)
                                                    {
                                                        //最上层的md5是否一致
                                                        MoBanmd5 = resultLocalConfiguration[m]["MD5"].ToString();
                                                        MoBanAddress = resultLocalConfiguration[m]["WebsitAeddress"]?.ToString();
                                                        //云端下载下的配置文件
                                                        using (FileStream fsReadServer = new FileStream(LoadFileLocation + "\\" + Path.GetFileName(ServerConfigurationFilePath), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                                                        {
                                                            using (StreamReader readerServer = new StreamReader(fsReadServer, Encoding.Default))
                                                            {
                                                                configJsonServer = JsonConvert.DeserializeObject(readerServer.ReadToEnd());

                                                                DllFiletotal = configJsonServer.Count;
                                                                for (int j = 0; j < configJsonServer.Count; j++)
                                                                {
                                                                    PeiZhiAddress = configJsonServer[j]["WebsitAeddress"].ToString();
                                                                    // A server entry matched by an earlier local entry
                                                                    // is already recorded, so it is skipped for all
                                                                    // later local entries and is queued at most once.
                                                                    if (DownLoadFileList.Find(file => file == PeiZhiAddress) == null)
                                                                    {//未被修改

                                                                        if (!string.IsNullOrEmpty(PeiZhiAddress))
                                                                        {//是否下载
                                                                            PeiZhimd5 = configJsonServer[j]["MD5"].ToString();
                                                                            // A local entry that names a file is compared with that file's server entry only; a local entry
                                                                            // without a name (one top-level MD5), or a server file that no local entry names, with every one.
                                                                            if (PeiZhimd5 != MoBanmd5 && !string.IsNullOrEmpty(PeiZhimd5) && !string.IsNullOrEmpty(MoBanmd5)
                                                                                && (string.IsNullOrEmpty(MoBanAddress) || MoBanAddress == PeiZhiAddress || ((IEnumerable<dynamic>)resultLocalConfiguration).All(l => l["WebsitAeddress"]?.ToString() != PeiZhiAddress)))
                                                                            {//是否需要更新

                                                                                // Example: local entries [{MD5:A,
                                                                                // WebsitAeddress:u1}]. Server entry u1 with MD5 B is
                                                                                // queued, because B differs from A and the addresses
                                                                                // are equal. Server entry u2 with MD5 C is also
                                                                                // queued, because no local entry names u2. Server
                                                                                // entry u2 with MD5 A is not queued, because the
                                                                                // hashes are equal.
                                                                                PeiZhiQuotePath = configJsonServer[j]["QuotePath"].ToString();


                                                                                if (!string.IsNullOrEmpty(PeiZhiQuotePath))
                                                                                {//有指定目录地址
                                                                                    if (Directory.Exists(Application.StartupPath + "\\" + PeiZhiQuotePath))
                                                                                    {
                                                                                        Console.WriteLine("文件夹已存在");
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        try
                                                                                        {
                                                                                            Directory.CreateDirectory(Application.StartupPath + "\\" + PeiZhiQuotePath);
                                                                                            Console.WriteLine("文件夹已成功创建");
                                                                                        }
                                                                                        catch (Exception ex)
                                                                                        {
                                                                                            Console.WriteLine("无法创建文件夹：" + ex.Message);
                                                                                        }
                                                                                    }
                                                                                }
                                                                                UpDateMes = configJsonServer[j]["UpDateMes"].ToString();

                                                                                PeiZhiAddress = configJsonServer[j]["WebsitAeddress"].ToString();
                                                                                if (!string.IsNullOrEmpty(PeiZhiQuotePath))
                                                                                {//有指定目录地址
                                                                                 //将所有文件替换掉
                                                                                    UpDateMes = "\"" + UpDateMes + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + Application.StartupPath + "\\" + PeiZhiQuotePath + "\\" + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(ServerConfigurationFilePath) + "\"" + "|" + "\"" + LocalConfigurationFile + "\"";
                                                                                }
                                                                                else
                                                                                {
                                                                                    UpDateMes = "\"" + UpDateMes + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LocalDllFileLocation + Path.GetFileName(PeiZhiAddress) + "\"" + "|" + "\"" + LoadFileLocation + Path.GetFileName(ServerConfigurationFilePath) + "\"" + "|" + "\"" + LocalConfigurationFile + "\"";
                                                                                }

                                                                                // Same classification and queueing as in the
                                                                                // unparsed branch, so the two branches produce
                                                                                // identical messages and list entries.
                                                                                if (Path.GetFileName(PeiZhiAddress).Contains(".dat") || Path.GetFileName(PeiZhiAddress).ToLower().Contains(".png"))
                                                                                {
                                                                                    //获取dat文件

                                                                                    UpDateMesList.Add(UpDateMes);
                                                                                    AdressAndQuotePath adressAndQuotePath = new AdressAndQuotePath();
                                                                                    adressAndQuotePath.address = PeiZhiAddress;
                                                                                    adressAndQuotePath.quotePath = PeiZhiQuotePath;
                                                                                    datFileADDList.Add(adressAndQuotePath);
                                                                                }
                                                                                else if (Path.GetFileName(PeiZhiAddress).Contains(".dll") || Path.GetFileName(PeiZhiAddress).ToLower().Contains(".xml"))
                                                                                {
                                                                                    //获取dllFileADDList

                                                                                    UpDateMesList.Add(UpDateMes);
                                                                                    AdressAndQuotePath adressAndQuotePath = new AdressAndQuotePath();
                                                                                    adressAndQuotePath.address = PeiZhiAddress;
                                                                                    adressAndQuotePath.quotePath = PeiZhiQuotePath;
                                                                                    adressAndQuotePath.md5 = PeiZhimd5;
                                                                                    dllFileADDList.Add(adressAndQuotePath);
                                                                                }
                                                                                DownLoadFileList.Add(PeiZhiAddress);
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                }

                                                // Nothing further happens for a manifest that queued
                                                // no entries.
                                                if (UpDateMesList.Count != 0)
                                                {
                                                    string updateNotes = "";

                                                    // Notes are the first '|' field of each message,
                                                    // still wrapped in their double quotes. A field of
                                                    // exactly two quote characters comes from an empty
                                                    // UpDateMes and is left out. Example: messages
                                                    // "fix"|... and ""|... give the single note "fix"
                                                    // followed by CRLF.
                                                    for (int ii = 0; ii < UpDateMesList.Count; ii++)
                                                    {
                                                        if (!string.IsNullOrEmpty(UpDateMesList[ii]))
                                                        {
                                                            if (!string.IsNullOrEmpty(UpDateMesList[ii].Split('|')[0]?.Trim()))
                                                            {
                                                                if (UpDateMesList[ii].Split('|')[0] != "\"\"")
                                                                {
                                                                    updateNotes += UpDateMesList[ii].Split('|')[0] + "\r\n";
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // dat/png files are downloaded straight into
                                                    // StartupPath\QuotePath\ before the user is asked
                                                    // anything, and without an MD5 check. A failed
                                                    // download is passed over silently, and the pass
                                                    // waits two seconds after each success.
                                                    if (datFileADDList.Count != 0)
                                                    {
                                                        for (int k = 0; k < datFileADDList.Count; k++)
                                                        {
                                                            if (HttpDownload(datFileADDList[k].address, Application.StartupPath + "\\" + datFileADDList[k].quotePath + "\\"))
                                                            {
                                                                DownloadFileNum++;
                                                                DownLoadFileList.Add(PeiZhiAddress);
                                                                Thread.Sleep(2000);
                                                            }
                                                        }
                                                    }
                                                    if (dllFileADDList.Count != 0)
                                                    {
                                                        // The dialog is shown only when at least one dll/xml
                                                        // entry is queued, and it is shown from the pass's
                                                        // background thread. Any answer other than Yes
                                                        // leaves those files undownloaded. Because their
                                                        // addresses are already recorded, later passes do
                                                        // not offer them again until Initialize runs.
                                                        DialogResult dialogResult = new FormAlert().NEWShowDialog(updateNotes);
                                                        if (dialogResult == DialogResult.Yes)
                                                        {//提示更新 重启退出
                                                            for (int k = 0; k < dllFileADDList.Count; k++)
                                                            {
                                                                // Stages each dll/xml file in LoadFileLocation and
                                                                // checks it against the manifest MD5. The second
                                                                // argument is LocalDllFileLocation with this file's
                                                                // name removed. A failed or mismatched download only
                                                                // adds to UpdateFailed, and the launch below still
                                                                // goes ahead.
                                                                OnUpdateTimerElapsed(LoadFileLocation, LocalDllFileLocation.Replace(Path.GetFileName(dllFileADDList[k].address), ""), dllFileADDList[k].address, dllFileADDList[k].md5);
                                                                Thread.Sleep(2000);
                                                            }
                                                            Thread.Sleep(5000);
                                                            // Inserting at positions 0 and 1 puts "true" and the
                                                            // quoted exeLocation ahead of every queued message,
                                                            // dat/png ones included, in queue order. Example
                                                            // result: true "C:\App\app.exe"
                                                            // "fix"|"C:\L\a.dll"|"C:\App\a.dll"|... with
                                                            // messages separated by spaces.
                                                            UpDateMesList.Insert(0, "true");
                                                            UpDateMesList.Insert(1, "\"" + exeLocation + "\"");

                                                            var str = string.Join(" ", UpDateMesList);
                                                            // UpdatePro.exe is expected in StartupPath.
                                                            // KillProcess is raised right after the process is
                                                            // started, without waiting for it.
                                                            Process.Start(new ProcessStartInfo
                                                            {
                                                                FileName = Application.StartupPath + "\\" + "UpdatePro.exe",
                                                                Arguments = str
                                                            });
                                                            OnKillProcess();
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Errors while comparing, downloading or launching
                                                // for this manifest are logged, and the loop moves
                                                // on to the next manifest.
                                                Console.WriteLine(ex.Message);
                                            }
                                        }
                                    }
                                }

                                // One-second pause before the next manifest.
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error outside the per-manifest handling, such as an unreadable list file,
                    // ends this pass. The pool thread then sleeps 60 seconds before finishing,
                    // which does not hold back the timer's next pass.
                    Console.WriteLine(ex.Message + " 等待60秒");
                    Thread.Sleep(60000);
                }
            }).BeginInvoke(null, null);
        }
        private bool HttpDownload(string url, string path)
        {

            try

            {

                string tempPath = path;
                // CreateDirectory does nothing when the folder already exists, so repeated passes
                // can call it freely.
                Directory.CreateDirectory(tempPath);  //创建临时文件目录

                string fileName = tempPath + Path.GetFileName(url);


                WebClient webClient = new WebClient();
                // set HttpRequestCachePolicy to bypass cache
                webClient.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                webClient.DownloadFile(url, fileName);
                Console.WriteLine("文件已下载到本地: " + fileName);
                return true;

            }

            catch (Exception ex)

            {

                return false;

            }

        }

        /// <summary>
        /// One queued download: address is the source URL, quotePath is the subfolder under
        /// StartupPath (empty for the default destination), and md5 is the expected hash, set only
        /// for dll/xml entries.
        /// </summary>
        public class AdressAndQuotePath
        {
            public string address { get; set; }
            public string quotePath { get; set; }
            public string md5 { get; set; }
        }
        /// <summary>
        /// Per-manifest queues, cleared at the start of each manifest and rebuilt during the
        /// comparison. dll/xml entries go to dllFileADDList and dat/png entries to datFileADDList.
        /// </summary>
        List<AdressAndQuotePath> dllFileADDList = new List<AdressAndQuotePath>();
        List<AdressAndQuotePath> datFileADDList = new List<AdressAndQuotePath>();

        /// <summary>
        /// Returns the file's MD5 as 32 lower-case hex characters, two per byte; for example, byte
        /// 0x0A becomes 0a. Any failure, including a missing file, is rethrown as a plain Exception
        /// whose message starts with GetMD5HashFromFile() fail. OnUpdateTimerElapsed then records
        /// that message in UpdateFailed.
        /// </summary>
        private static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }


        private string[] args = new[] { "true", "C:\\Users\\user\\Desktop\\_WebAutoTemplateDemo (3)\\_WebAutoTemplateDemo\\bin\\Debug\\_WebAutoTemplateDemo.exe" ,"",""};

        /// <summary>
        /// Entry point. Stores the five paths for later passes and gives each tracking list a fresh
        /// empty instance. It then starts the first pass, which returns immediately, and a timer
        /// that starts another pass every 600000 ms (ten minutes). AutoReset keeps the timer firing
        /// repeatedly rather than once.
        /// </summary>
        public void Initialize(string ServerConfigurationFile, string LocalConfigurationFile, string LocalDllFileLocation, string LoadFileLocation, string exeLocation)
        {
            this.ServerConfigurationFile = ServerConfigurationFile;
            this.LocalConfigurationFile = LocalConfigurationFile;
            this.LocalDllFileLocation = LocalDllFileLocation;
            this.LoadFileLocation = LoadFileLocation;
            this.exeLocation = exeLocation;
            // A fresh list means every manifest address can be queued again after Initialize.
            DownLoadFileList = new List<string>();

            UpDateMesList = new List<string>();
            dllFileADDList = new List<AdressAndQuotePath>();
            datFileADDList = new List<AdressAndQuotePath>();

            UpdateFailed = new List<string>();
            UpdateDll(ServerConfigurationFile, LocalConfigurationFile, LocalDllFileLocation, LoadFileLocation, exeLocation);

            System.Timers.Timer UpdateTimer = new System.Timers.Timer(600000);
            UpdateTimer.Elapsed += Updatedll;
            UpdateTimer.AutoReset = true;
            UpdateTimer.Start();
        }
        /// <summary>
        /// Elapsed handler, run on a pool thread. It starts a new pass from the paths stored by
        /// Initialize.
        /// </summary>
        private void Updatedll(object sender, ElapsedEventArgs e)
        {
            UpdateDll(ServerConfigurationFile, LocalConfigurationFile, LocalDllFileLocation, LoadFileLocation, exeLocation);
        }
        /// <summary>
        /// Downloads url into updateDirectory under the URL's file name and checks it against md5
        /// without regard to case. On success it counts the download and records the bare file name
        /// in DownLoadFileList. Any exception, including the WebException GetResponse throws for
        /// error statuses, or an MD5 mismatch, is recorded in UpdateFailed as name:message and not
        /// rethrown.
        /// </summary>
        private void OnUpdateTimerElapsed(string updateDirectory, string backupDirectory, string url, string md5)
        {
            {
                try
                {
                    // 从服务器下载最新版本的dll文件并保存到指定目录
                    using (var response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                    {
                        // Only status 200 is handled. Any other success status returns without
                        // writing or recording anything.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The whole body is buffered in memory, then written in one call that
                            // replaces any existing file of that name.
                            var fileBytes = ReadFully(response.GetResponseStream());
                            string file = Path.Combine(updateDirectory, Path.GetFileName(url));
                            File.WriteAllBytes(file, fileBytes);
                            // A file whose MD5 is not the one its server entry gives is not staged.
                            if (!string.Equals(GetMD5HashFromFile(file), md5, StringComparison.OrdinalIgnoreCase))
                            {
                                File.Delete(file);
                                throw new Exception("MD5 mismatch");
                            }
                            DownloadFileNum++;
                            DownLoadFileList.Add(Path.GetFileName(url));
                        }
                    }

                }
                catch (Exception ex)
                {
                    UpdateFailed.Add(Path.GetFileName(url) + ":" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Copies the stream into memory in 32 KB chunks until Read returns 0 or less, then returns
        /// every byte read; an empty stream gives an empty array. The stream is not closed here, so
        /// the caller keeps ownership of it.
        /// </summary>
        private byte[] ReadFully(Stream stream)
        {
            byte[] buffer = new byte[32768];
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        return ms.ToArray();
                    ms.Write(buffer, 0, read);
                }
            }
        }
        /// <summary>
        /// Resolve handler that returns null for every request, so it resolves nothing itself. When
        /// the requested name starts with Updll, it also removes itself from
        /// AppDomain.CurrentDomain.AssemblyResolve, so it sees no later requests.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // 请求的其他依赖项仍然继续调用
            if (args.Name.StartsWith("Updll"))
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                // 返回null以允许其他程序集解析程序继续尝试加载请求的程序集
                return null;
            }

            return null;
        }
    }
}
