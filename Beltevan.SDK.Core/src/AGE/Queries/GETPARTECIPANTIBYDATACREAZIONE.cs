/*
 * Declares a query class whose only moving part is the input field INPUT_ID_ISCRIZIONE. QueryText
 * supplies constant text, and the field starts out as an input parameter holding DBNull.Value. A
 * caller sets Value on an instance before handing it on. The attributes tag the type for lookup by
 * reflection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETPARTECIPANTIBYDATACREAZIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query,"Seleziona un elenco di Partecipanti iscritti dal Compilatore ordinandoli per data di inserimento")]	
	public class GETPARTECIPANTIBYDATACREAZIONE : SqlQueryBase
	{		
		#region [ SQL ]

		/// <summary>
		/// The text is fixed; the row order comes from the stored SQL, not from any C# code.
		/// </summary>
		public override string QueryText
		{
			get 
			{ 
				// Editing this literal is the only way to change the query, because no other
				// member of the class touches or builds it.
				return "U0VMRUNUICANCiAgTURMX0FHRV9QUlRDLklEX19fX19fX1JHRCAgICAgICAgICAgICAgICBBUyBJRF9QQVJURUNJUEFOVEUsDQogIFJPV19OVU1CRVIoKSBPVkVSKE9SREVSIEJZIFJFR0RBVEFfX0RUUikgQVMgSU5ESUNFLA0KICBTWVNfU0VDX1JFQ08uUkVHREFUQV9fRFRSICAgICAgICAgICAgICAgIEFTIERBVEFfQ1JFQVpJT05FDQogIA0KRlJPTQ0KICBNRExfQUdFX1BSVEMNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBNRExfQUdFX1BSVEMuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX1BSVEMuSURBUElTX19fVUlEID0gQElEX0lTQ1JJWklPTkUNCiAgQU5EDQogIE1ETF9BR0VfUFJUQy5EQVRBQU5OVV9EVEMgSVMgTlVMTA0KT1JERVIgQlkgIA0KICBTWVNfU0VDX1JFQ08uUkVHREFUQV9fRFRS";
			}
		}
		
		#endregion

		#region [ Properties/Fields ]
		
		[PartNumber("SN3396ID")]
		[ParameterBinding("Id Iscrizione")]
		public SqlParameter INPUT_ID_ISCRIZIONE = new SqlParameter("@ID_ISCRIZIONE", DBNull.Value) { Direction = ParameterDirection.Input };
		
		#endregion
	}
}
