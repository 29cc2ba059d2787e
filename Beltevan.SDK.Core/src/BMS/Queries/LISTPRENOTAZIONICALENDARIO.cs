/*
 * Query class for SqlQueryBase that returns a fixed literal as its SQL and exposes three input
 * parameters: a sede id, a start date and an end date. It uses the same QueryBinding description
 * and the same parameter names as LISTGIORNIPRENOTAZCALENDARIO, so a caller can fill both in the
 * same way. Only its QueryText literal and its ModelNumber differ.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona una lista di prenotazioni per una sede tra due date")]
    [ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-LISTPRENOTAZIONICALENDARIO")]
    public class LISTPRENOTAZIONICALENDARIO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is not readable SQL as written; edit it only by replacing the whole
                // string in the same form, never by changing part of it.
                return "U0VMRUNUICANCiAgTURMX0JNU19CT09LLklEX19fX19fX1JHRCwNCiAgTURMX0JNU19CT09LLkRBVEFJTklaX0RUQywNCiAgTURMX0JNU19CT09LLkRBVEFGSU5FX0RUQywNCiAgTURMX0JNU19CT09LLkRBVEFBTk5VX0RUQywNCiAgQ09BTEVTQ0UoTURMX0JNU19CT09LLk9HR0VUVE9fX1RYRywgTURMX0JNU19GSU5BLk5PTUVfX19fX1RYRykgKyAnICgnICsgTURMX0NNU19BQ0NOLlVTRVJOQU1FX1RYRyArICcpJyBBUyBPR0dFVFRPLA0KICBNRExfQk1TX0JPT0suSURTRURFX19fVUlEDQogIA0KRlJPTQ0KICBNRExfQk1TX0JPT0sNCklOTkVSIEpPSU4NCiAgTURMX0NNU19BQ0NOIE9OIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgPSBNRExfQk1TX0JPT0suSURBQ0NOX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9CTVNfRklOQSBvbiBNRExfQk1TX0ZJTkEuSURfX19fX19fUkdEID0gTURMX0JNU19CT09LLklERklOQV9fX1VJRCAgDQpXSEVSRQ0KICBEQVRBSU5JWl9EVEMgQkVUV0VFTiBAREFUQUlOSVpJTyBBTkQgQERBVEFGSU5FDQogIEFORA0KICBNRExfQk1TX0JPT0suSURTRURFX19fVUlEID0gQElEX1NFREUNCk9SREVSIEJZDQogIERBVEFJTklaX0RUQw==";
            }
        }


		/// <summary>
		/// Each parameter starts as DBNull.Value with Direction Input, so a value left unset stays
		/// a database null.
		/// </summary>
		[PartNumber("KN0396KD")]
        [ParameterBinding("Id Sede")]
        public SqlParameter INPUT_ID_SEDE = new SqlParameter("@ID_SEDE", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

		[PartNumber("KN1396KD")]
        [ParameterBinding("Data inizio")]
        public SqlParameter INPUT_DATAINIZIO = new SqlParameter("@DATAINIZIO", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

		[PartNumber("KN2396KD")]
        [ParameterBinding("Data fine")]
        public SqlParameter INPUT_DATAFINE = new SqlParameter("@DATAFINE", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

        /// <summary>
        /// The constructor does nothing; every parameter is set up by its field initializer
        /// instead.
        /// </summary>
        public LISTPRENOTAZIONICALENDARIO()
        {
        }
    }
}
