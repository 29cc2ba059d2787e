using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    ///<summary>
    ///	Riferimento alla tabella «MDL_CNT_FAIR».
    ///	Descrizione tabella: Imputazioni di ricavo riga fattura attiva.
    ///</summary>
    [TableBinding("MDL_CNT_FAIR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FAIR")]
    public class FAIR : BoundEntity
    {
        /* CAMPO CHIAVE DELLA TABELLA PARENT */

        /// <summary>
        ///Rappresenta il campo chiave della tabella Parent. Nome fisico: «IDFAIM___UID».
        //Tipo: String.
        //Obbligatorietà: No.
        //Lunghezza: 32.
        //Descrizione: Id Imputazione Riga Fattura Attiva.
        /// </summary>
        [FieldBinding("IDFAIM___UID", null, false, false, "Id Imputazione Riga Fattura Attiva")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FAIM))]
        [PartNumber("HN2376LD")]
        public string IDFAIM_UID;

        /* CAMPI RELATIVI AI RIFERIMENTI ESTERNI DELLA TABELLA */

        /// <summary>
        ///Rappresenta un campo riferimento verso altra tabella. Nome fisico: «IDCNRI___UID». Tipo: String.
        //Obbligatorietà: Si. Lunghezza: 32. Descrizione: Id Centro di Ricavo.
        //Tabella di riferimento: «MDL_GES_CNRI». Campo chiave della tabella di riferimento: «ID_RGD».
        /// </summary>
        [FieldBinding("IDCNRI___UID", null, true, true, "Id Centro di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.GES.Classes.CNRI))]
        [PartNumber("HN3376LD")]
        public string IDCNRI_UID;

        /* CAMPI RELATIVI AI CAMPI DI DATI DELLA TABELLA */

        /// <summary>
        /// Rappresenta un campo di dati della tabella. Nome fisico: «IMPORTO__IMP». Tipo: Double. Obbligatorietà: Si.
        //Descrizione: Importo. Valore di default: 0.000000.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0.000000d)]
        [PartNumber("HN1376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /* Estende il comportamento post-operazione standard dell'oggetto. */

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload,
            out ErrorMessage theErrorMessage)
        {
            // Adds this amount to sub-budget revenue items, sub-budget revenue groups and project
            // budgets in that order. All three write in the same transaction, and the first
            // failure returns false.
            try
            {
                //
                // Riallochiamo l'importo creato sui centri di ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetVociRicavo(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Riallochiamo l'importo creato sui gruppi ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Riallochiamo l'importo creato sui ricavi budget delle commesse.
                //

                if (!AggiornaImportoRicaviBudget(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Before the row is overwritten, subtracts the stored amount from the three budget levels.
        /// OnAfterUpdate then adds the new amount, so an update is a full reversal followed by a
        /// fresh allocation.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Storniamo l'importo precedente dai centri di ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetVociRicavo(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Storniamo l'importo precedente dai gruppi ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Storniamo l'importo precedente dai ricavi budget delle commesse.
                //

                if (!AggiornaImportoRicaviBudget(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the new values are saved and allocates this.IMPORTO_IMP, the new amount,
        /// mirroring OnAfterCreate.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Riallochiamo l'importo creato sui centri di ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetVociRicavo(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Riallochiamo l'importo creato sui gruppi ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Riallochiamo l'importo creato sui ricavi budget delle commesse.
                //

                if (!AggiornaImportoRicaviBudget(true, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Subtracts the amount while the row still exists; once it is deleted, neither the budget
        /// queries nor the reread of the stored amount could find it.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Storniamo l'importo precedente dai centri di ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetVociRicavo(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Storniamo l'importo precedente dai gruppi ricavo sub budget delle commesse.
                //

                if (!AggiornaImportoRicaviSubBudgetGruppiRicavo(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Storniamo l'importo precedente dai ricavi budget delle commesse.
                //

                if (!AggiornaImportoRicaviBudget(false, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Aggiorna l'importo dei centri di ricavo dei sub budget commesse.
        /// </summary>
        private bool AggiornaImportoRicaviSubBudgetVociRicavo(bool theAllocaImporto, SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage)
        {
            // With theAllocaImporto true, adds this row's share to each affected sub-budget
            // revenue item; with false, removes the share of the stored amount. Both directions
            // use the same day counts returned by the query, which keeps them symmetric.
            try
            {
                theErrorMessage = null;

                //
                // Analizzo le righe di ordine della commessa dalle quali è stato emessa la riga di questa fattura e recupero
                // tutti i sub budget appartenenti alla commessa con attivo uno di questi gruppi ricavo.
                //

                GETSUBBUDGETVOCIRICAVOBYFAIR theGETSUBBUDGETVOCIRICAVOBYFAIR =
                    new GETSUBBUDGETVOCIRICAVOBYFAIR();

                theGETSUBBUDGETVOCIRICAVOBYFAIR.INPUT_ID_FAIR.Value = this.ID_RGD;

                DataTable theResultDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(theGETSUBBUDGETVOCIRICAVOBYFAIR, theSqlTransaction,
                    out theResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Per ognuno dei record individuati procedo con la gestione del ricalcolo del importo di ricavo.
                // 

                foreach (DataRow theDataRow in theResultDataTable.Rows)
                {
                    // Each result row pairs one sub-budget with the invoice length in days and the
                    // days shared by the invoice period and that sub-budget.
                    string theIdSubBudgetVoceRicavo = theDataRow["ID_SUB_BUDGET_VOCE_RICAVO"].ToString();
                    int giorniFattura = Convert.ToInt32(theDataRow["GIORNI_FATTURA"]);
                    int giorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

                    //
                    // Leggo il corrispondente valore di ricavi presente sul record di budget.
                    //

                    SBVR theSBVR = new SBVR();
                    theSBVR.ID_RGD = theIdSubBudgetVoceRicavo;

                    if (!theSBVR.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Incremento il valore del ricavi di budget di questo importo, che avrò precedentemente ripartito per
                    // quanti giorni suddivisi dall'emissione della fattura.
                    //

                    if (theAllocaImporto)
                    {
                        // With a one-day invoice the full amount goes to every returned
                        // sub-budget, without proration.
                        if (giorniFattura == 1)
                        {
                            theSBVR.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            // Prorates by overlap. Example: 900 over a 30-day invoice with 10 days
                            // inside this sub-budget adds 900 / 30 * 10 = 300.
                            theSBVR.RICAVI_IMP += ((this.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }

                    }
                    else
                    {
                        // Rereads the stored row because during an update this.IMPORTO_IMP already
                        // holds the new value. Subtracting it would not cancel what was added
                        // before.
                        FAIR theFAIR = new FAIR();
                        theFAIR.ID_RGD = this.ID_RGD;

                        if (!theFAIR.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (giorniFattura == 1)
                        {
                            theSBVR.RICAVI_IMP -= theFAIR.IMPORTO_IMP;
                        }
                        else
                        {
                            theSBVR.RICAVI_IMP -= ((theFAIR.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }
                    }

                    //
                    // Aggiorno il sub budget commessa.
                    //

                    if (theSBVR.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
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
        /// Aggiorna l'importo dei gruppi ricavo dei sub budget commesse.
        /// </summary>
        private bool AggiornaImportoRicaviSubBudgetGruppiRicavo(bool theAllocaImporto, SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage)
        {
            // Same allocate or reverse logic as the revenue items, applied to sub-budget revenue
            // groups.
            try
            {
                theErrorMessage = null;

                //
                // Analizzo le righe di ordine della commessa dalle quali è stato emessa la riga di questa fattura e recupero
                // tutti i sub budget appartenenti alla commessa con attivo uno di questi gruppi ricavo.
                //

                GETSUBBUDGETGRUPPIRICAVOBYFAIR theGETSUBBUDGETGRUPPIRICAVOBYFAIR = 
                    new GETSUBBUDGETGRUPPIRICAVOBYFAIR();

                theGETSUBBUDGETGRUPPIRICAVOBYFAIR.INPUT_ID_FAIR.Value = this.ID_RGD;

                DataTable theResultDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(theGETSUBBUDGETGRUPPIRICAVOBYFAIR, theSqlTransaction, 
                    out theResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Per ognuno dei record individuati procedo con la gestione del ricalcolo del importo di ricavo.
                // 

                foreach (DataRow theDataRow in theResultDataTable.Rows)
                {
                    string theIdSubBudgetGruppoRicavo = theDataRow["ID_SUB_BUDGET_GRUPPO_RICAVO"].ToString();
                    int giorniFattura = Convert.ToInt32(theDataRow["GIORNI_FATTURA"]);
                    int giorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

                    //
                    // Leggo il corrispondente valore di ricavi presente sul record di budget.
                    //

                    SBGR theSBGR = new SBGR();
                    theSBGR.ID_RGD = theIdSubBudgetGruppoRicavo;

                    if (!theSBGR.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Incremento il valore del ricavi di budget di questo importo, che avrò precedentemente ripartito per
                    // quanti giorni suddivisi dall'emissione della fattura.
                    //

                    if (theAllocaImporto)
                    {
                        // The one-day rule and overlap proration match those for the revenue
                        // items, so the group and item totals move by the same share.
                        if (giorniFattura == 1)
                        {
                            theSBGR.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            theSBGR.RICAVI_IMP += ((this.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }

                    }
                    else
                    {
                        // Reversal uses the stored amount for the same reason as for the revenue
                        // items.
                        FAIR theFAIR = new FAIR();
                        theFAIR.ID_RGD = this.ID_RGD;

                        if (!theFAIR.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (giorniFattura == 1)
                        {
                            theSBGR.RICAVI_IMP -= theFAIR.IMPORTO_IMP;
                        }
                        else
                        {
                            theSBGR.RICAVI_IMP -= ((theFAIR.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }
                    }

                    //
                    // Aggiorno il sub budget commessa.
                    //
                    
                    if (theSBGR.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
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
        /// Aggiorna l'importo dei ricavi previsti dei budget delle commesse.
        /// </summary>
        private bool AggiornaImportoRicaviBudget(bool theAllocaImporto, SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage)
        {
            // Same allocate or reverse logic applied to the project budget revenue records. Unlike
            // the sub-budget methods, it does not reset theErrorMessage first; each path assigns
            // it before returning.
            try
            {
                //
                // Analizzo le righe di ordine della commessa dalle quali è stato emessa la riga di questa fattura e recupero
                // tutti i record budget appartenenti alla commessa in oggetto.
                //

                GETBUDGETRICAVOBYFAIR theGETBUDGETRICAVOBYFAIR = new GETBUDGETRICAVOBYFAIR();
                theGETBUDGETRICAVOBYFAIR.INPUT_ID_FAIR.Value = this.ID_RGD;

                DataTable theResultDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(theGETBUDGETRICAVOBYFAIR,
                    theSqlTransaction, out theResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //
                // Per ognuno dei record individuati procedo con la gestione del ricalcolo del importo di ricavo.
                // 

                foreach (DataRow theDataRow in theResultDataTable.Rows)
                {
                    string theIdBudgetRicavo = theDataRow["ID_BUDGET_RICAVO"].ToString();
                    int giorniFattura = Convert.ToInt32(theDataRow["GIORNI_FATTURA"]);
                    int giorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

                    //
                    // Leggo il corrispondente valore di ricavi presente sul record di budget.
                    //

                    BURI theBURI = new BURI();
                    theBURI.ID_RGD = theIdBudgetRicavo;

                    if (!theBURI.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //
                    // Incremento il valore del ricavi di budget di questo importo, che avrò precedentemente ripartito per
                    // quanti giorni suddivisi dall'emissione della fattura.
                    //

                    if (theAllocaImporto)
                    {
                        if (giorniFattura == 1)
                        {
                            theBURI.RICAVI_IMP += this.IMPORTO_IMP;
                        }
                        else
                        {
                            // Example: 1200 over a 60-day invoice with 15 days in this budget
                            // period adds 300.
                            theBURI.RICAVI_IMP += ((this.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }

                    }
                    else
                    {
                        // Reversal reads the stored amount so that the update path subtracts
                        // exactly what was allocated earlier.
                        FAIR theFAIR = new FAIR();
                        theFAIR.ID_RGD = this.ID_RGD;

                        if (!theFAIR.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (giorniFattura == 1)
                        {
                            theBURI.RICAVI_IMP -= theFAIR.IMPORTO_IMP;
                        }
                        else
                        {
                            theBURI.RICAVI_IMP -= ((theFAIR.IMPORTO_IMP / giorniFattura) * giorniIntersezione);
                        }
                    }
                    
                    //
                    // Aggiorno il budget commessa.
                    //

                    if (theBURI.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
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
}
