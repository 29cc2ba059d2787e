/*
 * Defines a single-parameter query class keyed by @ID_SEZIONE. A caller sets that value on the
 * public field and runs the instance, while QueryText supplies the constant command literal.
 * GETMENUULTPOS2 declares the same field and parameter name and adds @ID_MENU.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETMENUULTPOS1")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della posizione dell'ultimo Menù di una Sezione")]
    public class GETMENUULTPOS1 : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCg0KRlJPTQ0KICBNRExfQ01TX01FTlUNCldIRVJFDQogIE1ETF9DTVNfTUVOVS5JRFNFWklPTl9VSUQgPSBASURfU0VaSU9ORQ==";
            }
        }

        [ParameterBinding("Id Sezione")]
        [PartNumber("WN6396KD")]
        public SqlParameter INPUT_ID_SEZIONE = new SqlParameter("@ID_SEZIONE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
