/*
 * Keeps the link row between an FPAS record, an optional ORDN and an optional OPAG, with the
 * amount assigned to that link and a flag that marks the OPAG as fully covered. The base entity's
 * create, update and delete hooks do the work. The before-hooks flip the amount's sign for
 * TD04/TD08 documents and derive COMPLPAG_SNG by comparing the summed FPPG amounts under the same
 * OPAG with the OPAG amount. The after-hooks copy that outcome into OPAG.COMPLET_SNG and call
 * AggiornaImportiOrdine on the order. OnBeforeUpdate leaves its decision in three private flags,
 * and OnAfterUpdate on the same instance reads and clears them. Public helpers total the FPCC
 * rows, suggest an amount, rebuild FPCC rows from an order query and render a PDF summary that is
 * attached through IDDOCCON_UID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.ACQ.Classes;

using Microsoft.Reporting.WinForms;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_FPPG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPPG")]
    public class FPPG : BoundEntity
    {
        /// <summary>
        /// Parent OPAG. Validate rejects it whenever IDORDN_UID is null. When it is null, every
        /// OPAG step in the hooks is skipped.
        /// </summary>
        [FieldBinding("IDOPAG___UID", null, true, true, "Id Pagamento Ordine"), FieldRuleString("UID"), ParentBinding(typeof(OPAG)), PartNumber("CN9396AD")]
        public String IDOPAG_UID;

        /// <summary>
        /// Read by GetSummary, by both before-hooks and by the PDF routine. Its TIPODOCM_TXC
        /// decides the sign of IMPORTO_IMP and the report labels.
        /// </summary>
        [FieldBinding("IDFPAS___UID", null, false, true, "Id Fattura Passiva"), FieldRuleString("UID", true), ParentBinding(typeof(FPAS)), PartNumber("DN0396AD")]
        public String IDFPAS_UID;

        /// <summary>
        /// When null, the after-hooks skip both the OPAG update and AggiornaImportiOrdine, and
        /// ImpostaFPCCFromOrdine does nothing.
        /// </summary>
        [FieldBinding("IDORDN___UID", null, true, true, "Id Ordine di Acquisto"), FieldRuleString("UID"), ParentBinding(typeof(ORDN)), PartNumber("IN6396AD")]
        public String IDORDN_UID;

        /// <summary>
        /// Written only by GeneraDocumentoContabFatturaPdf, which stores the id of the FPTR record
        /// that wraps the generated PDF.
        /// </summary>
        [FieldBinding("IDDOCCON_UID", null, true, false, "Id FPTR Documento Contabilizzazione Fattuta"), FieldRuleString("UID"), ParentBinding(typeof(Modules.DMS.Classes.FPTR)), PartNumber("MN3396AD")]
        public String IDDOCCON_UID;

        /// <summary>
        /// Stored as a negative value for TD04/TD08 documents because the before-hooks negate
        /// positive input. Sums of these amounts under one OPAG drive COMPLPAG_SNG.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo"), FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0D), PartNumber("CN8396AD")]
        public Decimal IMPORTO_IMP = 0.000000m;

        /// <summary>
        /// May be set by the user or forced to true by the before-hooks. It is pushed into
        /// OPAG.COMPLET_SNG after create, after update and after delete.
        /// </summary>
        [FieldBinding("COMPLPAG_SNG", null, true, true, "Completa Pagamento selezionato"), FieldRuleBoolean("SNG", false), PartNumber("SN4396AD")]
        public Boolean COMPLPAG_SNG;

        /// <summary>
        /// Set by OnBeforeUpdate only when COMPLPAG_SNG changes against the stored row.
        /// OnAfterUpdate resets it after use.
        /// </summary>
        private Boolean ourUpdateOPAG;
        /// <summary>
        /// Together with ourUpdateOPAG, tells OnAfterUpdate to set OPAG.COMPLET_SNG to true.
        /// </summary>
        private Boolean ourUpdateOPAG_True;
        /// <summary>
        /// Together with ourUpdateOPAG, tells OnAfterUpdate to set OPAG.COMPLET_SNG to false.
        /// </summary>
        private Boolean ourUpdateOPAG_False;

        /// <summary>
        /// Builds a one-line description such as "Fattura n. 12 del &lt;date&gt; / Ordine N. 000042
        /// (Fornitore: name)". Any failed read or exception becomes a false return with
        /// theSummaryText null.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // The order part is optional, so myOrdine stays null and the "/ Ordine" segment is
                // left out when IDORDN_UID is null.
                ORDN myOrdine = null;
                if (IDORDN_UID != null)
                {
                    myOrdine = new ORDN();
                    myOrdine.ID_RGD = IDORDN_UID;
                    if (!myOrdine.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                FPAS myFattura = new FPAS();
                myFattura.ID_RGD = IDFPAS_UID;
                if (!myFattura.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                // The supplier name is reached in two hops, from the FPAS record to FORN and then
                // from FORN to the CONT contact record.
                FORN myFornitore = new FORN();
                myFornitore.ID_RGD = myFattura.FORNID_UID;
                if (!myFornitore.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                Modules.SEG.Classes.CONT myContatto = new Modules.SEG.Classes.CONT();
                myContatto.ID_RGD = myFornitore.IDCONTAT_UID;
                if (!myContatto.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                String myNominativoFornitore = "";
                // A company name wins. Otherwise the name is surname and first name joined by a
                // space.
                if (myContatto.AZNDNOME_DNM != null) { myNominativoFornitore = myContatto.AZNDNOME_DNM; }
                else { myNominativoFornitore = myContatto.PERSCOGN_COG + " " + myContatto.PERSNOME_NOM; }

                theSummaryText = "Fattura n. " + myFattura.NUMERO_TXG + " del " + myFattura.DATA_DTC.Value.ToShortDateString();

                // The "000000" format pads the number to six digits, so 42 prints as "000042".
                if (myOrdine != null) { theSummaryText = theSummaryText + " / Ordine N. " + myOrdine.NUMERO_ING.ToString("000000"); }

                theSummaryText = theSummaryText + " (Fornitore: " + myNominativoFornitore + ")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception theEx)
            {
                theErrorMessage = new ErrorMessage(theEx);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// Runs the FPPG-specific checks first and calls base validation only when they all pass.
        /// Exceptions from failed reads become a false return.
        /// </summary>
        public override Boolean Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // An OPAG link is only allowed together with the order it belongs to.
                if (IDOPAG_UID != null && IDORDN_UID == null) { theErrorMessage = new ErrorMessage("Impossibile selezionare un Pagamento senza l'indicazione del relativo Ordine.", ErrorMessage.ErrorMessageTypes.LogicalViolation); return false; }
                if (IDORDN_UID != null)
                {
                    ORDN myOrdine = new ORDN();
                    myOrdine.ID_RGD = IDORDN_UID;
                    if (!myOrdine.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (IDOPAG_UID != null)
                    {
                        OPAG myPag = new OPAG();
                        myPag.ID_RGD = IDOPAG_UID;
                        if (!myPag.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        if (IDORDN_UID == null) { theErrorMessage = new ErrorMessage("Impossibile selezionare un Pagamento senza l'indicazione del relativo Ordine.", ErrorMessage.ErrorMessageTypes.LogicalViolation); return false; }
                        // The OPAG's own order id must match this row's order. The comparison
                        // ignores case.
                        if (myPag.IDORDN_UID.ToLower() != IDORDN_UID.ToLower()) { theErrorMessage = new ErrorMessage("Impossibile selezionare un Pagamento che non è coerente con l'Ordine selezionato.", ErrorMessage.ErrorMessageTypes.LogicalViolation); return false; }

                        // A completed OPAG can't be linked again by a new row. An existing row may
                        // still point to it, provided this edit does not switch COMPLPAG_SNG from
                        // false to true.
                        if (myPag.COMPLET_SNG)
                        {
                            if (this.RequireCreate())
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il Pagamento selezionato risulta essere già 'Completato'.", ErrorMessage.ErrorMessageTypes.LogicalViolation); return false;
                            }
                            else
                            {
                                // Reads the stored copy of this row so that the in-memory flag can
                                // be compared with the value in the database.
                                FPPG myFppgThis = new FPPG();
                                myFppgThis.ID_RGD = ID_RGD;
                                if (!myFppgThis.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                                if (COMPLPAG_SNG && !myFppgThis.COMPLPAG_SNG)
                                {
                                    theErrorMessage = new ErrorMessage("Attenzione! Il Pagamento selezionato risulta essere già 'Completato'.", ErrorMessage.ErrorMessageTypes.LogicalViolation); return false;
                                }
                            }
                        }
                    }
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }

        /// <summary>
        /// Runs before insert. It normalises the sign and may set COMPLPAG_SNG, so the flag is
        /// stored with the row and OnAfterCreate can act on it.
        /// </summary>
        protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPAS myFattura = new FPAS();
                myFattura.ID_RGD = IDFPAS_UID;
                if (!myFattura.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // For these document types the amount is made negative. For example, 150.00
                // becomes -150.00, and a value that is already negative or zero is left unchanged.
                if (myFattura.TIPODOCM_TXC == "TD04" || myFattura.TIPODOCM_TXC == "TD08")
                {
                    if (IMPORTO_IMP > 0) { IMPORTO_IMP = IMPORTO_IMP * -1m; }
                }

                if (IDOPAG_UID != null)
                {
                    OPAG myPagOrdine = new OPAG();
                    myPagOrdine.ID_RGD = IDOPAG_UID;
                    if (!myPagOrdine.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // Automatic completion applies only when PREVIS_SNG is false and the user has
                    // not already set the flag.
                    if (!myPagOrdine.PREVIS_SNG)
                    {
                        if (!COMPLPAG_SNG)
                        {
                            FPPG myFPPG = new FPPG();
                            DataTable myDtRecord = new DataTable();
                            if (!myFPPG.Read(new BoundEntity.ParentReference(myPagOrdine, "IDOPAG___UID"), myDtRecord, theSqlTransaction, out theErrorMessage))
                            { throw new ErrorMessageException(theErrorMessage); }

                            // The new row is not in the table yet, so its amount is the starting
                            // point and every existing FPPG under the same OPAG is added to it.
                            // For example, with an OPAG amount of 1000, existing rows totalling
                            // 600 and 400 here, the sum is 1000 ≥ 1000 and the flag becomes true.
                            // Negative credit-note amounts lower the sum.
                            Decimal myImportoAssociato = this.IMPORTO_IMP;
                            foreach (DataRow theDr in myDtRecord.Rows)
                            {
                                myFPPG = new FPPG();
                                myFPPG.LoadFromDataRow(theDr);
                                myImportoAssociato = myImportoAssociato + myFPPG.IMPORTO_IMP;
                            }

                            if (myImportoAssociato >= myPagOrdine.IMPORTO_IMP)
                            { COMPLPAG_SNG = true; }
                        }
                    }
                }

                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// Runs after insert. It marks the OPAG completed when this row set the flag, then has the
        /// order recompute its amounts now that the new row exists.
        /// </summary>
        protected override Boolean OnAfterCreate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (IDORDN_UID != null)
                {
                    ORDN myOrdine = new ORDN();
                    myOrdine.ID_RGD = IDORDN_UID;
                    if (!myOrdine.Read(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }

                    // The OPAG is only ever set to completed here and never cleared, because a new
                    // row can only add coverage.
                    if (IDOPAG_UID != null && COMPLPAG_SNG)
                    {
                        OPAG myPagamento = new OPAG();
                        myPagamento.ID_RGD = IDOPAG_UID;
                        if (!myPagamento.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        myPagamento.COMPLET_SNG = true;
                        if (myPagamento.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        { throw new ErrorMessageException(theErrorMessage); }
                    }

                    // Runs even when no OPAG is linked, as long as there is an order.
                    if (!myOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// Mirrors OnBeforeCreate, but it must exclude the stored version of this row from the sum
        /// and record any change of COMPLPAG_SNG for OnAfterUpdate.
        /// </summary>
        protected override Boolean OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPAS myFattura = new FPAS();
                myFattura.ID_RGD = IDFPAS_UID;
                if (!myFattura.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                if (myFattura.TIPODOCM_TXC == "TD04" || myFattura.TIPODOCM_TXC == "TD08")
                {
                    if (IMPORTO_IMP > 0) { IMPORTO_IMP = IMPORTO_IMP * -1m; }
                }

                if (IDOPAG_UID != null)
                {
                    // Reads the previous state first, because the flag transition at the end
                    // compares against it.
                    FPPG myFPPGOld = new FPPG();
                    myFPPGOld.ID_RGD = this.ID_RGD;
                    if (!myFPPGOld.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    OPAG myPagOrdine = new OPAG();
                    myPagOrdine.ID_RGD = IDOPAG_UID;
                    if (!myPagOrdine.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (!myPagOrdine.PREVIS_SNG)
                    {
                        if (!COMPLPAG_SNG)
                        {
                            FPPG myFPPG = new FPPG();
                            DataTable myDtRecord = new DataTable();
                            if (!myFPPG.Read(new BoundEntity.ParentReference(myPagOrdine, "IDOPAG___UID"), myDtRecord, theSqlTransaction, out theErrorMessage))
                            { throw new ErrorMessageException(theErrorMessage); }

                            // Starts from the edited amount. The stored copy of this row is
                            // skipped in the loop (case-insensitive id match) so the row is not
                            // counted twice. For example, with an OPAG amount of 1000, another row
                            // at 700 and this row changed from 200 to 300, the sum is 300 + 700 =
                            // 1000 and the flag becomes true.
                            Decimal myImportoAssociato = this.IMPORTO_IMP;
                            foreach (DataRow theDr in myDtRecord.Rows)
                            {
                                myFPPG = new FPPG();
                                myFPPG.LoadFromDataRow(theDr);
                                if (myFPPG.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                                {
                                    myImportoAssociato = myImportoAssociato + myFPPG.IMPORTO_IMP;
                                }
                            }

                            // This only ever raises the flag. If it is already true, the block
                            // above is skipped and the flag keeps its value.
                            if (myImportoAssociato >= myPagOrdine.IMPORTO_IMP)
                            { COMPLPAG_SNG = true; }
                        }
                    }

                    // Only a real transition sets the flags. When the value is unchanged the three
                    // fields are left as they are, and no OPAG write follows.
                    if (COMPLPAG_SNG && !myFPPGOld.COMPLPAG_SNG) { ourUpdateOPAG = true; ourUpdateOPAG_True = true; ourUpdateOPAG_False = false; }
                    else if (!COMPLPAG_SNG && myFPPGOld.COMPLPAG_SNG) { ourUpdateOPAG = true; ourUpdateOPAG_True = false; ourUpdateOPAG_False = true; }
                }

                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// Consumes the flags left by OnBeforeUpdate, so it depends on that hook having run earlier
        /// on the same instance. It ends by recomputing the order's amounts.
        /// </summary>
        protected override Boolean OnAfterUpdate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (IDORDN_UID != null)
                {
                    ORDN myOrdine = new ORDN();
                    myOrdine.ID_RGD = IDORDN_UID;
                    if (!myOrdine.Read(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }

                    if (IDOPAG_UID != null)
                    {
                        OPAG myPagamento = new OPAG();
                        myPagamento.ID_RGD = IDOPAG_UID;
                        if (!myPagamento.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        // The flags are cleared before the OPAG is written, so a later update on
                        // this instance won't repeat the change unless OnBeforeUpdate sets them
                        // again.
                        if (ourUpdateOPAG && ourUpdateOPAG_True)
                        {
                            ourUpdateOPAG = false; ourUpdateOPAG_True = false; ourUpdateOPAG_False = false;

                            myPagamento.COMPLET_SNG = true;
                            if (myPagamento.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            { throw new ErrorMessageException(theErrorMessage); }
                        }
                        else if (ourUpdateOPAG && ourUpdateOPAG_False)
                        {
                            ourUpdateOPAG = false; ourUpdateOPAG_True = false; ourUpdateOPAG_False = false;

                            myPagamento.COMPLET_SNG = false;
                            if (myPagamento.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            { throw new ErrorMessageException(theErrorMessage); }
                        }
                    }

                    if (!myOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }
                }

                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// The RECO record with this row's id is read, and every FPCC row parented by it is deleted
        /// before the base delete logic runs.
        /// </summary>
        protected override Boolean OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                Modules.SEC.Classes.RECO myReco = new Modules.SEC.Classes.RECO();
                myReco.ID_RGD = ID_RGD;
                if (!myReco.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                FPCC myFPCC = new FPCC();
                if (!myFPCC.Delete(theSqlTransaction, new BoundEntity.ParentReference(myReco, "IDRECO___UID"), out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// Uses the in-memory COMPLPAG_SNG of the row just deleted. If this row had completed the
        /// OPAG, the OPAG is reopened. Order amounts are then recomputed.
        /// </summary>
        protected override Boolean OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (IDORDN_UID != null)
                {
                    ORDN myOrdine = new ORDN();
                    myOrdine.ID_RGD = IDORDN_UID;
                    if (!myOrdine.Read(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }

                    if (IDOPAG_UID != null && COMPLPAG_SNG)
                    {
                        OPAG myPagamento = new OPAG();
                        myPagamento.ID_RGD = IDOPAG_UID;
                        if (!myPagamento.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        // Writes only when the OPAG is currently completed, which avoids an update
                        // that would change nothing.
                        if (myPagamento.COMPLET_SNG)
                        {
                            myPagamento.COMPLET_SNG = false;
                            if (myPagamento.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            { throw new ErrorMessageException(theErrorMessage); }
                        }
                    }

                    if (!myOrdine.AggiornaImportiOrdine(theSqlTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }

        /// <summary>
        /// Adds up IMPORTO_IMP of every FPCC row under the RECO record that shares this row's id.
        /// With no FPCC rows the result is 0.
        /// </summary>
        public Boolean GetImportoImputatoCdC(SqlTransaction theSqlTransaction, out Decimal theImportoImputatoCdC, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoImputatoCdC = 0m;

                // When the caller passes no transaction, the method opens one, commits it on
                // success and rolls it back on any exception before rethrowing. A caller's
                // transaction is never committed or rolled back here. The same pattern recurs in
                // the methods below.
                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null) { myTransaction = SqlServerDriver.GetTransaction(); }
                try
                {
                    Modules.SEC.Classes.RECO myReco = new Modules.SEC.Classes.RECO();
                    myReco.ID_RGD = ID_RGD;
                    if (!myReco.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    FPCC myRecord = new FPCC();
                    DataTable myTableFPCC = new DataTable();
                    if (!myRecord.Read(new BoundEntity.ParentReference(myReco, "IDRECO___UID"), myTableFPCC, myTransaction, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    foreach (DataRow theDr in myTableFPCC.Rows)
                    {
                        myRecord = new FPCC();
                        myRecord.LoadFromDataRow(theDr);
                        theImportoImputatoCdC = theImportoImputatoCdC + myRecord.IMPORTO_IMP;
                    }

                    if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(myTransaction); }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(myTransaction); }
                    throw;
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); theImportoImputatoCdC = 0m; return false; }
        }
        /// <summary>
        /// Proposes an amount for a new link: the smaller of what is still unassigned on the FPAS
        /// record and what is still uncovered on the OPAG. It returns true with 0 when the feature
        /// is turned off or either id is missing.
        /// </summary>
        public Boolean GetImportoAssociatoConsigliato(SqlTransaction theSqlTransaction, String theIdFatturaPassiva, String theIdPagamentoOrdine, out Decimal theImportoAssociatoConsigliato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoAssociatoConsigliato = 0m;

                String myValue;
                if (!Modules.APP.Classes.PARM.StaticGetValore("CNT_PROPONI_IMPORTO_ASSOCIAZIONE_FATTURA_PASSIVA_ORDINE", out myValue, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }
                // The PARM value turns the suggestion off only when it equals "FALSE" in any
                // letter case. A missing value leaves it on.
                if (myValue != null && myValue.ToUpper() == "FALSE") { return true; }

                // A suggestion is refused once the row has been saved.
                if (!RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Impossibile consigliare un'Importo. Fattura e Pagamento sono già stati attribuiti.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (theIdFatturaPassiva == null || theIdFatturaPassiva == "" || theIdPagamentoOrdine == null || theIdPagamentoOrdine == "") { return true; }

                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null) { myTransaction = SqlServerDriver.GetTransaction(); }
                try
                {
                    FPAS myFattura = new FPAS();
                    myFattura.ID_RGD = theIdFatturaPassiva;
                    if (!myFattura.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    FPPG myRecord = new FPPG();
                    DataTable myTable = new DataTable();
                    if (!myRecord.Read(new BoundEntity.ParentReference(myFattura, "IDFPAS___UID"), myTable, myTransaction, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    // Unassigned on the invoice equals IMPTOTAL_IMP minus the sum of every FPPG
                    // under that FPAS. For example, 1200 − 200 = 1000.
                    Decimal myImportoAssociatoEffettivoTotale = 0;
                    foreach (DataRow theDr in myTable.Rows)
                    {
                        myRecord = new FPPG();
                        myRecord.LoadFromDataRow(theDr);
                        myImportoAssociatoEffettivoTotale = myImportoAssociatoEffettivoTotale + myRecord.IMPORTO_IMP;
                    }
                    Decimal myImportoDaAssociare = myFattura.IMPTOTAL_IMP - myImportoAssociatoEffettivoTotale;

                    OPAG myPagOrdine = new OPAG();
                    myPagOrdine.ID_RGD = theIdPagamentoOrdine;
                    if (!myPagOrdine.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    FPPG myFppgPagOrdine = new FPPG();
                    DataTable myTableAltriFppg = new DataTable();
                    if (!myFppgPagOrdine.Read(new BoundEntity.ParentReference(myPagOrdine, "IDOPAG___UID"), myTableAltriFppg, myTransaction, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    // Uncovered on the payment equals the OPAG amount minus every FPPG under it.
                    // For example, 800 − 500 = 300. Continuing the example, the suggestion is
                    // min(1000, 300) = 300.
                    Decimal myImportoAssociatoEffettivoTotalePagOrdine = 0;
                    foreach (DataRow theDr in myTableAltriFppg.Rows)
                    {
                        myFppgPagOrdine = new FPPG();
                        myFppgPagOrdine.LoadFromDataRow(theDr);
                        myImportoAssociatoEffettivoTotalePagOrdine = myImportoAssociatoEffettivoTotalePagOrdine + myFppgPagOrdine.IMPORTO_IMP;
                    }
                    Decimal myImportoDaAssociareDaPagOrdine = myPagOrdine.IMPORTO_IMP - myImportoAssociatoEffettivoTotalePagOrdine;

                    if (myImportoDaAssociare > myImportoDaAssociareDaPagOrdine) { theImportoAssociatoConsigliato = myImportoDaAssociareDaPagOrdine; }
                    else { theImportoAssociatoConsigliato = myImportoDaAssociare; }

                    if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(myTransaction); }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(myTransaction); }
                    throw;
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); theImportoAssociatoConsigliato = 0m; return false; }
        }
        /// <summary>
        /// Replaces this row's FPCC rows with the split returned by an order query, using this
        /// row's amount. It does nothing for unsaved rows or rows without an order.
        /// </summary>
        public Boolean ImpostaFPCCFromOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (this.RequireCreate()) { return true; }
                if (IDORDN_UID == null) { return true; }

                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null) { myTransaction = SqlServerDriver.GetTransaction(); }
                try
                {
                    FPAS myDocAcquisto = new FPAS() { ID_RGD = IDFPAS_UID };
                    if (!myDocAcquisto.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // The reference date is the FPAS date unless the linked OPAG has a
                    // DTINIRIF_DTC, which then takes over.
                    DateTime? myDataDocAcquisto = myDocAcquisto.DATA_DTC;

                    if (IDOPAG_UID != null)
                    {
                        OPAG myPagOrdine = new OPAG() { ID_RGD = IDOPAG_UID };
                        if (!myPagOrdine.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                        if (myPagOrdine.DTINIRIF_DTC != null) { myDataDocAcquisto = myPagOrdine.DTINIRIF_DTC; }
                    }

                    ORDN myOrdine = null;
                    String myIdPeriodoOrdine = null;
                    if (IDORDN_UID != null)
                    {
                        myOrdine = new ORDN();
                        myOrdine.ID_RGD = IDORDN_UID;
                        if (!myOrdine.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        Modules.SEC.Classes.RECO myRecoOrdine = new Modules.SEC.Classes.RECO() { ID_RGD = myOrdine.ID_RGD };
                        if (!myRecoOrdine.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        DataTable myTableIdPeriodoOrdine = null;
                        if (!SqlServerDriver.ReadCustomTable(new Modules.CNT.Queries.GETPERIODIIMPUTAZIONIORDINE() { INPUT_ID_ORDINE = { Value = myOrdine.ID_RGD } }, myTransaction, out myTableIdPeriodoOrdine, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                        // A period id is passed to the allocation query only when the period query
                        // returns exactly one row. Zero or several rows send DBNull.
                        if (myTableIdPeriodoOrdine.Rows.Count == 1) { myIdPeriodoOrdine = myTableIdPeriodoOrdine.Rows[0]["ID_PERIODO"].ToString(); }
                    }

                    Modules.SEC.Classes.RECO myReco = new Modules.SEC.Classes.RECO();
                    myReco.ID_RGD = ID_RGD;
                    if (!myReco.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // Existing FPCC rows are removed first, so calling this again does not
                    // duplicate them. If the query returns no rows, the row ends up with none.
                    FPCC myFPCC = new FPCC();
                    if (!myFPCC.Delete(myTransaction, new BoundEntity.ParentReference(myReco, "IDRECO___UID"), out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    DataTable myTableResult = null;
                    Modules.CNT.Queries.GETIMPUTAZIONIAUTOASSOCORDINE myQuery = new Modules.CNT.Queries.GETIMPUTAZIONIAUTOASSOCORDINE();
                    myQuery.INPUT_ID_ORDINE.Value = myOrdine == null ? Guid.NewGuid().ToString() : myOrdine.ID_RGD;
                    myQuery.INPUT_DATA_RIFERIMENTO.Value = myDataDocAcquisto;
                    myQuery.INPUT_ID_PERIODO.Value = myIdPeriodoOrdine == null ? (Object)DBNull.Value : myIdPeriodoOrdine;
                    myQuery.INPUT_IMPORTO_PAGAMENTO.Value = IMPORTO_IMP;
                    if (!SqlServerDriver.ReadCustomTable(myQuery, myTransaction, out myTableResult, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    Int32 myIdx = 0;
                    Decimal myImportoAllocatoFormato = 0;
                    foreach (DataRow theDr in myTableResult.Rows)
                    {
                        myIdx = myIdx + 1;
                        String myIdPeriodo = theDr["IDEPER___UID"].ToString();
                        String myIdCnco = theDr["IDCNCO___UID"].ToString();
                        String myIdCvoc = null;
                        if (theDr["IDCVOC___UID"] != DBNull.Value) { myIdCvoc = theDr["IDCVOC___UID"].ToString(); }

                        // Each share is rounded to 2 decimals with Math.Round's default to-even
                        // rule, and the rounded values are totalled.
                        Decimal myImportoAllocato = Math.Round(Convert.ToDecimal(theDr["IMPORTO"]), 2);
                        myImportoAllocatoFormato = myImportoAllocatoFormato + myImportoAllocato;

                        // The last row takes the rounding remainder, so the created FPCC amounts
                        // add up exactly to IMPORTO_IMP. For example, 100.00 split into three
                        // shares of 33.333… gives 33.33 + 33.33 + 33.33 = 99.99, and the last
                        // share becomes 33.34.
                        if (myIdx == myTableResult.Rows.Count)
                        {
                            Decimal myDifferenza = IMPORTO_IMP - myImportoAllocatoFormato;
                            myImportoAllocato = myImportoAllocato + myDifferenza;
                        }

                        // Each new FPCC is linked to the RECO id equal to this row's id, and this
                        // FPPG is set as its owner.
                        FPCC myRecFPCC = new FPCC()
                        {
                            ID_RGD = null,
                            IMPORTO_IMP = myImportoAllocato,
                            IDEPER_UID = myIdPeriodo,
                            IDCNCO_UID = myIdCnco,
                            IDCVOC_UID = myIdCvoc,
                            IDRECO_UID = ID_RGD,
                            OwnerEntity = this
                        };
                        if (myRecFPCC.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        { throw new ErrorMessageException(theErrorMessage); }
                    }

                    if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(myTransaction); }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(myTransaction); }
                    throw;
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }
        /// <summary>
        /// Renders the summary report for this saved row as a PDF, stores it as a FILE, wraps it in
        /// an FPTR and writes that id into IDDOCCON_UID, all within one transaction.
        /// </summary>
        public Boolean GeneraDocumentoContabFatturaPdf(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Salvare i dati inseriti prima di poter pubblicare il Documento.");
                    return false;
                }

                SqlTransaction myTransaction = theSqlTransaction;
                if (theSqlTransaction == null) { myTransaction = SqlServerDriver.GetTransaction(); }
                try
                {
                    ORDN myOrdine = null;
                    if (IDORDN_UID != null)
                    {
                        myOrdine = new ORDN();
                        myOrdine.ID_RGD = IDORDN_UID;
                        if (!myOrdine.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    }

                    FPAS myFattura = new FPAS();
                    myFattura.ID_RGD = IDFPAS_UID;
                    if (!myFattura.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    String myTipoCorpoReport = "Fattura";
                    String myHeaderDatiDoc = "Informazioni Fattura";
                    String myHeaderNumeroDoc = "Numero Fattura";
                    String myHeaderDataDoc = "Data Fattura";
                    String myHeaderImporto = "Importo Fattura";
                    // TD04/TD08 documents switch every report label from the invoice wording to
                    // the "Nota di Credito" wording.
                    if (myFattura.TIPODOCM_TXC == "TD04" || myFattura.TIPODOCM_TXC == "TD08")
                    {
                        myTipoCorpoReport = "Nota di Credito";
                        myHeaderDatiDoc = "Informazioni Nota di Credito";
                        myHeaderNumeroDoc = "Numero N.C.";
                        myHeaderDataDoc = "Data N.C.";
                        myHeaderImporto = "Importo N.C.";
                    }
                    // The body label gets " ODA-<number>" only when there is an order with a
                    // NUMINPDA_TXC. The same condition sets the ORDINEPRESENTE parameter further
                    // down.
                    if (myOrdine != null && myOrdine.NUMINPDA_TXC != null) { myTipoCorpoReport = myTipoCorpoReport + " ODA-" + myOrdine.NUMINPDA_TXC; }
                    String myNomeFileAllegatoODA = "N.D.";

                    // The attached-file name comes from the FILE behind the FPAS document's FPTR.
                    // Without one the report shows "N.D.".
                    if (myFattura.DOCFILID_FLG != null)
                    {
                        Modules.DMS.Classes.FPTR myFptrFileXml = new Modules.DMS.Classes.FPTR();
                        myFptrFileXml.ID_RGD = myFattura.DOCFILID_FLG;
                        if (!myFptrFileXml.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                        
                        Modules.DMS.Classes.FILE myXmlFile = new Modules.DMS.Classes.FILE() { ID_RGD = myFptrFileXml.IDFILE_UID };
                        if (!myXmlFile.Read(myTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        myNomeFileAllegatoODA = myXmlFile.NOME_TXG;
                    }

                    DataTable myTable_TestataFatturaAcquisto = new DataTable();
                    DataTable myTable_DettaglioImputazioneFatturaAcquisto = new DataTable();
                    DataTable myTable_DettaglioStatoPagaFatturaAcquisto = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(new Modules.CNT.Queries.REPORT_FPPG_DATIGENERALI() { INPUT_ID_FPPG = { Value = this.ID_RGD } }, myTransaction, out myTable_TestataFatturaAcquisto, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                    if (!SqlServerDriver.ReadCustomTable(new Modules.CNT.Queries.REPORT_FPPG_IMPUTAZIONI() { INPUT_ID_FPPG = { Value = this.ID_RGD } }, myTransaction, out myTable_DettaglioImputazioneFatturaAcquisto, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                    if (!SqlServerDriver.ReadCustomTable(new Modules.CNT.Queries.REPORT_FPPG_STATI_PAGAMANDFATT() { INPUT_ID_FPPG = { Value = this.ID_RGD } }, myTransaction, out myTable_DettaglioStatoPagaFatturaAcquisto, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    List<ReportDataSource> myReportSource = new List<ReportDataSource>();
                    // These data source names must match the dataset names in the report
                    // definition loaded below, or the report cannot bind them.
                    myReportSource.Add(new ReportDataSource("FPPG_DATIGENERALI", myTable_TestataFatturaAcquisto));
                    myReportSource.Add(new ReportDataSource("FPPG_IMPUTAZIONI", myTable_DettaglioImputazioneFatturaAcquisto));
                    myReportSource.Add(new ReportDataSource("FPPG_STATI_PAGAMENTOANDFATTURA", myTable_DettaglioStatoPagaFatturaAcquisto));

                    String myReportCode = "CNT_FPPG_REPORT";
                    Stream myFileStreamDefinition = null;
                    if (!ReportsManager.GetReportStream(myReportCode, out myFileStreamDefinition, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }

                    // The date in the footer and on the created file comes from the database
                    // server rather than the local clock.
                    DateTime? myServerDate = null;
                    if (!SqlServerDriver.GetServerDate(out myServerDate, myTransaction, out theErrorMessage)) 
                    { throw new ErrorMessageException(theErrorMessage); }
                    String myTitleReport = myServerDate.Value.ToShortDateString() + " Stampa riepilogo " + myTipoCorpoReport;

                    ReportViewer myReportViewer = null;
                    List<ReportParameter> myReportParams = new List<ReportParameter>();
                    myReportParams.Add(new ReportParameter("ORDINEPRESENTE", myOrdine == null || myOrdine.NUMINPDA_TXC == null ? "False" : "True"));

                    myReportParams.Add(new ReportParameter("NOMEFATTURAORDINE", myTipoCorpoReport));
                    myReportParams.Add(new ReportParameter("INFOFATTURANC", myHeaderDatiDoc));
                    myReportParams.Add(new ReportParameter("NUMEROFATTURANC", myHeaderNumeroDoc));
                    myReportParams.Add(new ReportParameter("DATAFATTURANC", myHeaderDataDoc));
                    myReportParams.Add(new ReportParameter("IMPORTOFATTURANC", myHeaderImporto));

                    myReportParams.Add(new ReportParameter("NOMEFILEFATTURA", myNomeFileAllegatoODA));
                    myReportParams.Add(new ReportParameter("STRINGAPIEDIPAGINA", myTitleReport));
                    if (!ReportsManager.PrepareReportViewer(myFileStreamDefinition, myReportParams, myReportSource, ref myReportViewer, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    Byte[] myByteResult = null;
                    if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, myReportViewer, out myByteResult, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    // The attachment name is built as "INFO", then "_FT_<number>" and
                    // "_ODA_<number>" when present, for example INFO_FT_12_ODA_77.pdf.
                    String myNameAllegato = "INFO";
                    if (myFattura.NUMERO_TXG != null) { myNameAllegato = myNameAllegato + "_FT_" + myFattura.NUMERO_TXG; }
                    if (myOrdine != null && myOrdine.NUMINPDA_TXC != null) { myNameAllegato = myNameAllegato + "_ODA_" + myOrdine.NUMINPDA_TXC; }

                    FILE myFile = new FILE();
                    if (!myFile.Create(myByteResult, myNameAllegato + ".pdf", myServerDate.Value, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    Modules.DMS.Classes.FPTR myFptr = null;
                    if (!Modules.DMS.Classes.FPTR.Prepare(myTransaction, this, "IDDOCCON_UID", myFile.ID_RGD, out myFptr, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    // The new FPTR id is stored on this row and saved within the same transaction
                    // as the FPTR itself.
                    this.IDDOCCON_UID = myFptr.ID_RGD;
                    if (this.UpdateRaw(myTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    { throw new ErrorMessageException(theErrorMessage); }

                    if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(myTransaction); }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(myTransaction); }
                    throw;
                }
                return true;
            }
            catch (Exception theEx)
            { theErrorMessage = new ErrorMessage(theEx); return false; }
        }

        public FPPG()
        {
        }
    }
}
