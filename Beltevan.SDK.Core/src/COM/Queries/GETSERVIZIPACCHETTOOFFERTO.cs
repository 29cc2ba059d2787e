/*
 * Defines a SQL query through SqlQueryBase whose only input is @ID_PACCHETTO, held in
 * INPUT_ID_PACCHETTO. It has the same shape as GETARTICOLIPACCHETTOOFFERTO, including a parameter
 * with the same name. Each class builds its own SqlParameter in a field initializer, so instances
 * of the two never share a parameter object, and setting the id on one leaves the other untouched.
 * The id's SqlDbType is not set and follows the CLR type of whatever value the caller assigns.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Selezione dei servizi offerti dal pacchetto
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei servizi offerti dal pacchetto")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETSERVIZIPACCHETTOOFFERTO")]
	public class GETSERVIZIPACCHETTOOFFERTO : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Id Pacchetto
		/// </summary>
		[ParameterBinding("Id Pacchetto")]
		[PartNumber("IN1396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PACCHETTO = new System.Data.SqlClient.SqlParameter("@ID_PACCHETTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// Returns a constant, and no part of it is built from the id.
			get { return "U0VMRUNUICANCiAgTURMX0NPTV9TRVJWLklEX19fX19fX1JHRCAgICBBUyBJRF9TRVJWSVpJTywNCiAgTURMX0NPTV9QQVNFLkNPREFMVEVSX1RYQyAgICBBUyBDT0RJQ0VfQUxURVJOQVRJVkEsDQogIE1ETF9DT01fUEFTRS5DT0RPUFpOTF9UWEMgICAgQVMgQ09ESUNFX09QWklPTkFMSVRBLA0KICBNRExfQ09NX1BBU0UuQ09ET1BaX19fVFhDICAgIEFTIENPRElDRV9PUFpJT05FLA0KICBNRExfQ09NX1BBU0UuUVVBTlRJVEFfTk1DICAgIEFTIFFVQU5USVRBDQoNCkZST00NCiAgTURMX0NPTV9QQVNFDQpJTk5FUiBKT0lODQogIE1ETF9DT01fU0VSViBPTiBNRExfQ09NX1NFUlYuSURfX19fX19fUkdEID0gTURMX0NPTV9QQVNFLklEU0VSVl9fX1VJRA0KTEVGVCBPVVRFUiBKT0lODQogIE1ETF9DT01fVU5NSSBPTiBNRExfQ09NX1VOTUkuSURfX19fX19fUkdEID0gTURMX0NPTV9TRVJWLklEVU5NSV9fX1VJRA0KV0hFUkUNCiAgTURMX0NPTV9QQVNFLklEUEFDS19fX1VJRCA9IEBJRF9QQUNDSEVUVE8NCiAgQU5EDQogIE1ETF9DT01fUEFTRS5DT0RPUFpfX19UWEMgSVMgTlVMTA0KICBBTkQNCiAgKE1ETF9DT01fUEFTRS5DT0RBTFRFUl9UWEMgSVMgTlVMTCBPUiAoTk9UIE1ETF9DT01fUEFTRS5DT0RBTFRFUl9UWEMgSVMgTlVMTCBBTkQgTURMX0NPTV9QQVNFLlBSRUFMVEVSX1NORyA9IDEpKQ=="; }
		}

		#endregion
	}
}
