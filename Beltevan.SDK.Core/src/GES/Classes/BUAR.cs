/*
 * Bound entity for MDL_GES_BUAR: one budget per AREA and EPER period under unique constraint
 * DN2376LD, holding entered cost and revenue, values derived from them, and four totals read from
 * database queries. Before create it reads the EPER period and refuses the row if
 * GETBUDGETAREAOVERLAPPING finds a budget for the same area whose period overlaps. Before create
 * and update CalcolaImportiDerivati fills RISOPER_IMP and PERCPROF_ALI. After create and update
 * GetImportoOneriCentriDiCostoArea supplies the four totals, which are stored on the instance and
 * written with UpdateRaw. AggiornaImportoOneriCentriDiCostoArea refreshes three of the totals and
 * saves them; ARUF calls it for each linked budget. Both query methods open and commit their own
 * transaction when given null.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
    [TableBinding("MDL_GES_BUAR")]    
    [ModelNumber("MSTMDL-PRJ-ERP-GES-BUAR")]
    [UniqueConstraint("DN2376LD", "Univocità Area-Periodo")]
    public class BUAR : BoundEntity
    {        

        /// <summary>
        /// IDEPER_UID and IDAREA_UID together form unique constraint DN2376LD, so one area can hold
        /// only one budget per period; OnBeforeCreate also refuses overlapping periods.
        /// </summary>
        [FieldBinding("IDEPER___UID", "Id Periodo dell'Esercizio")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(EPER))]
        [FieldUniqueConstraint("DN2376LD")]
        [PartNumber("DN0376LD")]
        public string IDEPER_UID;

        [FieldBinding("IDAREA___UID", "Id Area")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(AREA))]
        [FieldUniqueConstraint("DN2376LD")]
        [PartNumber("DN1376LD")]
        public string IDAREA_UID;

        [FieldBinding("DATAAPPR_DTC", "Data di Approvazione")]
        [FieldRuleDate()]
        [PartNumber("CN7376LD")]
        public DateTime? DATAAPPR_DTC;

        /// <summary>
        /// IMPCOST_IMP and IMPRICAV_IMP are the inputs CalcolaImportiDerivati works from.
        /// </summary>
        [FieldBinding("IMPCOST__IMP", "Importo per i Costi dell'Area")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("CN8376LD")]
        public decimal IMPCOST_IMP = 0.000000M;

        [FieldBinding("IMPRICAV_IMP", "Importo per i Ricavi dell'Area")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("CN9376LD")]
        public decimal IMPRICAV_IMP = 0.000000M;

        /// <summary>
        /// RISOPER_IMP and PERCPROF_ALI are recomputed by CalcolaImportiDerivati before each create
        /// and update, so any value a caller sets directly is replaced.
        /// </summary>
        [FieldBinding("RISOPER__IMP", "Risultato Operativo")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("FN0376LD")]
        public decimal RISOPER_IMP = 0.000000M;

        [FieldBinding("PERCPROF_ALI", "Percentuale di profitto")]
        [FieldRuleNumeric("ALI")]
        [PartNumber("FN1376LD")]
        public decimal PERCPROF_ALI = 0.000000M;

        /// <summary>
        /// IMPBDGCC_IMP, ONERCNCO_IMP, ONERCCIM_IMP and ONERIMDR_IMP are replaced with query totals
        /// after each create and update, so values set before saving do not survive.
        /// </summary>
        [FieldBinding("IMPBDGCC_IMP", "Budget derivato dai Centri di Costo dell'Area")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("RN7386WD")]
        public decimal IMPBDGCC_IMP = 0.000000M;

        [FieldBinding("ONERCNCO_IMP", "Oneri maturati derivati dai Centri di Costo dell'Area")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("RN8386WD")]
        public decimal ONERCNCO_IMP = 0.000000M;

        [FieldBinding("ONERCCIM_IMP", "Oneri impegnati derivati dai Centri di Costo dell'Area")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("TN0386WD")]
        public decimal ONERCCIM_IMP = 0.000000M;

        [FieldBinding("ONERIMDR_IMP", "Oneri impegnati direttamente dall'Utente attraverso l'Uffico nell'Area")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("TN1386WD")]
        public decimal ONERIMDR_IMP = 0.000000M;

        #region Eventi

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

                // The overlap test uses the dates of the referenced EPER period, not fields of
                // this record; if IDEPER_UID names no readable EPER row, Read fails and the create
                // is refused.
                EPER my_EPER = new EPER();
                my_EPER.ID_RGD = IDEPER_UID;
                if (my_EPER.Read(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                System.Data.DataTable my_GETBUDGETAREAOVERLAPPING = null;
                if (SqlServerDriver.ReadCustomTable(new GETBUDGETAREAOVERLAPPING() {INPUT_ID_AREA = { Value= IDAREA_UID }, INPUT_EPER_DATAINIZIO = { Value= my_EPER.DATAINIZ_DTC }, INPUT_EPER_DATAFINE = { Value = my_EPER.DATAFINE_DTC } }, theSqlTransaction, out my_GETBUDGETAREAOVERLAPPING, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Any returned row counts as an overlap. This path returns false directly instead
                // of throwing, so base.OnBeforeCreate is skipped.
                if(my_GETBUDGETAREAOVERLAPPING.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Budget con la stessa Area ed un Periodo che si sovrappone al Periodo selezionato.");
                    return (false);
                }


                // Derived amounts are set before the base create step, so the values saved match
                // the current cost and revenue.
                CalcolaImportiDerivati();
                
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                decimal my_ONERCNCO_IMP = 0.000000M;
                decimal my_ONERCCIM_IMP = 0.000000M;
                decimal my_ONERIMDR_IMP = 0.000000M;
                decimal my_IMPBDGCC_IMP = 0.000000M;

                // Runs after the insert, so the queries keyed by ID_RGD see this row in the same
                // transaction. The outputs arrive in the order ONERCNCO, ONERCCIM, ONERIMDR,
                // IMPBDGCC, matching the parameter order of GetImportoOneriCentriDiCostoArea.
                if (GetImportoOneriCentriDiCostoArea(theSqlTransaction, out my_ONERCNCO_IMP,out my_ONERCCIM_IMP,out my_ONERIMDR_IMP ,out my_IMPBDGCC_IMP,out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                ONERCNCO_IMP = my_ONERCNCO_IMP;
                ONERCCIM_IMP = my_ONERCCIM_IMP;
                ONERIMDR_IMP = my_ONERIMDR_IMP;
                IMPBDGCC_IMP = my_IMPBDGCC_IMP;

                if (UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Returns true without calling base.OnAfterCreate, unlike OnAfterUpdate, which
                // ends with the base call.
                return (true);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                
                // Only the derived amounts are refreshed here; the period overlap query from
                // OnBeforeCreate is not run on update.
                CalcolaImportiDerivati();
                
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                decimal my_ONERCNCO_IMP = 0.000000M;
                decimal my_ONERCCIM_IMP = 0.000000M;
                decimal my_ONERIMDR_IMP = 0.000000M;
                decimal my_IMPBDGCC_IMP = 0.000000M;

                // Fetched after the base update, so the totals reflect the row as just saved. The
                // fields are then written back with UpdateRaw in the same transaction.
                if (GetImportoOneriCentriDiCostoArea(theSqlTransaction, out my_ONERCNCO_IMP, out my_ONERCCIM_IMP, out my_ONERIMDR_IMP, out my_IMPBDGCC_IMP, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                ONERCNCO_IMP = my_ONERCNCO_IMP;
                ONERCCIM_IMP = my_ONERCCIM_IMP;
                ONERIMDR_IMP = my_ONERIMDR_IMP;
                IMPBDGCC_IMP = my_IMPBDGCC_IMP;

                if (UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }
        #endregion

        /// <summary>
        /// Revenue of zero gets its own branch because the general formula divides by IMPRICAV_IMP,
        /// and decimal division by zero throws. Example: revenue 1000, cost 750 gives RISOPER_IMP
        /// 250 and PERCPROF_ALI 100 - 75000/1000 = 25; revenue 500, cost 1000 gives -500 and -100.
        /// </summary>
        private void CalcolaImportiDerivati()
        {
            if (IMPRICAV_IMP == 0 && IMPCOST_IMP == 0)
            {
                RISOPER_IMP = 0;
                PERCPROF_ALI = 0;

            }
            else if (IMPRICAV_IMP != 0 && IMPCOST_IMP == 0)
            {
                RISOPER_IMP = IMPRICAV_IMP;
                PERCPROF_ALI = 100;

            }
            else if (IMPRICAV_IMP == 0 && IMPCOST_IMP != 0)
            {
                RISOPER_IMP = -IMPCOST_IMP;
                PERCPROF_ALI = -100;
            }
            else
            {
                RISOPER_IMP = IMPRICAV_IMP - IMPCOST_IMP;
                PERCPROF_ALI = 100 - ((IMPCOST_IMP * 100) / IMPRICAV_IMP);
            }
        }       

        /// <summary>
        /// Reads four totals for this budget, each from the first row of its own query keyed by
        /// ID_RGD, and leaves the fields untouched; the caller decides whether to store them. Every
        /// output is zero whenever the method returns false, so callers must check the result
        /// before using them.
        /// </summary>
        public bool GetImportoOneriCentriDiCostoArea(SqlTransaction theSqlTransaction, out decimal theTotaleOneriMaturati, out decimal theTotaleImportoImpegnato, out decimal theTotaleImportoImpegnatoDiretto, out decimal theTotaleImportoBudgetCentriCosto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
               
                theTotaleOneriMaturati = 0;
                theTotaleImportoImpegnato = 0;
                theTotaleImportoBudgetCentriCosto = 0;
                theTotaleImportoImpegnatoDiretto = 0;

                // With a caller's transaction the reads join it and commit is left to the caller;
                // with null the method owns a new transaction and must commit or roll it back
                // itself.
                SqlTransaction my_SqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    my_SqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {

                    System.Data.DataTable my_GETIMPUTAZIONICDCBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPUTAZIONICDCBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPUTAZIONICDCBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Rows[0] requires the query to return at least one row, and Convert.ToDecimal
                    // throws on a DBNull value, so an empty result or a NULL total ends in the
                    // outer catch and a false return.
                    theTotaleOneriMaturati = Convert.ToDecimal(my_GETIMPUTAZIONICDCBYBUAR.Rows[0]["TOTALE_ONERI_CC"]);


                    System.Data.DataTable my_GETIMPORTOIMPEGNATOBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPORTOIMPEGNATOBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD }}, my_SqlTransaction, out my_GETIMPORTOIMPEGNATOBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theTotaleImportoImpegnato = Convert.ToDecimal(my_GETIMPORTOIMPEGNATOBYBUAR.Rows[0]["TOTALE_IMPORTO_IMPEGNATO"]);

                    System.Data.DataTable my_GETIMPORTOBUDGETCDCBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPORTOBUDGETCDCBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPORTOBUDGETCDCBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theTotaleImportoBudgetCentriCosto = Convert.ToDecimal(my_GETIMPORTOBUDGETCDCBYBUAR.Rows[0]["TOTALE_BUDGET_CC"]);

                    System.Data.DataTable my_GETIMPORTOIMPEGNATODIRETBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPORTOIMPEGNATODIRETBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPORTOIMPEGNATODIRETBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theTotaleImportoImpegnatoDiretto = Convert.ToDecimal(my_GETIMPORTOIMPEGNATODIRETBYBUAR.Rows[0]["TOTALE_IMPORTO_IMPEGNATO_DIRETTO"]);

                    // Only a transaction opened by this method is committed here.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(my_SqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(my_SqlTransaction);
                    }
                    // Rethrowing after the rollback hands the error to the outer catch, which
                    // turns it into theErrorMessage.
                    throw;
                }
                
               
                return true;

            }
            catch (Exception ex)
            {
                // Outputs are reset so a failure never leaks partial totals: if the third query
                // fails, the two totals already read are discarded.
                theErrorMessage = new ErrorMessage(ex);
                theTotaleOneriMaturati = 0;
                theTotaleImportoImpegnato = 0;
                theTotaleImportoBudgetCentriCosto = 0;
                theTotaleImportoImpegnatoDiretto = 0;
                return (false);
            }
        }

        /// <summary>
        /// Unlike GetImportoOneriCentriDiCostoArea, it refreshes only ONERCNCO_IMP, ONERCCIM_IMP
        /// and ONERIMDR_IMP, leaving IMPBDGCC_IMP as it stands on the instance, and saves the
        /// entity itself with UpdateRaw. Fields assigned before a failing step stay changed on the
        /// instance even when its own transaction is rolled back.
        /// </summary>
        public bool AggiornaImportoOneriCentriDiCostoArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
               
                SqlTransaction my_SqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    my_SqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {

                    System.Data.DataTable my_GETIMPUTAZIONICDCBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPUTAZIONICDCBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPUTAZIONICDCBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal theTotaleOneriMaturati = Convert.ToDecimal(my_GETIMPUTAZIONICDCBYBUAR.Rows[0]["TOTALE_ONERI_CC"]);
                    ONERCNCO_IMP = theTotaleOneriMaturati;

                    System.Data.DataTable my_GETIMPORTOIMPEGNATOBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPORTOIMPEGNATOBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPORTOIMPEGNATOBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal theTotaleImportoImpegnato = Convert.ToDecimal(my_GETIMPORTOIMPEGNATOBYBUAR.Rows[0]["TOTALE_IMPORTO_IMPEGNATO"]);
                    ONERCCIM_IMP = theTotaleImportoImpegnato;

                    System.Data.DataTable my_GETIMPORTOIMPEGNATODIRETBYBUAR = null;
                    if (SqlServerDriver.ReadCustomTable(new GETIMPORTOIMPEGNATODIRETBYBUAR() { INPUT_ID_BUDGET_AREA = { Value = ID_RGD } }, my_SqlTransaction, out my_GETIMPORTOIMPEGNATODIRETBYBUAR, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal theTotaleImportoImpegnatoDiretto = Convert.ToDecimal(my_GETIMPORTOIMPEGNATODIRETBYBUAR.Rows[0]["TOTALE_IMPORTO_IMPEGNATO_DIRETTO"]);
                    ONERIMDR_IMP = theTotaleImportoImpegnatoDiretto;

                    // UpdateRaw uses the same transaction as the reads, so the save is committed
                    // or rolled back together with them.
                    if (UpdateRaw(my_SqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(my_SqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(my_SqlTransaction);
                    }
                    throw;
                }
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);             
                return (false);
            }
        }      


    }
}
