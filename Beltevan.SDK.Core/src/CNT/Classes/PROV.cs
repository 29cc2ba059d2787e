/*
 * Stores a PROV record in MDL_CNT_PROV. It is linked to a parent DDPR through IDDOCPRO_UID, and
 * optionally to an EPER period and an FPTR file. The before-create and before-update hooks read
 * the DDPR and derive the surcharge IMPORMAG_IMP from IMPORTO_IMP; the before-delete hook removes
 * the child RPRO rows. GeneraRipartizioni rebuilds the RPRO children from the DDPR's RDDP rows.
 * GeneraImputazioni rebuilds the PRIM and PRIC children from the DDPR's DDVR rows and adds any
 * RPRO amounts whose code matches, so RPRO rows must exist first for those additions to happen.
 * Both generators use the caller's transaction, or open their own and then commit or roll back
 * only that one.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using System.Data.SqlClient;
using System.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe che rappresenta un record dell'entità PROV.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PROV")]
    [TableBinding("MDL_CNT_PROV", false, true, false)]
    public class PROV : BoundEntity
    {
        /// <summary>
        /// Id Rapporto Altri Proventi.
        /// </summary>
        [FieldBinding("IDDOCPRO_UID", null, false, false, "Id Rapporto Altri Proventi")]
        [PartNumber("NN1366RD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.DDPR))]
        public string  IDDOCPRO_UID;
        
        /// <summary>
        /// Importo.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [PartNumber("MN7366RD")]
        [FieldRuleNumeric("IMP", 0.0)]
        public decimal IMPORTO_IMP = 0.000000M;
        
        /// <summary>
        /// Id Puntatore al File del Documento.
        /// </summary>
        [FieldBinding("IDDOCUM__UID", null, true, true, "Id Puntatore al File del Documento")]
        [PartNumber("FN5376LD")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
        public string  IDDOCUM_UID;
        
        /// <summary>
        /// Id Periodo dell'Esercizio.
        /// </summary>
        [FieldBinding("IDEPER___UID", null, true, true, "Id Periodo dell'Esercizio")]
        [PartNumber("IN0376LD")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.GES.Classes.EPER))]
        public string  IDEPER_UID;
        
        /// <summary>
        /// Inizio periodo di riferimento.
        /// </summary>
        [FieldBinding("RIFPERIN_DTC", null, true, true, "Inizio periodo di riferimento")]
        [PartNumber("NN0366RD")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        public DateTime? RIFPERIN_DTC;
        
        /// <summary>
        /// Nome.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("MN8366RD")]
        [FieldRuleString("TXG", true, null)]
        public string  NOME_TXG;
        
        /// <summary>
        /// Fine periodo di riferimento.
        /// </summary>
        [FieldBinding("RIFPERFI_DTC", null, true, true, "Fine periodo di riferimento")]
        [PartNumber("MN9366RD")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        public DateTime? RIFPERFI_DTC;
        
        /// <summary>
        /// Importo di Maggiorazione.
        /// </summary>
        [FieldBinding("IMPORMAG_IMP", null, true, true, "Importo di Maggiorazione")]
        [PartNumber("VN3376LD")]
        [FieldRuleNumeric("IMP", 0.0)]
        public decimal IMPORMAG_IMP = 0.000000M;

        /// <summary>
        /// Metodo che restituisce un sommario per il record corrente (e il suo eventuale contenuto).
        /// </summary>
        /// <param name="theSqlTransaction">Riferimento ad una istanza valida di SqlTransaction.</param>
        /// <param name="theSummaryText">Riferimento all'oggetto che conterrà il testo del sommario.</param>
        /// <param name="theErrorMessage">Riferimento al messaggio d'errore.</param>
        /// <returns>True in caso di successo, altrimenti false.</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The name is the base of the summary; if NOME_TXG is null, the string
                // concatenations below treat it as empty.
                theSummaryText = this.NOME_TXG;
                // A linked period takes precedence: when IDEPER_UID is set, RIFPERIN_DTC and
                // RIFPERFI_DTC are ignored even if both have values.
                if (this.IDEPER_UID != null)
                {
                    EPER theEPER = new EPER();
                    theEPER.ID_RGD = this.IDEPER_UID;
                    // Read loads the EPER record whose ID_RGD was set just above. A failed read
                    // becomes an exception, so the catch returns false with a null summary.
                    if (!theEPER.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    decimal importo = this.IMPORTO_IMP;
                    DateTime? datain = theEPER.DATAINIZ_DTC;
                    DateTime? datafi = theEPER.DATAFINE_DTC;
                    // The dates come from the period record, not from this record, and are
                    // formatted with the current culture's short date pattern.
                    theSummaryText += " - Periodo: dal " + datain.Value.ToShortDateString() + " al " + datafi.Value.ToShortDateString() + " - Importo: " + importo.ToString();
                }
                else if (this.RIFPERIN_DTC.HasValue && this.RIFPERFI_DTC.HasValue)
                {
                    // This branch runs only when both reference dates have values; if either is
                    // missing and no period is linked, the summary is just the name.
                    theSummaryText += " - Periodo Riferimento: dal " + this.RIFPERIN_DTC.Value.ToShortDateString() + " al " + this.RIFPERFI_DTC.Value.ToShortDateString() + " - Importo: " + this.IMPORTO_IMP.ToString();
                }

                // On success the error message is explicitly null, as callers expect for a true
                // result.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed EPER read, is wrapped into the out error
                // message, and the summary text is cleared.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Runs before insertion. It fills IMPORMAG_IMP from the parent DDPR's surcharge settings,
        /// then returns the base hook's result, so the creation still depends on the base checks.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DDPR rapporto = new DDPR();
                // The parent DDPR is loaded by IDDOCPRO_UID; if it cannot be read, the creation is
                // refused through the catch below.
                rapporto.ID_RGD = this.IDDOCPRO_UID;
                if (!rapporto.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A zero amount leaves IMPORMAG_IMP as the caller set it, whatever the DDPR says.
                if (this.IMPORTO_IMP != 0)
                {
                    // If the DDPR has neither a surcharge percentage nor a fixed surcharge, the
                    // caller's IMPORMAG_IMP is also kept.
                    if (rapporto.PERCEMAG_ALI != 0 || rapporto.IMPORMAG_IMP != 0)
                    {
                        decimal impTmp = 0;
                        if (rapporto.PERCEMAG_ALI != 0)
                        {
                            // The percentage of the amount plus the fixed part. For example,
                            // IMPORTO_IMP 1000, PERCEMAG_ALI 5 and a DDPR IMPORMAG_IMP of 20 give
                            // 1000*5/100+20 = 70.
                            impTmp = (this.IMPORTO_IMP * rapporto.PERCEMAG_ALI) / 100 + rapporto.IMPORMAG_IMP;
                        }
                        else
                        {
                            // With a zero percentage, the surcharge is the DDPR's fixed amount
                            // alone, independent of IMPORTO_IMP.
                            impTmp = rapporto.IMPORMAG_IMP;
                        }
                        // In both cases this overwrites any surcharge supplied by the caller.
                        this.IMPORMAG_IMP = impTmp;
                    }
                }

                // The base hook runs after the derivation, so it sees the computed surcharge.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the same surcharge derivation as creation, but only when a previously zero
        /// amount becomes nonzero and no surcharge is set yet, so later saves keep an existing or
        /// edited surcharge.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DDPR rapporto = new DDPR();
                // The parent DDPR is read first; a failed read makes the update fail.
                rapporto.ID_RGD = this.IDDOCPRO_UID;
                if (!rapporto.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                PROV oldDOCPRO = new PROV();
                // Reads the stored copy of this same record by ID_RGD, to compare the saved amount
                // with the one about to be written; this must happen before the base hook.
                oldDOCPRO.ID_RGD = this.ID_RGD;
                if (!oldDOCPRO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Example: stored amount 0, new amount 500, IMPORMAG_IMP 0, DDPR percentage 10 and
                // fixed 0 give a surcharge of 50. With a stored amount of 300, nothing is
                // recomputed.
                if (oldDOCPRO.IMPORTO_IMP == 0 && this.IMPORTO_IMP != 0 && this.IMPORMAG_IMP == 0)
                {
                    if (rapporto.PERCEMAG_ALI != 0 || rapporto.IMPORMAG_IMP != 0)
                    {
                        decimal impTmp = 0;
                        if (rapporto.PERCEMAG_ALI != 0)
                        {
                            impTmp = (this.IMPORTO_IMP * rapporto.PERCEMAG_ALI) / 100 + rapporto.IMPORMAG_IMP;
                        }
                        else
                        {
                            impTmp = rapporto.IMPORMAG_IMP;
                        }
                        this.IMPORMAG_IMP = impTmp;
                    }
                }

                // The base hook's result decides whether the update goes ahead.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the child RPRO rows before the base delete runs, so no RPRO row is left pointing
        /// at this record.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RPRO rimp = new RPRO();
                DataTable rimps = new DataTable();
                // The parent reference fills rimps with every RPRO row whose IDPROV___UID matches
                // this record.
                if (!rimp.Read(new BoundEntity.ParentReference(this, "IDPROV___UID"), rimps, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theRIMPRow in rimps.Rows)
                {
                    RPRO rimpTmp = new RPRO();
                    // Each row is loaded into its own RPRO instance so that Delete works on a full
                    // entity; the causal passed on is null.
                    rimpTmp.LoadFromDataRow(theRIMPRow);
                    // The first failed deletion stops the loop and makes this hook return false.
                    if (!rimpTmp.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The base delete runs only after all children are gone.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo che genera le ripartizioni del rapporto collegato alla provvigione
        /// corrente.
        /// </summary>
        /// <param name="theSqlTransaction">Riferimento ad un'istanza SqlTransaction.</param>
        /// <param name="theErrorMessage">Riferimento al messaggio d'errore.</param>
        /// <returns>True in caso di successo, altrimenti false.</returns>
        public bool GeneraRipartizioni(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // If the caller passes a transaction, it is used and never committed or rolled
                // back here. If null is passed, the method opens its own transaction and must end
                // it below.
                SqlTransaction theTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    theTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DDPR theRapporto = new DDPR();
                    theRapporto.ID_RGD = this.IDDOCPRO_UID;
                    // The DDPR holds the RDDP templates; if it cannot be read, nothing is deleted
                    // or created.
                    if (!theRapporto.Read(theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    EPER eser = null;
                    DateTime? datain = null;
                    DateTime? datafi = null;
                    // Without a linked period, eser stays null and every generated RPRO gets a
                    // null DATARIF_DTC.
                    if (this.IDEPER_UID != null)
                    {
                        eser = new EPER();
                        eser.ID_RGD = this.IDEPER_UID;
                        if (!eser.Read(theTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        datain = eser.DATAINIZ_DTC;
                        datafi = eser.DATAFINE_DTC;                        
                    }

                    // Cancello le ripartizioni esistenti
                    RPRO theRipartizione = new RPRO();
                    DataTable theRipartizioni = new DataTable();
                    // Existing RPRO children are deleted before new ones are created, so calling
                    // the method again replaces them instead of adding duplicates.
                    if (!theRipartizione.Read(new BoundEntity.ParentReference(this, "IDPROV___UID"), theRipartizioni, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow rippaOld in theRipartizioni.Rows)
                    {
                        RPRO tmpRipa = new RPRO();
                        tmpRipa.LoadFromDataRow(rippaOld);
                        if (!tmpRipa.Delete(theTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }


                    // Si estraggono i dati delle ripartizioni
                    RDDP theRipar = new RDDP();
                    DataTable theRipars = new DataTable();
                    // Each RDDP row of the DDPR produces one RPRO for this record.
                    if (!theRipar.Read(new BoundEntity.ParentReference(theRapporto, "IDDDPR___UID"), theRipars, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // calcolo delle ripartizioni
                    foreach (DataRow theRipardt in theRipars.Rows)
                    {
                        theRipar = new RDDP();
                        theRipar.LoadFromDataRow(theRipardt);
                        // The template's percentage of this record's amount plus its fixed amount;
                        // IMPORMAG_IMP is not included. Example: IMPORTO_IMP 1000, PERCENT_ALI 30
                        // and a template IMPORTO_IMP of 10 give 310.
                        decimal importo = IMPORTO_IMP * theRipar.PERCENT_ALI / 100 + theRipar.IMPORTO_IMP;

                        #region Calcolo data giorni
                        DateTime? datagg = null;
                        if (eser != null)
                        {
                            // A zero day offset uses the period end when POSTICIP_SNG is set,
                            // otherwise the period start.
                            if (theRipar.GGANTPOS_ING == 0)
                            {
                                if (theRipar.POSTICIP_SNG)
                                {
                                    datagg = datafi;
                                }
                                else
                                {
                                    datagg = datain;
                                }
                            }
                            else if (theRipar.POSTICIP_SNG)
                            {
                                // A nonzero offset counts from the period end when POSTICIP_SNG is
                                // set; for example, an offset of 30 gives the end date plus 30
                                // days, and a negative offset moves backwards.
                                datagg = datafi.Value.AddDays(theRipar.GGANTPOS_ING);
                            }
                            else
                            {
                                // Otherwise the offset counts from the period start.
                                datagg = datain.Value.AddDays(theRipar.GGANTPOS_ING);
                            }
                        }
                        #endregion
                        // The new RPRO copies the template's name, code, flag and account links,
                        // and points to this record through IDPROV_UID. ID_RGD is left null for
                        // creation, and any result other than Success aborts the whole loop.
                        if (new RPRO()
                        {
                            ID_RGD = null,
                            IMPORTO_IMP = importo,
                            DATARIF_DTC = datagg,
                            NOME_TXG = theRipar.NOME_TXG,
                            CODICE_TXC = theRipar.CODICE_TXC,
                            DERIVATA_SNG = theRipar.DERIVATA_SNG,
                            IDNCNTDE_UID = theRipar.IDNCNTDE_UID,
                            IDNCNTCR_UID = theRipar.IDNCNTCR_UID,
                            IDCONTDE_UID = theRipar.IDCONTDE_UID,
                            IDCONTCR_UID = theRipar.IDCONTCR_UID,
                            IDPROV_UID = this.ID_RGD,
                        }.Create(theTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    if (theSqlTransaction == null)
                    {
                        // The commit happens only for a transaction this method opened.
                        SqlServerDriver.CommitTransaction(theTransaction);
                    }
                }
                catch
                {
                    // Rollback likewise applies only to a transaction opened here. The failure is
                    // rethrown so the outer catch turns it into a false result with an error
                    // message.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theTransaction);
                    }
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reached only when every deletion and creation succeeded.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Metodo che genera le imputazioni del rapporto collegato alla provvigione
        /// corrente.
        /// </summary>
        /// <param name="theSqlTransaction">Riferimento ad un'istanza SqlTransaction.</param>
        /// <param name="theErrorMessage">Riferimento al messaggio d'errore.</param>
        /// <returns>True in caso di successo, altrimenti false.</returns>
        public bool GeneraImputazioni(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Same ownership rule as GeneraRipartizioni: only a transaction opened here is
                // committed or rolled back.
                SqlTransaction theTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    theTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DDPR theRapporto = new DDPR();
                    theRapporto.ID_RGD = this.IDDOCPRO_UID;
                    // The DDPR is read to reach its DDVR rows.
                    if (!theRapporto.Read(theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    PRIM imputazione = new PRIM();
                    DataTable imputazioni = new DataTable();
                    // Existing PRIM children are deleted first, so a rerun replaces them.
                    if (!imputazione.Read(new BoundEntity.ParentReference(this, "IDPROV___UID"), imputazioni, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow impuOld in imputazioni.Rows)
                    {
                        PRIM tmpImpu = new PRIM();
                        tmpImpu.LoadFromDataRow(impuOld);
                        if (!tmpImpu.Delete(theTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }


                    // confronto con le ripartizioni
                    RPRO ripa = new RPRO();
                    DataTable ripas = new DataTable();
                    // The RPRO rows of this record are read once and then matched by code against
                    // each DDVR below.
                    if (!ripa.Read(new BoundEntity.ParentReference(this, "IDPROV___UID"), ripas, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Si estraggono i dati delle voci collegate
                    DDVR theVD = new DDVR();
                    DataTable theVDs = new DataTable();
                    // The DDVR rows linked to the DDPR drive the creation of one PRIM each.
                    if (!theVD.Read(new BoundEntity.ParentReference(theRapporto, "IDDDPR___UID"), theVDs, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A first pass totals the fixed amounts of all DDVR rows; the second pass
                    // shares out the remainder of the amount plus the surcharge.
                    decimal totimp = 0;
                    foreach (DataRow theVDRow in theVDs.Rows)
                    {
                        theVD = new DDVR();
                        theVD.LoadFromDataRow(theVDRow);
                        totimp += theVD.IMPORTO_IMP;
                    }

                    foreach (DataRow theVDRow in theVDs.Rows)
                    {
                        theVD = new DDVR();
                        theVD.LoadFromDataRow(theVDRow);
                        DDRI theVDRI = new DDRI();
                        DataTable theVDRIs = new DataTable();
                        if (!theVDRI.Read(new BoundEntity.ParentReference(theVD, "IDDDVR___UID"), theVDRIs, theTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        decimal impDoc = theVD.IMPORTO_IMP;
                        // The row's fixed amount plus its percentage of what remains after all
                        // fixed amounts. Example: amount 1000, surcharge 70, fixed amounts 200 and
                        // 100 (total 300), and this row at 200 with 40 percent give 200 +
                        // (1070-300)/100*40 = 508.
                        impDoc += ((this.IMPORTO_IMP + this.IMPORMAG_IMP - totimp) / 100) * theVD.PERCENT_ALI;
                        

                        // Verifico se ci sono ripartizioni da sommare
                        if (ripas.Rows.Count > 0)
                        {
                            // The match key joins the codes of RGRU, RMVC and RVOC in that order,
                            // skipping null or empty ones. For example, RGRU "A", an empty RMVC
                            // code and RVOC "12" give "A12".
                            string vociRG = "";
                            RVOC cnvoc = new RVOC();
                            // The chain runs from the DDVR's RVOC up to RMVC and then RGRU. Each
                            // read must succeed even if its code turns out to be empty.
                            cnvoc.ID_RGD = theVD.IDRVOC_UID;
                            if (!cnvoc.Read(theTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            RMVC cnmvc = new RMVC();
                            cnmvc.ID_RGD = cnvoc.IDRMVC_UID;
                            if (!cnmvc.Read(theTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            RGRU cnrgru = new RGRU();
                            cnrgru.ID_RGD = cnmvc.IDRGRU_UID;
                            if (!cnrgru.Read(theTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            if (cnrgru.CODICE_TXC != null && cnrgru.CODICE_TXC != "")
                            {
                                vociRG += cnrgru.CODICE_TXC;
                            }
                            if (cnmvc.CODICE_TXC != null && cnmvc.CODICE_TXC != "")
                            {
                                vociRG += cnmvc.CODICE_TXC;
                            }
                            if (cnvoc.CODICE_TXC != null && cnvoc.CODICE_TXC != "")
                            {
                                vociRG += cnvoc.CODICE_TXC;
                            }
                            // An empty key matches nothing, so no RPRO amount is added.
                            if (vociRG != "")
                            {
                                foreach (DataRow tmprip in ripas.Rows)
                                {
                                    ripa = new RPRO();
                                    ripa.LoadFromDataRow(tmprip);
                                    // The comparison ignores case. Every matching RPRO adds its
                                    // amount, so two rows with the same code are both added.
                                    if (ripa.CODICE_TXC != null && ripa.CODICE_TXC != "" && ripa.CODICE_TXC.ToLower() == vociRG.ToLower())
                                    {
                                        impDoc += ripa.IMPORTO_IMP;
                                    }
                                }
                            }
                        }

                        // creazione della PRIM corrente
                        PRIM impu = new PRIM();
                        impu.ID_RGD = null;
                        // The PRIM carries the final amount, the DDVR's RVOC link and the link to
                        // this record.
                        impu.IMPORTO_IMP = impDoc;
                        impu.IDRVOC_UID = theVD.IDRVOC_UID;
                        impu.IDPROV_UID = this.ID_RGD;
                        // The PRIC rows below take their parent link from impu.ID_RGD as it stands
                        // after Create.
                        if (impu.Create(theTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }


                        foreach (DataRow theVDRIpar in theVDRIs.Rows)
                        {
                            theVDRI = new DDRI();
                            theVDRI.LoadFromDataRow(theVDRIpar);
                            decimal impVoc = 0;
                            // A zero percentage still creates a PRIC, but with amount 0. Example:
                            // a PRIM of 508 and PERCENT_ALI 25 give 127.
                            if (theVDRI.PERCENT_ALI != 0)
                            {
                                impVoc = (impu.IMPORTO_IMP * theVDRI.PERCENT_ALI) / 100;
                            }
                            if (new PRIC()
                            {
                                ID_RGD = null,
                                IMPORTO_IMP = impVoc,
                                IDCNRI_UID = theVDRI.IDCNRI_UID,
                                IDPRIM_UID = impu.ID_RGD,
                            }.Create(theTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    if (theSqlTransaction == null)
                    {
                        // The commit covers all deletions and creations made above, but only when
                        // the transaction was opened here.
                        SqlServerDriver.CommitTransaction(theTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        // Rollback applies only to the transaction opened here; the error is
                        // rethrown to the outer catch.
                        SqlServerDriver.RollbackTransaction(theTransaction);
                    }
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reached only when every PRIM and PRIC was created.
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
