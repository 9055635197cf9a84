// Stand-in for the Chrome Web Store's detail pages and its CRX download service, which BeldaNix.ExtensionMgr
// reaches at fixed https addresses: it is a proxy on 127.0.0.1 that answers CONNECT with TLS under a certificate made
// for the run. It serves the extensions unpacked under one folder, one sub-folder per extension id: a detail page
// with the og: meta tags taken from the extension's manifest.json, its icon, and a CRX3 file packed from the folder.
// Start: mono ChromeWebStore.exe <port> <extensions folder> <certificate .pfx> [password]
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class ChromeWebStore
    {
        public static LoopbackHttpServer Start(int port, string extensionsFolder, X509Certificate2 certificate)
        {
            return new LoopbackHttpServer(port, request => Answer(request, extensionsFolder)) { TlsCertificate = certificate };
        }

        private static byte[] Answer(HttpRequestData request, string root)
        {
            var uri = new Uri(request.Target.StartsWith("http") ? request.Target : "https://localhost" + request.Target);
            string id = uri.AbsolutePath.StartsWith("/service/update2/crx")
                ? (HttpUtility.ParseQueryString(HttpUtility.ParseQueryString(uri.Query)["x"] ?? "")["id"] ?? "")
                : Path.GetFileNameWithoutExtension(uri.AbsolutePath.TrimEnd('/'));
            string folder = Path.Combine(root, id);
            if (id.Length == 0 || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(Path.Combine(folder, "manifest.json"))) return new byte[0];
            var manifest = JObject.Parse(File.ReadAllText(Path.Combine(folder, "manifest.json")));
            string icon = new[] { "128", "64", "48", "32", "16" }.Select(size => (string)manifest["icons"]?[size]).FirstOrDefault(i => i != null);

            if (uri.AbsolutePath.StartsWith("/service/update2/crx")) return Crx3(folder);
            if (uri.AbsolutePath.StartsWith("/icon/")) return icon == null ? new byte[0] : File.ReadAllBytes(Path.Combine(folder, icon));
            string Attribute(string text) => HttpUtility.HtmlAttributeEncode(text ?? "");
            return Encoding.UTF8.GetBytes("<html><head>\n" +
                $"<meta property=\"og:title\" content=\"{Attribute((string)manifest["name"])}\">\n" +
                $"<meta property=\"og:description\" content=\"{Attribute((string)manifest["description"])}\">\n" +
                $"<meta property=\"og:image\" content=\"https://{uri.Host}/icon/{id}.png\">\n" +
                $"<meta property=\"og:url\" content=\"{Attribute(uri.GetLeftPart(UriPartial.Path))}\">\n" +
                $"</head><body><h1>{HttpUtility.HtmlEncode((string)manifest["name"])}</h1></body></html>");
        }

        /// <summary>"Cr24", version 3, an empty header block, then the folder zipped.</summary>
        private static byte[] Crx3(string folder)
        {
            var zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            ZipFile.CreateFromDirectory(folder, zipPath);
            var zip = File.ReadAllBytes(zipPath);
            File.Delete(zipPath);
            return Encoding.ASCII.GetBytes("Cr24").Concat(BitConverter.GetBytes(3)).Concat(BitConverter.GetBytes(0)).Concat(zip).ToArray();
        }

        public static void Main(string[] args)
        {
            var certificate = new X509Certificate2(args[2], args.Length > 3 ? args[3] : "");
            using (var server = Start(int.Parse(args[0]), Path.GetFullPath(args[1]), certificate))
            {
                Console.WriteLine("Chrome Web Store stand-in (use as http_proxy) on " + server.ProxyUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
