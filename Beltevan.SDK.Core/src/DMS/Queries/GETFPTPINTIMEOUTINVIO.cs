/*
 * Defines a second query that uses the same @ID_CANALE parameter name. Only its QueryBinding
 * label, its ModelNumber and its QueryText set it apart from the other query. The order of use is
 * the same: construct the instance, assign INPUT_ID_CANALE.Value, then pass the instance on as a
 * SqlQueryBase.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "individuazione degli FPTP da mettere in Errore per Timeout Invio scaduto")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTPINTIMEOUTINVIO")]
    public class GETFPTPINTIMEOUTINVIO : SqlQueryBase
    {
        /// <summary>
        /// The PartNumber differs from the other channel query even though the name and label
        /// match. A SqlParameter can belong to only one SqlParameterCollection at a time, so adding
        /// this field to a second command while it is still in the first throws.
        /// </summary>
        [ParameterBinding("Id Canale")]
        [PartNumber("IN2396ND")]
        public SqlParameter INPUT_ID_CANALE = new SqlParameter("@ID_CANALE", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                // This is a verbatim (@) string, so no escape sequences are processed and the same
                // text is returned on each access.
                return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUC4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRQDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX0ZQVFAgT04gUkVDT19GUFRQLklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBUUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUENQIE9OIFNZU19ETVNfRlBDUC5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVFAuSURGUENQX19fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFAuSURGUENQX19fVUlEID0gQElEX0NBTkFMRQ0KICBBTkQNCiAgUkVDT19GUFRQLlNUTkFUSVZPX1RYQyA9ICdJSU5WSScNCiAgQU5EDQogIFNZU19ETVNfRlBUUC5EVElOSUlOVl9EVEMgPCBEQVRFQUREKFNFQ09ORCwgKFNZU19ETVNfRlBDUC5UTU9VVElOVl9JTkcgKiAtMSksIEdFVERBVEUoKSk=";
            }
        }
    }
}
