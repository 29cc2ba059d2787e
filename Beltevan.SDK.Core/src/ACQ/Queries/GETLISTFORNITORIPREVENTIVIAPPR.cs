/*
 * Holds a query that takes one input, @ID_RDA. The QueryText override supplies a constant literal,
 * and one public SqlParameter field carries the value. That field starts as DBNull.Value, so it
 * must be assigned first, or SQL NULL is bound.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLISTFORNITORIPREVENTIVIAPPR")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "La procedura “crea ordini automaticamente” di RDAC crea un ordine per ogni fornitore accorpando solo preventivi stesso contratto")]
	public class GETLISTFORNITORIPREVENTIVIAPPR : SqlQueryBase
	{
		
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BQ1FfUFJFVi5JREZPUk5fX19VSUQgQVMgSURfRk9STklUT1JFLA0KICBNRExfQUNRX1BSRVYuSURDTlRSX19fVUlEIEFTIElEX0NPTlRSQVRUTw0KDQpGUk9NDQogIE1ETF9BQ1FfUFJFVg0KSU5ORVIgSk9JTiANCiAgU1lTX1NFQ19SRUNPIE9OIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBNRExfQUNRX1BSRVYuSURfX19fX19fUkdEDQpJTk5FUiBKT0lOIA0KICBTWVNfV0tGX1NUVE8gT04gU1lTX1dLRl9TVFRPLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRFNUVE9VTF9VSUQNCldIRVJFDQogIE1ETF9BQ1FfUFJFVi5JRFJEQUNfX19VSUQgPSBASURfUkRBDQogIEFORA0KICBOT1QgU1lTX1dLRl9TVFRPLklEX19fX19fX1JHRCBJUyBOVUxMDQogIEFORA0KICBTWVNfV0tGX1NUVE8uQ09ESUNFX19fVFhDID0gJ0FQUFJWJw==";
				}
			}

			/// <summary>
			/// Direction is Input, so the server gives nothing back through this object. No
			/// SqlDbType is set, so the type follows whatever is later stored in Value.
			/// </summary>
			[PartNumber("IN0396ID")]
			[ParameterBinding("Id della RDA")]
			public SqlParameter INPUT_ID_RDA = new SqlParameter(("@ID_RDA"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
