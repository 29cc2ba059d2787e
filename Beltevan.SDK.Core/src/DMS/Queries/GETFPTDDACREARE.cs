/*
 * A query object built on SqlQueryBase. It has a constant QueryText and one public input
 * parameter, INPUT_ID_CANALE, bound as @ID_CANALE. GETFPTDDALAVORARE and GETFPTDINTIMEOUTINVIO
 * declare a parameter with the same name, but each holds its own SqlParameter object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTDDACREARE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Select top 100 FPTD da creare")]
    public class GETFPTDDACREARE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUIFRPUCgxMDApDQogIFNZU19TRUNfRFJPUC5EQVRBMDJfX19UWFggQVMgSURGSUxFQ1ANCkZST00NCiAgU1lTX1NFQ19EUk9QDQpMRUZUIE9VVEVSIEpPSU4NCiAgU1lTX0RNU19GUFREIE9OIFNZU19TRUNfRFJPUC5EQVRBMDFfX19UWFggPSBDT05WRVJUKHZhcmNoYXIoMjU1KSwgU1lTX0RNU19GUFRELklERlBDUF9fX1VJRCkgDQogICAgICAgICAgICAgIEFORCBTWVNfU0VDX0RST1AuREFUQTAyX19fVFhYID0gU1lTX0RNU19GUFRELklERklMRUNQX1RYRw0KV0hFUkUNCiAgU1lTX1NFQ19EUk9QLlNDSEROT01FX1RYQyA9ICdTWVNfRE1TX0ZQVFInDQogIEFORA0KICBTWVNfRE1TX0ZQVEQuSURfX19fX19fUkdEIElTIE5VTEwNCiAgQU5EDQogIFNZU19TRUNfRFJPUC5EQVRBMDFfX19UWFggPSBASURfQ0FOQUxF"; }
        }

        [PartNumber("HN4396ND")]
        [ParameterBinding("Id canale")]
        public SqlParameter INPUT_ID_CANALE  = new SqlParameter("@ID_CANALE", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETFPTDDACREARE() : base()
        {
        }
    }
}
