// Stand-in for MailBee.NET (a commercial mail library no registry serves), with only the members GetEmail
// calls. It hands the POP3, IMAP and MIME work to MailKit and MimeKit; the licence key is only stored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace MailBee
{
    public static class Global
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>What the POP3 and IMAP clients share: connect (TLS on connect or plain), log in, disconnect.</summary>
    public abstract class MailClient<T> where T : MailService, new()
    {
        protected readonly T client = new T { ServerCertificateValidationCallback = (s, c, h, e) => true };

        public MailBee.Security.SslStartupMode SslMode { get; set; }

        public bool Connect(string server, int port)
        {
            client.Connect(server, port, SslMode == MailBee.Security.SslStartupMode.OnConnect ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            return true;
        }

        public bool Login(string accountName, string password)
        {
            client.Authenticate(accountName, password);
            return true;
        }

        public bool IsConnected => client.IsConnected;

        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }
    }
}

namespace MailBee.Security
{
    public enum SslStartupMode { Manual, OnConnect }
}

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MailMessage(MimeMessage message, object uid)
        {
            From = message.From.ToString();
            Subject = message.Subject ?? "";
            Date = message.Date.UtcDateTime;
            BodyHtmlText = message.HtmlBody ?? "";
            UidOnServer = uid;
        }

        public string From { get; }
        public string Subject { get; }
        public DateTime Date { get; }
        public string BodyHtmlText { get; }
        /// <summary>The message's UID in its IMAP folder, or its POP3 UIDL.</summary>
        public object UidOnServer { get; }
    }

    public class MailMessageCollection : IEnumerable<MailMessage>
    {
        readonly List<MailMessage> items;
        internal MailMessageCollection(IEnumerable<MailMessage> messages) { items = messages.ToList(); }
        public int Count => items.Count;
        public IEnumerator<MailMessage> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}

namespace MailBee.Pop3Mail
{
    using MailBee.Mime;

    public class Pop3 : MailClient<Pop3Client>
    {

        public int InboxMessageCount => client.Count;

        /// <summary>Downloads count messages starting at the 1-based index.</summary>
        public MailMessageCollection DownloadEntireMessages(int startIndex, int count)
        {
            var uids = client.SupportsUids ? client.GetMessageUids() : null;
            // count must not be negative here, since Enumerable.Range throws on -1, while
            // MailBee.NET takes a count of -1 as all messages from startIndex to the last.
            return new MailMessageCollection(Enumerable.Range(startIndex - 1, count)
                .Select(i => new MailMessage(client.GetMessage(i), uids?[i])));
        }

    }
}

namespace MailBee.ImapMail
{
    using MailBee.Mime;

    public class Imap : MailClient<ImapClient>
    {
        IMailFolder folder;

        public bool SelectFolder(string folderName)
        {
            folder = folderName.Equals("Inbox", StringComparison.OrdinalIgnoreCase) ? client.Inbox : client.GetFolder(folderName);
            folder.Open(FolderAccess.ReadWrite);
            return true;
        }

        public int MessageCount => folder.Count;

        /// <summary>Downloads the messages of an IMAP set such as "1:*" or "4:7", of sequence numbers or, with
        /// indexIsUid, of UIDs.</summary>
        public MailMessageCollection DownloadEntireMessages(string messageIndexSet, bool indexIsUid)
        {
            return new MailMessageCollection(Uids(messageIndexSet, indexIsUid).Select(uid => new MailMessage(folder.GetMessage(uid), uid.Id)));
        }

        IList<UniqueId> Uids(string set, bool isUid)
        {
            if (isUid) return UniqueIdSet.TryParse(set, out var uidSet) ? uidSet : throw new FormatException(set);
            return folder.Fetch(SequenceIndexes(set), MessageSummaryItems.UniqueId).Select(s => s.UniqueId).ToList();
        }

        List<int> SequenceIndexes(string set)
        {
            var indexes = new List<int>();
            foreach (var part in set.Split(','))
            {
                var bounds = part.Split(':');
                int Number(string s) => s == "*" ? folder.Count : int.Parse(s);
                int first = Number(bounds[0]), last = Number(bounds[bounds.Length - 1]);
                for (int n = Math.Min(first, last); n <= Math.Max(first, last); n++) indexes.Add(n - 1);
            }
            return indexes;
        }

        /// <summary>Marks the messages deleted and expunges them.</summary>
        public bool DeleteMessages(string messageIndexSet, bool indexIsUid)
        {
            var uids = Uids(messageIndexSet, indexIsUid);
            folder.AddFlags(uids, MessageFlags.Deleted, true);
            folder.Expunge(uids);
            return true;
        }

    }
}
