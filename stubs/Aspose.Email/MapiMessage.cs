// Stand-in for Aspose.Email's MapiMessage and its parts: the members MSGReader calls, reading the
// MAPI properties of the .msg file through the MsgReader package.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MsgReader.Outlook;

namespace Aspose.Email.Outlook
{
    /// <summary>
    /// Body formats of a message
    /// </summary>
    public enum BodyContentType
    {
        PlainText,
        Html,
        Rtf
    }

    /// <summary>
    /// Kinds of recipients
    /// </summary>
    public enum MapiRecipientType
    {
        MAPI_TO,
        MAPI_CC,
        MAPI_BCC
    }

    /// <summary>
    /// Property tags: the property id in the high 16 bits, its type in the low 16 bits
    /// </summary>
    public static class MapiPropertyTag
    {
        public const long PR_IMPORTANCE = 0x00170003;
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
        public const long PR_ATTACH_METHOD = 0x37050003;
    }

    /// <summary>
    /// The value of one property, as stored
    /// </summary>
    public class MapiProperty
    {
        public byte[] Data { get; private set; }

        internal MapiProperty(byte[] p_bData)
        {
            Data = p_bData;
        }
    }

    /// <summary>
    /// The properties of a message, an attachment or a recipient, by tag
    /// </summary>
    public class MapiPropertyCollection
    {
        private readonly Storage m_objStorage;

        internal MapiPropertyCollection(Storage p_objStorage)
        {
            m_objStorage = p_objStorage;
        }

        /// <summary>
        /// The property of the tag, or null when it is not stored
        /// </summary>
        public MapiProperty this[long p_lTag]
        {
            get
            {
                object l_objValue = GetValue(p_lTag);
                if (l_objValue == null)
                    return null;
                if (l_objValue is byte[] l_bData)
                    return new MapiProperty(l_bData);
                if (l_objValue is string l_strValue)
                    return new MapiProperty((p_lTag & 0xFFFF) == 0x001E ? Encoding.UTF8.GetBytes(l_strValue) : Encoding.Unicode.GetBytes(l_strValue));
                if (l_objValue is bool l_bValue)
                    return new MapiProperty(BitConverter.GetBytes(l_bValue ? (short)1 : (short)0));
                if (l_objValue is DateTimeOffset l_dtoValue)
                    return new MapiProperty(BitConverter.GetBytes(l_dtoValue.UtcDateTime.ToFileTimeUtc()));
                if (l_objValue is DateTime l_dtValue)
                    return new MapiProperty(BitConverter.GetBytes(l_dtValue.ToFileTimeUtc()));
                if (l_objValue is long l_lValue)
                    return new MapiProperty(BitConverter.GetBytes(l_lValue));
                return new MapiProperty(BitConverter.GetBytes(Convert.ToInt32(l_objValue)));
            }
        }

        /// <summary>
        /// Whether the property of the tag is stored
        /// </summary>
        public bool Contains(long p_lTag)
        {
            return GetValue(p_lTag) != null;
        }

        internal object GetValue(long p_lTag)
        {
            return m_objStorage == null ? null : m_objStorage.GetMapiProperty(((p_lTag >> 16) & 0xFFFF).ToString("X4"));
        }
    }

    /// <summary>
    /// A recipient of a message
    /// </summary>
    public class MapiRecipient
    {
        public MapiRecipientType RecipientType { get; private set; }
        public string DisplayName { get; private set; }
        public string EmailAddress { get; private set; }
        /// <summary>
        /// The SMTP address (PR_SMTP_ADDRESS), for a recipient known by an X.500 address
        /// </summary>
        public string OrganizationEmailAddress { get; private set; }

