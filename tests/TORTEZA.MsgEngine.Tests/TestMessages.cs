/*
 * Builds the input for the reader tests: a fresh temp folder, a .msg file with several kinds of
 * attachment written through MsgKit and MimeKit, and an MSGReader prepared through reflection.
 * WriteMsg first saves a small inner message to a side file, reads it back as an attachment of the
 * outer message, then deletes the side file. OpenReader fills private fields and the static
 * MessageClass.TempMailPath, then invokes the private init method.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using MimeKit;
using MsgKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MsgEngine.Tests
{
    /// <summary>
    /// Makes the tests' input files, and opens readers behind the licence check.
    /// </summary>
    internal static class TestMessages
    {
        internal const string READER_KEY = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
        /// <summary>
        /// WriteMsg attaches these bytes as notes.txt, so tests can compare extracted content
        /// against them.
        /// </summary>
        internal static readonly byte[] NOTES = Encoding.ASCII.GetBytes("file content");
        /// <summary>
        /// Content of the inline image.png attachment: these eight bytes only, not a full picture.
        /// </summary>
        internal static readonly byte[] IMAGE = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static string NewFolder()
        {
            // The GUID subfolder gives each call its own folder under a shared msgreader-tests
            // root, and CreateDirectory also creates that root if it is missing.
            string l_strFolder = Path.Combine(Path.GetTempPath(), "msgreader-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(l_strFolder);
            return l_strFolder;
        }

        /// <summary>
        /// A reader as the 4-argument constructor leaves it after its checks
        /// </summary>
        internal static MSGReader OpenReader(string p_strPath, string p_strOutFolder, string p_strViewType = "")
        {
            // The parameterless constructor is used, and the fields are then filled by hand.
            MSGReader l_objReader = new MSGReader();
            l_objReader.m_strSrcFilePath = p_strPath;
            l_objReader.m_ReaderGuid = Guid.NewGuid();
            SetField(l_objReader, "m_strMSGFolderPathForMSG", p_strPath);
            SetField(l_objReader, "m_DestFolderPath", p_strOutFolder);
            SetField(l_objReader, "m_ReaderID", l_objReader.m_ReaderGuid.ToString());
            SetField(l_objReader, "m_strViewType", p_strViewType);
            SetField(l_objReader, "m_mailBoxId", new MailboxID(l_objReader.m_ReaderGuid.ToString(), Guid.NewGuid().ToString()));
            // This is set on the type rather than on the reader, so it is shared by all readers,
            // and it is set before init runs.
            MessageClass.TempMailPath = p_strOutFolder;
            // init must run after the fields above are set; if the private method is not found,
            // GetMethod returns null and Invoke throws NullReferenceException.
            typeof(MSGReader).GetMethod("init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(l_objReader, null);
            return l_objReader;
        }

        private static void SetField(MSGReader p_objReader, string p_strName, object p_objValue)
        {
            // An unknown field name makes GetField return null, and SetValue then throws
            // NullReferenceException.
            typeof(MSGReader).GetField(p_strName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_objReader, p_objValue);
        }

        /// <summary>
        /// A .msg file with sender, recipients, both bodies, high importance, a file attachment,
        /// an inline image, an attached .eml and an attached .msg
        /// </summary>
        internal static string WriteMsg(string p_strFolder, string p_strName, string p_strSubject, DateTime p_dtSentOn)
        {
            // The inner message is saved beside the outer one with an .inner suffix, read back as
            // bytes below, then deleted.
            string l_strInnerPath = Path.Combine(p_strFolder, p_strName + ".inner");
            using (Email l_objInner = new Email(new Sender("inner@example.com", "Inner Sender"), "Inner msg"))
            {
                l_objInner.Recipients.AddTo("to@example.com", "To Person");
                l_objInner.BodyText = "inner msg body";
                l_objInner.Save(l_strInnerPath);
            }
            MimeMessage l_objEml = new MimeMessage();
            l_objEml.From.Add(new MailboxAddress("Eml Sender", "eml@example.com"));
            l_objEml.Subject = "Forwarded eml";
            l_objEml.Body = new TextPart("plain") { Text = "eml body" };
            MemoryStream l_objEmlStream = new MemoryStream();
            // The stream is only read through ToArray, so its position after WriteTo does not
            // matter.
            l_objEml.WriteTo(l_objEmlStream);

            string l_strPath = Path.Combine(p_strFolder, p_strName);
            using (Email l_objMail = new Email(new Sender("john@example.com", "John Doe"), p_strSubject))
            {
                l_objMail.Recipients.AddTo("to@example.com", "To Person");
                l_objMail.Recipients.AddCc("cc@example.com", "Cc Person");
                l_objMail.Recipients.AddBcc("bcc@example.com", "Bcc Person");
                l_objMail.BodyText = "plain body";
                l_objMail.BodyHtml = "<html><body>html body <img src=\"cid:img1@example.com\"></body></html>";
                l_objMail.Importance = MsgKit.Enums.MessageImportance.IMPORTANCE_HIGH;
                l_objMail.SentOn = p_dtSentOn;
                // Of the four attachments, only image.png is marked inline, and its content id
                // matches the cid in BodyHtml.
                l_objMail.Attachments.Add(new MemoryStream(NOTES), "notes.txt", -1, false, null);
                l_objMail.Attachments.Add(new MemoryStream(IMAGE), "image.png", -1, true, "img1@example.com");
                l_objMail.Attachments.Add(new MemoryStream(l_objEmlStream.ToArray()), "forward.eml", -1, false, null);
                // The inner file is read here, after its Email was saved and disposed above.
                l_objMail.Attachments.Add(new MemoryStream(File.ReadAllBytes(l_strInnerPath)), "inner.msg", -1, false, null);
                l_objMail.Save(l_strPath);
            }
            // Only the outer .msg file is left in the folder.
            File.Delete(l_strInnerPath);
            return l_strPath;
        }
    }
}
