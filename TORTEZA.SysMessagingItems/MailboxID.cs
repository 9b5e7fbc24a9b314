using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Identifies a mailbox of a reader.
    /// </summary>
    [Serializable]
    public class MailboxID
    {
        #region Public Members
        /// <summary>
        /// Id of the reader that found the mailbox
        /// </summary>
        public string m_strReaderID;

        /// <summary>
        /// Id of the mailbox
        /// </summary>
        public string m_strMailboxID;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates the id of a mailbox found by the given reader
        /// </summary>
        /// <param name="p_strReaderID"></param>
        /// <param name="p_strMailboxID"></param>
        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
        #endregion
    }

    /// <summary>
    /// A mailbox found by a reader.
    /// </summary>
    [Serializable]
    public class Mailbox
    {
        #region Public Members
        /// <summary>
        /// Id of the mailbox
        /// </summary>
        public MailboxID m_objMailboxID;

        /// <summary>
        /// Name of the mailbox
        /// </summary>
        public string m_strMailboxName;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a mailbox
        /// </summary>
        /// <param name="p_objMailboxID"></param>
        /// <param name="p_strMailboxName"></param>
        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
        #endregion
    }
}
