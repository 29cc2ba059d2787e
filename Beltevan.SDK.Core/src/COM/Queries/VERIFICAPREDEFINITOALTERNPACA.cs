/*
 * Declares a query type on SqlQueryBase that holds three public input SqlParameter fields, each
 * created with DBNull.Value, and a QueryText override that returns one fixed string literal. The
 * values placed on those fields are the only per-call inputs, since the text does not change with
 * them.
 */
namespace Beltevan.SDK.Core.Modules.COM.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;

	/// <summary>
	/// Takes three inputs, each bound by name. Their order in the class has no effect.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-VERIFICAPREDEFINITOALTERNPACA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se a parità di Codice di Alernatività è usabile la flag 'Predefinito'")]
    public class VERIFICAPREDEFINITOALTERNPACA : SqlQueryBase
    {
        #region PARAMETERS

        /// <summary>
        /// Any parameter whose Value is not set goes out as SQL NULL.
        /// </summary>
        [PartNumber("KN9396MD")]
        [ParameterBinding("Id Pacchetto")]
        public SqlParameter INPUT_ID_PACCHETTO = new SqlParameter("@ID_PACCHETTO", DBNull.Value) { Direction = ParameterDirection.Input };

        [PartNumber("LN0396MD")]
        [ParameterBinding("Codice alternativo")]
        public SqlParameter INPUT_CODICE_ALTERN = new SqlParameter("@CODICE_ALTERN", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Because Direction is Input, the value is only sent with the command and nothing is
        /// written back to this field afterwards.
        /// </summary>
        [PartNumber("LN1396MD")]
        [ParameterBinding("Id PACA")]
        public SqlParameter INPUT_ID_PACA = new SqlParameter("@ID_PACA", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion PARAMETERS

        public override string QueryText
        {
            #region SQL

            // The getter keeps no state, so reading it before or after setting the parameters
            // gives the same text.
            get
            {
                // The literal is constant and takes nothing from the parameter fields.
                return @"U0VMRUNUDQogIE1ETF9DT01fUEFDQS5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NPTV9QQUNBDQoNCldIRVJFDQogIE1ETF9DT01fUEFDQS5JRFBBQ0tfX19VSUQgPSBASURfUEFDQ0hFVFRPDQogIEFORA0KICBNRExfQ09NX1BBQ0EuQ09EQUxURVJfVFhDID0gQENPRElDRV9BTFRFUk4NCiAgQU5EDQogIE1ETF9DT01fUEFDQS5QUkVBTFRFUl9TTkcgPSAxDQogIEFORA0KICBNRExfQ09NX1BBQ0EuSURfX19fX19fUkdEIDw+IEBJRF9QQUNB";
            }

            #endregion SQL
        }
    }
}
