// Stand-in for Aspose.Email's License: this replacement accepts no licence at all.
using System;
using System.IO;

namespace Aspose.Email
{
    /// <summary>
    /// Licence of the library. The stand-in refuses every licence.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Always throws: no licence is valid for the stand-in.
        /// </summary>
        /// <param name="p_objStream"></param>
        public void SetLicense(Stream p_objStream)
        {
            throw new InvalidOperationException("The licence is refused: the Aspose.Email stand-in accepts no licence.");
        }
    }
}
