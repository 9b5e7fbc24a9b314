using System;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// A scanned folder: the folder, where it is on disk, its display path and its mails.
    /// </summary>
    [Serializable]
    public class FolderEntry
    {
        /// <summary>
        /// The folder
        /// </summary>
        public Folder folder;

        /// <summary>
        /// The folder on disk
        /// </summary>
        public string FolderPath;

        /// <summary>
        /// The folder's display path
        /// </summary>
        public string folderEntryPath;

        /// <summary>
        /// Mail unique id -> path of the mail's file
        /// </summary>
        public Dictionary<string, string> MailList = new Dictionary<string, string>();
    }
}
