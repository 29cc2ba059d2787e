/*
 * Declares three ready-made queries for the GES module, each a SqlQueryBase subclass that returns
 * a fixed query text and exposes its inputs as public SqlParameter fields marked with
 * ParameterBinding. Every parameter starts as an input holding DBNull.Value. Callers create an
 * instance, set the Value of each input field, and pass the object to the data layer to run.
 * TPRS.GetMezzoContrastoDefault follows this pattern with a different query.
 */
using System;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
    #region QUERIES
	/// <summary>
	/// Restituisce l'esercizio in base ad una data
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETESERCIZIOBYDATA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'esercizio in base ad una data")]
	public class GETESERCIZIOBYDATA : SqlQueryBase
	{
        /* Query Text */
		public override string QueryText
		{
			// The query text is kept as an encoded constant, so the SQL can't be read or edited
			// here. Each read of the property returns the same string, and the single date input
			// below is the only value the caller supplies.
			get { return "U0VMRUNUIA0KTURMX0dFU19FU0VSLklEX19fX19fX1JHRA0KRlJPTQ0KTURMX0dFU19FU0VSDQpXSEVSRQ0KQERBVEFSSUYgQkVUV0VFTiBNRExfR0VTX0VTRVIuREFUQUlOSVpfRFRDIEFORCBNRExfR0VTX0VTRVIuREFUQUZJTkVfRFRD"; }
		}
        #region INPUTS
		/// <summary>
		/// Data di riferimento
		/// </summary>
		[PartNumber("PN3396QD")]
		[ParameterBinding("Data di riferimento")]
		public System.Data.SqlClient.SqlParameter INPUT_DATARIF = new System.Data.SqlClient.SqlParameter("@DATARIF", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    
    }

	/// <summary>
	/// Ricerca del Centro di Costo
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-FINDBUDGETCENTROCOSTO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Centro di Costo")]
	public class FINDBUDGETCENTROCOSTO : SqlQueryBase
	{
        /* Query Text */
		public override string QueryText
		{
			// This query takes two inputs. Any input whose Value the caller does not set is sent
			// as DBNull.Value rather than being left out, so setting only one of the two still
			// sends both parameters.
			get { return "U0VMRUNUDQogIE1ETF9HRVNfQlVDTy4qDQoNCkZST00NCiAgTURMX0dFU19CVUNPDQpXSEVSRQ0KICBNRExfR0VTX0JVQ08uSURFUEVSX19fVUlEID0gQElEX1BFUklPRE8NCiAgQU5EDQogIE1ETF9HRVNfQlVDTy5JRENOQ09fX19VSUQgPSBASURfQ0VOVFJPX0NPU1RP"; }
		}
        #region INPUTS
		/// <summary>
		/// Id Periodo
		/// </summary>
		[PartNumber("UN2396ND")]
		[ParameterBinding("Id Periodo")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PERIODO = new System.Data.SqlClient.SqlParameter("@ID_PERIODO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		/// <summary>
		/// Id Centro di costo
		/// </summary>
		[PartNumber("UN3396ND")]
		[ParameterBinding("Id Centro di costo")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CENTRO_COSTO = new System.Data.SqlClient.SqlParameter("@ID_CENTRO_COSTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    
    }

	/// <summary>
	/// Selezione del Centro di costo in base al codice
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-FINDCENTROCOSTOBYCODICE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Centro di costo in base al codice")]
	public class FINDCENTROCOSTOBYCODICE : SqlQueryBase
	{
        /* Query Text */
		public override string QueryText
		{
			// This query has only one input. If the caller never sets its Value, it is sent as
			// DBNull.Value.
			get { return "U0VMRUNUDQogIE1ETF9HRVNfQ05DTy4qDQoNCkZST00NCiAgTURMX0dFU19DTkNPDQpXSEVSRQ0KICBOT1QgTURMX0dFU19DTkNPLkNPRElDRV9fX1RYQyBJUyBOVUxMDQogIEFORA0KICBNRExfR0VTX0NOQ08uQ09ESUNFX19fVFhDID0gQENPRElDRV9DRU5UUk9DT1NUTw=="; }
		}
        #region INPUTS
		/// <summary>
		/// Codice centro di costo
		/// </summary>
		[PartNumber("UN5396ND")]
		[ParameterBinding("Codice centro di costo")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_CENTROCOSTO = new System.Data.SqlClient.SqlParameter("@CODICE_CENTROCOSTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    
    }
    #endregion

}
