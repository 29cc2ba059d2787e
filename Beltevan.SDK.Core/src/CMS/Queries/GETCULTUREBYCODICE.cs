/*
 * Follows the same shape as the other query classes here: attribute metadata, a constant QueryText
 * literal, and one input parameter, @CODICE, that the caller fills in before execution.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETCULTUREBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Culture in base al codice")]
    public class GETCULTUREBYCODICE : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTVNfQ1VMVC4qDQoNCkZST00NCiAgTURMX0NNU19DVUxUDQpXSEVSRQ0KICBNRExfQ01TX0NVTFQuQ09ESUNFX19fVFhHID0gQENPRElDRQ==";
            }
        }

        [ParameterBinding("Codice")]
        [PartNumber("VN6396KD")]
        public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
