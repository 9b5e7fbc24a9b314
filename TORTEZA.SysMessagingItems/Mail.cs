using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mail found by a reader.
    /// </summary>
    public class Mail
    {
        #region Public Members
        /// <summary>
        /// Id of the mail
        /// </summary>
        public MailID m_objMailID;

        /// <summary>
        /// Id of the mail (the same as m_objMailID)
        /// </summary>
        public MailID m_objMail_ID { get { return m_objMailID; } }

        /// <summary>
        /// Kind of the item
        /// </summary>
        public IPMClassType m_objIPMClassType;

        public string m_strFolderPath;
        public string FolderPath;
        /// <summary>
        /// Path of the file the mail was read from
        /// </summary>
        public string AbsoluteFilePath;
        /// <summary>
        /// Path of the .eml copy of the mail
        /// </summary>
        public string m_strEMLFilePath;
        public string MD5;
        public string Subject;
        public string ConversationTopic;
        public string Body;
        public string HTMLBody;
        public string RTFBody;
        /// <summary>
        /// Recipients, separated by "; "
        /// </summary>
        public string To;
        public string CC;
        public string BCC;
        public string ReplyTo;
        public string SenderName;
        public string SenderEmailAddress;
        public string SenderEmailType;
        public string InternetMessageID;
        public string TransportMessageHeader;
        public int Size;
        public int BodyFormat;
        /// <summary>
        /// 0 low, 1 normal, 2 high
        /// </summary>
        public int Importance;
        public int AttachmentCount;
        public DateTime CreationTime;
        public DateTime SentOn;
        public DateTime ReceivedDateTime;
        /// <summary>
        /// Attachments of the mail (Attachment objects)
        /// </summary>
        public ArrayList Attachments;
        #endregion

        #region Public Methods
        /// <summary>
        /// Lets go of the attachments
        /// </summary>
        public void Dispose()
        {
            if (Attachments != null)
            {
                foreach (Attachment l_objAttachment in Attachments)
                {
                    l_objAttachment.Dispose();
                }
                Attachments = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// An attachment of a mail.
    /// </summary>
    public class Attachment
    {
        #region Public Members
        public string FileName;
        public string FileNameLong;
        public string DisplayName;
        public string Extension;
        public string ContentID;
        /// <summary>
        /// Path the attachment was saved to
        /// </summary>
        public string Attachment_Path;
        /// <summary>
        /// Inline attachments and embedded messages are hidden
        /// </summary>
        public bool Hidden;
        public bool IsEmbeded;
        public int FileSize;
        /// <summary>
        /// Contents of the attachment
        /// </summary>
        public byte[] AsArray;
        public AttachmentID Attachment_ID;
        /// <summary>
        /// The mail, when the attachment is an embedded message
        /// </summary>
        public Mail EmbeddedMessage;
        #endregion

        #region Public Methods
        /// <summary>
        /// Lets go of the contents and of the embedded message
        /// </summary>
        public void Dispose()
        {
            AsArray = null;
            if (EmbeddedMessage != null)
            {
                EmbeddedMessage.Dispose();
                EmbeddedMessage = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Settings shared by the messaging items.
    /// </summary>
    public class MessageClass
    {
        /// <summary>
        /// Folder where .eml copies of mails and attachment files are written
        /// </summary>
        public static string TempMailPath;
    }

    /// <summary>A journal item (not read from .msg files)</summary>
    public class JournalItem { }

    /// <summary>A note (not read from .msg files)</summary>
    public class NoteItem { }

    /// <summary>A task (not read from .msg files)</summary>
    public class TaskItem { }

    /// <summary>A contact (not read from .msg files)</summary>
    public class ContactItem { }

    /// <summary>An appointment (not read from .msg files)</summary>
    public class AppointmentItem { }

    /// <summary>A distribution list (not read from .msg files)</summary>
    public class DistListItem { }
}
