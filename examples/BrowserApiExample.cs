using System;
using System.Linq;
using BrowserLocalApi;
using StandIns;

namespace Examples
{
    public static partial class Program
    {
        /// <summary>browserapi [language]: the host stand-in hands its work to ApiController; each line "GROUP FUNCTION json"
        /// read from standard input is answered with Execute's JSON. At the end the browsers still open are closed.</summary>
        static int BrowserApi(string[] args)
        {
            BrowserHost.Install(args.Length > 0 ? args[0] : "EN");
            try
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var parts = line.Trim().Split(new[] { ' ' }, 3);
                    if (parts.Length < 2) continue;
                    Console.WriteLine(ApiController.Execute(parts[0], parts[1], parts.Length > 2 ? parts[2] : "{}"));
                }
            }
            finally
            {
                ApiController.FuncCloseBrowser(BrowserHost.Browsers.Keys.ToList());
            }
            return 0;
        }
    }
}
