/*
 * Holds a query that takes one input, @NUMPDA. The QueryText override returns a fixed literal, and
 * a single SqlParameter field carries the value. That field is initialised to DBNull.Value.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETORDINEBYPDA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Ordini in base al PDA")]
	public class GETORDINEBYPDA : SqlQueryBase
	{
		
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BQ1FfT1JETi4qDQpGUk9NDQogIE1ETF9BQ1FfT1JETg0KV0hFUkUNCiAgTURMX0FDUV9PUkROLk5VTUlOUERBX1RYQyA9IEBOVU1QREE=";
				}
			}

			/// <summary>
			/// If a string is assigned to Value, the inferred type is a character type. Left
			/// unassigned, the parameter binds SQL NULL.
			/// </summary>
			[PartNumber("JN4396ID")]
			[ParameterBinding("Numero PDA")]
			public SqlParameter INPUT_NUMPDA = new SqlParameter(("@NUMPDA"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
