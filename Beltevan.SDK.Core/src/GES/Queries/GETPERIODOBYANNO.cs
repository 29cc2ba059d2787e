/*
 * Registers a query whose text is a fixed encoded string and that takes one input value, the year,
 * through the @ANNO parameter.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETPERIODOBYANNO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Periodo in base all'Anno")]
	public class GETPERIODOBYANNO : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				// The text refers to @ANNO, so the parameter name declared below must stay in step
				// with this string.
				return "U0VMRUNUDQogIE1ETF9HRVNfRVBFUi4qDQoNCkZST00NCiAgTURMX0dFU19FUEVSDQpXSEVSRQ0KICBZRUFSKE1ETF9HRVNfRVBFUi5EQVRBSU5JWl9EVEMpID0gQEFOTk8NCiAgQU5EDQogIE1PTlRIKE1ETF9HRVNfRVBFUi5EQVRBSU5JWl9EVEMpID0gMQ0KICBBTkQNCiAgREFZKE1ETF9HRVNfRVBFUi5EQVRBSU5JWl9EVEMpID0gMQ0KICBBTkQNCiAgWUVBUihNRExfR0VTX0VQRVIuREFUQUZJTkVfRFRDKSA9IEBBTk5PDQogIEFORA0KICBNT05USChNRExfR0VTX0VQRVIuREFUQUZJTkVfRFRDKSA9IDEyDQogIEFORA0KICBEQVkoTURMX0dFU19FUEVSLkRBVEFGSU5FX0RUQykgPSAzMQ==";
			}
		}

		/// <summary>
		/// Starts as DBNull.Value, so the query gets a database null unless the caller assigns a
		/// year first. The input direction means no value is read back from the parameter.
		/// </summary>
		[ParameterBinding("Anno")]
		[PartNumber("DN1396OD")]
		public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", DBNull.Value)
		{
			Direction = System.Data.ParameterDirection.Input
		};
	}
}
