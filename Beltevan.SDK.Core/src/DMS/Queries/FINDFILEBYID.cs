/*
 * A query object built on SqlQueryBase. Its QueryText returns one constant literal, and its only
 * parameter is the public input field INPUT_ID_FILE, bound as @ID_FILE, which holds DBNull.Value
 * until a caller assigns it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{

    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDFILEBYID")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di un file tramite Id")]
    public class FINDFILEBYID : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRklMRS4qDQoNCkZST00NCiAgU1lTX0RNU19GSUxFDQpXSEVSRQ0KICBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEID0gQElEX0ZJTEU="; }
        }

        [PartNumber("EN7396ND")]
        [ParameterBinding("Id File")]
        public SqlParameter INPUT_ID_FILE  = new SqlParameter("@ID_FILE", DBNull.Value) { Direction = ParameterDirection.Input } ;
         
        public FINDFILEBYID() : base()
        {
        }
    }
}
