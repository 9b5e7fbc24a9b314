using System;
using System.IO;

namespace Logger
{
    /// <summary>
    /// Writes time-stamped lines to Logs/&lt;class name&gt;.log under the application's base folder.
    /// </summary>
    public class ExceptionLogger
    {
        #region Private Members
        private static readonly object m_objLock = new object();
        private readonly string m_strLogFilePath;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a logger that writes to the log file of the given class
        /// </summary>
        /// <param name="p_strClassName"></param>
        public ExceptionLogger(string p_strClassName)
        {
            m_strLogFilePath = Path.Combine(AppContext.BaseDirectory, "Logs", p_strClassName + ".log");
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Logs an information line
        /// </summary>
        /// <param name="p_strMessage"></param>
        public void LogInformation(string p_strMessage)
        {
            WriteLine("INFO", string.Empty, string.Empty, p_strMessage);
        }

        /// <summary>
        /// Logs an error line
        /// </summary>
        /// <param name="p_strClassName"></param>
        /// <param name="p_strMethodName"></param>
        /// <param name="p_strMessage"></param>
        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            WriteLine("ERROR", p_strClassName, p_strMethodName, p_strMessage);
        }

        /// <summary>
        /// Logs an exception's message and stack trace
        /// </summary>
        /// <param name="p_strClassName"></param>
        /// <param name="p_strMethodName"></param>
        /// <param name="p_objException"></param>
        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            WriteLine("ERROR", p_strClassName, p_strMethodName, p_objException.Message + Environment.NewLine + p_objException.StackTrace);
        }
        #endregion

        #region Private Methods
        private void WriteLine(string p_strLevel, string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            try
            {
                lock (m_objLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(m_strLogFilePath));
                    File.AppendAllText(m_strLogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + p_strLevel + " " + p_strClassName + " " + p_strMethodName + " " + p_strMessage + Environment.NewLine);
                }
            }
            catch (Exception)
            {
                // a log line that can't be written must not stop the reader
            }
        }
        #endregion
    }
}
