/*
 * Tests helpers the reader hands its mails to: the date filter in
 * SysReader2CommanMethods.applyFilter, MailManipulator's .eml conversion and MD5 fingerprint, and
 * FileProtection's Aspose licence check. NewMail builds the one fixed mail that each test starts
 * from, so each assertion traces its values through a helper. Any file a test writes goes under
 * the temp folder with a Guid name and is deleted afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using Xunit;

namespace TORTEZA.MsgEngine.Tests
{
    /// <summary>
    /// The rules of the helpers the reader hands its mails to.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// The mail is sent on 2024-05-06 and has one three-byte attachment with no Content-ID. Its
        /// To and CC strings end in "; ", the same form the reader produces.
        /// </summary>
        private static Mail NewMail()
        {
            Mail l_objMail = new Mail();
            l_objMail.SenderName = "John Doe";
            l_objMail.SenderEmailAddress = "john@example.com";
            l_objMail.To = "To Person <to@example.com>; other@example.com; ";
            l_objMail.CC = "Cc Person <cc@example.com>; ";
            l_objMail.Subject = "Quarterly report";
            l_objMail.Body = "plain body";
            l_objMail.HTMLBody = "<p>html body</p>";
            l_objMail.SentOn = new DateTime(2024, 5, 6, 7, 8, 9);
            l_objMail.Attachments = new ArrayList();
            l_objMail.Attachments.Add(new Attachment { FileName = "notes.txt", AsArray = new byte[] { 1, 2, 3 } });
            return l_objMail;
        }

        [Fact]
        public void ApplyFilterPassesMailsSentWithinTheRangeOfAnEmailFilter()
        {
            SysReader2CommanMethods l_objMethods = new SysReader2CommanMethods();
            Mail l_objMail = NewMail();
            bool l_bPasses = false;

            // With a default GetParams and no filter set, the mail passes.
            l_objMethods.applyFilter(ref l_bPasses, new GetParams(), l_objMail, MailItemType.MsgMailItem);
            Assert.True(l_bPasses);

            // The range is 2025, but bIsEmailFilter is still false, so the range is not applied
            // and the mail passes.
            GetParams l_objParams = new GetParams { ObjectFilter = new ObjectFilter { FromDate = new DateTime(2025, 1, 1), ToDate = new DateTime(2025, 12, 31) } };
            l_bPasses = false;
            l_objMethods.applyFilter(ref l_bPasses, l_objParams, l_objMail, MailItemType.MsgMailItem);
            Assert.True(l_bPasses);

            // l_bPasses enters this call as true and leaves it false. So applyFilter writes the
            // result rather than only setting it, and 2024-05-06 lies outside the 2025 range.
            l_objParams.ObjectFilter.bIsEmailFilter = true;
            l_objMethods.applyFilter(ref l_bPasses, l_objParams, l_objMail, MailItemType.MsgMailItem);
            Assert.False(l_bPasses);

            // The range is now 2024-01-01 to 2025-12-31, which covers 2024-05-06, so the mail
            // passes.
            l_objParams.ObjectFilter.FromDate = new DateTime(2024, 1, 1);
            l_objMethods.applyFilter(ref l_bPasses, l_objParams, l_objMail, MailItemType.MsgMailItem);
            Assert.True(l_bPasses);
        }

        [Fact]
        public void ConvertEmailItemToEmlWritesTheWholeMail()
        {
            Mail l_objMail = NewMail();
            string l_strEmlPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            MailManipulator l_objManipulator = new MailManipulator();

            l_objManipulator.convertEmailItemToEml(ref l_objMail, l_strEmlPath, Path.GetTempPath());

            MimeMessage l_objEml = MimeMessage.Load(l_strEmlPath);
            File.Delete(l_strEmlPath);
            // The address carried no name of its own, so SenderName becomes the display name.
            Assert.Equal("john@example.com", l_objEml.From.Mailboxes.Single().Address);
            Assert.Equal("John Doe", l_objEml.From.Mailboxes.Single().Name);
            // There are two mailboxes, because the empty entry after the last "; " yields none.
            Assert.Equal(new[] { "to@example.com", "other@example.com" }, l_objEml.To.Mailboxes.Select(m => m.Address));
            Assert.Equal("cc@example.com", l_objEml.Cc.Mailboxes.Single().Address);
            Assert.Equal("Quarterly report", l_objEml.Subject);
            // The bodies are compared trimmed because the written text part may end in a line
            // break.
            Assert.Equal("plain body", l_objEml.TextBody.Trim());
            Assert.Equal("<p>html body</p>", l_objEml.HtmlBody.Trim());
            // Single holds because notes.txt has no ContentID, so it becomes a plain attachment
            // and not a linked resource.
            MimePart l_objPart = l_objEml.Attachments.OfType<MimePart>().Single();
            MemoryStream l_objContent = new MemoryStream();
            l_objPart.Content.DecodeTo(l_objContent);
            Assert.Equal("notes.txt", l_objPart.FileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, l_objContent.ToArray());
        }

        [Fact]
        public void Md5ValueIsTheSameForTheSameMailAndDiffersForAnotherSubject()
        {
            MailManipulator l_objManipulator = new MailManipulator();
            Mail l_objOther = NewMail();
            l_objOther.Subject = "Another subject";

            // Two separately built mails with equal fields hash alike, so only the field values
            // count.
            Assert.Equal(l_objManipulator.GetMD5Value(NewMail()), l_objManipulator.GetMD5Value(NewMail()));
            // Subject is one of the hashed fields, so changing it alone changes the value.
            Assert.NotEqual(l_objManipulator.GetMD5Value(NewMail()), l_objManipulator.GetMD5Value(l_objOther));
        }

        [Fact]
        public void LicenceIsRefusedWhetherTheFileIsMissingOrPresent()
        {
            string l_strLicPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            FileProtection l_objProtection = new FileProtection();
            // With the file missing, the result is false before Aspose is called at all.
            Assert.False(l_objProtection.IsValidAsposeLicense(l_strLicPath));

            // The file exists but Aspose refuses the licence it holds. The exception is caught
            // inside IsValidAsposeLicense and the result is false.
            File.WriteAllText(l_strLicPath, "<License><Data><LicensedTo>x</LicensedTo></Data></License>");
            Assert.False(l_objProtection.IsValidAsposeLicense(l_strLicPath));
            File.Delete(l_strLicPath);
        }
    }
}
