/*
 * Defines an attribute-bound query with one input SqlParameter for the invoice id and a fixed
 * query text; the parameter starts as DBNull.Value until a caller sets its value.
 */
using System;
using System.Data;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Selezione delle rate di una fattura attiva
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_ATTIVA_RATE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione delle rate di una fattura attiva")]
    public class REPORT_FATTURA_ATTIVA_RATE : SqlQueryBase
    {
        /// <summary>
        /// Id fattura attiva
        /// </summary>
        [PartNumber("CN9396MD")]
        [ParameterBinding("Id fattura attiva")]
        public SqlParameter INPUT_TELNEREX_CNT_FATT_ID = new SqlParameter("@TELNEREX_CNT_FATT_ID", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Every read returns the same base64-encoded literal, so the text never changes with the
        /// parameter's value; the id is carried only by the SqlParameter field, not placed into the
        /// string.
        /// </summary>
        public override string QueryText
        {
            get
            {
                //	Codice in base64.
                return "U0VMRUNUDQogIE1ETF9DTlRfRkFSVC5JRF9fX19fX19SR0QgQVMgTURMX0NOVF9GQVJUX0lEX19fX19fX1JHRCwNCiAgTURMX0NOVF9GQVJULkRBVEFfX19fX0RUQyBBUyBNRExfQ05UX0ZBUlRfREFUQV9fX19fRFRDLA0KICBNRExfQ05UX0ZBUlQuSU1QT1JUT19fSU1QIEFTIE1ETF9DTlRfRkFSVF9JTVBPUlRPX19JTVANCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ05UX0ZBUlQNCldIRVJFDQogIE1ETF9DTlRfRkFSVC5GQVRUSVZJRF9VSUQgPSBATVNUX0NOVF9GQVRUX0lEDQpPUkRFUiBCWQ0KICBNRExfQ05UX0ZBUlQuREFUQV9fX19fRFRD";
            }
        }
    }
}
