/*
 * Parameterless query model whose QueryText returns a fixed encoded SQL string. The class declares
 * no input fields, so callers run it without binding any values.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETULTIMOPROGRESSGLOBALELOTTO"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Ultimo progressivo globale del lotto")]
	public class GETULTIMOPROGRESSGLOBALELOTTO : SqlQueryBase
	{
		/// <summary>
		/// This is the same string as in the comment above, and only this return value is used.
		/// </summary>
		public override string QueryText
		{
			get
			{
				//compressed text: 'U0VMRUNUDQogIENPQUxFU0NFKE1BWChQUk9HR0xPQl9JTkcpLCAwKSArIDEgQVMgUFJPR1JFU1NJVk9fR0xPQkFMRQ0KDQpGUk9NDQogIFNZU19ETVNfQ0xPVA=='
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQUk9HR0xPQl9JTkcpLCAwKSArIDEgQVMgUFJPR1JFU1NJVk9fR0xPQkFMRQ0KDQpGUk9NDQogIFNZU19ETVNfQ0xPVA==";
			}
		}
		
	}
}
