/*
 * Holds a constant SQL literal plus four independent input parameters on a SqlQueryBase subclass.
 * Each parameter is a separate public field initialised to DBNull.Value, so a caller that sets
 * only some of them sends NULL for the rest. Nothing here checks that the two dates are in order
 * or that a calendar id was supplied. The text never changes with the inputs, which reach the
 * database only as parameters.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Beltevan.SDK.Core.Platform.Data;


	/// <summary>
	///	Seleziona dati specifici degli Appuntamenti di un Calendario tra due date di riferimento
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTPLANNER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona dati specifici degli Appuntamenti di un Calendario tra due date di riferimento")]
	public class REPORTPLANNER : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        #region Database Return Public Structure

        #endregion

        #region Implementation of QueryBase

        /// <summary>
        /// This property is the only override, and every instance returns the same text. Two
        /// REPORTPLANNER objects therefore differ only in the values held by their parameter
        /// fields.
        /// </summary>
        public override string QueryText
        {
		    get
		    {
                // Returned verbatim with no concatenation, so the dates and the flag never enter
                // the text and the same statement is sent whatever the inputs are. None of those
                // inputs has an explicit SqlDbType, so SqlClient infers the type from the Value
                // assigned later. A date set to DateTime.MinValue fails when sent, because it is
                // below the range that SQL Server's datetime type accepts.
                return @"U0VMRUNUDQogIE1ETF9BR0VfQVBQVS5JRF9fX19fX19SR0QgQVMgSWQsDQogIE1ETF9BR0VfQVBQVS5EQVRBSU5JWl9EVEMgQVMgU3RhcnREYXRlVGltZSwNCiAgTURMX0FHRV9BUFBVLkRBVEFGSU5FX0RUQyBBUyBFbmREYXRlVGltZSwNCiAgTURMX0FHRV9BUFBVLkNJVFRBX19fX0NJVCBBUyBMb2NhdGlvbiwNCiAgTURMX0FHRV9BUFBVLlRJVE9MT19fX1RYRyBBUyBTdWJqZWN0LA0KICBNRExfQUdFX1RBR0cuQ0xDUkJMVUVfSU5HLA0KICBNRExfQUdFX1RBR0cuQ0xDUlJPU1NfSU5HLA0KICBNRExfQUdFX1RBR0cuQ0xDUlZFUkRfSU5HLA0KICBNRExfQUdFX1RBR0cuQ0xTRkJMVUVfSU5HLA0KICBNRExfQUdFX1RBR0cuQ0xTRlJPU1NfSU5HLA0KICBNRExfQUdFX1RBR0cuQ0xTRlZFUkRfSU5HLA0KICAnI2ZmZmZmZicgQVMgQmFja2dyb3VuZENvbG9yLA0KICAnIzAwMDAwMCcgQVMgRm9yZUNvbG9yLA0KICAwICAgICAgICAgQVMgRmlyc3RRdWFydGVyLA0KICAwICAgICAgICAgQVMgTGFzdFF1YXJ0ZXINCkZST00NCiAgTURMX0FHRV9BUFBVDQpMRUZUIE9VVEVSIEpPSU4NCiAgTURMX0FHRV9UQUdHIE9OIE1ETF9BR0VfQVBQVS5JRFRBR19fX19VSUQgPSBNRExfQUdFX1RBR0cuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX0FQUFUuQU5OVUxMQVRfU05HID0gMA0KICBBTkQNCiAgTURMX0FHRV9BUFBVLkNPTkZFUk1BX1NORyA9IENBU0UgV0hFTiBAT05MWUNPTkZJUk1FRCA9IDEgVEhFTiAxIEVMU0UgTURMX0FHRV9BUFBVLkNPTkZFUk1BX1NORyBFTkQNCiAgQU5EDQogIE1ETF9BR0VfQVBQVS5JRENBTEVORF9VSUQgPSBASURDQUxFTkRfVUlEDQogIEFORA0KICBEQVRBSU5JWl9EVEMgQkVUV0VFTiBAU1RBUlREQVRFIEFORCBARU5EREFURQ0KT1JERVIgQlkNCiAgTURMX0FHRV9BUFBVLkRBVEFJTklaX0RUQw==";
            }
        }
        #endregion

        #region Input and Output Parameters
        /// <summary>
        ///	Id Calendario
        /// </summary>
        [PartNumber("WN4396ID")]
        [ParameterBinding("Id Calendario")]
        public  SqlParameter INPUT_IDCALEND_UID = new SqlParameter("@IDCALEND_UID", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        ///	Data di inizio
        /// </summary>
        [PartNumber("WN5396ID")]
        [ParameterBinding("Data di inizio")]
        public  SqlParameter INPUT_STARTDATE = new SqlParameter("@STARTDATE", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        ///	Data di fine
        /// </summary>
        [PartNumber("WN6396ID")]
        [ParameterBinding("Data di fine")]
        public  SqlParameter INPUT_ENDDATE = new SqlParameter("@ENDDATE", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        ///	parametro booleano per la conferma dell'Appuntamento
        /// </summary>
        [PartNumber("WN7396ID")]
        [ParameterBinding("parametro booleano per la conferma dell'Appuntamento")]
        public  SqlParameter INPUT_ONLYCONFIRMED = new SqlParameter("@ONLYCONFIRMED", DBNull.Value) { Direction = ParameterDirection.Input };


        #endregion
    }
}
