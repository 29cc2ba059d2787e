/*
 * Defines a SqlQueryBase query whose only input is @FPASID, in the field INPUT_FPASID, with a
 * fixed QueryText. Other queries in this folder take the same kind of id as @IDFPAS through
 * INPUT_IDFPAS. A caller moving between them must set the field each class actually declares.
 * Leaving it unset sends SQL NULL, since the parameter is created with DBNull.Value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce le sommatorie delle imputazioni per conto di una fattura passiva
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETIMPUTAZFPASCONTI" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce le sommatorie delle imputazioni per conto di una fattura passiva" )]
	public class GETIMPUTAZFPASCONTI : SqlQueryBase
	{

		/// <summary>
		/// Public instance field. The SqlParameter can belong to only one SqlClient parameter
		/// collection at a time, so a single query instance should not be executed on two commands
		/// at once.
		/// </summary>
		[ParameterBinding( "Id fattura passiva" )]
		[PartNumber( "SN2396QD" )]
		public SqlParameter INPUT_FPASID = new SqlParameter( "@FPASID", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// Constant text that is not built from the field. The parameter's value is bound
				// separately, so any characters in it never alter the query.
				string query = "U0VMRUNUDQpTVU0oTURMX0NOVF9GUElNLklNUFRPVEFMX0lNUCAtIE1ETF9DTlRfRlBJTS5ERVRSQUlWQV9JTVApIEFTIElNUE9SVE8sDQpTVU0oTURMX0NOVF9GUElNLkRFVFJBSVZBX0lNUCkgQVMgSVZBLA0KTURMX0NOVF9DR1JVLkNPRElDRV9fX1RYQyArICcvJyArIE1ETF9DTlRfQ01WQy5DT0RJQ0VfX19UWEMgKyAnLycgKyBNRExfQ05UX0NWT0MuQ09ESUNFX19fVFhDIEFTIENPTlRPDQpGUk9NDQpNRExfQ05UX0ZQQVMNCklOTkVSIEpPSU4NCk1ETF9DTlRfRlBSRyBPTiBNRExfQ05UX0ZQQVMuSURfX19fX19fUkdEID0gTURMX0NOVF9GUFJHLkZQQVNJRF9fX1VJRA0KSU5ORVIgSk9JTg0KTURMX0NOVF9GUElNIE9OIE1ETF9DTlRfRlBSRy5JRF9fX19fX19SR0QgPSBNRExfQ05UX0ZQSU0uRlBSR0lEX19fVUlEDQpJTk5FUiBKT0lODQpNRExfQ05UX0NWT0MgT04gTURMX0NOVF9GUElNLkNWT0NJRF9fX1VJRCA9IE1ETF9DTlRfQ1ZPQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCk1ETF9DTlRfQ01WQyBPTiBNRExfQ05UX0NWT0MuSURDTVZDX19fVUlEID0gTURMX0NOVF9DTVZDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KTURMX0NOVF9DR1JVIE9OIE1ETF9DTlRfQ01WQy5JRENHUlVfX19VSUQgPSBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEDQpXSEVSRQ0KTURMX0NOVF9GUEFTLklEX19fX19fX1JHRCA9IEBGUEFTSUQNCkdST1VQIEJZDQpNRExfQ05UX0NHUlUuQ09ESUNFX19fVFhDLA0KTURMX0NOVF9DTVZDLkNPRElDRV9fX1RYQywNCk1ETF9DTlRfQ1ZPQy5DT0RJQ0VfX19UWEMNCk9SREVSIEJZDQpNRExfQ05UX0NHUlUuQ09ESUNFX19fVFhDLA0KTURMX0NOVF9DTVZDLkNPRElDRV9fX1RYQywNCk1ETF9DTlRfQ1ZPQy5DT0RJQ0VfX19UWEM=";
				return query;
			}
		}

		
	}

}
