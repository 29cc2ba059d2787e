/*
 * Declares a query type that derives from SqlQueryBase, supplies a fixed query text through its
 * QueryText override, and exposes four public input SqlParameter fields, each tagged with a part
 * number and a binding label. Every parameter starts as DBNull.Value, so any one a caller leaves
 * unset carries SQL NULL. The class itself holds no execution logic.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
	/// <summary>
	/// The model number and the QueryBinding entry are attribute metadata: the entry sets the type
	/// to QueryTypes.Query and gives a description text. The class body never reads either of them.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETSOTTOSCRIZIONIVALIDE")]
	[QueryBinding(QueryBinding.QueryTypes.Query,"Verifica se un contatto ha una Sottoscrizione per questa informativa (oppure una con priorità superiore o uguale a parità di categoria)")]	
	public class GETSOTTOSCRIZIONIVALIDE : SqlQueryBase
	{		
		#region [ SQL ]

		/// <summary>
		/// Returns the same string literal on every call. The text is not built from the parameter
		/// values, which are held separately in the fields below.
		/// </summary>
		public override string QueryText
		{
			get 
			{ 
				return "U0VMRUNUDQogIE1ETF9QUklfU09UVC5JRF9fX19fX19SR0QsDQogIE1ETF9QUklfU09UVC5JRElORk9fX19VSUQNCkZST00NCiAgTURMX1BSSV9TT1RUDQpMRUZUIE9VVEVSIEpPSU4gKA0KICBTRUxFQ1QgDQogICAgTURMX1BSSV9TT1RULklEX19fX19fX1JHRCwNCiAgICBNRExfUFJJX1NPVFQuSURJTkZPX19fVUlEDQogIEZST00NCglNRExfUFJJX1NPVFQNCiAgSU5ORVIgSk9JTg0KCU1ETF9QUklfSU5GTyBPTiBNRExfUFJJX1NPVFQuSURJTkZPX19fVUlEID0gTURMX1BSSV9JTkZPLklEX19fX19fX1JHRA0KICBXSEVSRQ0KICAgIE1ETF9QUklfSU5GTy5JRF9fX19fX19SR0QgPSBASURfSU5GT1JNQVRJVkENCiAgICBBTkQNCiAgICBNRExfUFJJX1NPVFQuSURDT05UQVRfVUlEID0gQElEX0NPTlRBVFRPDQogIEdST1VQIEJZDQogICAgTURMX1BSSV9TT1RULklEX19fX19fX1JHRCwNCglNRExfUFJJX1NPVFQuSURJTkZPX19fVUlEDQogICkgQVMgU1VCMSBPTiBNRExfUFJJX1NPVFQuSURJTkZPX19fVUlEID0gU1VCMS5JRElORk9fX19VSUQNCkxFRlQgT1VURVIgSk9JTiAoDQogIFNFTEVDVCANCiAgICBNRExfUFJJX1NPVFQuSURfX19fX19fUkdELA0KCU1ETF9QUklfU09UVC5JRElORk9fX19VSUQNCiAgRlJPTQ0KCU1ETF9QUklfU09UVA0KICBJTk5FUiBKT0lODQoJTURMX1BSSV9JTkZPIE9OIE1ETF9QUklfU09UVC5JRElORk9fX19VSUQgPSBNRExfUFJJX0lORk8uSURfX19fX19fUkdEDQogIFdIRVJFDQogICAgTURMX1BSSV9JTkZPLklESUNBVF9fX1VJRCA9IEBJRF9DQVRFR09SSUFfSU5GT1JNDQogICAgQU5EDQogICAgTURMX1BSSV9JTkZPLlBSSU9SSVRBX0lORyA+PSBAUFJJT1JJVEFfSU5GT1JNQVRJVkENCiAgICBBTkQNCiAgICBNRExfUFJJX1NPVFQuSURDT05UQVRfVUlEID0gQElEX0NPTlRBVFRPDQogIEdST1VQIEJZDQogICAgTURMX1BSSV9TT1RULklEX19fX19fX1JHRCwNCiAgICBNRExfUFJJX1NPVFQuSURJTkZPX19fVUlEICAgIA0KICApIEFTIFNVQjIgT04gTURMX1BSSV9TT1RULklESU5GT19fX1VJRCA9IFNVQjIuSURJTkZPX19fVUlEDQogIFdIRVJFIA0KICAoTk9UIFNVQjEuSURfX19fX19fUkdEIElTIE5VTEwgT1IgTk9UIFNVQjIuSURfX19fX19fUkdEIElTIE5VTEwpDQogIEFORA0KICBNRExfUFJJX1NPVFQuSURDT05UQVRfVUlEID0gQElEX0NPTlRBVFRP";
			}
		}
		
		#endregion

		#region [ Properties/Fields ]
		
		/// <summary>
		/// Each field is created per instance with Input direction, so two query objects never
		/// share a parameter object. ADO.NET lets a SqlParameter belong to only one parameter
		/// collection at a time.
		/// </summary>
		[PartNumber("SN5396ID")]
		[ParameterBinding("Id Informativa")]
		public SqlParameter INPUT_ID_INFORMATIVA = new SqlParameter("@ID_INFORMATIVA", DBNull.Value) { Direction = ParameterDirection.Input };

		[PartNumber("SN6396ID")]
		[ParameterBinding("Id Categoria Informativa")]
		public SqlParameter INPUT_ID_CATEGORIA_INFORM = new SqlParameter("@ID_CATEGORIA_INFORM", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Like the others, this parameter defaults to DBNull.Value. A caller must assign it before
		/// execution for it to carry anything other than NULL.
		/// </summary>
		[PartNumber("SN7396ID")]
		[ParameterBinding("Priorità Informativa")]
		public SqlParameter INPUT_PRIORITA_INFORMATIVA = new SqlParameter("@PRIORITA_INFORMATIVA", DBNull.Value) { Direction = ParameterDirection.Input };

		[PartNumber("SN8396ID")]
		[ParameterBinding("Id Conatatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };

		#endregion
	}
}
