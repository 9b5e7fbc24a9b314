// Stand-in for Chilkat's Email: the members MSGReader calls, parsing MIME text through MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Chilkat
{
    /// <summary>
    /// A MIME message: its headers, bodies, attachments, related parts and attached messages
    /// </summary>
    public class Email : IDisposable
    {
        #region Private Members
        private MimeMessage m_objMessage;
        private List<MimePart> m_lstAttachments = new List<MimePart>();
        private List<MimePart> m_lstRelatedItems = new List<MimePart>();
        private List<MessagePart> m_lstAttachedMessages = new List<MessagePart>();
        #endregion

        #region Load
        /// <summary>
        /// Loads the message from an .eml file
        /// </summary>
        public bool LoadEml(string p_strPath)
        {
            try
            {
                SetMessage(MimeMessage.Load(p_strPath), (int)new FileInfo(p_strPath).Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the message from its MIME text
        /// </summary>
        public bool SetFromMimeText(string p_strMimeText)
        {
            try
            {
                byte[] l_bMime = Encoding.UTF8.GetBytes(p_strMimeText);
                SetMessage(MimeMessage.Load(new MemoryStream(l_bMime)), l_bMime.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void SetMessage(MimeMessage p_objMessage, int p_iSize)
        {
            m_objMessage = p_objMessage;
            Size = p_iSize;
            m_lstAttachedMessages = p_objMessage.BodyParts.OfType<MessagePart>().ToList();
            m_lstAttachments = p_objMessage.Attachments.OfType<MimePart>().ToList();
            m_lstRelatedItems = new List<MimePart>();
            foreach (MultipartRelated l_objRelated in Descendants(p_objMessage.Body).OfType<MultipartRelated>())
            {
                foreach (MimePart l_objPart in l_objRelated.OfType<MimePart>())
                {
                    if (l_objPart != l_objRelated.Root && !m_lstAttachments.Contains(l_objPart))
                        m_lstRelatedItems.Add(l_objPart);
                }
            }
        }

        private static IEnumerable<MimeEntity> Descendants(MimeEntity p_objEntity)
        {
            yield return p_objEntity;
            if (p_objEntity is Multipart l_objMultipart)
            {
                foreach (MimeEntity l_objChild in l_objMultipart)
                {
                    foreach (MimeEntity l_objDescendant in Descendants(l_objChild))
                        yield return l_objDescendant;
                }
            }
        }
        #endregion

        #region Headers and bodies
        public string Subject { get { return m_objMessage.Subject; } }

        /// <summary>
        /// The sender as "Name &lt;address&gt;"
        /// </summary>
        public string From { get { return Format(m_objMessage.From.Mailboxes.FirstOrDefault()); } }

        public string FromName
        {
            get
            {
                MailboxAddress l_objFrom = m_objMessage.From.Mailboxes.FirstOrDefault();
                return l_objFrom == null ? null : l_objFrom.Name;
            }
        }

        public string ReplyTo
        {
            get
            {
                MailboxAddress l_objReplyTo = m_objMessage.ReplyTo.Mailboxes.FirstOrDefault();
                return l_objReplyTo == null ? null : l_objReplyTo.Address;
            }
        }

        /// <summary>
        /// The message's date in local time
        /// </summary>
        public DateTime LocalDate { get { return m_objMessage.Date.LocalDateTime; } }

        /// <summary>
        /// Bytes of the MIME source
        /// </summary>
        public int Size { get; private set; }

        public string GetHeaderField(string p_strName)
        {
            return m_objMessage.Headers[p_strName];
        }

        public bool HasHtmlBody() { return m_objMessage.HtmlBody != null; }
        public string GetHtmlBody() { return m_objMessage.HtmlBody; }
        public bool HasPlainTextBody() { return m_objMessage.TextBody != null; }
        public string GetPlainTextBody() { return m_objMessage.TextBody; }
        #endregion

        #region Recipients
        public int NumTo { get { return m_objMessage.To.Mailboxes.Count(); } }
        public int NumCC { get { return m_objMessage.Cc.Mailboxes.Count(); } }
        public int NumBcc { get { return m_objMessage.Bcc.Mailboxes.Count(); } }
        /// <summary>
        /// When the index is past the last recipient, ElementAt throws ArgumentOutOfRangeException
        /// in this stub, whereas Chilkat's GetTo returns null on failure. GetCC and GetBcc behave
        /// the same way.
        /// </summary>
        public string GetTo(int p_iIndex) { return Format(m_objMessage.To.Mailboxes.ElementAt(p_iIndex)); }
        public string GetCC(int p_iIndex) { return Format(m_objMessage.Cc.Mailboxes.ElementAt(p_iIndex)); }
        public string GetBcc(int p_iIndex) { return Format(m_objMessage.Bcc.Mailboxes.ElementAt(p_iIndex)); }

        private static string Format(MailboxAddress p_objAddress)
        {
            if (p_objAddress == null)
                return null;
            return string.IsNullOrEmpty(p_objAddress.Name) ? p_objAddress.Address : p_objAddress.Name + " <" + p_objAddress.Address + ">";
        }
        #endregion

        #region Attachments
        /// <summary>
        /// Ordinary attachments
        /// </summary>
        public int NumAttachments { get { return m_lstAttachments.Count; } }
        /// <summary>
        /// An index out of range throws here from the List indexer. Chilkat's Email instead reports
        /// failure through its return value.
        /// </summary>
        public string GetAttachmentFilename(int p_iIndex) { return m_lstAttachments[p_iIndex].FileName; }
        public byte[] GetAttachmentData(int p_iIndex) { return Decode(m_lstAttachments[p_iIndex]); }
        public string GetAttachmentContentID(int p_iIndex) { return m_lstAttachments[p_iIndex].ContentId; }

        /// <summary>
        /// Parts of multipart/related other than the body
        /// </summary>
        public int NumRelatedItems { get { return m_lstRelatedItems.Count; } }
        public string GetRelatedFilename(int p_iIndex) { return m_lstRelatedItems[p_iIndex].FileName; }
        public byte[] GetRelatedData(int p_iIndex) { return Decode(m_lstRelatedItems[p_iIndex]); }
        public string GetRelatedContentID(int p_iIndex) { return m_lstRelatedItems[p_iIndex].ContentId; }

        /// <summary>
        /// Attached messages (message/rfc822 parts)
        /// </summary>
        public int NumAttachedMessages { get { return m_lstAttachedMessages.Count; } }

        public Email GetAttachedMessage(int p_iIndex)
        {
            MimeMessage l_objMessage = m_lstAttachedMessages[p_iIndex].Message;
            using (MemoryStream l_objStream = new MemoryStream())
            {
                l_objMessage.WriteTo(l_objStream);
                Email l_objEmail = new Email();
                l_objEmail.SetMessage(l_objMessage, (int)l_objStream.Length);
                return l_objEmail;
            }
        }

        public string GetAttachedMessageFilename(int p_iIndex)
        {
            MessagePart l_objPart = m_lstAttachedMessages[p_iIndex];
            if (l_objPart.ContentDisposition != null && l_objPart.ContentDisposition.FileName != null)
                return l_objPart.ContentDisposition.FileName;
            return l_objPart.ContentType.Name;
        }

        private static byte[] Decode(MimePart p_objPart)
        {
            using (MemoryStream l_objStream = new MemoryStream())
            {
                if (p_objPart.Content != null)
                    p_objPart.Content.DecodeTo(l_objStream);
                return l_objStream.ToArray();
            }
        }
        #endregion

        public void Dispose()
        {
            m_objMessage = null;
            m_lstAttachments.Clear();
            m_lstRelatedItems.Clear();
            m_lstAttachedMessages.Clear();
        }
    }
}
