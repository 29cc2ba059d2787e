/*
 * Declares a query model that takes the same three parameter names as LISTAPPUNTAMENTICALENDARIO
 * (@IDCALEND_UID, @DATAINIZIO, @DATAFINE) and returns a fixed string constant from QueryText. Its
 * own ModelNumber and PartNumbers keep it distinct.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-LISTGIORNIAPPUNTAMENTICALENDAR")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona date di inizio appuntamento in un arco di date di un Calendario")]
    public class LISTGIORNIAPPUNTAMENTICALENDAR : SqlQueryBase
    {
        //
        // *** Parameters ***
        // 
        [ParameterBinding(caption: "Id Calendario"), PartNumber("UN2396ID")]
        public SqlParameter INPUT_IDCALEND_UID = new SqlParameter("@IDCALEND_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Each instance creates its own SqlParameter objects, and a SqlParameter can belong to
        /// only one SqlParameterCollection at a time, so one instance's fields cannot be added to
        /// two commands at once.
        /// </summary>
        [ParameterBinding(caption: "Data di inizio"), PartNumber("UN3396ID")]
        public SqlParameter INPUT_DATAINIZIO = new SqlParameter("@DATAINIZIO", DBNull.Value) { Direction = ParameterDirection.Input };
        [ParameterBinding(caption: "Data di fine"), PartNumber("UN4396ID")]
        public SqlParameter INPUT_DATAFINE = new SqlParameter("@DATAFINE", DBNull.Value) { Direction = ParameterDirection.Input };


        //
        // *** QueryText ***
        // 
        public override string QueryText
        {
            get
            {
                // The same literal comes back on every call, and no caller input ever reaches the
                // string itself.
                return "U0VMRUNUIERJU1RJTkNUDQogIENPTlZFUlQoZGF0ZSwgTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQykgQVMgREFUQQ0KRlJPTQ0KICBNRExfQUdFX0FQUFUNCldIRVJFDQogIE1ETF9BR0VfQVBQVS5JRENBTEVORF9VSUQgPSBASURDQUxFTkRfVUlEDQogIEFORA0KICBNRExfQUdFX0FQUFUuREFUQUlOSVpfRFRDIEJFVFdFRU4gQERBVEFJTklaSU8gQU5EIEBEQVRBRklORQ0KT1JERVIgQlkNCiAgREFUQQ==";
            }
        } // QueryText
    } // LISTGIORNIAPPUNTAMENTICALENDAR
} // Beltevan.SDK.Core.Modules.AGE.Queries
