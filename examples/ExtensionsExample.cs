using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BeldaNix.ExtensionMgr;
using BeldaNix.ExtensionMgr.Controls;
using Newtonsoft.Json;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>extensions [center URL template]: hands the manager the host's three callbacks (the center's package
        /// URL, and the center enable states kept in Extension/Configs/sync.json), calls Init and shows the manager.</summary>
        static int Extensions(string[] args)
        {
            string sync = Path.Combine(Application.StartupPath, "Extension", "Configs", "sync.json");
            ExtensionDeleteHelper.SetFuncGetExtensionUrl(() => args.Length > 0 ? args[0] : "http://127.0.0.1:8000/{0}.zip");
            ExtensionDeleteHelper.SetFuncReadExtensionSyncData(() =>
                File.Exists(sync) ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(sync)) : null);
            ExtensionDeleteHelper.SetFuncUpdateExtensionSyncData(json => { File.WriteAllText(sync, json); return true; });
            ExtensionHelper.Init(null, null);
            Application.Run(new FormExtensionMgr());
            return 0;
        }
    }
}