        internal MapiRecipient(Storage.Recipient p_objRecipient)
        {
            switch (p_objRecipient.Type)
            {
                case MsgReader.Outlook.RecipientType.Cc:
                    RecipientType = MapiRecipientType.MAPI_CC;
                    break;
                case MsgReader.Outlook.RecipientType.Bcc:
                    RecipientType = MapiRecipientType.MAPI_BCC;
                    break;
                default:
                    RecipientType = MapiRecipientType.MAPI_TO;
                    break;
            }
            DisplayName = p_objRecipient.DisplayName;
            EmailAddress = p_objRecipient.Email;
            OrganizationEmailAddress = p_objRecipient.GetMapiProperty("39FE") as string;
        }
    }

    /// <summary>
    /// The attachments of a message
    /// </summary>
    public class MapiAttachmentCollection : List<MapiAttachment>
    {
    }

    /// <summary>
    /// An attachment of a message: a file, or an embedded message
    /// </summary>
    public class MapiAttachment
    {
        private readonly Storage.Attachment m_objAttachment;
        private readonly Storage.Message m_objEmbeddedMessage;

        public MapiPropertyCollection Properties { get; private set; }

        internal MapiAttachment(object p_objAttachment)
        {
            m_objAttachment = p_objAttachment as Storage.Attachment;
            m_objEmbeddedMessage = p_objAttachment as Storage.Message;
            Properties = new MapiPropertyCollection(m_objAttachment);
        }

        public string LongFileName
        {
            get { return m_objEmbeddedMessage != null ? m_objEmbeddedMessage.FileName : Properties.GetValue(0x3707001F) as string; }
        }

        public string FileName
        {
            get { return m_objEmbeddedMessage != null ? m_objEmbeddedMessage.FileName : Properties.GetValue(0x3704001F) as string; }
        }

        public string DisplayName
        {
            get { return m_objEmbeddedMessage != null ? m_objEmbeddedMessage.Subject : Properties.GetValue(0x3001001F) as string; }
        }

        /// <summary>
        /// The file extension; ".msg" for an embedded message
        /// </summary>
        public string Extension
        {
            get { return m_objEmbeddedMessage != null ? ".msg" : Properties.GetValue(0x3703001F) as string; }
        }

        /// <summary>
        /// The contents of the attachment; an embedded message as a .msg file
        /// </summary>
        public byte[] BinaryData
        {
            get
            {
                if (m_objEmbeddedMessage == null)
                    return m_objAttachment.Data;
                using (MemoryStream l_objStream = new MemoryStream())
                {
                    m_objEmbeddedMessage.Save(l_objStream);
                    return l_objStream.ToArray();
                }
            }
        }

        public string GetPropertyString(long p_lTag)
        {
            object l_objValue = Properties.GetValue(p_lTag);
            return l_objValue == null ? null : Convert.ToString(l_objValue);
        }

        public long? GetPropertyLong(long p_lTag)
        {
            object l_objValue = Properties.GetValue(p_lTag);
            return l_objValue == null ? (long?)null : Convert.ToInt64(l_objValue);
        }

        /// <summary>
        /// Writes the attachment to the file; an embedded message as a .msg file
        /// </summary>
        public void Save(string p_strPath)
        {
            if (m_objEmbeddedMessage != null)
                m_objEmbeddedMessage.Save(p_strPath);
            else
                File.WriteAllBytes(p_strPath, m_objAttachment.Data);
        }
    }

    /// <summary>
    /// An Outlook message read from a .msg file
    /// </summary>
    public class MapiMessage : IDisposable
    {
        private Storage.Message m_objMessage;

        public MapiPropertyCollection Properties { get; private set; }
        public List<MapiRecipient> Recipients { get; private set; }
        public MapiAttachmentCollection Attachments { get; private set; }
        public NameValueCollection Headers { get; private set; }

        private MapiMessage(Storage.Message p_objMessage)
        {
            m_objMessage = p_objMessage;
            Properties = new MapiPropertyCollection(p_objMessage);
            Recipients = new List<MapiRecipient>();
            foreach (Storage.Recipient l_objRecipient in p_objMessage.Recipients)
                Recipients.Add(new MapiRecipient(l_objRecipient));
            Attachments = new MapiAttachmentCollection();
            foreach (object l_objAttachment in p_objMessage.Attachments)
                Attachments.Add(new MapiAttachment(l_objAttachment));
            Headers = ParseHeaders(p_objMessage.TransportMessageHeaders);
        }

