/*
 * Same shape as REPORTMODULOISCRIZIONE_PARTEC: a read-only QueryText holding a constant literal,
 * plus one public input parameter, on a SqlQueryBase subclass. The parameter is created with
 * DBNull.Value and no explicit SqlDbType, so its database type is inferred from whatever Value is
 * assigned later.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Beltevan.SDK.Core.Platform.Data;

	/// <summary>
	///	Restituisce i dati delle Parti delle Adesioni ai Programmi di un Iscrizione
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-REPORTMODULOISCRIZIONE_PARTI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, @"Restituisce i dati delle Parti delle Adesioni ai Programmi di un Iscrizione")]
	public class REPORTMODULOISCRIZIONE_PARTI : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        #region Database Return Public Structure

        #endregion

        #region Implementation of QueryBase

        /// <summary>
        /// Only a getter is defined, so the text is read-only and identical across all instances of
        /// this class.
        /// </summary>
        public override string QueryText
        {
		    get
		    {
                return @"U0VMRUNUICANCiAgTURMX0FHRV9QUlBBLklEX19fX19fX1JHRCBBUyBQQVJURV9JRCwNCiAgTURMX0FHRV9QUlBBLkRBVEFJTklaX0RUQyBBUyBQQVJURV9EQVRBSU5JWklPLA0KICBNRExfQUdFX1BSUEEuREFUQUZJTkVfRFRDIEFTIFBBUlRFX0RBVEFGSU5FLA0KICBNRExfQUdFX1BSUEEuVElUT0xPX19fVFhHIEFTIFBBUlRFX1RJVE9MTywNCiAgTURMX0FHRV9QUlBBLkxVT0dPX19fX1RYRyBBUyBQQVJURV9MVU9HTywNCiAgTURMX0FHRV9QUk9HLlRJVE9MT19fX1RYRyBBUyBQUk9HUkFNTUFfVElUT0xPDQoNCkZST00NCiAgTURMX0FHRV9QUlBBDQpJTk5FUiBKT0lODQogIE1ETF9BR0VfUFJPRyBPTiBNRExfQUdFX1BST0cuSURfX19fX19fUkdEID0gTURMX0FHRV9QUlBBLklEUFJPR1JfX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQUdFX0FEUEEgT04gTURMX0FHRV9BRFBBLklEUFJQQV9fX1VJRCA9IE1ETF9BR0VfUFJQQS5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9BR0VfQURQQS5EQVRBQU5OVV9EVEMgSVMgTlVMTA0KICBBTkQNCiAgTURMX0FHRV9BRFBBLklEQVBJU19fX1VJRCA9IEBJRF9JU0NSSVpJT05F";
            }
        }
        #endregion

        #region Input and Output Parameters
        [PartNumber("WN0396ID")]
        [ParameterBinding("Id Iscrizione")]
        public  SqlParameter INPUT_ID_ISCRIZIONE = new SqlParameter("@ID_ISCRIZIONE", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion
    }
}
