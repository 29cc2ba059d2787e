/*
 * Defines a query class whose only input is @ID_FILE, held in a public SqlParameter field. The
 * caller assigns it and runs the instance, with QueryText providing the constant command literal.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETNOMEFILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del nome di uno specifico file")]
    public class GETNOMEFILE : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUDQogIFNZU19ETVNfRklMRS5OT01FX19fX19UWEcgQVMgTm9tZUZpbGUNCg0KRlJPTQ0KICBTWVNfRE1TX0ZQVFINCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIE9OIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQgPSBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEID0gQElEX0ZJTEU=";
            }
        }

        [ParameterBinding("Id File")]
        [PartNumber("XN1396KD")]
        public SqlParameter INPUT_ID_FILE = new SqlParameter("@ID_FILE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
