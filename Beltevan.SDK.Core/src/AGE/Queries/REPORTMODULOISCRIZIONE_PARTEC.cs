/*
 * Defines a query object whose SQL text is a fixed literal and whose single input value travels
 * separately as a SqlParameter. The class inherits from SqlQueryBase and supplies only QueryText
 * and the parameter field. The parameter starts as DBNull.Value, so the query receives NULL for it
 * unless its Value is assigned first.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Beltevan.SDK.Core.Platform.Data;

	/// <summary>
	///	Restituisce i dati dei relativi Partecipanti di un Iscrizione
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTMODULOISCRIZIONE_PARTEC")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Restituisce i dati dei relativi Partecipanti di un Iscrizione")]
	public class REPORTMODULOISCRIZIONE_PARTEC : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        #region Database Return Public Structure

        #endregion

        #region Implementation of QueryBase

        public override string QueryText
        {
		    get
		    {
                // The literal is returned unchanged on every read and nothing is concatenated into
                // it, so the parameter value never becomes part of the text.
                return @"U0VMRUNUICANCiAgTURMX0FHRV9QUlRDLklEX19fX19fX1JHRCBBUyBQQVJURUNJUEFOVEVfSUQsDQogIE1ETF9BR0VfUFJUQy5DT0dOT01FX19DT0cgQVMgUEFSVEVDSVBBTlRFX0NPR05PTUUsDQogIE1ETF9BR0VfUFJUQy5OT01FX19fX19OT00gQVMgUEFSVEVDSVBBTlRFX05PTUUsDQogIE1ETF9BR0VfUFJUQy5FTUFJTF9fX19FTUwgQVMgUEFSVEVDSVBBTlRFX0VNQUlMLA0KICBNRExfQUdFX1BSVEMuVEVMRUZPTk9fVEVMIEFTIFBBUlRFQ0lQQU5URV9URUxFRk9OTywNCiAgTURMX0FHRV9QUlRDLkZBWF9fX19fX0ZBWCBBUyBQQVJURUNJUEFOVEVfRkFYLA0KICBNRExfQUdFX1BSVEMuUlVPTE9fX19fVFhHIEFTIFBBUlRFQ0lQQU5URV9SVU9MTywNCiAgTURMX0FHRV9QUlRDLkZVTlpJT05FX1RYRyBBUyBQQVJURUNJUEFOVEVfRlVOWklPTkUsDQogIE1ETF9BR0VfUFJUQy5BUkVBX19fX19UWEcgQVMgUEFSVEVDSVBBTlRFX0FSRUENCkZST00NCiAgTURMX0FHRV9QUlRDDQpXSEVSRQ0KICBNRExfQUdFX1BSVEMuREFUQUFOTlVfRFRDIElTIE5VTEwNCiAgQU5EDQogIE5PVCBNRExfQUdFX1BSVEMuREFUQVZSRkNfRFRDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9BR0VfUFJUQy5JREFQSVNfX19VSUQgPSBASURfSVNDUklaSU9ORQ==";
            }
        }
        #endregion

        #region Input and Output Parameters
        /// <summary>
        /// Each instance owns its own SqlParameter, and ADO.NET lets a parameter belong to only one
        /// command's parameter collection at a time.
        /// </summary>
        [PartNumber("VN8396ID")]
        [ParameterBinding("Id Iscrizione")]
        public  SqlParameter INPUT_ID_ISCRIZIONE = new SqlParameter("@ID_ISCRIZIONE", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion
    }
}
