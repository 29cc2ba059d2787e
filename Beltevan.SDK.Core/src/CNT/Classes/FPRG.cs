/*
 * Models one row of an invoice bound to table MDL_CNT_FPRG and owned by an FPAS record through
 * FPASID_UID, and keeps the row's amounts and the parent's totals in step across create, update
 * and delete. Before a save, the row is checked (nature against IVA code, non-zero quantity,
 * paired reference dates), given a number when it has none, and its totals are computed by
 * CalcolaTotaleRiga. After a save, CalcolaTotaliFattura refreshes the parent through
 * FPAS.AggiornaImportiDerivati, and after an update AggiornaImportiDerivati first recomputes the
 * row's remaining amounts from its FPIM and FPIO children. Delete removes those children first.
 * Public helpers read reversal amounts, rebuild FPIM/FPIC allocations from a stored query, and
 * build option lists for the UI.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using System.Collections.Generic;
using System.Windows.Forms;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Taldaro.SDK.Core.Fattura_PA;
using System.Linq;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    #region FPRG

    /// <summary>
    /// Each public field below maps to one column of MDL_CNT_FPRG through its FieldBinding
    /// attribute, whose last argument holds the column's label.
    /// </summary>
    [TableBinding("MDL_CNT_FPRG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPRG")]
    public class FPRG : BoundEntity
    {
        #region Campi

        /// <summary>
        /// Key of the parent FPAS. GetSummary, Validate, OnBeforeUpdate, AssegnaNumeroRiga and
        /// CalcolaTotaliFattura all read the parent through it, so it must be set before any of
        /// them run.
        /// </summary>
        [FieldBinding("FPASID___UID", null, false, false, "Id Fattura Passiva")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPAS))]
        [PartNumber("MN9356XD")]
        public string FPASID_UID;

        /// <summary>
        /// When this is null or empty, CalcolaTotaleRiga treats the row as taxable. Any other value
        /// moves the whole amount into NONIMTOT_IMP and zeroes IVA. Validate also requires the
        /// value to be one of the natures allowed for the parent's date.
        /// </summary>
        [FieldBinding("NATURALN_TXC", null, true, true, "Natura dei Beni")]
        [FieldRuleString(2, 4)]
        [PartNumber("EN6376HD")]
        public string NATURALN_TXC;

        /// <summary>
        /// Zero means "not yet numbered". AssegnaNumeroRiga replaces zero with the value returned
        /// by GETLASTROWNUMBER and leaves any other value unchanged.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, true, "Numero della Riga")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN4366QD")]
        public long NUMERO_ING;

        [FieldBinding("ARTCODIC_TXG", null, true, true, "Codice Articolo")]
        [FieldRuleString("TXG", false)]
        [PartNumber("NN0356XD")]
        public string ARTCODIC_TXG;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("MN8356XD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// OnBeforeCreate and OnBeforeUpdate both reject a zero quantity. CalcolaTotaleRiga
        /// multiplies the unit price and each discount or markup amount by this value.
        /// </summary>
        [FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("TN7366QD")]
        public decimal QUANTITA_NMC = (decimal)0.000000;

        /// <summary>
        /// OnBeforeCreate sets this to the full row amount. AggiornaImportiDerivati then recomputes
        /// it as the row total minus the IMPTOTAL_IMP of every FPIM child.
        /// </summary>
        [FieldBinding("IMDAIMPU_IMP", null, true, false, "Importo da Imputare per le Voci di Costo")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("YN4366FD")]
        public decimal IMDAIMPU_IMP = (decimal)0.000000;

        /// <summary>
        /// Base price for every discount and markup step in CalcolaTotaleRiga. It is kept to five
        /// decimals by its rule, while the computed totals use two.
        /// </summary>
        [FieldBinding("IMPUNNET_NMC", null, true, true, "Importo Unitario Netto")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 5, 0)]
        [PartNumber("TN8366QD")]
        public decimal IMPUNNET_NMC = (decimal)0.000000;

        /// <summary>
        /// Any value other than null or "0" is rejected when NATURALN_TXC is non-null.
        /// UIGetListaCodiciIva lists codes by this value.
        /// </summary>
        [FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
        [FieldRuleString("TXG", false)]
        [PartNumber("ZN0366BD")]
        public string CODICIVA_TXG;

        /// <summary>
        /// Written only by CalcolaTotaleRiga. It holds the row amount when a nature is set, and
        /// zero otherwise.
        /// </summary>
        [FieldBinding("NONIMTOT_IMP", null, true, false, "Non Imponibile Totale")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("FN0376HD")]
        public decimal NONIMTOT_IMP = (decimal)0.000000;

        /// <summary>
        /// Percentage used for IVATOTAL_IMP. GetDescrizioneIVA also uses it to find the matching
        /// FACI description.
        /// </summary>
        [FieldBinding("RATEOIVA_ALI", null, true, false, "Rateo IVA")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("ZN1366BD")]
        public decimal RATEOIVA_ALI = (decimal)0.000000;

        [FieldBinding("ARTDESCR_TXG", null, true, true, "Descrizione Articolo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("NN1356XD")]
        public string ARTDESCR_TXG;

        /// <summary>
        /// Written only by CalcolaTotaleRiga. It holds the row amount when no nature is set, and
        /// zero otherwise.
        /// </summary>
        [FieldBinding("IMPONTOT_IMP", null, true, false, "Imponibile Totale")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("EN9376HD")]
        public decimal IMPONTOT_IMP = (decimal)0.000000;

        /// <summary>
        /// Must be filled together with DATAINRF_DTC or left empty together with it. The
        /// before-save hooks reject a row where exactly one of the two is set.
        /// </summary>
        [FieldBinding("DATAFNRF_DTC", null, true, true, "Data Fine Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("LN0376LD")]
        public DateTime? DATAFNRF_DTC;

        [FieldBinding("DATAINRF_DTC", null, true, true, "Data Inizio Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("LN1376LD")]
        public DateTime? DATAINRF_DTC;

        /// <summary>
        /// Set at create to the same value as IMDAIMPU_IMP. AggiornaImportiDerivati later
        /// recomputes it as IMPONTOT_IMP + NONIMTOT_IMP minus the IMPORTO_IMP of every FPIO child.
        /// </summary>
        [FieldBinding("IMPUORDN_IMP", null, true, false, "Importo da Imputare per gli Ordini di Acquisto")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("EN5376KD")]
        public decimal IMPUORDN_IMP = (decimal)0.000000;

        /// <summary>
        /// Filled at create from the FACI table only when it is null or empty, so a value supplied
        /// by the caller is kept.
        /// </summary>
        [FieldBinding("DESCRIVA_TXG", null, true, false, "Descrizione IVA")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN9386XD")]
        public string DESCRIVA_TXG;

        [FieldBinding("RIFAMMIN_TXC", null, true, true, "Riferimento Amministrazione")]
        [FieldRuleString(0, 20)]
        [PartNumber("FN8396AD")]
        public string RIFAMMIN_TXC;

        [FieldBinding("RITACCON_SNG", null, true, true, "Ritenuta di Acconto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN9396AD")]
        public bool RITACCON_SNG = false;

        [FieldBinding("UNMISURA_TXC", null, true, true, "Unità di Misura")]
        [FieldRuleString(1, 10)]
        [PartNumber("GN3396AD")]
        public string UNMISURA_TXC;

        /// <summary>
        /// The three markups compound: each one is applied to the unit price plus the markups
        /// before it (see CalcolaTotaleRiga).
        /// </summary>
        [FieldBinding("MAGGIOR1_ALI", null, true, true, "Maggiorazione 1")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("FN5396AD")]
        public decimal MAGGIOR1_ALI = (decimal)0.000000;

        [FieldBinding("MAGGIOR2_ALI", null, true, true, "Maggiorazione 2")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("FN6396AD")]
        public decimal MAGGIOR2_ALI = (decimal)0.000000;

        [FieldBinding("MAGGIOR3_ALI", null, true, true, "Maggiorazione 3")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("FN7396AD")]
        public decimal MAGGIOR3_ALI = (decimal)0.000000;

        /// <summary>
        /// The three discounts cascade: each one is applied to the unit price minus the discounts
        /// before it. Only values above zero take effect.
        /// </summary>
        [FieldBinding("SCONTO1__ALI", null, true, true, "Sconto 1")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("GN0396AD")]
        public decimal SCONTO1_ALI = (decimal)0.000000;

        [FieldBinding("SCONTO2__ALI", null, true, true, "Sconto 2")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("GN1396AD")]
        public decimal SCONTO2_ALI = (decimal)0.000000;

        [FieldBinding("SCONTO3__ALI", null, true, true, "Sconto 3")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("GN2396AD")]
        public decimal SCONTO3_ALI = (decimal)0.000000;

        /// <summary>
        /// CalcolaTotaleRiga computes this from IMPONTOT_IMP and RATEOIVA_ALI using Arrotonda. It
        /// is zero whenever a nature is set.
        /// </summary>
        [FieldBinding("IVATOTAL_IMP", null, true, false, "Totale IVA")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
        [PartNumber("VN0386XD")]
        public decimal IVATOTAL_IMP = (decimal)0.000000;

        /// <summary>
        /// When the parent's CARICXML_SNG is true, OnBeforeUpdate rejects any change to this value
        /// compared with the stored row.
        /// </summary>
        [FieldBinding("DATIGEST_TXX", null, true, true, "Altri Dati gestionali")]
        [FieldRuleString("TXX", false)]
        [PartNumber("QN3396AD")]
        public string DATIGEST_TXX;

        /// <summary>
        /// Locked in the same way as DATIGEST_TXX while the parent's CARICXML_SNG is true.
        /// </summary>
        [FieldBinding("RIFORDIN_TXG", null, true, true, "Riferimento Ordine")]
        [FieldRuleString("TXG", false)]
        [PartNumber("BN6396BD")]
        public string RIFORDIN_TXG;

        #endregion

        #region Implementazione dei metodi

        // Riporta le informazioni riassuntive dell'istanza corrente
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                // Follows the chain FPAS, then FORN, then CONT. Each failed read is thrown and
                // caught below, so the method returns false with a null summary text.
                theSummaryText = "";
                var xFPAS = new FPAS();
                xFPAS.ID_RGD = this.FPASID_UID;
                if (!xFPAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var xFORN = new FORN();
                xFORN.ID_RGD = xFPAS.FORNID_UID;
                if (!xFORN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                var xCONT = new CONT();
                xCONT.ID_RGD = xFORN.IDCONTAT_UID;
                if (!xCONT.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Uses the company name when AZNDNOME_DNM is non-null. Otherwise it joins surname
                // and first name with a space; a null part becomes an empty string.
                string xRs = "";
                if (xCONT.AZNDNOME_DNM != null)
                {
                    xRs = xCONT.AZNDNOME_DNM;
                }
                else
                {
                    xRs = xCONT.PERSCOGN_COG + " " + xCONT.PERSNOME_NOM;
                }

                // If the parent has no DATA_DTC, the .Value call below throws
                // InvalidOperationException. The catch turns that into a false result.
                var xDataFattura = xFPAS.DATA_DTC;
                var xTipoDocumento = Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(xFPAS.TIPODOCM_TXC);
                theSummaryText = "Fornitore: " + xRs + " - " + xTipoDocumento + " N. " + xFPAS.NUMERO_TXG +
                                 " del " + xDataFattura.Value.ToShortDateString() + " - Imp. unit. Riga: " +
                                 this.IMPUNNET_NMC + " Quant.: " + this.QUANTITA_NMC + " - Aliq. IVA: " +
                                 this.RATEOIVA_ALI;
                theErrorMessage = null;
                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                theSummaryText = null;
                return false;
            }
        }

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The nature check runs first, and base.Validate is reached only when it passes.
                if (!VerificaNatureImplementate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

               
                // A nature and a non-zero IVA code are mutually exclusive. With NATURALN_TXC =
                // "N2" and CODICIVA_TXG = "0" the row passes; with any other non-null code it is
                // rejected. Here an empty NATURALN_TXC counts as set, whereas CalcolaTotaleRiga
                // treats empty as unset.
                if (CODICIVA_TXG != null && CODICIVA_TXG != "0" && NATURALN_TXC != null)
                {
                    var xMessage = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'IVA'." +
                              Environment.NewLine;
                    xMessage += "Si ricorda che se il campo 'Natura' viene valorizzato allora il campo 'IVA' non può essere impostato con un valore diverso da zero e viceversa.";
                    theErrorMessage = new ErrorMessage(xMessage);
                    return false;
                }

                if (QUANTITA_NMC == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Quantità non può essere uguale a zero.");
                    return false;
                }

                // Exclusive-or on the two reference dates: both set or both empty passes, and
                // exactly one set fails.
                if ((!DATAINRF_DTC.HasValue && DATAFNRF_DTC.HasValue) || (DATAINRF_DTC.HasValue && !DATAFNRF_DTC.HasValue))
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Le Date di Riferimento della Riga vanno valorizzate entrambre oppure nessuna delle due.");
                    return false;
                }

                // Row numbering happens after all the checks above, so a rejected row does not
                // query the database for a number.
                if (this.NUMERO_ING == 0)
                {
                    if (!AssegnaNumeroRiga(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Must run before the next block, which reads IMPONTOT_IMP, IVATOTAL_IMP and
                // NONIMTOT_IMP as just computed.
                CalcolaTotaleRiga();

                // Both remaining amounts start at the full row value: taxable plus IVA when there
                // is no nature, or the non-taxable amount when there is one.
                if (string.IsNullOrEmpty(NATURALN_TXC))
                {
                    IMDAIMPU_IMP = IMPONTOT_IMP + IVATOTAL_IMP;
                    IMPUORDN_IMP = IMPONTOT_IMP + IVATOTAL_IMP;
                }
                else
                {
                    IMDAIMPU_IMP = NONIMTOT_IMP;
                    IMPUORDN_IMP = NONIMTOT_IMP;
                }

                // Looks up the description by RATEOIVA_ALI. It yields an empty string when no FACI
                // rate matches.
                if (DESCRIVA_TXG == null || DESCRIVA_TXG == "")
                {
                    DESCRIVA_TXG = GetDescrizioneIVA(theSqlTransaction, out theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The parent is read here only for its CARICXML_SNG flag, which controls the lock
                // on the two fields checked below.
                var xFPAS = new FPAS();
                xFPAS.ID_RGD = this.FPASID_UID;
                if (!xFPAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The same three consistency checks as OnBeforeCreate, repeated because an update
                // can change any of these fields.
                if (CODICIVA_TXG != null && CODICIVA_TXG != "0" && NATURALN_TXC != null)
                {
                    var xMessage = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'IVA'." +
                                   Environment.NewLine;
                    xMessage += "Si ricorda che se il campo 'Natura' viene valorizzato allora il campo 'IVA' non può essere impostato con un valore diverso da zero e viceversa.";
                    theErrorMessage = new ErrorMessage(xMessage);
                    return false;
                }

                if (QUANTITA_NMC == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Quantità non può essere uguale a zero.");
                    return false;
                }

                if ((!DATAINRF_DTC.HasValue && DATAFNRF_DTC.HasValue) || (DATAINRF_DTC.HasValue && !DATAFNRF_DTC.HasValue))
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Le Date di Riferimento della Riga vanno valorizzate entrambre oppure nessuna delle due.");
                    return false;
                }

                // For an imported parent, the stored copy of this row is reloaded by ID_RGD and
                // compared field by field. The comparison is ordinal string equality, so null and
                // "" count as different.
                if (xFPAS.CARICXML_SNG)
                {
                    var xFPRG = new FPRG();
                    xFPRG.ID_RGD = this.ID_RGD;
                    if (!xFPRG.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (this.DATIGEST_TXX != xFPRG.DATIGEST_TXX)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Per Fatture importate da file XML non è possibile modificare i Dati Gestionali delle Righe di Fattura.");
                        return false;
                    }

                    if (this.RIFORDIN_TXG != xFPRG.RIFORDIN_TXG)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Per Fatture importate da file XML non è possibile modificare il Riferimento all'Ordine delle Righe di Fattura.");
                        return false;
                    }
                }

                // Only assigns a number when NUMERO_ING is still zero. A row that already has a
                // number keeps it.
                if (!AssegnaNumeroRiga(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Unlike create, IMDAIMPU_IMP and IMPUORDN_IMP are not reset here. OnAfterUpdate
                // recomputes them from the row's FPIM and FPIO children.
                CalcolaTotaleRiga();

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Children are removed before the row itself: first FPIM linked by FPRGID___UID,
                // then FPIO linked by IDFPRG___UID. Either failure aborts the delete.
                var xFPIM = new FPIM();
                if (!xFPIM.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "FPRGID___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var xFPIO = new FPIO();
                if (!xFPIO.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFPRG___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // After insert, the parent's totals are refreshed so they include this row.
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Recomputes this row's remaining amounts and saves them. That call then refreshes
                // the parent through CalcolaTotaliFattura.
                if (!AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Runs after the row is gone. The parent is read through the FPASID_UID still held
                // in memory, so its totals no longer include this row.
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        /// <summary>
        /// Worked example with IMPUNNET_NMC 100, QUANTITA_NMC 3, SCONTO1_ALI 10, SCONTO2_ALI 5,
        /// RATEOIVA_ALI 22 and no nature. Discount 1 is 10.00, discount 2 is 4.50 (5% of 90), the
        /// gross is 300.00, and 300 − 10×3 − 4.5×3 = 256.50. IMPONTOT_IMP becomes 256.50 and
        /// IVATOTAL_IMP becomes 56.43.
        /// </summary>
        private void CalcolaTotaleRiga()
        {
            // Each per-unit discount is rounded to two decimals before being multiplied by the
            // quantity. The products themselves are not rounded again.
            decimal xSconto1 = 0;
            if (SCONTO1_ALI > 0)
            {
                xSconto1 = Math.Round(IMPUNNET_NMC / 100 * SCONTO1_ALI, 2);
            }

            decimal xSconto2 = 0;
            if (SCONTO2_ALI > 0)
            {
                xSconto2 = Math.Round((IMPUNNET_NMC - xSconto1) / 100 * SCONTO2_ALI, 2);
            }

            decimal xSconto3 =0;
            if (SCONTO3_ALI > 0)
            {
                xSconto3 = Math.Round((IMPUNNET_NMC - xSconto1 - xSconto2) / 100 * SCONTO3_ALI, 2);
            }

            // Markup 1 is taken on the plain unit price, not on the discounted price, so discounts
            // and markups do not interact.
            decimal xMaggior1 = 0;
            if (MAGGIOR1_ALI > 0)
            {
                xMaggior1 = Math.Round(IMPUNNET_NMC / 100 * MAGGIOR1_ALI, 2);
            }

            decimal xMaggior2 = 0;
            if (MAGGIOR2_ALI > 0)
            {
                xMaggior2 = Math.Round((IMPUNNET_NMC + xMaggior1) / 100 * MAGGIOR2_ALI, 2);
            }

            decimal xMaggior3 = 0;
            if (MAGGIOR3_ALI > 0)
            {
                xMaggior3 = Math.Round((IMPUNNET_NMC + xMaggior1 + xMaggior2) / 100 * MAGGIOR3_ALI, 2);
            }

            decimal xQuantita;
            xQuantita = 0;

            // Despite its name, xQuantita holds the line amount: unit price times quantity,
            // rounded to two decimals. The per-unit adjustments below are added to or subtracted
            // from it.
            xQuantita = Math.Round(IMPUNNET_NMC * QUANTITA_NMC, 2);

            if (xSconto1 != 0)
            {
                xQuantita = xQuantita - xSconto1 * QUANTITA_NMC;
            }
            
            if (xSconto2 != 0)
            {
                xQuantita = xQuantita - xSconto2 * QUANTITA_NMC;
            }
            
            if (xSconto3 != 0)
            {
                xQuantita = xQuantita - xSconto3 * QUANTITA_NMC;
            }
            
            if (xMaggior1 != 0)
            {
                xQuantita = xQuantita + xMaggior1 * QUANTITA_NMC;
            }
            
            if (xMaggior2 != 0)
            {
                xQuantita = xQuantita + xMaggior2 * QUANTITA_NMC;
            }
            

            if (xMaggior3 != 0)
            {
                xQuantita = xQuantita + xMaggior3 * QUANTITA_NMC;
            }
            

            // Chooses which total receives the amount. The taxable branch applies IVA; the nature
            // branch zeroes both taxable amount and IVA.
            if (NATURALN_TXC == "" || NATURALN_TXC == null)
            {
                IMPONTOT_IMP = xQuantita;
                NONIMTOT_IMP = (decimal)0.00;
                // Uses Arrotonda rather than Math.Round. Math.Round on decimal defaults to
                // banker's rounding, while Arrotonda pushes a trailing 5 upward.
                IVATOTAL_IMP = Arrotonda((IMPONTOT_IMP * (RATEOIVA_ALI / 100)), 2);
            }
            else
            {
                NONIMTOT_IMP = xQuantita;
                IMPONTOT_IMP = (decimal)0.00;
                IVATOTAL_IMP = (decimal)0.00;
            }
            
        }
        /// <summary>
        /// Rounds by first formatting theValore with one extra decimal, then dropping that digit
        /// and adding one unit of the last kept decimal if the dropped digit is 5 or more. With 2
        /// decimals, 12.3449 formats to "12,345", drops the 5 and gives 12.34 + 0.01 = 12.35.
        /// </summary>
        private decimal Arrotonda(decimal theValore, int theDecimali)
        {
            // The same it-IT culture is used to format and to parse, so the comma decimal
            // separator produced here is read back correctly below.
            string str = theValore.ToString("#." + "".PadRight(theDecimali + 1, '0'),
                new System.Globalization.CultureInfo("it-IT"));
            // The extra decimal is the last character of the formatted string, taken through
            // TELNEREX_StringRight and converted to an int.
            int decimo = Convert.ToInt32(Beltevan.SDK.Core.Platform.Utility.TELNEREX_StringRight(str, 1));
            decimal risultato = decimal.Parse(str.Remove(str.Length - 1, 1),
                new System.Globalization.CultureInfo("it-IT"));

            //Non si deve prendere su di un puro arrotondamento
            if (decimo >= 5)
                risultato = risultato + decimal.Parse("0," + "1".PadLeft(theDecimali, '0'),
                                new System.Globalization.CultureInfo("it-IT"));
            return risultato;
        }

        /// <summary>
        /// Reads every FACI row with no parent filter. The loop does not break, so when several
        /// rates equal RATEOIVA_ALI the last one read wins. It returns an empty string when none
        /// match and null on error.
        /// </summary>
        private string GetDescrizioneIVA(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                var xFACI = new FACI();
                var xDataTable = new DataTable();
                if (!xFACI.Read(new BoundEntity.ParentReference(null, null), xDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var xString = "";
                foreach (DataRow xDataRow in xDataTable.Rows)
                {
                    xFACI = new FACI();
                    xFACI.LoadFromDataRow(xDataRow);
                    if (xFACI.ALIQIVA_ALI == RATEOIVA_ALI)
                    {
                        xString = xFACI.DECSRIVA_TXG;
                    }
                }

                return xString;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return null;
            }
        }

        /// <summary>
        /// Reads the parent by FPASID_UID and delegates the total recalculation to
        /// FPAS.AggiornaImportiDerivati, inside the caller's transaction.
        /// </summary>
        private bool CalcolaTotaliFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                var xFPAS = new FPAS();
                xFPAS.ID_RGD = this.FPASID_UID;
                if (!xFPAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return xFPAS.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        /// <summary>
        /// Computes what is still left to allocate on this row: to FPIM cost items (IVA included)
        /// and to FPIO orders (IVA excluded). It then saves the row and refreshes the parent.
        /// </summary>
        public bool AggiornaImportiDerivati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                var xFPIM = new FPIM();
                DataTable xDataTable = new DataTable();
                if (!xFPIM.Read(new BoundEntity.ParentReference(this, "FPRGID___UID"), xDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Example: 256.50 + 0 + 56.43 = 312.93. With FPIM children of 100.00 and 50.00 the
                // remainder is 162.93, and it goes negative if the children exceed the row total.
                IMDAIMPU_IMP = IMPONTOT_IMP + NONIMTOT_IMP + IVATOTAL_IMP;
                foreach (DataRow xRow in xDataTable.Rows)
                {
                    xFPIM = new FPIM();
                    xFPIM.LoadFromDataRow(xRow);
                    IMDAIMPU_IMP = IMDAIMPU_IMP - xFPIM.IMPTOTAL_IMP;
                }

                var xFPIO = new FPIO();
                xDataTable = new DataTable();
                if (!xFPIO.Read(new BoundEntity.ParentReference(this, "IDFPRG___UID"), xDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Unlike OnBeforeCreate, IVATOTAL_IMP is left out here, so the order remainder
                // counts only taxable plus non-taxable amounts.
                IMPUORDN_IMP = IMPONTOT_IMP + NONIMTOT_IMP;
                foreach (DataRow xRow in xDataTable.Rows)
                {
                    xFPIO = new FPIO();
                    xFPIO.LoadFromDataRow(xRow);
                    IMPUORDN_IMP = IMPUORDN_IMP - xFPIO.IMPORTO_IMP;
                }

                // A non-zero result from UpdateRaw is treated as failure and thrown with the error
                // message it returned.
                var xResult = this.UpdateRaw(theSqlTransaction, out theErrorMessage);

                if (xResult != 0)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The parent is refreshed only after this row's new amounts are stored, so its
                // recalculation reads the updated values.
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        /// <summary>
        /// Gets a number from the GETLASTROWNUMBER query scoped to the parent invoice. A row that
        /// already has one is left unchanged.
        /// </summary>
        private bool AssegnaNumeroRiga(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.NUMERO_ING == 0)
                {
                    DataTable xOutput = null;
                    GETLASTROWNUMBER xQueryProc = new GETLASTROWNUMBER();
                    xQueryProc.INPUT_ID_FATTURA_PASSIVA.Value = this.FPASID_UID;

                    if (!SqlServerDriver.ReadCustomTable(xQueryProc, theSqlTransaction, out xOutput, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Takes the first cell of the first row and unboxes it straight to long, so
                    // the query must return a bigint. An empty result or another type throws, and
                    // the catch turns that into false.
                    this.NUMERO_ING = (long)xOutput.Rows[0][0];
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        /// <summary>
        /// Reads the reversed non-taxable, taxable and IVA amounts for this row through
        /// GETIMPORTISTORNORIGAFATPASSIVA. When the caller passes no transaction, the method opens
        /// its own and commits or rolls it back; a caller's transaction is left open. All three
        /// outputs are zero on failure.
        /// </summary>
        public bool GetImportiStornoRigaFattura(SqlTransaction theSqlTransaction, out decimal theNonImponibileStornato, out decimal theImponibileStornato, out decimal theIVAStornata, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theNonImponibileStornato = 0.00M;
                theImponibileStornato = 0.00M;
                theIVAStornata = 0.00M;

                SqlTransaction xSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    xSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable xDT = null;
                    GETIMPORTISTORNORIGAFATPASSIVA xQueryProc = new GETIMPORTISTORNORIGAFATPASSIVA();

                    xQueryProc.INPUT_ID_RIGA_FATTURA_PASS.Value = this.ID_RGD;

                    if (!SqlServerDriver.ReadCustomTable(xQueryProc, xSqlTransaction, out xDT, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Only the first result row is used, and its three columns are converted with
                    // Convert.ToDecimal, which throws on DBNull.
                    theNonImponibileStornato = Convert.ToDecimal(xDT.Rows[0]["NONIMPONIBILE_STORNATO"]);
                    theImponibileStornato = Convert.ToDecimal(xDT.Rows[0]["IMPONIBILE_STORNATO"]);
                    theIVAStornata = Convert.ToDecimal(xDT.Rows[0]["IVA_STORNATA"]);

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(xSqlTransaction);
                    }
                }
                catch
                {
                    // Rolls back only a transaction this method opened itself. Then it rethrows so
                    // the outer catch can reset the outputs and return false.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(xSqlTransaction);
                    }

                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                theNonImponibileStornato = 0.00M;
                theImponibileStornato = 0.00M;
                theIVAStornata = 0.00M;
                return false;
            }
        }

        /// <summary>
        /// Same flow and transaction ownership as GetImportiStornoRigaFattura, but the amounts come
        /// from GETIMPORTISTORNORIGANOTCREDPAS.
        /// </summary>
        public bool GetImportiStornoRigaNotaCredito(SqlTransaction theSqlTransaction, out decimal theNonImponibileStornato, out decimal theImponibileStornato, out decimal theIVAStornata, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theNonImponibileStornato = 0.00M;
                theImponibileStornato = 0.00M;
                theIVAStornata = 0.00M;

                SqlTransaction xSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    xSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable xDT = null;
                    GETIMPORTISTORNORIGANOTCREDPAS xQueryProc = new GETIMPORTISTORNORIGANOTCREDPAS();

                    xQueryProc.INPUT_ID_RIGA_FATTURA_PASS.Value = this.ID_RGD;

                    if (!SqlServerDriver.ReadCustomTable(xQueryProc, xSqlTransaction, out xDT, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theNonImponibileStornato = Convert.ToDecimal(xDT.Rows[0]["NONIMPONIBILE_STORNATO"]);
                    theImponibileStornato = Convert.ToDecimal(xDT.Rows[0]["IMPONIBILE_STORNATO"]);
                    theIVAStornata = Convert.ToDecimal(xDT.Rows[0]["IVA_STORNATA"]);

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(xSqlTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(xSqlTransaction);
                    }

                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                theNonImponibileStornato = 0.00M;
                theImponibileStornato = 0.00M;
                theIVAStornata = 0.00M;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds this row's cost allocations. It deletes the existing FPIM children, reads
        /// percentage rows from GETDATIPERIMPUTAZIONIVOCICOSTO, creates one FPIM per cost item with
        /// the summed percentage, and creates one FPIC per source row under it. Everything runs in
        /// one transaction, either the caller's or one opened here.
        /// </summary>
        public bool CreaImputazioniVociCostoDaImputazioniRigheOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // If this method opens the transaction, it also commits or rolls it back. A
                // transaction passed in by the caller is neither committed nor rolled back here.
                SqlTransaction xSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    xSqlTransaction = SqlServerDriver.GetTransaction();
                }

                DataTable xData;

                try
                {

                    //Elimino tutte le vecchie imputazioni in funzione del sistema di elaborazione eventualmente invocato
                    var xFPIM = new FPIM();
                    if (!xFPIM.Delete(xSqlTransaction, new BoundEntity.ParentReference(this, "FPRGID___UID"), out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    #region Manage Imputazioni Voci di Costo

                    xData = null;
                    // Each result row is expected to carry ID_CENTRO_COSTO, ID_VOCE_COSTO and
                    // PERCENTUALE_IMPORTO. With no rows, the old allocations are still deleted and
                    // nothing is created.
                    GETDATIPERIMPUTAZIONIVOCICOSTO xQueryProcVC = new GETDATIPERIMPUTAZIONIVOCICOSTO();
                    xQueryProcVC.INPUT_ID_RIGA_FATTURA_PASS.Value = this.ID_RGD;

                    if (!SqlServerDriver.ReadCustomTable(xQueryProcVC, xSqlTransaction, out xData, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (xData.Rows.Count > 0)
                    {
                        //Calcoliamo i totali per voce di costo
                        SortedList xTotali = new SortedList();
                        // Example rows: (V1, C1, 30), (V1, C2, 20) and (V2, C3, 50) give the
                        // totals V1 = 50 and V2 = 50.
                        foreach (DataRow xRow in xData.Rows)
                        {
                            string xIDCentroCosto = xRow["ID_CENTRO_COSTO"].ToString();
                            string xIDVoceCosto = xRow["ID_VOCE_COSTO"].ToString();
                            decimal xPercentualeImporto = Convert.ToDecimal(xRow["PERCENTUALE_IMPORTO"]);

                            // Keys are lowercased, so IDs that differ only in letter case are
                            // merged into one cost item. The lowercased ID is then used for
                            // CVOC.ID_RGD and FPIM.CVOCID_UID.
                            if (xTotali.ContainsKey(xIDVoceCosto.ToLower()))
                            {
                                //Somma
                                decimal xTotale = (decimal)xTotali[xIDVoceCosto.ToLower()];
                                xTotale += xPercentualeImporto;
                                xTotali[xIDVoceCosto.ToLower()] = xTotale;
                            }
                            else
                            {
                                //Aggiunge
                                xTotali.Add(xIDVoceCosto.ToLower(), xPercentualeImporto);
                            }

                        }

                        //Creo le imputazioni per voci di costo
                        foreach (DictionaryEntry xItem in xTotali)
                        {
                            string xIDVoceCosto = xItem.Key.ToString();
                            decimal xPercentualeImporto = Convert.ToDecimal(xItem.Value);

                            // Example with IMPONTOT_IMP 200, NONIMTOT_IMP 0, IVATOTAL_IMP 44 and
                            // V1 at 50%: taxable 100, IVA 22, total 122. None of these amounts is
                            // rounded.
                            decimal xTotaleImponibile = (IMPONTOT_IMP + NONIMTOT_IMP) * xPercentualeImporto / 100;
                            decimal xTotaleIVA = IVATOTAL_IMP * xPercentualeImporto / 100;
                            decimal xTotale = xTotaleImponibile + xTotaleIVA;

                            var xCVOC = new CVOC();
                            xCVOC.ID_RGD = xIDVoceCosto;
                            if (!xCVOC.Read(xSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            //Imputazione
                            var xFPIM_ = new FPIM();
                            // ID_RGD is left null before Create. The FPIC rows below read
                            // xFPIM_.ID_RGD after Create, so the FPIM must be created first.
                            xFPIM_.ID_RGD = null;
                            xFPIM_.IMPONIBI_IMP = xTotaleImponibile;
                            xFPIM_.IVA_IMP = xTotaleIVA;
                            xFPIM_.IMPTOTAL_IMP = xTotale;
                            xFPIM_.CVOCID_UID = xIDVoceCosto;
                            xFPIM_.FPRGID_UID = this.ID_RGD;
                            // The deductible cost and the deductible IVA use the percentages
                            // stored on the CVOC read above.
                            xFPIM_.DEDUCCOS_IMP = xTotaleImponibile * xCVOC.DEDUCCOS_ALI / 100;
                            xFPIM_.DETRAIVA_IMP = xTotaleIVA * xCVOC.DETRAIVA_ALI / 100;

                            if (xFPIM_.Create(xSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            //Le imputazioni dettaglio per centro di costo
                            DataRow[] xListaLocale = xData.Select(@"ID_VOCE_COSTO = '" + xIDVoceCosto + @"'");

                            // The rows come from xData.Select with the lowercased ID. DataTable
                            // comparisons are case-insensitive unless CaseSensitive is set, so
                            // rows stored in any letter case still match.
                            foreach (DataRow xRow in xListaLocale)
                            {
                                string xIDCentroCosto = xRow["ID_CENTRO_COSTO"].ToString();
                                decimal xPercentualeCentro = Convert.ToDecimal(xRow["PERCENTUALE_IMPORTO"]);
                                // Each FPIC amount uses its own row percentage on taxable plus
                                // non-taxable, with no IVA. In the example, C1 gets 60 and C2 gets
                                // 40 under V1.
                                decimal xImporto = (IMPONTOT_IMP + NONIMTOT_IMP) * xPercentualeCentro / 100;

                                FPIC xFPIC = new FPIC();
                                xFPIC.ID_RGD = null;
                                xFPIC.IMPORTO_IMP = xImporto;
                                xFPIC.IDCNCO_UID = xIDCentroCosto;
                                xFPIC.IDFPIM_UID = xFPIM_.ID_RGD;

                                if (xFPIC.Create(xSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }

                    #endregion

                    // The commit happens only after every FPIM and FPIC has been created, so a
                    // failure partway through rolls back the delete as well.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(xSqlTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(xSqlTransaction);
                    }
                    throw new ErrorMessageException(theErrorMessage);
                }


                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }

        }

        /// <summary>
        /// Builds the IVA code choices from every FACI row, read without a transaction. Key and
        /// text are both CODIVA_TXG. theDefaultValue is always null.
        /// </summary>
        public bool UIGetListaCodiciIva(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCodiciIva, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCodiciIva = new List<KeyValuePair<object, string>>();

                FACI xFACI = new FACI();
                DataTable xDT = new DataTable();

                if (!xFACI.Read(new BoundEntity.ParentReference(null, null), xDT, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                bool xPresente = false;
                // Rows are sorted by ALIQIVA__ALI in ascending order, so the list runs from the
                // lowest rate to the highest.
                foreach (DataRow xRow in xDT.Select("", "ALIQIVA__ALI ASC"))
                {
                    xFACI = new FACI();
                    xFACI.LoadFromDataRow(xRow);

                    theListaCodiciIva.Add(new KeyValuePair<object, string>(xFACI.CODIVA_TXG, xFACI.CODIVA_TXG));

                    // A case-insensitive match records that the row's current code is among the
                    // listed codes. A FACI row with a null CODIVA_TXG would throw here.
                    if (CODICIVA_TXG != null && CODICIVA_TXG.ToLower() == xFACI.CODIVA_TXG.ToLower())
                    {
                        xPresente = true;
                    }
                }

                // A current code that is missing from FACI is appended at the end, so an existing
                // row still shows its own value.
                if (CODICIVA_TXG != null && !xPresente)
                {
                    theListaCodiciIva.Add(new KeyValuePair<object, string>(CODICIVA_TXG, CODICIVA_TXG));
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                theListaCodiciIva = null;
                theDefaultValue = null;
                return false;
            }
        }

        public bool UIGetListaNaturaBeniServizi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaNaturaBeniServizi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaNaturaBeniServizi = new List<KeyValuePair<object, string>>();

                var xFPAS = new FPAS();
                xFPAS.ID_RGD = this.FPASID_UID;
                if (!xFPAS.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The first choice has a null key, meaning "no nature": the taxable case in
                // CalcolaTotaleRiga.
                theListaNaturaBeniServizi.Add(new KeyValuePair<object, string>(null, "Soggetta ad IVA")); 
                var xList = GetNatureImplementate(xFPAS.DATA_DTC);
                foreach(var item in xList)
                {
                    // Keys are built with ConvertiNatura, the same conversion
                    // VerificaNatureImplementate compares against, so every listed choice passes
                    // validation. Text comes from InfoNatura.
                    theListaNaturaBeniServizi.Add(new KeyValuePair<object, string>(Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(item), Taldaro.SDK.Core.Fattura_PA.Documento.InfoNatura(item)));
                }
               

                    return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                theListaNaturaBeniServizi = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// The nature set depends on the invoice date. GetStandard picks a standard from the date,
        /// and GetNatureDocumento lists the natures under that standard.
        /// </summary>
        private List<Taldaro.SDK.Core.Fattura_PA.Documento.Nature> GetNatureImplementate(DateTime? theDataFattura)
        {
            var xStandard = Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(theDataFattura, null);

           return Taldaro.SDK.Core.Fattura_PA.Documento.GetNatureDocumento(xStandard);
        }

        /// <summary>
        /// Checks that the row's nature belongs to the set allowed for the parent's DATA_DTC. A
        /// null nature passes without reading the parent.
        /// </summary>
        private bool VerificaNatureImplementate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Only null short-circuits. An empty string goes on to the comparison below and
                // fails unless a converted nature is also empty.
                if(this.NATURALN_TXC == null)
                {
                    return true;
                }

                var xFPAS = new FPAS();
                xFPAS.ID_RGD = this.FPASID_UID;
                if (!xFPAS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var xListaNatureImplementate = GetNatureImplementate(xFPAS.DATA_DTC);

                var xFound = false;

                foreach(var item in xListaNatureImplementate)
                {
                    var xConvertedValue = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiNatura(item);
                    // The comparison is ordinal and case-sensitive against the converted value.
                    // The loop stops at the first match.
                    if(this.NATURALN_TXC == xConvertedValue)
                    {
                        xFound = true;
                        break;
                    }
                }

                if(!xFound)
                {
                    // The message is typed LogicalViolation, while the other failures in this
                    // method come from exceptions caught below.
                    theErrorMessage = new ErrorMessage("La 'Natura' indicata non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }
            catch (Exception xError)
            {
                theErrorMessage = new ErrorMessage(xError);
                return false;
            }
        }

        #endregion
    }

    #endregion
}
