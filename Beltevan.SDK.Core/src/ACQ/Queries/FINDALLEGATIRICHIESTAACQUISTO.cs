/*
 * Supplies the query runner in SqlQueryBase with a fixed query text and one input parameter; the
 * QueryBinding attribute describes it as returning the attachments of an RdA. The caller sets
 * INPUT_ID_IDENTITY.Value before execution.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

#region Beltevan SDK

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-FINDALLEGATIRICHIESTAACQUISTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce gli allegati di una RdA")]
    public class FINDALLEGATIRICHIESTAACQUISTO : SqlQueryBase
    {
        #region QUERY

        public override string QueryText
        {
            // The literal is returned unchanged on every read, so no input is ever concatenated
            // into the text.
            get { return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qIA0KDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZJTEUgT04gU1lTX0RNU19GUFRSLklERklMRV9fX1VJRCA9IFNZU19ETVNfRklMRS5JRF9fX19fX19SR0QNCldIRVJFDQogIFNZU19ETVNfRlBUUi5JREVOVElUWV9VSUQgPSBASURfSURFTlRJVFkNCiAgQU5EDQogIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUxSRCc="; }
        }

        #endregion

        #region Input Parameters

        [ParameterBinding("Id della RdA")]
        [PartNumber("HN2376PD")]
        public SqlParameter INPUT_ID_IDENTITY = new SqlParameter("@ID_IDENTITY", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    }
}

#endregion
