/*
 * Holds one record of table MDL_CNT_RONE that points at parent records on a DE side and a CR side
 * through nullable ID fields, where each side may use an NCNT, a CONT or a TIPO reference.
 * GetSummary reads every referenced parent inside the caller's SqlTransaction and joins their
 * names with NOME_TXG, the optional DATARIF_DTC and IMPORTO_IMP into one line of text.
 * OnBeforeCreate and OnBeforeUpdate require exactly one reference per side before the base checks
 * run. GetImportoIncassato and GetImportoEseguito each run one custom query keyed on ID_RGD and
 * return its single decimal, and they skip the query when RequireCreate() is true.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.TAX.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Beltevan PDP BoundEntity Class
    /// </summary>
    [TableBinding("MDL_CNT_RONE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-RONE")]
    public class RONE : BoundEntity
    {
        #region Fields

        /// <summary>
        /// CONT-RONE ID_ONERA Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of "Altro Onere".
        /// </remarks>
        [FieldBinding("IDONER___UID", null, false, false, "Id Altro Onere")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ONER))]
        [PartNumber("JN0376LD")]
        public string IDONER_UID = null;
        /// <summary>
        /// CONT-RONE ID_NCNTde Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Conto di addebito".
        /// </remarks>
        [FieldBinding("IDNCNTDE_UID", null, true, true, "Id Conto di Addebito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(NCNT))]
        [PartNumber("PN6376LD")]
        public string IDNCNTDE_UID = null;
        /// <summary>
        /// CONT-RONE ID_NCNTcr Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Conto di accredito".
        /// </remarks>
        [FieldBinding("IDNCNTCR_UID", null, true, true, "Id Conto di Accredito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(NCNT))]
        [PartNumber("PN7376LD")]
        public string IDNCNTCR_UID = null;
        /// <summary>
        /// CONT-RONE ID_CONTde Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Contatto di addebito".
        /// </remarks>
        [FieldBinding("IDCONTDE_UID", null, true, true, "Id Contatto di Addebito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("PN8376LD")]
        public string IDCONTDE_UID = null;
        /// <summary>
        /// CONT-RONE ID_CONTcr Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Contatto di accredito".
        /// </remarks>
        [FieldBinding("IDCONTCR_UID", null, true, true, "Id Contatto di Accredito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("PN9376LD")]
        public string IDCONTCR_UID = null;
        /// <summary>
        /// CONT-RONE ID_TIPOde Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Tipo di Imposta di addebito".
        /// </remarks>
        [FieldBinding("IDTIPODE_UID", null, true, true, "Id Tipo Imposta di Addebito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TIPO))]
        [PartNumber("QN0376LD")]
        public string IDTIPODE_UID = null;
        /// <summary>
        /// CONT-RONE ID_TIPOcr Field Reference
        /// </summary>
        /// <remarks>
        /// Unique identifier of the "Tipo di Imposta di accredito".
        /// </remarks>
        [FieldBinding("IDTIPOCR_UID", null, true, true, "Id Tipo Imposta di Accredito")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TIPO))]
        [PartNumber("QN1376LD")]
        public string IDTIPOCR_UID = null;
        /// <summary>
        /// CONT-RONE DERIVATA___SNG Field Reference
        /// </summary>
        /// <remarks>
        /// Flag indicating whether the distribution is derived.
        /// </remarks>
        [FieldBinding("DERIVATA_SNG", null, true, true, "Ripartizione Derivata per Maggiorazione Importo Onere")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN4376LD")]
        public bool DERIVATA_SNG = false;
        /// <summary>
        /// CONT-RONE DATARIF____DTC Field Reference
        /// </summary>
        /// <remarks>
        /// The reference date of the distribution.
        /// </remarks>
        [FieldBinding("DATARIF__DTC", null, true, true, "Data di riferimento della Ripartizione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [PartNumber("PN5376LD")]
        public DateTime? DATARIF_DTC = null;
        /// <summary>
        /// CONT-RONE NOME_________TX1
        /// </summary>
        /// <remarks>
        /// This feature contains the record name of the original table. Unlike the field 'NOME_CNTXT',
        /// presence of this field must be mandatory.
        /// </remarks>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN7376LD")]
        public string NOME_TXG = null;
        /// <summary>
        /// CONT-RONE CODICE_________CDC
        /// </summary>
        /// <remarks>
        /// If a rule to automated code assignment is defined, this feature contains the numeric code of
        /// the record. Unlike the field 'CODICE_CNTXT', presence of this field may be optional.
        /// </remarks>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("SN5376LD")]
        public string CODICE_TXC = null;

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
            // A failed parent read is rethrown as an ErrorMessageException and caught below, so a
            // single unreadable parent makes the whole summary fail rather than produce partial
            // text.
            try
            {
                // Starts as an empty string so the appends further down build on it; the catch
                // sets it back to null.
                theSummaryText = "";
                // Each parent variable stays null when its ID field is null, and the
                // label-building steps below treat that null as the sign that the reference is
                // absent.
                NCNT cont_rdeb = null;

                if (this.IDNCNTDE_UID != null)
                {
                    cont_rdeb = new NCNT();
                    cont_rdeb.ID_RGD = this.IDNCNTDE_UID;
                    // Read runs inside the caller's transaction, and a false return comes with its
                    // own error message, which is rethrown so the catch reports it unchanged.
                    if (!cont_rdeb.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The CR account is read the same way, independently of whether the DE side was
                // present.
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

                CONT cont_rdecont = null;

                // Contact references are loaded whole; which name fields of the CONT go into the
                // label is decided later from its TIPO_TXC.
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

                TIPO cont_rdetipo = null;
                ENTE cont_rdeente = null;

                // A TIPO reference needs two reads in order: first the TIPO row, then the ENTE row
                // named by that TIPO's IDENTE_UID, because the label is built from the ENTE name
                // plus the TIPO code or name.
                if (this.IDTIPODE_UID != null)
                {
                    cont_rdetipo = new TIPO();
                    cont_rdetipo.ID_RGD = this.IDTIPODE_UID;
                    if (!cont_rdetipo.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // cont_rdeente is assigned only inside this block, so it is non-null exactly
                    // when cont_rdetipo is, which the TIPO branch of the label step relies on.
                    cont_rdeente = new ENTE();
                    cont_rdeente.ID_RGD = cont_rdetipo.IDENTE_UID;
                    if (!cont_rdeente.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                TIPO cont_rcretipo = null;
                ENTE cont_rcreente = null;

                // Same two-step TIPO then ENTE read for the CR side; cont_rcreente is set only
                // when cont_rcretipo is.
                if (this.IDTIPOCR_UID != null)
                {
                    cont_rcretipo = new TIPO();
                    cont_rcretipo.ID_RGD = this.IDTIPOCR_UID;
                    if (!cont_rcretipo.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    cont_rcreente = new ENTE();
                    cont_rcreente.ID_RGD = cont_rcretipo.IDENTE_UID;
                    if (!cont_rcreente.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The DE label takes the first present reference in the order NCNT, CONT, TIPO.
                // When several IDs are set, the later ones are still read but ignored, and when
                // none is set the label stays empty. Example: an NCNT named Alpha gives first =
                // "Alpha" even if a CONT is also referenced.
                string first = "";
                if (cont_rdeb != null)
                {
                    first += cont_rdeb.NOME_TXG;
                }
                else if (cont_rdecont != null)
                {
                    // A CONT whose TIPO_TXC equals "A" is labelled by AZNDNOME_DNM. Any other
                    // value, null included, uses PERSCOGN_COG and PERSNOME_NOM joined by a space;
                    // null parts concatenate as empty text, so a null surname leaves a leading
                    // space.
                    if (cont_rdecont.TIPO_TXC == "A")
                    {
                        first += cont_rdecont.AZNDNOME_DNM;
                    }
                    else
                    {
                        first += cont_rdecont.PERSCOGN_COG + " " + cont_rdecont.PERSNOME_NOM;
                    }
                }
                else if (cont_rdetipo != null)
                {
                    // Example: an ENTE named E1 with TIPO code T01 gives "E1 (T01)". Only a null
                    // code falls back to the TIPO's NOME_TXG inside the brackets, so an empty code
                    // gives "E1 ()".
                    first += cont_rdeente.NOME_TXG;
                    if (cont_rdetipo.CODICE_TXG != null)
                    {
                        first += " (" + cont_rdetipo.CODICE_TXG + ")";
                    }
                    else
                    {
                        first += " (" + cont_rdetipo.NOME_TXG + ")";
                    }
                }

                // The CR label follows the same precedence and formatting as the DE label, using
                // the CR-side parents.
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
                else if (cont_rcretipo != null)
                {
                    second += cont_rcreente.NOME_TXG;
                    if (cont_rcretipo.CODICE_TXG != null)
                    {
                        second += " (" + cont_rcretipo.CODICE_TXG + ")";
                    }
                    else
                    {
                        second += " (" + cont_rcretipo.NOME_TXG + ")";
                    }
                }

                // Example: NOME_TXG "Quota", no date, labels A and B and an amount of 12.5 give
                // "Quota - Addebito: A - Accredito: B - Importo: 12.5" in a culture that uses "."
                // as the decimal mark. With a date set, " - Data: " and the short date follow the
                // name. Both date and amount are formatted with the current culture.
                theSummaryText += this.NOME_TXG;
                if (this.DATARIF_DTC != null)
                {
                    theSummaryText += " - Data: " + this.DATARIF_DTC.Value.ToShortDateString() + " - Addebito: " + first + " - Accredito: " + second + " - Importo: " + this.IMPORTO_IMP;
                }
                else
                {
                    theSummaryText += " - Addebito: " + first + " - Accredito: " + second + " - Importo: " + this.IMPORTO_IMP;
                }

                // Cleared only here, once every referenced parent has been read and the text is
                // complete.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Every exception, including the rethrown read errors, is wrapped into
                // theErrorMessage; the summary is set to null so callers cannot use half-built
                // text.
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
            // Rejects the create before the base checks run unless each side holds exactly one
            // reference; a side with zero references, or with two or more, fails with its own
            // message.
            try
            {
                int I = 0;
                if (this.IDNCNTDE_UID != null)
                {
                    I++;
                }
                if (this.IDTIPODE_UID != null)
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

                // J applies the same exactly-one rule to the CR references; it is checked only
                // after the DE side has passed, so a record failing both sides reports only the DE
                // message.
                int J = 0;
                if (this.IDNCNTCR_UID != null)
                {
                    J++;
                }
                if (this.IDTIPOCR_UID != null)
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
                // Unexpected exceptions become a false return with the exception wrapped, matching
                // the failure style of the explicit checks.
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
            // Repeats the create-time rule so that an update cannot leave a side with no reference
            // or with several; this handler and OnBeforeCreate must be changed together.
            try
            {
                int I = 0;
                if (this.IDNCNTDE_UID != null)
                {
                    I++;
                }
                if (this.IDTIPODE_UID != null)
                {
                    I++;
                }
                if (this.IDCONTDE_UID != null)
                {
                    I++;
                }

                // Zero or multiple DE references fail here, and the base update check is never
                // reached.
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
                if (this.IDTIPOCR_UID != null)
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

                // Only after both counts equal 1 is base.OnBeforeUpdate called, and its outcome is
                // returned as-is.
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
            // The outputs are set before the try so that the path which skips the query returns 0
            // with no error.
            theErrorMessage = null;
            theImportoIncassato = 0;

            try
            {
                // When RequireCreate() returns true, the query is skipped and the method still
                // returns true with 0, so a caller cannot tell that case from a real zero by the
                // result alone.
                if (!this.RequireCreate())
                {
                    GETRIPARTIZIONEONEREIMPORTOPAG qGetVAL = new GETRIPARTIZIONEONEREIMPORTOPAG();

                    // The query's only input is this record's ID_RGD, passed through
                    // INPUT_ID_RONE.
                    qGetVAL.INPUT_ID_RONE.Value = this.ID_RGD;

                    DataTable df = null;
                    if (!SqlServerDriver.ReadCustomTable(qGetVAL, out df, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Reads the first column of the first row. The cell must hold a boxed decimal,
                    // so an empty table, a DBNull or another numeric type throws and is reported
                    // through the catch as a false return.
                    theImportoIncassato = (decimal)df.Rows[0][0];
                }

                return true;
            }
            catch (Exception exception) { theErrorMessage = new ErrorMessage(exception); return false; }
        }

        /// <summary>
        /// Custom functionality implementation.
        /// </summary>
        public bool GetImportoEseguito(out decimal theImportoEseguito, out ErrorMessage theErrorMessage)
        {
            // Same structure as GetImportoIncassato: zero and null are preset, and the query is
            // skipped when RequireCreate() is true.
            theErrorMessage = null;
            theImportoEseguito = 0;

            try
            {
                if (!this.RequireCreate())
                {
                    // A different custom query, keyed on the same INPUT_ID_RONE parameter,
                    // supplies this amount.
                    GETIMPORTOESEGUITOBYRIPARTIZ qGetVAL = new GETIMPORTOESEGUITOBYRIPARTIZ();

                    qGetVAL.INPUT_ID_RONE.Value = this.ID_RGD;

                    DataTable df = null;
                    if (!SqlServerDriver.ReadCustomTable(qGetVAL, out df, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // As above, the first cell must be a decimal; a missing row or a DBNull ends
                    // in the catch with a false result.
                    theImportoEseguito = (decimal)df.Rows[0][0];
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
        [PartNumber("JN1376LD")]
        public decimal IMPORTO_IMP = 0.000000m;
        #endregion

    }
}
