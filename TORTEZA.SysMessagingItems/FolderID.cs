using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Identifies a folder of a mailbox.
    /// </summary>
    [Serializable]
    public class FolderID
    {
        #region Private Members
        /// <summary>
        /// Joins the parts of a unique id. A path or an id can't hold the NUL character.
        /// </summary>
        internal const string UNIQUE_ID_SEP = "\0";
        #endregion

        #region Public Members
        /// <summary>
        /// Id of the mailbox that holds the folder
        /// </summary>
        public MailboxID m_objMailboxId;

        /// <summary>
        /// Id of the folder
        /// </summary>
        public string m_strFolderID;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty folder id
        /// </summary>
        public FolderID()
        {
        }

        /// <summary>
        /// Creates the id of a folder of the given mailbox
        /// </summary>
        /// <param name="p_strReaderID"></param>
        /// <param name="p_strMailboxID"></param>
        /// <param name="p_strFolderID"></param>
        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the reader, mailbox and folder ids joined in one string
        /// </summary>
        /// <returns></returns>
        public string GetUniqueFolderID()
        {
            return m_objMailboxId.m_strReaderID + UNIQUE_ID_SEP + m_objMailboxId.m_strMailboxID + UNIQUE_ID_SEP + m_strFolderID;
        }

        /// <summary>
        /// Rebuilds the folder id from the string GetUniqueFolderID returns
        /// </summary>
        /// <param name="p_strUniqueFolderID"></param>
        /// <returns></returns>
        public static FolderID GetFolderObject(string p_strUniqueFolderID)
        {
            string[] l_strParts = p_strUniqueFolderID.Split(UNIQUE_ID_SEP[0]);
            return new FolderID(l_strParts[0], l_strParts[1], l_strParts[2]);
        }
        #endregion
    }

    /// <summary>
    /// The id of a folder of the search folder messages view: it also holds the folder's path on disk.
    /// </summary>
    public class MessageId : FolderID
    {
        /// <summary>
        /// Path of the folder on disk
        /// </summary>
        public string m_strFolderPath;

        /// <summary>
        /// Creates the id of a folder on disk
        /// </summary>
        /// <param name="p_strReaderID"></param>
        /// <param name="p_strMailboxID"></param>
        /// <param name="p_strFolderID"></param>
        /// <param name="p_strFolderPath"></param>
        public MessageId(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strFolderPath)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            m_strFolderPath = p_strFolderPath;
        }
    }
}
