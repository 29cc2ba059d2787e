/*
 * Pairs a fixed SQL command text with one input parameter, @ID_ACCOUNT_CMS, for execution through
 * the SqlQueryBase type it derives from. The parameter is created per instance with DBNull.Value,
 * so a caller that does not assign Value before running the command sends SQL NULL for it.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOCONTABILITAACCOUNTCMS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del ruolo Contabilità di un account")]
	public class GETRUOLOCONTABILITAACCOUNTCMS : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// No state or branches: every read returns this same literal.
				return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NNU19SVU9MDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfUlVBQyBPTiBNRExfQ01TX1JVQUMuSURSVU9MT19fVUlEID0gTURMX0NNU19SVU9MLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX0FDQ04gT04gTURMX0NNU19BQ0NOLklEX19fX19fX1JHRCA9IE1ETF9DTVNfUlVBQy5JREFDQ09VTl9VSUQNCldIRVJFDQogIE1ETF9DTVNfUlVPTC5DT0RJQ0VfX19UWEcgPSAnQ09OVEFCSUxJVEEnDQogIEFORA0KICBNRExfQ01TX0FDQ04uSURfX19fX19fUkdEID0gQElEX0FDQ09VTlRfQ01T";
			}
		}
		//#endregion

		//#region INPUT_ID_ACCOUNT_CMS
		[PartNumber("YN0396KD")]
		[ParameterBinding("Id Account")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_ACCOUNT_CMS = new System.Data.SqlClient.SqlParameter("@ID_ACCOUNT_CMS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETRUOLOCONTABILITAACCOUNTCMS
} // ns
