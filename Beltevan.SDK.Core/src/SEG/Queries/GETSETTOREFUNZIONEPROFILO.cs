/*
 * Declares a SEG query type on SqlQueryBase with two public input SqlParameter fields and a
 * constant QueryText. The parameters are instance field initializers, so each instance owns its
 * own pair and values set on one instance never reach another. Both start at DBNull.Value, which
 * ADO.NET sends as SQL NULL if no value replaces it.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETSETTOREFUNZIONEPROFILO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica Univocità del Settore per la Funzione del Profilo")]
    public class GETSETTOREFUNZIONEPROFILO : SqlQueryBase
    {

        #region Constructors
        #endregion

        #region Properties
        [PartNumber("FN8396JD")]
        [ParameterBinding("Id Funzione del Profilo")]
        public SqlParameter INPUT_ID_FUNZIONE_PROFILO = new SqlParameter("@ID_FUNZIONE_PROFILO", DBNull.Value) { Direction = ParameterDirection.Input };

        [PartNumber("FN9396JD")]
        [ParameterBinding("Id Settore")]
        public SqlParameter INPUT_ID_SETTORE = new SqlParameter("@ID_SETTORE", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

        #region Methods
        #endregion

        #region Query Body
        public override string QueryText
        {
            get
            {
                // Returns a fixed encoded constant that never changes between reads. Any
                // difference between two runs can therefore come only from the values of the two
                // parameters.
                return "U0VMRUNUDQogIE1ETF9TRUdfUFJGUy4qDQoNCkZST00NCiAgTURMX1NFR19QUkZTDQpXSEVSRQ0KICBNRExfU0VHX1BSRlMuSURQUkZVX19fVUlEID0gQElEX0ZVTlpJT05FX1BST0ZJTE8NCiAgQU5EDQogIE1ETF9TRUdfUFJGUy5JRFNFVFRfX19VSUQgPSBASURfU0VUVE9SRQ==";
            }
        }
        #endregion

    }
}
