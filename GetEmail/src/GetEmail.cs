/*
 * Fetches the newest messages from a mailbox over POP3 or IMAP and returns the first regex match
 * found in the subject or HTML body of a message that passes the sender and subject filters.
 * GetMails picks the protocol and passes all settings, given as strings, to one of two private
 * methods. Each method connects, logs in, downloads a range of the latest messages into the shared
 * MailResult list, sorts it newest first and scans it. It returns either the matched text or a
 * string starting with "Error:", and disconnects in a finally block. The IMAP path can also delete
 * the matching message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MailBee;
using MailBee.Pop3Mail;
using MailBee.ImapMail;
using MailBee.Mime;

namespace GetEmail
{
    public class GetEmail
    {
        System.Text.StringBuilder sbuilder = new StringBuilder();
        /// <summary>
        /// Each fetch replaces this with a new list, so it holds only the messages downloaded by
        /// the latest call.
        /// </summary>
        List<MailMessage> MailResult = new List<MailMessage>();

        public GetEmail()
        {
            // Global is static, so this key applies to every Pop3 and Imap object created
            // afterwards in the process.
            Global.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";
        }

        /// <summary>
        /// Any protocol other than exactly "POP3" (case-sensitive) takes the IMAP path. An
        /// emailCount of zero or less means all messages. A fromWhere of "1" searches the subject
        /// and any other value searches the HTML body. A deletedEmail of "1" is honoured only over
        /// IMAP.
        /// </summary>
        public string GetMails(string email, string password, string server, string protocol, string port, string ssl,string fromEmail="", string subjectContains="", string regexString="", string emailCount="0", string fromWhere="", string deletedEmail = "0")
        {
            if (protocol == "POP3")
            {
                return this.GetEmailsByPOP3(email, password, server, port, ssl, fromEmail, subjectContains, regexString, emailCount, fromWhere);
            }
            else
            {
                return this.GetEmailsByIMAP(email, password, server, port, ssl, fromEmail, subjectContains, regexString, emailCount, fromWhere,deletedEmail);
            }
        }

        private string GetEmailsByPOP3(string email, string password, string server, string port, string ssl, string fromEmail, string subjectContains, string regexString, string emailCount, string fromWhere)
        {
            // This parse runs before the try block, so a non-numeric emailCount throws to the
            // caller instead of becoming an "Error:" string.
            var nGetMailCount = int.Parse(emailCount);
            MailResult = new List<MailMessage>();
            Pop3 POP3 = new Pop3();

            try
            {
                // This is a case-insensitive substring test, so "Yes" or "YES" also turns on SSL
                // at connect time.
                if (ssl.ToLower().Contains("yes"))
                {
                    POP3.SslMode = MailBee.Security.SslStartupMode.OnConnect;
                }

                try
                {
                    POP3.Connect(server, Convert.ToInt32(port));
                }
                catch
                {
                    return "Error:Connect server failed";
                }

                try
                {
                    POP3.Login(email, password);
                }
                catch
                {
                    return "Error:Login fail";
                }

                if (POP3.InboxMessageCount > 0)
                {
                    int nStartdIndex = 0;
                    int nendIndex = 0;
                    // Example with 10 messages in the inbox: a count of 3 gives a start of 7 and
                    // an end of 3. A count of 0 or 15 keeps the start at 0 and sets the end to 10.
                    if (nGetMailCount <= 0 || nGetMailCount > POP3.InboxMessageCount)
                    {
                        nendIndex = POP3.InboxMessageCount;
                    }
                    else
                    {
                        nStartdIndex = POP3.InboxMessageCount - nGetMailCount;
                        nendIndex = nGetMailCount;
                    }

                    MailMessageCollection MessageCollectionResult = null;
                    try
                    {
                        // This shifts the 0-based offset to a 1-based index, so the example above
                        // starts at message 8 with nendIndex 3 and covers messages 8 through 10.
                        nStartdIndex++;
                        MessageCollectionResult = POP3.DownloadEntireMessages(nStartdIndex, nendIndex);
                    }
                    catch
                    {
                        return "Error:Download msg fail";
                    }

                    foreach (MailMessage item in MessageCollectionResult)
                    {
                        MailResult.Add(item);
                    }

                    // The negated comparison orders messages newest first, so dates of 1, 3 and 2
                    // become 3, 2, 1, and the most recent qualifying message is checked first.
                    MailResult.Sort((MailMessage x, MailMessage y) => -DateTime.Compare(x.Date, y.Date));
                    foreach (MailMessage mail in MailResult)
                    {
                        // Both filters are case-sensitive substring tests on the full From text
                        // and on the subject. The filter value is trimmed but the header is not.
                        if (fromEmail != "")
                        {
                            if (mail.From.ToString().IndexOf(fromEmail.Trim()) == -1)
                            {
                                continue;
                            }
                        }

                        if (subjectContains != "")
                        {
                            if (mail.Subject.IndexOf(subjectContains.Trim()) == -1)
                            {
                                continue;
                            }
                        }

                        if (fromWhere == "1")
                        {
                            // Match returns an empty string when nothing matches, so a pattern
                            // that matches only empty text counts as no match and the loop moves
                            // on.
                            string matchvalue = System.Text.RegularExpressions.Regex.Match(mail.Subject, regexString).ToString();
                            if (matchvalue != "")
                            {
                                return matchvalue;
                            }
                        }
                        else
                        { 
                            string matchvalue = System.Text.RegularExpressions.Regex.Match(mail.BodyHtmlText, regexString).ToString();
                            if (matchvalue != "")
                            {
                                return matchvalue;
                            }
                        }
                    }
                    // This is reached when no downloaded message passes the filters with a
                    // non-empty match.
                    return "Error:-1";
                }
                else
                {
                    return "Error:No email";
                }

            }
            catch (Exception ex)
            {
                // Any other exception thrown inside the try becomes an "Error:" string carrying
                // its message.
                return "Error:" + ex.Message;
            }
            finally
            {
                // This runs after every return above, including the early error returns.
                // Disconnect errors are swallowed so that they can't replace the result.
                try
                {
                    if (POP3.IsConnected)
                    {
                        POP3.Disconnect();
                    }
                }
                catch
                {
                }
            }

        }

        private string GetEmailsByIMAP(string email, string password, string server, string port, string ssl, string fromEmail, string subjectContains, string regexString, string emailCount, string fromWhere,string deletedEmail)
        {
            // As on the POP3 path, a non-numeric emailCount throws here before the try block.
            var nGetMailCount = int.Parse(emailCount);
            MailResult = new List<MailMessage>();
            Imap IMAP = new Imap();

            string range;
            try
            {
                if (ssl.ToLower().Contains("yes"))
                {
                    IMAP.SslMode = MailBee.Security.SslStartupMode.OnConnect;
                }
                try
                {
                    IMAP.Connect(server, Convert.ToInt32(port));
                }
                catch
                {
                    return "Error:Connect server failed";
                }

                try
                {
                    IMAP.Login(email, password);
                }
                catch
                {
                    return "Error:Login Fail";
                }

                try
                {
                    // A folder must be selected before MessageCount and message ranges can be
                    // used, and only Inbox is searched.
                    IMAP.SelectFolder("Inbox");
                }
                catch
                {
                    return "Error:Failed to enter mail folder";
                }

                if (IMAP.MessageCount > 0)
                {


                    range = "";
                    // Example with 10 messages: a count of 3 gives "8:10", because IMAP sequence
                    // numbers start at 1, hence the +1. A count of zero or less, or of 15, gives
                    // "1:*", which covers every message.
                    if (nGetMailCount <= 0 || nGetMailCount > IMAP.MessageCount)
                    {

                        range = "1:*";
                    }
                    else
                    {
                        range = $"{IMAP.MessageCount - nGetMailCount + 1}:{IMAP.MessageCount}";
                    }

                    MailMessageCollection MessageCollectionResult = null;
                    try
                    {
                        // The false flag makes the range read as sequence numbers, not UIDs.
                        MessageCollectionResult = IMAP.DownloadEntireMessages(range, false);
                    }
                    catch
                    {
                        return "Error:Download msg fail";
                    }

                    foreach (MailMessage item in MessageCollectionResult)
                    {
                        MailResult.Add(item);
                    }

                    // Newest first, the same as on the POP3 path.
                    MailResult.Sort((MailMessage x, MailMessage y) => -DateTime.Compare(x.Date, y.Date));
                    foreach (MailMessage mail in MailResult)
                    {
                        if (fromEmail != "")
                        {
                            if (mail.From.ToString().IndexOf(fromEmail.Trim()) == -1)
                            {
                                continue;
                            }
                        }

                        if (subjectContains != "")
                        {
                            if (mail.Subject.IndexOf(subjectContains.Trim()) == -1)
                            {
                                continue;
                            }
                        }

                        if (fromWhere == "1")
                        {
                            string matchvalue = System.Text.RegularExpressions.Regex.Match(mail.Subject, regexString).ToString();
                            if (matchvalue != "")
                            {
                                // The delete uses the message's server UID, not its position,
                                // because the list has been re-sorted by date. The match is still
                                // returned after the delete.
                                if(deletedEmail == "1") IMAP.DeleteMessages(mail.UidOnServer.ToString(),true);
                                return matchvalue;
                            }
                        }
                        else
                        {
                            string matchvalue = System.Text.RegularExpressions.Regex.Match(mail.BodyHtmlText, regexString).ToString();
                            if (matchvalue != "")
                            {
                                if (deletedEmail == "1") IMAP.DeleteMessages(mail.UidOnServer.ToString(), true);
                                return matchvalue;
                            }
                        }
                    }
                    // This is reached when no message yields a non-empty match, and nothing is
                    // deleted in that case.
                    return "Error:-1";
                }
                else
                {
                    // The selected Inbox is empty.
                    return "Error:No email";
                }
            }
            catch (Exception ex)
            {
                // Failures not caught by the inner handlers, including a failed delete, end up
                // here.
                return "Error:" + ex.Message;
            }
            finally
            {
                try
                {
                    // The finally block closes the connection on every exit path and ignores any
                    // error from closing it.
                    if (IMAP.IsConnected)
                    {
                        IMAP.Disconnect();
                    }
                }
                catch
                {
                }
            }

        }

    }
}
