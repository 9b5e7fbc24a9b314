/*
 * Drives MSGReader end to end through the calls the host uses: construction, scans of a single
 * file, a folder tree and a deferred folder, lookups of mails, folders and attachments, filters,
 * saving and restoring state, stopping, MIME input and .eml output. Each test writes its mail
 * files into a fresh folder with TestMessages and opens a reader with a fresh output folder. It
 * hooks a Seen collector to the events before any call, so the results are checked from what the
 * events delivered and in what order. The counts that query calls return are compared with how
 * many events they raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace TORTEZA.MsgEngine.Tests
{
    /// <summary>
    /// Each job the reader offers the host, through IReader and IReader2.
    /// </summary>
    public class ReaderJobTests
    {
        /// <summary>
        /// It has the Utc kind, so the tests convert a mail's SentOn with ToUniversalTime before
        /// comparing. Its 2024 year is what the filter tests rely on.
        /// </summary>
        private static readonly DateTime SENT_ON = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

        /// <summary>
        /// What the reader's events brought
        /// </summary>
        private class Seen
        {
            public List<Mailbox> Mailboxes = new List<Mailbox>();
            public List<Folder> Folders = new List<Folder>();
            public List<Mail> Mails = new List<Mail>();
            public List<int> Progress = new List<int>();
            public List<ClsFolderCompletion> Completions = new List<ClsFolderCompletion>();

            /// <summary>
            /// Each event gets the matching List.Add through method-group conversion, so every
            /// event argument is appended in the order it is raised. Subscribe before Scan, or
            /// earlier events are missed.
            /// </summary>
            public Seen(IReader p_objReader)
            {
                p_objReader.eGetMailbox += Mailboxes.Add;
                p_objReader.eGetFolder += Folders.Add;
                p_objReader.eGetMail += Mails.Add;
                p_objReader.eGetPercentage += Progress.Add;
                p_objReader.eFolderItemsCompletion += Completions.Add;
            }
        }

        /// <summary>
        /// A folder tree: root holding a.msg, root/sub holding b.msg
        /// </summary>
        private static string WriteTree()
        {
            // The root folder is named "tree", and the tests expect that name for both the mailbox
            // and the root folder.
            string l_strRoot = Path.Combine(TestMessages.NewFolder(), "tree");
            Directory.CreateDirectory(Path.Combine(l_strRoot, "sub"));
            TestMessages.WriteMsg(l_strRoot, "a.msg", "Mail A", SENT_ON);
            TestMessages.WriteMsg(Path.Combine(l_strRoot, "sub"), "b.msg", "Mail B", SENT_ON);
            return l_strRoot;
        }

        [Fact]
        public void CreatingTheReaderChecksTheKeyThenTheLicence()
        {
            string l_strOut = TestMessages.NewFolder();
            // A key other than READER_KEY is refused before the licence is looked at, which is why
            // the message doesn't mention the license.
            Exception l_objWrongKey = Assert.ThrowsAny<Exception>(() => new MSGReader(l_strOut, "", l_strOut, "{00000000-0000-0000-0000-000000000000}"));
            Assert.DoesNotContain("license", l_objWrongKey.Message);

            // The right key with no usable licence fails with "Invalid license", so the key check
            // passes first and the licence check comes second.
            Exception l_objNoLicence = Assert.ThrowsAny<Exception>(() => new MSGReader(l_strOut, "", l_strOut, TestMessages.READER_KEY));
            Assert.Contains("Invalid license", l_objNoLicence.Message);
        }

        [Fact]
        public void ScanOfOneMsgFileReadsTheWholeMail()
        {
            string l_strFolder = TestMessages.NewFolder();
            string l_strPath = TestMessages.WriteMsg(l_strFolder, "report.msg", "Quarterly report", SENT_ON);
            // The reader opens on a single .msg file, which becomes a mailbox named after the
            // file, with one folder.
            IReader l_objReader = TestMessages.OpenReader(l_strPath, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            // new ScanParams() gives a NORMAL scan, so the mail is raised during Scan itself.
            Assert.True(l_objReader.Scan(new ScanParams()));

            Assert.Equal("report.msg", l_objSeen.Mailboxes.Single().m_strMailboxName);
            Assert.Single(l_objSeen.Folders);
            Mail l_objMail = l_objSeen.Mails.Single();
            Assert.Equal("Quarterly report", l_objMail.Subject);
            Assert.Equal("john@example.com", l_objMail.SenderEmailAddress);
            Assert.Equal("John Doe", l_objMail.SenderName);
            // Each recipient list comes back as "Name <address>; ", with the trailing separator.
            Assert.Equal("To Person <to@example.com>; ", l_objMail.To);
            Assert.Equal("Cc Person <cc@example.com>; ", l_objMail.CC);
            Assert.Equal("Bcc Person <bcc@example.com>; ", l_objMail.BCC);
            Assert.Contains("html body", l_objMail.HTMLBody);
            // The mail's importance is 2, which MailManipulator maps to High when writing the
            // .eml.
            Assert.Equal(2, l_objMail.Importance);
            Assert.Equal(SENT_ON, l_objMail.SentOn.ToUniversalTime());
            // The attachments keep the order of the .msg: a file, an inline image, an attached
            // .eml and an attached .msg.
            Assert.Equal(new[] { "notes.txt", "image.png", "forward.eml", "inner.msg" }, l_objMail.Attachments.Cast<Attachment>().Select(a => a.FileName));
            Assert.Equal(TestMessages.NOTES, ((Attachment)l_objMail.Attachments[0]).AsArray);
            Attachment l_objImage = (Attachment)l_objMail.Attachments[1];
            Assert.Equal(TestMessages.IMAGE, l_objImage.AsArray);
            Assert.Equal("img1@example.com", l_objImage.ContentID);
            // The inline image, which has a Content-ID, is flagged Hidden.
            Assert.True(l_objImage.Hidden);
            Assert.Equal(100, l_objSeen.Progress.Last());

            // GetMail rereads the mail by the id the scan gave it. An equal MD5 shows that the
            // same field values were read again.
            Mail l_objAsked = l_objReader.GetMail(l_objMail.m_objMailID);
            Assert.Equal("Quarterly report", l_objAsked.Subject);
            Assert.Equal(l_objMail.MD5, l_objAsked.MD5);
            // A single attachment can be fetched by its Attachment_ID alone, with its data.
            Attachment l_objNotes = l_objReader.GetAttachment(((Attachment)l_objMail.Attachments[0]).Attachment_ID);
            Assert.Equal("notes.txt", l_objNotes.FileName);
            Assert.Equal(TestMessages.NOTES, l_objNotes.AsArray);

            // With a text file as the source, Scan returns false and raises no mail.
            string l_strText = Path.Combine(l_strFolder, "notes.txt");
            File.WriteAllText(l_strText, "not a mail");
            l_objReader = TestMessages.OpenReader(l_strText, TestMessages.NewFolder());
            l_objSeen = new Seen(l_objReader);
            Assert.False(l_objReader.Scan(new ScanParams()));
            Assert.Empty(l_objSeen.Mails);
        }

        [Fact]
        public void ScanOfAFolderTreeFindsEachFolderAndMail()
        {
            string l_strRoot = WriteTree();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            Assert.True(l_objReader.Scan(new ScanParams()));

            Mailbox l_objMailbox = l_objSeen.Mailboxes.Single();
            Assert.Equal("tree", l_objMailbox.m_strMailboxName);
            // Folders are raised parent first: tree, then sub.
            Assert.Equal(new[] { "tree", "sub" }, l_objSeen.Folders.Select(f => f.m_strFolderName));
            // Only the set of mails is checked, not their order, hence the OrderBy.
            Assert.Equal(new[] { "Mail A", "Mail B" }, l_objSeen.Mails.Select(m => m.Subject).OrderBy(s => s));
            Assert.Equal(100, l_objSeen.Progress.Last());

            // GetAllMailBoxes raises the mailbox again and returns 1. Assert.Same shows it is the
            // object from the scan, not a rebuilt one.
            Assert.Equal(1u, l_objReader.GetAllMailBoxes());
            Assert.Same(l_objMailbox, l_objSeen.Mailboxes.Last());
            // GetAllFolders raises both folders again, so the list grows from 2 to 4.
            Assert.Equal(2u, l_objReader.GetAllFolders(l_objMailbox.m_objMailboxID));
            Assert.Equal(4, l_objSeen.Folders.Count);

            Folder l_objFound;
            // Index 1 is sub as raised by the scan; the list already holds the repeat raises from
            // GetAllFolders.
            Folder l_objSub = l_objSeen.Folders[1];
            // Looked up by the raw m_strFolderID, the call returns the very object the scan
            // raised. An unknown id gives false with no exception.
            Assert.True(l_objReader.GetFolderObject(out l_objFound, l_objSub.m_objFolderID.m_strFolderID));
            Assert.Same(l_objSub, l_objFound);
            Assert.False(l_objReader.GetFolderObject(out l_objFound, "no such folder"));
        }

        [Fact]
        public void DeferredScanReadsTheMailsWhenTheFolderIsAskedFor()
        {
            string l_strFolder = TestMessages.NewFolder();
            TestMessages.WriteMsg(l_strFolder, "a.msg", "Mail A", SENT_ON);
            MimeMessage l_objEml = new MimeMessage();
            l_objEml.From.Add(new MailboxAddress("Ann", "ann@example.com"));
            l_objEml.Subject = "Mail C";
            l_objEml.Body = new TextPart("plain") { Text = "eml body" };
            l_objEml.WriteTo(Path.Combine(l_strFolder, "c.eml"));
            MSGReader l_objReader = TestMessages.OpenReader(l_strFolder, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            // A DEFERRED scan finds the folder but raises no mail.
            Assert.True(l_objReader.Scan(new ScanParams { m_objScanType = ScanType.DEFERRED }));
            Assert.Empty(l_objSeen.Mails);

            FolderID l_objFolderId = l_objSeen.Folders.Single().m_objFolderID;
            // This reads both a.msg and c.eml, returns 2, and raises one completion that carries
            // the same FolderID object the host passed in.
            Assert.Equal(2u, l_objReader.GetFolderItems(new GetParams(), l_objFolderId));
            Assert.Equal(new[] { "Mail A", "Mail C" }, l_objSeen.Mails.Select(m => m.Subject).OrderBy(s => s));
            Assert.Same(l_objFolderId, l_objSeen.Completions.Single().m_objFolderID);
            // A second call reads the folder again and raises a second completion, again with
            // count 2.
            Assert.Equal(2u, l_objReader.GetFolderItems(new GetParams(), l_objFolderId));
            Assert.Equal(new uint[] { 2, 2 }, l_objSeen.Completions.Select(c => c.m_uiFolderItemsCnt));
        }

        [Fact]
        public void GetFolderItemsRaisesAScannedFoldersMailsAndTheirCount()
        {
            string l_strRoot = WriteTree();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);
            l_objReader.Scan(new ScanParams());
            // The list is cleared so that only mails raised by the GetFolderItems call remain.
            l_objSeen.Mails.Clear();

            FolderID l_objSubId = l_objSeen.Folders[1].m_objFolderID;
            ((IReader)l_objReader).GetFolderItems(l_objSubId);

            // Only sub's own b.msg is raised, not the root's a.msg, so a folder's items don't
            // include its subfolders.
            Assert.Equal("Mail B", l_objSeen.Mails.Single().Subject);
            // The completion's count, 1, matches the mails raised.
            Assert.Equal(1u, l_objSeen.Completions.Single().m_uiFolderItemsCnt);
        }

        [Fact]
        public void GetMailReturnsAScannedMailUnlessTheFilterExcludesIt()
        {
            string l_strRoot = WriteTree();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);
            l_objReader.Scan(new ScanParams());
            MailID[] l_objIds = l_objSeen.Mails.Select(m => m.m_objMailID).ToArray();
            l_objSeen.Mails.Clear();

            // The mail comes back under the same unique id, with its recipients and attachment
            // data read in full.
            Mail l_objMail = l_objReader.GetMail(l_objIds[0]);
            Assert.Equal(l_objIds[0].GetUniqueID(), l_objMail.m_objMailID.GetUniqueID());
            Assert.Equal("To Person <to@example.com>; ", l_objMail.To);
            Assert.Equal(TestMessages.NOTES, ((Attachment)l_objMail.Attachments[0]).AsArray);

            // An email filter for 2020 excludes the 2024 mail, and GetMail then returns null
            // rather than throwing.
            GetParams l_objOtherYear = new GetParams { ObjectFilter = new ObjectFilter { bIsEmailFilter = true, FromDate = new DateTime(2020, 1, 1), ToDate = new DateTime(2020, 12, 31) } };
            Assert.Null(l_objReader.GetMail(l_objOtherYear, l_objIds[0]));

            // In Mode.TEMP the mail is still returned, but no file is left at its .eml path.
            GetParams l_objTemp = new GetParams { ObjectFilter = new ObjectFilter(), EnumMode = Mode.TEMP };
            l_objMail = l_objReader.GetMail(l_objTemp, l_objIds[0]);
            Assert.NotNull(l_objMail);
            Assert.False(File.Exists(l_objMail.m_strEMLFilePath));

            // GetMailList raises eGetMail once for each id and returns the count, 2.
            Assert.Equal(2u, l_objReader.GetMailList(new GetParams(), l_objIds));
            Assert.Equal(2, l_objSeen.Mails.Count);
        }

        [Fact]
        public void GetAttachmentReturnsTheAttachmentOfAScannedMail()
        {
            string l_strRoot = WriteTree();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);
            l_objReader.Scan(new ScanParams());
            // This is the inline image of the first mail raised, taken from the scanned attachment
            // list.
            Attachment l_objScanned = (Attachment)l_objSeen.Mails[0].Attachments[1];

            Attachment l_objAttachment = l_objReader.GetAttachment(l_objScanned.Attachment_ID);

            Assert.Equal("image.png", l_objAttachment.FileName);
            Assert.Equal(TestMessages.IMAGE, l_objAttachment.AsArray);
        }

        [Fact]
        public void ARestoredReaderReturnsTheSameMail()
        {
            string l_strRoot = WriteTree();
            string l_strOut = TestMessages.NewFolder();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, l_strOut);
            Seen l_objSeen = new Seen(l_objReader);
            l_objReader.Scan(new ScanParams());
            string l_strState = Path.Combine(l_strOut, "reader.bin");
            // The reader's state is written to a file in the output folder.
            Assert.True(l_objReader.Serialize(l_strState));
            // When the folder doesn't exist, the call returns false instead of throwing.
            Assert.False(l_objReader.Serialize(Path.Combine(l_strOut, "no such folder", "reader.bin")));

            // A second reader on the same source restores state from the file, with no scan of its
            // own.
            MSGReader l_objRestored = TestMessages.OpenReader(l_strRoot, l_strOut);
            Assert.True(l_objRestored.DeSerialize(l_strState));

            // The restored reader answers for an id issued by the first reader, with the same
            // subject and MD5.
            Mail l_objMail = l_objRestored.GetMail(l_objSeen.Mails[1].m_objMailID);
            Assert.Equal(l_objSeen.Mails[1].Subject, l_objMail.Subject);
            Assert.Equal(l_objSeen.Mails[1].MD5, l_objMail.MD5);
            // The reader Guid is restored as well, so ids that embed it stay valid.
            Assert.Equal(l_objReader.GetReaderGuid(), l_objRestored.GetReaderGuid());
        }

        [Fact]
        public void AStoppedReaderReadsNoMailUntilReset()
        {
            string l_strFolder = TestMessages.NewFolder();
            TestMessages.WriteMsg(l_strFolder, "a.msg", "Mail A", SENT_ON);
            MSGReader l_objReader = TestMessages.OpenReader(l_strFolder, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            // The first StopProcess returns true and the second false. While the reader is
            // stopped, Scan returns false and raises no mail.
            Assert.True(l_objReader.StopProcess());
            Assert.False(l_objReader.StopProcess());
            Assert.False(l_objReader.Scan(new ScanParams()));
            Assert.Empty(l_objSeen.Mails);

            // After Reset the stop no longer applies, and the next Scan reads the one mail.
            l_objReader.Reset();
            Assert.True(l_objReader.Scan(new ScanParams()));
            Assert.Single(l_objSeen.Mails);
        }

        [Fact]
        public void MimeTextAndAttachedMessagesAreReadAsMails()
        {
            string l_strFolder = TestMessages.NewFolder();
            TestMessages.WriteMsg(l_strFolder, "a.msg", "Mail A", SENT_ON);
            MimeMessage l_objMime = new MimeMessage();
            l_objMime.From.Add(new MailboxAddress("Ann", "ann@example.com"));
            l_objMime.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            l_objMime.Subject = "Saved as mime";
            BodyBuilder l_objBuilder = new BodyBuilder { TextBody = "mime body" };
            l_objBuilder.Attachments.Add("doc.txt", TestMessages.NOTES);
            l_objMime.Body = l_objBuilder.ToMessageBody();
            // A MIME message saved with a .msg extension is still read as a mail.
            l_objMime.WriteTo(Path.Combine(l_strFolder, "mime.msg"));
            // Two 100-character folder names push the path past 200 characters, and the mail there
            // must still be found.
            string l_strLongFolder = Path.Combine(l_strFolder, new string('d', 100), new string('e', 100));
            Directory.CreateDirectory(l_strLongFolder);
            l_objMime.Subject = "Saved as mime at a long path";
            l_objMime.WriteTo(Path.Combine(l_strLongFolder, "mime.msg"));
            MSGReader l_objReader = TestMessages.OpenReader(l_strFolder, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            l_objReader.Scan(new ScanParams());

            Mail l_objMimeMail = l_objSeen.Mails.Single(m => m.Subject == "Saved as mime");
            // For MIME input, SenderEmailAddress and To carry the "Name <address>" form.
            Assert.Equal("Ann <ann@example.com>", l_objMimeMail.SenderEmailAddress);
            Assert.Equal("Bob <bob@example.com>", l_objMimeMail.To);
            Assert.Equal("mime body", l_objMimeMail.Body.Trim());
            // The MIME attachment's bytes come through unchanged.
            Assert.Equal(TestMessages.NOTES, ((Attachment)l_objMimeMail.Attachments.Cast<Attachment>().Single()).AsArray);
            Assert.Contains(l_objSeen.Mails, m => m.Subject == "Saved as mime at a long path");
            Mail l_objMsgMail = l_objSeen.Mails.Single(m => m.Subject == "Mail A");
            // Attachments 2 and 3 of a.msg are the attached .eml and .msg. Each is read as an
            // embedded Mail with its own subject, body and sender.
            Attachment l_objEml = (Attachment)l_objMsgMail.Attachments[2];
            Attachment l_objMsg = (Attachment)l_objMsgMail.Attachments[3];
            Assert.True(l_objEml.IsEmbeded);
            Assert.Equal("Forwarded eml", l_objEml.EmbeddedMessage.Subject);
            Assert.Equal("eml body", l_objEml.EmbeddedMessage.Body.Trim());
            Assert.True(l_objMsg.IsEmbeded);
            Assert.Equal("Inner msg", l_objMsg.EmbeddedMessage.Subject);
            Assert.Equal("Inner Sender", l_objMsg.EmbeddedMessage.SenderName);
        }

        [Fact]
        public void ExcludeAllLeavesAttachmentContentsOutOfAScan()
        {
            string l_strFolder = TestMessages.NewFolder();
            TestMessages.WriteMsg(l_strFolder, "a.msg", "Mail A", SENT_ON);
            MSGReader l_objReader = TestMessages.OpenReader(l_strFolder, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            // ExcludeAll keeps all four attachment entries, but their data and embedded mails stay
            // null.
            l_objReader.Scan(new ScanParams { m_objGetParams = new GetParams { AttachFilter = new AttachmentFilter { ExcludeAll = true } } });

            Attachment[] l_objAttachments = l_objSeen.Mails.Single().Attachments.Cast<Attachment>().ToArray();
            Assert.Equal(4, l_objAttachments.Length);
            Assert.All(l_objAttachments, a => Assert.Null(a.AsArray));
            Assert.All(l_objAttachments, a => Assert.Null(a.EmbeddedMessage));
        }

        [Fact]
        public void SearchFolderViewReadsTheMsgFilesOfAFolderPath()
        {
            string l_strFolder = TestMessages.NewFolder();
            TestMessages.WriteMsg(l_strFolder, "a.msg", "Mail A", SENT_ON);
            TestMessages.WriteMsg(l_strFolder, "b.msg", "Mail B", SENT_ON);
            // The third argument, "Folder Explorer", is the one difference from the readers in the
            // other tests.
            MSGReader l_objReader = TestMessages.OpenReader(l_strFolder, TestMessages.NewFolder(), "Folder Explorer");
            Seen l_objSeen = new Seen(l_objReader);
            // The id names a search folder "search-1" whose path is the real folder. It is built
            // from this reader's Guid and mailbox id.
            MessageId l_objSearchFolder = new MessageId(l_objReader.GetReaderGuid().ToString(), l_objReader.M_MailBoxId.m_strMailboxID, "search-1", l_strFolder);

            ((IReader)l_objReader).GetFolderItems(l_objSearchFolder);

            Assert.Equal(new[] { "Mail A", "Mail B" }, l_objSeen.Mails.Select(m => m.Subject).OrderBy(s => s));
            // The mails are keyed to the search folder id, not to the folder on disk.
            Assert.All(l_objSeen.Mails, m => Assert.Equal("search-1", m.m_objMailID.m_objFolderID.m_strFolderID));
            // One completion is raised, counting both files.
            Assert.Equal(2u, l_objSeen.Completions.Single().m_uiFolderItemsCnt);
            // An attachment can still be fetched through an id under the search folder.
            Assert.Equal(TestMessages.NOTES, l_objReader.GetAttachment(((Attachment)l_objSeen.Mails[0].Attachments[0]).Attachment_ID).AsArray);
        }

        [Fact]
        public void EveryMailReadGetsAnEmlCopyAndAnMd5Value()
        {
            string l_strRoot = WriteTree();
            MSGReader l_objReader = TestMessages.OpenReader(l_strRoot, TestMessages.NewFolder());
            Seen l_objSeen = new Seen(l_objReader);

            l_objReader.Scan(new ScanParams());

            Assert.Equal(2, l_objSeen.Mails.Count);
            foreach (Mail l_objMail in l_objSeen.Mails)
            {
                // m_strEMLFilePath names a file the scan wrote. Loaded with MimeKit, it shows the
                // mail's subject and sender.
                MimeMessage l_objEml = MimeMessage.Load(l_objMail.m_strEMLFilePath);
                Assert.Equal(l_objMail.Subject, l_objEml.Subject);
                Assert.Equal("john@example.com", l_objEml.From.Mailboxes.Single().Address);
                // A length of 32 is the hex form of an MD5.
                Assert.Equal(32, l_objMail.MD5.Length);
            }
            // The two mails have different subjects, and subject is part of the fingerprint.
            Assert.NotEqual(l_objSeen.Mails[0].MD5, l_objSeen.Mails[1].MD5);
        }
    }
}
