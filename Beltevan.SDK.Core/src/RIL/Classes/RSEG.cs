/*
 * Binds table MDL_RIL_RSEG to an entity under an RCAP parent that holds one of four kinds of
 * content chosen by TIPO_TXC: HTML text, an RIND reference, a caption, or an image reached through
 * FPTR. Before create and update it first settles POSIZION_ING, either taking the value a query
 * returns when it is 0 or refusing a value already used by another segment of the same RCAP. It
 * then checks the fields the chosen type needs and nulls the fields the other types use.
 * GetSummary turns the same type codes into a short description, reading RIND, or FPTR and then
 * FILE, where needed, and UIGetListaTipi supplies those codes with labels.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RSEG")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RSEG")]
    public class RSEG : BoundEntity
    {
        /// <summary>
        /// Used only by the IMMAGINE type. It is required with that type, nulled on save for
        /// TESTOHTML, INDICATORE and GRAFICO, and followed by GetSummary to an FPTR and then that
        /// FPTR's FILE.
        /// </summary>
        [FieldBinding("IDFPTRIM_UID", null, true, true, "Id FPTR Immagine"),
        FieldRuleString("UID"),
        ParentBinding(typeof(FPTR)),
        PartNumber("DN1376ID")]
        public string IDFPTRIM_UID;

        [FieldBinding("IDRCAP___UID", null, false, false, "Id Capitolo della Sezione del report"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RCAP)),
        PartNumber("FN5376ID")]
        public string IDRCAP_UID;

        /// <summary>
        /// Required when TIPO_TXC is INDICATORE and nulled on save for the other three type codes;
        /// GetSummary reads the RIND it points to for that RIND's NOME_TXG.
        /// </summary>
        [FieldBinding("IDRIND___UID", null, true, true, "Id Indicatore del Report"),
        FieldRuleString("UID"),
        ParentBinding(typeof(RIND)),
        PartNumber("FN6376ID")]
        public string IDRIND_UID;

        /// <summary>
        /// Holds one of TESTOHTML, INDICATORE, GRAFICO or IMMAGINE, as listed by UIGetListaTipi.
        /// Any other value passes the save hooks with no type check and no field cleared, and gives
        /// a summary of just the type.
        /// </summary>
        [FieldBinding("TIPO_____TXC", null, true, true, "Tipo"),
        FieldRuleString(0, 10, null, true),
        PartNumber("CN7376ID")]
        public string TIPO_TXC;

        /// <summary>
        /// Zero means no position was chosen, and the save hooks then fill it from
        /// GetLastPositionNumber; a nonzero value must not match the position of another segment
        /// under the same RCAP.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("CN8376ID")]
        public long POSIZION_ING;

        [FieldBinding("TXTHTML__TXX", null, true, true, "Testo HTML"),
        FieldRuleString("TXX"),
        PartNumber("CN9376ID")]
        public string TXTHTML_TXX;

        /// <summary>
        /// Must be non-null for GRAFICO and IMMAGINE and is nulled for TESTOHTML and INDICATORE. An
        /// empty string passes, since only null is checked.
        /// </summary>
        [FieldBinding("DIDASCAL_TXG", null, true, true, "Didascalia"),
        FieldRuleString("TXG"),
        PartNumber("DN0376ID")]
        public string DIDASCAL_TXG;

        [FieldBinding("PREFISSO_TXX", null, true, true, "Prefisso"),
        FieldRuleString("TXX"),
        PartNumber("DN2376ID")]
        public string PREFISSO_TXX;

        [FieldBinding("SUFFISSO_TXX", null, true, true, "Suffisso"),
        FieldRuleString("TXX"),
        PartNumber("DN3376ID")]
        public string SUFFISSO_TXX;

        [FieldBinding("CDZAND___SNG", null, true, true, "Verifica delle Condizioni con Operatore AND"),
        FieldRuleBoolean("SNG"),
        PartNumber("XN8376JD")]
        public bool CDZAND_SNG;

        [FieldBinding("UNITAMIS_TXC", null, true, true, "Unità di Misura"),
        FieldRuleString(0, 50),
        PartNumber("LN1376KD")]
        public string UNITAMIS_TXC;

        [FieldBinding("VISPRESU_SNG", null, true, true, "Visualizzazione permanente del Prefisso e del Suffisso"),
        FieldRuleBoolean("SNG"),
        PartNumber("LN2376KD")]
        public bool VISPRESU_SNG;

        /// <summary>
        /// Builds "Tipo: " plus the type code, then appends a detail in parentheses chosen by type:
        /// trimmed HTML text, the RIND name, the trimmed caption, or the name of the FILE behind
        /// the FPTR. A failed read or any exception, including a null text or caption reaching
        /// .Length, ends in false with a null summary and the error.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "Tipo: " + this.TIPO_TXC;
                if (this.TIPO_TXC == "TESTOHTML")
                {
                    // Texts of 80 characters or fewer are kept whole; longer ones keep their first
                    // 80 characters and gain "...", so a 100-character text yields 83 characters
                    // inside the parentheses.
                    string rText = this.TXTHTML_TXX.Length <= 80 ? this.TXTHTML_TXX : this.TXTHTML_TXX.Substring(0, 80) + "...";
                    theSummaryText += " (" + rText + ")";
                }
                else if (this.TIPO_TXC == "INDICATORE")
                {
                    RIND rIND = new RIND();
                    rIND.ID_RGD = this.IDRIND_UID;
                    // The RIND is loaded by setting its ID_RGD to IDRIND_UID before Read; a read
                    // failure is rethrown so the catch reports it.
                    if (!rIND.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    theSummaryText += " (" + rIND.NOME_TXG + ")";
                }
                else if (this.TIPO_TXC == "GRAFICO")
                {
                    string rText = this.DIDASCAL_TXG.Length <= 80 ? this.DIDASCAL_TXG : this.DIDASCAL_TXG.Substring(0, 80) + "...";
                    theSummaryText += " (" + rText + ")";
                }
                else if (this.TIPO_TXC == "IMMAGINE")
                {
                    // Two reads are needed: the FPTR gives IDFILE_UID, and only the FILE it names
                    // carries the NOME_TXG shown in the summary.
                    FPTR rFPTR = new FPTR(); rFPTR.ID_RGD = this.IDFPTRIM_UID;
                    if (!rFPTR.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    FILE rFILE = new FILE(); rFILE.ID_RGD = rFPTR.IDFILE_UID;
                    if (!rFILE.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    theSummaryText += " (" + rFILE.NOME_TXG + ")";
                }
                // Set here because the TESTOHTML, GRAFICO and unknown-type paths never assign the
                // out parameter before this point.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the position first and the type rules second, so a position clash is reported
        /// even when the type fields are also incomplete.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Effettua un insert in automatico all'ultima posizione disponibile; si verifica se sono stati impostati criteri manuali
                if (this.POSIZION_ING == 0)
                {
                    long rLastPos = 0;
                    // When POSIZION_ING is 0, it takes whatever GetLastPositionNumber returns for
                    // this RCAP, and no duplicate check follows on that path.
                    if (!GetLastPositionNumber(theSqlTransaction, out rLastPos, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    this.POSIZION_ING = rLastPos;
                }
                else
                {
                    // Ricava il Capitolo
                    RCAP rCapitolo = new RCAP(); rCapitolo.ID_RGD = this.IDRCAP_UID;
                    // The RCAP is loaded so it can act as the parent in the ParentReference that
                    // filters segments by IDRCAP___UID.
                    if (!rCapitolo.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // Cerca il campo nella posizione target
                    RSEG rSegmento = new RSEG();
                    DataTable rSegmenti = new DataTable();
                    if (!rSegmento.Read(new ParentReference(rCapitolo, "IDRCAP___UID"), rSegmenti, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // Every segment of the chapter is compared by position. With existing
                    // positions 1, 2 and 3, a new segment at 2 is refused and one at 4 passes.
                    foreach (DataRow rRow in rSegmenti.Rows)
                    {
                        rSegmento = new RSEG();
                        rSegmento.LoadFromDataRow(rRow);
                        if (rSegmento.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Segmento non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }

                // Each known type requires its own fields and nulls the ones the other types use.
                // A GRAFICO segment with a caption and a leftover IDRIND_UID is accepted, with
                // IDRIND_UID cleared.
                if (this.TIPO_TXC == "TESTOHTML")
                {
                    // HTML text must be non-null and non-empty, while the other types only reject
                    // null.
                    if (this.TXTHTML_TXX == null || this.TXTHTML_TXX == "")
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Testo HTML' occorre obbligatoriamente compilare il Testo di riferimento.");
                        return false;
                    }
                    this.IDRIND_UID = null;
                    this.DIDASCAL_TXG = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "INDICATORE")
                {
                    if (this.IDRIND_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Indicatore' occorre obbligatoriamente selezionare il valore di riferimento.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.DIDASCAL_TXG = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "GRAFICO")
                {
                    if (this.DIDASCAL_TXG == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Grafico' occorre obbligatoriamente indicare la didascalia.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.IDRIND_UID = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "IMMAGINE")
                {
                    // IMMAGINE is the only type that keeps two content fields, the caption and
                    // IDFPTRIM_UID, and it needs both.
                    if (this.DIDASCAL_TXG == null || this.IDFPTRIM_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Immagine' occorre obbligatoriamente indicare la didascalia ed il File di riferimento.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.IDRIND_UID = null;
                }
                // An unrecognised type code reaches here with no check made and no field cleared.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Repeats the OnBeforeCreate rules, so a change to either method must be copied to the
        /// other. The one difference is that the duplicate-position check skips this segment's own
        /// row.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Effettua un insert in automatico all'ultima posizione disponibile; si verifica se sono stati impostati criteri manuali
                if (this.POSIZION_ING == 0)
                {
                    long rLastPos = 0;
                    if (!GetLastPositionNumber(theSqlTransaction, out rLastPos, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    this.POSIZION_ING = rLastPos;
                }
                else
                {
                    // Ricava il Capitolo
                    RCAP rCapitolo = new RCAP(); rCapitolo.ID_RGD = this.IDRCAP_UID;
                    if (!rCapitolo.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // Cerca il campo nella posizione target
                    RSEG rSegmento = new RSEG();
                    DataTable rSegmenti = new DataTable();
                    if (!rSegmento.Read(new ParentReference(rCapitolo, "IDRCAP___UID"), rSegmenti, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    foreach (DataRow rRow in rSegmenti.Rows)
                    {
                        rSegmento = new RSEG();
                        rSegmento.LoadFromDataRow(rRow);
                        // IDs are compared after ToLower so this record's own row is recognised
                        // whatever the letter case of the stored UID, which lets a segment be
                        // saved again at its current position.
                        if (rSegmento.ID_RGD.ToLower() != this.ID_RGD.ToLower() && rSegmento.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Segmento non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }

                if (this.TIPO_TXC == "TESTOHTML")
                {
                    if (this.TXTHTML_TXX == null || this.TXTHTML_TXX == "")
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Testo HTML' occorre obbligatoriamente compilare il Testo di riferimento.");
                        return false;
                    }
                    this.IDRIND_UID = null;
                    this.DIDASCAL_TXG = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "INDICATORE")
                {
                    if (this.IDRIND_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Indicatore' occorre obbligatoriamente selezionare il valore di riferimento.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.DIDASCAL_TXG = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "GRAFICO")
                {
                    if (this.DIDASCAL_TXG == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Grafico' occorre obbligatoriamente indicare la didascalia.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.IDRIND_UID = null;
                    this.IDFPTRIM_UID = null;
                }
                else if (this.TIPO_TXC == "IMMAGINE")
                {
                    if (this.DIDASCAL_TXG == null || this.IDFPTRIM_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se il Tipo di Segmento è 'Immagine' occorre obbligatoriamente indicare la didascalia ed il File di riferimento.");
                        return false;
                    }
                    this.TXTHTML_TXX = null;
                    this.IDRIND_UID = null;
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
        /// Runs the RIL_GETLASTPOSITIONSEGMENTO query for this IDRCAP_UID and takes the first
        /// column of the first row. The unboxing cast succeeds only when that value is a long, so
        /// an int, a DBNull or an empty result throws, and the catch returns false with 0.
        /// </summary>
        private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out long theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable rTable = null;
                List<SqlParameter> rParams = new List<SqlParameter>();
                rParams.Add(new SqlParameter("@ID_CAPITOLO", this.IDRCAP_UID));
                // A driver failure returns false with the driver's message and 0, without
                // throwing.
                if (SqlServerDriver.ReadCustomTable("RIL_GETLASTPOSITIONSEGMENTO", rParams, theSqlTransaction, out rTable, out theErrorMessage) == false) { theLastPositionNumber = 0; return false; }
                theLastPositionNumber = (long)rTable.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastPositionNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Offers the four type codes with the labels Testo HTML, Indicatore, Grafico and Immagine,
        /// in that order. The keys must match the strings the save hooks and GetSummary compare. No
        /// default is proposed, since theDefaultValue stays null, and theCustomData and
        /// theParentKeys are not read.
        /// </summary>
        public bool UIGetListaTipi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out Object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipi = new List<KeyValuePair<object, string>>();
                theListaTipi.Add(new KeyValuePair<object, string>("TESTOHTML", "Testo HTML"));
                theListaTipi.Add(new KeyValuePair<object, string>("INDICATORE", "Indicatore"));
                theListaTipi.Add(new KeyValuePair<object, string>("GRAFICO", "Grafico"));
                theListaTipi.Add(new KeyValuePair<object, string>("IMMAGINE", "Immagine"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipi = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
