/*
 * Builds a MimeKit message from a reader's Mail and writes it to an .eml path, and separately
 * hashes a fixed set of the mail's fields into a lowercase hex MD5 fingerprint. The message gets
 * the sender, recipients, subject, date, message id, importance, text and HTML bodies, and
 * attachments, and embedded mails are converted by recursion. convertEmailItemToEml stores the
 * mail in the public m_objMail field before converting, so that field holds the last mail passed
 * in even when the write then throws. AddAddresses parses the "; "-separated address strings a
 * Mail carries and skips entries MimeKit can't parse.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Turns mails read by a reader into .eml files and fingerprints
    /// </summary>
    public class MailManipulator
    {
        #region Public Members
        /// <summary>
        /// The mail last converted
        /// </summary>
        public Mail m_objMail;
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the mail as an RFC 822 file
        /// </summary>
        /// <param name="p_objMail">the mail</param>
        /// <param name="p_strEmlPath">path of the .eml file to write</param>
        /// <param name="p_strTempFolder">folder of the reader's temporary files</param>
        public void convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempFolder)
        {
            // Assigned before the conversion, so it changes even when ToMimeMessage or WriteTo
            // throws.
            m_objMail = p_objMail;
            // The using disposes the message once it is written. WriteTo(string) creates or
            // overwrites the file at p_strEmlPath.
            using (MimeMessage l_objMessage = ToMimeMessage(p_objMail))
            {
                l_objMessage.WriteTo(p_strEmlPath);
            }
        }

        /// <summary>
        /// Hex MD5 over sender, recipients, subject, sent time and body
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        public string GetMD5Value(Mail p_objMail)
        {
            // Each field is joined with \n, so each keeps a fixed position. string.Join turns a
            // null field into an empty string, so a mail with a null CC and one with an empty CC
            // hash alike. SentOn enters as Ticks, so its DateTimeKind plays no part. Attachments
            // are not in the fingerprint.
            string l_strFingerprint = string.Join("\n", p_objMail.SenderEmailAddress, p_objMail.To, p_objMail.CC, p_objMail.BCC,
                p_objMail.Subject, p_objMail.SentOn.Ticks.ToString(), p_objMail.Body, p_objMail.HTMLBody);
            // MD5 gives 16 bytes, so the result is always 32 lowercase hex digits.
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(l_strFingerprint))).ToLowerInvariant();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Recursive: an attachment that carries an EmbeddedMessage becomes a message/rfc822 part
        /// built by another call to this method, so the nesting follows the mail's own.
        /// </summary>
        private static MimeMessage ToMimeMessage(Mail p_objMail)
        {
            MimeMessage l_objMessage = new MimeMessage();
            AddAddresses(l_objMessage.From, p_objMail.SenderEmailAddress, p_objMail.SenderName);
            AddAddresses(l_objMessage.To, p_objMail.To, null);
            AddAddresses(l_objMessage.Cc, p_objMail.CC, null);
            AddAddresses(l_objMessage.Bcc, p_objMail.BCC, null);
            AddAddresses(l_objMessage.ReplyTo, p_objMail.ReplyTo, null);
            // MimeKit's Subject setter does not accept null, hence the empty fallback.
            l_objMessage.Subject = p_objMail.Subject ?? string.Empty;
            // DateTime.MinValue counts as an unset sent time, and no date is then taken from the
            // mail. Otherwise SentOn converts implicitly to DateTimeOffset: a Utc kind keeps
            // offset zero, while Local or Unspecified is read as local time.
            if (p_objMail.SentOn != DateTime.MinValue)
                l_objMessage.Date = p_objMail.SentOn;
            if (!string.IsNullOrEmpty(p_objMail.InternetMessageID))
                l_objMessage.MessageId = p_objMail.InternetMessageID.Trim('<', '>', ' ');
            // 0 maps to Low and 2 to High. Any other value, 1 included, gives Normal.
            l_objMessage.Importance = p_objMail.Importance == 0 ? MessageImportance.Low : (p_objMail.Importance == 2 ? MessageImportance.High : MessageImportance.Normal);

            BodyBuilder l_objBuilder = new BodyBuilder();
            // A null body is left out. When both bodies are set, BodyBuilder produces
            // multipart/alternative.
            l_objBuilder.TextBody = p_objMail.Body;
            l_objBuilder.HtmlBody = p_objMail.HTMLBody;
            if (p_objMail.Attachments != null)
            {
                foreach (Attachment l_objAttachment in p_objMail.Attachments)
                {
                    // An attachment with neither EmbeddedMessage nor AsArray adds nothing to the
                    // .eml.
                    if (l_objAttachment.EmbeddedMessage != null)
                        l_objBuilder.Attachments.Add(new MessagePart { Message = ToMimeMessage(l_objAttachment.EmbeddedMessage) });
                    else if (l_objAttachment.AsArray != null)
                    {
                        // The name falls back from FileName to DisplayName and then to the literal
                        // "attachment".
                        string l_strName = l_objAttachment.FileName ?? l_objAttachment.DisplayName ?? "attachment";
                        // A Content-ID marks an inline resource for the HTML body, so the part
                        // goes into LinkedResources (multipart/related) rather than the attachment
                        // list.
                        if (!string.IsNullOrEmpty(l_objAttachment.ContentID))
                            l_objBuilder.LinkedResources.Add(l_strName, l_objAttachment.AsArray).ContentId = l_objAttachment.ContentID;
                        else
                            l_objBuilder.Attachments.Add(l_strName, l_objAttachment.AsArray);
                    }
                }
            }
            // ToMessageBody picks the multipart layout from what was added: the bodies, the linked
            // resources and the attachments.
            l_objMessage.Body = l_objBuilder.ToMessageBody();
            return l_objMessage;
        }

        /// <summary>
        /// Adds each address of a "; "-separated list
        /// </summary>
        private static void AddAddresses(InternetAddressList p_objList, string p_strAddresses, string p_strName)
        {
            // A null or empty list adds nothing.
            if (string.IsNullOrEmpty(p_strAddresses))
                return;
            foreach (string l_strAddress in p_strAddresses.Split(';'))
            {
                MailboxAddress l_objAddress;
                if (MailboxAddress.TryParse(l_strAddress.Trim(), out l_objAddress))
                {
                    // The given name only fills a name that the parsed address lacks and never
                    // replaces one it carries.
                    if (string.IsNullOrEmpty(l_objAddress.Name) && !string.IsNullOrEmpty(p_strName))
                        l_objAddress.Name = p_strName;
                    p_objList.Add(l_objAddress);
                }
            }
        }
        #endregion
    }
}
