using System;
using System.IO;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Checks of licence files
    /// </summary>
    public class FileProtection
    {
        /// <summary>
        /// Whether the file holds a licence that Aspose.Email accepts
        /// </summary>
        /// <param name="p_strLicensePath"></param>
        /// <returns>false when the file is missing or the licence is refused</returns>
        public bool IsValidAsposeLicense(string p_strLicensePath)
        {
            if (!File.Exists(p_strLicensePath))
                return false;
            try
            {
                using (FileStream l_objStream = File.OpenRead(p_strLicensePath))
                {
                    new Aspose.Email.License().SetLicense(l_objStream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
