// Stand-ins for two text-spinning services that no one can have here:
// - the SpinnerChief web API that DAL posts to (reached through the proxy setting, like the licensing stand-in):
//   parameters in the path after "/", separated by '&'; the body is the text in base64; the answer is base64.
// - the X-Spinner program's local HTTP API that XSpinnerDll posts a form to (xstext, spintype, removeold,
//   protectw, spinway, thesaurus); the answer is the rewritten text.
// Both rewrite for real with one small synonym list, leaving protected words as they are.
// Start: mono SpinnerServers.exe <spinnerchief port> <xspinner port>
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace StandIns
{
    public static class Spinner
    {
        static readonly Dictionary<string, string> synonyms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["quick"] = "fast", ["fast"] = "quick", ["big"] = "large", ["large"] = "big", ["small"] = "little",
            ["little"] = "small", ["happy"] = "glad", ["glad"] = "happy", ["begin"] = "start", ["start"] = "begin",
            ["buy"] = "purchase", ["purchase"] = "buy", ["help"] = "assist", ["assist"] = "help", ["easy"] = "simple",
            ["simple"] = "easy", ["car"] = "automobile", ["automobile"] = "car", ["house"] = "home", ["home"] = "house",
        };

        /// <summary>Replaces every frequency-th word that has a synonym (frequency 1: each), keeping the word's case
        /// and leaving the protected words untouched.</summary>
        public static string Rewrite(string text, IEnumerable<string> protectedWords, int frequency = 1)
        {
            var keep = new HashSet<string>(protectedWords.Select(w => w.Trim()).Where(w => w.Length > 0), StringComparer.OrdinalIgnoreCase);
            int candidate = 0;
            return Regex.Replace(text ?? "", @"\p{L}+", m =>
            {
                if (keep.Contains(m.Value) || !synonyms.TryGetValue(m.Value, out var synonym)) return m.Value;
                if (candidate++ % Math.Max(1, frequency) != 0) return m.Value;
                return char.IsUpper(m.Value[0]) ? char.ToUpper(synonym[0]) + synonym.Substring(1) : synonym;
            });
        }
    }

    public static class SpinnerChiefServer
    {
        /// <summary>The parameters of the last request, as the client sent them.</summary>
        public static NameValueCollection LastParameters;

        public static LoopbackHttpServer Start(int port) => new LoopbackHttpServer(port, request =>
        {
            var parameters = HttpUtility.ParseQueryString(request.Path.TrimStart('/'));
            LastParameters = parameters;
            var text = Encoding.UTF8.GetString(Convert.FromBase64String(request.BodyText));
            int.TryParse(parameters["spinfreq"], out int frequency);
            var spun = Spinner.Rewrite(text, (parameters["protectwords"] ?? "").Split(','), frequency);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(spun));
        });
    }

    public static class XSpinnerServer
    {
        /// <summary>The form fields of the last request, as the client sent them.</summary>
        public static NameValueCollection LastForm;

        public static LoopbackHttpServer Start(int port) => new LoopbackHttpServer(port, request =>
        {
            var form = HttpUtility.ParseQueryString(request.BodyText);
            LastForm = form;
            var protect = form["protectw"] == null || form["protectw"] == "null" ? new string[0] : form["protectw"].Split(',');
            return Spinner.Rewrite(form["xstext"], protect);
        });
    }

    public static class SpinnerServersMain
    {
        public static void Main(string[] args)
        {
            using (var chief = SpinnerChiefServer.Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            using (var xspinner = XSpinnerServer.Start(args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine("SpinnerChief stand-in (use as proxy) on " + chief.ProxyUrl);
                Console.WriteLine("X-Spinner stand-in on 127.0.0.1:" + xspinner.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
