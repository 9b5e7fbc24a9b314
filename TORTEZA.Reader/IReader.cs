/*
 * Declares the contract between a reader of a mail source and its host: twelve event delegates,
 * the scan and restore settings, and the IReader interface. Most query methods return only a count
 * or a bool, and the items themselves reach the host through the events. In the tests, for
 * instance, GetFolderItems raises eGetMail for each mail and then eFolderItemsCompletion with the
 * count.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    #region Delegates
    public delegate void MailboxFound(Mailbox p_objMailbox);
    public delegate void FolderFound(Folder p_objFolder);
    public delegate void MailFound(Mail p_objMail);
    public delegate void AttachmentFound(Attachment p_objAttachment);
    /// <summary>
    /// In the tests, the last value raised after a scan is 100.
    /// </summary>
    public delegate void UpdatePercentage(int p_iPercent);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void NoteFound(NoteItem p_objNote);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    #endregion

    /// <summary>
    /// How a scan reads the mails
    /// </summary>
    public enum ScanType
    {
        /// <summary>mails are read during the scan</summary>
        NORMAL,
        /// <summary>the scan only finds the folders; mails are read when the folder's items are asked for</summary>
        DEFERRED
    }

    /// <summary>
    /// Parameters of a scan
    /// </summary>
    public class ScanParams
    {
        /// <summary>
        /// Left unset, as in new ScanParams(), this is NORMAL, the enum's first member.
        /// </summary>
        public ScanType m_objScanType;
        /// <summary>
        /// May stay null. The tests scan with new ScanParams(), which passes no GetParams.
        /// </summary>
        public Reader2.GetParams m_objGetParams;
    }

    /// <summary>
    /// Parameters for restoring a serialized reader
    /// </summary>
    public class DeSerialiseParams
    {
        public string m_strDeserialiseFilePath;
        public string m_strDestinationPath;
        public string m_strSourcePath;
    }

    /// <summary>
    /// A reader of a mail source, as the host program uses it
    /// </summary>
    public interface IReader
    {
        #region Events
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event AttachmentFound eGetAttachment;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event TaskFound eventTaskFound;
        event NoteFound eventNoteFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;
        #endregion

        #region Methods
        void Reset();
        /// <summary>
        /// In the tests this returns false when nothing was read, for example when the source is a
        /// text file or the reader has been stopped.
        /// </summary>
        bool Scan(ScanParams p_objScanParams);
        Guid GetReaderGuid();
        void SetProcessFlag(bool p_bStopProcess);
        /// <summary>
        /// In the tests the first call returns true and a second call false. Reset (331) clears the
        /// stop, so a later Scan reads again.
        /// </summary>
        bool StopProcess();
        Mail GetMail(MailID p_objMailId);
        Attachment GetAttachment(AttachmentID p_objAttachmentId);
        uint GetMailList(MailID[] p_objMailIds);
        /// <summary>
        /// The count is returned, while the mails themselves arrive through eGetMail and the total
        /// through eFolderItemsCompletion.
        /// </summary>
        uint GetFolderItems(FolderID p_objFolderId);
        /// <summary>
        /// Looks the folder up by its own m_strFolderID string, not its unique id. An unknown id
        /// gives false.
        /// </summary>
        bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        string GetReaderSubType();
        /// <summary>
        /// In the tests this returns false rather than throwing when the target folder doesn't
        /// exist.
        /// </summary>
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        #endregion
    }
}
