using System;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// The first eight values run from 0 to 7. The extensions start at 21, which leaves room for
    /// more base types in between.
    /// </summary>
    public enum DataListColumnType
    {
        Boolean,
        Date,
        Amount,
        Quota,
        Double,
        Int,
        String,
        DateTime,

        //String estensions per viali IM
        ContactType = 21,
        ContactPrivacyStatus = 22,
        WorkflowStatus = 23,
        WorkflowStatusExt = 24,
        ContactPrivacyStatusExt = 25,
        CompanyInboundNominationStatus = 26,
        CompanyOutboundNominationStatus = 27,

        /// <summary>An entity icon with its text, shown as an html column (web data lists).</summary>
        BoundEntityIconAndText = 28,
        /// <summary>A decoded attribute value, shown as an html column (web data lists).</summary>
        UDCAttributeDecodedColumn = 29,
    }
}
