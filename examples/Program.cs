using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Examples
{
    /// <summary>Examples.exe &lt;name&gt; [args]: one short example per part, each doing the host's part only.</summary>
    public static partial class Program
    {
        static readonly Dictionary<string, Func<string[], int>> examples = new Dictionary<string, Func<string[], int>>
        {
            ["otp"] = Otp,
            ["xlspictures"] = XlsPictures,
            ["licence"] = Licence,
            ["gif"] = Gif,
            ["spinnerchief"] = SpinnerChief,
            ["xspinner"] = XSpinner,
            ["multilanguage"] = MultiLanguageWindow,
            ["getemail"] = GetEmail,
            ["update"] = Update,
            ["antdui"] = AntdUIWindow,
            ["multilingual"] = MultilingualWindow,
            ["vps"] = Vps,
            ["extensions"] = Extensions,
            ["browserapi"] = BrowserApi,
            ["webrtc"] = WebRtc,
        };

        public static int Main(string[] args)
        {
            // Names must match exactly, case included. An unknown or missing name prints the list
            // and returns 2.
            if (args.Length == 0 || !examples.TryGetValue(args[0], out var run))
            {
                Console.Error.WriteLine("usage: Examples.exe <" + string.Join("|", examples.Keys) + "> [args]");
                return 2;
            }
            try
            {
                // The name is stripped, so each example sees its own arguments from index 0.
                return run(args.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                // Any exception ends the run with exit code 1, printing only its type and message.
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }

        /// <summary>otp &lt;base32 secret&gt;: prints the current code.</summary>
        static int Otp(string[] args)
        {
            // Without a secret, an empty string is passed on.
            Console.WriteLine(Get2SVCode.Get2SVCode.GetOtp(args.Length > 0 ? args[0] : ""));
            return 0;
        }

        /// <summary>xlspictures &lt;file&gt;: lists each picture of the first sheet.</summary>
        static int XlsPictures(string[] args)
        {
            using (var stream = File.OpenRead(args[0]))
            {
                // WorkbookFactory opens both .xls and .xlsx. Only the first sheet is read, and the
                // file is closed after the listing.
                var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(stream).GetSheetAt(0);
                foreach (var p in CommonLibExtend.NpoiExtend.GetAllPictureInfos(sheet))
                    Console.WriteLine($"rows {p.MinRow}-{p.MaxRow} cols {p.MinCol}-{p.MaxCol} {p.PictureData.Length} bytes");
            }
            return 0;
        }
    }
}
