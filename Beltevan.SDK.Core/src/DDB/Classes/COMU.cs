/*
 * Maps a row of table MDL_DDB_COMU onto public fields through binding attributes, with
 * IDPROVIN_UID tying each record to a parent PRVN. The update and delete hooks refuse any change
 * while SISTEMA_SNG is set and otherwise defer to the base class. The two static lookups fill a
 * query object, run it through SqlServerDriver.ReadCustomTable inside the caller's transaction,
 * and build a COMU only when exactly one row comes back. Both still return true when nothing
 * usable is found, so callers must check the out COMU as well as the result.
 */
namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    using System;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Modules.DDB.Queries;
    using System.Data;

    [TableBinding("MDL_DDB_COMU")]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-COMU")]
    public class COMU : BoundEntity
    {
        #region RAPPORTI

        /// <summary>
        /// Parent key of the PRVN record this row belongs to, as declared by ParentBinding.
        /// </summary>
        [FieldBinding("IDPROVIN_UID", null, false, false, "Id Provincia")]
        [ParentBinding(typeof(PRVN))]
        [FieldRuleString("UID", false)]
        [PartNumber("KN5366DD")]
        public string IDPROVIN_UID;

        #endregion
        #region ALTRI CAMPI DATI

        [FieldBinding("PROGRESS_TXC", null, true, true, "Progressivo del Comune")]
        [FieldRuleString(3, 3, null, false)]
        [PartNumber("RN1376FD")]
        public string PROGRESS_TXC;

        [FieldBinding("CODRIPGE_ING", null, true, true, "Codice Ripartizione Geografica")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN3376FD")]
        public long CODRIPGE_ING;

        [FieldBinding("NOME_____TXG", null, true, true, "Denominazione")]
        [FieldRuleString("TXG", true)]
        [PartNumber("KN7366DD")]
        public string NOME_TXG;

        [FieldBinding("CAPOLPRO_SNG", null, true, true, "Capoluogo di Provincia")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN5376FD")]
        public bool CAPOLPRO_SNG;

        /// <summary>
        /// The lock flag read by OnBeforeUpdate and OnBeforeDelete; while it is true, neither hook
        /// lets the change through.
        /// </summary>
        [FieldBinding("SISTEMA__SNG", null, false, false, "Sistema")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("QN2376FD")]
        public bool SISTEMA_SNG;

        [FieldBinding("DENALLIN_TXG", null, true, true, "Denominazione altra lingua")]
        [FieldRuleString("TXG", false)]
        [PartNumber("RN2376FD")]
        public string DENALLIN_TXG;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("QN1376FD")]
        public bool ATTIVO_SNG;

        [FieldBinding("CODISTAT_TXC", null, true, true, "Codice ISTAT alfanumerico")]
        [FieldRuleString(6, 6, null, false)]
        [PartNumber("RN0376FD")]
        public string CODISTAT_TXC;

        [FieldBinding("ISTATCOM_ING", null, true, true, "Codice ISTAT Comune")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("KN6366DD")]
        public long ISTATCOM_ING;

        [FieldBinding("RIPGEOGR_TXG", null, true, true, "Ripartizione Geografica")]
        [FieldRuleString("TXG", false)]
        [PartNumber("RN4376FD")]
        public string RIPGEOGR_TXG;

        #endregion

        #region OVERRIDES

        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Checked before the base call, so for a locked record the base class checks never
                // run and the caller gets this message with false.
                if (this.SISTEMA_SNG == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Comune è di 'Sistema', pertanto non può essere modificata.");
                    return false;
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same lock as in OnBeforeUpdate; theCausal reaches the base hook only when the
                // record is not locked.
                if (this.SISTEMA_SNG == true)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Comune è di 'Sistema', pertanto non può essere eliminata.");
                    return false;
                }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region DATABASE QUERIES

        public static bool GetComuneByCodiceIstat(SqlTransaction theSqlTransaction, string theCodiceIstat, out COMU theComune, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theComune = null;
                DataTable theDataTable = null;
                GETCOMUNEBYCODICEISTAT theQuery = new GETCOMUNEBYCODICEISTAT();
                theQuery.INPUT_CODICE_ISTAT.Value = theCodiceIstat;
                // A failed read is rethrown so that the catch below builds the returned
                // ErrorMessage from the exception, rather than passing on the driver's message
                // object unchanged.
                if (!SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                // Only a single match is loaded: a code with no row and a code that matches two
                // rows both leave theComune null while the method returns true.
                if (theDataTable.Rows.Count == 1)
                {
                    theComune = new COMU();
                    theComune.LoadFromDataRow(theDataTable.Rows[0]);
                }

                // True means the query ran, not that a record was found.
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // Reset so that a failure after loading never hands back a partly filled record.
                theComune = null;
                return false;
            }
        }

        /// <summary>
        /// Works like GetComuneByCodiceIstat but filters on the name, so two records sharing a name
        /// give a null result rather than either one.
        /// </summary>
        public static bool GetComuneByNome(SqlTransaction theSqlTransaction, string theNome, out COMU theComune, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theComune = null;
                DataTable theDataTable = null;
                GETCOMUNEBYNOME theQuery = new GETCOMUNEBYNOME();
                theQuery.INPUT_NOME_COMUNE.Value = theNome;
                if (!SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Zero or several rows leave theComune null, which callers have to handle as "not
                // found or ambiguous".
                if (theDataTable.Rows.Count == 1)
                {
                    theComune = new COMU();
                    theComune.LoadFromDataRow(theDataTable.Rows[0]);
                }

                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // On failure the out record is cleared along with the false result.
                theComune = null;
                return false;
            }
        }

        #endregion
    }
}
