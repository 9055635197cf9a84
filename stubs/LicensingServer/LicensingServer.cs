// Stand-in for the maker's licensing server that Elvifen asks (POST id=... to /Client/IsInUse).
// It always refuses: every id is answered "0", which the client maps to "stopped". It issues no key.
// Start: mono LicensingServer.exe <port>, then point the client's proxy setting (http_proxy) at it.
using System;
using System.Threading;

namespace StandIns
{
    public static class LicensingServer
    {
        /// <summary>Starts the refusing licensing server on 127.0.0.1:port (0 picks a free port).</summary>
        public static LoopbackHttpServer Start(int port) => new LoopbackHttpServer(port, request => "0");

        public static void Main(string[] args)
        {
            using (var server = Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine("licensing stand-in (always refuses) on " + server.ProxyUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
