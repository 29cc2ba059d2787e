/*
 * Defines a query model on SqlQueryBase that pairs a fixed, encoded query text with one input
 * SqlParameter field, which callers fill before the query is run.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETLASTINDEXNUMBERPRDS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultimo numero di protocollo disponibile per l'assegnazione")]
    public class GETLASTINDEXNUMBERPRDS : SqlQueryBase
    {
        /// <summary>
        /// Expression-bodied, so each read returns the same constant encoded string.
        /// </summary>
        public override string QueryText =>
            "U0VMRUNUDQogIENPQUxFU0NFKE1BWChJTkRJQ0VfX19JTkcpLCAwKSArIDENCkZST00NCiAgTURMX1NFR19QUkRTDQpXSEVSRQ0KICBNRExfU0VHX1BSRFMuUFJPVElEX19fVUlEID0gQElEX1BST1RPQ09MTE8=";
        /// <summary>
        /// Public field so callers assign Value directly; it starts as DBNull.Value, so a parameter
        /// left unset holds SQL NULL.
        /// </summary>
        [ParameterBinding("Id Protocollo")]
        [PartNumber("DN1396JD")]
        public SqlParameter INPUT_ID_PROTOCOLLO = new SqlParameter("@ID_PROTOCOLLO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
