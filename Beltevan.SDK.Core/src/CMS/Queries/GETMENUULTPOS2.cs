/*
 * Extends the shape of GETMENUULTPOS1 with a second input. Both @ID_SEZIONE and @ID_MENU are
 * public SqlParameter fields that a caller fills before execution, and QueryText returns this
 * class's own constant literal. The two classes keep separate PartNumber codes for their
 * @ID_SEZIONE fields.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETMENUULTPOS2")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'ultima posizione di uno specifico menù")]
    public class GETMENUULTPOS2 : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCg0KRlJPTQ0KICBNRExfQ01TX01FTlUNCldIRVJFDQogIE1ETF9DTVNfTUVOVS5JRFNFWklPTl9VSUQgPSBASURfU0VaSU9ORQ0KICBBTkQNCiAgTURMX0NNU19NRU5VLklETUVOVV9fX1VJRCA9IEBJRF9NRU5V";
            }
        }

        [ParameterBinding("Id Sezione")]
        [PartNumber("WN8396KD")]
        public SqlParameter INPUT_ID_SEZIONE = new SqlParameter("@ID_SEZIONE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id Menu")]
        [PartNumber("WN9396KD")]
        public SqlParameter INPUT_ID_MENU = new SqlParameter("@ID_MENU", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
