/*
 * Stores a row of MDL_GES_SBGC that links a BUCO parent to a CGRU cost group and holds an amount
 * plus two charge totals. Deleting a row first deletes its SBVC child rows, which point back to it
 * through IDSBGC___UID. AggiornaImportoOneri recomputes both charge totals from the
 * GETSITUAZIONECOSTI query and saves the row if they changed. It then calls AggiornaImportoOneri
 * on each SBVC child inside the same transaction, reporting progress and letting the user cancel.
 * When no transaction is passed in, the method opens one and commits or rolls it back itself.
 */
namespace Beltevan.SDK.Core.Modules.GES.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    using Beltevan.SDK.Core.Modules.GES.Queries;
    using Beltevan.SDK.Core.Modules.CNT.Classes;

    [TableBinding("MDL_GES_SBGC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-SBGC")]

    public class SBGC : BoundEntity
    {
        [FieldBinding("IDBUCO___UID", null, false, false, "Id Budget del Centro di Costo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(BUCO))]
        [PartNumber("DN5376LD")]
        public string IDBUCO_UID;

        [FieldBinding("IDCGRU___UID", null, false, true, "Id Gruppo di Costo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CGRU))]
        [PartNumber("DN6376LD")]
        public string IDCGRU_UID;

        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("DN4376LD")]
        public decimal IMPORTO_IMP = new decimal(0,0,0,false,6);

        [FieldBinding("ONERI____IMP", null, true, false, "Oneri")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("KN4376LD")]
        public decimal ONERI_IMP = new decimal(0,0,0,false,6);


        [FieldBinding("ONERIIMP_IMP", null, true, false, "Oneri Impegnati")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("LN1386XD")]
        public decimal ONERIIMP_IMP = new decimal(0,0,0,false,6);

        /// <summary>
        /// SBVC children are deleted before the base hook runs. A failed child delete is thrown and
        /// then turned into a false result with an ErrorMessage, so the base hook is skipped.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                SBVC SBVC = new SBVC();
                if (!SBVC.Delete(theSqlTransaction, new ParentReference(this, "IDSBGC___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }  

        public bool AggiornaImportoOneri(SqlTransaction theSqlTransaction, string theIdCentroDiCosto, string theIdPeriodo, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage zError = null;
                SqlTransaction VTransaction = theSqlTransaction;
                // A null transaction means this method owns the one it opens: it must commit it at
                // the end or roll it back on failure. A transaction passed in is left for the
                // caller to finish.
                if (theSqlTransaction == null)
                {
                    VTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    string VidPeriodo = theIdPeriodo;
                    string VidCentroDiCosto = theIdCentroDiCosto;

                    // If either id is null, both ids are replaced with values read from the BUCO
                    // record named by IDBUCO_UID, so a supplied id can be overwritten.
                    if (VidPeriodo == null || VidCentroDiCosto == null)
                    {
                        BUCO VBuco = new BUCO();
                        VBuco.ID_RGD = IDBUCO_UID;
                        if (!VBuco.Read(VTransaction, out zError))
                        {
                            throw new ErrorMessageException(zError);
                        }
                        VidPeriodo = VBuco.IDEPER_UID;
                        VidCentroDiCosto = VBuco.IDCNCO_UID;
                    }


                    // Recupero l'importo impegnato/effettivo del gruppo di costo relativo ai centri di costo reciproci

                    DataTable VTabella = null;
                    if (!SqlServerDriver.ReadCustomTable
                        (new GETSITUAZIONECOSTI()
                            {
                              INPUT_IDCGRU = { Value = IDCGRU_UID },
                              INPUT_IDCNCO = { Value = VidCentroDiCosto },
                              INPUT_IDEPER = { Value = VidPeriodo }
                            }, 
                            VTransaction, 
                            out VTabella, 
                            out zError))
                    {
                        throw new ErrorMessageException(zError);
                    }

                    // Only the first row of the query result is used. An empty result throws here
                    // and takes the rollback path.
                    decimal RIGA_IMPORTO_IMPEGNATO = System.Convert.ToDecimal(VTabella.Rows[0]["IMPORTO_IMPEGNATO"]);
                    decimal RIGA_IMPORTO_EFFETTIVO = System.Convert.ToDecimal(VTabella.Rows[0]["IMPORTO_EFFETTIVO"]);


                    // Example: IMPORTO_IMPEGNATO 100 and IMPORTO_EFFETTIVO 40 give ONERIIMP_IMP
                    // 140 and ONERI_IMP 40. The row is written only when either stored value
                    // differs from these.
                    if ((ONERIIMP_IMP != RIGA_IMPORTO_IMPEGNATO + RIGA_IMPORTO_EFFETTIVO) || (ONERI_IMP != RIGA_IMPORTO_EFFETTIVO))
                    {
                        ONERIIMP_IMP = RIGA_IMPORTO_IMPEGNATO + RIGA_IMPORTO_EFFETTIVO;
                        ONERI_IMP = RIGA_IMPORTO_EFFETTIVO;

                        // Any UpdateRaw result other than Success aborts the whole update,
                        // including the child processing below.
                        if (UpdateRaw(VTransaction,out zError) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(zError);
                        }
                    }     

                    // Elaborazione Sottovoci Conto.

                    SBVC SBVC = new SBVC();
                    DataTable TabSBVC = new DataTable();

                    // Children are found through the same IDSBGC___UID parent reference that
                    // OnBeforeDelete uses.
                    if (!SBVC.Read(new ParentReference(this, "IDSBGC___UID"), TabSBVC,VTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (this.ProgressManager != null)
                    {
                        // The progress total is the number of child rows, one step for each row.
                        this.ProgressManager.StartProgress("Aggiornamento sub budget", TabSBVC.Rows.Count);
                    }

                    try
                    {
                        foreach (DataRow rigaSubBudget in TabSBVC.Rows)
                        {
                            SBVC VtabSBVC = new SBVC();
                            VtabSBVC.LoadFromDataRow(rigaSubBudget);

                            // Each child gets the ids already resolved above and the same
                            // transaction, so every write commits or rolls back together.
                            if (!VtabSBVC.AggiornaImportoOneri(VTransaction, VidCentroDiCosto,VidPeriodo, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (this.ProgressManager != null) 
                            {
                                // A false result means the user stopped. It is raised as a
                                // LogicalViolation, so an owned transaction is rolled back.
                                if (!this.ProgressManager.ProgressAndContinue()) 
                                { 
                                    throw new ErrorMessageException(new ErrorMessage("Aggiornamento interrotto dall'utente", ErrorMessage.ErrorMessageTypes.LogicalViolation)); 
                                } 
                            } 
                        } 
                    }
                    catch (Exception exc)
                    {
                        throw exc;
                    }
                    finally 
                    { 
                        // EndProgress runs whether the loop finished or threw, so a progress
                        // display started above is always closed.
                        if (this.ProgressManager != null) 
                        { 
                            this.ProgressManager.EndProgress(); 
                        } 
                    }   



                   // The commit happens only after the row update and every child update have
                   // succeeded.
                   if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(VTransaction);
                    }  

                }
                catch 
                {
                    // On any failure an owned transaction is rolled back. The exception is then
                    // rethrown to the outer handler.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(VTransaction);
                    }
                    throw;
                }

                theErrorMessage = null;
                return true;    


            }
            catch (Exception exc)
            {
                // Exceptions do not leave this method: they become an ErrorMessage and a false
                // result, which callers must check.
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

    }
}
