/*
 * Declares a parameterised SQL query as a SqlQueryBase subclass. QueryText supplies a fixed query
 * string, and two public SqlParameter fields carry its inputs: a document id and a series instance
 * UID.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-FINDDOCVALUEBYSERIEINSTANCEUID")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Cerca il valore che contiene i dati della serie indicata")]
	public class FINDDOCVALUEBYSERIEINSTANCEUID : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// The same literal is returned on every read, with no state involved, so any
				// change to the query means replacing this whole string.
				return "U0VMRUNUDQpTWVNfRE1TX1ZBREMuKg0KRlJPTQ0KU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQpTWVNfRE1TX1ZBREMgT04gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRCA9IFNZU19ETVNfVkFEQy5JREdFU0RPQ19VSUQNCklOTkVSIEpPSU4NClNZU19ETVNfQ01QTyBPTiBTWVNfRE1TX1ZBREMuSURDQU1QT19fVUlEID0gU1lTX0RNU19DTVBPLklEX19fX19fX1JHRA0KV0hFUkUNClNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QgPSBASURHU0RDDQpBTkQNClNZU19ETVNfQ01QTy5DT0RJQ0VfX19UWEcgPSAnMDAyMCwwMDBFJy0tU2VyaWVzSW5zdGFuY2VVSUQNCkFORA0KU1lTX0RNU19WQURDLlZBTFRFU0xVX1RYWCBMSUtFIEBTZXJpZXNJbnN0YW5jZVVJRCArICd8JSc=";
			}
		}
		
		[PartNumber("VN0396MD")]
		[ParameterBinding("Id del documento")]
		public SqlParameter INPUT_IDGSDC = new SqlParameter("@IDGSDC", System.DBNull.Value) {	Direction = System.Data.ParameterDirection.Input };
		
		[PartNumber("VN1396MD")]
		[ParameterBinding("SeriesInstanceUID")]
		public SqlParameter INPUT_SeriesInstanceUID = new SqlParameter("@SeriesInstanceUID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

	}
}
