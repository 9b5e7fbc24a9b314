/*
 * Tests the reader's ids. A FolderID or MailID made into its unique string and parsed back keeps
 * its reader, mailbox, folder and mail parts. An AttachmentID built from the same parts as a
 * MailID holds an item id whose unique ids match that MailID's.
 */
using TORTEZA.SysMessagingItems;
using Xunit;

namespace TORTEZA.MsgEngine.Tests
{
    /// <summary>
    /// The reader keys its scanned folders and mails by unique ids and rebuilds the ids from them.
    /// </summary>
    public class ItemIdTests
    {
        [Fact]
        public void UniqueIdsGiveBackTheSameIdsForAFolderPath()
        {
            // Backslashes, a space, '|', '/' and ':' all sit in one folder id, and each must come
            // back unchanged from the unique string.
            string l_strFolderID = @"C:\mails\in box|2024/a:b";
            FolderID l_objFolderId = FolderID.GetFolderObject(new FolderID("reader", "mailbox", l_strFolderID).GetUniqueFolderID());
            Assert.Equal("reader", l_objFolderId.m_objMailboxId.m_strReaderID);
            Assert.Equal("mailbox", l_objFolderId.m_objMailboxId.m_strMailboxID);
            Assert.Equal(l_strFolderID, l_objFolderId.m_strFolderID);

            MailID l_objMailId = MailID.GetMailIDObject(new MailID("reader", "mailbox", l_strFolderID, "mail.msg").GetUniqueID());
            Assert.Equal(l_strFolderID, l_objMailId.m_objFolderID.m_strFolderID);
            Assert.Equal("mail.msg", l_objMailId.m_strMailID);
            // After parsing, the generic id equals the mail id.
            Assert.Equal("mail.msg", l_objMailId.m_strGenericID);
        }

        [Fact]
        public void AttachmentIdPointsAtTheKeysOfItsMail()
        {
            MailID l_objMailId = new MailID("reader", "mailbox", @"C:\inbox", "m1");
            AttachmentID l_objAttachmentId = new AttachmentID("reader", "mailbox", @"C:\inbox", "m1", "2");

            Assert.Equal(l_objMailId.m_objFolderID.GetUniqueFolderID(), l_objAttachmentId.m_objItemID.m_objFolderID.GetUniqueFolderID());
            // The attachment's item id casts to MailID and gives the same unique string as the
            // MailID built directly.
            Assert.Equal(l_objMailId.GetUniqueID(), ((MailID)l_objAttachmentId.m_objItemID).GetUniqueID());
            // The attachment id is kept as the string "2", which parses as a short.
            Assert.Equal(2, short.Parse(l_objAttachmentId.m_strAttachmentID));
        }
    }
}
