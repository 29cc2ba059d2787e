/*
 * Declares a query model over one calendar and a date range: three input parameters (a calendar
 * id, a start date and an end date), each starting as DBNull.Value, and a QueryText override that
 * returns a fixed string constant. Callers set the three parameter values on the instance; the
 * string itself never changes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-LISTAPPUNTAMENTICALENDARIO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli Appuntamenti di un determinato Calendario tra due date")]
    public class LISTAPPUNTAMENTICALENDARIO : SqlQueryBase
    {
        //
        // *** Parameters ***
        // 
        [ParameterBinding(caption: "Id Calendario"), PartNumber("TN8396ID")]
        public SqlParameter INPUT_IDCALEND_UID = new SqlParameter("@IDCALEND_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// The start date parameter has no explicit SqlDbType, so SqlClient infers the type from
        /// whatever is assigned to Value: a DateTime becomes SqlDbType.DateTime, while a string
        /// would be sent as NVarChar.
        /// </summary>
        [ParameterBinding(caption: "Data inizio Appuntamento"), PartNumber("TN9396ID")]
        public SqlParameter INPUT_DATAINIZIO = new SqlParameter("@DATAINIZIO", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// If a caller never assigns Value, the end date stays DBNull.Value, which SqlClient sends
        /// as a database NULL rather than as any default date.
        /// </summary>
        [ParameterBinding(caption: "Data fine Appuntamento"), PartNumber("UN0396ID")]
        public SqlParameter INPUT_DATAFINE = new SqlParameter("@DATAFINE", DBNull.Value) { Direction = ParameterDirection.Input };


        //
        // *** QueryText ***
        // 
        public override string QueryText
        {
            get
            {
                // The literal is returned unchanged on every read; the calendar id and both dates
                // are carried by the three SqlParameter fields and are not concatenated in here.
                return "U0VMRUNUICANCiAgTURMX0FHRV9BUFBVLklEX19fX19fX1JHRCwNCiAgTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQywNCiAgTURMX0FHRV9BUFBVLkRBVEFGSU5FX0RUQywNCiAgTURMX0FHRV9BUFBVLlRJVE9MT19fX1RYRywNCiAgTURMX0FHRV9BUFBVLkNJVFRBX19fX0NJVCwNCiAgTURMX0FHRV9UQUdHLkNMU0ZST1NTX0lORywNCiAgTURMX0FHRV9UQUdHLkNMU0ZWRVJEX0lORywNCiAgTURMX0FHRV9UQUdHLkNMU0ZCTFVFX0lORywNCiAgTURMX0FHRV9UQUdHLkNMQ1JST1NTX0lORywNCiAgTURMX0FHRV9UQUdHLkNMQ1JWRVJEX0lORywNCiAgTURMX0FHRV9UQUdHLkNMQ1JCTFVFX0lORywNCiAgTURMX0FHRV9BUFBVLklEQ0FMRU5EX1VJRCwNCiAgTURMX0FHRV9BUFBVLkNPTkZFUk1BX1NORw0KRlJPTQ0KICBNRExfQUdFX0FQUFUNCkxFRlQgT1VURVIgSk9JTg0KICBNRExfQUdFX1RBR0cgT04gTURMX0FHRV9UQUdHLklEX19fX19fX1JHRCA9IE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQNCldIRVJFDQogIERBVEFJTklaX0RUQyBCRVRXRUVOIEBEQVRBSU5JWklPIEFORCBAREFUQUZJTkUNCiAgQU5EDQogIE1ETF9BR0VfQVBQVS5BTk5VTExBVF9TTkcgPSAwDQogIEFORA0KICBNRExfQUdFX0FQUFUuSURDQUxFTkRfVUlEID0gQElEQ0FMRU5EX1VJRA0KT1JERVIgQlkNCiAgREFUQUlOSVpfRFRD";
            }
        } // QueryText
    } // LISTAPPUNTAMENTICALENDARIO
} // Beltevan.SDK.Core.Modules.AGE.Queries
