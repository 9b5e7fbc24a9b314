/*
 * Reads MSG mail files, either a single file or a directory tree, into Mail objects and hands them
 * to listeners through events. Scan creates the mailbox and then runs FileScan or FolderScan.
 * FolderScan calls FindAllFolders, then ScanFolderMails and ScanMails, and the scans register
 * folders in m_ScannedFolders, where each FolderEntry.MailList maps a unique mail id to its file
 * path. getMailObj parses a file with Aspose (setMailProperty), falls back to Chilkat MIME parsing
 * (setMailPropertyByChilkatMail), writes an EML copy and raises eGetMail. GetMail, GetAttachment
 * and GetFolderItems reopen files through those same maps, so a scan or DeSerialize has to run
 * before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using Chilkat;
using Logger;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Aspose.Email.Outlook;
using TORTEZA.SysReader2Helper;
using System.Configuration;

namespace TORTEZA.MsgEngine
{
    #region Implementation

    /// <summary>
    /// This class is used to read MSG file
    /// </summary>
    internal class MSGReader : IReader2, IReader
    {
        #region Private Members
        /// <summary>
        /// Backing field of m_strSrcFilePath. Both working constructors set it to the path being
        /// read, which is either one file or a directory.
        /// </summary>
        string strSrcFilePath = String.Empty;
        string strDestFolderPath = String.Empty;
        /// <summary>
        /// Cooperative stop flag. StopProcess and SetProcessFlag set it and Reset clears it. The
        /// scan loops, FindAllFolders and Serialize poll it between steps, so work already under
        /// way finishes before the stop takes effect.
        /// </summary>
        bool m_bStopProcess = false;
        /// <summary>
        /// Created by Scan or restored by DeSerialize. Its reader id and mailbox id are the leading
        /// parts of the folder and mail ids built by the scan methods, so those methods need it to
        /// be set first.
        /// </summary>
        Mailbox m_Mailbox = null;
        private const string CLASS_NAME = "MSGReader";
        /// <summary>
        /// MAILBOX_PATH_SEP is a verbatim string of two backslashes and FOLDER_PATH_SEP is a single
        /// backslash. Logical folder paths are built as MAILBOX_PATH_SEP + mailbox name +
        /// FOLDER_PATH_SEP + folder part. For example, mailbox a.msg and folder C_\in give
        /// \\a.msg\C_\in\ once FileScan adds its trailing separator.
        /// </summary>
        internal const string MAILBOX_PATH_SEP = @"\\";
        internal const string FOLDER_PATH_SEP = @"\";
        /// <summary>
        /// Kinds of attachment row in m_attachmentDTObj. The member name, not its number, is stored
        /// as text in the AttachmentType column and matched with the same ToString text in the
        /// Select filters. Renaming a member therefore breaks lookups of rows written under the old
        /// name.
        /// </summary>
        private enum AttachmentType
        {
            NORMAL = 0,
            INLINE = 1,
            EMBEBED = 2,
            EMBEBED_NORMAL = 3,
            EMBEBED_INLINE = 4
        }

        /// <summary>
        /// Public wrappers over strSrcFilePath and strDestFolderPath. m_strDestFolderPath reads
        /// strDestFolderPath, which is a different field from m_DestFolderPath, the one used for
        /// temporary EML paths.
        /// </summary>
        public string m_strSrcFilePath { get { return strSrcFilePath; } set { strSrcFilePath = value; } }
        public string m_strDestFolderPath { get { return strDestFolderPath; } set { strDestFolderPath = value; } }
        /// <summary>
        /// The path where the msg is to be found.
        /// </summary>
        private string m_strMSGFolderPathForMSG = String.Empty;

        /// <summary>
        /// Number of EML mails delivered by ScanFolderItems. It grows across calls and nothing here
        /// resets it.
        /// </summary>
        int m_iEmlFound = 0;
        /// <summary>
        /// Destination folder given to the create constructor or restored by DeSerialize. The
        /// SetMailProperty overloads build EML file paths under it, and Serialize stores it.
        /// </summary>
        private string m_DestFolderPath = string.Empty;
        /// <summary>
        /// Attachment bookkeeping table. By column position, rows hold the parent mail id,
        /// attachment id, source mail path, AttachmentType name, index within its group (Index1)
        /// and a second index (Index2, -1 for top-level attachments). SetMailProperty with a
        /// FolderID, and SetEmbededMsgProperty with p_isAddToDT true, write rows. The string-path
        /// SetMailProperty reads them back so it can reuse the same attachment ids.
        /// </summary>
        private DataTable m_attachmentDTObj = null;
        /// <summary>
        /// When true, SetMailProperty with a FolderID copies each source EML file to its new
        /// guid-named path under m_DestFolderPath.
        /// </summary>
        private bool m_bCreateMsg = false;
        /// <summary>
        /// Logger for this instance. Each constructor creates it first, so any later failure in
        /// construction can be logged.
        /// </summary>
        private ExceptionLogger m_objMSGAnalyserReaderLogger = null;
        /// <summary>
        /// String form of m_ReaderGuid. The create constructor uses it as the reader part of the
        /// new mailbox id.
        /// </summary>
        private string m_ReaderID = String.Empty;
        /// <summary>
        /// Mailbox id, either created by the create constructor or taken from the restored mailbox.
        /// Scan passes it to the new Mailbox, and the Folder Explorer id branches read its reader
        /// id.
        /// </summary>
        private MailboxID m_mailBoxId;
        /// <summary>
        /// Static, so it is shared by every reader in the process. While it is true, GetFolderItem
        /// does not raise eFolderItemsCompletion for a search-folder MessageId request.
        /// </summary>
        private static bool m_bIsInterupt;
        /// <summary>
        /// Static flag that GetFolderItem sets to true when it starts reading a search-folder
        /// directory. No code in this class resets it.
        /// </summary>
        private static bool m_bIsProgress;

        /// <summary>
        /// Folder id of the latest GetFolderItem request. The MessageId loop compares against it
        /// after each mail and stops, reporting zero, once a newer request on this instance has
        /// replaced it.
        /// </summary>
        private string m_strCurrentFolderID = String.Empty;
        /// <summary>
        /// View name taken from the create constructor. The exact value "Folder Explorer" changes
        /// how mail ids, attachment ids and folder paths are built. The restore constructor leaves
        /// it empty, which selects the default branches.
        /// </summary>
        private string m_strViewType = String.Empty;
        /// <summary>
        /// Folder id of the latest GetFolderItem or GetFolderItems call. In the Folder Explorer
        /// view, a mail whose MailID has no folder id borrows this mailbox id and folder id, so one
        /// of those calls must run before such a mail is read.
        /// </summary>
        private FolderID m_objFolderId;
        /// <summary>
        /// One-shot cancel for GetFolderItems(GetParams, FolderID). When it is set, the next such
        /// call clears it and returns 0. GetFolderItem clears it and carries on with the request.
        /// </summary>
        protected bool m_StopFlag;
        /// <summary>
        /// Backing field for m_ReaderGuid. The non-Explorer branches of the property setters also
        /// use it as the reader part of attachment ids.
        /// </summary>
        private Guid m_readerId;
        /// <summary>
        /// Folder objects stored at the same index as their row in m_dTblFolders. GetFolderObject
        /// finds the row index and reads this list at that index, so rows and objects must be
        /// appended together and in the same order.
        /// </summary>
        protected ArrayList m_FolderObj;
        /// <summary>
        /// Central scan state. The key is FolderID.GetUniqueFolderID(); the value is the
        /// FolderEntry holding the folder, its disk path, its logical path and a MailList mapping
        /// unique mail ids to file paths. The scans fill it; GetMail, GetAttachment, GetFolderItems
        /// and GetAllFolders read it; Serialize persists it.
        /// </summary>
        private Dictionary<string, FolderEntry> m_ScannedFolders;
        /// <summary>
        /// Read by Scan from the ALF_name application setting. When the setting is absent, the
        /// previous value is kept.
        /// </summary>
        private string ASPOSE_LIC_NAME;
        /// <summary>
        /// Parameters of the running Scan, cleared in Scan's finally. The attachment ExcludeAll
        /// checks in the property setters read this field, so that filter only has effect while a
        /// scan is running.
        /// </summary>
        private ScanParams m_ScanParams;
        /// <summary>
        /// Parameters of the running GetFolderItems(GetParams, FolderID) call, cleared in its
        /// finally. getMailObj applies the mail filter only while this field is set.
        /// </summary>
        private GetParams m_objGetParams;
        /// <summary>
        /// Lower-case extensions that count as mail files. ReadExtensionList puts .msg first and
        /// appends the configured ones. FileScan matches the source file's extension against this
        /// list, and the directory scan lists files once per entry.
        /// </summary>
        private List<string> ExtensionList = new List<string>();

        /// <summary>
        /// Guid of this reader
        /// </summary>
        public Guid m_ReaderGuid { get { return m_readerId; } set { m_readerId = value; } }

        /// <summary>
        /// Id of the mailbox of this reader
        /// </summary>
        public MailboxID M_MailBoxId { get { return m_mailBoxId; } set { m_mailBoxId = value; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor used to initialise MSG container
        /// </summary>
        public MSGReader()
        {
            // Only the logger is created here; init does not run. The folder table, folder list
            // and scanned-folder map therefore stay null until other code sets them.
            m_objMSGAnalyserReaderLogger = new ExceptionLogger(CLASS_NAME);
        }

        /// <summary>
        /// Use This constructor to read MSG.
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <param name="p_strkey"></param>
        public MSGReader(DeSerialiseParams p_objDeSerialiseParams, string p_strkey)
        {
            // The key must be present. An empty key is rejected with ArgumentNullException, whose
            // parameter name is the key value itself.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            // The key must equal this fixed literal exactly, using an ordinal, case-sensitive
            // comparison. Any other value stops construction with a bare Exception.
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            m_objMSGAnalyserReaderLogger = new ExceptionLogger(CLASS_NAME);
            // Taken from the parameters first. DeSerialize below overwrites it with the stored
            // source path when the file reads, so this value survives only if restoring fails.
            m_strMSGFolderPathForMSG = p_objDeSerialiseParams.m_strDeserialiseFilePath;

            // The license is checked before any restored data is touched, and a failed check ends
            // construction.
            if (!ValidateLic())
            {
                throw new Exception(" === Invalid license ");
            }
            // Restores the reader guid, source path, scanned folders and mailbox. The boolean
            // result is ignored. If restoring fails, m_Mailbox and m_ScannedFolders stay null, the
            // mailbox read in the try below throws, and the catch logs it, leaving a reader with
            // no folders. m_DestFolderPath is still empty at this point, so the stored destination
            // is taken.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // TempMailPath is a static member of MessageClass and is shared with every other
            // reader. EML copies and attachment temp files of this reader are written there.
            MessageClass.TempMailPath = m_DestFolderPath;
            // The restored paths are written back into the caller's parameter object, so the
            // caller can see where the restored reader points.
            p_objDeSerialiseParams.m_strDestinationPath = m_DestFolderPath;
            p_objDeSerialiseParams.m_strSourcePath = m_strMSGFolderPathForMSG;
            m_strSrcFilePath = m_strMSGFolderPathForMSG;
            // The folder table is rebuilt here rather than by init. Folder ID is the primary key
            // so that GetFolderObject can use Rows.Contains; a duplicate folder id would make
            // Rows.Add throw.
            m_dTblFolders = new DataTable();
            m_FolderObj = new ArrayList();
            if (!m_dTblFolders.Columns.Contains("Folder ID"))
            {
                m_dTblFolders.Columns.Add("Folder ID", typeof(string));
            }
            m_dTblFolders.PrimaryKey = new DataColumn[] { m_dTblFolders.Columns["Folder ID"] };
            try
            {
                //the restored mailbox and folders, registered as the scan does
                m_mailBoxId = m_Mailbox.m_objMailboxID;
                // Rows and folder objects are added as pairs in dictionary enumeration order,
                // which keeps GetFolderObject's index pairing. Entries without a folder object are
                // skipped on both sides. Because init does not run in this constructor,
                // eUpdatePercentage is not forwarded to eGetPercentage for a restored reader.
                foreach (FolderEntry l_Entry in m_ScannedFolders.Values)
                {
                    if (l_Entry.folder != null)
                    {
                        m_dTblFolders.Rows.Add(l_Entry.folder.m_objFolderID.m_strFolderID);
                        m_FolderObj.Add(l_Entry.folder);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "MSGReader", ex.Message);
            }
        }

        /// <summary>
        /// Use This constructor to create MSG.
        /// </summary>
        /// <param name="p_strFolderPathForMSG"></param>
        /// <param name="p_strViewType"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_strParentReaderGuid"></param>
        public MSGReader(string p_strFolderPathForMSG, string p_strViewType, string p_strDestFolderPath, string p_strParentReaderGuid)
        {
            // Same key gate as the restore constructor, applied to the parent reader guid
            // argument.
            if (string.IsNullOrEmpty(p_strParentReaderGuid))
            {
                throw new ArgumentNullException(p_strParentReaderGuid);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strParentReaderGuid))
            {
                throw new Exception();
            }

            m_objMSGAnalyserReaderLogger = new ExceptionLogger(CLASS_NAME);
            m_strMSGFolderPathForMSG = p_strFolderPathForMSG;
            m_DestFolderPath = p_strDestFolderPath;
            m_strSrcFilePath = p_strFolderPathForMSG;
            // Each reader gets a fresh guid. Its string form is the reader id inside the mailbox
            // id and every id derived from it, so ids from two readers differ even when they read
            // the same source.
            m_ReaderGuid = Guid.NewGuid();
            m_ReaderID = m_ReaderGuid.ToString();
            // The view type decides, throughout parsing, whether ids and folder paths follow the
            // Folder Explorer layout.
            m_strViewType = p_strViewType;

            if (!ValidateLic())
            {
                throw new Exception(" === Invalid license ");
            }

            // A fresh mailbox id pairs this reader's id with a new guid. Scan wraps it in the
            // Mailbox it creates.
            string l_strMailboxId = Guid.NewGuid().ToString();
            m_mailBoxId = new MailboxID(m_ReaderID, l_strMailboxId);

            m_DestFolderPath = p_strDestFolderPath;
            // Shared static temp folder for EML and attachment files. Because it is static, the
            // destination of the most recently constructed reader applies to all readers.
            MessageClass.TempMailPath = p_strDestFolderPath;

            // init creates the empty folder structures and the percentage forwarding that Scan
            // depends on.
            init();
        }

        /// <summary>
        /// Setup shared by the create path. The table's primary key makes a duplicate folder id
        /// fail on insert. The anonymous handler reads eGetPercentage at the moment it fires, so
        /// subscribers attached after construction still receive progress. Calling init twice would
        /// forward each update twice.
        /// </summary>
        private void init()
        {
            m_dTblFolders = new DataTable();
            if (!m_dTblFolders.Columns.Contains("Folder ID"))
            {
                m_dTblFolders.Columns.Add("Folder ID", typeof(string));
            }
            m_dTblFolders.PrimaryKey = new DataColumn[] { m_dTblFolders.Columns["Folder ID"] };
            m_FolderObj = new ArrayList();
            m_ScannedFolders = new Dictionary<string, FolderEntry>();
            eUpdatePercentage += delegate (int p_iPercent) { if (eGetPercentage != null) eGetPercentage(p_iPercent); };
        }
        #endregion

        #region IReader Members
        /// <summary>
        /// Event Called when a new MailBox is found
        /// </summary>
        public event MailboxFound eGetMailbox;

        /// <summary>
        /// Event Called when a new Folder is found
        /// </summary>
        public event FolderFound eGetFolder;

        /// <summary>
        /// Event Called when a new mail is found
        /// </summary>
        public event MailFound eGetMail;

        /// <summary>
        /// Event Called when a new Attachment is found
        /// </summary>
        public event AttachmentFound eGetAttachment;

        /// <summary>
        /// Event to update Percentage
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        /// <summary>
        /// Event called when items of folder extraction gets over
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>
        /// Event called when a calendar item is found
        /// </summary>
        public event CalendarFound eventCalendarFound;

        /// <summary>
        /// Event called when a contact is found
        /// </summary>
        public event ContactFound eventContactFound;

        /// <summary>
        /// Event called when a task is found
        /// </summary>
        public event TaskFound eventTaskFound;

        /// <summary>
        /// Event called when a note is found
        /// </summary>
        public event NoteFound eventNoteFound;

        /// <summary>
        /// Event called when a journal item is found
        /// </summary>
        public event JournalFound eventJournalFound;

        /// <summary>
        /// Event called when a distribution list is found
        /// </summary>
        public event DistributionListFound eventDistListFound;

        /// <summary>
        /// When a new mailbox is found
        /// </summary>
        /// <param name="p_objMailbox"></param>
        public delegate void OnMailboxFound(Mailbox p_objMailbox);
        /// <summary>
        /// When a new Folder is found
        /// </summary>
        /// <param name="p_objFolder"></param>
        public delegate void OnFolderFound(Folder p_objFolder);
        /// <summary>
        /// When a new mail is found
        /// </summary>
        /// <param name="p_objMail"></param>
        public delegate void OnMailFound(Mail p_objMail);
        /// <summary>
        /// When a new attachment is found
        /// </summary>
        /// <param name="p_objAttachment"></param>
        public delegate void OnAttachmentFound(Attachment p_objAttachment);
        /// <summary>
        /// when the percentage is updated
        /// </summary>
        /// <param name="p_iPercent"></param>
        public delegate void PercentageUpdate(int p_iPercent);
        /// <summary>
        /// When a folder has all its items extracted
        /// </summary>
        /// <param name="p_objClsFldrComp"></param>
        public delegate void OnFolderItemCompletion(ClsFolderCompletion p_objClsFldrComp);


        /// <summary>
        /// Called when a new Mailbox is found
        /// </summary>
        public event OnMailboxFound MailboxFound;
        /// <summary>
        /// Called when a new Folder is found
        /// </summary>
        public event OnFolderFound FolderFound;
        /// <summary>
        /// Called when a new mail is found
        /// </summary>
        public event OnMailFound MailFound;
        /// <summary>
        /// Called when a new attachment is found
        /// </summary>
        public event OnAttachmentFound AttachmentFound;
        /// <summary>
        /// Called to update the percentage
        /// </summary>
        public event PercentageUpdate eUpdatePercentage;
        /// <summary>
        /// Called when Folder items extraction gets over
        /// </summary>
        public event OnFolderItemCompletion eFolderItemCompletion;

        /// <summary>
        /// A collection of scanned folders
        /// Key is the folder path
        /// Value is the folder
        /// </summary>
        private Dictionary<string, SysMessagingItems.Folder> m_Folders = new Dictionary<string, SysMessagingItems.Folder>();
        /// <summary>
        /// THis is a dictionary data table used in retriving mails based on folder use it with folder id to get respective mails
        /// </summary>
        private Dictionary<string, DataTable> m_FolderId_DTMailId_MailPath = new Dictionary<string, DataTable>();

        /// <summary>
        /// Table of folder ids
        /// </summary>
        protected DataTable m_dTblFolders = null;

        /// <summary>
        /// Scan type copied from the scan parameters. Unlike m_ScanParams it outlives Scan, so
        /// GetFolderItems can recognise a deferred scan and read the folder's files on the first
        /// request.
        /// </summary>
        private ScanType m_ObjScanType { get; set; }
        private object emlExt { get; set; }
        /// <summary>
        /// Resets Reader
        /// </summary>
        public void Reset()
        {
            // Clears only the stop flag. Scanned folders, mail lists and the mailbox are kept, so
            // a reset reader can be scanned or queried again.
            m_bStopProcess = false;
        }
       /// <summary>
        /// Scans MSG file
       /// </summary>
       /// <param name="p_objScanParams"></param>
       /// <returns></returns>        
        public bool Scan(ScanParams p_objScanParams)
        {
            string strMethodName = "Scan";
            m_objMSGAnalyserReaderLogger.LogInformation("In Scan method.");
            bool l_bScan = false;
            string l_strSrcFileName = null;
            try
            {
                // The Aspose license name is optional configuration. Without the ALF_name key the
                // field keeps its previous value.
                if (ConfigurationManager.AppSettings["ALF_name"] != null)
                    ASPOSE_LIC_NAME = ConfigurationManager.AppSettings["ALF_name"];

                // Kept for the whole scan so that the attachment setters can apply
                // AttachFilter.ExcludeAll; the finally below clears it.
                m_ScanParams = p_objScanParams;
#pragma warning disable 612, 618
                m_ObjScanType = p_objScanParams.m_objScanType;
#pragma warning restore 612, 618
                
                // Must run before either branch, because FileScan checks the file's extension
                // against the list and the directory scan lists files once per entry.
                ReadExtensionList();
                // GetAttributes throws for a path that does not exist. The catch below logs the
                // error and Scan returns false.
                FileAttributes l_objAttrib = File.GetAttributes(m_strMSGFolderPathForMSG);
                if ((l_objAttrib & FileAttributes.Directory) != FileAttributes.Directory)
                {
                    // This is a not Directory. Hence we need to do file scan.
                    //-------------------------
                    //1. Create Mailbox 
                    l_strSrcFileName = Path.GetFileName(m_strMSGFolderPathForMSG);

                    // m_Mailbox must exist before FileScan, which builds folder and mail ids from
                    // it.
                    m_Mailbox = new Mailbox(m_mailBoxId, l_strSrcFileName);
                    // Listeners learn of the mailbox before any of its folders or mails.
                    if (this.eGetMailbox != null)
                        this.eGetMailbox(m_Mailbox);
                    
                    // A mailbox handler may have stopped the reader. In that case the scan ends
                    // with false before any folder is created.
                    if (m_bStopProcess == true)
                        return l_bScan;

                    //2. Create Folder for msg Mail
                    //3. Read mail onject 
                    //-------------------------
                    l_bScan = FileScan();
                }
                else
                {
                    // Repeats the directory test, so a path that disappeared in the meantime ends
                    // the scan with false.
                    if (!Directory.Exists(m_strMSGFolderPathForMSG))
                        return l_bScan;

                    DirectoryInfo l_objRDir = new DirectoryInfo(m_strMSGFolderPathForMSG);
                    try
                    {
                        // The directory name becomes the mailbox name. For a drive root such as
                        // C:\ the name is C:\ itself, which the loop below turns into C__.
                        l_strSrcFileName = l_objRDir.Name;
                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, strMethodName, ex.Message);
                    }
                    if (!String.IsNullOrEmpty(l_strSrcFileName))
                    {
                        // Every character invalid in a file name, including ':' and '\', is
                        // replaced by '_'. The mailbox name therefore contains no separators.
                        foreach (char regSearch in System.IO.Path.GetInvalidFileNameChars())
                        {
                            l_strSrcFileName = l_strSrcFileName.Replace(regSearch, '_');
                        }
                    }
                    m_Mailbox = new Mailbox(m_mailBoxId, l_strSrcFileName);
                    if (this.eGetMailbox != null)
                        this.eGetMailbox(m_Mailbox);

                    if (m_bStopProcess == true)
                        return l_bScan;

                    // FolderScan walks the directory tree and, unless the scan is deferred, reads
                    // each folder's mails.
                    l_bScan = FolderScan();
                }
            }
            catch (Exception ex)
            {

                // Any unexpected failure is logged, and Scan returns whatever l_bScan held: false
                // unless a sub-scan had already finished.
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, strMethodName, ex.Message);
            }
            finally
            {
                // With the parameters cleared, on-demand reads after the scan no longer see the
                // attachment ExcludeAll filter.
                if (m_ScanParams != null)
                    m_ScanParams = null;
            }
            m_objMSGAnalyserReaderLogger.LogInformation("Out Scan method.");
            return l_bScan;
        }

        /// <summary>
        /// Scan mail file
        /// </summary>
        /// <returns></returns>
        private bool FileScan()
        {
            bool l_bRetVal = false;
            SysMessagingItems.Folder l_objFolder = null;
            Mail l_objMail = null;
            FolderID l_objFolderId = null;
            string l_strFolderPath = null;
            string l_strValidFolderPath = null;
            string l_strExtension = null;
            bool l_bIsValidExtension = false;
            try
            {
                //check whether the file has one of the scanned extensions
                try
                {
                    // Extensions are compared in lower case using StartsWith. With .msg in the
                    // list, a file ending .msgx also passes. A configured entry without a leading
                    // dot, such as eml, does not match, because Path.GetExtension includes the
                    // dot.
                    l_strExtension = Path.GetExtension(m_strMSGFolderPathForMSG).ToLower();
                    for (int i = 0; i < ExtensionList.Count; i++)
                    {
                        try
                        {
                            if (l_strExtension.StartsWith(ExtensionList[i]))
                            {
                                l_bIsValidExtension = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " FileScan ", ex.Message);
                        }
                    }
                    // A file whose extension is not listed ends the scan with false, and no folder
                    // or mail events are raised.
                    if (!l_bIsValidExtension)
                        return false;
                }
                catch (Exception ex)
                {
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " FileScan ", ex.Message);
                }

                // The folder takes the path of the directory that holds the file.
                l_strFolderPath = Path.GetDirectoryName(m_strMSGFolderPathForMSG);
                // A fresh folder id under the current mailbox. Its unique form is the key of the
                // entry registered below.
                l_objFolderId = new FolderID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, Guid.NewGuid().ToString());

                //create a folder object
                l_objFolder = new SysMessagingItems.Folder(l_objFolderId, m_Mailbox.m_strMailboxName, m_Mailbox.m_objMailboxID.m_strMailboxID, l_strFolderPath);
                l_objFolder.m_FolderType = FolderType.generalfolder;
                //get folder path and create Folder obj
                l_strValidFolderPath = RemoveInvalidChar(l_strFolderPath);
                // Logical path for the single-file case. For example, mailbox a.msg and folder
                // C_\in give \\a.msg\C_\in\ with a trailing separator.
                l_objFolder.m_folderPath = MAILBOX_PATH_SEP + m_Mailbox.m_strMailboxName + FOLDER_PATH_SEP + l_strValidFolderPath + FOLDER_PATH_SEP;
                // The table row and the folder object are appended together so their indexes stay
                // paired for GetFolderObject.
                m_dTblFolders.Rows.Add(l_objFolderId.m_strFolderID);
                m_FolderObj.Add(l_objFolder);
                if (this.eGetFolder != null)
                    this.eGetFolder(l_objFolder);
                //register the folder, its entry path being the file itself, so the on-demand calls find it
                FolderEntry l_Entry = new FolderEntry();
                l_Entry.folder = l_objFolder;
                l_Entry.FolderPath = m_strMSGFolderPathForMSG;
                l_Entry.folderEntryPath = l_objFolder.m_folderPath;
                // Indexer assignment replaces any existing entry under the same key instead of
                // throwing.
                m_ScannedFolders[l_objFolderId.GetUniqueFolderID()] = l_Entry;

                // The mail id's folder part is the new folder's id, so ProcessMail can later find
                // this entry from the mail id alone.
                MailID l_objMailId = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, l_objFolderId.m_strFolderID, Guid.NewGuid().ToString());
                // Raises eGetMail and applies the attachment ExcludeAll filter, because
                // m_ScanParams is still set while Scan runs.
                l_objMail = getMailObj(l_objMailId, l_objFolder.m_folderPath, m_strMSGFolderPathForMSG, true, true,false,0);
                // The path is recorded under the mail's unique id after reading, so on-demand
                // calls reopen the same file with the same id. It is recorded even when reading
                // returned null.
                l_Entry.MailList.Add(l_objMailId.GetUniqueID(), m_strMSGFolderPathForMSG);
                // A single file is one unit of work, so progress jumps straight to 100.
                if (this.eUpdatePercentage != null)
                    this.eUpdatePercentage(100);
                // if we have to stop process.
                if (m_bStopProcess == true)
                    l_bRetVal = false;
                else
                    l_bRetVal = true;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " FileScan ", ex.Message);
            }
            return l_bRetVal;
        }

        /// <summary>
        /// Scans the folder tree of MSG files
        /// </summary>
        /// <returns></returns>
        private bool FolderScan()
        {
            string methodName = "FolderScan";
            bool l_bRetVal = false;
            string sourceName = null;
            int upto = 0;
            int l_iPercentage = 0;
            try
            {
                // Builds the folder tree first. The null parent path makes top-level logical paths
                // start with a backslash, for example \Mail.
                FindAllFolders(m_strMSGFolderPathForMSG, null, sourceName);
                // Folder discovery counts as the first 20 percent of progress; the remaining 80
                // percent is spread over the folders.
                upto = 20;
                if (this.eUpdatePercentage != null)
                    this.eUpdatePercentage(upto);
                // When no folder was registered, progress is completed to 100 and the scan counts
                // as successful.
                if (m_ScannedFolders.Count == 0)
                {
                    upto = upto + 80;
                    if (this.eUpdatePercentage != null)
                        this.eUpdatePercentage(upto);
                    return true;
                }
                // Each folder's share is computed with integer division. Three folders give 26
                // each, so the last report is 98. More than 80 folders give 0 each, so progress
                // stays at 20 until the end.
                l_iPercentage = 80 / m_ScannedFolders.Count;
                // Inside the loop only the entries' MailLists change, not the dictionary itself,
                // so enumerating Keys stays valid.
                foreach (string l_sFolderId in m_ScannedFolders.Keys)
                {
                    if (m_bStopProcess == true)
                        break;

                    // A deferred scan registers folders without reading their mails.
                    // GetFolderItems reads a folder's files the first time that folder is
                    // requested.
                    if (!m_ScanParams.m_objScanType.Equals(ScanType.DEFERRED))
                      ScanFolderMails(l_sFolderId, m_ScannedFolders[l_sFolderId], ExtensionList);
                   
                    upto = upto + l_iPercentage;
                    if (this.eUpdatePercentage != null)
                        this.eUpdatePercentage(upto);
                }
                // if we have to stop process.
                if (m_bStopProcess == true)
                    l_bRetVal = false;
                else
                    l_bRetVal = true;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, methodName, ex.Message);
            }

            m_objMSGAnalyserReaderLogger.LogInformation("Out Scan method.");
            return l_bRetVal;
        }

        /// <summary>
        /// Builds ExtensionList from .msg plus the comma-separated ScanFileExt setting. Entries are
        /// lowercased and de-duplicated but not trimmed. So ".msg,.EML,,.txt" adds .eml and .txt
        /// and skips the empty part, while ".msg, .eml" adds " .eml" with a leading space. The list
        /// is a field, so repeated scans add nothing twice.
        /// </summary>
        private void ReadExtensionList()
        {
            try
            {
                if (!ExtensionList.Contains(".msg"))
                    ExtensionList.Add(".msg");
                string[] f_Args = null;
                string f_ExtList = String.Empty;

                if (ConfigurationManager.AppSettings["ScanFileExt"] != null)
                {
                    f_ExtList = ConfigurationManager.AppSettings["ScanFileExt"];
                }
                // A missing or empty setting leaves the list as it was, holding at least .msg.
                if (f_ExtList != null && !string.IsNullOrEmpty(f_ExtList))
                {
                    // With no comma, the whole setting is taken as a single extension.
                    if (f_ExtList.Contains(","))
                    {
                        f_Args = f_ExtList.Split(',');

                        foreach (string l_sExt in f_Args)
                        {
                            if (!String.IsNullOrEmpty(l_sExt))
                            {
                                if (!ExtensionList.Contains(l_sExt.ToLower()))
                                    ExtensionList.Add(l_sExt.ToLower());
                            }
                        }
                    }
                    else if (!ExtensionList.Contains(f_ExtList.ToLower()))
                        ExtensionList.Add(f_ExtList.ToLower());
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ReadExtensionList ", ex.Message);
            }
        }

        /// <summary>
        /// Replaces every invalid file-name character except the backslash with '_', so a whole
        /// path keeps its separators: C:\a*b becomes C_\a_b. A null input makes Replace throw; the
        /// error is logged and null is returned.
        /// </summary>
        private string RemoveInvalidChar(string strString)
        {
            char[] l_InvChar = null;
            string l_Result = null;
            try
            {
                l_Result = strString;
                l_InvChar = System.IO.Path.GetInvalidFileNameChars();
                foreach (char ch in l_InvChar)
                {
                    if (ch != '\\')
                        l_Result = l_Result.Replace(ch, '_');
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " RemoveInvalidChar ", ex.Message);
            }
            l_InvChar = null;
            return l_Result;
        }

        /// <summary>
        /// Reads the mails of one registered folder. A directory yields its top-level *.msg files;
        /// any other path, such as the file path FileScan stores, is read as a one-file list. Each
        /// file gets a new mail id, is read with events on, and has its path recorded in the
        /// folder's MailList.
        /// </summary>
        private void ScanFolderMails(string p_strFolderId, FolderEntry p_objFolderEntry)
        {
            m_objMSGAnalyserReaderLogger.LogInformation("In ScanFolderMails method.");
            FolderID l_objFolderId = null;
            string l_strMailID = null;
            string l_strKey = null;
            string[] l_strMsgFiles = null;
            bool l_bHasFiles = false;

            try
            {
                if (m_bStopProcess == true)
                    return;

                if (Directory.Exists(p_objFolderEntry.FolderPath))
                {
                    // The pattern covers only the directory itself, not its subfolders. With a
                    // three-letter extension pattern, .NET also returns files whose extension
                    // starts with msg, such as .msgx.
                    l_strMsgFiles = Directory.GetFiles(p_objFolderEntry.FolderPath, "*.msg");
                    // The FolderID is rebuilt from the dictionary key so that new mail ids carry
                    // this folder's id.
                    l_objFolderId = FolderID.GetFolderObject(p_strFolderId);
                    l_bHasFiles = true;
                }
                else
                {
                    l_strMsgFiles = new string[] { p_objFolderEntry.FolderPath.ToString() };
                    l_objFolderId = FolderID.GetFolderObject(p_strFolderId);
                    l_bHasFiles = true;
                }

                if (l_bHasFiles)
                {
                    for (int count = 0; count < l_strMsgFiles.Length; count++)
                    {
                        // The stop flag is checked for each file, so a stop takes effect between
                        // mails.
                        if (m_bStopProcess == true)
                            break;
                        try
                        {
                            // A new guid is generated for each file. Reading the same folder again
                            // therefore produces different mail ids and new MailList entries.
                            l_strMailID = System.Guid.NewGuid().ToString();
                            MailID l_objMailId = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, l_objFolderId.m_strFolderID, l_strMailID);
                            l_strKey = l_objMailId.GetUniqueID();

                            getMailObj(l_objMailId, p_objFolderEntry.folderEntryPath, l_strMsgFiles[count], true, true, false, 0);
                            // The path is recorded under the unique mail id so that
                            // GetScannedFolderItems and ProcessMail can reopen this exact file. An
                            // exception raised before this line skips the record; the catch logs
                            // it and moves on to the next file.
                            m_ScannedFolders[p_strFolderId].MailList.Add(l_strKey, l_strMsgFiles[count]);

                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ScanFolderMails ", ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ScanFolderMails ", ex.Message);
            }

            l_objFolderId = null;
            l_strMailID = null;
            l_strKey = null;
            l_strMsgFiles = null;
            m_objMSGAnalyserReaderLogger.LogInformation("Out ScanFolderMails method.");
        }

        /// <summary>
        /// Guards MailList.Add in ScanMails.
        /// </summary>
        object m_objLock = new object();
        /// <summary>
        /// Directory scan used by FolderScan and by deferred GetFolderItems. For each extension in
        /// the list, the folder's top-level files matching "*" + extension (for example *.eml for
        /// .eml) are passed to ScanMails. Unlike the two-argument overload, a path that is not a
        /// directory yields no mails here.
        /// </summary>
        private void ScanFolderMails(string p_strFolderId, FolderEntry p_objFolderEntry, List<string> pExtensionList)
        {
            m_objMSGAnalyserReaderLogger.LogInformation("In ScanFolderMails method.");
            string[] l_strMsgFiles = null;
            try
            {
                if (m_bStopProcess == true)
                    return;

                if (Directory.Exists(p_objFolderEntry.FolderPath))
                {
                    for (int iLoop = 0; iLoop < pExtensionList.Count; iLoop++)
                    {
                        // A file matched by two patterns, such as a .msgx file when both .msg and
                        // .msgx are listed, is read twice and gets two mail ids.
                        l_strMsgFiles = Directory.GetFiles(p_objFolderEntry.FolderPath, "*" + pExtensionList[iLoop]);
                        ScanMails(p_strFolderId, p_objFolderEntry, l_strMsgFiles);
                    }
                }
            }
            catch (Exception ex)
            {

                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ScanFolderMails ", ex.Message);
            }
            l_strMsgFiles = null;
            m_objMSGAnalyserReaderLogger.LogInformation("Out ScanFolderMails method.");
        }

        /// <summary>
        /// Reads a given list of files into one folder. Each file gets a new MailID under the
        /// folder rebuilt from p_strFolderId, is read with eGetMail raised and the attachment
        /// filter applied, and has its path recorded in the folder's MailList. A failure on one
        /// file is logged and the next file is tried.
        /// </summary>
        private void ScanMails(string p_strFolderId, FolderEntry p_objFolderEntry, string[] f_MsgFiles)
        {
            m_objMSGAnalyserReaderLogger.LogInformation("In ScanFolderMails method.");
            FolderID l_objFolderId = null;
            string l_strMailID = null;
            string l_strKey = null;
            try
            {
                if (m_bStopProcess == true)
                    return;

                // Files are read only while the folder's path is still a directory.
                if (Directory.Exists(p_objFolderEntry.FolderPath))
                {
                    l_objFolderId = FolderID.GetFolderObject(p_strFolderId);
                    for (int i = 0; i < f_MsgFiles.Length; i++)
                    {
                        if (m_bStopProcess == true)
                            break;

                        try
                        {
                            l_strMailID = Guid.NewGuid().ToString();
                            MailID l_objMailId = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, l_objFolderId.m_strFolderID, l_strMailID);
                            l_strKey = l_objMailId.GetUniqueID();
                            getMailObj(l_objMailId, p_objFolderEntry.folderEntryPath, f_MsgFiles[i], true, true,false,0);
                            // The add happens under m_objLock, so concurrent callers are
                            // serialised on the shared MailList.
                            lock (m_objLock)
                            {
                                m_ScannedFolders[p_strFolderId].MailList.Add(l_strKey, f_MsgFiles[i]);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ScanFolderMails ", ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ScanFolderMails ", ex.Message);
            }
            l_objFolderId = null;
            l_strMailID = null;
            l_strKey = null;
            f_MsgFiles = null;

            m_objMSGAnalyserReaderLogger.LogInformation("Out ScanFolderMails method.");
        }

        /// <summary>
        /// Depth-first walk that registers one folder per directory under FolderPath. Each
        /// directory gets a new folder id whose parent is the mailbox for the root call
        /// (ParentFolderId null) or the calling folder otherwise. The folder is added to
        /// m_ScannedFolders, the folder table and list, and m_Folders, and announced through
        /// eGetFolder before its subdirectories are visited. An exception in one directory is
        /// logged and ends only that branch.
        /// </summary>
        private void FindAllFolders(string FolderPath, FolderID ParentFolderId, string pParentFolderPath)
        {
            m_objMSGAnalyserReaderLogger.LogInformation("In GetAllFolders method.");
            DirectoryInfo l_objDir = null;
            DirectoryInfo[] l_objArrDir = null;
            SysMessagingItems.Folder l_objFolder = null;
            FolderID l_objFolderId = null;
            FolderEntry l_Entry = null;
            string l_sUnqFolderID = null;
            string l_FolderPath = null;

            try
            {
                if (m_bStopProcess == true)
                    return;

                l_objDir = new DirectoryInfo(FolderPath);
                l_objFolderId = new FolderID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, Guid.NewGuid().ToString());

                if (ParentFolderId == null)
                {
                    // If the path is an existing file ending in .msg (lower case only), the folder
                    // is named after the file's parent directory; otherwise the directory's own
                    // name is used.
                    if (System.IO.File.Exists(l_objDir.FullName) && l_objDir.FullName.EndsWith(".msg"))
                    {
                        l_objFolder = new SysMessagingItems.Folder(l_objFolderId, m_Mailbox.m_strMailboxName, m_Mailbox.m_objMailboxID.m_strMailboxID, l_objDir.Parent.Name);
                    }
                    else
                    {
                        l_objFolder = new SysMessagingItems.Folder(l_objFolderId, m_Mailbox.m_strMailboxName, m_Mailbox.m_objMailboxID.m_strMailboxID, l_objDir.Name);
                    }
                }
                else
                {
                    if (System.IO.File.Exists(l_objDir.FullName) && l_objDir.FullName.EndsWith(".msg"))
                    {
                        l_objFolder = new SysMessagingItems.Folder(l_objFolderId, m_Mailbox.m_strMailboxName, ParentFolderId.m_strFolderID, l_objDir.Parent.Name);

                    }
                    else
                    {
                        l_objFolder = new SysMessagingItems.Folder(l_objFolderId, m_Mailbox.m_strMailboxName, ParentFolderId.m_strFolderID, l_objDir.Name);

                    }
                }
                l_objFolder.m_FolderType = FolderType.generalfolder;

                //get folder path and create Folder obj

                l_FolderPath = pParentFolderPath + "\\" + l_objDir.Name;
                // Characters that are illegal in file names, other than backslashes, become '_'.
                l_FolderPath = RemoveInvalidChar(l_FolderPath);

                // The Folder Explorer view derives the path from the disk path instead of from the
                // accumulated logical path.
                if (!string.IsNullOrEmpty(m_strViewType) && m_strViewType.Equals("Folder Explorer"))
                {
                    //if search result is coming from file then folder id will be Created 
                    if (System.IO.File.Exists(FolderPath))
                    {
                        // For a file, only the name of its parent directory follows the mailbox
                        // part.
                        l_objFolder.m_folderPath = MAILBOX_PATH_SEP + m_Mailbox.m_strMailboxName + FOLDER_PATH_SEP + System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(FolderPath));
                    }
                    else
                    {
                        // The "(MailBox)" tag is removed from the mailbox name, and every
                        // occurrence of that name followed by a backslash is removed from the disk
                        // path. For example, mailbox Data(MailBox) and path D:\Data\x give
                        // \\Data(MailBox)\D:\x.
                        string currentMailboxName = m_Mailbox.m_strMailboxName;
                        currentMailboxName = currentMailboxName.Replace("(MailBox)", "");
                        currentMailboxName = FolderPath.Replace(currentMailboxName + "\\", "");
                        l_objFolder.m_folderPath = MAILBOX_PATH_SEP + m_Mailbox.m_strMailboxName + FOLDER_PATH_SEP + currentMailboxName;
                    }
                }
                else
                {
                    // Default layout: \\ + mailbox + \ + logical path + \. Because the logical
                    // path starts with a backslash, mailbox Mail and path \Mail\2020 give
                    // \\Mail\\Mail\2020\.
                    l_objFolder.m_folderPath = MAILBOX_PATH_SEP + m_Mailbox.m_strMailboxName + FOLDER_PATH_SEP + l_FolderPath + FOLDER_PATH_SEP;
                }
                // Later callers rebuild this unique folder id from FolderID and MailID objects to
                // find the entry.
                l_sUnqFolderID = l_objFolderId.GetUniqueFolderID();
                l_Entry = new FolderEntry();
                l_Entry.folder = l_objFolder;
                // FolderPath keeps the absolute disk path used for reading files. folderEntryPath
                // keeps the logical path that is handed to getMailObj.
                l_Entry.FolderPath = l_objDir.FullName;
                l_Entry.folderEntryPath = l_objFolder.m_folderPath;
                // The map is created here if none exists yet.
                if (m_ScannedFolders == null)
                    m_ScannedFolders = new Dictionary<string, FolderEntry>();

                if (!m_ScannedFolders.ContainsKey(l_sUnqFolderID))
                    m_ScannedFolders.Add(l_sUnqFolderID, l_Entry);
                // The table row and the folder object are added together to keep their indexes
                // paired.
                m_dTblFolders.Rows.Add(l_objFolderId.m_strFolderID);
                m_FolderObj.Add(l_objFolder);


                // Each folder is announced before its subfolders, so listeners see parents first.
                if (this.eGetFolder != null)
                    this.eGetFolder(l_objFolder);

                // m_Folders is keyed by logical path. If two directories map to the same path, the
                // first folder is kept.
                if (!m_Folders.ContainsKey(l_objFolder.m_folderPath))
                    m_Folders.Add(l_objFolder.m_folderPath, l_objFolder);

                // Only a directory has children, so a file root ends the walk here.
                if (Directory.Exists(FolderPath))
                    l_objArrDir = l_objDir.GetDirectories();
                l_objDir = null;
                if (l_objArrDir == null || l_objArrDir.Length == 0)
                    return;

                for (int i = 0; i < l_objArrDir.Length; i++)
                {
                    if (m_bStopProcess == true)
                        break;
                    // The recursive call passes this folder's id as the parent and its logical
                    // path as the prefix for the children.
                    FindAllFolders(l_objArrDir[i].FullName, l_objFolderId, l_FolderPath);
                }
            }
            catch (Exception ex)
            {

                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetAllFolders", ex.Message);

            }

            l_objDir = null;
            l_objArrDir = null;
            l_objFolderId = null;
            l_objFolder = null;
            m_objMSGAnalyserReaderLogger.LogInformation("Out GetAllFolders method.");
        }

        /// <summary>
        /// Gets Reader GUID
        /// </summary>
        /// <returns>Reader Guid</returns>
        public Guid GetReaderGuid()
        {
            // Returns the guid created by the create constructor or restored by DeSerialize.
            return m_ReaderGuid;
        }

        /// <summary>
        /// Set Stop Process flag value
        /// </summary>
        /// <param name="p_bStopProcess"></param>
        public void SetProcessFlag(Boolean p_bStopProcess)
        {
            // Sets the stop flag to any value, unlike StopProcess, which only sets it to true.
            m_bStopProcess = p_bStopProcess;
        }

        /// <summary>
        /// Stops the Process
        /// </summary>
        /// <returns>true : It was processing and it was stoped successfully
        /// false : It was not processing hence it can not be stopped.</returns>
        public bool StopProcess()
        {
            // Returns false when a stop is already pending; otherwise it sets the flag and returns
            // true. The flag takes effect only at the next poll point of a running scan.
            if (m_bStopProcess)
                return false;
            m_bStopProcess = true;
            return true;
        }

        /// <summary>
        /// Gets an Mail given the MailID object
        /// </summary>
        /// <param name="p_objMailId"> - The MailID object</param>
        /// <param name="p_oGetParam"> - GetParam object</param>
        /// <returns>The Mail object with the properties set</returns>
        private Mail ProcessMail(MailID p_objMailId, GetParams p_oGetParam)
        {
            // Resolves a mail id to a file through m_ScannedFolders and reads it without raising
            // eGetMail or applying the attachment filter. Returns null when the folder is unknown
            // or reading fails.
            Mail l_objMail = null;
            FolderEntry l_entry = null;
            string l_s_FolderId = null;
            string l_sUnqMailID = null;
            try
            {
                l_s_FolderId = p_objMailId.m_objFolderID.GetUniqueFolderID();
                l_sUnqMailID = p_objMailId.GetUniqueID();
                // An unknown folder throws "Folder id not found."; the catch logs it and the
                // caller gets null.
                if (m_ScannedFolders.TryGetValue(l_s_FolderId, out l_entry))
                {
                    // An entry whose disk path is empty falls back to a second lookup keyed by the
                    // plain folder id instead of the unique one, and reads the mail by file name.
                    if (l_entry != null && !string.IsNullOrEmpty(l_entry.FolderPath))
                    {
                        // Ids recorded by a scan map directly to their file path in MailList.
                        if (l_entry.MailList.ContainsKey(l_sUnqMailID))//Check has file folder
                            l_objMail = getMailObj(p_objMailId, l_entry.folderEntryPath, l_entry.MailList[l_sUnqMailID], false,false,false,0);
                        else
                            l_objMail = getMailObj(Path.Combine(l_entry.FolderPath, p_objMailId.m_strMailID), p_objMailId.m_objFolderID.m_strFolderID, false);// This is a file scan.
                    }
                    else if (m_ScannedFolders.TryGetValue(p_objMailId.m_objFolderID.m_strFolderID, out l_entry))
                        l_objMail = getMailObj(Path.Combine(l_entry.FolderPath, p_objMailId.m_strMailID), p_objMailId.m_objFolderID.m_strFolderID, false);// This is a file scan.
                }
                else
                    throw new Exception("Folder id not found.");
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "ProcessMail", ex.Message);
            }
            return l_objMail;
        }

        /// <summary>
        /// returns a single mail item provided the mail id
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public Mail GetMail(MailID p_objMailId)
        {
            // Reads one mail on demand without a filter; eGetMail is not raised for it.
            return ProcessMail(p_objMailId, null);
        }

        /// <summary>
        /// Returns an ATTACHMENT associated with a MAIL/CONTACT/CALENDARITEM/TASK, Calendar Attachment etc.
        /// This method is called when user wants to see the attachment, hence is called on demand.
        /// </summary>
        /// <param name="p_objAttachmentId"></param>
        /// <returns></returns>
        public Attachment GetAttachment(AttachmentID p_objAttachmentId)
        {
            Mail l_objMail = null;
            Attachment l_objAttachment = null;
            FolderEntry l_entry = null;
            string l_s_FolderId = null;
            string l_sUnqMailID = null;
            try
            {
                l_s_FolderId = p_objAttachmentId.m_objItemID.m_objFolderID.GetUniqueFolderID();
                // The item id must be a MailID. Any other item type fails the cast, and the method
                // logs the error and returns null.
                l_sUnqMailID = ((MailID)p_objAttachmentId.m_objItemID).GetUniqueID();
                // The attachment id is the attachment's position in the mail's attachment list.
                // short.Parse rejects non-numeric text and values above 32767, which also ends in
                // null.
                int attachmentNumber = short.Parse(p_objAttachmentId.m_strAttachmentID);

                if (m_ScannedFolders.TryGetValue(l_s_FolderId, out l_entry))
                {
                    if (l_entry != null && !string.IsNullOrEmpty(l_entry.FolderPath))
                    {
                        // For scanned mails, getMailObj reopens the file in attachment mode. Only
                        // the requested position is filled and the others stay empty placeholders,
                        // so the index below still points at the right item.
                        if (m_ScannedFolders[l_s_FolderId].MailList != null && m_ScannedFolders[l_s_FolderId].MailList.ContainsKey(l_sUnqMailID))//Check has file folder
                            l_objMail = getMailObj((MailID)p_objAttachmentId.m_objItemID, l_entry.folderEntryPath, l_entry.MailList[l_sUnqMailID], false, false, true, attachmentNumber);
                        else
                            l_objMail = getMailObj(Path.Combine(l_entry.FolderPath, p_objAttachmentId.m_objItemID.m_strGenericID), p_objAttachmentId.m_objItemID.m_objFolderID.m_strFolderID, false);// This is a file scan.
                    }
                    else if (m_ScannedFolders.TryGetValue(p_objAttachmentId.m_objItemID.m_objFolderID.m_strFolderID, out l_entry))
                        l_objMail = getMailObj(Path.Combine(l_entry.FolderPath, p_objAttachmentId.m_objItemID.m_strGenericID), p_objAttachmentId.m_objItemID.m_objFolderID.m_strFolderID, false);// This is a file scan.
                }
                else
                    throw new Exception("Folder id not found.");
                // The attachment is taken by position from the rebuilt list. An index past the end
                // throws; the error is logged and null is returned.
                if (l_objMail != null)
                {
                    l_objAttachment = (Attachment)l_objMail.Attachments[attachmentNumber];
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetAttachment", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetAttachment", ex.StackTrace);
            }
            finally
            {
                l_objMail = null;
                l_entry = null;
                l_s_FolderId = null;
                l_sUnqMailID = null;
            }

            return l_objAttachment;
        }
        /// <summary>
        /// Returns atleast one MAIL(at least one because of Reader Parallelism), given a list of MailIds.
        /// OFcourse this method can be used to get single MAIL. 
        /// </summary>
        /// <param name="p_objMailIds">MailId[]</param> 
        /// <returns>uint : Count of Mails Processed</returns>      
        public uint GetMailList(MailID[] p_objMailIds)
        {
            // Not supported here; the GetParams overload further down reads mails by id.
            throw new System.NotSupportedException("Method not implemented");
        }

        /// <summary>
        /// Returns all the items in a given FolderId.
        /// </summary>
        /// <param name="p_objFolderId">Id of the folder</param>
        /// <returns>uint : Number of mails processed.</returns>               
        public uint GetFolderItems(FolderID p_objFolderId)
        {
            // Runs GetFolderItem on the caller's thread. The mail count is delivered through
            // eFolderItemsCompletion rather than returned, so this method always returns 0.
            try
            {
                GetFolderItem(p_objFolderId);
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", "Error while starting the tread due to :- " + ex.Message);
                m_objMSGAnalyserReaderLogger.LogError("", "", ex.StackTrace);
            }

            return (0);
        }

        /// <summary>
        /// Gets the items of the given folder
        /// </summary>
        /// <param name="p_objFolderID"></param>
        public void GetFolderItem(Object p_objFolderID)
        {
            // Throws InvalidCastException for anything that is not a FolderID. The cast happens
            // before the try, so the caller sees that exception.
            FolderID l_objFolderId = (FolderID)p_objFolderID;
            // Stored for the Folder Explorer id branches of the property setters, which need a
            // folder id for mails read by file name.
            m_objFolderId = l_objFolderId;
            Folder l_objFolder = null;
            Mail l_objMail = null;
            FolderEntry l_entry = null;
            string[] msgFiles = null;
            // Marks this request as current. A later call on this instance overwrites it, and the
            // loop below watches for that change.
            m_strCurrentFolderID = l_objFolderId.m_strFolderID;
            // Unlike the GetParams overload, a pending stop flag is cleared and the request still
            // runs.
            if (m_StopFlag)
            {
                m_StopFlag = false;
            }
            uint l_uiMailCount = 0;
            try
            {
                // A MessageId names a search-result directory rather than a scanned folder.
                if (l_objFolderId is MessageId)//To retrieve items associated with search folder messages view
                {
                    MessageId l_objMessageId = (l_objFolderId as MessageId);
                    string l_strFolderID = l_objFolderId.GetUniqueFolderID();

                    // Presence is tested with the plain folder id, but the entry is added under
                    // the unique id, guarded by a second test. In the Folder Explorer view the
                    // entry also gets a new Folder built from the message id's path.
                    if (m_ScannedFolders != null && (!m_ScannedFolders.ContainsKey(l_objMessageId.m_strFolderID)))
                    {
                        FolderEntry l_Entry = new FolderEntry();

                        l_Entry.FolderPath = l_objMessageId.m_strFolderPath;
                        if (m_strViewType.Equals("Folder Explorer"))
                        {
                            SysMessagingItems.Folder l_objNewFolder = new SysMessagingItems.Folder(l_objFolderId, l_objFolderId.m_objMailboxId.m_strMailboxID, l_objFolderId.m_objMailboxId.m_strMailboxID, l_objMessageId.m_strFolderPath);
                            l_Entry.folder = l_objNewFolder;
                            l_Entry.folderEntryPath = l_objNewFolder.m_folderPath;
                        }
                        if (!m_ScannedFolders.ContainsKey(l_strFolderID))
                            m_ScannedFolders.Add(l_strFolderID, l_Entry);
                    }
                   
                    // Only top-level *.msg files are read here; the configured extension list is
                    // not used.
                    if (System.IO.Directory.Exists(l_objMessageId.m_strFolderPath))
                    {
                        msgFiles = System.IO.Directory.GetFiles(l_objMessageId.m_strFolderPath, "*.msg");
                        // Static flag set once reading starts, visible to every reader instance.
                        m_bIsProgress = true;

                        for (int i = 0; i < msgFiles.Length; i++)
                        {
                            try
                            {
                                //if msg file size is to long ignore
                                try
                                {
                                    // Files larger than 104857600 bytes (100 × 1024 × 1024) are
                                    // skipped. If the size cannot be read, the file is tried
                                    // anyway.
                                    FileInfo info = new FileInfo(msgFiles[i]);
                                    if (info.Length > 104857600.0)
                                    {
                                        info = null;
                                        continue;
                                    }
                                }
                                catch 
                                { }
                                // A stop request ends the loop, and the completion event still
                                // reports the mails read so far.
                                if (m_bStopProcess == true)
                                {
                                    break;
                                }
                                // Reads the file by path with eGetMail raised; the mail id becomes
                                // the file name.
                                l_objMail = getMailObj(msgFiles[i], l_objMessageId.m_strFolderID, true);
                                // If another GetFolderItem call has replaced the current folder in
                                // the meantime, this request is abandoned and reports zero mails.
                                if (!m_strCurrentFolderID.Equals(l_objMessageId.m_strFolderID))
                                {
                                    l_uiMailCount = 0;
                                    break;
                                }
                                // Only mails that were actually read are counted.
                                if (l_objMail != null)
                                    l_uiMailCount++;
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems=> Foreach", ex.Message);
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.StackTrace);
                            }

                        }
                        // Completion is raised only when the directory existed and the static
                        // interrupt flag is false.
                        if (eFolderItemsCompletion != null && m_bIsInterupt==false)
                        {
                            ClsFolderCompletion l_objClsFolderCompletion = new ClsFolderCompletion();
                            l_objClsFolderCompletion.m_objFolderID = l_objMessageId;
                            l_objClsFolderCompletion.m_uiFolderItemsCnt = l_uiMailCount;
                            eFolderItemsCompletion(l_objClsFolderCompletion);
                        }
                    }
                }
                else//to retrieve items from real folder
                {

                    // A scanned folder replays its recorded MailList, raising eGetMail for each
                    // mail.
                    l_uiMailCount = (uint)GetScannedFolderItems(l_objFolderId);

                    if (eFolderItemsCompletion != null)
                    {
                        ClsFolderCompletion l_objClsFolderCompletion = new ClsFolderCompletion();
                        l_objClsFolderCompletion.m_objFolderID = l_objFolderId;
                        l_objClsFolderCompletion.m_uiFolderItemsCnt = l_uiMailCount;
                        eFolderItemsCompletion(l_objClsFolderCompletion);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.StackTrace);
            }
            finally
            {
                if (l_objFolder != null)
                {
                    l_objFolder = null;
                }
                if (l_objMail != null)
                {
                    l_objMail = null;
                }
                if (l_entry != null)
                {
                    l_entry = null;
                }
                // A full garbage collection is forced after each request.
                GC.Collect();
            }
        }
        /// <summary>
        /// Scanned folder items
        /// </summary>
        /// <param name="p_objFolderId"></param>
        /// <returns></returns>
        private int GetScannedFolderItems(FolderID p_objFolderId)
        {
            // Replays a scanned folder. For each recorded unique mail id, the MailID is rebuilt
            // from the key and the recorded file is reread with eGetMail raised but without the
            // attachment filter. The count is incremented after every getMailObj call, so it
            // includes files that failed to read. An unknown folder throws KeyNotFoundException,
            // which is logged, and 0 is returned.
            m_objMSGAnalyserReaderLogger.LogInformation("In GetScannedFolderItems methods");
            string l_sUnqFId = null;
            MailID l_objMailID = null;
            int nMailCount = 0;
            try
            {
                l_sUnqFId = p_objFolderId.GetUniqueFolderID();
                foreach (string l_sMsgFId in m_ScannedFolders[l_sUnqFId].MailList.Keys)
                {
                    // Keys are parsed back into MailID objects, so reread mails keep the ids they
                    // were given during the scan.
                    l_objMailID = MailID.GetMailIDObject(l_sMsgFId);
                    getMailObj(l_objMailID, m_ScannedFolders[l_sUnqFId].folderEntryPath, m_ScannedFolders[l_sUnqFId].MailList[l_sMsgFId],true,false,false,0);
                    nMailCount++;
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetScannedFolderItems", ex);
            }
            finally
            {
                l_objMailID = null;
                l_sUnqFId = null;
            }
            m_objMSGAnalyserReaderLogger.LogInformation("Out GetScannedFolderItems methods");
            return nMailCount;
        }


        /// <summary>
        /// Returns a mail oobject
        /// </summary>
        /// <remarks>This is an Event Invokator for the event eGetMail</remarks>
        /// <param name="p_strMsgFilePath">Absolute Valid File Path</param>
        /// <param name="p_folderId">Folder Id</param>
        /// <param name="p_RaiseMailFoundEvent">whether the mail found event is raised</param>
        /// <returns>success : this object</returns>
        /// <returns>failed : null</returns>
        public Mail getMailObj(string p_strMsgFilePath, string p_folderId, Boolean p_RaiseMailFoundEvent)
        {
            // Reads one mail file by path into a Mail whose id is the file name. Aspose is tried
            // first; on any failure the file is reread as UTF-8 MIME text through Chilkat. The
            // mail then gets its size and an EML copy, is registered for Folder Explorer lookups,
            // and is filtered and raised through eGetMail when requested. Returns null when
            // neither reader produced a mail.
            Mail l_MailObj = null;
            MapiMessage l_asposeMailObj = null;
            byte[] l_arrMsg = null;
            bool IsMailFilterapplied = false;
            SysReader2CommanMethods l_objSysReader2Common = null;

            try
            {
                try
                {
                    l_asposeMailObj = MapiMessage.FromFile(p_strMsgFilePath);
                    if (l_asposeMailObj != null)
                    {
                        l_MailObj = new Mail();
                        // The folder id is parked in m_strFolderPath. In the Folder Explorer view,
                        // setMailProperty uses it as the folder part of the rebuilt MailID when
                        // the MailID has no folder id.
                        l_MailObj.m_strFolderPath = p_folderId;
                        l_MailObj.m_objMailID = new MailID();
                        // The file name, for example a.msg, serves as the mail id, which
                        // ProcessMail later joins to the folder's disk path.
                        l_MailObj.m_objMailID.m_strMailID = Path.GetFileName(p_strMsgFilePath);

                        // setMailProperty replaces l_MailObj with a new object, so only the fields
                        // it sets, plus the line below, survive.
                        setMailProperty(ref l_MailObj, l_asposeMailObj, false, false, 0);
                        l_MailObj.FolderPath = Path.GetDirectoryName(p_strMsgFilePath);
                    }
                }
                catch (Exception ex)
                {
                    // The Aspose object is released and memory is collected before the fallback
                    // reads the whole file again.
                    l_MailObj = null;
                    if (l_asposeMailObj != null)
                    {
                        l_asposeMailObj.Dispose();
                        l_asposeMailObj = null;
                    }
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjAsp failed", ex.Message);
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjAsp failed for MSG :", p_strMsgFilePath);
                    GC.Collect();

                    //read the message as mime text
                    Chilkat.Email l_chilkatMailObj = null;
                    string l_strMimeText = string.Empty;
                    try
                    {
                        // The fallback treats the file as MIME text: the whole file is decoded as
                        // UTF-8 and given to Chilkat. If SetFromMimeText fails, the bare Mail with
                        // only its ids is kept and still goes through the steps below.
                        l_arrMsg = File.ReadAllBytes(p_strMsgFilePath);
                        if (l_arrMsg != null)
                        {
                            l_strMimeText = Encoding.UTF8.GetString(l_arrMsg);
                            l_arrMsg = null;
                            l_chilkatMailObj = new Chilkat.Email();
                            l_MailObj = new Mail();
                            l_MailObj.m_strFolderPath = p_folderId;
                            l_MailObj.m_objMailID = new MailID();
                            l_MailObj.m_objMailID.m_strMailID = Path.GetFileName(p_strMsgFilePath);
                            if (l_chilkatMailObj.SetFromMimeText(l_strMimeText))
                            {
                                l_strMimeText = null;
                                setMailPropertyByChilkatMail(ref l_MailObj, l_chilkatMailObj, false, false, 0);
                            }
                        }
                    }
                    catch
                    {
                        // Fallback failures log the original Aspose exception together with the
                        // file path. If the read itself threw, l_MailObj is still null.
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.StackTrace);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjChlkt failed for MSG :", p_strMsgFilePath);
                    }
                    l_arrMsg = null;
                    l_chilkatMailObj = null;
                    l_strMimeText = null;
                }
                finally
                {
                    // Disposes the Aspose message on every path out of the block.
                    if (l_asposeMailObj != null)
                    {
                        l_asposeMailObj.Dispose();
                        l_asposeMailObj = null;
                    }
                    GC.Collect();
                }

                if (l_MailObj != null)
                {
                    FileInfo l_FileInfo = null;
                    try
                    {
                        l_FileInfo = new FileInfo(p_strMsgFilePath);
                        // Size is the length of the file on disk.
                        l_MailObj.Size = (int)l_FileInfo.Length;
                        // check whether the folder exists or not
                        if (!System.IO.Directory.Exists(MessageClass.TempMailPath))
                            System.IO.Directory.CreateDirectory(MessageClass.TempMailPath);

                        // Each mail gets an EML copy with a guid name in the shared temp folder. A
                        // failure in this step is ignored, so the Mail is returned even if its EML
                        // file was not written.
                        l_MailObj.m_strEMLFilePath = MessageClass.TempMailPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                        MailManipulator l_mailMan = new MailManipulator();
                        l_mailMan.convertEmailItemToEml(ref l_MailObj, l_MailObj.m_strEMLFilePath, MessageClass.TempMailPath);

                    }
                    catch (System.Exception)
                    {
                        // Eat the excpetion to not affect overall results.
                    }
                    finally
                    {
                        l_FileInfo = null;
                    }
                }

                //if in Folder explorer then need to add result to avail mail id while opening the attachment.
                if (l_MailObj != null && m_strViewType.Equals("Folder Explorer"))
                {
                    // In the Folder Explorer view, the path is added to the mail's folder entry
                    // under its unique id when that folder is registered and the id is new. A
                    // later GetAttachment for this mail can then reopen the file.
                    string tmpMailID = l_MailObj.m_objMail_ID.GetUniqueID();
                    // in changed path folderId is not handled so need to add new folder Entry
                    if (m_ScannedFolders.ContainsKey(l_MailObj.m_objMailID.m_objFolderID.GetUniqueFolderID()) && !m_ScannedFolders[l_MailObj.m_objMailID.m_objFolderID.GetUniqueFolderID()].MailList.ContainsKey(tmpMailID))
                    {
                        m_ScannedFolders[l_MailObj.m_objMailID.m_objFolderID.GetUniqueFolderID()].MailList.Add(tmpMailID, p_strMsgFilePath);
                    }
                }

                // While a GetFolderItems call with an object filter runs, an email filter decides
                // whether eGetMail fires; without an email filter the event fires as requested.
                // Exceptions from handlers are logged as information and do not change the
                // returned mail.
                if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && l_MailObj != null)
                {
                    try
                    {
                        if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && m_objGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            l_objSysReader2Common = new SysReader2CommanMethods();
                            l_objSysReader2Common.applyFilter(ref IsMailFilterapplied, m_objGetParams, l_MailObj, MailItemType.MsgMailItem);
                            if (IsMailFilterapplied && this.eGetMail != null)
                            {
                                if (p_RaiseMailFoundEvent)
                                {
                                    this.eGetMail(l_MailObj);
                                }
                            }
                        }
                        else if (this.eGetMail != null)
                        {
                            if (p_RaiseMailFoundEvent)
                            {
                                this.eGetMail(l_MailObj);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogInformation(ex.Message);
                        m_objMSGAnalyserReaderLogger.LogInformation(ex.StackTrace);
                    }
                }
                else
                {
                    // Without get parameters, the event fires whenever p_RaiseMailFoundEvent is
                    // true.
                    if (this.eGetMail != null)
                    {
                        if (p_RaiseMailFoundEvent)
                        {
                            try
                            {
                                this.eGetMail(l_MailObj);
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogInformation(ex.Message);
                                m_objMSGAnalyserReaderLogger.LogInformation(ex.StackTrace);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.StackTrace);
            }
            finally
            {
                if (l_arrMsg != null)
                    l_arrMsg = null;

                GC.Collect();
            }
            return l_MailObj;

        }

        /// <summary>
        /// Validates License
        /// </summary>
        /// <returns></returns>
        private bool ValidateLic()
        {
            // Checks the Aspose license file beside the executing assembly through FileProtection.
            // Any exception counts as an invalid license and gives false.
            FileProtection l_fProtect = new FileProtection();
            string l_strLicPath = null;
            bool l_bReturn = false;
            try
            {
                string l_sAssemblyLoc = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                l_strLicPath = l_sAssemblyLoc + "\\unis000.dat";
                l_bReturn = l_fProtect.IsValidAsposeLicense(l_strLicPath);
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ====> ValidateLic ===>Invalid lic. ", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ====> ValidateLic ===> ", ex.StackTrace);
            }
            return l_bReturn;
        }

        //this method gets us the mail object given the mailid
        /// <summary>
        /// Returns a mail object
        /// </summary>
        /// <remarks>This is an Event Invokator for the event eGetMail</remarks>
        /// <param name="mailId">Id to be given to the found mail</param>
        /// <param name="FolderPath">Folder path of the mail</param>
        /// <param name="p_strMsgFilePath">Absolute Valid File Path</param>
        /// <returns>success : this object</returns>
        /// <returns>failed  : null</returns>
        public Mail getMailObj(MailID mailId, string FolderPath, string p_strMsgFilePath, Boolean p_RaiseMailFoundEvent
            , Boolean p_IsApplyAttachmentFilter, Boolean pIsGetAttachment, int pAttachmentnumber)
        {
            // Reads one recorded mail file into a Mail carrying the caller's MailID. Aspose is
            // tried first, with long paths read through a temporary copy, and Chilkat MIME parsing
            // is the fallback. Unless pIsGetAttachment is set, it then fixes folder paths and the
            // id, computes the MD5 value and raises eGetMail subject to the get filter. With
            // pIsGetAttachment, only the attachment at pAttachmentnumber is filled and no event
            // fires.
            m_objMSGAnalyserReaderLogger.LogInformation("---in getMailObj");
            Mail l_MailObj = null;
            MapiMessage l_asposeMailObj = null;
            byte[] l_arrMsg = null;
            MailManipulator l_mailMan = null;
            string l_strMimeText = null;
            bool IsMailFilterapplied = false;
            string l_temp_MailPath = "";
            SysReader2CommanMethods l_objSysReader2Common = null;

            try
            {
                try
                {
                    /**
                     * As an external library is used there is limitation when it comes to handling long file paths.
                     * When long file paths are sent in, exceptions are raised.
                     * Here, these type of exceptions are caught and handled with a temp directory.
                     */
                    if (p_strMsgFilePath.Length > 259)
                    {
                        try
                        {
                            //Using the Mail details provided a new path is being made out of the imediate attributes
                            l_temp_MailPath = MessageClass.TempMailPath + @"\" + mailId.m_strGenericID + ".msg";
                            // Paths longer than 259 characters are copied to TempMailPath as
                            // <generic id>.msg and read from there. File.Copy does not overwrite,
                            // so an existing file with that name sends the read to the MIME
                            // fallback, which reads the original path.
                            File.Copy(p_strMsgFilePath, l_temp_MailPath);

                            l_asposeMailObj = MapiMessage.FromFile(l_temp_MailPath);
                        }
                        catch (Exception)
                        {
                            //a failed copy or read is handled below, as for any other path
                            throw;
                        }
                    }
                    else
                        l_asposeMailObj = MapiMessage.FromFile(p_strMsgFilePath);

                    // A Mail is created even when FromFile returns null; in that case it only gets
                    // its id at the MailID reassignment further down.
                    l_MailObj = new Mail();

                    if (l_asposeMailObj != null)
                    {
                        // The id has to be set first, because setMailProperty builds the new
                        // mail's id from it.
                        l_MailObj.m_objMailID = mailId;
                        setMailProperty(ref l_MailObj, l_asposeMailObj, p_IsApplyAttachmentFilter, pIsGetAttachment, pAttachmentnumber);
                        // Set after setMailProperty, which replaces the object. Both fields hold
                        // the file's directory until the branch below may overwrite them.
                        l_MailObj.m_strFolderPath = Path.GetDirectoryName(p_strMsgFilePath);
                        l_MailObj.FolderPath = Path.GetDirectoryName(p_strMsgFilePath);
                    }
                }
                catch (Exception ex)
                {
                    l_MailObj = null;
                    if (l_asposeMailObj != null)
                    {
                        l_asposeMailObj.Dispose();
                        l_asposeMailObj = null;
                    }
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjAsp failed", ex.Message);
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjAsp failed for msg: ", p_strMsgFilePath);
                    GC.Collect();

                    //read the message as mime text
                    Chilkat.Email l_chilkatMailObj = null;
                    try
                    {
                        // Fallback: the file is decoded as UTF-8 MIME text. Here the Mail gets the
                        // caller's FolderPath and MailID before Chilkat fills it.
                        l_arrMsg = File.ReadAllBytes(p_strMsgFilePath);
                        if (l_arrMsg != null)
                        {
                            l_strMimeText = Encoding.UTF8.GetString(l_arrMsg);
                            l_chilkatMailObj = new Chilkat.Email();
                            l_MailObj = new Mail();
                            l_MailObj.m_strFolderPath = FolderPath;
                            l_MailObj.m_objMailID = mailId;
                            // If Chilkat rejects the text, the bare Mail with only its folder path
                            // and id is kept.
                            if (l_chilkatMailObj.SetFromMimeText(l_strMimeText))
                            {
                                setMailPropertyByChilkatMail(ref l_MailObj, l_chilkatMailObj, p_IsApplyAttachmentFilter, pIsGetAttachment, pAttachmentnumber);
                            }
                        }
                    }
                    catch (Exception chkEx)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", "chkt failed");
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObjchkt failed for msg: ", p_strMsgFilePath);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", chkEx.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", chkEx.StackTrace);
                    }
                    finally
                    {
                        l_chilkatMailObj = null;
                        l_strMimeText = null;
                        l_arrMsg = null;
                    }
                }
                finally
                {
                    //remove the temporary copy of the mail
                    if (!string.IsNullOrEmpty(l_temp_MailPath) && File.Exists(l_temp_MailPath))
                    {
                        try
                        {
                            // The temporary long-path copy is removed whether or not reading
                            // succeeded; a failed delete is ignored.
                            File.Delete(l_temp_MailPath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (l_asposeMailObj != null)
                    {
                        l_asposeMailObj.Dispose();
                        l_asposeMailObj = null;
                    }
                    GC.Collect();
                }

                if (l_MailObj != null)
                {
                    // AbsoluteFilePath records the original path, not the temporary copy.
                    l_MailObj.AbsoluteFilePath = p_strMsgFilePath;
                    FileInfo l_FileInfo = null;
                    MailManipulator l_emlMan = null;
                    try
                    {
                        l_FileInfo = new FileInfo(p_strMsgFilePath);
                        l_MailObj.Size = (int)l_FileInfo.Length;
                        if (!System.IO.Directory.Exists(MessageClass.TempMailPath))
                            System.IO.Directory.CreateDirectory(MessageClass.TempMailPath);

                        // EML copy with a guid name in the shared temp folder. Errors are logged
                        // and the mail is still returned.
                        l_MailObj.m_strEMLFilePath = MessageClass.TempMailPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                        l_emlMan = new MailManipulator();
                        l_emlMan.convertEmailItemToEml(ref l_MailObj, l_MailObj.m_strEMLFilePath, MessageClass.TempMailPath);
                        l_emlMan.m_objMail = null;
                        l_emlMan = null;
                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.Message);
                    }
                    finally
                    {
                        l_emlMan = null;
                    }
                    l_FileInfo = null;
                }

                // Attachment requests stop here, returning the mail to GetAttachment without MD5,
                // id reset or event. Otherwise, if both readers failed and the mail is null, the
                // next assignment throws; the outer catch logs it and null is returned.
                if (!pIsGetAttachment)
                {
                    l_mailMan = new MailManipulator();
                    // In Folder Explorer the folder path is the file's directory. Otherwise both
                    // path fields take the logical path passed in, for example \\Mail\\Mail\2020\.
                    if (!string.IsNullOrEmpty(m_strViewType) && m_strViewType.Equals("Folder Explorer"))
                    {
                        l_MailObj.m_strFolderPath = Path.GetDirectoryName(p_strMsgFilePath);
                    }
                    else
                    {
                        l_MailObj.m_strFolderPath = FolderPath;
                        l_MailObj.FolderPath = FolderPath;
                    }
                    // The caller's MailID is put back, because setMailProperty rebuilt a new
                    // MailID from its parts. The unique id then matches the MailList key again.
                    l_MailObj.m_objMailID = mailId;
                    // The MD5 value is computed last, after the folder paths and id are final.
                    l_MailObj.MD5 = l_mailMan.GetMD5Value(l_MailObj);
                    l_mailMan = null;

                    // Same filter rule as the by-path overload: when an email filter is active, it
                    // decides whether eGetMail fires.
                    if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && l_MailObj != null)
                    {
                        try
                        {
                            if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && m_objGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                l_objSysReader2Common = new SysReader2CommanMethods();
                                l_objSysReader2Common.applyFilter(ref IsMailFilterapplied, m_objGetParams, l_MailObj, MailItemType.MsgMailItem);
                                if (IsMailFilterapplied && this.eGetMail != null)
                                {
                                    if (p_RaiseMailFoundEvent)
                                    {
                                        this.eGetMail(l_MailObj);
                                    }
                                }
                            }
                            else if (this.eGetMail != null)
                            {
                                if (p_RaiseMailFoundEvent)
                                {
                                    this.eGetMail(l_MailObj);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogInformation(ex.Message);
                            m_objMSGAnalyserReaderLogger.LogInformation(ex.StackTrace);
                        }
                    }
                    else
                    {
                        if (this.eGetMail != null)
                        {
                            if (p_RaiseMailFoundEvent)
                            {
                                try
                                {
                                    this.eGetMail(l_MailObj);
                                }
                                catch (Exception ex)
                                {
                                    m_objMSGAnalyserReaderLogger.LogInformation(ex.Message);
                                    m_objMSGAnalyserReaderLogger.LogInformation(ex.StackTrace);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "getMailObj", ex.StackTrace);
            }
            finally
            {
                if (l_arrMsg != null)
                    l_arrMsg = null;
                GC.Collect();
            }

            m_objMSGAnalyserReaderLogger.LogInformation("---out getMailObj");
            return l_MailObj;
        }
        #endregion

        /// <summary>
        /// set all mail properties using aspose objects
        /// </summary>
        /// <param name="p_MailObj"></param>
        /// <param name="p_asposeMailObj"></param>
        /// <param name="p_IsApplyAttachmentFilter"></param>
        /// <param name="pIsGetAttachment">if this is true then only the requested attachment is filled, the other attachments are left empty</param>
        /// <param name="pattachmentNumber"></param>
        private void setMailProperty(ref Mail p_MailObj, MapiMessage p_asposeMailObj
            , Boolean p_IsApplyAttachmentFilter, Boolean pIsGetAttachment, int pattachmentNumber)
        {
            // Builds a fresh Mail from an Aspose MapiMessage and assigns it back through the ref
            // parameter, so the caller's object is replaced and only its id parts are read. The
            // Aspose message is disposed in the finally, so the caller must not use it afterwards.
            Mail l_TempMailObj = null;
            Attachment l_AttachObj = null;
            try
            {
                if (l_TempMailObj == null)
                    l_TempMailObj = new Mail();

                // Three id rules apply. Folder Explorer mails with no folder id take the mailbox
                // id from m_objFolderId and use the parked m_strFolderPath string as folder id.
                // Folder Explorer mails with a folder id keep their own mailbox and folder. Other
                // mails take this reader's mailbox with their own folder id.
                if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                {
                    l_TempMailObj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, p_MailObj.m_strFolderPath, p_MailObj.m_objMailID.m_strMailID);

                }
                else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                {
                    l_TempMailObj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }
                else
                {

                    l_TempMailObj.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }


                //If no attachment is required
                if (!pIsGetAttachment)
                {
                    /*-----------------------Message Item Start------------------------------------------------------------------*/
                    #region MessageItem

                    try
                    {
                        // Each property group has its own try, so a failed getter leaves that
                        // group empty while the rest of the mail is still filled.
                        l_TempMailObj.Subject = p_asposeMailObj.Subject;
                        l_TempMailObj.ConversationTopic = p_asposeMailObj.ConversationTopic;
                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                    }
                    #endregion
                    /*------------------------------------- Message Item End-----------------------------------------------------*/
                    /*---- ------------------------- MailItem Start-----------------------------------------------------------------*/
                    #region MailItem


                    try
                    {
                        // Times are converted to local time. A Year of 1 marks an unset DateTime,
                        // so a missing delivery time falls back to the submit time, and a missing
                        // submit time falls back to the delivery time.
                        l_TempMailObj.SentOn = p_asposeMailObj.ClientSubmitTime.ToLocalTime(); //returns date for local time origin to represent date for host location(NOW).
                        l_TempMailObj.ReceivedDateTime = p_asposeMailObj.DeliveryTime.ToLocalTime();
                        if (l_TempMailObj.ReceivedDateTime.Year == 1)
                        {
                            l_TempMailObj.ReceivedDateTime = p_asposeMailObj.ClientSubmitTime.ToLocalTime();
                        }
                        if (l_TempMailObj.SentOn.Year == 1)
                        {
                            l_TempMailObj.SentOn = p_asposeMailObj.DeliveryTime.ToLocalTime();
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                    }


                    // Importance comes from the first byte of PR_IMPORTANCE's raw data. Values 0
                    // to 3 are copied and any other value becomes 1. Without the property,
                    // Importance keeps its default.
                    MapiProperty mapiImportance = p_asposeMailObj.Properties[MapiPropertyTag.PR_IMPORTANCE];
                    if (mapiImportance != null)
                    {
                        byte[] b = mapiImportance.Data;
                        if (b != null)
                        {
                            int importance = b[0];
                            switch (importance)
                            {
                                case 0:
                                    l_TempMailObj.Importance = 0;
                                    break;
                                case 1:
                                    l_TempMailObj.Importance = 1;
                                    break;
                                case 2:
                                    l_TempMailObj.Importance = 2;
                                    break;
                                case 3:
                                    l_TempMailObj.Importance = 3;
                                    break;
                                default:
                                    l_TempMailObj.Importance = 1;
                                    break;
                            }
                        }
                    }
                    try
                    {
                        // BodyFormat stores the body type as an integer. Only the body field
                        // matching that type is filled: plain text, HTML or RTF.
                        l_TempMailObj.BodyFormat = Convert.ToInt32(p_asposeMailObj.BodyType);
                        if (p_asposeMailObj.BodyType == BodyContentType.PlainText)
                        {
                            l_TempMailObj.Body = p_asposeMailObj.Body;
                        }
                        if (p_asposeMailObj.BodyType == BodyContentType.Html)
                        {
                            l_TempMailObj.HTMLBody = p_asposeMailObj.BodyHtml;
                        }
                        if (p_asposeMailObj.BodyType == BodyContentType.Rtf)
                        {
                            l_TempMailObj.RTFBody = p_asposeMailObj.BodyRtf;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                    }




                    try
                    {
                        // Recipients are appended with "; " separators. The loop tests each
                        // recipient against the To, CC and BCC types in turn.
                        foreach (MapiRecipient l_objMapiRecipient in p_asposeMailObj.Recipients)
                        {
                            if (l_objMapiRecipient.RecipientType == MapiRecipientType.MAPI_TO)
                            {
                                // A To entry uses Name <address> when both exist, the address
                                // contains @, and it differs from the name. Otherwise an address
                                // containing @ is used alone. An address containing CN= and OU= is
                                // replaced by the organization address, with the name when
                                // present. A recipient with only a name adds the name.
                                if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName) && !string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress) && l_objMapiRecipient.EmailAddress.Contains("@") && !l_objMapiRecipient.EmailAddress.Trim().Equals(l_objMapiRecipient.DisplayName.Trim()))
                                    l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.DisplayName + " <" + l_objMapiRecipient.EmailAddress + ">; ";
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress))
                                {
                                    if (l_objMapiRecipient.EmailAddress.Contains(@"@"))
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.EmailAddress + @"; ";
                                    else if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName) && !string.IsNullOrEmpty(l_objMapiRecipient.OrganizationEmailAddress) && l_objMapiRecipient.EmailAddress.Contains("CN=") && l_objMapiRecipient.EmailAddress.Contains("OU="))
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.DisplayName + " <" + l_objMapiRecipient.OrganizationEmailAddress + ">; ";
                                    else if (!string.IsNullOrEmpty(l_objMapiRecipient.OrganizationEmailAddress) && l_objMapiRecipient.EmailAddress.Contains("CN=") && l_objMapiRecipient.EmailAddress.Contains("OU="))
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.OrganizationEmailAddress + @"; ";
                                }
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName))
                                {
                                    if (l_objMapiRecipient.DisplayName.Contains(@"@"))
                                    {
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.DisplayName + ";";
                                    }
                                    else
                                    {
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.DisplayName + "; ";
                                    }
                                }
                                // If To is still empty after a recipient, that recipient's display
                                // name, or failing that its raw address, is used so the field is
                                // not left blank.
                                if (String.IsNullOrEmpty(l_TempMailObj.To))
                                {
                                    if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName))
                                    {
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.DisplayName;
                                    }
                                    else if (String.IsNullOrEmpty(l_TempMailObj.To) && !string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress))
                                    {
                                        l_TempMailObj.To = l_TempMailObj.To + l_objMapiRecipient.EmailAddress + "; ";
                                    }
                                }
                            }
                            if (l_objMapiRecipient.RecipientType == MapiRecipientType.MAPI_CC)
                            {
                                // CC and BCC use the same Name <address> rule, but fall back to
                                // the display name before the bare address and have no special
                                // case for CN=/OU= addresses.
                                if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName) && !string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress) && l_objMapiRecipient.EmailAddress.Contains("@") && !l_objMapiRecipient.EmailAddress.Trim().Equals(l_objMapiRecipient.DisplayName.Trim()))
                                    l_TempMailObj.CC = l_TempMailObj.CC + l_objMapiRecipient.DisplayName + " <"
                                        + l_objMapiRecipient.EmailAddress + ">; ";
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName))
                                    l_TempMailObj.CC = l_TempMailObj.CC + l_objMapiRecipient.DisplayName + "; ";
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress))
                                    l_TempMailObj.CC = l_TempMailObj.CC + l_objMapiRecipient.EmailAddress + "; ";
                            }
                            if (l_objMapiRecipient.RecipientType == MapiRecipientType.MAPI_BCC)
                            {
                                if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName) && !string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress) && l_objMapiRecipient.EmailAddress.Contains("@") && !l_objMapiRecipient.EmailAddress.Trim().Equals(l_objMapiRecipient.DisplayName.Trim()))
                                    l_TempMailObj.BCC = l_TempMailObj.BCC + l_objMapiRecipient.DisplayName + " <"
                                        + l_objMapiRecipient.EmailAddress + ">; ";
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.DisplayName))
                                    l_TempMailObj.BCC = l_TempMailObj.BCC + l_objMapiRecipient.DisplayName + "; ";
                                else if (!string.IsNullOrEmpty(l_objMapiRecipient.EmailAddress))
                                    l_TempMailObj.BCC = l_TempMailObj.BCC + l_objMapiRecipient.EmailAddress + "; ";
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                    }



                    try
                    {
                        // The sender address is taken only when it contains @ and neither CN= nor
                        // OU=. Otherwise the SMTP address is used if it contains @; if neither
                        // qualifies, the field stays unset.
                        if (!string.IsNullOrEmpty(p_asposeMailObj.SenderEmailAddress) && p_asposeMailObj.SenderEmailAddress.Contains("@")
                            && !p_asposeMailObj.SenderEmailAddress.Contains("CN=") && !p_asposeMailObj.SenderEmailAddress.Contains("OU="))
                            l_TempMailObj.SenderEmailAddress = p_asposeMailObj.SenderEmailAddress;
                        else if (!string.IsNullOrEmpty(p_asposeMailObj.SenderSmtpAddress) && p_asposeMailObj.SenderSmtpAddress.Contains("@"))
                            l_TempMailObj.SenderEmailAddress = p_asposeMailObj.SenderSmtpAddress;


                        l_TempMailObj.SenderName = p_asposeMailObj.SenderName;
                        l_TempMailObj.SenderEmailType = p_asposeMailObj.SenderAddressType;

                    }
                    catch (Exception ex)
                    {
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                    }
                    #endregion
                    /*------------------------------- MailItem End----------------------------------------------------------------*/
                }

                /*--------------------- GenericMessage Item Start-------------------------------------------------------------*/
                #region Generic Message Item

                l_TempMailObj.AttachmentCount = p_asposeMailObj.Attachments.Count;

                /*Fill Attachment Collection*/
                if (p_asposeMailObj.Attachments != null)
                {
                    // l_Count is the running position written into attachment ids.
                    // l_iAttachmentNumber is the MAPI index; it starts at -1 so the first
                    // attachment gets 0.
                    int l_Count = 0;
                    int l_iAttachmentNumber = -1;
                    l_TempMailObj.Attachments = new ArrayList();
                    MapiAttachmentCollection l_attachments = p_asposeMailObj.Attachments;
                    Chilkat.Email l_objChMail = null;
                    Mail l_objEmbededMail = null;
                    foreach (MapiAttachment l_attachment in l_attachments)
                    {
                        try
                        {
                            l_AttachObj = new Attachment();
                            // In attachment mode, every other position gets an empty placeholder
                            // so list positions stay equal to MAPI indexes. For example, asking
                            // for attachment 2 of 4 leaves positions 0, 1 and 3 empty.
                            l_iAttachmentNumber++;
                            //For Attachment request, only want attachment count. no need to go further
                            if (pIsGetAttachment && l_iAttachmentNumber != pattachmentNumber)
                            {
                                l_Count++;
                                l_TempMailObj.Attachments.Add(l_AttachObj);
                                continue;
                            }

                            try
                            {
                                // The long file name is preferred over the short one.
                                if (!String.IsNullOrEmpty(l_attachment.LongFileName))
                                {
                                    l_AttachObj.FileName = l_attachment.LongFileName;

                                }
                                else if (!String.IsNullOrEmpty(l_attachment.FileName))
                                {
                                    l_AttachObj.FileName = l_attachment.FileName;
                                }
                                if (!String.IsNullOrEmpty(l_attachment.DisplayName))
                                    l_AttachObj.DisplayName = l_attachment.DisplayName;

                                try
                                {
                                    // A content id, read from the narrow property and then from
                                    // the wide one, marks the attachment as hidden inline content.
                                    l_AttachObj.ContentID = l_attachment.GetPropertyString(MapiPropertyTag.PR_ATTACH_CONTENT_ID);
                                    if (string.IsNullOrEmpty(l_AttachObj.ContentID))
                                        l_AttachObj.ContentID = l_attachment.GetPropertyString(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W);

                                    if (!string.IsNullOrEmpty(l_AttachObj.ContentID))
                                        l_AttachObj.Hidden = true;
                                }
                                catch (Exception)
                                {
                                }

                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                // The extension comes from Aspose when present; otherwise it is
                                // taken from the file name.
                                if (string.IsNullOrEmpty(l_attachment.Extension))
                                {
                                    if (!String.IsNullOrEmpty(l_AttachObj.FileName))
                                        l_AttachObj.Extension = Path.GetExtension(l_AttachObj.FileName);
                                }
                                else
                                    l_AttachObj.Extension = l_attachment.Extension;
                            }
                            catch (Exception)
                            {
                            }

                            bool l_bIsEmbedded = false;
                            if (!String.IsNullOrEmpty(l_AttachObj.Extension))
                            {
                                // .eml and .msg attachments are treated as embedded messages:
                                // hidden, flagged, saved to a temporary file and parsed into
                                // EmbeddedMessage.
                                if (l_AttachObj.Extension.ToLower().Equals(".eml") || l_AttachObj.Extension.ToLower().Equals(".msg"))
                                {
                                    l_bIsEmbedded = true;
                                    try
                                    {
                                        l_AttachObj.Hidden = true;
                                        l_AttachObj.IsEmbeded = true;
                                        l_AttachObj.FileNameLong = l_attachment.LongFileName;

                                        // Attachment ids follow the same three branches as the
                                        // mail id, with the running position as the attachment id.
                                        // The default branch uses this reader's guid as the reader
                                        // part.
                                        if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                                        {
                                            l_AttachObj.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count.ToString());

                                        }
                                        else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                                        {
                                            l_AttachObj.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count.ToString());
                                        }
                                        else
                                        {
                                            l_AttachObj.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_TempMailObj.m_objMail_ID.m_strMailID, l_Count.ToString());
                                        }

                                        // The temporary name is a new guid plus the extension, so
                                        // the saved files of different attachments get distinct
                                        // names.
                                        if (!String.IsNullOrEmpty(l_attachment.Extension))
                                            l_AttachObj.Attachment_Path = Path.Combine(MessageClass.TempMailPath, System.Guid.NewGuid().ToString() + l_attachment.Extension);
                                        else if (!string.IsNullOrEmpty(l_AttachObj.Extension))
                                            l_AttachObj.Attachment_Path = Path.Combine(MessageClass.TempMailPath, System.Guid.NewGuid().ToString() + l_AttachObj.Extension);

                                        if (!System.IO.Directory.Exists(MessageClass.TempMailPath))
                                            System.IO.Directory.CreateDirectory(MessageClass.TempMailPath);
                                        try
                                        {
                                            // A failed save is retried once after 100 ms; if the
                                            // second attempt also fails, the first exception is
                                            // logged.
                                            l_attachment.Save(l_AttachObj.Attachment_Path);
                                        }
                                        catch (Exception ex)
                                        {
                                            try
                                            {
                                                System.Threading.Thread.Sleep(100);
                                                l_attachment.Save(l_AttachObj.Attachment_Path);
                                            }
                                            catch (Exception)
                                            {
                                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                                            }
                                        }
                                        // FileSize comes from the saved file. If no file was
                                        // written, FileInfo.Length throws and the embedded-message
                                        // parsing below is skipped, but the attachment is still
                                        // listed.
                                        l_AttachObj.FileSize = (int)new FileInfo(l_AttachObj.Attachment_Path).Length;

                                        // During a scan with AttachFilter.ExcludeAll and the
                                        // filter requested, the embedded message is not parsed.
                                        if (m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter)
                                        {
                                            l_AttachObj.EmbeddedMessage = null;

                                        }
                                        /*------Recurssion for embedded msg----*/
                                        else if (l_AttachObj.Extension.ToLower().Equals(".eml"))
                                        {

                                            // An .eml attachment is parsed by Chilkat and mapped
                                            // by setMailPropertyByChilkatMail, which disposes the
                                            // Chilkat object in its own finally.
                                            l_objChMail = new Chilkat.Email();
                                            l_objEmbededMail = new Mail();
                                            l_objChMail.LoadEml(l_AttachObj.Attachment_Path);

                                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                                            {
                                                l_objEmbededMail.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);

                                            }
                                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                                            {
                                                l_objEmbededMail.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                                            }
                                            else
                                            {
                                                l_objEmbededMail.m_objMailID = new MailID(m_readerId.ToString(), m_mailBoxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_TempMailObj.m_objMail_ID.m_strMailID);
                                            }
                                            // The nested mail is built with attachment mode off,
                                            // so it is fully filled even during an attachment
                                            // request.
                                            setMailPropertyByChilkatMail(ref l_objEmbededMail, l_objChMail, p_IsApplyAttachmentFilter, false, pattachmentNumber);
                                            l_AttachObj.EmbeddedMessage = l_objEmbededMail;
                                            if (l_objChMail != null)
                                            {
                                                l_objChMail.Dispose();
                                                l_objChMail = null;
                                            }
                                            if (l_objEmbededMail != null)
                                                l_objEmbededMail = null;
                                        }
                                        else if (l_AttachObj.Extension.ToLower().Equals(".msg"))
                                        {
                                            // An .msg attachment recurses through ReadEmbeddedMSG
                                            // into setMailProperty, so messages nested at any
                                            // depth are expanded.
                                            l_objEmbededMail = ReadEmbeddedMSG(l_AttachObj.Attachment_Path, l_TempMailObj.FolderPath, l_TempMailObj.m_objMail_ID);
                                            l_AttachObj.EmbeddedMessage = l_objEmbededMail;
                                            if (l_objEmbededMail != null)
                                                l_objEmbededMail = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex);
                                    }
                                }
                            }

                            if (!l_bIsEmbedded)
                            {
                                //Mail filter implementation.
                                if (m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter)
                                {
                                    // Regular attachments keep their bytes in AsArray unless
                                    // ExcludeAll applies during a scan.
                                    l_AttachObj.AsArray = null;
                                }
                                else
                                    l_AttachObj.AsArray = l_attachment.BinaryData;


                                l_AttachObj.FileNameLong = l_attachment.LongFileName;
                                if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                                {
                                    l_AttachObj.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count.ToString());

                                }
                                else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                                {
                                    l_AttachObj.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count.ToString());
                                }
                                else
                                {
                                    l_AttachObj.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_TempMailObj.m_objMail_ID.m_strMailID, l_Count.ToString());
                                }

                                // The save path keeps only the file-name part of the attachment's
                                // name, and falls back to the display name when there is no file
                                // name.
                                if (!String.IsNullOrEmpty(l_attachment.FileName))
                                    l_AttachObj.Attachment_Path = GetAttachmentSavePath(MessageClass.TempMailPath, l_attachment.FileName);
                                else
                                    l_AttachObj.Attachment_Path = GetAttachmentSavePath(MessageClass.TempMailPath, l_attachment.DisplayName);
                                try
                                {
                                    l_attachment.Save(l_AttachObj.Attachment_Path);
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                        System.Threading.Thread.Sleep(100);
                                        l_attachment.Save(l_AttachObj.Attachment_Path);
                                    }
                                    catch (Exception)
                                    {
                                        m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                                    }
                                }

                                //check whether attachment is inline or not
                                if (String.IsNullOrEmpty(l_AttachObj.ContentID) && IsInlineAttachment(l_attachment, p_asposeMailObj.BodyType))
                                {
                                    l_AttachObj.Hidden = true;
                                    l_AttachObj.ContentID = l_attachment.GetPropertyString(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W);
                                }

                                try
                                {
                                    // A file that is missing after the earlier save is written
                                    // once more before its size is read.
                                    if (!File.Exists(l_AttachObj.Attachment_Path))
                                        l_attachment.Save(l_AttachObj.Attachment_Path);
                                    if (File.Exists(l_AttachObj.Attachment_Path))
                                    {
                                        l_AttachObj.FileSize = (int)new FileInfo(l_AttachObj.Attachment_Path).Length;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    //Eating exception while reading the file 
                                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp :: Reading file size failed ", ex.Message);
                                }
                            }

                            try
                            {
                                // Fills AsArray from the saved file when it is still empty; this
                                // is how embedded .eml/.msg attachments get their bytes. Skipped
                                // under ExcludeAll.
                                if (l_AttachObj.AsArray == null && File.Exists(l_AttachObj.Attachment_Path) && !(m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter))
                                    l_AttachObj.AsArray = File.ReadAllBytes(l_AttachObj.Attachment_Path);
                            }
                            catch (Exception ex)
                            {
                                //Eating exception while reading the file 
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME,"setMailPropertyByAsp :: Read all bytes failed ", ex.Message);
                            }
                            // The attachment is listed and the position advanced only here. An
                            // attachment whose processing threw is therefore not listed, and later
                            // attachments take lower positions.
                            l_TempMailObj.Attachments.Add(l_AttachObj);
                            l_Count++;
                            try
                            {
                                // The temporary file is deleted once its bytes are in memory, with
                                // one retry after 100 ms. From here on the attachment data lives
                                // only in AsArray.
                                if (File.Exists(l_AttachObj.Attachment_Path))
                                    File.Delete(l_AttachObj.Attachment_Path);
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.Threading.Thread.Sleep(100);
                                    if (File.Exists(l_AttachObj.Attachment_Path))
                                        File.Delete(l_AttachObj.Attachment_Path);
                                }
                                catch (Exception)
                                {
                                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                        }
                        finally
                        {
                            if (l_AttachObj != null)
                                l_AttachObj = null;
                        }

                    }
                    if (l_attachments != null)
                        l_attachments = null;

                    if (l_objEmbededMail != null)
                    {
#pragma warning disable 612, 618
                        l_objEmbededMail.Dispose();
#pragma warning restore 612, 618
                        l_objEmbededMail = null;
                    }
                    if (l_objChMail != null)
                    {
                        l_objChMail.Dispose();
                        l_objChMail = null;
                    }
                }


                #region isRFC acompliant
                try
                {
                    // The Internet message id falls back to the Message-ID header when the
                    // property is empty.
                    l_TempMailObj.InternetMessageID = p_asposeMailObj.InternetMessageId;
                    l_TempMailObj.m_objIPMClassType = IPMClassType.Mail;
                    l_TempMailObj.TransportMessageHeader = p_asposeMailObj.TransportMessageHeaders;
                    if (string.IsNullOrEmpty(l_TempMailObj.InternetMessageID))
                    {
                        l_TempMailObj.InternetMessageID = Convert.ToString(p_asposeMailObj.Headers["Message-ID"]);
                    }
                }
                catch (Exception ex)
                {
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                    m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
                }
                #endregion

                #endregion
                /*------------------Generic Message Item End-------------------------------------------------------------------*/
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByAsp", ex.StackTrace);
            }
            finally
            {
                if (l_AttachObj != null)
                {
                    l_AttachObj.Dispose();
                    l_AttachObj = null;
                }
                if (p_asposeMailObj != null)
                {
#pragma warning disable 612, 618
                    // The caller's Aspose message is disposed here; getMailObj also disposes it in
                    // its own finally.
                    p_asposeMailObj.Dispose();
#pragma warning restore 612, 618
                    p_asposeMailObj = null;
                }
            }
            // The caller's reference now points at the new Mail. If an earlier step threw, it
            // holds whatever had been filled before the failure.
            p_MailObj = l_TempMailObj;
        }

        /// <summary>
        /// Builds the path inside the given folder for an attachment, using only the file name part of its name.
        /// </summary>
        /// <param name="p_strBaseFolder"></param>
        /// <param name="p_strName"></param>
        /// <returns></returns>
        private static string GetAttachmentSavePath(string p_strBaseFolder, string p_strName)
        {
            // Only the last path segment is kept, so ..\x\a.pdf becomes a.pdf directly in the base
            // folder. A null, empty, "." or ".." name is replaced by a new guid.
            string l_strName = Path.GetFileName(p_strName);
            if (string.IsNullOrEmpty(l_strName) || l_strName == "." || l_strName == "..")
                l_strName = System.Guid.NewGuid().ToString();
            return Path.Combine(p_strBaseFolder, l_strName);
        }

        /// <summary>
        /// Reads an embedded msg.
        /// </summary>
        /// <param name="p_strMsgFilePath"></param>
        /// <param name="FolderPath"></param>
        /// <param name="mailId"></param>
        /// <returns></returns>
        private Mail ReadEmbeddedMSG(string p_strMsgFilePath, string FolderPath, MailID mailId)
        {
            // Opens a saved embedded .msg and maps it with setMailProperty. The new mail lives in
            // the parent's mailbox and folder, with a fresh guid as its mail id; no attachment
            // filter or attachment mode is applied. Returns null if the file cannot be opened.
            MapiMessage l_asposeMailObj = null;
            Mail l_TempMailObj = null;

            try
            {
                l_asposeMailObj = MapiMessage.FromFile(p_strMsgFilePath);
                if (l_asposeMailObj != null)
                {
                    l_TempMailObj = new Mail();
                    l_TempMailObj.m_strFolderPath = FolderPath;
                    // The id parts are taken from the parent's folder id, so the parent MailID
                    // must carry a folder id that has a mailbox id.
                    l_TempMailObj.m_objMailID = new MailID(mailId.m_objFolderID.m_objMailboxId.m_strReaderID, mailId.m_objFolderID.m_objMailboxId.m_strMailboxID, mailId.m_objFolderID.m_strFolderID, System.Guid.NewGuid().ToString());
                    setMailProperty(ref l_TempMailObj, l_asposeMailObj, false, false, 0);

                   
                        l_asposeMailObj.Dispose();
                        l_asposeMailObj = null;
                    
                }

            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ReadEmbeddedMSG ", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, " ReadEmbeddedMSG ", ex.StackTrace);
            }
            return l_TempMailObj;
        }


        /// <summary>
        /// checks whether the attachment is an inline attachment or normal one
        /// </summary>
        /// <param name="att"></param>
        /// <param name="messageBodyType"></param>
        /// <returns></returns>
        private bool IsInlineAttachment(MapiAttachment att, BodyContentType messageBodyType)
        {
            // Decides inline status from the message's body type. Plain text gives false. For
            // HTML: when a flags property with a numeric tag has bit value 4 or 1 set (for example
            // value 5), the result is true only if one of the content-id properties exists;
            // otherwise it is true when one of two numeric-tag string properties equals "inline".
            // For RTF: true when PR_ATTACH_METHOD equals 6. Other body types throw
            // ArgumentOutOfRangeException, which setMailProperty's per-attachment catch logs.
            switch (messageBodyType)
            {
                case BodyContentType.PlainText:
                    return false;
                case BodyContentType.Html:
                    if (att.Properties.Contains(924057603))
                    {
                        long? lFlag = att.GetPropertyLong(924057603);
                        if (lFlag != null)
                        {
                            if (((lFlag & 4) == 4) || ((lFlag & 1) == 1))
                            {
                                if (att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || att.Properties.Contains(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W) || att.Properties.Contains(923992094) || att.Properties.Contains(923992095))
                                    return true;
                                return false;
                            }
                        }
                    }
                    if ((att.Properties.Contains(924188703) && att.GetPropertyString(924188703) == "inline") || (att.Properties.Contains(924188702) && att.GetPropertyString(924188702) == "inline"))
                        return true;
                    return false;
                case BodyContentType.Rtf:
                    if (att.Properties.Contains(MapiPropertyTag.PR_ATTACH_METHOD))
                    {
                        long? cid = att.GetPropertyLong(MapiPropertyTag.PR_ATTACH_METHOD);
                        return cid == 6;
                    }
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// sets mail properties by chilkat mail objects
        /// </summary>
        /// <param name="p_MailObj"></param>
        /// <param name="p_chilkatMailObj"></param>
        /// <param name="p_IsApplyAttachmentFilter"></param>
        /// <param name="pIsGetAttachment">if this is true then only the requested attachment is filled, the other attachments are left empty</param>
        /// <param name="pAttachmentnumber"></param>
        private void setMailPropertyByChilkatMail(ref Mail p_MailObj, Chilkat.Email p_chilkatMailObj
            , bool p_IsApplyAttachmentFilter, bool pIsGetAttachment, int pAttachmentnumber)
        {

            // Builds a fresh Mail from a Chilkat email and assigns it back through the ref
            // parameter, reading only the id parts of the input. The Chilkat object is disposed in
            // the finally, so callers must not use it afterwards.
            Mail l_Mailobj = null;
            byte[] l_arrAttachment = null;
            try
            {
                l_Mailobj = new Mail();
                l_Mailobj.m_objIPMClassType = IPMClassType.Mail;

                // Same three id branches as setMailProperty: Folder Explorer without a folder id,
                // Folder Explorer with a folder id, and the reader's own mailbox otherwise.
                if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                {
                    l_Mailobj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, p_MailObj.m_strFolderPath, p_MailObj.m_objMailID.m_strMailID);
                }
                else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                {
                    l_Mailobj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }
                else
                {
                    l_Mailobj.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }

                if (!pIsGetAttachment)
                {


                    #region MessageItem
                    // Unlike the Aspose path, both the HTML and the plain-text body are kept when
                    // present.
                    if (p_chilkatMailObj.HasHtmlBody())
                    {
                        l_Mailobj.HTMLBody = p_chilkatMailObj.GetHtmlBody();
                    }

                    if (p_chilkatMailObj.HasPlainTextBody())
                    {
                        l_Mailobj.Body = p_chilkatMailObj.GetPlainTextBody();
                    }
                    // A missing subject becomes an empty string, and the conversation topic
                    // mirrors the subject.
                    if (p_chilkatMailObj.Subject != null)
                    {
                        l_Mailobj.Subject = p_chilkatMailObj.Subject;
                        l_Mailobj.ConversationTopic = p_chilkatMailObj.Subject;
                    }
                    else
                    {
                        l_Mailobj.Subject = "";
                        l_Mailobj.ConversationTopic = "";
                    }
                    l_Mailobj.SenderEmailAddress = p_chilkatMailObj.From;
                    l_Mailobj.SenderName = p_chilkatMailObj.FromName;

                    // X-Priority is lowercased and stripped of spaces before matching, so "2
                    // (High)" becomes "2(high)" and maps to 2. Levels 1 and 2 map to 2, level 3 to
                    // 1, levels 4 and 5 to 0, and unknown text to 1. A missing header leaves the
                    // default.
                    String l_PriorityTxt = p_chilkatMailObj.GetHeaderField("X-Priority");

                    if (!String.IsNullOrEmpty(l_PriorityTxt))
                    {

                        l_PriorityTxt = l_PriorityTxt.ToLower().Replace(" ", "");
                        switch (l_PriorityTxt)
                        {

                            case "1(highest)":
                            case "1":
                            case "highest":
                                l_Mailobj.Importance = 2;
                                break;

                            case "2(high)":
                            case "2":
                            case "high":
                                l_Mailobj.Importance = 2;
                                break;

                            case "3(normal)":
                            case "3":
                            case "normal":
                                l_Mailobj.Importance = 1;
                                break;

                            case "4(low)":
                            case "4":
                            case "low":
                                l_Mailobj.Importance = 0;
                                break;

                            case "5(lowest)":
                            case "5":
                            case "lowest":
                                l_Mailobj.Importance = 0;
                                break;

                            default:
                                l_Mailobj.Importance = 1;
                                break;
                        }
                    }

                    // Addresses are joined with "; " and then trimmed of spaces and the trailing
                    // semicolon. Two entries give "a; b; ", then "a; b;", then "a; b".
                    if (p_chilkatMailObj.NumTo > 0)
                    {
                        String l_strTo = "";
                        for (int l_Count = 0; l_Count < p_chilkatMailObj.NumTo; l_Count++)
                        {
                            l_strTo = l_strTo + p_chilkatMailObj.GetTo(l_Count) + "; ";
                        }
                        l_strTo = l_strTo.Trim(' ');
                        l_strTo = l_strTo.TrimEnd(';');
                        l_Mailobj.To = l_strTo;
                    }
                    if (p_chilkatMailObj.NumCC > 0)
                    {
                        String l_strCC = "";
                        for (int l_Count = 0; l_Count < p_chilkatMailObj.NumCC; l_Count++)
                        {
                            l_strCC = l_strCC + p_chilkatMailObj.GetCC(l_Count) + "; ";
                        }
                        l_strCC = l_strCC.Trim(' ');
                        l_strCC = l_strCC.TrimEnd(';');
                        l_Mailobj.CC = l_strCC;
                    }
                    if (p_chilkatMailObj.NumBcc > 0)
                    {
                        String l_strBcc = "";
                        for (int l_Count = 0; l_Count < p_chilkatMailObj.NumBcc; l_Count++)
                        {
                            l_strBcc = l_strBcc + p_chilkatMailObj.GetBcc(l_Count) + "; ";
                        }
                        l_strBcc = l_strBcc.Trim(' ');
                        l_strBcc = l_strBcc.TrimEnd(';');
                        l_Mailobj.BCC = l_strBcc;
                    }
                    l_Mailobj.ReplyTo = p_chilkatMailObj.ReplyTo;
#pragma warning disable 612, 618
                    // All three dates take the message's header date in local time.
                    l_Mailobj.CreationTime = p_chilkatMailObj.LocalDate;
                    l_Mailobj.SentOn = p_chilkatMailObj.LocalDate;
                    l_Mailobj.ReceivedDateTime = p_chilkatMailObj.LocalDate;
#pragma warning restore 612, 618
                    #endregion
                }

                #region GenericMessageItem

                // Attachments, related items and attached messages share one running index and one
                // position counter, so numbering continues across the groups. For example, 2
                // attachments, 1 related item and 1 attached message get 0, 1, 2 and 3.
                l_Mailobj.Attachments = new ArrayList();
                int l_Count2 = 0;
                int l_iAttachmentNumber = -1;

                if (p_chilkatMailObj.NumAttachments > 0)
                {
                    Attachment l_objAttachment = null;
                    for (int l_Count = 0; l_Count < p_chilkatMailObj.NumAttachments; l_Count++)
                    {
                        try
                        {
                        l_objAttachment = new Attachment();
                        l_iAttachmentNumber++;
                        //For Attachment request, only want attachment count. no need to go further
                        if (pIsGetAttachment && pAttachmentnumber != l_iAttachmentNumber)
                        {
                            l_Count2++;
                            l_Mailobj.Attachments.Add(l_objAttachment);
                            continue;
                        }

                        //Get Attachment
                        String l_strAttFileName = p_chilkatMailObj.GetAttachmentFilename(l_Count);
          
                        l_objAttachment.FileName = l_strAttFileName;
                        l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                        // The data is read even when ExcludeAll drops it from AsArray, because
                        // FileSize below is taken from it. A null data array throws, and only that
                        // attachment is skipped.
                        l_arrAttachment = p_chilkatMailObj.GetAttachmentData(l_Count);
                        //Mail filter implementation.
                        if (m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter)
                        {
                            l_objAttachment.AsArray = null;
                        }
                        else
                            l_objAttachment.AsArray = l_arrAttachment;

                        l_objAttachment.FileSize = l_arrAttachment.Length;
                        l_objAttachment.DisplayName = l_strAttFileName;
                        l_objAttachment.ContentID = p_chilkatMailObj.GetAttachmentContentID(l_Count);

                        // Regular attachments are visible; the related items below are hidden.
                        l_objAttachment.Hidden = false;

                        if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());
                        }
                        else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());
                        }
                        else
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_Mailobj.m_objMail_ID.m_strMailID, l_Count2.ToString());
                        }
                        // Each attachment id is marked as belonging to a mail item.
                        l_objAttachment.Attachment_ID.m_objItemType = IPMClassType.Mail;

                        l_Mailobj.Attachments.Add(l_objAttachment);
                        l_Count2++;
                        l_arrAttachment = null;
                        m_objMSGAnalyserReaderLogger.LogInformation(" FileName--" + l_strAttFileName);
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByChilkatMail", ex);
                            }
                    }                   
                }//End Attachment

                // Related items are the inline parts of the message body; they are hidden and
                // carry their content ids.
                if (p_chilkatMailObj.NumRelatedItems > 0)
                {
                    Attachment l_objAttachment = null;

                    for (int l_Count = 0; l_Count < p_chilkatMailObj.NumRelatedItems; l_Count++)
                    {
                        try
                        {
                        l_objAttachment = new Attachment();
                        l_iAttachmentNumber++;
                        //For Attachment request, only want attachment count. no need to go further
                        if (pIsGetAttachment && pAttachmentnumber != l_iAttachmentNumber)
                        {
                            l_Count2++;
                            l_Mailobj.Attachments.Add(l_objAttachment);
                            continue;
                        }

                        //Get Attachment
                        String l_strAttFileName = p_chilkatMailObj.GetRelatedFilename(l_Count);
                        l_arrAttachment = p_chilkatMailObj.GetRelatedData(l_Count);
                        l_objAttachment.FileName = l_strAttFileName;
                        l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);

                        if (m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter)
                        {
                            l_objAttachment.AsArray = null;
                        }
                        else
                            l_objAttachment.AsArray = l_arrAttachment;

                        l_objAttachment.FileSize = l_arrAttachment.Length;
                        l_objAttachment.DisplayName = l_strAttFileName;
                        l_objAttachment.ContentID = p_chilkatMailObj.GetRelatedContentID(l_Count);
                        l_objAttachment.Hidden = true;
                        if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());

                        }
                        else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());
                        }
                        else
                        {
                            l_objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_Mailobj.m_objMail_ID.m_strMailID, l_Count2.ToString());
                        }
                        l_objAttachment.Attachment_ID.m_objItemType = IPMClassType.Mail;
                        l_Mailobj.Attachments.Add(l_objAttachment);
                        l_Count2++;
                    
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByChilkatMail", ex);
                        }
                    }
                }//End Attachment



                //Att msg
                l_arrAttachment = null;
                Chilkat.Email l_oAttMsg = null;
                Mail l_mailAttMsg = null;
                Attachment l_objAttachment2 = null;
                // Attached messages become embedded Mail objects, parsed recursively with the same
                // mode flags.
                if (p_chilkatMailObj.NumAttachedMessages > 0)
                {
                    bool l_bAdded = false;
                    for (int l_Count = 0; l_Count < p_chilkatMailObj.NumAttachedMessages; l_Count++)
                    {
                        l_bAdded = false;
                        try
                        {
                            l_objAttachment2 = new Attachment();
                            l_iAttachmentNumber++;
                            //For Attachment request, only want attachment count. no need to go further
                            if (pIsGetAttachment && pAttachmentnumber != l_iAttachmentNumber)
                            {
                                l_Count2++;
                                l_Mailobj.Attachments.Add(l_objAttachment2);
                                continue;
                            }

                            String l_strAttMsgFileName = p_chilkatMailObj.GetAttachedMessageFilename(l_Count);
                            l_objAttachment2.FileName = l_strAttMsgFileName;

                            // An attached message whose file name equals an attachment already
                            // listed is skipped, with no list slot and no position advance.
                            if (l_Mailobj.Attachments != null && l_Mailobj.Attachments.Count > 0)
                            {

                                foreach (Attachment repeatedFileNameAtt in l_Mailobj.Attachments)
                                {
                                    if (repeatedFileNameAtt.FileName == l_objAttachment2.FileName)
                                    {
                                        l_bAdded = true;
                                        break;
                                    }
                                }
                                if (l_bAdded)
                                {
                                    l_bAdded = false;
                                    continue;
                                }


                            }

                            l_mailAttMsg = new Mail();
                            l_mailAttMsg.m_objIPMClassType = IPMClassType.Mail;

                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                l_mailAttMsg.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, p_MailObj.m_strFolderPath, p_MailObj.m_objMailID.m_strMailID);
                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                l_mailAttMsg.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                            }
                            else
                            {
                                l_mailAttMsg.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                            }

                            l_oAttMsg = p_chilkatMailObj.GetAttachedMessage(l_Count);
                            if (l_oAttMsg != null)
                            {
                                // The nested message is mapped recursively, so attached messages
                                // inside it are expanded to any depth.
                                setMailPropertyByChilkatMail(ref l_mailAttMsg, l_oAttMsg, p_IsApplyAttachmentFilter, pIsGetAttachment, pAttachmentnumber);
                            }


                            //Mail filter implementation.
                            if (m_ScanParams != null && (m_ScanParams.m_objGetParams != null && m_ScanParams.m_objGetParams.AttachFilter != null) && m_ScanParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter)
                            {
                                // ExcludeAll during a scan keeps the attachment entry but drops
                                // the parsed message.
                                l_objAttachment2.EmbeddedMessage = null;
                            }
                            else
                                l_objAttachment2.EmbeddedMessage = l_mailAttMsg;

                            l_objAttachment2.IsEmbeded = true;

                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                l_objAttachment2.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_objFolderId.m_objMailboxId.m_strMailboxID, m_objFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());

                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                l_objAttachment2.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID, l_Count2.ToString());
                            }
                            else
                            {
                                l_objAttachment2.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, l_Mailobj.m_objMail_ID.m_strMailID, l_Count2.ToString());
                            }
                            l_objAttachment2.Attachment_ID.m_objItemType = IPMClassType.Mail;
                            l_Mailobj.Attachments.Add(l_objAttachment2);
                            l_Count2++;
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByChilkatMail", ex);
                        }
                        finally
                        {
                            if (l_oAttMsg != null)
                            {
                                l_oAttMsg.Dispose();
                                l_oAttMsg = null;
                            }
                        }
                    }
                }
                //End att msg
                #endregion
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "setMailPropertyByChilkatMail", ex);
            }
            finally
            {
                // The Chilkat object passed in is disposed here.
                if (p_chilkatMailObj != null)
                {
                    p_chilkatMailObj.Dispose();
                    p_chilkatMailObj = null;
                }
                l_arrAttachment = null;
            }

            p_MailObj = l_Mailobj;
        } // End function setMailPropertyByChilkatMail



        /// <summary>
        /// retrieves the folder object of the currently specified folder, refer to private members
        /// </summary>
        /// <param name="p_FolderObj"></param>
        /// <param name="p_strFolderID"></param>
        /// <returns></returns>
        public bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID)
        {
            // Finds the folder object for a plain folder id. The primary-key test confirms the id
            // exists, the linear scan finds its row index, and m_FolderObj at that index is
            // returned, which requires rows and objects to have been appended in pairs. With an
            // empty or missing table, or an unknown id, the result is false and p_FolderObj is
            // null.
            p_FolderObj = null;
            try
            {
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    if (m_dTblFolders.Rows.Contains(p_strFolderID))
                    {
                        for (int i = 0; i < m_dTblFolders.Rows.Count; i++)
                        {
                            if (m_dTblFolders.Rows[i]["Folder ID"] != DBNull.Value && (string)m_dTblFolders.Rows[i]["Folder ID"] == p_strFolderID)
                            {
                                p_FolderObj = (Folder)m_FolderObj[i];
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    DataRow l_dr = m_dTblFolders.NewRow();
                    m_dTblFolders.Rows.Add(l_dr);
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderObject", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderObject", ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// sets up mail properties, given the full file path
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_strMailPath"></param>
        private void SetMailProperty(ref Mail p_objMail, string p_strMailPath)
        {

            // Fills an existing Mail from an EML file through Chilkat and reuses the attachment
            // ids recorded in m_attachmentDTObj by the FolderID overload. The caller's Mail must
            // already carry its MailID, whose mail id keys the table lookups. If the file cannot
            // be loaded, p_objMail is set to null.
            Mail l_MailObj = null;
            string l_mailPath = "";
            Chilkat.Email l_mail = null;
            try
            {
                l_mail = new Chilkat.Email();
                if (l_mail.LoadEml(p_strMailPath))
                {
                    l_MailObj = p_objMail;

                    l_MailObj.m_objIPMClassType = IPMClassType.Mail;

                    //create a unique file for mail to be in
                    l_mailPath = m_DestFolderPath + @"\" + System.Guid.NewGuid().ToString() + ".eml";
                    // Only a path is assigned here; this method writes no file to it.
                    l_MailObj.m_strEMLFilePath = l_mailPath;
                    //file size
                    l_MailObj.Size = l_mail.Size;
                    //body only applicable if exists
                    if (l_mail.HasHtmlBody())
                    {
                        l_MailObj.HTMLBody = l_mail.GetHtmlBody();
                    }

                    if (l_mail.HasPlainTextBody())
                    {
                        l_MailObj.Body = l_mail.GetPlainTextBody();
                    }
                    if (l_mail.Subject != null)
                    {
                        l_MailObj.Subject = l_mail.Subject;
                    }
                    else
                    {
                        l_MailObj.Subject = "";
                    }
                    l_MailObj.SenderEmailAddress = l_mail.From;
                    l_MailObj.SenderName = l_mail.FromName;

                    // Addresses are joined with ';' and no space, unlike the other setters, and
                    // the final ';' is trimmed.
                    if (l_mail.NumTo > 0)
                    {
                        String l_strTo = "";
                        for (int l_Count = 0; l_Count < l_mail.NumTo; l_Count++)
                        {
                            l_strTo = l_strTo + l_mail.GetTo(l_Count) + ";";
                        }
                        l_strTo = l_strTo.TrimEnd(';');
                        l_MailObj.To = l_strTo;
                    }
                    if (l_mail.NumCC > 0)
                    {
                        String l_strCC = "";
                        for (int l_Count = 0; l_Count < l_mail.NumCC; l_Count++)
                        {
                            l_strCC = l_strCC + l_mail.GetCC(l_Count) + ";";
                        }
                        l_strCC = l_strCC.TrimEnd(';');
                        l_MailObj.CC = l_strCC;
                    }
                    if (l_mail.NumBcc > 0)
                    {
                        String l_strBcc = "";
                        for (int l_Count = 0; l_Count < l_mail.NumBcc; l_Count++)
                        {
                            l_strBcc = l_strBcc + l_mail.GetBcc(l_Count) + ";";
                        }
                        l_strBcc = l_strBcc.TrimEnd(';');
                        l_MailObj.BCC = l_strBcc;
                    }
#pragma warning disable 612, 618
                    l_MailObj.CreationTime = l_mail.LocalDate;
                    l_MailObj.SentOn = l_mail.LocalDate;
                    l_MailObj.ReceivedDateTime = l_mail.LocalDate;
#pragma warning restore 612, 618

                    #region Read Attachments

                    l_MailObj.Attachments = new ArrayList();

                    //add normal attachments
                    if (l_mail.NumAttachments > 0)
                    {
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;
                        for (int l_Count = 0; l_Count < l_mail.NumAttachments; l_Count++)
                        {
                            String l_strAttFileName = l_mail.GetAttachmentFilename(l_Count);
                            byte[] l_arrAttachment = l_mail.GetAttachmentData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = l_mail.GetAttachmentContentID(l_Count);
                            l_objAttachment.Hidden = false;
                            //Get attachment id from DataTable
                            l_objAttachmentID = new AttachmentID();
                            // Attachment ids are looked up by parent mail id, type name and index.
                            // When no row matches, the id stays empty.
                            DataRow[] l_arrDr = m_attachmentDTObj.Select("MailId = '" + l_MailObj.m_objMailID.m_strMailID + "' AND AttachmentType ='" + AttachmentType.NORMAL.ToString() + "' AND Index1=" + l_Count);
                            if (l_arrDr.Length > 0)
                            {
                                l_objAttachmentID.m_strAttachmentID = (string)l_arrDr[0][1];
                            }
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            l_MailObj.Attachments.Add(l_objAttachment);
                        }
                    }//End Attachment

                    //add inline attachments
                    if (l_mail.NumRelatedItems > 0)
                    {
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;
                        for (int l_Count = 0; l_Count < l_mail.NumRelatedItems; l_Count++)
                        {
                            String l_strAttFileName = l_mail.GetRelatedFilename(l_Count);
                            byte[] l_arrAttachment = l_mail.GetRelatedData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = l_mail.GetRelatedContentID(l_Count);
                            l_objAttachment.Hidden = true;
                            //Get attachment id from DataTable
                            l_objAttachmentID = new AttachmentID();
                            DataRow[] l_arrDr = m_attachmentDTObj.Select("MailId = '" + l_MailObj.m_objMailID.m_strMailID + "' AND AttachmentType ='" + AttachmentType.INLINE.ToString() + "' AND Index1=" + l_Count);
                            if (l_arrDr.Length > 0)
                            {
                                l_objAttachmentID.m_strAttachmentID = (string)l_arrDr[0][1];
                            }
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            l_MailObj.Attachments.Add(l_objAttachment);
                        }
                    }

                    //add embeded messages
                    if (l_mail.NumAttachedMessages > 0)
                    {
                        Mail l_mailAttMsg = null;
                        MailID l_objMailId = null;
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;
                        Chilkat.Email l_oAttMsg = null;

                        for (int l_Count = 0; l_Count < l_mail.NumAttachedMessages; l_Count++)
                        {
                            try
                            {
                                l_oAttMsg = l_mail.GetAttachedMessage(l_Count);
                                if (l_oAttMsg != null)
                                {
                                    l_mailAttMsg = new Mail();
                                    l_objMailId = new MailID();
                                    // Embedded messages get a new guid mail id in the parent's
                                    // folder, so their ids differ from one read to the next.
                                    l_objMailId.m_objFolderID = p_objMail.m_objMailID.m_objFolderID;
                                    l_objMailId.m_strMailID = System.Guid.NewGuid().ToString();
                                    l_objMailId.m_strGenericID = l_objMailId.m_strMailID;
                                    l_mailAttMsg.m_objMailID = l_objMailId;
                                    // p_isAddToDT is false here, so the embedded message's
                                    // attachment ids are only looked up, not recorded.
                                    SetEmbededMsgProperty(ref l_mailAttMsg, l_oAttMsg, l_MailObj.m_objMailID.m_strMailID, p_strMailPath, l_Count, false);

                                    l_objAttachment = new Attachment();
                                    l_objAttachment.EmbeddedMessage = l_mailAttMsg;
                                    l_objAttachment.IsEmbeded = true;
                                    //Get attachment id from DataTable
                                    l_objAttachmentID = new AttachmentID();
                                    DataRow[] l_arrDr = m_attachmentDTObj.Select("MailId = '" + l_MailObj.m_objMailID.m_strMailID + "' AND AttachmentType ='" + AttachmentType.EMBEBED.ToString() + "' AND Index1=" + l_Count);
                                    if (l_arrDr.Length > 0)
                                    {
                                        l_objAttachmentID.m_strAttachmentID = (string)l_arrDr[0][1];
                                    }
                                    l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                                    l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                                    l_objAttachment.Attachment_ID = l_objAttachmentID;
                                    l_MailObj.Attachments.Add(l_objAttachment);
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetMailPropertyOnDemand", ex);
                            }
                        }
                    }
                    //End attached message

                    #endregion End attachments
                }
                // set back
                p_objMail = l_MailObj;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetMailPropertyOnDemand", ex);
            }
        }

        /// <summary>
        /// retuens attachments from them the id selected, returns them all as attachment objs
        /// </summary>
        /// <param name="p_objAttachmentIds"></param>
        /// <returns></returns>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new System.NotSupportedException("Method not implemented");
        }

        /// <summary>
        /// returns all mail boxes by invoking the event
        /// </summary>
        /// <returns></returns>
        public uint GetAllMailBoxes()
        {
            // A reader holds at most one mailbox. It is raised again only when a subscriber is
            // attached, and the return value reflects whether that happened.
            if (m_Mailbox != null && eGetMailbox!=null)
            {
                this.eGetMailbox(m_Mailbox);
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Gets the folder structure of the root folder identified by the parameters
        /// Hook up the Event: eGetFolder in order to process the results
        /// </summary>
        /// <param name="p_objMailBoxId">Id for the mail box whose folders need to be found</param>
        /// <returns></returns>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            m_objMSGAnalyserReaderLogger.LogInformation("In GetAllFolders Method.");
            uint l_uiFolderCount = 0;
            SysMessagingItems.Folder l_objFolder = null;
            try
            {
                // The mailbox id is only checked for empty parts. Every scanned folder is then
                // raised, whichever mailbox it belongs to.
                if (p_objMailBoxId == null)
                    return 0;
                if (string.IsNullOrEmpty(p_objMailBoxId.m_strMailboxID))
                    return 0;
                if (string.IsNullOrEmpty(p_objMailBoxId.m_strReaderID))
                    return 0;
                if (m_ScannedFolders == null || (m_ScannedFolders.Count == 0))
                    return 0;
                foreach (String FolderId in m_ScannedFolders.Keys)
                {
                    // Entries added for search results outside Folder Explorer have no folder
                    // object, so listeners can receive null. Every entry is counted, even when
                    // there are no listeners.
                    l_objFolder = m_ScannedFolders[FolderId].folder;
                    if (this.eGetFolder != null)
                        this.eGetFolder(l_objFolder);
                    l_uiFolderCount++;
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetAllFolders", ex);
            }
            m_objMSGAnalyserReaderLogger.LogInformation("In GetAllFolders Method.");
            l_objFolder = null;
            return l_uiFolderCount;
        }

        /// <summary>
        /// retuns subtype
        /// </summary>
        /// <returns></returns>
        public string GetReaderSubType()
        {
            return string.Empty;
        }


        /// <summary>
        /// Serializes files
        /// </summary>
        /// <param name="p_strSerialiseFilePath"></param>
        /// <returns></returns>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            System.IO.Stream l_Stream = null;
            BinaryFormatter l_BFormatter = null;
            try
            {
                // A pending stop makes serialisation refuse and return false.
                if (m_bStopProcess)
                    return false;

                l_BFormatter = new BinaryFormatter();
                // FileMode.Create replaces an existing file.
                l_Stream = File.Open(p_strSerialiseFilePath, FileMode.Create);

                // Fields are written in this exact order, and DeSerialize reads them back in the
                // same order; reordering either side breaks the restore.
                l_BFormatter.Serialize(l_Stream, m_ReaderGuid);
                l_BFormatter.Serialize(l_Stream, m_strMSGFolderPathForMSG);
                l_BFormatter.Serialize(l_Stream, m_DestFolderPath);
                l_BFormatter.Serialize(l_Stream, m_ScannedFolders);
                l_BFormatter.Serialize(l_Stream, m_Mailbox);
                return true;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "Serialize", ex);
            }
            finally
            {
                if (l_Stream != null)
                {
                    l_Stream.Close();
                }
                l_Stream = null;
            }
            return false;
        }

        /// <summary>
        /// Deserializes file , resotres informationn in the file
        /// </summary>
        /// <param name="p_strDeSerialiseFilePath"></param>
        /// <returns></returns>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            string strMethodName = "DeSerialize";
            FileStream l_Stream = null;
            BinaryFormatter l_BFormatter = null;
            try
            {
                m_objMSGAnalyserReaderLogger.LogInformation("In DeSerialize Method.");
                l_BFormatter = new BinaryFormatter();
                // A missing file returns false before anything is changed.
                if (!System.IO.File.Exists(p_strDeSerialiseFilePath))
                {
                    return false;
                }
                l_Stream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // Reads in the order Serialize wrote: reader guid, source path, destination,
                // scanned folders, mailbox.
                m_ReaderGuid = (Guid)l_BFormatter.Deserialize(l_Stream);
                m_strMSGFolderPathForMSG = (string)l_BFormatter.Deserialize(l_Stream);
                string l_destination = (string)l_BFormatter.Deserialize(l_Stream);
                m_ScannedFolders = (Dictionary<string, FolderEntry>)l_BFormatter.Deserialize(l_Stream);
                m_Mailbox = (Mailbox)l_BFormatter.Deserialize(l_Stream);
                // A destination already set on this instance takes precedence over the stored one.
                if (string.IsNullOrEmpty(m_DestFolderPath))
                    m_DestFolderPath = l_destination;
                return true;
            }
            catch (Exception ex)
            {
                // Fields read before a failure keep their restored values, and the method returns
                // false.
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, strMethodName, ex);
                return false;
            }
            finally
            {
                if (l_Stream != null)
                {
                    l_Stream.Close();
                }
                l_Stream = null;
                l_BFormatter = null;
            }
        }

        #region Methods of SubType
        /// <summary>
        /// Non-mail item types are not served: contacts, distribution lists, calendar items, notes,
        /// tasks and journals each throw NotSupportedException.
        /// </summary>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new System.NotSupportedException();
        }



        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objDistributionListIDs)
        {
            throw new System.NotSupportedException();
        }

        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new System.NotSupportedException();
        }

        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new System.NotSupportedException();
        }

        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new System.NotSupportedException();
        }

        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new System.NotSupportedException();
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailIds)
        {
            // Reads each id through GetMail with the filter. Mails that are missing or filtered
            // out are neither counted nor raised. eGetMail fires here once per returned mail,
            // since GetMail itself does not raise it.
            uint l_iCount = 0;
            Mail l_objMail = null;
            foreach (MailID l_objMailID in p_objMailIds)
            {
                l_objMail = GetMail(p_objGetParams, l_objMailID);
                if (l_objMail != null)
                {
                    l_iCount++;
                    if (this.eGetMail != null)
                        this.eGetMail(l_objMail);
                }
            }
            return l_iCount;
        }

        /// <summary>
        /// The method is an event invokator: it invokes eGetMail for the mails of the folder and
        /// finally eFolderItemsCompletion.
        /// </summary>
        /// <param name="p_objGetParams">get params containing the filter which is to be used</param>
        /// <param name="p_objFolderIds">Id of the folder</param>
        /// <returns>count of messages processed</returns>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderId)
        {
            Folder l_objFolder = null;
            Mail l_objMail = null;
            // Stored for getMailObj's mail filter for the duration of this call; the finally
            // clears it.
            m_objGetParams = p_objGetParams;
            m_objFolderId = p_objFolderId;
            // A pending stop flag cancels this request once: the flag is cleared and 0 is returned
            // without reading.
            if (m_StopFlag)
            {
                m_StopFlag = false;
                return 0;
            }

            uint l_uiMailCount = 0;
            try
            {
                if (p_objFolderId is MessageId)//To retrieve items associated with search folder messages view
                {
                    MessageId l_objMessageId = (p_objFolderId as MessageId);
                    string l_strFolderPath = l_objMessageId.m_strFolderPath;
                    if (System.IO.Directory.Exists(l_strFolderPath))
                    {
                        // For search results, the count is the number of *.msg files found, not
                        // the number of mails read or passing the filter, and no completion event
                        // is raised.
                        string[] msgFiles = System.IO.Directory.GetFiles(l_strFolderPath, "*.msg");
                        l_uiMailCount = (uint)msgFiles.Length;
                        for (int i = 0; i < msgFiles.Length; i++)
                        {
                            try
                            {
                                l_objMail = getMailObj(msgFiles[i], p_objFolderId.m_strFolderID, true);
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems=> Foreach", ex.Message);
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.StackTrace);
                            }
                        }

                    }
                }
                else//to retrieve items from real folder
                {
#pragma warning disable 612, 618
                    // A deferred scan left MailList empty, so the folder's files are listed and
                    // read now, raising eGetMail for each file; later calls find the list filled
                    // and replay it. An unknown folder id throws KeyNotFoundException, which is
                    // logged, and 0 is returned without a completion event.
                    if (m_ObjScanType == ScanType.DEFERRED && m_ScannedFolders[m_objFolderId.GetUniqueFolderID()].MailList.Count == 0)
#pragma warning restore 612, 618
                    {
                        ScanFolderMails(m_objFolderId.GetUniqueFolderID(), m_ScannedFolders[m_objFolderId.GetUniqueFolderID()], ExtensionList);
                        // The count is the size of the recorded list after the scan.
                        l_uiMailCount = (uint)m_ScannedFolders[m_objFolderId.GetUniqueFolderID()].MailList.Count;
                    }
                    else
                    {
                        l_uiMailCount = (uint)GetScannedFolderItems(p_objFolderId);
                    }
                    if (eFolderItemsCompletion != null)
                    {
                        ClsFolderCompletion l_objClsFolderCompletion = new ClsFolderCompletion();
                        l_objClsFolderCompletion.m_objFolderID = p_objFolderId;
                        l_objClsFolderCompletion.m_uiFolderItemsCnt = l_uiMailCount;
                        eFolderItemsCompletion(l_objClsFolderCompletion);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "GetFolderItems", ex.StackTrace);
            }
            finally
            {
                if (l_objFolder != null)
                {
                    l_objFolder = null;
                }
                if (l_objMail != null)
                {
                    l_objMail = null;
                }
                // Clearing the parameters keeps this call's filter from applying to later reads.
                if (m_objGetParams != null)
                {
                    m_objGetParams = null;
                }
                GC.Collect();
            }
            return l_uiMailCount;
        }

        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new System.NotSupportedException();
        }

        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new System.NotSupportedException();
        }

        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new System.NotSupportedException();
        }

        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new System.NotSupportedException();
        }

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new System.NotSupportedException();
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new System.NotSupportedException();
        }

        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            SysReader2CommanMethods l_objSysReader2Common = null;

            // Reads the mail without raising eGetMail; the caller decides what to do with it.
            Mail l_objMail = ProcessMail(p_objMailId, p_objGetParams);
            if (l_objMail != null)
            {
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                {
                    try
                    {
                        // In TEMP mode, the EML copy written by getMailObj is deleted before
                        // filtering.
                        if (p_objGetParams.EnumMode == Mode.TEMP && File.Exists(l_objMail.m_strEMLFilePath))
                            File.Delete(l_objMail.m_strEMLFilePath);
                            

                        l_objSysReader2Common = new SysReader2CommanMethods();
                        // The flag starts as true and applyFilter may clear it. A rejected mail
                        // gives null, while an exception during filtering is ignored and the mail
                        // is returned.
                        bool l_bisFilterApplied = true;
                        l_objSysReader2Common.applyFilter(ref l_bisFilterApplied, p_objGetParams, l_objMail, MailItemType.MsgMailItem);
                        if (!l_bisFilterApplied)
                            return null;
                    }
                    catch (Exception)
                    {

                    }
                }
            }



            return l_objMail;
        }
        #endregion

        #region Methods of TORTEZA.ATC
        /// <summary>
        /// Scans the eml files of a folder and raises the mail found event for each
        /// </summary>
        /// <param name="p_strFolderPath"></param>
        /// <param name="p_objFolderId"></param>
        private void ScanFolderItems(string p_strFolderPath, FolderID p_objFolderId)
        {
            // Reads the top-level *.eml files of a folder with the FolderID variant of
            // SetMailProperty, raising MailFound for each mail and eFolderItemCompletion at the
            // end. The table mapping mail id to file path is stored in
            // m_FolderId_DTMailId_MailPath under the plain folder id. A second call for the same
            // folder throws at that Add, the empty catch swallows it, and no completion is raised.
            // Failures on individual files are dropped silently.
            DataTable l_dt = null;
            ClsFolderCompletion l_objClsFolderCompletion = null;
            uint l_MailCount = 0;
            try
            {
                l_dt = new System.Data.DataTable();
                l_dt.Columns.Add("MailId", typeof(String));
                l_dt.Columns.Add("MailPath", typeof(String));
                string[] l_arrFiles = Directory.GetFiles(p_strFolderPath, "*.eml");
                if (l_arrFiles != null && l_arrFiles.Length > 0)
                {
                    TORTEZA.SysMessagingItems.Mail l_objMail = null;
                    DataRow l_dr = null;
                    foreach (string l_strFileName in l_arrFiles)
                    {
                        try
                        {
                            l_objMail = null;
                            SetMailProperty(ref l_objMail, p_objFolderId, l_strFileName);
                            if (l_objMail != null)
                            {
                                l_dr = l_dt.NewRow();
                                l_dr[0] = l_objMail.m_objMailID.m_strMailID;
                                l_dr[1] = l_strFileName;
                                l_dt.Rows.Add(l_dr);
                                if (MailFound != null)
                                    MailFound(l_objMail);
                                l_MailCount++;
                                // Both counters grow only for mails that loaded.
                                m_iEmlFound++;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                m_FolderId_DTMailId_MailPath.Add(p_objFolderId.m_strFolderID, l_dt);
                if (eFolderItemCompletion != null)
                {
                    l_objClsFolderCompletion = new ClsFolderCompletion();
                    l_objClsFolderCompletion.m_objFolderID = p_objFolderId;
                    l_objClsFolderCompletion.m_uiFolderItemsCnt = l_MailCount;
                    eFolderItemCompletion(l_objClsFolderCompletion);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a mail object from the eml file
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_objFolderId"></param>
        /// <param name="p_strMailPath"></param>
        private void SetMailProperty(ref Mail p_objMail, FolderID p_objFolderId, string p_strMailPath)
        {
            // Creates a Mail from an EML file with a new guid mail id in the given folder, and
            // records the attachments it assigns in m_attachmentDTObj so the string-path overload
            // can give them the same ids later. If the file does not load, p_objMail becomes null.
            Mail l_MailObj = null;
            string l_mailPath = "";
            Chilkat.Email l_mail = null;
            try
            {
                l_mail = new Chilkat.Email();
                bool l_bisloaded = l_mail.LoadEml(p_strMailPath);
                if (l_bisloaded)
                {
                    l_MailObj = new Mail();
                    l_MailObj.m_objIPMClassType = IPMClassType.Mail;
                    MailID l_objMailId = new MailID();
                    l_objMailId.m_objFolderID = p_objFolderId;
                    l_objMailId.m_strMailID = System.Guid.NewGuid().ToString();
                    l_objMailId.m_strGenericID = l_objMailId.m_strMailID;
                    l_MailObj.m_objMailID = l_objMailId;
                    //create a unique file for mail to be in
                    l_mailPath = m_DestFolderPath + @"\" + System.Guid.NewGuid().ToString() + ".eml";
                    l_MailObj.m_strEMLFilePath = l_mailPath;
                    // With m_bCreateMsg set, the source is copied to the guid-named path under
                    // m_DestFolderPath. File.Copy throws if the target exists, which ends the
                    // method through the outer catch.
                    if (m_bCreateMsg)
                        File.Copy(p_strMailPath, l_mailPath);
                    //file size
                    l_MailObj.Size = l_mail.Size;
                    //body only applicable if exists
                    if (l_mail.HasHtmlBody())
                    {
                        l_MailObj.HTMLBody = l_mail.GetHtmlBody();
                    }

                    if (l_mail.HasPlainTextBody())
                    {
                        l_MailObj.Body = l_mail.GetPlainTextBody();
                    }
                    if (l_mail.Subject != null)
                    {
                        l_MailObj.Subject = l_mail.Subject;
                        l_MailObj.ConversationTopic = l_mail.Subject;
                    }
                    else
                    {
                        l_MailObj.Subject = "";
                        l_MailObj.ConversationTopic = "";
                    }
                    l_MailObj.SenderEmailAddress = l_mail.From;
                    l_MailObj.SenderName = l_mail.FromName;

                    if (l_mail.NumTo > 0)
                    {
                        String l_strTo = "";
                        for (int l_Count = 0; l_Count < l_mail.NumTo; l_Count++)
                        {
                            l_strTo = l_strTo + l_mail.GetTo(l_Count) + "; ";
                        }
                        l_strTo = l_strTo.Trim(' ');
                        l_strTo = l_strTo.TrimEnd(';');
                        l_MailObj.To = l_strTo;
                    }
                    if (l_mail.NumCC > 0)
                    {
                        String l_strCC = "";
                        for (int l_Count = 0; l_Count < l_mail.NumCC; l_Count++)
                        {
                            l_strCC = l_strCC + l_mail.GetCC(l_Count) + "; ";
                        }
                        l_strCC = l_strCC.Trim(' ');
                        l_strCC = l_strCC.TrimEnd(';');
                        l_MailObj.CC = l_strCC;
                    }
                    if (l_mail.NumBcc > 0)
                    {
                        String l_strBcc = "";
                        for (int l_Count = 0; l_Count < l_mail.NumBcc; l_Count++)
                        {
                            l_strBcc = l_strBcc + l_mail.GetBcc(l_Count) + "; ";
                        }
                        l_strBcc = l_strBcc.Trim(' ');
                        l_strBcc = l_strBcc.TrimEnd(';');
                        l_MailObj.BCC = l_strBcc;
                    }
                    l_MailObj.ReplyTo = l_mail.ReplyTo;
#pragma warning disable 612, 618
                    l_MailObj.CreationTime = l_mail.LocalDate;
                    l_MailObj.SentOn = l_mail.LocalDate;
                    l_MailObj.ReceivedDateTime = l_mail.LocalDate;
#pragma warning restore 612, 618
                    #region Read Attachments

                    l_MailObj.Attachments = new ArrayList();

                    //add normal attachments
                    if (l_mail.NumAttachments > 0)
                    {
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;
                        for (int l_Count = 0; l_Count < l_mail.NumAttachments; l_Count++)
                        {
                            //Get Attachment
                            String l_strAttFileName = l_mail.GetAttachmentFilename(l_Count);
                            byte[] l_arrAttachment = l_mail.GetAttachmentData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = l_mail.GetAttachmentContentID(l_Count);
                            l_objAttachment.Hidden = false;
                            l_objAttachmentID = new AttachmentID();
                            // Each attachment gets a new guid id, written to the table with its
                            // group index in Index1 and -1 in Index2. For example, the third
                            // regular attachment is stored as NORMAL with Index1 2.
                            l_objAttachmentID.m_strAttachmentID = System.Guid.NewGuid().ToString();
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            l_MailObj.Attachments.Add(l_objAttachment);
                            DataRow l_dr = m_attachmentDTObj.NewRow();
                            l_dr[0] = l_MailObj.m_objMailID.m_strMailID;
                            l_dr[1] = l_objAttachment.Attachment_ID.m_strAttachmentID;
                            l_dr[2] = p_strMailPath;
                            l_dr[3] = AttachmentType.NORMAL.ToString();
                            l_dr[4] = l_Count;
                            l_dr[5] = -1;
                            m_attachmentDTObj.Rows.Add(l_dr);
                        }
                    }//End Attachment

                    //add inline attachments
                    if (l_mail.NumRelatedItems > 0)
                    {
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;
                        for (int l_Count = 0; l_Count < l_mail.NumRelatedItems; l_Count++)
                        {
                            //Get Attachment
                            String l_strAttFileName = l_mail.GetRelatedFilename(l_Count);
                            byte[] l_arrAttachment = l_mail.GetRelatedData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = l_mail.GetRelatedContentID(l_Count);
                            l_objAttachment.Hidden = true;
                            l_objAttachmentID = new AttachmentID();
                            // Related items are recorded the same way under the INLINE type.
                            l_objAttachmentID.m_strAttachmentID = System.Guid.NewGuid().ToString();
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            l_MailObj.Attachments.Add(l_objAttachment);
                            DataRow l_dr = m_attachmentDTObj.NewRow();
                            l_dr[0] = l_MailObj.m_objMailID.m_strMailID;
                            l_dr[1] = l_objAttachment.Attachment_ID.m_strAttachmentID;
                            l_dr[2] = p_strMailPath;
                            l_dr[3] = AttachmentType.INLINE.ToString();
                            l_dr[4] = l_Count;
                            l_dr[5] = -1;
                            m_attachmentDTObj.Rows.Add(l_dr);
                        }//End Attachment
                    }
                    Chilkat.Email l_oAttMsg = null;
                    //add embeded messages
                    if (l_mail.NumAttachedMessages > 0)
                    {
                        Mail l_mailAttMsg = null;
                        MailID l_objEmbMailId = null;
                        Attachment l_objAttachment = null;
                        AttachmentID l_objAttachmentID = null;

                        for (int l_Count = 0; l_Count < l_mail.NumAttachedMessages; l_Count++)
                        {
                            try
                            {
                                l_oAttMsg = l_mail.GetAttachedMessage(l_Count);
                                if (l_oAttMsg != null)
                                {
                                    l_mailAttMsg = new Mail();
                                    l_objEmbMailId = new MailID();
                                    l_objEmbMailId.m_objFolderID = p_objFolderId;
                                    l_objEmbMailId.m_strMailID = System.Guid.NewGuid().ToString();
                                    l_objEmbMailId.m_strGenericID = l_objEmbMailId.m_strMailID;
                                    l_mailAttMsg.m_objMailID = l_objEmbMailId;
                                    // The embedded message's attachments are recorded under the
                                    // parent mail id, with the embedded message's index as Index1
                                    // and their own index as Index2.
                                    SetEmbededMsgProperty(ref l_mailAttMsg, l_oAttMsg, l_MailObj.m_objMailID.m_strMailID, p_strMailPath, l_Count, true);

                                    l_objAttachment = new Attachment();
                                    l_objAttachment.EmbeddedMessage = l_mailAttMsg;
                                    l_objAttachment.IsEmbeded = true;

                                    l_objAttachmentID = new AttachmentID();
                                    l_objAttachmentID.m_strAttachmentID = System.Guid.NewGuid().ToString();
                                    l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                                    l_objAttachmentID.m_objItemID = l_MailObj.m_objMailID;
                                    l_objAttachment.Attachment_ID = l_objAttachmentID;
                                    l_MailObj.Attachments.Add(l_objAttachment);
                                    //Save attachment in the attachment table for later stage which will contain attachment path and
                                    //attachment id 
                                    DataRow l_dr = m_attachmentDTObj.NewRow();
                                    l_dr[0] = l_MailObj.m_objMailID.m_strMailID;
                                    l_dr[1] = l_objAttachment.Attachment_ID.m_strAttachmentID;
                                    l_dr[2] = p_strMailPath;
                                    l_dr[3] = AttachmentType.EMBEBED.ToString();
                                    l_dr[4] = l_Count;
                                    l_dr[5] = -1;
                                    m_attachmentDTObj.Rows.Add(l_dr);
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetMailProperty", ex);
                            }
                        }
                    }
                    //End attached message

                    #endregion End attachments
                }
                // set back
                p_objMail = l_MailObj;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetMailProperty", ex);
            }
        }


        /// <summary>
        /// Sets the properties of an embedded message
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_objChilkatMail"></param>
        /// <param name="p_strParentmailId"></param>
        /// <param name="p_strMailPath"></param>
        /// <param name="p_iAttachIndex"></param>
        /// <param name="p_isAddToDT"></param>
        private void SetEmbededMsgProperty(ref Mail p_objMail, Chilkat.Email p_objChilkatMail, string p_strParentmailId, string p_strMailPath, int p_iAttachIndex, bool p_isAddToDT)
        {
            try
            {
                // Fills an existing Mail from an attached Chilkat message and lists its regular
                // and related attachments; attached messages nested inside it are not read.
                // Attachment ids are looked up in m_attachmentDTObj by parent mail id, type,
                // Index1 = p_iAttachIndex and Index2 = the attachment's index. With p_isAddToDT, a
                // row is also written for each attachment using the id found, which is empty when
                // no row existed.
                p_objMail.Size = p_objChilkatMail.Size;
                //body only applicable if exists
                if (p_objChilkatMail.HasHtmlBody())
                {
                    p_objMail.HTMLBody = p_objChilkatMail.GetHtmlBody();
                }

                if (p_objChilkatMail.HasPlainTextBody())
                {
                    p_objMail.Body = p_objChilkatMail.GetPlainTextBody();
                }
                if (p_objChilkatMail.Subject != null)
                {
                    p_objMail.Subject = p_objChilkatMail.Subject;
                    p_objMail.ConversationTopic = p_objChilkatMail.Subject;
                }
                else
                {
                    p_objMail.Subject = "";
                    p_objMail.ConversationTopic = "";
                }
                p_objMail.SenderEmailAddress = p_objChilkatMail.From;
                p_objMail.SenderName = p_objChilkatMail.FromName;

                if (p_objChilkatMail.NumTo > 0)
                {
                    String l_strTo = "";
                    for (int l_Count = 0; l_Count < p_objChilkatMail.NumTo; l_Count++)
                    {
                        l_strTo = l_strTo + p_objChilkatMail.GetTo(l_Count) + "; ";
                    }
                    l_strTo = l_strTo.Trim(' ');
                    l_strTo = l_strTo.TrimEnd(';');
                    p_objMail.To = l_strTo;
                }
                if (p_objChilkatMail.NumCC > 0)
                {
                    String l_strCC = "";
                    for (int l_Count = 0; l_Count < p_objChilkatMail.NumCC; l_Count++)
                    {
                        l_strCC = l_strCC + p_objChilkatMail.GetCC(l_Count) + "; ";
                    }
                    l_strCC = l_strCC.Trim(' ');
                    l_strCC = l_strCC.TrimEnd(';');
                    p_objMail.CC = l_strCC;
                }
                if (p_objChilkatMail.NumBcc > 0)
                {
                    String l_strBcc = "";
                    for (int l_Count = 0; l_Count < p_objChilkatMail.NumBcc; l_Count++)
                    {
                        l_strBcc = l_strBcc + p_objChilkatMail.GetBcc(l_Count) + "; ";
                    }
                    l_strBcc = l_strBcc.Trim(' ');
                    l_strBcc = l_strBcc.TrimEnd(';');
                    p_objMail.BCC = l_strBcc;
                }
                p_objMail.ReplyTo = p_objChilkatMail.ReplyTo;
#pragma warning disable 612, 618
                p_objMail.CreationTime = p_objChilkatMail.LocalDate;
                p_objMail.SentOn = p_objChilkatMail.LocalDate;
                p_objMail.ReceivedDateTime = p_objChilkatMail.LocalDate;
#pragma warning restore 612, 618
                #region Read Attachments
                //add normal attachments
                p_objMail.Attachments = new ArrayList();
                if (p_objChilkatMail.NumAttachments > 0)
                {
                    Attachment l_objAttachment = null;
                    AttachmentID l_objAttachmentID = null;
                     
                    for (int l_Count = 0; l_Count < p_objChilkatMail.NumAttachments; l_Count++)
                    {
                        try
                        {
                            //Get Attachment
                            String l_strAttFileName = p_objChilkatMail.GetAttachmentFilename(l_Count);
                            byte[] l_arrAttachment = p_objChilkatMail.GetAttachmentData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = p_objChilkatMail.GetAttachmentContentID(l_Count);
                            l_objAttachment.Hidden = false;
                            l_objAttachmentID = new AttachmentID();
                            DataRow[] l_arrDr = m_attachmentDTObj.Select("MailId = '" + p_strParentmailId + "' AND AttachmentType ='" + AttachmentType.EMBEBED_NORMAL + "' AND Index1=" + p_iAttachIndex + "AND Index2 =" + l_Count);
                            if (l_arrDr.Length > 0)
                            {
                                l_objAttachmentID.m_strAttachmentID = (string)l_arrDr[0][1];
                            }
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = p_objMail.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            p_objMail.Attachments.Add(l_objAttachment);
                            if (p_isAddToDT)
                            {
                                DataRow l_dr = m_attachmentDTObj.NewRow();
                                l_dr[0] = p_strParentmailId;
                                l_dr[1] = l_objAttachment.Attachment_ID.m_strAttachmentID;
                                l_dr[2] = p_strMailPath;
                                l_dr[3] = AttachmentType.EMBEBED_NORMAL.ToString();
                                l_dr[4] = p_iAttachIndex;
                                l_dr[5] = l_Count;
                                m_attachmentDTObj.Rows.Add(l_dr);
                            }

                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetEmbededMsgProperty", ex);
                        }
                    }
                }//End Attachment
                //add inline attachments
                if (p_objChilkatMail.NumRelatedItems > 0)
                {
                    Attachment l_objAttachment = null;
                    AttachmentID l_objAttachmentID = null;
                    for (int l_Count = 0; l_Count < p_objChilkatMail.NumRelatedItems; l_Count++)
                    {
                        try
                        {
                            //Get Attachment
                            String l_strAttFileName = p_objChilkatMail.GetRelatedFilename(l_Count);
                            byte[] l_arrAttachment = p_objChilkatMail.GetRelatedData(l_Count);
                            l_objAttachment = new Attachment();
                            l_objAttachment.FileName = l_strAttFileName;
                            l_objAttachment.Extension = Path.GetExtension(l_strAttFileName);
                            l_objAttachment.AsArray = l_arrAttachment;
                            l_objAttachment.FileSize = l_arrAttachment.Length;
                            l_objAttachment.DisplayName = l_strAttFileName;
                            l_objAttachment.ContentID = p_objChilkatMail.GetRelatedContentID(l_Count);
                            l_objAttachment.Hidden = true;
                            l_objAttachmentID = new AttachmentID();
                            DataRow[] l_arrDr = m_attachmentDTObj.Select("MailId = '" + p_strParentmailId + "' AND AttachmentType ='" + AttachmentType.EMBEBED_INLINE + "' AND Index1=" + p_iAttachIndex + "AND Index2 =" + l_Count);
                            if (l_arrDr.Length > 0)
                            {
                                l_objAttachmentID.m_strAttachmentID = (string)l_arrDr[0][1];
                            }
                            l_objAttachmentID.m_objItemType = IPMClassType.Mail;
                            l_objAttachmentID.m_objItemID = p_objMail.m_objMailID;
                            l_objAttachment.Attachment_ID = l_objAttachmentID;
                            p_objMail.Attachments.Add(l_objAttachment);
                            if (p_isAddToDT)
                            {
                                DataRow l_dr = m_attachmentDTObj.NewRow();
                                l_dr[0] = p_strParentmailId;
                                l_dr[1] = l_objAttachment.Attachment_ID.m_strAttachmentID;
                                l_dr[2] = p_strMailPath;
                                l_dr[3] = AttachmentType.EMBEBED_INLINE.ToString();
                                l_dr[4] = p_iAttachIndex;
                                l_dr[5] = l_Count;
                                m_attachmentDTObj.Rows.Add(l_dr);
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetEmbededMsgProperty", ex);
                        }
                        //End Attachment
                    }
                }
                #endregion
            }

            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError(CLASS_NAME, "SetEmbededMsgProperty", ex);
            }

        }
        #endregion
    }
    #endregion
}
