/*
 * Declares a query model keyed by one appointment id: a single input SqlParameter named
 * @ID_APPUNTAMENTO, which starts as DBNull.Value, plus a QueryText override that returns a fixed
 * string constant.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-LISTALLEGATI_ALAP")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli FPTR di tipo Allegato dell'Appuntamento")]
    public class LISTALLEGATI_ALAP : SqlQueryBase
    {
        //
        // *** Parameters ***
        // 
        [ParameterBinding(caption: "Id Appuntamento"), PartNumber("TN6396ID")]
        public SqlParameter INPUT_ID_APPUNTAMENTO = new SqlParameter("@ID_APPUNTAMENTO", DBNull.Value) { Direction = ParameterDirection.Input };


        //
        // *** QueryText ***
        // 
        public override string QueryText
        {
            get
            {
                // The literal comes back unchanged on every read; the appointment id is never
                // spliced into the string here but travels separately in INPUT_ID_APPUNTAMENTO.
                return "U0VMRUNUICANCiAgU1lTX0RNU19GUFRSLioNCiAgDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBTEFQJw0KICBBTkQNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9BUFBVTlRBTUVOVE8=";
            }
        } // QueryText
    } // LISTALLEGATI_ALAP
} // Beltevan.SDK.Core.Modules.AGE.Queries
