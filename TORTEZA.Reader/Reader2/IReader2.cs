using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// How the caller wants an item
    /// </summary>
    public enum Mode
    {
        NORMAL,
        /// <summary>the item is wanted once: its .eml copy is deleted</summary>
        TEMP
    }

    /// <summary>
    /// Which objects pass
    /// </summary>
    public class ObjectFilter
    {
        /// <summary>
        /// Whether mails are filtered
        /// </summary>
        public bool bIsEmailFilter;

        /// <summary>
        /// A mail passes when it was sent within FromDate..ToDate
        /// </summary>
        public DateTime FromDate;
        public DateTime ToDate;
    }

    /// <summary>
    /// Which attachment contents are read
    /// </summary>
    public class AttachmentFilter
    {
        /// <summary>
        /// Attachment contents and embedded messages are left out
        /// </summary>
        public bool ExcludeAll;
    }

    /// <summary>
    /// Parameters of a get
    /// </summary>
    public class GetParams
    {
        public ObjectFilter ObjectFilter;
        public AttachmentFilter AttachFilter;
        public Mode EnumMode;
    }

    /// <summary>
    /// The methods of a reader that take GetParams
    /// </summary>
    public interface IReader2
    {
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailIds);
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderId);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
    }
}
