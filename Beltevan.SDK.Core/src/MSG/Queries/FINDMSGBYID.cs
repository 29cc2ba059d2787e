/*
 * Declares a parameterised query on the platform's SqlQueryBase. It has one input SqlParameter,
 * @IDMESS, and a fixed QueryText string that callers of the base class read when they run the
 * query.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.MSG.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-MSG-QRY-FINDMSGBYID")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Restitusce un messaggio dato l\'id WhatsApp")]
	public class FINDMSGBYID : SqlQueryBase {
		[PartNumber("IN7396QD")]
		[ParameterBinding("Id WhastsApp del messaggio")]
		public SqlParameter INPUT_IDMESS = new SqlParameter("@IDMESS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		public override string QueryText {
			get {
				return @"U0VMRUNUDQoqIA0KRlJPTQ0KRVJQX01TR19XQU1FDQpXSEVSRQ0KRVJQX01TR19XQU1FLklETUVTU19fX1RYQyA9IEBJRE1FU1M=";
			}
		}
	}
}