        /// <summary>
        /// Opens an Outlook message; throws for a file that is not one
        /// </summary>
        public static MapiMessage FromFile(string p_strPath)
        {
            // MsgReader decodes RTF bodies with code pages that .NET has only through this provider
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return new MapiMessage(new Storage.Message(p_strPath, FileAccess.Read));
        }

        public string Subject { get { return m_objMessage.Subject; } }
        public string ConversationTopic { get { return m_objMessage.ConversationTopic; } }

        /// <summary>
        /// When the message was sent (UTC), DateTime.MinValue when not stored
        /// </summary>
        public DateTime ClientSubmitTime { get { return ToUtc(m_objMessage.SentOn); } }

        /// <summary>
        /// When the message was delivered (UTC), DateTime.MinValue when not stored
        /// </summary>
        public DateTime DeliveryTime { get { return ToUtc(m_objMessage.ReceivedOn); } }

        /// <summary>
        /// The body the message was written in (PR_NATIVE_BODY_INFO), else the richest body stored
        /// </summary>
        public BodyContentType BodyType
        {
            get
            {
                object l_objNativeBody = Properties.GetValue(0x10160003);
                if (l_objNativeBody != null)
                {
                    switch (Convert.ToInt32(l_objNativeBody))
                    {
                        case 2:
                            return BodyContentType.Rtf;
                        case 3:
                            return BodyContentType.Html;
                        case 1:
                            return BodyContentType.PlainText;
                    }
                }
                if (Properties.Contains(0x10130102))
                    return BodyContentType.Html;
                if (Properties.Contains(0x10090102))
                    return BodyContentType.Rtf;
                return BodyContentType.PlainText;
            }
        }

        public string Body { get { return m_objMessage.BodyText; } }
        public string BodyHtml { get { return m_objMessage.BodyHtml; } }
        public string BodyRtf { get { return m_objMessage.BodyRtf; } }

        public string SenderEmailAddress { get { return Properties.GetValue(0x0C1F001F) as string; } }
        public string SenderSmtpAddress { get { return Properties.GetValue(0x5D01001F) as string; } }
        public string SenderName { get { return Properties.GetValue(0x0C1A001F) as string; } }
        public string SenderAddressType { get { return Properties.GetValue(0x0C1E001F) as string; } }
        public string InternetMessageId { get { return Properties.GetValue(0x1035001F) as string; } }
        public string TransportMessageHeaders { get { return m_objMessage.TransportMessageHeaders; } }

        public void Dispose()
        {
            if (m_objMessage != null)
            {
                m_objMessage.Dispose();
                m_objMessage = null;
            }
        }

        private static DateTime ToUtc(DateTimeOffset? p_dtoValue)
        {
            return p_dtoValue.HasValue ? p_dtoValue.Value.UtcDateTime : DateTime.MinValue;
        }

        /// <summary>
        /// Splits RFC 822 header text into its fields, unfolding continued lines
        /// </summary>
        private static NameValueCollection ParseHeaders(string p_strHeaders)
        {
            NameValueCollection l_objHeaders = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(p_strHeaders))
                return l_objHeaders;
            foreach (string l_strLine in Regex.Replace(p_strHeaders, @"\r?\n[ \t]+", " ").Split('\n'))
            {
                int l_iColon = l_strLine.IndexOf(':');
                if (l_strLine.Trim().Length == 0)
                    break;
                if (l_iColon > 0)
                    l_objHeaders.Add(l_strLine.Substring(0, l_iColon).Trim(), l_strLine.Substring(l_iColon + 1).Trim());
            }
            return l_objHeaders;
        }
    }
}
