/*
 * Defines a SQL query through SqlQueryBase that declares no input parameters, so its result
 * depends only on the fixed text below and on the database contents at the moment it runs.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca del codice automatico da assegnare al produttore
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del codice automatico da assegnare al produttore")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETLASTCODICEPRODUTTOREINTERNO")]
	public class GETLASTCODICEPRODUTTOREINTERNO : SqlQueryBase
	{
		#region Properties

		public override string QueryText
		{
			get { return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChDT0RBVVRfX19JTkcpLCAwKSArIDEgQVMgVUxUSU1PX0NPRElDRQ0KDQpGUk9NDQogIE1ETF9DT01fUFJEUg=="; }
		}

		#endregion
	}
}
