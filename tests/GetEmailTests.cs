/*
 * Runs GetEmail.GetMails against a real IMAP and POP3 server that examples/mailserver.sh starts on
 * four free loopback ports. The messages are first written as .eml files to a temp folder.
 * MailServer serves both as fixture and helper: Get picks the port from protocol and ssl and
 * passes every filter as a string, the way GetMails takes them. One shared three-message box
 * serves the read tests, while the delete test builds its own box because it empties it. Dispose
 * stops the server through the pid file in the box folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    /// <summary>Debian's dovecot on 127.0.0.1, started by examples/mailserver.sh with the given messages.</summary>
    public class MailServer : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
        public readonly int Imap, Imaps, Pop3, Pop3s;

        /// <summary>
        /// Binds port 0 to learn a free port, then releases it for the server script to take.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Walks up the parent folders from the test binaries until the relative path exists.
        /// </summary>
        public static string Repo(string relative)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, relative))) dir = dir.Parent;
            return Path.Combine(dir.FullName, relative);
        }

        /// <summary>
        /// Builds one HTML message with the given headers, always addressed to the test account.
        /// </summary>
        static string Message(string from, string subject, string date, string html) =>
            $"From: {from}\r\nTo: test@example.test\r\nSubject: {subject}\r\nDate: {date}\r\nMIME-Version: 1.0\r\nContent-Type: text/html; charset=utf-8\r\n\r\n{html}\r\n";

        /// <summary>The three-message box the GetEmailTests share.</summary>
        public class ThreeMessages : MailServer
        {
            /// <summary>
            /// The messages are stored in the order 111111, 333333, 222222, so server order and
            /// date order differ. 333333 is the newest by date and 222222 is the last on the
            /// server.
            /// </summary>
            public ThreeMessages() : base(
            Message("Shop <a@shop.test>", "Code 111111", "Tue, 1 Dec 2026 10:00:00 +0000", "<p>shop <b>111111</b></p>"),
            Message("Shop <a@shop.test>", "Code 333333", "Sat, 5 Dec 2026 10:00:00 +0000", "<p>shop <b>333333</b></p>"),
            Message("Bank <b@bank.test>", "Login code 222222", "Thu, 3 Dec 2026 10:00:00 +0000", "<p>bank <i>222222</i></p>"))
            { }
        }

        public MailServer(params string[] messages)
        {
            Imap = FreePort(); Imaps = FreePort(); Pop3 = FreePort(); Pop3s = FreePort();
            Directory.CreateDirectory(Folder);
            // Each message is written to {index}.eml and its path is quoted for the bash command
            // line.
            var files = messages.Select((m, i) => { var f = Path.Combine(Folder, i + ".eml"); File.WriteAllText(f, m); return "\"" + f + "\""; });
            // The script receives the mailbox folder, then the IMAP, IMAPS, POP3 and POP3S ports,
            // then the message files.
            var p = Process.Start(new ProcessStartInfo("bash", $"\"{Repo("examples/mailserver.sh")}\" \"{Folder}/box\" {Imap} {Imaps} {Pop3} {Pop3s} {string.Join(" ", files)}") { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        public string Get(string protocol, string regex, string from = "", string subject = "", string count = "0", string where = "", string delete = "0", bool ssl = false, string password = "secret", int? port = null)
        {
            // An explicit port wins. Otherwise POP3 gets Pop3s or Pop3, and every other protocol
            // gets Imaps or Imap.
            port = port ?? (protocol == "POP3" ? (ssl ? Pop3s : Pop3) : (ssl ? Imaps : Imap));
            // ssl is passed as the string "YES" or "no".
            return new GetEmail.GetEmail().GetMails("test@example.test", password, "127.0.0.1", protocol, port.ToString(), ssl ? "YES" : "no", from, subject, regex, count, where, delete);
        }

        public void Dispose()
        {
            var pid = Path.Combine(Folder, "box", "run", "master.pid");
            // Kills the server's master process by the pid the server wrote under box/run.
            if (File.Exists(pid)) Process.Start("kill", File.ReadAllText(pid).Trim()).WaitForExit();
        }
    }

    public class GetEmailTests : IClassFixture<MailServer.ThreeMessages>
    {
        readonly MailServer server;
        public GetEmailTests(MailServer.ThreeMessages server) { this.server = server; }

        [Theory]
        [InlineData("POP3")]
        [InlineData("IMAP")]
        public void Reads_the_code_from_the_newest_matching_message(string protocol)
        {
            // server order is 1 Dec, 5 Dec, 3 Dec: the messages are sorted by date, newest first
            Assert.Equal("333333", server.Get(protocol, @"\d{6}", where: "1"));
            // The subject " Login " still matches "Login code 222222", so surrounding spaces are
            // not required in the subject.
            Assert.Equal("222222", server.Get(protocol, @"\d{6}", subject: " Login ", where: "1"));
            // Without where, the match is returned as found, HTML tags included.
            Assert.Equal("<b>333333</b>", server.Get(protocol, @"<b>\d+</b>", from: "a@shop.test"));
            Assert.Equal("<i>222222</i>", server.Get(protocol, @"<[bi]>\d+</[bi]>", from: "bank", ssl: true));
            // only the newest messages by server order are read
            Assert.Equal("222222", server.Get(protocol, @"\d{6}", count: "1", where: "1"));
            // count 1 reads only 222222, which is from the bank, so the shop filter finds nothing
            // and gives Error:-1.
            Assert.Equal("Error:-1", server.Get(protocol, @"\d{6}", from: "shop", count: "1", where: "1"));
            // count 2 reads 333333 and 222222, and the shop filter keeps 333333.
            Assert.Equal("333333", server.Get(protocol, @"\d{6}", from: "shop", count: "2", where: "1"));
            // A count larger than the box reads all three messages.
            Assert.Equal("333333", server.Get(protocol, @"\d{6}", count: "9", where: "1"));
            // No seven-digit match anywhere also gives Error:-1.
            Assert.Equal("Error:-1", server.Get(protocol, @"\d{7}", where: "1"));
        }

        [Fact]
        public void Error_answers()
        {
            // Nothing listens on port 1, so connecting fails.
            Assert.Equal("Error:Connect server failed", server.Get("POP3", ".", port: 1));
            Assert.Equal("Error:Connect server failed", server.Get("IMAP", ".", port: 1));
            Assert.Equal("Error:Login fail", server.Get("POP3", ".", password: "wrong"));
            // The two protocols report a failed login with different capitalisation.
            Assert.Equal("Error:Login Fail", server.Get("IMAP", ".", password: "wrong"));
            // A non-numeric count throws FormatException instead of returning an error string.
            Assert.Throws<FormatException>(() => server.Get("IMAP", ".", count: "x"));
        }
    }

    public class GetEmailDeleteTests
    {
        [Fact]
        public void Imap_deletes_the_matching_message_pop3_never_does_and_an_empty_box_has_no_email()
        {
            using (var server = new MailServer(
                "From: a@shop.test\r\nSubject: Code 444444\r\nDate: Tue, 1 Dec 2026 10:00:00 +0000\r\nContent-Type: text/html\r\n\r\n<p>x</p>\r\n"))
            {
                // POP3 leaves the message in place even with delete 1, so IMAP still finds it
                // afterwards.
                Assert.Equal("444444", server.Get("POP3", @"\d+", where: "1", delete: "1"));
                Assert.Equal("444444", server.Get("IMAP", @"\d+", where: "1"));
                // IMAP with delete 1 removes the message, after which both protocols report that
                // there is no email.
                Assert.Equal("444444", server.Get("IMAP", @"\d+", where: "1", delete: "1", ssl: true));
                Assert.Equal("Error:No email", server.Get("IMAP", @"\d+", where: "1"));
                Assert.Equal("Error:No email", server.Get("POP3", @"\d+", where: "1"));
            }
        }
    }
}
