/*
 * Defines a SqlQueryBase query with a single input, @FATTID, and a constant QueryText. The field
 * is named INPUT_FATTID, not INPUT_IDFATT as in the other invoice queries in this folder. Code
 * that passes the same invoice id to several of these classes therefore has to target this
 * differently named field here. The value reaches the database only through that parameter, never
 * through the text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce le sommatorie delle imputazioni per conto di una fattura
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETIMPUTAZFATTCONTI" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce le sommatorie delle imputazioni per conto di una fattura" )]
	public class GETIMPUTAZFATTCONTI : SqlQueryBase
	{

		/// <summary>
		/// Starts as DBNull.Value with Input direction. The type is inferred by SqlClient from
		/// whatever Value is set before execution.
		/// </summary>
		[ParameterBinding( "Id fattura" )]
		[PartNumber( "QN8396QD" )]
		public SqlParameter INPUT_FATTID = new SqlParameter( "@FATTID", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// The returned literal is the same on every call. Renaming "@FATTID" on the field
				// requires the same name inside this text, because SqlClient binds by name.
				string query = "U0VMRUNUDQpTVU0oTURMX0NOVF9GQUlNLklNUE9OSUJJX0lNUCkgQVMgSU1QT1JUTywNCk1ETF9DTlRfUkdSVS5DT0RJQ0VfX19UWEMgKyAnLycgKyBNRExfQ05UX1JNVkMuQ09ESUNFX19fVFhDICsgJy8nICsgTURMX0NOVF9SVk9DLkNPRElDRV9fX1RYQyBBUyBDT05UTw0KRlJPTQ0KTURMX0NOVF9GQVRUDQpJTk5FUiBKT0lODQpNRExfQ05UX0ZBUkcgT04gTURMX0NOVF9GQVRULklEX19fX19fX1JHRCA9IE1ETF9DTlRfRkFSRy5GQVRUSVZJRF9VSUQNCklOTkVSIEpPSU4NCk1ETF9DTlRfRkFJTSBPTiBNRExfQ05UX0ZBUkcuSURfX19fX19fUkdEID0gTURMX0NOVF9GQUlNLklERkFSR19fX1VJRA0KSU5ORVIgSk9JTg0KTURMX0NOVF9SVk9DIE9OIE1ETF9DTlRfRkFJTS5JRFJWT0NfX19VSUQgPSBNRExfQ05UX1JWT0MuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQpNRExfQ05UX1JNVkMgT04gTURMX0NOVF9SVk9DLklEUk1WQ19fX1VJRCA9IE1ETF9DTlRfUk1WQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCk1ETF9DTlRfUkdSVSBPTiBNRExfQ05UX1JNVkMuSURSR1JVX19fVUlEID0gTURMX0NOVF9SR1JVLklEX19fX19fX1JHRA0KV0hFUkUNCk1ETF9DTlRfRkFUVC5JRF9fX19fX19SR0QgPSBARkFUVElEDQpHUk9VUCBCWQ0KTURMX0NOVF9SR1JVLkNPRElDRV9fX1RYQywNCk1ETF9DTlRfUk1WQy5DT0RJQ0VfX19UWEMsDQpNRExfQ05UX1JWT0MuQ09ESUNFX19fVFhDDQpPUkRFUiBCWQ0KTURMX0NOVF9SR1JVLkNPRElDRV9fX1RYQywNCk1ETF9DTlRfUk1WQy5DT0RJQ0VfX19UWEMsDQpNRExfQ05UX1JWT0MuQ09ESUNFX19fVFhD";
				return query;
			}
		}

		
	}

}
