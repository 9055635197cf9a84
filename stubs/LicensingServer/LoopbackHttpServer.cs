// Part of the stand-ins in stubs/: a minimal HTTP/1.1 server bound to 127.0.0.1 only. It also takes the
// absolute-URI request lines that a client sends through a proxy setting, so a client whose code names a
// remote host reaches it through WebRequest.DefaultWebProxy or http_proxy without any change to its URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace StandIns
{
    public class HttpRequestData
    {
        public string Method;
        /// <summary>The request target as sent: a path, or an absolute URI when it came through a proxy.</summary>
        public string Target;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public string BodyText => Encoding.UTF8.GetString(Body);
        /// <summary>The path part of the target, with any scheme and host removed.</summary>
        public string Path => Target.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? new Uri(Target).PathAndQuery : Target;
    }

    public class LoopbackHttpServer : IDisposable
    {
        readonly TcpListener listener;
        readonly Func<HttpRequestData, byte[]> handler;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>With a certificate, a CONNECT (an https request through the proxy setting) is answered inside TLS.</summary>
        public X509Certificate2 TlsCertificate { get; set; }
        public string ProxyUrl => "http://127.0.0.1:" + Port + "/";

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and answers each request with handler's text.</summary>
        public LoopbackHttpServer(int port, Func<HttpRequestData, string> handler) : this(port, r => Encoding.UTF8.GetBytes(handler(r) ?? "")) { }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and answers each request with handler's bytes.</summary>
        public LoopbackHttpServer(int port, Func<HttpRequestData, byte[]> handler)
        {
            this.handler = handler;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try { Serve(client.GetStream(), null); }
                catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException) { }
            }
        }

        /// <summary>Answers one request; tlsHost is the host a CONNECT named, for the request inside the tunnel.</summary>
        void Serve(Stream stream, string tlsHost)
        {
            var request = new HttpRequestData();
            var parts = ReadLine(stream).Split(' ');
            request.Method = parts[0];
            request.Target = parts.Length > 1 ? parts[1] : "/";
            if (tlsHost != null && request.Target.StartsWith("/")) request.Target = "https://" + tlsHost + request.Target;
            string line;
            while ((line = ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                if (colon > 0) request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (request.Method == "CONNECT" && TlsCertificate != null)
            {
                Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                using (var tls = new SslStream(stream))
                {
                    tls.AuthenticateAsServer(TlsCertificate);
                    Serve(tls, request.Target.Split(':')[0]);
                }
                return;
            }
            if (request.Headers.TryGetValue("Expect", out var expect) && expect.StartsWith("100"))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            if (request.Headers.TryGetValue("Content-Length", out var length))
            {
                request.Body = new byte[int.Parse(length)];
                for (int read = 0; read < request.Body.Length;)
                {
                    int n = stream.Read(request.Body, read, request.Body.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
            }
            var body = handler(request) ?? new byte[0];
            Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + (request.Path.EndsWith(".html") ? "text/html" : "text/plain") + "; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') bytes.Add((byte)b);
            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose() => listener.Stop();
    }
}
