using System;
using System.Collections.Generic;
using System.Reflection;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;

namespace ReaderHost
{
    /// <summary>
    /// Does the host program's part: loads the MSG reader, scans a .msg file or folder tree and
    /// prints what the reader's events bring.
    /// </summary>
    internal class Program
    {
        private const string READER_KEY = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        private static int Main(string[] p_strArgs)
        {
            if (p_strArgs.Length < 2)
            {
                Console.WriteLine("usage: ReaderHost <msg file or folder> <output folder>");
                return 2;
            }

            IReader l_objReader;
            try
            {
                // the host loads the plug-in by reflection: MSGReader is internal to its assembly
                Type l_objReaderType = Assembly.Load("TORTEZA.MsgEngine").GetType("TORTEZA.MsgEngine.MSGReader", true);
                l_objReader = (IReader)Activator.CreateInstance(l_objReaderType, p_strArgs[0], "", p_strArgs[1], READER_KEY);
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("The reader could not be created: " + ex.InnerException.Message.Trim());
                return 1;
            }

            List<FolderID> l_lstFolders = new List<FolderID>();
            l_objReader.eGetMailbox += delegate (Mailbox p_objMailbox) { Console.WriteLine("Mailbox: " + p_objMailbox.m_strMailboxName); };
            l_objReader.eGetFolder += delegate (Folder p_objFolder)
            {
                Console.WriteLine("Folder: " + p_objFolder.m_folderPath);
                l_lstFolders.Add(p_objFolder.m_objFolderID);
            };
            l_objReader.eGetMail += delegate (Mail p_objMail)
            {
                Console.WriteLine("  Mail: " + p_objMail.Subject + " | from " + p_objMail.SenderEmailAddress + " | to " + p_objMail.To
                    + " | " + (p_objMail.Attachments == null ? 0 : p_objMail.Attachments.Count) + " attachment(s)");
            };
            l_objReader.eGetPercentage += delegate (int p_iPercent) { Console.WriteLine("Progress: " + p_iPercent + "%"); };
            l_objReader.eFolderItemsCompletion += delegate (ClsFolderCompletion p_objCompletion)
            {
                Console.WriteLine("Folder done: " + p_objCompletion.m_uiFolderItemsCnt + " item(s)");
            };

            bool l_bScanned = l_objReader.Scan(new ScanParams());
            Console.WriteLine("Scan " + (l_bScanned ? "completed" : "found nothing to read"));
            foreach (FolderID l_objFolderId in l_lstFolders.ToArray())
            {
                Console.WriteLine("Items of folder " + l_objFolderId.m_strFolderID + ":");
                l_objReader.GetFolderItems(l_objFolderId);
            }
            return l_bScanned ? 0 : 1;
        }
    }
}
