using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kinds of folders
    /// </summary>
    public enum FolderType
    {
        generalfolder
    }

    /// <summary>
    /// A folder found by a reader.
    /// </summary>
    [Serializable]
    public class Folder
    {
        #region Public Members
        /// <summary>
        /// Id of the folder
        /// </summary>
        public FolderID m_objFolderID;

        /// <summary>
        /// Name of the mailbox that holds the folder
        /// </summary>
        public string m_strMailboxName;

        /// <summary>
        /// Id of the parent folder
        /// </summary>
        public string m_strParentFolderID;

        /// <summary>
        /// Name of the folder
        /// </summary>
        public string m_strFolderName;

        /// <summary>
        /// Kind of the folder
        /// </summary>
        public FolderType m_FolderType;

        /// <summary>
        /// Display path of the folder
        /// </summary>
        public string m_folderPath;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a folder
        /// </summary>
        /// <param name="p_objFolderID"></param>
        /// <param name="p_strMailboxName"></param>
        /// <param name="p_strParentFolderID"></param>
        /// <param name="p_strFolderName"></param>
        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strFolderName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_strParentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
        }
        #endregion
    }

    /// <summary>
    /// Tells that all items of a folder were extracted, and how many.
    /// </summary>
    public class ClsFolderCompletion
    {
        /// <summary>
        /// Id of the folder
        /// </summary>
        public FolderID m_objFolderID;

        /// <summary>
        /// Number of items extracted
        /// </summary>
        public uint m_uiFolderItemsCnt;
    }
}
