using System;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// Kinds of mail items the filter is applied to
    /// </summary>
    public enum MailItemType
    {
        MsgMailItem
    }

    /// <summary>
    /// Methods shared by the readers of IReader2
    /// </summary>
    public class SysReader2CommanMethods
    {
        /// <summary>
        /// Tells whether the mail passes the object filter of the get params
        /// </summary>
        /// <param name="p_bPasses">set to true when the mail passes</param>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMail"></param>
        /// <param name="p_objItemType"></param>
        public void applyFilter(ref bool p_bPasses, GetParams p_objGetParams, Mail p_objMail, MailItemType p_objItemType)
        {
            ObjectFilter l_objFilter = p_objGetParams == null ? null : p_objGetParams.ObjectFilter;
            if (l_objFilter == null || !l_objFilter.bIsEmailFilter)
            {
                p_bPasses = true;
                return;
            }
            p_bPasses = p_objMail.SentOn >= l_objFilter.FromDate && p_objMail.SentOn <= l_objFilter.ToDate;
        }
    }
}
