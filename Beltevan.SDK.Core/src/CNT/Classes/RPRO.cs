/*
 * Holds one record of table MDL_CNT_RPRO whose DE and CR sides each point at either an NCNT or a
 * CONT parent through nullable ID fields. GetSummary reads the referenced parents in the caller's
 * SqlTransaction and builds one line of text from their names, NOME_TXG, the optional DATARIF_DTC
 * and IMPORTO_IMP. OnBeforeCreate and OnBeforeUpdate require exactly one reference per side before
 * the base checks run. GetImportoIncassato returns a single decimal from a custom query keyed on
 * ID_RGD, or 0 without querying when RequireCreate() is true.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Beltevan PDP BoundEntity Class
    /// </summary>
    [TableBinding("MDL_CNT_RPRO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-RPRO")]
    public class RPRO : BoundEntity
    {
        #region Fields

        /// <summary>
        /// CONT-RPRO ID_PROVA Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of "Altro Provento".
        /// </remarks>
        [FieldBinding("IDPROV___UID", null, false, false, "Id Altro Provento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROV))]
        [PartNumber("KN0376LD")]
        public string IDPROV_UID = null;
        /// <summary>
        /// CONT-RPRO ID_CONTcr Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Contatto di accredito".
        /// </remarks>
        [FieldBinding("IDCONTCR_UID", null, true, true, "Id Contatto di Accredito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("VN9376LD")]
        public string IDCONTCR_UID = null;
        /// <summary>
        /// CONT-RPRO ID_CONTde Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Contatto di addebito".
        /// </remarks>
        [FieldBinding("IDCONTDE_UID", null, true, true, "Id Contatto di Addebito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("WN0376LD")]
        public string IDCONTDE_UID = null;
        /// <summary>
        /// CONT-RPRO ID_NCNTcr Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Conto di accredito".
        /// </remarks>
        [FieldBinding("IDNCNTCR_UID", null, true, true, "Id Conto di Accredito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(NCNT))]
        [PartNumber("WN1376LD")]
        public string IDNCNTCR_UID = null;
        /// <summary>
        /// CONT-RPRO ID_NCNTde Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Conto di addebito".
        /// </remarks>
        [FieldBinding("IDNCNTDE_UID", null, true, true, "Id Conto di Addebito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(NCNT))]
        [PartNumber("WN2376LD")]
        public string IDNCNTDE_UID = null;
        /// <summary>
        /// CONT-RPRO CODICE____TXC
        /// </summary>
        /// <remarks>
        /// Record code.
        /// </remarks>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("VN5376LD")]
        public string CODICE_TXC = null;
        /// <summary>
        /// CONT-RPRO DATARIF____DTC Field Reference
        /// </summary>
        /// <remarks>
        /// The reference date of the distribution.
        /// </remarks>
        [FieldBinding("DATARIF__DTC", null, true, true, "Data di riferimento della Ripartizione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [PartNumber("VN6376LD")]
        public DateTime? DATARIF_DTC = null;
        /// <summary>
        /// CONT-RPRO DERIVATA___SNG Field Reference
        /// </summary>
        /// <remarks>
        /// Flag indicating whether the distribution is derived.
        /// </remarks>
        [FieldBinding("DERIVATA_SNG", null, true, true, "Ripartizione Derivata per Maggiorazione Importo Onere")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN7376LD")]
        public bool DERIVATA_SNG = false;
        /// <summary>
        /// CONT-RPRO NOME_________TXG
        /// </summary>
        /// <remarks>
        /// This feature contains the record name of the original table. Unlike the field 'NOME_CNTXT',
        /// presence of this field must be mandatory.
        /// </remarks>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("VN8376LD")]
        public string NOME_TXG = null;

        #endregion

        #region Methods


        /// <summary summary="romndbs:General">
        /// Get parent summary text. Implemented to save time to service framework.
        /// </summary>
        /// <remarks>
        /// Implemented to save time to service framework.
        /// </remarks>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // A failed parent read throws an ErrorMessageException, which the catch turns into a
            // false return with a null summary, so no partial text is produced.
            try
            {
                theSummaryText = "";
                // Each parent is read only when its ID is set; a variable still null afterwards
                // marks an absent reference for the label steps.
                NCNT cont_rdeb = null;
                if (this.IDNCNTDE_UID != null)
                {
                    cont_rdeb = new NCNT();
                    cont_rdeb.ID_RGD = this.IDNCNTDE_UID;
                    // Read uses the caller's transaction, and its error message is rethrown so the
                    // catch reports it unchanged.
                    if (!cont_rdeb.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // The CR account is read independently of the DE side, with the same failure
                // handling.
                NCNT cont_rcre = null;
                if (this.IDNCNTCR_UID != null)
                {
                    cont_rcre = new NCNT();
                    cont_rcre.ID_RGD = this.IDNCNTCR_UID;
                    if (!cont_rcre.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Contact parents are loaded whole; the choice of name fields happens when the
                // labels are built.
                CONT cont_rdecont = null;
                if (this.IDCONTDE_UID != null)
                {
                    cont_rdecont = new CONT();
                    cont_rdecont.ID_RGD = this.IDCONTDE_UID;
                    if (!cont_rdecont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                CONT cont_rcrecont = null;
                if (this.IDCONTCR_UID != null)
                {
                    cont_rcrecont = new CONT();
                    cont_rcrecont.ID_RGD = this.IDCONTCR_UID;
                    if (!cont_rcrecont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // The DE label prefers the NCNT name over the CONT name. When neither ID is set,
                // the label stays empty and the summary still succeeds. Unlike the MDL_CNT_RONE
                // entity, there is no TIPO alternative here.
                string first = "";
                if (cont_rdeb != null)
                {
                    first += cont_rdeb.NOME_TXG;
                }
                else if (cont_rdecont != null)
                {
                    // TIPO_TXC equal to "A" selects AZNDNOME_DNM; any other value, null included,
                    // uses PERSCOGN_COG, a space and PERSNOME_NOM, and null parts concatenate as
                    // empty text.
                    if (cont_rdecont.TIPO_TXC == "A")
                    {
                        first += cont_rdecont.AZNDNOME_DNM;
                    }
                    else
                    {
                        first += cont_rdecont.PERSCOGN_COG + " " + cont_rdecont.PERSNOME_NOM;
                    }
                }
                // The CR label uses the same precedence and formatting as the DE label, applied to
                // the CR parents.
                string second = "";
                if (cont_rcre != null)
                {
                    second += cont_rcre.NOME_TXG;
                }
                else if (cont_rcrecont != null)
                {
                    if (cont_rcrecont.TIPO_TXC == "A")
                    {
                        second += cont_rcrecont.AZNDNOME_DNM;
                    }
                    else
                    {
                        second += cont_rcrecont.PERSCOGN_COG + " " + cont_rcrecont.PERSNOME_NOM;
                    }
                }
                // Example: NOME_TXG "Quota", no date, labels A and B and an amount of 12.5 give
                // "Quota - Addebito: A - Accredito: B - Importo: 12.5" in a culture that uses ".";
                // with a date, " - Data: " and the short date follow the name. Both values are
                // formatted with the current culture.
                theSummaryText += this.NOME_TXG;
                if (this.DATARIF_DTC != null)
                {
                    theSummaryText += " - Data: " + this.DATARIF_DTC.Value.ToShortDateString() + " - Addebito: " + first + " - Accredito: " + second + " - Importo: " + this.IMPORTO_IMP;
                }
                else
                {
                    theSummaryText += " - Addebito: " + first + " - Accredito: " + second + " - Importo: " + this.IMPORTO_IMP;
                }
                // Cleared only after every referenced parent has been read and the text is
                // complete.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // All exceptions, including the rethrown read errors, are wrapped here, and the
                // summary is nulled so callers do not use half-built text.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Event handler implementation.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction,
                                                out ErrorMessage theErrorMessage)
        {
            // Each side must have exactly one of its two IDs set. Both null or both set are
            // rejected with that side's message before base.OnBeforeCreate is called.
            try
            {
                // Example: IDNCNTDE_UID set and IDCONTDE_UID null give I = 1, which passes; both
                // set give 2, which fails. Only null counts as absent, so an empty-string ID is
                // counted.
                int I = 0;
                if (this.IDNCNTDE_UID != null)
                {
                    I++;
                }
                if (this.IDCONTDE_UID != null)
                {
                    I++;
                }
                if (I != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
                    return false;
                }
                // J applies the same rule to the CR IDs and is checked only after the DE side
                // passes, so a record failing both sides reports only the DE message.
                int J = 0;
                if (this.IDNCNTCR_UID != null)
                {
                    J++;
                }
                if (this.IDCONTCR_UID != null)
                {
                    J++;
                }
                if (J != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
                    return false;
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Event handler implementation.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction,
                                                out ErrorMessage theErrorMessage)
        {
            // Repeats the create-time rule so an update cannot leave a side empty or doubly
            // referenced; keep this handler in step with OnBeforeCreate.
            try
            {
                int I = 0;
                if (this.IDNCNTDE_UID != null)
                {
                    I++;
                }
                if (this.IDCONTDE_UID != null)
                {
                    I++;
                }
                if (I != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
                    return false;
                }
                int J = 0;
                if (this.IDNCNTCR_UID != null)
                {
                    J++;
                }
                if (this.IDCONTCR_UID != null)
                {
                    J++;
                }
                if (J != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
                    return false;
                }
                // Only after both counts equal 1 does the base update check run, and its outcome
                // is returned as-is.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Custom functionality implementation.
        /// </summary>
        public bool GetImportoIncassato(out decimal theImportoIncassato, out ErrorMessage theErrorMessage)
        {
            // Presetting the outputs means the path that skips the query returns 0 with no error.
            theErrorMessage = null;
            theImportoIncassato = 0;

            try
            {
                // When RequireCreate() returns true, no query runs and the method succeeds with 0,
                // which the result alone does not distinguish from a real zero.
                if (!this.RequireCreate())
                {
                    GETRIPARTIZIONEPROVENTOIMPOPAG qGetVAL = new GETRIPARTIZIONEPROVENTOIMPOPAG();

                    // The query's only input is this record's ID_RGD, passed through
                    // INPUT_ID_RPRO.
                    qGetVAL.INPUT_ID_RPRO.Value = this.ID_RGD;

                    DataTable df = null;
                    if (!SqlServerDriver.ReadCustomTable(qGetVAL, out df, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Takes the first column of the first row. The cell must hold a boxed decimal,
                    // so an empty table, a DBNull or another numeric type throws and ends as a
                    // false return through the catch.
                    theImportoIncassato = (decimal)df.Rows[0][0];
                }

                return true;
            }
            catch (Exception exception) { theErrorMessage = new ErrorMessage(exception); return false; }
        }

        #endregion

        #region Inherited Fields

        /// <summary>
        /// B-SET IMPORTO_______IM1 Field Reference
        /// </summary>
        /// <remarks>
        /// The amount of the referenced operation.
        /// </remarks>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", (double)0.000000)]
        [PartNumber("JN9376LD")]
        public decimal IMPORTO_IMP = 0.000000m;

        #endregion
    }
}
