/*
 * Same shape as LISTALLEGATI_ALAP but with its own ModelNumber, caption and PartNumber: one
 * appointment-id input parameter and a QueryText override that returns a different fixed string
 * constant.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-LISTALLEGATI_APAP")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli FPTR di tipo Privati dell'Appuntamento")]
    public class LISTALLEGATI_APAP : SqlQueryBase
    {
        //
        // *** Parameters ***
        // 
        [ParameterBinding(caption: "Id Appuntamento"), PartNumber("TN4396ID")]
        public SqlParameter INPUT_ID_APPUNTAMENTO = new SqlParameter("@ID_APPUNTAMENTO", DBNull.Value) { Direction = ParameterDirection.Input };


        //
        // *** QueryText ***
        // 
        public override string QueryText
        {
            get
            {
                // Until a caller sets Value on INPUT_ID_APPUNTAMENTO, SqlClient sends its
                // DBNull.Value as a database NULL; the returned literal stays the same either way.
                return "U0VMRUNUICANCiAgU1lTX0RNU19GUFRSLioNCiAgDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBUEFQJw0KICBBTkQNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9BUFBVTlRBTUVOVE8=";
            }
        } // QueryText
    } // LISTALLEGATI_APAP
} // Beltevan.SDK.Core.Modules.AGE.Queries
