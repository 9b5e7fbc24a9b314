using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kinds of items
    /// </summary>
    public enum IPMClassType
    {
        Mail
    }

    /// <summary>
    /// Identifies an item of a folder.
    /// </summary>
    public class ItemID
    {
        /// <summary>
        /// Id of the folder that holds the item
        /// </summary>
        public FolderID m_objFolderID;

        /// <summary>
        /// Id of the item
        /// </summary>
        public string m_strGenericID;
    }

    /// <summary>
    /// Identifies a mail of a folder.
    /// </summary>
    public class MailID : ItemID
    {
        #region Public Members
        /// <summary>
        /// Id of the mail
        /// </summary>
        public string m_strMailID;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty mail id
        /// </summary>
        public MailID()
        {
        }

        /// <summary>
        /// Creates the id of a mail of the given folder
        /// </summary>
        /// <param name="p_strReaderID"></param>
        /// <param name="p_strMailboxID"></param>
        /// <param name="p_strFolderID"></param>
        /// <param name="p_strMailID"></param>
        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
            m_strMailID = p_strMailID;
            m_strGenericID = p_strMailID;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the unique id of the folder and the mail id joined in one string
        /// </summary>
        /// <returns></returns>
        public string GetUniqueID()
        {
            return m_objFolderID.GetUniqueFolderID() + FolderID.UNIQUE_ID_SEP + m_strMailID;
        }

        /// <summary>
        /// Rebuilds the mail id from the string GetUniqueID returns
        /// </summary>
        /// <param name="p_strUniqueID"></param>
        /// <returns></returns>
        public static MailID GetMailIDObject(string p_strUniqueID)
        {
            string[] l_strParts = p_strUniqueID.Split(FolderID.UNIQUE_ID_SEP[0]);
            return new MailID(l_strParts[0], l_strParts[1], l_strParts[2], l_strParts[3]);
        }
        #endregion
    }

    /// <summary>
    /// Identifies an attachment of an item.
    /// </summary>
    public class AttachmentID
    {
        #region Public Members
        /// <summary>
        /// Id of the item that holds the attachment
        /// </summary>
        public ItemID m_objItemID;

        /// <summary>
        /// Index of the attachment in the item, as text
        /// </summary>
        public string m_strAttachmentID;

        /// <summary>
        /// Kind of the item that holds the attachment
        /// </summary>
        public IPMClassType m_objItemType;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty attachment id
        /// </summary>
        public AttachmentID()
        {
        }

        /// <summary>
        /// Creates the id of an attachment of the given mail
        /// </summary>
        /// <param name="p_strReaderID"></param>
        /// <param name="p_strMailboxID"></param>
        /// <param name="p_strFolderID"></param>
        /// <param name="p_strMailID"></param>
        /// <param name="p_strAttachmentID"></param>
        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID, string p_strAttachmentID)
        {
            m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strMailID);
            m_strAttachmentID = p_strAttachmentID;
            m_objItemType = IPMClassType.Mail;
        }
        #endregion
    }

    /// <summary>Id of a journal item</summary>
    public class JournalID : ItemID { }

    /// <summary>Id of a note</summary>
    public class NoteID : ItemID { }

    /// <summary>Id of a task</summary>
    public class TaskID : ItemID { }

    /// <summary>Id of a contact</summary>
    public class ContactID : ItemID { }

    /// <summary>Id of an appointment</summary>
    public class AppointmentID : ItemID { }

    /// <summary>Id of a distribution list</summary>
    public class DistributionListID : ItemID { }
}
