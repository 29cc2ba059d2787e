/*
 * Holds one bound record of table MDL_ACQ_RDAC and the business logic around it: field rules,
 * lifecycle hooks, budget updates, order creation, copying and mail text. The create, update,
 * delete and state hooks run on the transaction the framework passes in. Create assigns a number
 * from a query. Update re-saves the linked RDCC rows and recalculates area budgets. Delete
 * snapshots the budget rows into two instance fields, removes the children and recalculates from
 * that snapshot. Entering APPRV cascades the state and builds ORDN records from approved quotes. A
 * RECO sharing this record's ID_RGD links it to its RDCC rows and its workflow thread. Most public
 * methods return true on success, turn any exception into an ErrorMessage, and open, commit or
 * roll back their own transaction when none is passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Data;
using System.Security.AccessControl;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using System.IO;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Each public field below pairs a FieldBinding, which gives the column name and a label, with
    /// a FieldRule for its type. Fields that carry a ParentBinding hold the ID_RGD of a parent
    /// record of the named type, so clearing one of them detaches the link rather than deleting the
    /// parent.
    /// </summary>
    [TableBinding("MDL_ACQ_RDAC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-RDAC")]
    public class RDAC : BoundEntity, RDCC.IAllocante
    {
        #region Strutture dati

        /// <summary>
        /// Holds the chosen area. UIGetListaAree builds its picker and compares it to listed ids
        /// case-insensitively. The next-period duplicate copies it, while the supplementary request
        /// leaves it unset.
        /// </summary>
        [FieldBinding("IDAREA___UID", null, true, true, "Id Area")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("XN4376MD")]
        public string IDAREA_UID;

        /// <summary>
        /// Copied onto every ORDN that CreaOrdiniDaPreventiviApprovati creates. The next-period
        /// duplicate deliberately sets it to null, so the copy starts with no commission.
        /// </summary>
        [FieldBinding("IDCOMM___UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("XN5376MD")]
        public string IDCOMM_UID;

        /// <summary>
        /// Within this class only the next-period duplicate touches this field, and it writes null
        /// there, so the copy is never tied to an order.
        /// </summary>
        [FieldBinding("IDORDN___UID", null, true, true, "Id Ordine di Acquisto")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(ORDN))]
        [PartNumber("XN6376MD")]
        public string IDORDN_UID;

        /// <summary>
        /// When non-null, OnBeforeCreate and OnBeforeUpdate clear CONSLUOG_TXX, so at most one of
        /// the two is stored. Validate only fails when both are null.
        /// </summary>
        [FieldBinding("IDCLUO___UID", null, true, true, "Id Luogo di Consegna")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CLUO))]
        [PartNumber("HN7376PD")]
        public string IDCLUO_UID;

        /// <summary>
        /// Optional reference of up to 50 characters. GetSummary appends it in brackets only when
        /// non-null, and each order created from approved quotes copies it.
        /// </summary>
        [FieldBinding("RIFERIM__TXC", null, true, true, "Riferimento")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("ZN9376JD")]
        public string RIFERIM_TXC;

        /// <summary>
        /// Assigned in OnBeforeCreate from the last-number query. GetSummary pads it to six digits,
        /// so 42 is shown as 000042. The next-period duplicate starts from 0 before its own create.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("AN0376KD")]
        public Int64 NUMERO_ING;

        /// <summary>
        /// Copied into lump-sum quotes and their single row, into both kinds of copy, and into the
        /// body of the supplier mail text.
        /// </summary>
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", true)]
        [PartNumber("AN1376KD")]
        public string DESCRIZ_TXX;

        /// <summary>
        /// Used in the summary line, copied to each created order, and placed in both the mail
        /// subject and the mail body.
        /// </summary>
        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("XN8376MD")]
        public string OGGETTO_TXG;

        /// <summary>
        /// Lowest-priority reference amount. It is used only when IMPPRORD_IMP and IMPPRAPP_IMP are
        /// both zero. CreaPreventivoACorpo uses it as the unit price of the single row and refuses
        /// to run when it is zero.
        /// </summary>
        [FieldBinding("IMPSTIM__IMP", null, true, true, "Importo Stimato")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("XN9376MD")]
        public decimal IMPSTIM_IMP = 0.000000M;

        /// <summary>
        /// Returned as is by TELNEREXGetFuoriBudget. The next-period duplicate copies it, and no
        /// calculation in this class depends on it.
        /// </summary>
        [FieldBinding("OUTBUDG__SNG", null, true, true, "Fuori Budget")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("YN0376MD")]
        public bool OUTBUDG_SNG = false;

        /// <summary>
        /// Within this class only the next-period duplicate reads this flag, copying it to the new
        /// record.
        /// </summary>
        [FieldBinding("RICHPREV_SNG", null, true, true, "Richiesta Previsionale")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("YN1376MD")]
        public bool RICHPREV_SNG = false;

        /// <summary>
        /// Start of the delivery window. Validate requires it together with CONSDTFN_DTC when
        /// DTNODETE_SNG is false, and rejects it when the flag is true. The next-period duplicate
        /// moves it one year forward.
        /// </summary>
        [FieldBinding("CONSDATA_DTC", null, true, true, "Data di Consegna")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("YN2376MD")]
        public DateTime? CONSDATA_DTC;

        /// <summary>
        /// Free-text delivery place, used when no CLUO is picked. It is cleared on create and
        /// update whenever IDCLUO_UID is set, and it satisfies Validate on its own when IDCLUO_UID
        /// is null.
        /// </summary>
        [FieldBinding("CONSLUOG_TXX", null, true, true, "Luogo di Consegna")]
        [FieldRuleString("TXX", false)]
        [PartNumber("YN3376MD")]
        public string CONSLUOG_TXX;

        /// <summary>
        /// End of the delivery window. It follows the same presence rule as CONSDATA_DTC, and the
        /// two are checked as a pair. No check here orders the two dates.
        /// </summary>
        [FieldBinding("CONSDTFN_DTC", null, true, true, "Data di Fine Consegna")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("HN6376PD")]
        public DateTime? CONSDTFN_DTC;

        /// <summary>
        /// Marks the delivery date as undetermined. When true, Validate fails if either delivery
        /// date is present. When false, Validate fails if either delivery date is missing.
        /// </summary>
        [FieldBinding("DTNODETE_SNG", null, true, true, "Data non determinata")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("NN2386XD")]
        public bool DTNODETE_SNG = false;

        /// <summary>
        /// Free-text description of suppliers that have no master record. Only the next-period
        /// duplicate copies it, and the supplementary request does not.
        /// </summary>
        [FieldBinding("FORNDESC_TXX", null, true, true, "Descrizione eventuali fornitori non presenti in anagrafica")]
        [FieldRuleString("TXX", false)]
        [PartNumber("GN3386ZD")]
        public string FORNDESC_TXX;

        /// <summary>
        /// Number inside the purchase procedure, such as "00042.003". It is filled after a state
        /// change or by CreaRDAIntegrativa, only while it is still null, so once set it is never
        /// recomputed here. The mail text uses it as the request number.
        /// </summary>
        [FieldBinding("NUMINPDA_TXC", null, true, false, "Numero in Procedura D’Acquisto")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("BN8396AD")]
        public string NUMINPDA_TXC;

        [FieldBinding("NONCONF__TXX", null, true, true, "Non conformità")]
        [FieldRuleString("TXX", false)]
        [PartNumber("PN5396PD")]
        public string NONCONF_TXX;

        /// <summary>
        /// Sum of IMPTOTAL_IMP over the approved quotes, written by
        /// AggiornaImportiDaPreventiviApprovati. It is second in the reference-amount priority and
        /// is the divisor when order accounting rows are split.
        /// </summary>
        [FieldBinding("IMPPRAPP_IMP", null, true, false, "Importo Totale dei Preventivi approvati")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("NN8386XD")]
        public decimal IMPPRAPP_IMP = 0.000000M;

        /// <summary>
        /// Sum of IMPORDIN_IMP over the approved quotes, written by
        /// AggiornaImportiDaPreventiviApprovati. Being first in the reference-amount priority, any
        /// non-zero value here overrides both the approved and the estimated amounts.
        /// </summary>
        [FieldBinding("IMPPRORD_IMP", null, true, false, "Importo Ordinato da Preventivi")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("ON0386XD")]
        public decimal IMPPRORD_IMP = 0.000000M;
        #endregion
        #region Metodi pubblici

        /// <summary>
        /// Reports OUTBUDG_SNG through the out parameter. Both out values are set on every path,
        /// and a failure yields false with the flag forced to false.
        /// </summary>
        public bool TELNEREXGetFuoriBudget(out bool theFuoriBudget, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theFuoriBudget = OUTBUDG_SNG;
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theFuoriBudget = false;
                //
                return false;
            }
        }

        /// <summary>
        /// Callers treat a zero result as "nothing to allocate". RipartisciScostamento refuses to
        /// run on it.
        /// </summary>
        public bool TELNEREXGetImportoTotaleAllocabile(out decimal theImportoTotaleAllocabile, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theImportoTotaleAllocabile = 0.000000M;
                // Picks the allocatable total by priority: ordered-from-quotes first, then
                // approved quotes, then estimate. The first non-zero one wins, and 0 comes back
                // when all three are zero. For example, with estimate 1200, approved 1000 and
                // ordered 0, the result is 1000.
                if (IMPSTIM_IMP != 0.000000M || IMPPRAPP_IMP != 0.000000M || IMPPRORD_IMP != 0.000000M)
                {
                    if (IMPPRORD_IMP != 0.000000M)
                    {
                        theImportoTotaleAllocabile = IMPPRORD_IMP;
                    }
                    else
                    {
                        if (IMPPRAPP_IMP != 0.000000M)
                        {
                            theImportoTotaleAllocabile = IMPPRAPP_IMP;
                        }
                        else
                        {
                            if (IMPSTIM_IMP != 0.000000M)
                            {
                                theImportoTotaleAllocabile = IMPSTIM_IMP;
                            }
                        }
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theImportoTotaleAllocabile = default(decimal);
                //
                return false;
            }
        }

        /// <summary>
        /// Reads the quota still unassigned for this record's RDCC allocations. The query receives
        /// this record's ID_RGD as the RECO id, because the RECO shares that id.
        /// </summary>
        public bool TELNEREXGetQuotaRimanenteRipartizioni(SqlTransaction theSqlTransaction, out decimal theQuotaRimanente, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                // Starts at zero, so a result that is not a single row still returns success with
                // a quota of 0.
                theQuotaRimanente = 0.000000M;
                DataTable aResult = null;
                // Runs on the caller's transaction, which may be null. A failed read is turned
                // into an exception so the catch below reports it.
                if (!SqlServerDriver.ReadCustomTable(new GETQUOTARIMANENTERDCC
                {
                    INPUT_ID_RECO =
                    {
                        Value = ID_RGD
                    }
                }, theSqlTransaction, out aResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Only a single-row result is used. No row, or several rows, leave the quota at 0
                // without any error.
                if (aResult.Rows.Count == 1)
                {
                    // Convert.ToDecimal throws on a DBNull QUOTA_RIMANENTE. The catch then returns
                    // false with the quota reset to 0.
                    theQuotaRimanente = Convert.ToDecimal(aResult.Rows[0]["QUOTA_RIMANENTE"]);
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theQuotaRimanente = default(decimal);
                //
                return false;
            }
        }

        /// <summary>
        /// Builds a one-line label. With NUMERO_ING 42, subject "Pc" and reference "R1", it returns
        /// "RDA N. 000042 - Pc (Rif. R1)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theSummaryText = "RDA N. " + NUMERO_ING.ToString("000000") + " - " + OGGETTO_TXG;
                // Only the reference part is conditional. A null OGGETTO_TXG is concatenated as an
                // empty string, so the label then ends in "- ".
                if (RIFERIM_TXC != null)
                {
                    theSummaryText += " (Rif. " + RIFERIM_TXC + ")";
                }
                theErrorMessage = null;
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Applies the delivery rules before the base validation. The first rule that fails returns
        /// false with a LogicalViolation, so base.Validate is reached only when every local rule
        /// passes.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                if (DTNODETE_SNG)
                {
                    // With the undetermined flag set, a single date present is already a
                    // violation. Both dates must be null.
                    if (CONSDATA_DTC != null || CONSDTFN_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Se si indica che la Data di Consegna è indeterminata non si devono fornire le Date di inizio e fine Consegna.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    // Without the flag, one date alone fails just like none. Only null is tested
                    // here, so the order of the two dates is not checked.
                    if (CONSDATA_DTC == null || CONSDTFN_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Specificare le date di inizio e fine consegna altrimenti indicare che la data di consegna è indeterminata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                // A delivery place is required, either as a CLUO reference or as free text.
                if (IDCLUO_UID == null && CONSLUOG_TXX == null)
                {
                    theErrorMessage = new ErrorMessage("Selezionare un luogo di consegna. Se nessuna delle voci disponibili è applicabile inserire una descrizione testuale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                // OK
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        #endregion
        #region Eventi

        /// <summary>
        /// Receives the create's transaction, which the number query also uses, so the number is
        /// read inside the same transaction as the insert.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                Int64 aLastRDANumber = 0;
                // A failed number query throws into the catch, which returns false before
                // base.OnBeforeCreate is called.
                if (!GetLastRDANumber(theSqlTransaction, out aLastRDANumber, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The number comes from the GETLASTRICHIESTAACQUISTONUMBER query, with no
                // increment in this code. It is assigned before the base create, so the stored row
                // carries it.
                NUMERO_ING = aLastRDANumber;
                // A chosen place from the list overrides the free text, so only one of the two is
                // stored. The same rule is enforced again on update.
                if (IDCLUO_UID != null)
                {
                    CONSLUOG_TXX = null;
                }
                // OK
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Keeps the list-over-text rule on every update, before the base update runs. CONSLUOG_TXX
        /// typed by the user is dropped whenever a CLUO is also selected.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                if (IDCLUO_UID != null)
                {
                    CONSLUOG_TXX = null;
                }
                // OK
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// After any update, this hook propagates the change to the dependent rows and budgets, all
        /// on the same transaction, then defers to the base hook.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                RECO aRECO = new RECO
                {
                    ID_RGD = this.ID_RGD
                };
                // The RECO shares this request's ID_RGD. The RDCC rows hang off it through
                // IDRECO___UID.
                if (!aRECO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RDCC aRDCC = new RDCC();
                DataTable aDataTableRDCC = new DataTable();
                // Loads every RDCC row whose IDRECO___UID points to this record's RECO into one
                // DataTable. Each row is then turned into its own RDCC instance so that it can be
                // updated.
                if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aDataTableRDCC, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow aRDCCDataRow in aDataTableRDCC.Rows)
                {
                    RDCC aRDCCLoop = new RDCC();
                    aRDCCLoop.LoadFromDataRow(aRDCCDataRow);
                    // Every RDCC row is re-saved after the request changes, so that its own update
                    // logic runs against the new request values. After that, the committed amounts
                    // of the area budgets are recalculated.
                    if (aRDCCLoop.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        // The first RDCC update that fails throws. The remaining rows are not
                        // updated, the budgets are not recalculated, and the hook returns false.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Runs only after every RDCC row is saved, so the recalculation sees their new
                // amounts. Outside a delete, ourDataTable_BUAR is null and the budget rows are
                // queried anew.
                if (!AggiornaImportiImpegnatiCentriCostoBudgetArea(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //
                // OK
                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// These hold the budget rows linked to the request, read before the delete. After the
        /// delete they can no longer be found by query, so OnAfterDelete uses the saved rows and
        /// then clears them.
        /// </summary>
        private DataTable ourDataTable_BUCO = null;
        /// <summary>
        /// Read by AggiornaImportiImpegnatiCentriCostoBudgetArea in place of a fresh query whenever
        /// it is non-null. That is why OnAfterDelete resets it.
        /// </summary>
        private DataTable ourDataTable_BUAR = null;

        /// <summary>
        /// Steps run in a fixed order: read the RECO, take the budget snapshots, delete the
        /// children, then call the base delete. Any failure throws into the catch and returns false
        /// before the base delete is called.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                RECO aRECO = new RECO
                {
                    ID_RGD = this.ID_RGD
                };
                // The RECO is needed as the parent reference for the RDCC rows, which hang off the
                // RECO and not off this record directly.
                if (!aRECO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The budget rows must be captured before the children are removed, or the
                // post-delete budget recalculation would have nothing to work on.
                ourDataTable_BUCO = new DataTable();
                // Fills ourDataTable_BUCO with the cost budgets tied to this record's id, inside
                // the delete's transaction.
                if (!SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOBYRDAC
                {
                    INPUT_ID_RDAC =
                    {
                        Value = ID_RGD
                    }
                },
                theSqlTransaction, out ourDataTable_BUCO, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                ourDataTable_BUAR = new DataTable();
                // Fills ourDataTable_BUAR with the area budgets. This is the table OnAfterDelete
                // passes on to AggiornaImportiImpegnatiCentriCostoBudgetArea.
                if (!SqlServerDriver.ReadCustomTable(new GETBUDGETAREABYRDAC
                {
                    INPUT_ID_RDAC =
                    {
                        Value = ID_RGD
                    }
                },
                theSqlTransaction, out ourDataTable_BUAR, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Children are deleted before the base delete: suggested suppliers, RDCC rows (via
                // the RECO), quotes, then attachments.
                RDFC aRDFC = new RDFC();
                // Suggested suppliers are removed through their IDRDAC___UID parent reference to
                // this record.
                if (!aRDFC.Delete(theSqlTransaction, new ParentReference(this, "IDRDAC___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RDCC aRDCC = new RDCC();
                // RDCC rows are removed through the RECO, because their parent column points to
                // the RECO.
                if (!aRDCC.Delete(theSqlTransaction, new ParentReference(aRECO, "IDRECO___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                PREV aPREV = new PREV();
                // Quotes linked through IDRDAC___UID are deleted by parent reference. Whatever
                // rows they own are left to PREV's own delete logic.
                if (!aPREV.Delete(theSqlTransaction, new ParentReference(this, "IDRDAC___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                DataTable aFilesDTT = null;
                // Attachments are found by a query on this record's id. Each one is then loaded
                // and deleted on its own, with null as the second argument to Delete.
                if (!SqlServerDriver.ReadCustomTable(new FINDALLEGATIRICHIESTAACQUISTO
                {
                    INPUT_ID_IDENTITY =
                    {
                        Value = ID_RGD
                    }
                }, theSqlTransaction, out aFilesDTT, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow aFilesDataRow in aFilesDTT.Rows)
                {
                    FPTR aFPTR = new FPTR();
                    aFPTR.LoadFromDataRow(aFilesDataRow);
                    if (!aFPTR.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                //
                // OK
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Recalculates the area budgets from the snapshot captured before the delete. If the
        /// recalculation fails, the snapshot fields stay set and the method returns false.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            { 
                // Logica principale
                if (!AggiornaImportiImpegnatiCentriCostoBudgetArea(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The snapshot is cleared so a later update on the same instance reads the budget
                // rows fresh.
                if (ourDataTable_BUCO != null)
                {
                    ourDataTable_BUCO = null;
                }
                if (ourDataTable_BUAR != null)
                {
                    ourDataTable_BUAR = null;
                }
                //
                // OK
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Reads the target STTO only when theStateId is non-null. A null target skips the APPRV
        /// branch and goes straight to the base hook.
        /// </summary>
        protected override bool OnBeforeStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                WKF.Classes.STTO aSTTO = null;
                if (theStateId != null)
                {
                    aSTTO = new WKF.Classes.STTO
                    {
                        ID_RGD = theStateId
                    };
                    if (!aSTTO.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Entering APPRV with exactly one quote whose current state is BOZZA moves that
                // quote to the same state first. The request is then reloaded and its gap
                // redistributed, all before the base state change.
                if (aSTTO != null && aSTTO.CODICE_TXC == "APPRV")
                {
                    PREV aPREV = new PREV();
                    DataTable aDataTablePREV = new DataTable();
                    // Reads every quote of this record. Any count other than exactly one leaves
                    // the quotes untouched, and the state change goes ahead.
                    if (!aPREV.Read(new ParentReference(this, "IDRDAC___UID"), aDataTablePREV, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }                  
                    if (aDataTablePREV.Rows.Count == 1)
                    {
                        aPREV = new PREV();
                        // Only the id is taken from the row. The quote is then read in full, so
                        // its RECO id and fields are current.
                        aPREV.ID_RGD = aDataTablePREV.Rows[0]["ID_______RGD"].ToString();
                        if (!aPREV.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        RECO aRECO = new RECO();
                        // The quote's RECO uses the quote's own ID_RGD.
                        aRECO.ID_RGD = aPREV.ID_RGD;
                        if (!aRECO.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // A quote RECO with no current state in IDSTTOUL_UID gets no transition
                        // and no redistribution.
                        if (aRECO.IDSTTOUL_UID != null)
                        {
                            WKF.Classes.STTO aSTTOUL = new WKF.Classes.STTO();
                            aSTTOUL.ID_RGD = aRECO.IDSTTOUL_UID;
                            if (!aSTTOUL.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            if (aSTTOUL.CODICE_TXC == "BOZZA")
                            {
                                // The SREC records a move of the quote's RECO from its current
                                // state (IDSTTOPR_UID) to the incoming state (IDSTTO_UID). ID_RGD
                                // is left null, so Create assigns the id.
                                if (new SREC
                                {
                                    ID_RGD = null,
                                    NOTE_TXX = null,
                                    MESALERT_TXX = null,
                                    OWNER_OWN = null,
                                    IDTHRD_UID = null,
                                    IDRECO_UID = aRECO.ID_RGD,
                                    IDSTTOPR_UID = aSTTOUL.ID_RGD,
                                    IDSTTO_UID = aSTTO.ID_RGD
                                }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                // The reload picks up amounts that may have changed when the
                                // quote's state moved, before the redistribution uses them.
                                if (!Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (!RipartisciScostamento(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }
                }
                //
                // OK
                return base.OnBeforeStateChanged(theSqlTransaction, theStateId, out theErrorMessage);
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Cascades the new state, creates orders when the target is APPRV, and then assigns
        /// NUMINPDA_TXC if it is still empty. Each step runs on the caller's transaction.
        /// </summary>
        protected override bool OnAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                RECO aRECO = new RECO();
                aRECO.ID_RGD = ID_RGD;
                if (!aRECO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The new state is cascaded to the RDCC rows and the suggested suppliers before
                // the order creation that follows.
                RDCC aRDCC = new RDCC();
                // SetArbitraryState applies theStateId to the RDCC rows under this record's RECO,
                // so they follow the state change.
                if (!aRDCC.SetArbitraryState(theSqlTransaction, new ParentReference(aRECO, "IDRECO___UID"), theStateId, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RDFC aRDFC = new RDFC();
                // Suggested-supplier rows follow the same state, selected through their
                // IDRDAC___UID reference to this record.
                if (!aRDFC.SetArbitraryState(theSqlTransaction, new ParentReference(this, "IDRDAC___UID"), theStateId, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Creazione ORDN da PREV Approvati
                WKF.Classes.STTO aSTTO = null;
                if (theStateId != null)
                {
                    // The STTO is read again here because this hook does not receive the one read
                    // in OnBeforeStateChanged.
                    aSTTO = new WKF.Classes.STTO
                    {
                        ID_RGD = theStateId
                    };
                    if (!aSTTO.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Orders are created on every entry into APPRV. Nothing here checks whether orders
                // were already created earlier.
                if (aSTTO != null && aSTTO.CODICE_TXC == "APPRV")
                {
                    Int32 aOrdiniCreati = 0;
                    // The order count is not used here. A false return, such as when the procedure
                    // is still missing, throws and fails the whole state change.
                    if (!CreaOrdiniDaPreventiviApprovati(theSqlTransaction, out aOrdiniCreati, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Generazione Numero Richiesta Acquisto
                if (this.NUMINPDA_TXC == null)
                {
                    string aNumero = null;
                    if (!GetNumeroInProceduraAcquisto(theSqlTransaction, out aNumero, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // A null result, when no matching procedure exists yet, leaves the field
                    // empty. A later state change then tries again.
                    if (aNumero != null)
                    {
                        this.NUMINPDA_TXC = aNumero;
                        // The new number is written with UpdateRaw, and only when a number was
                        // obtained.
                        if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Returns null with success when no matching procedure exists. Otherwise it builds the
        /// number from the procedure's NUMERO_ING and a three-digit position suffix.
        /// </summary>
        private bool GetNumeroInProceduraAcquisto(SqlTransaction theSqlTransaction, out string theNumero, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theNumero = null;
                PRCD aPRCD = null;
                // Passes the transaction through, so the procedure lookup and the count query see
                // the same state.
                if (!GetProceduraAcquisto(theSqlTransaction, out aPRCD, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (aPRCD != null)
                {
                    DataTable aDataTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(new GETALTRERDAPROCEDIMENTO
                    {
                        INPUT_ID_PROCEDIMENTO =
                        {
                            Value = aPRCD.ID_RGD
                        },
                        INPUT_ID_RDA =
                        {
                            Value = ID_RGD
                        }
                    }, theSqlTransaction, out aDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The suffix counts the other requests in the same procedure plus one. With
                    // procedure 42 and two others, the number is "00042.003".
                    String aSuffisso = (aDataTable.Rows.Count + 1).ToString("000");
                    // The padding is a minimum width only. Procedure 123456 with no other requests
                    // prints as "123456.001".
                    theNumero = aPRCD.NUMERO_ING.ToString("00000") + "." + aSuffisso;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theNumero = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Looks for the procedure among those attached to this record's workflow thread. It
        /// returns null with success for an unsaved record or when no procedure matches the fixed
        /// process id.
        /// </summary>
        public bool GetProceduraAcquisto(SqlTransaction theSqlTransaction, out PRCD thePRCD, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                // A request not yet saved has no RECO or thread, so it reports no procedure
                // instead of failing.
                if (this.RequireCreate())
                {
                    thePRCD = null;
                    return true;
                }
                // A passed transaction is used and left open. When none is passed, one is opened
                // here and committed or rolled back before returning.
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    RECO aRECO = new RECO() { ID_RGD = this.ID_RGD };
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    THRD aTHRD = null;
                    // The thread is taken from the RECO that shares this record's id.
                    if (!aRECO.GetThread(aSqlTransaction, out aTHRD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    List<PRCD> aPRCDList = null;
                    // GetProcedimenti returns the PRCD records for that thread, and the loop below
                    // filters them by IDPROC_UID in upper case.
                    if (!aTHRD.GetProcedimenti(aSqlTransaction, out aPRCDList, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    thePRCD = null;
                    // If several procedures match the fixed process id, the last one in the list
                    // wins.
                    foreach (PRCD aPRCD in aPRCDList)
                    {
                        // Procedura di base richiesta di acquisto
                        if (aPRCD.IDPROC_UID.ToUpper() == "DE5FA3DE-B100-4E14-B9AE-7CA8DE8A6B32")
                        {
                            thePRCD = aPRCD;
                        }
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    // Only a transaction opened here is rolled back. The exception is then
                    // rethrown, so the outer catch reports it with thePRCD set to null.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                thePRCD = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Creates purchase orders from the approved quotes of this request. For each order it
        /// creates rows, instalments, progress stages, a state record, and cost-centre accounting
        /// rows. Everything runs in one transaction. If none is passed, the method opens and
        /// commits its own, and any failure rolls back all orders created so far.
        /// </summary>
        public bool CreaOrdiniDaPreventiviApprovati(SqlTransaction theSqlTransaction, out Int32 theOrdiniCreati, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theOrdiniCreati = 0;
                theErrorMessage = null;
                // The same aSqlTransaction is passed to every step below, so all created orders,
                // rows, instalments, stages and accounting rows commit or roll back together.
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    PRCD aPRCD = null;
                    if (!GetProceduraAcquisto(aSqlTransaction, out aPRCD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Orders need the procedure to link against. Without it, the method gives up
                    // before reading anything else and returns a logical error rather than
                    // throwing.
                    if (aPRCD == null)
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(aSqlTransaction);
                        }
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile creare l'Ordine poiché la Procedura della Richiesta di Acquisto non è ancora stata generata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // RDCC rows are read once, before any order is built. They are used only at
                    // the end to split the accounting among the created orders.
                    RECO aRECO = new RECO();
                    aRECO.ID_RGD = this.ID_RGD;
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    DataTable aDataTableFornitori = new DataTable();
                    // GETLISTFORNITORIPREVENTIVIAPPR returns one row per supplier/contract pair.
                    // ID_CONTRATTO may be DBNull for quotes without a contract.
                    if (!SqlServerDriver.ReadCustomTable(new GETLISTFORNITORIPREVENTIVIAPPR()
                    {
                        INPUT_ID_RDA =
                        {
                            Value = ID_RGD
                        },
                    }, aSqlTransaction, out aDataTableFornitori, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    List<ORDN> aORDNList = new List<ORDN>();
                    // One order is built for each supplier/contract pair returned by the query. A
                    // null contract selects the query variant that matches quotes without a
                    // contract.
                    foreach (DataRow aDataRow in aDataTableFornitori.Rows)
                    {
                        String aIDForn = aDataRow["ID_FORNITORE"].ToString();
                        String aIDContr = null;
                        // A DBNull contract stays a null string, and that null is copied to the
                        // order's IDCNTRCN_UID as it is.
                        if (aDataRow["ID_CONTRATTO"] != DBNull.Value)
                        {
                            aIDContr = aDataRow["ID_CONTRATTO"].ToString();
                        }
                        FORN aFORN = new FORN();
                        aFORN.ID_RGD = aIDForn;
                        if (!aFORN.Read(aSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        CNTR aCNTR = null;
                        if (aIDContr != null)
                        {
                            aCNTR = new CNTR();
                            aCNTR.ID_RGD = aIDContr;
                            if (!aCNTR.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        DataTable aPREVDataTable = new DataTable();
                        if (aCNTR != null)
                        {
                            if (!SqlServerDriver.ReadCustomTable(new GETLISTPREVAPPRFORNITORE()
                            {
                                INPUT_ID_RDA =
                                {
                                    Value = ID_RGD
                                },
                                INPUT_ID_FORNITORE =
                                {
                                    Value = aFORN.ID_RGD
                                },
                                INPUT_ID_CONTRATTO =
                                {
                                    Value = aCNTR.ID_RGD
                                }
                            }, aSqlTransaction, out aPREVDataTable, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else
                        {
                            if (!SqlServerDriver.ReadCustomTable(new GETLISTPREVAPPRFORNITORENULL()
                            {
                                INPUT_ID_RDA =
                                {
                                    Value = ID_RGD
                                },
                                INPUT_ID_FORNITORE =
                                {
                                    Value = aFORN.ID_RGD
                                }                              
                            }, aSqlTransaction, out aPREVDataTable, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        // Totals are summed per supplier/contract pair over all its quotes. Two
                        // quotes with net 100 and 50 give an order IMPNETTO_IMP of 150, and
                        // likewise for VAT, VAT difference and total.
                        decimal aNetto = 0.00M;
                        decimal aIva = 0.00M;
                        decimal aDiffIva = 0.00M;
                        decimal aImporto = 0.00M;
                        List<ORRG> aORRGList = new List<ORRG>();
                        // SortedList keys must be unique. Each key starts with a new GUID, so
                        // instalments sharing a stage never collide, and they are created in the
                        // order of those random prefixes.
                        SortedList aOPAGList = new SortedList();
                        foreach (DataRow aPREVDataRow in aPREVDataTable.Rows)
                        {
                            // PREV
                            PREV aPREV = new PREV();
                            aPREV.LoadFromDataRow(aPREVDataRow);
                            aNetto += aPREV.IMPNETTO_IMP;
                            aIva += aPREV.IMPIVA_IMP;
                            aDiffIva += aPREV.DIFFIVA_IMP;
                            aImporto += aPREV.IMPTOTAL_IMP;
                            DataTable aPRRGDataTable = new DataTable();
                            // Quote rows come from the GETLISTRIGHEPREVENTIVIBYDATA query, while
                            // instalments come from the PPAG children of the quote.
                            if (!SqlServerDriver.ReadCustomTable(new GETLISTRIGHEPREVENTIVIBYDATA()
                            {
                                INPUT_ID_PREVENTIVO =
                                {
                                    Value = aPREV.ID_RGD
                                }
                            }, aSqlTransaction, out aPRRGDataTable, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            PPAG aPPAG = new PPAG();
                            DataTable aPPAGDataTable = new DataTable();
                            if (!aPPAG.Read(new BoundEntity.ParentReference(aPREV, "IDPREV___UID"), aPPAGDataTable, aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            foreach (DataRow aPRRGDataRow in aPRRGDataTable.Rows)
                            {
                                PRRG aPRRG = new PRRG();
                                aPRRG.LoadFromDataRow(aPRRGDataRow);
                                ORRG aORRG = new ORRG();
                                aORRG.CODICE_TXC = aPRRG.CODICE_TXC;
                                aORRG.DESCRIZ_TXX = aPRRG.DESCRIZ_TXX;
                                aORRG.IMPUNIT_IMP = aPRRG.IMPUNIT_IMP;
                                aORRG.QUANTITA_NMC = aPRRG.QUANTITA_NMC;
                                aORRG.CODICIVA_TXG = aPRRG.CODICIVA_TXG;
                                aORRG.DESCRIVA_TXG = aPRRG.DESCRIVA_TXG;
                                aORRG.RATEOIVA_ALI = aPRRG.RATEOIVA_ALI;
                                // The VAT and line totals start at zero. Only the rate and unit
                                // data are copied from the quote row.
                                aORRG.IVATOTAL_IMP = 0.00M;
                                aORRG.IMPTOTAL_IMP = 0.00M;
                                // IDPRRG_UID links each order row back to the quote row it was
                                // copied from.
                                aORRG.IDPRRG_UID = aPRRG.ID_RGD;
                                aORRGList.Add(aORRG);
                            }
                            foreach (DataRow aPPAGDataRow in aPPAGDataTable.Rows)
                            {
                                aPPAG = new PPAG();
                                aPPAG.LoadFromDataRow(aPPAGDataRow);
                                OPAG aOPAG = new OPAG();
                                // The id and the order stage start null. The stage is filled in
                                // only after the order and its OSAL records exist.
                                aOPAG.ID_RGD = null;
                                aOPAG.DTINIRIF_DTC = aPPAG.DTINIRIF_DTC;
                                aOPAG.DTFINRIF_DTC = aPPAG.DTFINRIF_DTC;
                                aOPAG.DTPAGAM_DTC = aPPAG.DTPAGAM_DTC;
                                aOPAG.MODFATT_TXC = aPPAG.MODFATT_TXC;
                                aOPAG.IDOSAL_UID = null;
                                aOPAG.IDTPAG_UID = aPPAG.IDTPAG_UID;
                                aOPAG.POSTICIP_SNG = aPPAG.POSTICIP_SNG;
                                aOPAG.PERMESI_ING = aPPAG.PERMESI_ING;
                                aOPAG.SALDESCR_TXG = aPPAG.SALDESCR_TXG;
                                aOPAG.IMPNETTO_IMP = aPPAG.IMPNETTO_IMP;
                                aOPAG.CODICIVA_TXG = aPPAG.CODICIVA_TXG;
                                aOPAG.DESCRIVA_TXG = aPPAG.DESCRIVA_TXG;
                                aOPAG.RATEOIVA_ALI = aPPAG.RATEOIVA_ALI;
                                aOPAG.IVATOTAL_IMP = 0.00M;
                                aOPAG.IMPORTO_IMP = 0.00M;
                                // IDPREVRF_UID keeps the source quote id on the order instalment.
                                aOPAG.IDPREVRF_UID = aPPAG.IDPREV_UID;
                                aOPAG.PREVIS_SNG = aPPAG.PREVIS_SNG;
                                //
                                String aKey = Guid.NewGuid().ToString() + "|";
                                // Only instalments with MODFATT_TXC "S" carry their quote stage id
                                // after the '|'. Every other instalment gets the literal NULL,
                                // which is never parsed.
                                if (aPPAG.MODFATT_TXC == "S")
                                {
                                    aKey += aPPAG.IDPSAL_UID;
                                }
                                else
                                {
                                    aKey += "NULL";
                                }
                                aOPAGList.Add(aKey, aOPAG);
                            }

                        }
                        // No order is created for a supplier whose approved quotes have no rows.
                        // Their amounts and instalments collected above are thrown away.
                        if (aORRGList.Count > 0)
                        {
                            // Crea Ordine
                            ORDN aORDN = new ORDN();
                            // The order header copies subject, reference and commission from this
                            // record, and the four totals summed above.
                            aORDN.OGGETTO_TXG = this.OGGETTO_TXG;
                            aORDN.RIFERIM_TXC = this.RIFERIM_TXC;
                            aORDN.IMPNETTO_IMP = aNetto;
                            aORDN.IMPIVA_IMP = aIva;
                            aORDN.DIFFIVA_IMP = aDiffIva;
                            aORDN.IMPORTO_IMP = aImporto;
                            aORDN.IDFORN_UID = aFORN.ID_RGD;
                            aORDN.IDCNTRCN_UID = aIDContr;
                            aORDN.IDCOMM_UID = this.IDCOMM_UID;
                            // The order must exist before its rows, instalments and stages, since
                            // all of them need aORDN.ID_RGD.
                            if (aORDN.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            aORDNList.Add(aORDN);
                            // The order's RECO shares the order id. It gives the thread that is
                            // linked to the procedure, and later the state read for the SREC.
                            RECO aRECOORDN = new RECO();
                            aRECOORDN.ID_RGD = aORDN.ID_RGD;
                            if (!aRECOORDN.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            THRD aTHRD = null;
                            if (!aRECOORDN.GetThread(aSqlTransaction, out aTHRD, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Collega Ordine Procedimento RDA
                            if (aPRCD != null)
                            {
                                // A PRMT joins the procedure to the new order's thread, which
                                // places the order inside the purchase procedure.
                                if (new PRMT
                                {
                                    IDPRCD_UID = aPRCD.ID_RGD,
                                    IDTHRD_UID = aTHRD.ID_RGD
                                }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                            // Creazione Righe Ordine
                            foreach (ORRG aORRG in aORRGList)
                            {
                                // Each prepared row gets the new order id just before its create.
                                aORRG.IDORDN_UID = aORDN.ID_RGD;
                                if (aORRG.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                            // Creazione Rate Ordine
                            SortedList aCORRELAZIONESALDESCR = new SortedList();
                            foreach (DictionaryEntry aKVP in aOPAGList)
                            {
                                String aKey = aKVP.Key.ToString();
                                OPAG aOPAG = (OPAG)aKVP.Value;
                                // Only instalments with MODFATT_TXC "S" are tied to an order
                                // stage. Every other instalment keeps a null IDOSAL_UID.
                                if (aOPAG.MODFATT_TXC == "S")
                                {
                                    // This recovers the stage id stored after the '|' in the key
                                    // built when the instalments were collected.
                                    String aIDPSAL = aKey.Split('|')[1];
                                    String aNewIDSOAL = null;
                                    // Several instalments can point to the same quote stage. One
                                    // OSAL is created per distinct stage (compared
                                    // case-insensitively) and then reused, so the order gets no
                                    // duplicate stages.
                                    if (!aCORRELAZIONESALDESCR.ContainsKey(aIDPSAL.ToUpper()))
                                    {
                                        PSAL aPSAL = new PSAL();
                                        aPSAL.ID_RGD = aIDPSAL;
                                        if (!aPSAL.Read(aSqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                        OSAL aOSAL = new OSAL
                                        {
                                            ID_RGD = null,
                                            DTSTIMA_DTC = aPSAL.DTSTIMA_DTC,
                                            DTEFFETT_DTC = aPSAL.DTEFFETT_DTC,
                                            DESCRIZ_TXX = aPSAL.DESCRIZ_TXX,
                                            IDORDN_UID = aORDN.ID_RGD
                                        };
                                        if (aOSAL.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }
                                        aNewIDSOAL = aOSAL.ID_RGD;

                                    }
                                    else
                                    {
                                        // A stage seen before reuses the OSAL id already created
                                        // for it.
                                        aNewIDSOAL = aCORRELAZIONESALDESCR[aIDPSAL.ToUpper()].ToString();
                                    }
                                    aOPAG.IDOSAL_UID = aNewIDSOAL;
                                    // The mapping is recorded only the first time a stage is seen,
                                    // using its upper-cased id as the key.
                                    if (!aCORRELAZIONESALDESCR.ContainsKey(aIDPSAL.ToUpper()))
                                    {
                                        aCORRELAZIONESALDESCR.Add(aIDPSAL.ToUpper(), aNewIDSOAL);
                                    }
                                }
                                // Every instalment, stage-based or not, is attached to the new
                                // order before it is created.
                                aOPAG.IDORDN_UID = aORDN.ID_RGD;
                                if (aOPAG.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                            // Firma Automatica e Avanzamento Stati Ordine
                            bool aMyOrder = false;
                            // The order's RECO is read again so that IDSTTOUL_UID reflects the
                            // order's state now. That value becomes the previous state in the SREC
                            // below.
                            if (!aRECOORDN.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // This RECO shares the procedure's id, so ownership is tested on the
                            // procedure record.
                            RECO aRECOPRCD = new RECO
                            {
                                ID_RGD = aPRCD.ID_RGD
                            };
                            if (!aRECOPRCD.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Ownership is checked on the procedure record, not on the new order.
                            if (!aRECOPRCD.CurrentUserIsOwner(aSqlTransaction, out aMyOrder, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // This is the order's starting state. If the current user owns the
                            // purchase procedure, it is swapped for a later state, depending on
                            // which order-draft permission the session passes first.
                            String aNewStateId = "0c8863d0-14d6-487c-a1d1-eed180d65c35";
                            if (aMyOrder)
                            {
                                if (SESS.TryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_BOZZA_INADG", "CREATE"))
                                {
                                    aNewStateId = "ef3a777d-1e30-45c0-851c-a6d6a5123ce8";
                                }
                                else if (SESS.TryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_BOZZA_RAPPR", "CREATE"))
                                {
                                    aNewStateId = "4d1635b6-e5aa-4be3-91c7-e53ccaa5d261";
                                }
                            }
                            // Writes the order's state transition from its current state to the
                            // chosen one. This happens for every order, whether or not the
                            // starting state was swapped.
                            if (new SREC
                            {
                                IDRECO_UID = aORDN.ID_RGD,
                                IDSTTOPR_UID = aRECOORDN.IDSTTOUL_UID,
                                IDSTTO_UID = aNewStateId,
                                MESALERT_TXX = null,
                                NOTE_TXX = null
                            }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    // Counts only the orders actually created. Suppliers whose quotes had no rows
                    // are not included.
                    theOrdiniCreati = aORDNList.Count;
                    // Creazione contabilizzazioni
                    if (theOrdiniCreati > 0 && aRDCCDataTable.Rows.Count > 0)
                    {
                        // Every order receives one FPCC per RDCC row, so 2 orders and 3 RDCC rows
                        // give 6 accounting records.
                        foreach (ORDN aORDN in aORDNList)
                        {
                            foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                            {
                                aRDCC = new RDCC();
                                aRDCC.LoadFromDataRow(aDataRow);
                                // Each FPCC scales the RDCC amount by the order's share of the
                                // approved total. With RDCC 300, IMPPRAPP_IMP 1000 and order 400,
                                // the amount is 300 / 1000 × 400 = 120. A zero IMPPRAPP_IMP makes
                                // the decimal division throw into the catch.
                                if (new FPCC
                                {
                                    ID_RGD = null,
                                    IMPORTO_IMP = aRDCC.IMPORTO_IMP / IMPPRAPP_IMP * aORDN.IMPORTO_IMP,
                                    IDEPER_UID = aRDCC.IDEPER_UID,
                                    IDCNCO_UID = aRDCC.IDCNCO_UID,
                                    IDCVOC_UID = aRDCC.IDCVOC_UID,
                                    IDRECO_UID = aORDN.ID_RGD
                                }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    // Rolls back only a transaction opened here, then rethrows. The outer catch
                    // then builds the ErrorMessage and resets the count to 0.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw e;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theOrdiniCreati = 0;
                //
                return false;
            }
        }

        /// <summary>
        /// Reads the value for OnBeforeCreate from the first cell of
        /// GETLASTRICHIESTAACQUISTONUMBER, on the create's transaction.
        /// </summary>
        private bool GetLastRDANumber(SqlTransaction theSqlTransaction, out Int64 theLastRDANumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                DataTable aResult = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTRICHIESTAACQUISTONUMBER(), theSqlTransaction, out aResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // This expects the query to return at least one row with a non-null Int64 in the
                // first column. Anything else throws and aborts the create.
                theLastRDANumber = (Int64)aResult.Rows[0][0];
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theLastRDANumber = 0;
                //
                return false;
            }
        }

        /// <summary>
        /// Loads each area budget row and calls AggiornaImportoOneriCentriDiCostoArea on it. No
        /// rows means nothing to update, and the method still returns success.
        /// </summary>
        private bool AggiornaImportiImpegnatiCentriCostoBudgetArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            //
            // Variazioni importi impegnati centri di costo budget area
            //
            try
            {
                // Logica principale
                theErrorMessage = null;
                DataTable aBUARDataTable = null;
                // With no saved table, the budget rows are read fresh, as on update. After a
                // delete, the snapshot taken in OnBeforeDelete is used instead.
                if (ourDataTable_BUAR == null)
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETBUDGETAREABYRDAC
                    {
                        INPUT_ID_RDAC =
                        {
                            Value = ID_RGD
                        }
                    }, theSqlTransaction, out aBUARDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    aBUARDataTable = ourDataTable_BUAR;
                }
                foreach (DataRow aBUARDataRow in aBUARDataTable.Rows)
                {
                    // Only the id is taken from each row, and the BUAR is read again in full
                    // before its amounts are recalculated.
                    String aBUARIDRGD = aBUARDataRow["ID_______RGD"].ToString();
                    BUAR aBUAR = new BUAR
                    {
                        ID_RGD = aBUARIDRGD
                    };
                    if (!aBUAR.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (!aBUAR.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Recomputes the two quote-based totals. Approved quotes with IMPTOTAL_IMP 600 and 400 and
        /// IMPORDIN_IMP 600 and 0 set IMPPRAPP_IMP to 1000 and IMPPRORD_IMP to 600.
        /// </summary>
        public bool AggiornaImportiDaPreventiviApprovati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                DataTable aResult = null;
                if (!SqlServerDriver.ReadCustomTable(new GETPREVENTIVIAPPROVATIRDA
                {
                    INPUT_ID_RDAC =
                    {
                        Value = ID_RGD
                    }
                }, theSqlTransaction, out aResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // With no approved quotes both sums are 0, which resets the stored totals if they
                // were non-zero.
                decimal aSommaPreventiviApprovatiRDA = 0.00M;
                decimal aSommaOrdinatoDaPreventivi = 0.00M;
                foreach (DataRow aDataRow in aResult.Rows)
                {
                    PREV aPREV = new PREV();
                    aPREV.LoadFromDataRow(aDataRow);
                    aSommaPreventiviApprovatiRDA += aPREV.IMPTOTAL_IMP;
                    aSommaOrdinatoDaPreventivi += aPREV.IMPORDIN_IMP;
                }
                // The request is rewritten only when the sums differ, so unchanged values do not
                // trigger the update hooks again.
                if (aSommaPreventiviApprovatiRDA != this.IMPPRAPP_IMP || aSommaOrdinatoDaPreventivi != this.IMPPRORD_IMP)
                {
                    this.IMPPRAPP_IMP = aSommaPreventiviApprovatiRDA;
                    this.IMPPRORD_IMP = aSommaOrdinatoDaPreventivi;
                    // The new totals are written through Update, on the caller's transaction. A
                    // failed update throws and returns false, while the new values stay on this
                    // instance.
                    if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Tells the UI whether the redistribution action should be offered. It reads through the
        /// overloads that take no transaction.
        /// </summary>
        public bool AbilitaRipartizioneScostamento(out bool theRisultato, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theRisultato = false;
                theErrorMessage = null;
                if (RequireCreate())
                {
                    return true;
                }
                RECO aRECO = new RECO();
                aRECO.ID_RGD = this.ID_RGD;
                if (!aRECO.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RDCC aRDCC = new RDCC();
                DataTable aRDCCDataTable = new DataTable();
                // With no RDCC rows the loop never runs, so the result stays false.
                if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow aRDCCDataRow in aRDCCDataTable.Rows)
                {
                    RDCC aRDCCLoop = new RDCC();
                    aRDCCLoop.LoadFromDataRow(aRDCCDataRow);
                    // Redistribution is offered as soon as one RDCC row has a zero quota. A
                    // request not yet saved always gets false.
                    if (aRDCCLoop.QUOTA_ALI == 0.00M)
                    {
                        theRisultato = true;
                        break;
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theRisultato = false;
                //
                return false;
            }
        }

        /// <summary>
        /// Redistributes the allocatable total across the RDCC rows of this request. Quota rows are
        /// recomputed from their percentage and period fraction. Quota-zero rows absorb the
        /// remaining gap. If no transaction is passed, the method opens its own and commits or
        /// rolls it back.
        /// </summary>
        public bool RipartisciScostamento(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Calcola scostamento
                //
                decimal aImportoTotaleAllocabile = 0.00M;
                // The total comes from the same priority order as the TELNEREX getter: ordered,
                // approved, then estimated.
                if (!TELNEREXGetImportoTotaleAllocabile(out aImportoTotaleAllocabile, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A zero total would spread nothing and could divide by zero. So it is rejected
                // before any transaction is opened.
                if (aImportoTotaleAllocabile == 0.00M)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eseguire una ripartizione perché tutti gli Importi utili per l'attribuzione sono pari a zero.");
                    return false;
                }
                // A passed transaction is shared with the caller. Otherwise one is opened here, so
                // all row updates commit or roll back together.
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    RECO aRECO = new RECO();
                    aRECO.ID_RGD = this.ID_RGD;
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // With no RDCC rows nothing is updated, but the transaction is still committed
                    // and the method succeeds.
                    if (aRDCCDataTable.Rows.Count > 0)
                    {
                        List<RDCC> aRDCCQuoteList = new List<RDCC>();
                        List<RDCC> aRDCCQuoteZeroList = new List<RDCC>();
                        decimal aSommaRDCCRigheImpegnate = 0.00M;
                        decimal aSommaRDCCRigheImpegnateQuotaZero = 0.00M;
                        // Every row's amount adds to aSommaRDCCRigheImpegnate, quota rows
                        // included. Only the quota-zero rows add to the divisor used in the second
                        // loop.
                        foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                        {
                            aRDCC = new RDCC();
                            aRDCC.LoadFromDataRow(aDataRow);
                            aSommaRDCCRigheImpegnate += aRDCC.IMPORTO_IMP;
                            if (aRDCC.QUOTA_ALI != 0.00M)
                            {
                                aRDCCQuoteList.Add(aRDCC);
                            }
                            else
                            {
                                aRDCCQuoteZeroList.Add(aRDCC);
                                aSommaRDCCRigheImpegnateQuotaZero += aRDCC.IMPORTO_IMP;
                            }
                        }
                        // This is what still has to be committed beyond the current amounts of all
                        // rows. The quota-zero rows share it in proportion to their present
                        // IMPORTO_IMP.
                        decimal aTotaleDaImpegnareTramiteQuoteZero = aImportoTotaleAllocabile - aSommaRDCCRigheImpegnate;
                        // Holds the running sum of every rounded amount written in both loops, so
                        // the final row can absorb the difference from the total.
                        decimal aResiduoCalcoloPositivo = 0.00M;
                        // Counts rows across both loops. It equals the table's row count only at
                        // the very last row processed.
                        int aCurrentNumeroRiga = 0;
                        foreach (RDCC aRDCCLoop in aRDCCQuoteList)
                        {
                            aCurrentNumeroRiga++;
                            // Each row with a non-zero quota gets total × QUOTA_ALI/100 ×
                            // FRAZNUM_ING/FRAZDEN_ING, rounded to 2 decimals. For example, 1000.00
                            // × 30/100 × 31/365 = 25.479…, which rounds to 25.48. A FRAZDEN_ING of
                            // zero makes the division throw, and the whole redistribution rolls
                            // back.
                            decimal aImportoRigaLoop = Math.Round(aImportoTotaleAllocabile * aRDCCLoop.QUOTA_ALI / 100.00M * (Decimal)aRDCCLoop.FRAZNUM_ING / (Decimal)aRDCCLoop.FRAZDEN_ING, 2);
                            aResiduoCalcoloPositivo += aImportoRigaLoop;
                            // The rounding remainder goes to the last row only when that row is in
                            // the quota list. This needs every RDCC row to have a non-zero quota.
                            // Otherwise the remainder falls to the quota-zero loop below.
                            if (aCurrentNumeroRiga == aRDCCDataTable.Rows.Count)
                            {
                                aImportoRigaLoop += aImportoTotaleAllocabile - aResiduoCalcoloPositivo;
                            }
                            // This flag is set only on quota rows, before their Update. The
                            // quota-zero rows are saved without it.
                            aRDCCLoop.ourRipartizioneManuale = true;
                            // The quota row's amount is replaced, not added to. Its previous
                            // amount has no effect on its new value.
                            aRDCCLoop.IMPORTO_IMP = aImportoRigaLoop;
                            if (aRDCCLoop.Update(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        // Quota-zero rows are processed after all quota rows, so the last row
                        // overall is a quota-zero row whenever any exists.
                        foreach (RDCC aRDCCLoop in aRDCCQuoteZeroList)
                        {
                            aCurrentNumeroRiga++;
                            // Each quota-zero row keeps its amount and adds its share of the gap:
                            // amount + amount/sumZero × gap. With rows 200 and 300 and a gap of
                            // 100, they become 240 and 360. If the quota-zero rows add up to zero,
                            // the division throws.
                            decimal aImportoRigaLoop = Math.Round(aRDCCLoop.IMPORTO_IMP / aSommaRDCCRigheImpegnateQuotaZero * aTotaleDaImpegnareTramiteQuoteZero + aRDCCLoop.IMPORTO_IMP, 2); ;
                            aResiduoCalcoloPositivo += aImportoRigaLoop;
                            // The row counter keeps going from the quota loop. So the last row
                            // overall takes total minus the sum of rounded amounts, and the rows
                            // add up exactly to the allocatable total.
                            if (aCurrentNumeroRiga == aRDCCDataTable.Rows.Count)
                            {
                                aImportoRigaLoop += aImportoTotaleAllocabile - aResiduoCalcoloPositivo;
                            }
                            aRDCCLoop.IMPORTO_IMP = aImportoRigaLoop;
                            if (aRDCCLoop.Update(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    // Commits only a transaction opened here. When the caller passed one, the
                    // updates stay pending until the caller commits.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Compares the request's reference amount with the total of its RDCC rows as a whole, not
        /// row by row. theUsaPercentuale tells the caller whether the two figures are percentages
        /// or currency.
        /// </summary>
        public bool CalcolaScostamentoImputazioniCC(SqlTransaction theSqlTransaction, out bool theUsaPercentuale, out decimal theTotaleImputazioni, out decimal theScostamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Logica principale
                //
                // Allo stato attuale di Richiesta di Acquisto (Stato BOZZA, non
                // correttamente consolidato con Stati successivi come FIRMATA,
                // APPROVATA, ...) abbiamo che alcune Quote RDCC potrebbero avere un
                // IMPORTO_IMP non ancora correttamente valorizzato. Tuttavia non
                // procediamo alla disamina su ogni singola RDCC ma contrapponiamo
                // l'IMPORTO_IMP di Budget con SUM(RDCC.IMPORTO_IMP) in maniera tale da
                // avere un risultato complessivo invece che frammentato.
                //
                theErrorMessage = null;
                theUsaPercentuale = false;
                theScostamento = 0.00M;
                theTotaleImputazioni = 0.00M;
                // Reads run in a transaction opened here when none is passed, and that transaction
                // is committed even though nothing is written.
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    RECO aRECO = new RECO();
                    aRECO.ID_RGD = this.ID_RGD;
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal aTotaleImputazioniCCInCurrency = 0.00M;
                    decimal aTotaleImputazioniCCInPercent = 0.00M;
                    // One pass sums both IMPORTO_IMP and QUOTA_ALI over all rows, so either unit
                    // is available for the comparison.
                    foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                    {
                        aRDCC = new RDCC();
                        aRDCC.LoadFromDataRow(aDataRow);
                        aTotaleImputazioniCCInCurrency += aRDCC.IMPORTO_IMP;
                        aTotaleImputazioniCCInPercent += aRDCC.QUOTA_ALI;
                    }
                    // Uses the same priority as TELNEREXGetImportoTotaleAllocabile. The gap is that
                    // amount minus the sum of cost-centre amounts. With 1000 and rows summing to
                    // 950, the gap is 50.
                    if (IMPPRORD_IMP != 0.00M)
                    {
                        theScostamento = IMPPRORD_IMP - aTotaleImputazioniCCInCurrency;                       
                    }
                    else if (IMPPRAPP_IMP != 0.00M)
                    {
                        theScostamento = IMPPRAPP_IMP - aTotaleImputazioniCCInCurrency;
                    }
                    else if (IMPSTIM_IMP != 0.00M)
                    {
                        theScostamento = IMPSTIM_IMP - aTotaleImputazioniCCInCurrency;
                    }
                    else
                    {
                        // With all three amounts at zero there is no money reference. The gap is
                        // then measured in percent against 100, e.g. rows at 60 and 30 leave 10.
                        theUsaPercentuale = true;
                        theScostamento = 100.00M - aTotaleImputazioniCCInPercent;
                    }
                    // The returned total is always in the same unit as the gap: percent when no
                    // money reference exists, currency otherwise.
                    if (theUsaPercentuale)
                    {
                        theTotaleImputazioni = aTotaleImputazioniCCInPercent;
                    }
                    else
                    {
                        theTotaleImputazioni = aTotaleImputazioniCCInCurrency;
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                // All three out values are reset on failure, so a caller cannot mistake a partial
                // result for a valid one.
                theUsaPercentuale = false;
                theScostamento = 0.00M;
                theTotaleImputazioni = 0.00M;
                //
                return false;
            }
        }

        /// <summary>
        /// Builds the area picker as id/name pairs. A new record lists the areas of the session
        /// user, while a saved one lists those of the owner on its RECO.
        /// </summary>
        public bool UIGetListaAree(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAree, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theDefaultValue = null;
                string aIDUser = null;
                if (RequireCreate())
                {
                    aIDUser = SESS.ActiveSession.IDUSER_UID;
                }
                else
                {
                    RECO aRECO = new RECO
                    {
                        ID_RGD = ID_RGD
                    };
                    if (!aRECO.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // For a saved record the RECO owner decides the list, not the person currently
                    // editing it.
                    aIDUser = aRECO.OWNER_OWN;
                }
                USER aUSER = new USER
                {
                    ID_RGD = aIDUser
                };
                if (!aUSER.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                DataTable aDataTable = new DataTable();
                // LISTAREEBYUSER runs without a transaction, with the user id just read.
                if (!SqlServerDriver.ReadCustomTable(new LISTAREEBYUSER
                {
                    INPUT_ID_USER =
                    {
                        Value = aUSER.ID_RGD
                    }
                }, out aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }               
                theListaAree = new List<KeyValuePair<object, string>>();
                bool aLastAreaFound = false;
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    AREA aAREA = new AREA();
                    aAREA.LoadFromDataRow(aDataRow);
                    theListaAree.Add(new KeyValuePair<object, string>(aAREA.ID_RGD, aAREA.NOME_TXG));
                    // Area ids are compared case-insensitively. The area already stored is
                    // appended even if the user no longer belongs to it, so the current value
                    // stays selectable.
                    if (IDAREA_UID != null && IDAREA_UID.ToLower() == aAREA.ID_RGD.ToLower())
                    {
                        aLastAreaFound = true;
                    }
                }
                // An area stored on the record but missing from the user's list is read and
                // appended at the end, so the current value still has a label.
                if (IDAREA_UID != null && aLastAreaFound == false)
                {
                    AREA aAREA = new AREA();
                    aAREA.ID_RGD = IDAREA_UID;
                    if (!aAREA.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaAree.Add(new KeyValuePair<object, string>(aAREA.ID_RGD, aAREA.NOME_TXG));
                }
                // A new request with a single available area gets it pre-selected.
                if (RequireCreate() && IDAREA_UID == null && theListaAree.Count == 1)
                {
                    theDefaultValue = theListaAree[0].Key;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theListaAree = null;
                theDefaultValue = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Builds the delivery-place picker from the active places, then appends a stored place
        /// that is no longer active, and finally the null "Altro" entry.
        /// </summary>
        public bool UIGetListaLuoghiConsegna(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaLuoghiConsegna, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theDefaultValue = null;
                DataTable aDataTable = new DataTable();
                // The query takes no parameters and runs without a transaction.
                if (!SqlServerDriver.ReadCustomTable(new LISTLUOGHICONSEGNAATTIVI
                {
                },  out aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theListaLuoghiConsegna = new List<KeyValuePair<object, string>>();
                bool aLastColFound = false;
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    CLUO aCLUO = new CLUO();
                    aCLUO.LoadFromDataRow(aDataRow);
                    theListaLuoghiConsegna.Add(new KeyValuePair<object, string>(aCLUO.ID_RGD, aCLUO.NOME_TXG));
                    if (IDCLUO_UID != null && IDCLUO_UID.ToLower() == aCLUO.ID_RGD.ToLower())
                    {
                        aLastColFound = true;
                    }
                    // If several places are marked default, the last one read wins.
                    if (aCLUO.PREDEFIN_SNG)
                    {
                        theDefaultValue = aCLUO.ID_RGD;
                    }
                }
                // Like the area list, a stored place missing from the active list is read and
                // appended, so the saved value keeps its name in the picker.
                if (IDCLUO_UID != null && aLastColFound == false)
                {
                    CLUO aCLUO = new CLUO();
                    aCLUO.ID_RGD = IDCLUO_UID;
                    if (!aCLUO.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaLuoghiConsegna.Add(new KeyValuePair<object, string>(aCLUO.ID_RGD, aCLUO.NOME_TXG));
                }
                // The null "Altro" entry stands for "no listed place". The user then types
                // CONSLUOG_TXX, which Validate requires.
                theListaLuoghiConsegna.Add(new KeyValuePair<object, string>(null, "Altro"));
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theListaLuoghiConsegna = null;
                theDefaultValue = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Builds a lump-sum quote for the single suggested supplier: a quote header with zero
        /// amounts, one row at IMPSTIM_IMP, then the residual instalment. Everything runs in one
        /// transaction.
        /// </summary>
        public bool CreaPreventivoACorpo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                ErrorMessage aErrorMessage = null;
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (aSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    // An unsaved record fails before anything is written. The thrown message
                    // reaches the outer catch as an exception, after any own transaction has been
                    // rolled back.
                    if (this.RequireCreate())
                    {
                        throw new ErrorMessageException(new ErrorMessage("Prima di poter procedere occorre salvare la Richiesta di Acquisto.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    RDFC aRDFC = new RDFC();
                    DataTable aDataTableRDFC = new DataTable();
                    if (!aRDFC.Read(new BoundEntity.ParentReference(this, "IDRDAC___UID"), aDataTableRDFC, aSqlTransaction, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // A lump-sum quote needs exactly one suggested supplier and a non-zero
                    // estimate. It is built as a single row with quantity 1 at the estimated
                    // price.
                    if (aDataTableRDFC.Rows.Count == 0)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Prima di poter procedere occorre inserire un Fornitore consigliato nell'apposita lista.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    if (aDataTableRDFC.Rows.Count > 1)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Impossibile procedere. Esiste più di un Fornitore consigliato nell'apposita lista.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    // A zero estimate is refused because it would become the unit price of the
                    // only row.
                    if (aDataTableRDFC.Rows.Count == 1 && this.IMPSTIM_IMP == 0.000000M)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Prima di poter procedere occorre inserire un Importo stimato.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    aRDFC = new RDFC();
                    aRDFC.LoadFromDataRow(aDataTableRDFC.Rows[0]);
                    FORN aFORN = new FORN();
                    aFORN.ID_RGD = aRDFC.IDFORN_UID;
                    if (!aFORN.Read(aSqlTransaction, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // The header amounts start at 0 and are not set from the estimate here. The
                    // quote is read again after its row is created.
                    PREV aPREV = new PREV();
                    aPREV.ID_RGD = null;
                    aPREV.NUMERO_TXC = null;
                    aPREV.DATA_DTC = null;
                    aPREV.DATAFVAL_DTC = null;
                    aPREV.DESCRIZ_TXX = this.DESCRIZ_TXX;
                    aPREV.IMPTOTAL_IMP = 0.00M;
                    aPREV.IMPORDIN_IMP = 0.00M;
                    aPREV.IMPNETTO_IMP = 0.00M;
                    aPREV.IMPIVA_IMP = 0.00M;
                    aPREV.DIFFIVA_IMP = 0.00M;
                    aPREV.FORNOPRE_SNG = false;
                    aPREV.FORNDESC_TXX = null;
                    aPREV.IDFORN_UID = aRDFC.IDFORN_UID;
                    aPREV.IDPROT_UID = null;
                    aPREV.IDCNTR_UID = null;
                    aPREV.IDRDAC_UID = this.ID_RGD;
                    // The quote must exist first, because the row references aPREV.ID_RGD and the
                    // VAT lookup is a method of the quote.
                    if (aPREV.Create(aSqlTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    String aCodIva = null;
                    // The VAT code is obtained by passing the supplier record and the estimated
                    // amount to the quote.
                    if (!aPREV.GetCodiceIvaFornitoreImporto(aSqlTransaction, aFORN, this.IMPSTIM_IMP, out aCodIva, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    Decimal aIVAPercentuale = 0.00M;
                    String aIVADescrizione = null;
                    FACI aFACI = new FACI();
                    DataTable aDataTableFACI = new DataTable();
                    // FACI is read with an empty parent reference and then filtered in memory by
                    // VAT code.
                    if (!aFACI.Read(new BoundEntity.ParentReference(null, null), aDataTableFACI, aSqlTransaction, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // Quotes in the VAT code are doubled for the DataTable filter. Unless exactly
                    // one VAT entry matches, the rate stays 0 and the description null.
                    DataRow[] aDataRows = aDataTableFACI.Select("CODIVA___TXG = '" + aCodIva?.Replace("'", "''") + "'");
                    if (aDataRows.Length == 1)
                    {
                        FACI aFACILoop = new FACI();
                        aFACILoop.LoadFromDataRow(aDataRows[0]);
                        aIVAPercentuale = aFACILoop.ALIQIVA_ALI;
                        aIVADescrizione = aFACILoop.DECSRIVA_TXG;
                    }
                    PRRG aPRRG = new PRRG();
                    aPRRG.ID_RGD = null;
                    aPRRG.CODICE_TXC = null;
                    aPRRG.DESCRIZ_TXX = this.DESCRIZ_TXX;
                    aPRRG.IMPUNIT_IMP = this.IMPSTIM_IMP;
                    // Quantity 1 at the estimate, so an estimate of 1200 gives a row of 1 × 1200.
                    // Its VAT and line totals are written as 0 here.
                    aPRRG.QUANTITA_NMC = 1.00M;
                    aPRRG.IMPTOTAL_IMP = 0.00M;
                    aPRRG.CODICIVA_TXG = aCodIva;
                    aPRRG.DESCRIVA_TXG = aIVADescrizione;
                    aPRRG.RATEOIVA_ALI = aIVAPercentuale;
                    aPRRG.IVATOTAL_IMP = 0.00M;
                    aPRRG.IDPREV_UID = aPREV.ID_RGD;
                    if (aPRRG.Create(aSqlTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // The quote is re-read after its row is saved, so that the residual-payment
                    // instalment is computed from current totals.
                    if (!aPREV.Read(aSqlTransaction, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    // Called on the re-read quote, so the residual instalment uses the totals as
                    // they stand after the row was saved.
                    if (!aPREV.CreaPagamentoImportoResiduo(aSqlTransaction, out aErrorMessage))
                    {
                        throw new ErrorMessageException(aErrorMessage);
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw e;
                }
                // OK
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Returns the part of the reference amount still available for percentage-based rows.
        /// </summary>
        public bool GetImportoFrazionabile(SqlTransaction theSqlTransaction, out decimal theImportoFrazionabile, out ErrorMessage theErrorMessage)
        {
            // Uses the same priority as the other reference-amount methods. With reference 1000
            // and quota-zero rows of 200 and 300, it returns 500.
            try
            {
                theErrorMessage = null;
                theImportoFrazionabile = 0.00M;
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                //
                // Logica principale
                //
                try
                {
                    RECO aRECO = new RECO();
                    aRECO.ID_RGD = this.ID_RGD;
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal aTotaleImputazioniCCInCurrencyFrazionabile = 0.00M;
                    foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                    {
                        aRDCC = new RDCC();
                        aRDCC.LoadFromDataRow(aDataRow);
                        // Only quota-zero rows count as already fixed. The frazionabile amount is
                        // the reference amount minus their sum. With all three reference amounts
                        // at zero, it stays 0.
                        if (aRDCC.QUOTA_ALI == 0)
                        {
                            aTotaleImputazioniCCInCurrencyFrazionabile += aRDCC.IMPORTO_IMP;
                        }
                    }
                    // The first non-zero amount in the order ordered, approved, estimated is the
                    // base. The result can be negative when the fixed rows exceed it.
                    if (IMPPRORD_IMP != 0.00M)
                    {
                        theImportoFrazionabile = IMPPRORD_IMP - aTotaleImputazioniCCInCurrencyFrazionabile;
                    }
                    else if (IMPPRAPP_IMP != 0.00M)
                    {
                        theImportoFrazionabile = IMPPRAPP_IMP - aTotaleImputazioniCCInCurrencyFrazionabile;
                    }
                    else if (IMPSTIM_IMP != 0.00M)
                    {
                        theImportoFrazionabile = IMPSTIM_IMP - aTotaleImputazioniCCInCurrencyFrazionabile;
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theImportoFrazionabile = 0.00M;
                //
                return false;
            }
        }

        /// <summary>
        /// Creates one RDCC row per period covered by the given month/year range. Each row has the
        /// same quota, cost centre and cost item, zero amount, and that period's day fraction.
        /// </summary>
        public bool CreaRipartizionePluriennale(SqlTransaction theSqlTransaction, int theMeseInizio, int theAnnoInizio, int theMeseFine, int theAnnoFine, decimal theQuotaRDCC, string theIdCentroCosto, string theIdVoceCosto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    // Calcola primo e ultimo periodo coinvolti dato mese e anno date inizio e fine.
                    // Per ogni periodo ne conta i giorni.
                    SortedList aResult = null;
                    // The periods and their day counts come from a static RDCC helper, on the same
                    // transaction as the inserts.
                    if (!RDCC.GetStaticPeriodiFrazionamento(aSqlTransaction, theMeseInizio, theAnnoInizio, theMeseFine, theAnnoFine, out aResult, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Each entry maps a period id to "days in range|days in period". These become
                    // FRAZNUM_ING and FRAZDEN_ING of a new RDCC row. The amounts start at zero and
                    // are filled in by a later redistribution.
                    if (aResult != null)
                    {
                        // Inserisce nuovo record per ogni periodo.
                        foreach (DictionaryEntry aKVP in aResult)
                        {
                            String aIdPeriodo = aKVP.Key.ToString();
                            string[] aValore = aKVP.Value.ToString().Split('|');
                            // A value "31|365" gives FRAZNUM_ING 31 and FRAZDEN_ING 365. A
                            // non-numeric part makes Convert.ToInt32 throw, and the whole creation
                            // rolls back.
                            int aFraz = Convert.ToInt32(aValore[0]);
                            int aTotaleGiorni = Convert.ToInt32(aValore[1]);
                            // IDRECO_UID takes this record's id, since the RECO shares it and RDCC
                            // rows hang off the RECO.
                            if (new RDCC
                            {
                                ID_RGD = null,
                                IMPORTO_IMP = 0.00M,
                                QUOTA_ALI = theQuotaRDCC,
                                FRAZNUM_ING = aFraz,
                                FRAZDEN_ING = aTotaleGiorni,
                                AUTCCNEG_SNG = false,
                                IDEPER_UID = aIdPeriodo,
                                IDCNCO_UID = theIdCentroCosto,
                                IDCVOC_UID = theIdVoceCosto,
                                IDDOCAPP_UID = null,
                                IDRECO_UID = this.ID_RGD
                            }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        #region UserInterface Events

        /// <summary>
        /// Returns the twelve months keyed 1 to 12 with Italian names, and no default value.
        /// </summary>
        public bool UIGetListaMesi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMesi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMesi = new List<KeyValuePair<object, string>>();
                theListaMesi.Add(new KeyValuePair<object, string>(1, "Gennaio"));
                theListaMesi.Add(new KeyValuePair<object, string>(2, "Febbraio"));
                theListaMesi.Add(new KeyValuePair<object, string>(3, "Marzo"));
                theListaMesi.Add(new KeyValuePair<object, string>(4, "Aprile"));
                theListaMesi.Add(new KeyValuePair<object, string>(5, "Maggio"));
                theListaMesi.Add(new KeyValuePair<object, string>(6, "Giugno"));
                theListaMesi.Add(new KeyValuePair<object, string>(7, "Luglio"));
                theListaMesi.Add(new KeyValuePair<object, string>(8, "Agosto"));
                theListaMesi.Add(new KeyValuePair<object, string>(9, "Settembre"));
                theListaMesi.Add(new KeyValuePair<object, string>(10, "Ottobre"));
                theListaMesi.Add(new KeyValuePair<object, string>(11, "Novembre"));
                theListaMesi.Add(new KeyValuePair<object, string>(12, "Dicembre"));
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theListaMesi = null;
                theDefaultValue = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Lists years derived from the EPER periods, taken in ascending start-date order, for a
        /// year picker with no default.
        /// </summary>
        public bool UIGetListaAnniPeriodi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiPagamento = new List<KeyValuePair<object, string>>();
                DataTable aDataTable = new DataTable();
                EPER aEPER_ANNO = new EPER();
                // EPER is read with an empty parent reference, without a transaction, then sorted
                // in memory by start date.
                if (!aEPER_ANNO.Read(new BoundEntity.ParentReference(null, ""), aDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                DateTime? aDataCorrente = null;
                if (!SqlServerDriver.GetServerDate(out aDataCorrente, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // An empty filter with a sort expression returns all rows ordered by DATAINIZ_DTC.
                foreach (DataRow aDataRow in aDataTable.Select("", "DATAINIZ_DTC ASC"))
                {
                    EPER aEPERLoop = new EPER();
                    aEPERLoop.LoadFromDataRow(aDataRow);
                    DateTime? aDataInizioLoop = aEPERLoop.DATAINIZ_DTC;
                    DateTime? aDataFineLoop = aEPERLoop.DATAFINE_DTC;
                    {
                        // Both dates are read through .Value, so a period with a null date throws
                        // and the whole list fails.
                        int aDaySI = aDataInizioLoop.Value.Day;
                        int aMonthSI = aDataInizioLoop.Value.Month;
                        int aYearSI = aDataInizioLoop.Value.Year;

                        int aDayEP = aDataFineLoop.Value.Day;
                        int aMonthEP = aDataFineLoop.Value.Month;
                        int aYearEP = aDataFineLoop.Value.Year;
                        // Only periods running from 1 January to 31 December are listed as years.
                        if (aDaySI == 1 && aMonthSI == 1 && aDayEP == 31 && aMonthEP == 12)
                        {
                            theListaTipiPagamento.Add(new KeyValuePair<object, string>(aYearSI, aYearSI.ToString()));
                        }
                    }
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Reads this record's attachments on the given transaction, or on its own one, and returns
        /// them as FPTR objects loaded from the result rows.
        /// </summary>
        private bool GetFilesAllegati(SqlTransaction theSqlTransaction, out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                DataTable aFilesDTT = new DataTable();
                try
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETFILESALLEGATIRDA()
                    {
                        INPUT_ID =
                        {
                            Value = ID_RGD
                        }
                    }, aSqlTransaction, out aFilesDTT, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw;
                }
                // The rows are turned into objects only after the query's transaction part has
                // finished. An empty result gives an empty list, not null.
                theFiles = new List<FPTR>();
                foreach (DataRow aFilesDataRow in aFilesDTT.Rows)
                {
                    FPTR aFPTR = new FPTR();
                    aFPTR.LoadFromDataRow(aFilesDataRow);
                    theFiles.Add(aFPTR);
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theFiles = null;
                //
                return false;
            }
        }

        /// <summary>
        /// Copies this record one year forward: header, attachments, RDCC rows on the following
        /// periods, suggested suppliers and approved quotes with their children. Every check runs
        /// before any insert.
        /// </summary>
        public bool DuplicaRDASuProssimoPeriodo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Prima di poter procedere occorre salvare l'attuale Richiesta di Acquisto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    RECO aRECO = new RECO();
                    aRECO.ID_RGD = this.ID_RGD;
                    if (!aRECO.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECO, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Duplication needs at least one cost-centre row to find the periods for next
                    // year.
                    if (aRDCCDataTable.Rows.Count == 0)
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(aSqlTransaction);
                        }
                        theErrorMessage = new ErrorMessage("l'RDA non contiene nessun riferimento a Centri di Costo. Impossibile identificare periodi.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // Both tables use lowercase period ids. One collects periods with no
                    // successor, and the other maps each period to the id of the matching period a
                    // year later.
                    Hashtable aHashtablePeriodiMancanti = new Hashtable();
                    Hashtable aCorrelazionePeriodi = new Hashtable();
                    EPER aEPER = null;
                    foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                    {
                        aRDCC = new RDCC();
                        aRDCC.LoadFromDataRow(aDataRow);
                        aEPER = new EPER();
                        aEPER.ID_RGD = aRDCC.IDEPER_UID;
                        if (!aEPER.Read(aSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        DataTable aDataTable = new DataTable();
                        // Looks up the period that follows by one year, using the source period's
                        // start and end dates.
                        if (!SqlServerDriver.ReadCustomTable(new GETPERIODOANNOSUCCESSIVO()
                        {
                            INPUT_DATA_INIZIO =
                            {
                                Value = aEPER.DATAINIZ_DTC
                            },
                            INPUT_DATA_FINE =
                            {
                                Value = aEPER.DATAFINE_DTC
                            }
                        }, aSqlTransaction, out aDataTable, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Every source period must have exactly one matching period a year later.
                        // Otherwise it is collected and reported, and nothing is created.
                        if (aDataTable.Rows.Count != 1)
                        {                            
                            if (!aHashtablePeriodiMancanti.ContainsKey(aEPER.ID_RGD.ToLower()))                       
                            {
                                aHashtablePeriodiMancanti.Add(aEPER.ID_RGD.ToLower(), aEPER);
                            }
                            continue;                        
                        }
                        else
                        {                            
                            EPER aEPERNext = new EPER();
                            aEPERNext.LoadFromDataRow(aDataTable.Rows[0]);
                            if (!aCorrelazionePeriodi.ContainsKey(aEPER.ID_RGD.ToLower()))
                            {
                                aCorrelazionePeriodi.Add(aEPER.ID_RGD.ToLower(), aEPERNext.ID_RGD.ToLower());
                            }
                            DataTable aCCDataTabel = new DataTable();
                            // Checks that a budget exists for the same cost centre and cost item
                            // in the following period.
                            if (!SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOBYVOCECOSTO()
                            {
                                INPUT_ID_CENTROCOSTO =
                                {
                                    Value = aRDCC.IDCNCO_UID
                                },
                                INPUT_ID_VOCECOSTO =
                                {
                                    Value = aRDCC.IDCVOC_UID
                                },
                                INPUT_ID_PERIODO =
                                {
                                    Value = aEPERNext.ID_RGD
                                }
                            }, aSqlTransaction, out aCCDataTabel, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // The next-year period also needs exactly one budget for the same cost
                            // centre and cost item. The first one missing stops the process with a
                            // message naming it.
                            if (aCCDataTabel.Rows.Count != 1)
                            {
                                CNCO aCNCOMancante = new CNCO();
                                aCNCOMancante.ID_RGD = aRDCC.IDCNCO_UID;
                                if (!aCNCOMancante.Read(aSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                CVOC aVOCMancante = new CVOC();
                                aVOCMancante.ID_RGD = aRDCC.IDCVOC_UID;
                                if (!aVOCMancante.Read(aSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                String aStringhe = "Per poter procedere occorre preparare un Budget con i seguenti parametri:" + Environment.NewLine;
                                aStringhe += "Centro di Costo: " + aCNCOMancante.NOME_TXG + Environment.NewLine;
                                aStringhe += "Periodo: " + aEPERNext.NOME_TXG + Environment.NewLine;
                                aStringhe += "Voce di Costo del SubBudget: " + aVOCMancante.NOME_TXG;
                                if (theSqlTransaction == null)
                                {
                                    SqlServerDriver.RollbackTransaction(aSqlTransaction);
                                }
                                theErrorMessage = new ErrorMessage(aStringhe);
                                return false;
                            }

                        }
                    }
                    // Reached only if every budget was found. All periods with no successor are
                    // reported together, one name per line, and nothing is created.
                    if (aHashtablePeriodiMancanti.Count > 0)
                    {
                        String aStringhe = "Per poter procedere occorre preparare i Periodi successivi di un anno ai seguenti:" + Environment.NewLine;
                        foreach (DictionaryEntry aKVP in aHashtablePeriodiMancanti)
                        {
                            String aKey = aKVP.Key.ToString();
                            EPER aEPERVALUE = (EPER)aKVP.Value;
                            aStringhe += aEPERVALUE.NOME_TXG + Environment.NewLine;
                        }
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(aSqlTransaction);
                        }
                        theErrorMessage = new ErrorMessage(aStringhe);
                        return false;
                    }
                    //CreaRDA
                    //
                    DateTime? aConsDataDTCOld = this.CONSDATA_DTC;
                    // This value is always null. The ternaries below use it for dates that were
                    // null, so a null date stays null on every copy.
                    DateTime? aConsDataDTCNew = null;
                    DateTime? aConsDTFNDTCOld = this.CONSDTFN_DTC;
                    DateTime? aConsDTFNDTCNew = null;
                    // The copy starts with no reference, number, order or commission. The delivery
                    // dates move forward one year, and a null date stays null.
                    RDAC aRDAC = new RDAC
                    {
                        ID_RGD = null,
                        RIFERIM_TXC = null,
                        NUMERO_ING = 0,
                        NUMINPDA_TXC = null,
                        DESCRIZ_TXX = this.DESCRIZ_TXX,
                        OGGETTO_TXG = this.OGGETTO_TXG,
                        IMPSTIM_IMP = this.IMPSTIM_IMP,
                        OUTBUDG_SNG = this.OUTBUDG_SNG,
                        RICHPREV_SNG = this.RICHPREV_SNG,                        
                        CONSDATA_DTC = aConsDataDTCOld.HasValue ? aConsDataDTCOld.Value.AddYears(1) : aConsDataDTCNew,
                        CONSDTFN_DTC = aConsDTFNDTCOld.HasValue ? aConsDTFNDTCOld.Value.AddYears(1) : aConsDTFNDTCNew,
                        CONSLUOG_TXX = this.CONSLUOG_TXX,
                        FORNDESC_TXX = this.FORNDESC_TXX,
                        DTNODETE_SNG = this.DTNODETE_SNG,
                        IDCLUO_UID = this.IDCLUO_UID,
                        IDAREA_UID = this.IDAREA_UID,
                        IDCOMM_UID = null,
                        IDORDN_UID = null,
                    };
                    // The copy is created first, because its id is the parent of everything cloned
                    // after it.
                    if (aRDAC.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //
                    // PRELEVA DOCUMENTI ALLEGATI
                    //
                    List<FPTR> aFilesList = null;
                    // GetFilesAllegati receives this transaction, so it neither commits nor rolls
                    // back on its own.
                    if (!GetFilesAllegati(aSqlTransaction, out aFilesList, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (FPTR aFPTR in aFilesList)
                    {
                        FPTR aFPTRNuovo = null;
                        // Each attachment is prepared under the new record's id with the tag ALRD.
                        // It is not followed by a Complete call.
                        if (!FPTR.Prepare(aSqlTransaction, aRDAC.ID_RGD, "ALRD", aFPTR.IDFILE_UID, out aFPTRNuovo, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    // CREAZIONE CENTRI COSTO
                    foreach (DataRow aDataRow in aRDCCDataTable.Rows)
                    {
                        aRDCC = new RDCC();
                        aRDCC.LoadFromDataRow(aDataRow);
                        String aIDEPERNuovo = null;
                        // A row's period is mapped to its successor. This always succeeds here,
                        // because any unmapped period has already caused a return.
                        if (aCorrelazionePeriodi.ContainsKey(aRDCC.IDEPER_UID.ToLower()))
                        {
                            aIDEPERNuovo = aCorrelazionePeriodi[aRDCC.IDEPER_UID.ToLower()].ToString();
                        }
                        FPTR aFPTR = null;
                        RDCC aRDCCNuovo = new RDCC
                        {
                            ID_RGD = null,
                            IDRECO_UID = aRDAC.ID_RGD,
                            IDEPER_UID = aIDEPERNuovo,
                            IDCNCO_UID = aRDCC.IDCNCO_UID,
                            IDCVOC_UID = aRDCC.IDCVOC_UID,
                            ARROTOND_IMP = aRDCC.ARROTOND_IMP,
                            IMPORTO_IMP = aRDCC.IMPORTO_IMP,
                            QUOTA_ALI = aRDCC.QUOTA_ALI,
                            AUTCCNEG_SNG = aRDCC.AUTCCNEG_SNG,
                            FRAZDEN_ING = aRDCC.FRAZDEN_ING,
                            FRAZNUM_ING = aRDCC.FRAZNUM_ING
                        };
                        //
                        if (aRDCC.IDDOCAPP_UID == null)
                        {
                            aRDCCNuovo.IDDOCAPP_UID = null;
                        }
                        else
                        {
                            FPTR aFPTRPrec = new FPTR
                            {
                                ID_RGD = aRDCC.IDDOCAPP_UID
                            };
                            if (!aFPTRPrec.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Each supporting document is prepared against the new row. It is
                            // completed only after the row exists, since completion needs the
                            // row's id.
                            if (!FPTR.Prepare(aSqlTransaction, aRDCCNuovo, "IDDOCAPP_UID", aFPTRPrec.IDFILE_UID, out aFPTR, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            aRDCCNuovo.IDDOCAPP_UID = aFPTR.ID_RGD;
                        }
                        if (aRDCCNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (aFPTR != null)
                        {
                            if (!aFPTR.Complete(aSqlTransaction, aRDCCNuovo, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    // CREAZIONE FORNITORI CONSIGLIATI
                    RDFC aRDFC = new RDFC();
                    DataTable aRDFCDataTable = new DataTable();
                    // Suggested suppliers are copied one for one onto the new record.
                    if (!aRDFC.Read(new BoundEntity.ParentReference(this, "IDRDAC___UID"), aRDFCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow aDataRow in aRDFCDataTable.Rows)
                    {
                        aRDFC = new RDFC();
                        aRDFC.LoadFromDataRow(aDataRow);
                        if (new RDFC
                        {
                            ID_RGD = null,
                            IDFORN_UID = aRDFC.IDFORN_UID,
                            IDRDAC_UID = aRDAC.ID_RGD
                        }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    // CREAZIONE PREVENTIVI APPROVATI RDA
                    DataTable aPREVDataTable = null;
                    // Only approved quotes are copied. Other quotes of this record stay behind.
                    if (!SqlServerDriver.ReadCustomTable(new GETPREVENTIVIAPPROVATIRDA()
                    {
                        INPUT_ID_RDAC =
                        {
                            Value = this.ID_RGD
                        }
                    }, aSqlTransaction, out aPREVDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //
                    // CREAZIONE PREVENTIVI APPROVATI
                    //
                    foreach (DataRow aDataRow in aPREVDataTable.Rows)
                    {
                        PREV aPREV = new PREV();
                        aPREV.LoadFromDataRow(aDataRow);
                        // RECUPERO ID COMPONENTI ALLEGATI
                        List<FPTR> aFPTRList = null;
                        // The source quote's attachments are gathered before the new quote exists,
                        // then prepared under it with the tag ALPR.
                        if (!aPREV.GetFilesAllegati(aSqlTransaction, out aFPTRList, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // INSERIMENTO PREVENTIVO
                        PSAL aPSAL = new PSAL();
                        DataTable aPSALDataTable = new DataTable();
                        if (!aPSAL.Read(new BoundEntity.ParentReference(aPREV, "IDPREV___UID"), aPSALDataTable, aSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        PPAG aPPAG = new PPAG();
                        DataTable aPPAGDataTable = new DataTable();
                        if (!aPPAG.Read(new BoundEntity.ParentReference(aPREV, "IDPREV___UID"), aPPAGDataTable, aSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        PRRG aPRRG = new PRRG();
                        DataTable aPRRGDataTable = new DataTable();
                        if (!aPRRG.Read(new BoundEntity.ParentReference(aPREV, "IDPREV___UID"), aPRRGDataTable, aSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        DateTime? aPrevDataDTC = aPREV.DATA_DTC;
                        DateTime? aPrevDataFvaldTC = aPREV.DATAFVAL_DTC;
                        // Approved quotes are copied with their dates moved forward one year.
                        // Amounts are kept, and the attachments, stages, instalments and rows are
                        // cloned.
                        PREV aPREVNuovo = new PREV
                        {
                            ID_RGD = null,
                            NUMERO_TXC = aPREV.NUMERO_TXC,
                            DATA_DTC = aPrevDataDTC.HasValue ? aPrevDataDTC.Value.AddYears(1) : aConsDataDTCNew,
                            DESCRIZ_TXX = aPREV.DESCRIZ_TXX,
                            IMPTOTAL_IMP = aPREV.IMPTOTAL_IMP,
                            DATAFVAL_DTC = aPrevDataFvaldTC.HasValue ? aPrevDataFvaldTC.Value.AddYears(1) : aConsDataDTCNew,
                            FORNOPRE_SNG = aPREV.FORNOPRE_SNG,
                            FORNDESC_TXX = aPREV.FORNDESC_TXX,
                            IMPNETTO_IMP = aPREV.IMPNETTO_IMP,
                            IMPIVA_IMP = aPREV.IMPIVA_IMP,
                            DIFFIVA_IMP = aPREV.DIFFIVA_IMP,
                            IDPROT_UID = aPREV.IDPROT_UID,
                            IDFORN_UID = aPREV.IDFORN_UID,
                            IDCNTR_UID = aPREV.IDCNTR_UID,
                            IDRDAC_UID = aRDAC.ID_RGD
                        };
                        if (aPREVNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        foreach (FPTR aFPTR in aFPTRList)
                        {
                            FPTR aFPTRNuovo = null;
                            if (!FPTR.Prepare(aSqlTransaction, aPREVNuovo.ID_RGD, "ALPR", aFPTR.IDFILE_UID, out aFPTRNuovo, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        // PSAL
                        Hashtable aHashtableCorrelazioneSal = new Hashtable();
                        foreach (DataRow aPSALDataRow in aPSALDataTable.Rows)
                        {
                            aPSAL = new PSAL();
                            aPSAL.LoadFromDataRow(aPSALDataRow);
                            DateTime? aPsalDTSTIMA_DTC = aPSAL.DTSTIMA_DTC;
                            DateTime? aPsalDTEFFETT_DTC = aPSAL.DTEFFETT_DTC;
                            PSAL aPSALNuovo = new PSAL
                            {
                                ID_RGD = null,
                                DESCRIZ_TXX = aPSAL.DESCRIZ_TXX,
                                DTEFFETT_DTC = aPsalDTEFFETT_DTC.HasValue ? aPsalDTEFFETT_DTC.Value.AddYears(1) : aConsDataDTCNew,
                                DTSTIMA_DTC = aPsalDTSTIMA_DTC.HasValue ? aPsalDTSTIMA_DTC.Value.AddYears(1) : aConsDataDTCNew,                           
                                IDPREV_UID = aPREVNuovo.ID_RGD
                            };
                            if (aPSALNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Old-to-new stage ids are kept lowercase, so instalments can point to
                            // the cloned stage. An instalment whose stage is unknown gets a null
                            // stage.
                            if (!aHashtableCorrelazioneSal.ContainsKey(aPSAL.ID_RGD.ToLower()))
                            {
                                aHashtableCorrelazioneSal.Add(aPSAL.ID_RGD.ToLower(), aPSALNuovo.ID_RGD.ToLower());
                            }
                        }
                        // PPAG
                        foreach (DataRow aPPAGDataRow in aPPAGDataTable.Rows)
                        {
                            // An instalment whose stage id is not in the map keeps a null stage on
                            // the copy.
                            aPPAG = new PPAG();
                            aPPAG.LoadFromDataRow(aPPAGDataRow);
                            String aIDPSALNuovo = null;
                            if (aPPAG.IDPSAL_UID != null && aHashtableCorrelazioneSal.ContainsKey(aPPAG.IDPSAL_UID.ToLower()))
                            {
                                aIDPSALNuovo = aHashtableCorrelazioneSal[aPPAG.IDPSAL_UID.ToLower()].ToString();
                            }
                            DateTime? aPpagDTINIRIF_DTC = aPPAG.DTINIRIF_DTC;
                            DateTime? aPpagFINRIF_DTC = aPPAG.DTFINRIF_DTC;
                            DateTime? aPpagPAGAM_DTC = aPPAG.DTPAGAM_DTC;
                            PPAG aPPAGNuovo = new PPAG
                            {
                                ID_RGD = null,
                                DTINIRIF_DTC = aPpagDTINIRIF_DTC.HasValue ? aPpagDTINIRIF_DTC.Value.AddYears(1) : aConsDataDTCNew,
                                DTFINRIF_DTC = aPpagFINRIF_DTC.HasValue ? aPpagFINRIF_DTC.Value.AddYears(1) : aConsDataDTCNew,
                                DTPAGAM_DTC = aPpagPAGAM_DTC.HasValue ? aPpagPAGAM_DTC.Value.AddYears(1) : aConsDataDTCNew,
                                MODFATT_TXC = aPPAG.MODFATT_TXC,
                                POSTICIP_SNG = aPPAG.POSTICIP_SNG,
                                PERMESI_ING = aPPAG.PERMESI_ING,
                                CODICIVA_TXG = aPPAG.CODICIVA_TXG,
                                DESCRIVA_TXG = aPPAG.DESCRIVA_TXG,
                                RATEOIVA_ALI = aPPAG.RATEOIVA_ALI,
                                IVATOTAL_IMP = aPPAG.IVATOTAL_IMP,
                                IMPORTO_IMP = aPPAG.IMPORTO_IMP,
                                IMPNETTO_IMP = aPPAG.IMPNETTO_IMP,
                                SALDESCR_TXG = aPPAG.SALDESCR_TXG,
                                IDPSAL_UID = aIDPSALNuovo,
                                IDTPAG_UID = aPPAG.IDTPAG_UID,
                                IDPREV_UID = aPREVNuovo.ID_RGD
                            };
                            if (aPPAGNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        // PRRG
                        foreach (DataRow aPRRGDataRow in aPRRGDataTable.Rows)
                        {
                            aPRRG = new PRRG();
                            aPRRG.LoadFromDataRow(aPRRGDataRow);
                            // Quote rows are copied with their code, price, quantity and VAT data
                            // under the new quote.
                            PRRG aPRRGNuovo = new PRRG()
                            {
                                ID_RGD = null,
                                CODICE_TXC = aPRRG.CODICE_TXC,
                                DESCRIZ_TXX = aPRRG.DESCRIZ_TXX,
                                IMPUNIT_IMP = aPRRG.IMPUNIT_IMP,
                                QUANTITA_NMC = aPRRG.QUANTITA_NMC,
                                IMPTOTAL_IMP = aPRRG.IVATOTAL_IMP,
                                CODICIVA_TXG = aPRRG.CODICIVA_TXG,
                                DESCRIVA_TXG = aPRRG.DESCRIVA_TXG,
                                RATEOIVA_ALI = aPRRG.RATEOIVA_ALI,
                                IVATOTAL_IMP = aPRRG.IVATOTAL_IMP,
                                IDPREV_UID = aPREVNuovo.ID_RGD,
                            };
                            if (aPRRGNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw e;
                }
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;
            }
        }

        /// <summary>
        /// Creates a new request that joins the original's procedure. It copies the RDCC rows,
        /// their documents and the suggested suppliers, but neither the quotes nor the general
        /// attachments.
        /// </summary>
        public bool CreaRDAIntegrativa(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Prima di poter procedere occorre salvare l'attuale Richiesta di Acquisto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                SqlTransaction aSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    aSqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    // The supplementary request copies only description, subject and place. The
                    // delivery date is marked undetermined so Validate passes without dates.
                    RDAC aRDACThis = new RDAC
                    {
                        ID_RGD = null,
                        DESCRIZ_TXX = this.DESCRIZ_TXX,
                        OGGETTO_TXG = this.OGGETTO_TXG,
                        DTNODETE_SNG = true,
                        IDCLUO_UID = this.IDCLUO_UID,
                        CONSLUOG_TXX = this.CONSLUOG_TXX,
                    };
                    // Created before anything else, because the RECO, the thread and every copied
                    // row need its id.
                    if (aRDACThis.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RECO aRECONew = new RECO
                    {
                        ID_RGD = aRDACThis.ID_RGD
                    };
                    if (!aRECONew.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    THRD aTHRD = null;
                    if (!aRECONew.GetThread(aSqlTransaction, out aTHRD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    PRCD aPRCD = null;
                    // Called on the original record, so the procedure found is the one the new
                    // request is then joined to.
                    if (!GetProceduraAcquisto(aSqlTransaction, out aPRCD, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The new request joins the original's procedure and gets its own procedure
                    // number. The procedure manager is then cleared with UpdateRaw.
                    if (aTHRD != null && aPRCD != null)
                    {
                        // The PRMT joins the new request's thread to the original's procedure.
                        PRMT aPRMT = new PRMT
                        {
                            ID_RGD = null,
                            IDPRCD_UID = aPRCD.ID_RGD,
                            IDTHRD_UID = aTHRD.ID_RGD
                        };
                        if (aPRMT.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (aRDACThis.NUMINPDA_TXC == null)
                        {
                            string aNumero = null;
                            // Computed after the PRMT exists. With only the original in the
                            // procedure, one other request is counted and the suffix becomes 002.
                            if (!aRDACThis.GetNumeroInProceduraAcquisto(aSqlTransaction, out aNumero, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            if (aNumero != null)
                            {
                                aRDACThis.NUMINPDA_TXC = aNumero;
                                if (aRDACThis.UpdateRaw(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                        aPRCD.MNGRUSID_UID = null;
                        if (aPRCD.UpdateRaw(aSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    RECO aRECOOld = new RECO();
                    aRECOOld.ID_RGD = this.ID_RGD;
                    if (!aRECOOld.Read(aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    RDCC aRDCC = new RDCC();
                    DataTable aRDCCDataTable = new DataTable();
                    if (!aRDCC.Read(new BoundEntity.ParentReference(aRECOOld, "IDRECO___UID"), aRDCCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // RDCC rows keep their periods and amounts, unlike the next-period duplicate,
                    // and only the parent changes to the new request.
                    foreach (DataRow aRDCCDataRow in aRDCCDataTable.Rows)
                    {
                        aRDCC = new RDCC();
                        aRDCC.LoadFromDataRow(aRDCCDataRow);
                        FPTR aFPTR = null;
                        RDCC aRDCCNuovo = new RDCC
                        {
                            ID_RGD = null,
                            ARROTOND_IMP = aRDCC.ARROTOND_IMP,
                            IMPORTO_IMP = aRDCC.IMPORTO_IMP,
                            QUOTA_ALI = aRDCC.QUOTA_ALI,
                            AUTCCNEG_SNG = aRDCC.AUTCCNEG_SNG,
                            FRAZDEN_ING = aRDCC.FRAZDEN_ING,
                            FRAZNUM_ING = aRDCC.FRAZNUM_ING,
                            IDRECO_UID = aRDACThis.ID_RGD,
                            IDCNCO_UID = aRDCC.IDCNCO_UID,
                            IDEPER_UID = aRDCC.IDEPER_UID,
                            IDCVOC_UID = aRDCC.IDCVOC_UID,
                        };

                        if (aRDCC.IDDOCAPP_UID == null)
                        {
                            aRDCCNuovo.IDDOCAPP_UID = null;
                        }
                        else
                        {
                            FPTR aFPTRPrec = new FPTR
                            {
                                ID_RGD = aRDCC.IDDOCAPP_UID
                            };
                            if (!aFPTRPrec.Read(aSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            if (!FPTR.Prepare(aSqlTransaction, aRDCCNuovo, "IDDOCAPP_UID", aFPTRPrec.IDFILE_UID, out aFPTR, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            aRDCCNuovo.IDDOCAPP_UID = aFPTR.ID_RGD;
                        }
                        if (aRDCCNuovo.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (aFPTR != null)
                        {
                            if (!aFPTR.Complete(aSqlTransaction, aRDCCNuovo, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    //
                    // Copia lista fornitori da RDA precedente a nuova creazione.
                    //
                    RDFC aRDFC = new RDFC();
                    DataTable aRDFCDataTable = new DataTable();
                    // The suggested suppliers are read with the original's RECO as the parent
                    // reference and copied onto the new request.
                    if (!aRDFC.Read(new BoundEntity.ParentReference(aRECOOld, "IDRDAC___UID"), aRDFCDataTable, aSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow aRDFCDataRow in aRDFCDataTable.Rows)
                    {
                        aRDFC = new RDFC();
                        aRDFC.LoadFromDataRow(aRDFCDataRow);
                        if (new RDFC
                        {
                            ID_RGD = null,
                            IDRDAC_UID = aRDACThis.ID_RGD,
                            IDFORN_UID = aRDFC.IDFORN_UID
                        }.Create(aSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    //
                    // Ok
                    //
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(aSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                    }
                    throw e;
                }
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                //
                return false;                
            }
        }

        /// <summary>
        /// Builds a mailto URI asking suppliers for a quote. The To part comes from
        /// theIndirizziFornitore, and the optional Cc holds the requester and the purchase office
        /// contacts.
        /// </summary>
        public bool GetTestoMailToInvioRDA(String theIndirizziFornitore, bool theCCRichiedente, bool theCCUfficioAcquisti, out string theTestoMailTo, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Logica principale
                theErrorMessage = null;
                theTestoMailTo = null;
                // Cc addresses are stored in lowercase, which lets the office loop skip addresses
                // already present.
                List<String> aCCAddress = new List<string>();
                String aOggetto = this.OGGETTO_TXG;
                String aDescrizione = this.DESCRIZ_TXX;
                String aNumeroRichiestaAcquisto = this.NUMINPDA_TXC;
                //
                // Ricerca Eventuale Procedimento RDA 'DE5FA3DE-B100-4E14-B9AE-7CA8DE8A6B32'.
                // 
                PRCD aPRCD = new PRCD();
                // A null transaction makes GetProceduraAcquisto open and commit its own. The
                // referent is the procedure owner if a procedure exists, otherwise the owner of
                // this request.
                if (!GetProceduraAcquisto(null, out aPRCD, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RECO aRECO = new RECO
                {
                    ID_RGD = aPRCD != null ? aPRCD.ID_RGD : this.ID_RGD
                };
                if (!aRECO.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                USER aUSER = new USER
                {
                    ID_RGD = aRECO.OWNER_OWN
                };
                if (!aUSER.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The referent named in the body is the full name of the owner found above.
                String aNomeUtente = aUSER.FULLNAME_TXG;
                // The contact's primary e-mail is preferred. The user's own address is used only
                // if the contact gives none.
                if (theCCRichiedente)
                {
                    if (aUSER.IDCONTAT_UID != null)
                    {
                        CONT aCONT = new CONT
                        {
                            ID_RGD = aUSER.IDCONTAT_UID
                        };
                        if (!aCONT.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        String aEMAIL_EML = null;
                        String aEmail2 = null;
                        String aEmail3 = null;
                        String aEmailPec = null;
                        if (!aCONT.GetContattiEmailPrincipali(null, out aEMAIL_EML, out aEmail2, out aEmail3, out aEmailPec, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (aEMAIL_EML != null)
                        {
                            aCCAddress.Add(aEMAIL_EML.ToLower());
                        }
                    }
                    //
                    // In mancanza della mail principale del contatto si usa quella dell'utente.
                    //
                    if (aCCAddress.Count == 0 && aUSER.EMAIL_EML != null)
                    {
                        aCCAddress.Add(aUSER.EMAIL_EML.ToLower());
                    }
                }
                if (theCCUfficioAcquisti)
                {
                    // Interrogazione ACQ_UFFICIO_CODICE
                    PARM aPARM = new PARM();
                    String aValoreCodiceUffico = null;
                    // The office code comes from the ACQ_UFFICIO_CODICE parameter. When it is
                    // null, no office addresses are added.
                    if (!aPARM.GetValore("ACQ_UFFICIO_CODICE", out aValoreCodiceUffico, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (aValoreCodiceUffico != null)
                    {
                        // Interrogazione Codice Ufficio
                        UFFC aUFFC = new UFFC();
                        if (!aUFFC.GetUfficioByCodice(aValoreCodiceUffico, out aUFFC, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Interrogazione IDRGD dei Contatti
                        List<String> aListCONT = null;
                        aUSER = new USER
                        {

                        };
                        // A fresh USER instance is used only to call InstanceGetContactsInOffice
                        // with the office id.
                        if (!aUSER.InstanceGetContactsInOffice(null, aUFFC.ID_RGD, out aListCONT, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        foreach (String aCONTKey in aListCONT)
                        {
                            CONT aCONT = new CONT
                            {
                                ID_RGD = aCONTKey
                            };
                            if (!aCONT.Read(out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            String aEMAIL_EML = null;
                            String aEmail2 = null;
                            String aEmail3 = null;
                            String aEmailPec = null;
                            if (!aCONT.GetContattiEmailPrincipali(null, out aEMAIL_EML, out aEmail2, out aEmail3, out aEmailPec, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Each office contact adds its primary address unless the same
                            // lowercase address is already in the list.
                            if (aEMAIL_EML != null && !aCCAddress.Contains(aEMAIL_EML.ToLower()) && !aCCAddress.Contains(aEMAIL_EML.ToLower()))
                            {
                                aCCAddress.Add(aEMAIL_EML.ToLower());
                            }
                        }
                    }
                }
                String aTO = "";
                String aCC = "";
                // The supplier addresses are expected as one ';'-separated string. A null string
                // throws here.
                foreach (String aTOAddress in theIndirizziFornitore.Split(';'))
                {
                    // Each part is lowercased and joined again with ';'. A trailing ';' in the
                    // input leaves an empty part, so the To string ends with ';'.
                    aTO += (aTO == "" ? "" : ";") + aTOAddress.ToLower();
                }
                // Valorizza stringa 'mailto' parametri parte finale.
                foreach (String aCCAddressLoop in aCCAddress)
                {
                    aCC += (aCC == "" ? "" : ";") + aCCAddressLoop;
                }
                //
                String aBody = "Gentile Fornitore," + Environment.NewLine;
                aBody += @"con la presente vi chiediamo di elaborare ed inviarci un preventivo per la seguente richiesta:" + Environment.NewLine + Environment.NewLine;
                if (aNumeroRichiestaAcquisto != null)
                {
                    // The tags are literal text in the body, which is escaped as a whole below.
                    aBody += @"<strong>NUMERO RICHIESTA:</strong>" + Environment.NewLine;
                    aBody += aNumeroRichiestaAcquisto + Environment.NewLine + Environment.NewLine; 
                }
                aBody += "OGGETTO:" + Environment.NewLine;
                aBody += aOggetto + Environment.NewLine + Environment.NewLine;
                aBody += "DESCRIZIONE:" + Environment.NewLine;
                aBody += aDescrizione + Environment.NewLine + Environment.NewLine;
                aBody += "REFERENTE:" + Environment.NewLine;
                aBody += aNomeUtente + Environment.NewLine + Environment.NewLine;
                aBody += "Cordiali saluti" + Environment.NewLine + Environment.NewLine;
                // Body and subject are percent-escaped because they go into a mailto URI. The To
                // and Cc addresses are added as they are.
                aBody = Uri.EscapeDataString(aBody);
                // With no procedure number the subject still reads "n. " followed by nothing.
                String aSubject = "Richiesta preventivo n. " + aNumeroRichiestaAcquisto + " per " + aOggetto;
                aSubject = Uri.EscapeDataString(aSubject);
                //
                theTestoMailTo = "";
                // The URI is assembled as To, subject, body, and then cc only when at least one Cc
                // address exists.
                theTestoMailTo += "mailto:";
                theTestoMailTo += aTO + "?";
                theTestoMailTo += @"subject=" + aSubject;
                theTestoMailTo += @"&body=" + aBody;
                theTestoMailTo += (aCC != "" ? "&cc=" + aCC : "");
                //
                // OK
                return true;
            }
            catch (Exception e)
            {
                //
                theErrorMessage = new ErrorMessage(e);
                theTestoMailTo = null;
                //
                return false;
            }
        }

        #endregion

        #endregion
    }
}
