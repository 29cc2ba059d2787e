/*
 * Keeps running revenue totals in step with PRIC amounts, and defines database-bound entities for
 * a group of CNT model tables. Each PRIC save or delete runs inside the caller's SqlTransaction.
 * Before an update or a delete, the amount currently stored is prorated and subtracted from every
 * linked sub-budget entry, sub-budget group and budget row. After a create or an update, the new
 * amount is prorated and added back. PRIM deletes its child PRIC rows before its own deletion,
 * QCAP fills in or checks a position before it is created, and PRQS and PRTP carry only bound
 * fields. Every overridden hook reports failure by returning false with an ErrorMessage rather
 * than by throwing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.GES.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    #region MDL CNT PRIC
    /// <summary>
    /// Amount record linked to a CNRI and a PRIM. Its four lifecycle overrides keep the amount
    /// reflected in the RICAVI_IMP totals of the SBVR, SBGR and BURI rows that the matching queries
    /// return for this record's ID_RGD.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PRIC")]
    [TableBinding("MDL_CNT_PRIC", false, true, false)]
    public class PRIC : BoundEntity
    {

        [FieldBinding("IDCNRI___UID", null, true, true, "Id Centro di Ricavo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CNRI))]
        [PartNumber("XN1376LD")]
        public string IDCNRI_UID;

        [FieldBinding("IDPRIM___UID", null, false, false, "Id Imputazione Altro Provento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRIM))]
        [PartNumber("XN2376LD")]
        public string IDPRIM_UID;

        /// <summary>
        /// This is the amount that gets prorated into the linked totals. It starts at zero, so a
        /// record created without setting it adds nothing.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("XN0376LD")]
        public decimal IMPORTO_IMP = 0.000000m;

        /// <summary>
        /// Adds this instance's prorated amount at the three levels in a fixed order: SBVR, then
        /// SBGR, then BURI. A false from any helper is rethrown and caught below, so
        /// base.OnAfterCreate runs only after all three succeed. Totals already written by earlier
        /// helpers are not reversed here.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaImportoRicaviSubBudgetVociRicavo(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviBudget(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Rethrown helper failures and unexpected exceptions both end here and are turned
                // into a new ErrorMessage built from the exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Subtracts the contribution of the version still stored, because the helpers re-read the
        /// row by ID_RGD instead of using the edited fields on this instance. Together with
        /// OnAfterUpdate the net change is the difference: with full overlap, a stored 300 edited
        /// to 500 first removes 300 and then adds 500, a net +200.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaImportoRicaviSubBudgetVociRicavo(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviBudget(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Adds the new IMPORTO_IMP held by this instance, completing the subtract-then-add pair.
        /// If this step fails, the subtraction from OnBeforeUpdate has already been written through
        /// the same transaction.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaImportoRicaviSubBudgetVociRicavo(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviBudget(true, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Removes the stored contribution while the row can still be read by ID_RGD. theCausal is
        /// only passed on to base.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!AggiornaImportoRicaviSubBudgetVociRicavo(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!AggiornaImportoRicaviBudget(false, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Adjusts RICAVI_IMP on each SBVR row that GETSUBBUDGETVOCIRICAVOBYPRIC returns for this
        /// ID_RGD. With theAllocaImporto true it adds this instance's amount; with false it
        /// subtracts the amount re-read from the database. If the query returns no rows, nothing
        /// changes and the method returns true.
        /// </summary>
        private bool AggiornaImportoRicaviSubBudgetVociRicavo(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable _SubBudgetVociRicavoDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETSUBBUDGETVOCIRICAVOBYPRIC { INPUT_ID_PRIC = { Value = ID_RGD } }, theSqlTransaction, out _SubBudgetVociRicavoDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow _SubBudgetVociRicavoDataRow in _SubBudgetVociRicavoDataTable.Rows)
                {
                    String _IDSubBudgetVoceRicavo = _SubBudgetVociRicavoDataRow["ID_SUB_BUDGET_VOCE_RICAVO"].ToString();
                    // The two day counts drive the proration below. A DBNull in either makes
                    // Convert.ToInt32 throw, which ends the method with false.
                    Int32 _GiorniProventoRicavo = Convert.ToInt32(_SubBudgetVociRicavoDataRow["GIORNI_PROVENTO"]);
                    Int32 _GiorniIntersezioneRicavo = Convert.ToInt32(_SubBudgetVociRicavoDataRow["GIORNI_INTERSEZIONE"]);
                    SBVR _SubBudgetVoceRicavo = new SBVR();
                    _SubBudgetVoceRicavo.ID_RGD = _IDSubBudgetVoceRicavo;
                    // The entity is read by id first, so the change starts from its current stored
                    // total rather than from default field values.
                    if (!_SubBudgetVoceRicavo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (theAllocaImporto)
                    {
                        // Equal day counts apply the whole amount. This also covers both counts
                        // being zero, which skips the division.
                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _SubBudgetVoceRicavo.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            // Otherwise the amount is scaled by the share of days: 1200 over 30
                            // days with 10 overlapping adds 1200 / 30 * 10 = 400. Division happens
                            // first, so 100 / 3 * 3 gives 99.999999999999999999999999999. A zero
                            // GIORNI_PROVENTO with a nonzero overlap throws DivideByZeroException,
                            // and the method returns false.
                            _SubBudgetVoceRicavo.RICAVI_IMP += (this.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    else
                    {
                        // The subtraction uses a fresh PRIC read by ID_RGD, that is, the stored
                        // amount. In OnBeforeUpdate this removes the old value even though this
                        // instance already holds the edited one. The read is repeated for every
                        // linked row.
                        PRIC _PRIC = new PRIC();
                        _PRIC.ID_RGD = this.ID_RGD;
                        if (!_PRIC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _SubBudgetVoceRicavo.RICAVI_IMP -= _PRIC.IMPORTO_IMP;
                        }
                        else
                        {
                            // This uses the same expression as the add branch. An add followed by
                            // a remove, with the same amount and unchanged day counts, therefore
                            // cancels exactly.
                            _SubBudgetVoceRicavo.RICAVI_IMP -= (_PRIC.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    // Only UpdateResult.Success counts as success. Any other result throws, which aborts
                    // the remaining rows and returns false.
                    if (_SubBudgetVoceRicavo.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Rows already updated before the failure are not restored here; they remain
                // written within the transaction.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Same pattern as the SBVR method, applied to SBGR rows from
        /// GETSUBBUDGETGRUPPIRICAVOBYPRIC. The proration and the read-back for subtraction are
        /// repeated in all three helpers. A formula change made in only one of them would leave the
        /// three levels out of step.
        /// </summary>
        private bool AggiornaImportoRicaviSubBudgetGruppiRicavo(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable _SubBudgetGruppiRicavoDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETSUBBUDGETGRUPPIRICAVOBYPRIC { INPUT_ID_PRIC = { Value = ID_RGD } }, theSqlTransaction, out _SubBudgetGruppiRicavoDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow _SubBudgetGruppiRicavoDataRow in _SubBudgetGruppiRicavoDataTable.Rows)
                {
                    String _IDSubBudgetGruppoRicavo = _SubBudgetGruppiRicavoDataRow["ID_SUB_BUDGET_GRUPPO_RICAVO"].ToString();
                    Int32 _GiorniProventoRicavo = Convert.ToInt32(_SubBudgetGruppiRicavoDataRow["GIORNI_PROVENTO"]);
                    Int32 _GiorniIntersezioneRicavo = Convert.ToInt32(_SubBudgetGruppiRicavoDataRow["GIORNI_INTERSEZIONE"]);
                    SBGR _SubBudgetGruppoRicavo = new SBGR();
                    _SubBudgetGruppoRicavo.ID_RGD = _IDSubBudgetGruppoRicavo;
                    if (!_SubBudgetGruppoRicavo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (theAllocaImporto)
                    {
                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _SubBudgetGruppoRicavo.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            _SubBudgetGruppoRicavo.RICAVI_IMP += (this.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    else
                    {
                        PRIC _PRIC = new PRIC();
                        _PRIC.ID_RGD = this.ID_RGD;
                        if (!_PRIC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _SubBudgetGruppoRicavo.RICAVI_IMP -= _PRIC.IMPORTO_IMP;
                        }
                        else
                        {
                            _SubBudgetGruppoRicavo.RICAVI_IMP -= (_PRIC.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    // Any result other than UpdateResult.Success throws. That stops the remaining
                    // SBGR rows, and the calling hook then skips the BURI step.
                    if (_SubBudgetGruppoRicavo.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Last of the three steps. It applies the same add or subtract to the RICAVI_IMP of the
        /// BURI rows that GETBUDGETRICAVOBYPRIC returns for this ID_RGD.
        /// </summary>
        private bool AggiornaImportoRicaviBudget(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable _BudgetRicaviDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETBUDGETRICAVOBYPRIC { INPUT_ID_PRIC = { Value = ID_RGD } }, theSqlTransaction, out _BudgetRicaviDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow _BudgetRicaviDataRow in _BudgetRicaviDataTable.Rows)
                {
                    String _IDBudgetRicavo = _BudgetRicaviDataRow["ID_BUDGET_RICAVO"].ToString();
                    Int32 _GiorniProventoRicavo = Convert.ToInt32(_BudgetRicaviDataRow["GIORNI_PROVENTO"]);
                    Int32 _GiorniIntersezioneRicavo = Convert.ToInt32(_BudgetRicaviDataRow["GIORNI_INTERSEZIONE"]);
                    BURI _BudgetRicavo = new BURI();
                    _BudgetRicavo.ID_RGD = _IDBudgetRicavo;
                    if (!_BudgetRicavo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (theAllocaImporto)
                    {
                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _BudgetRicavo.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            _BudgetRicavo.RICAVI_IMP += (this.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    else
                    {
                        // Each helper makes its own PRIC read, so one deallocation re-reads the
                        // stored row once per linked row at each of the three levels.
                        PRIC _PRIC = new PRIC();
                        _PRIC.ID_RGD = this.ID_RGD;
                        if (!_PRIC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        if (_GiorniProventoRicavo == _GiorniIntersezioneRicavo)
                        {
                            _BudgetRicavo.RICAVI_IMP -= _PRIC.IMPORTO_IMP;
                        }
                        else
                        {
                            _BudgetRicavo.RICAVI_IMP -= (_PRIC.IMPORTO_IMP / _GiorniProventoRicavo) * _GiorniIntersezioneRicavo;
                        }
                    }
                    if (_BudgetRicavo.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
    #endregion
    #region MDL CNT PRIM
    /// <summary>
    /// Record linked to a PROV and an RVOC, with its own amount. Its only behaviour is to delete
    /// the PRIC rows that point at it through IDPRIM___UID.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PRIM")]
    [TableBinding("MDL_CNT_PRIM", false, true, false)]
    public class PRIM : BoundEntity
    {
        [FieldBinding("IDPROV___UID", null, false, false, "Id Altro Provento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROV))]
        [PartNumber("WN7376LD")]
        public string IDPROV_UID;

        [FieldBinding("IDRVOC___UID", null, true, true, "Id Voce di Ricavo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RVOC))]
        [PartNumber("WN8376LD")]
        public string IDRVOC_UID;

        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("WN6376LD")]
        public decimal IMPORTO_IMP = 0.000000m;

        /// <summary>
        /// Deletes each child PRIC with a null cause inside the same transaction, then defers to
        /// base. The first failed child delete stops the loop and returns false without calling
        /// base.OnBeforeDelete. With no children, the loop is skipped.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // _PRIC only issues the read; the matching rows land in _PRICDataTable.
                PRIC _PRIC = new PRIC();
                DataTable _PRICDataTable = new DataTable();
                if (!_PRIC.Read(new ParentReference(this, "IDPRIM___UID"), _PRICDataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow _PRICDataRow in _PRICDataTable.Rows)
                {
                    PRIC _PRICRelated = new PRIC();
                    // Each row is loaded into its own entity, so every child is deleted with the
                    // field values just read.
                    _PRICRelated.LoadFromDataRow(_PRICDataRow);
                    if (!_PRICRelated.Delete(theSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                } 
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
    #endregion
    #region MDL CNT PRQS
    /// <summary>
    /// Links a PRDO to a QCQS and carries a required flag. It adds no behaviour beyond the bound
    /// fields.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PRQS")]
    [TableBinding("MDL_CNT_PRQS", false, true, false)]
    public class PRQS : BoundEntity
    {

        [FieldBinding("IDPRDO___UID", null, false, false, "Id Profilo documentale")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRDO))]
        [PartNumber("MN4396BD")]
        public string IDPRDO_UID;

        [FieldBinding("IDQCQS___UID", null, false, true, "Id Quesito del Capitolo Questionario Albo Fornitori")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(QCQS))]
        [PartNumber("MN5396BD")]
        public string IDQCQS_UID;

        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorio")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN3396BD")]
        public bool OBBLIGAT_SNG = false;

    }
    #endregion
    #region MDL CNT PRTP
    /// <summary>
    /// Links a PRDO to a TPDO with a required flag, in the same shape as PRQS, and overrides no
    /// hooks.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PRTP")]
    [TableBinding("MDL_CNT_PRTP", false, true, false)]
    public class PRTP : BoundEntity
    {

        [FieldBinding("IDPRDO___UID", null, false, false, "Id Profilo Documentale")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRDO))]
        [PartNumber("JN5396BD")]
        public string IDPRDO_UID;

        [FieldBinding("IDTPDO___UID", null, false, true, "Id Tipo Documento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPDO))]
        [PartNumber("JN6396BD")]
        public string IDTPDO_UID;

        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorio")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN4396BD")]
        public bool OBBLIGAT_SNG = false;

    }
    #endregion
    #region MDL CNT QCAP
    /// <summary>
    /// Record with a position, title and description. Before it is created, it either takes a
    /// position from the database or is rejected when its position is already in use.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-QCAP")]
    [TableBinding("MDL_CNT_QCAP", false, true, false)]
    public class QCAP : BoundEntity
    {

        /// <summary>
        /// OnBeforeCreate treats zero as unset, so a caller cannot ask for position 0 explicitly.
        /// The value then comes from GetLastPositionNumber.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("KN6396BD")]
        public Int64 POSIZION_ING = 0;

        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("KN7396BD")]
        public string TITOLO_TXG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false)]
        [PartNumber("KN8396BD")]
        public string DESCRIZ_TXX;

        /// <summary>
        /// Position 0 is replaced by the queried value, with no duplicate check on that path. Any
        /// other position is compared with every QCAP row loaded below. A match returns false
        /// before base.OnBeforeCreate is reached.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (POSIZION_ING == 0)
                {
                    Int64 _POSIZION_ING = 0; 
                    if (!GetLastPositionNumber(theSqlTransaction, out _POSIZION_ING, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // The queried value is stored as it is, so a query result of 5 gives this
                    // record position 5.
                    POSIZION_ING = _POSIZION_ING;
                } 
                else
                {
                    //Verifica che non sia insediato un capitolo con questa posizione.
                    QCAP _QCAPComparation = new QCAP();
                    DataTable _QCAPComparationDataTable = new DataTable();
                    // The ParentReference carries no parent entity. Every row it loads is scanned
                    // one by one, so each create with an explicit position costs one full read.
                    if (!_QCAPComparation.Read(new ParentReference(null, ""), _QCAPComparationDataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow _QCAPVDataRow in _QCAPComparationDataTable.Rows)
                    {
                        QCAP _QCAPCurrent = new QCAP();
                        _QCAPCurrent.LoadFromDataRow(_QCAPVDataRow);
                        // Only equality is checked. A duplicate is reported by setting
                        // theErrorMessage and returning false directly, not by throwing.
                        if (_QCAPCurrent.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Capitolo non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Runs GETLASTPOSIZIONECAPITOLONUMBER and returns the first column of the first row. Any
        /// of these throws and is turned into false with the position set to 0: an empty result, a
        /// DBNull cell, or a value not boxed as Int64. The cast unboxes rather than converts, so
        /// even an Int32 fails.
        /// </summary>
        private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out Int64 theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable _dataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTPOSIZIONECAPITOLONUMBER(), theSqlTransaction, out _dataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                theLastPositionNumber = (Int64)_dataTable.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastPositionNumber = 0;
                return false;
            }
        }
    }
    #endregion
}
