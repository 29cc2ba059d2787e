/*
 * Declares a query type on SqlQueryBase that pairs a constant query text with one input
 * SqlParameter field. The class holds no logic of its own: attributes give its model identifier
 * and query kind, the getter hands back one literal, and callers fill in the parameter's Value.
 * Any execution is left to the base class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	/// <summary>
	/// Both attributes are metadata read through reflection, so editing them changes how the type
	/// is identified and classed rather than what the query text does.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETGALLERYAPPUNTAMENTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query,"Seleziona gli FPTR dei file di tipo Gallery di un Appuntamento")]	
	public class GETGALLERYAPPUNTAMENTO : SqlQueryBase
	{		
		#region [ SQL ]

		/// <summary>
		/// The text is returned unchanged on every read; the base class decides how it is used.
		/// </summary>
		public override string QueryText
		{
			get 
			{ 
				// The literal is kept as an opaque string, and no C# code here builds or checks
				// it, so any change means replacing the whole value.
				return "U0VMRUNUIA0KICBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdELA0KICBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlELA0KICBTWVNfRE1TX0ZQVFIuTk9URV9fX19fVFhHLA0KICBTWVNfRE1TX0ZQVFIuUlVPTE9fX19fVFhDLA0KICBTWVNfRE1TX0ZQVFIuSU5ERVhfX19fSU5HLA0KICBTWVNfRE1TX0ZJTEUuTk9NRV9fX19fVFhHLA0KICBTWVNfRE1TX0ZJTEUuREFUQV9fX19fRFRDLA0KICBTWVNfRE1TX0ZJTEUuRElNRU5TX19fSU5HDQpGUk9NDQogIE1ETF9BR0VfQVBQVQ0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZQVFIgT04gTURMX0FHRV9BUFBVLklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBUUi5JREVOVElUWV9VSUQgQU5EIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUdBUCcNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIE9OIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQgPSBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX0FQUFUuSURfX19fX19fUkdEID0gQElEDQpPUkRFUiBCWQ0KICBJTkRFWF9fX19JTkcsDQogIENPQUxFU0NFKE5PVEVfX19fX1RYRywgTk9NRV9fX19fVFhHKQ==";
			}
		}
		
		#endregion

		#region [ Properties/Fields ]
		
		/// <summary>
		/// Starts as DBNull.Value with Direction Input, so if a caller never assigns Value the
		/// parameter still exists and carries SQL NULL.
		/// </summary>
		[PartNumber("RN7396ID")]
		[ParameterBinding("Id Appuntamento")]
		public SqlParameter INPUT_ID = new SqlParameter("@ID", DBNull.Value) { Direction = ParameterDirection.Input };
		
		#endregion
	}
}
