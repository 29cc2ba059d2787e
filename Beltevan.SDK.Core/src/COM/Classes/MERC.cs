/*
 * Maps a market record (registration date, name and code) onto its table through the binding
 * attributes, and adds two read helpers. GetSummary builds the display text from name and code,
 * and GetIdMercatoByCodice runs a custom query to turn a code into the market's id. Both methods
 * follow the same convention: on success they return true and fill their out values, and any
 * exception is caught and returned as false with an ErrorMessage and null outputs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta un mercato.
    /// </summary>
    [TableBinding("MDL_COM_MERC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-MERC")]
    public class MERC : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Data registrazione.
        /// </summary>
        [PartNumber("BN7366CD")]
        [FieldBinding("REGDATE__DTR", "Data registrazione", false, false, "GETDATE()")]
        [FieldRuleDate("DTR", true)]
        public DateTime? REGDATE_DTR;

        /// <summary>
        /// Nome.
        /// </summary>
        [PartNumber("ZN6366BD")]
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;

        /// <summary>
        /// Codice.
        /// </summary>
        [PartNumber("ZN5366BD")]
        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(2, 5, null, true)]
        public string CODICE_TXC;
        #region Gestione Summary

        /// <summary>
        /// Genera il valore riassuntivo da visualizzare come nome del mercato per l'istanza corrente.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // For example, name "Nord" and code "NO" give "Nord (NO)"; a null field joins as
                // an empty string, so this line does not throw on nulls.
                theSummaryText = NOME_TXG + " (" + CODICE_TXC + ")";
                theErrorMessage = null;
                return true;
            }
            // ERRORE
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        #endregion


        #region Metodi Custom
        /// <summary>
        /// Ricava l'id del mercato a partire dal suo codice.
        /// </summary>
        public bool GetIdMercatoByCodice(string theCodice, out string theIdMercato, out ErrorMessage theErrorMessage)
        {
            try
            {
                // predispone i dati in output
                theIdMercato = null;

                DataTable aDataTable = null;

                GETIDMERCATOBYCODICE aQuery = new GETIDMERCATOBYCODICE();
                aQuery.INPUT_CODICE.Value = theCodice;
                // A failed read is rethrown so the catch below builds the returned error in the
                // same way as any other exception.
                if (!SqlServerDriver.ReadCustomTable(aQuery, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only exactly one matching row yields an id; zero or several rows leave
                // theIdMercato null and still return true, so callers must test for null to detect
                // "not found".
                if (aDataTable.Rows.Count == 1)
                {
                    // Takes the first column of the single row; a DBNull value would become an
                    // empty string.
                    theIdMercato = aDataTable.Rows[0][0].ToString();
                }

                return true;
            }
            // ERRORE
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                // Ensures callers never get a partial id when the method returns false.
                theIdMercato = null;
                return false;
            }
        }
        #endregion
    }
}
