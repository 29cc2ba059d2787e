namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    using System;
    using System.Data.SqlClient;
    using System.Data;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// Classe di convenienza modello REND.
    /// </summary>
    [TableBinding("MDL_CRM_REND")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-REND")]
    public class REND : BoundEntity
    {
        #region Properties
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_COM_COMM'.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("XN2366JD")]
        public string IDCOMMES_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CNT_CUST'.
        /// </summary>
        [FieldBinding("IDCLIENT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CNT.Classes.CUST))]
        [PartNumber("FN5376CD")]
        public string IDCLIENT_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_CNT_FARG'.
        /// </summary>
        [FieldBinding("IDRIGFAT_UID", null, true, true, "Id Riga Fattura")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CNT.Classes.FARG))]
        [PartNumber("LN5366FD")]
        public string IDRIGFAT_UID;
        /// <summary>
        /// Restituisce o imposta l'id del riferimento verso il `Model` 'MDL_DMS_FPTR'.
        /// </summary>
        [FieldBinding("DOCFILID_UID", null, true, true, "Id FPTR del Documento")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("BN2376GD")]
        public string DOCFILID_UID;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'NUMERO___ING'.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON3366FD")]
        public Int64 NUMERO_ING;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATAINIZ_DTC'.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("LN2366FD")]
        public System.DateTime? DATAINIZ_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATACHIU_DTC'.
        /// </summary>
        [FieldBinding("DATACHIU_DTC", null, false, false, "Data di Chiusura")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("LN4366FD")]
        public DateTime? DATACHIU_DTC;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DESCRIZI_TXG'.
        /// </summary>
        [FieldBinding("DESCRIZI_TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("LN1366FD")]
        public string DESCRIZI_TXG;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'PREZTOTA_IMP'.
        /// </summary>
        [FieldBinding("PREZTOTA_IMP", null, false, false, "Prezzo Totale")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("NN0366FD")]
        public decimal PREZTOTA_IMP;
        /// <summary>
        /// Restituisce o imposta il valore del campo 'DATAFINE_DTC'.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("LN3366FD")]
        public System.DateTime? DATAFINE_DTC;
        #endregion Properties

        /// <summary>
        /// Elabora la generazione di valori in dotazione esclusiva alla
        /// creazione di nuovi Record.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Recupero LastStatementNumber
                Int64 lastStatementNumber;
                // A failed lookup is rethrown so the single catch below reports it and the create
                // stops.
                if (!GetLastStatementNumber(theSqlTransaction, out lastStatementNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The number is taken as the query returns it, inside the same transaction as the
                // insert, so the read and the new record commit or roll back together.
                this.NUMERO_ING = lastStatementNumber;

                return true;
            }
            catch (Exception ex)
            {
                // Every exception becomes an ErrorMessage, and returning false stops the record
                // from being created.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Cancella le infrastrutture dati corrispondenti all'istanza
        /// corrente.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only a statement with no closing date may be deleted. Its EVRC rows are deleted
                // first, in the same transaction, before the base delete runs.
                if (this.DATACHIU_DTC == null)
                {
                    EVRC eVRC = new EVRC();
                    if (!eVRC.Delete(theSqlTransaction, new ParentReference(this, nameof(EVRC.IDRENDIC_UID)), out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                else
                {
                    // A closed statement is refused before any data is touched, so nothing needs
                    // rolling back.
                    theErrorMessage = new ErrorMessage("Attenzione! Il Rendiconto non può essere eliminato perché è stato 'Chiuso'.");
                    return false;
                }

                // The base result is returned only after the child rows are gone; if it fails, the
                // caller's transaction decides what is kept.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Recomputes PREZTOTA_IMP as the sum of IMPRENDI_IMP over every EVRC row of this statement
        /// and saves the record in the given transaction.
        /// </summary>
        public bool AggiornaStatoRendicontoDaEventiRendicontati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                EVRC eVRC = new EVRC();
                eVRC.IDRENDIC_UID = this.ID_RGD;
                DataTable eVRCs = new DataTable();
                if (!eVRC.Read(new ParentReference(this, nameof(EVRC.IDRENDIC_UID)), eVRCs, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The total is reset before summing, so calling this again does not add on top of
                // the old value. With no events the total becomes 0. For example, events of 10.50
                // and 4.50 give 15.00.
                this.PREZTOTA_IMP = 0;
                foreach (DataRow item in eVRCs.Rows)
                {
                    // A fresh EVRC is built for each row so no values carry over from the previous
                    // row.
                    eVRC = new EVRC();
                    eVRC.LoadFromDataRow(item);
                    this.PREZTOTA_IMP += eVRC.IMPRENDI_IMP;
                }

                // Any outcome other than UpdatedRecord counts as a failure, even when no error
                // message was produced.
                if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        private bool GetLastStatementNumber(SqlTransaction theSqlTransaction, out Int64 theLastStatementNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable dataTable = null;
                // The read joins the caller's transaction, so it sees that transaction's
                // uncommitted rows.
                if (!SqlServerDriver.ReadCustomTable(new Queries.GETLASTSTATEMENTNUMBER(),
                        theSqlTransaction, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The query result must have at least one row whose first value is an Int64. An
                // empty result or a NULL throws here, and the catch below turns that into a
                // failure with the number set to 0.
                theLastStatementNumber = (Int64)dataTable.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // An out parameter must be assigned on every path, so 0 is returned alongside the
                // failure.
                theLastStatementNumber = 0;
                return false;
            }
        }
    }
}
