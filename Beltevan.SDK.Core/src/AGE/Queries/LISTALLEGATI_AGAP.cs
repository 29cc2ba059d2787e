/*
 * Pairs a fixed query text with one input parameter in a SqlQueryBase subclass. A caller sets
 * INPUT_ID_APPUNTAMENTO.Value, and the rest is left to the base class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-LISTALLEGATI_AGAP")]
	[QueryBinding(QueryBinding.QueryTypes.Query,"Seleziona gli FPTR di tipo Gallery dell'Appuntamento")]	
	public class LISTALLEGATI_AGAP : SqlQueryBase
	{		
		#region [ SQL ]

		/// <summary>
		/// Returned as stored; the appointment identifier is supplied only through
		/// INPUT_ID_APPUNTAMENTO.
		/// </summary>
		public override string QueryText
		{
			get 
			{ 
				// The string is returned without any runtime change, so every instance shares
				// identical text.
				return "U0VMRUNUICANCiAgU1lTX0RNU19GUFRSLioNCiAgDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBR0FQJw0KICBBTkQNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9BUFBVTlRBTUVOVE8=";
			}
		}
		
		#endregion

		#region [ Properties/Fields ]
		
		/// <summary>
		/// The field is public so that code outside the class can assign Value, and it defaults to
		/// DBNull.Value as an input-only parameter.
		/// </summary>
		[PartNumber("TN0396ID")]
		[ParameterBinding("Id Appuntamento")]
		public SqlParameter INPUT_ID_APPUNTAMENTO = new SqlParameter("@ID_APPUNTAMENTO", DBNull.Value) { Direction = ParameterDirection.Input };
		
		#endregion
	}
}
