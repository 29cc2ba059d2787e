/*
 * Query model with a fixed encoded SQL text and one input parameter, @ID_PROFILO, exposed as a
 * public field. The caller sets its Value, and SqlQueryBase takes the text from QueryText.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETULTIMOPROGRESSPROFILOLOTTO"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Ultimo progressivo profilo del lotto")]
	public class GETULTIMOPROGRESSPROFILOLOTTO : SqlQueryBase
	{
		/// <summary>
		/// The return value equals the string in the comment above. The comment plays no part at
		/// run time.
		/// </summary>
		public override string QueryText
		{
			get
			{
				//compressed text: 'U0VMRUNUDQogIENPQUxFU0NFKE1BWChQUk9HUFJPRl9JTkcpLCAwKSArIDEgQVMgUFJPR1JFU1NJVk9fUFJPRklMTw0KDQpGUk9NDQogIFNZU19ETVNfQ0xPVA0KV0hFUkUNCiAgU1lTX0RNU19DTE9ULklEQ1BST19fX1VJRCA9IEBJRF9QUk9GSUxP'
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQUk9HUFJPRl9JTkcpLCAwKSArIDEgQVMgUFJPR1JFU1NJVk9fUFJPRklMTw0KDQpGUk9NDQogIFNZU19ETVNfQ0xPVA0KV0hFUkUNCiAgU1lTX0RNU19DTE9ULklEQ1BST19fX1VJRCA9IEBJRF9QUk9GSUxP";
			}
		}
		
		/// <summary>
		/// Input-only parameter that defaults to DBNull.Value. Its name must stay in step with the
		/// query text, because SqlClient binds parameters by name.
		/// </summary>
		[ParameterBinding("Id Profilo"), // WEKA VERSION: 1.7.0.0
		PartNumber("LN5396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PROFILO = new System.Data.SqlClient.SqlParameter("@ID_PROFILO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
