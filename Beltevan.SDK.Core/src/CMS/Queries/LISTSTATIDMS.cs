/*
 * Declares a parameterless SqlQueryBase query. Only the fixed QueryText string is supplied, so
 * nothing on the instance varies between executions.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTSTATIDMS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Stati DMS")]
	public class LISTSTATIDMS : SqlQueryBase
	{

		#region INPUT Parameters



		#endregion

		#region OUTPUT Parameters



		#endregion


		#region Metodi sovrascritti

		/// <summary>
		/// Both parameter regions are empty, so this literal is the whole command. It is the same
		/// on every call.
		/// </summary>
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQogIFNZU19ETVNfU1RUTy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX1NUVE8NCldIRVJFDQogIFNZU19ETVNfU1RUTy5TSVNURU1BX19TTkcgPSAwDQpPUkRFUiBCWQ0KICBTWVNfRE1TX1NUVE8uTk9NRV9fX19fVFhH";
			}
		}

		#endregion
	}
}
