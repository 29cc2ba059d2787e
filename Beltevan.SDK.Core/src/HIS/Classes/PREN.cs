/*
 * PREN is a bound entity mapped to the table ERP_HIS_PREN, and its public fields carry the column
 * bindings, value rules and parent links that the surrounding data layer works from. Its nullable
 * date fields each carry a status label, a status code and transition entries that name source
 * status codes. GetSummary builds a one-line description from the number and the date, then reads
 * the linked PAZN record and, through it, the CONT record to add the name. Validate limits each
 * line of two free-text notes to 64 characters, and OnBeforeCreate fills the number from a query
 * run in the caller's transaction. Two UI methods supply fixed code lists for the pregnancy and
 * smoking fields, and every method reports failure by returning false with an ErrorMessage instead
 * of letting an exception escape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.HIS.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_PREN", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-PREN")]
    public class PREN : BoundEntity
    {
        #region Fields
        /// <summary>
        /// GetSummary reads the PAZN record by this id, so a missing or dangling value makes the
        /// summary fail. Unlike the other UID fields, its string rule passes true and its binding
        /// passes false in the third position.
        /// </summary>
        [FieldBinding("IDPAZN___UID", null, false, true, "Id Paziente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PAZN))]
        [PartNumber("CN9396FD")]
        public string IDPAZN_UID;

        [FieldBinding("IDTTPZ___UID", null, true, true, "Id Tipo di Trasporto del paziente")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TTPZ))]
        [PartNumber("AN0396GD")]
        public string IDTTPZ_UID;

        [FieldBinding("IDMEDIRF_UID", null, true, true, "Id Medico referente")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MEDI))]
        [PartNumber("BN3396GD")]
        public string IDMEDIRF_UID;

        [FieldBinding("IDTLPP___UID", null, true, true, "Id Tipo Luogo permanenza del Paziente")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TLPP))]
        [PartNumber("CN3396GD")]
        public string IDTLPP_UID;

        /// <summary>
        /// GetSummary calls .Value on this field, so a record with no date cannot produce a summary
        /// and gets false instead.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, true, true, "Data")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("DN0396FD")]
        public DateTime? DATA_DTC;

        /// <summary>
        /// This field is not set by callers before creation, because OnBeforeCreate overwrites it
        /// with the value returned by the numbering query.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0D)]
        [PartNumber("DN1396FD")]
        public long NUMERO_ING;

        [FieldBinding("SSN______SNG", null, true, true, "Servizio Sanitario Nazionale")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN2396FD")]
        public bool SSN_SNG;

        /// <summary>
        /// This is the only field whose binding passes the SQL Server expression GETDATE() in its
        /// second argument, where every other field passes null. Its first transition names a null
        /// source status, while the later one names PRENO.
        /// </summary>
        [FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in Bozza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN3396FD")]
        [FieldStatusBinding("In Bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Crea in bozza")]
        [FieldStatusTransition("PRENO", 20, "Rimetti in bozza")]
        public DateTime? DTBOZZA_DTC;

        [FieldBinding("DTPRENOT_DTC", null, true, true, "Data di prenotazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN4396FD")]
        [FieldStatusBinding("Prenotata", "PRENO")]
        [FieldStatusTransition("BOZZA", 10, "Prenota")]
        public DateTime? DTPRENOT_DTC;

        [FieldBinding("DTCONFER_DTC", null, true, true, "Data di conferma")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN5396FD")]
        [FieldStatusBinding("Confermata", "CONFE")]
        [FieldStatusTransition("BOZZA", 10, "Conferma")]
        [FieldStatusTransition("PRENO", 20, "Conferma")]
        public DateTime? DTCONFER_DTC;

        [FieldBinding("DTACCETT_DTC", null, true, true, "Data di accettazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN6396FD")]
        [FieldStatusBinding("Accettata", "ACCET")]
        [FieldStatusTransition("BOZZA", 10, "Accetta")]
        [FieldStatusTransition("PRENO", 20, "Accetta")]
        [FieldStatusTransition("CONFE", 30, "Accetta")]
        public DateTime? DTACCETT_DTC;

        [FieldBinding("DTESECUZ_DTC", null, true, true, "Data di messa in esecuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN7396FD")]
        [FieldStatusBinding("In esecuzione", "INESE")]
        [FieldStatusTransition("ACCET", 10, "Metti in esecuzione")]
        [FieldStatusTransition("ESEGU", 20, "Rimetti in esecuzione")]
        public DateTime? DTESECUZ_DTC;

        [FieldBinding("DTESEGUI_DTC", null, true, true, "Data di eseguimento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN8396FD")]
        [FieldStatusBinding("Eseguita", "ESEGU")]
        [FieldStatusTransition("INESE", 10, "Eseguita")]
        public DateTime? DTESEGUI_DTC;

        [FieldBinding("DTREFERT_DTC", null, true, true, "Data di refertazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN9396FD")]
        [FieldStatusBinding("Refertata", "REFER")]
        [FieldStatusTransition("ESEGU", 10, "Referta")]
        public DateTime? DTREFERT_DTC;

        [FieldBinding("DTCOMPLE_DTC", null, true, true, "Data di completamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("EN0396FD")]
        [FieldStatusBinding("Completata", "COMPL")]
        [FieldStatusTransition("ESEGU", 10, "Completa")]
        [FieldStatusTransition("REFER", 20, "Completa")]
        public DateTime? DTCOMPLE_DTC;

        /// <summary>
        /// Its transitions list every other status code except BOZZA as a source, numbered 10 to 70
        /// in the same order as the status fields above.
        /// </summary>
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("EN1396FD")]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("PRENO", 10, "Annulla")]
        [FieldStatusTransition("CONFE", 20, "Annulla")]
        [FieldStatusTransition("ACCET", 30, "Annulla")]
        [FieldStatusTransition("INESE", 40, "Annulla")]
        [FieldStatusTransition("ESEGU", 50, "Annulla")]
        [FieldStatusTransition("REFER", 60, "Annulla")]
        [FieldStatusTransition("COMPL", 70, "Annulla")]
        public DateTime? DTANNULL_DTC;

        [FieldBinding("NOTEINFP_TXX", null, true, true, "Altre Note info per paziente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("VN0396FD")]
        public string NOTEINFP_TXX;

        /// <summary>
        /// Weight and height share the same numeric rule with 3 as its third argument, and both
        /// start at zero, not null.
        /// </summary>
        [FieldBinding("PAZPESO__NMC", null, true, true, "Peso del Paziente")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 3, 0.000000D)]
        [PartNumber("BN4396GD")]
        public decimal PAZPESO_NMC = 0.000000M;

        [FieldBinding("PAZALTEZ_NMC", null, true, true, "Altezza del Paziente")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 3, 0.000000D)]
        [PartNumber("BN5396GD")]
        public decimal PAZALTEZ_NMC = 0.000000M;

        [FieldBinding("PAZNOTCN_TXC", null, true, true, "Note confidenziali sul Paziente")]
        [FieldRuleString(0, 64, null, false, null)]
        [PartNumber("BN6396GD")]
        public string PAZNOTCN_TXC;

        [FieldBinding("PAZSTATO_TXC", null, true, true, "Stato del Paziente")]
        [FieldRuleString(0, 64, null, false, null)]
        [PartNumber("BN7396GD")]
        public string PAZSTATO_TXC;

        [FieldBinding("PAZPRNEC_TXC", null, true, true, "Particolari necessità del Paziente")]
        [FieldRuleString(0, 64, null, false, null)]
        [PartNumber("BN8396GD")]
        public string PAZPRNEC_TXC;

        /// <summary>
        /// The value is one of the codes 0 to 4 offered by UIGetListaStatiGravidanza. The default
        /// of 0 matches the first entry, "Non dichiarato".
        /// </summary>
        [FieldBinding("PAZSTGRA_ING", null, true, true, "Stato di gravidanza del Paziente")]
        [FieldRuleNumeric("ING", 0D)]
        [PartNumber("BN9396GD")]
        public long PAZSTGRA_ING;

        /// <summary>
        /// The value is one of the codes 0 to 3 offered by UIGetListaTipiFumatore.
        /// </summary>
        [FieldBinding("PAZTFUMA_ING", null, true, true, "Tipologia fumatore Paziente")]
        [FieldRuleNumeric("ING", 0D)]
        [PartNumber("CN0396GD")]
        public long PAZTFUMA_ING;

        /// <summary>
        /// This free text has no length limit of its own in the rule, but Validate rejects any line
        /// longer than 64 characters.
        /// </summary>
        [FieldBinding("PAZALLER_TXX", null, true, true, "Testo relativo alle allergie del Paziente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("CN1396GD")]
        public string PAZALLER_TXX;

        [FieldBinding("PAZSGMED_TXX", null, true, true, "Segnalazioni mediche sul Paziente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("CN2396GD")]
        public string PAZSGMED_TXX;
        #endregion

        #region Initializers

        /// <summary>
        /// The summary is built in two reads, in order: the PAZN record from IDPAZN_UID, then the
        /// CONT record from that patient's IDCONT_UID. Both reads use the caller's transaction. Any
        /// failed read is rethrown and turned into false, with the summary text set to null.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText,
            out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // For example, number 42 on a date at 14:05 gives "Numero 000042 del giorno <short
                // date> alle ore 14:05". The short date follows the current culture, and an hour
                // of 9 is padded to "09".
                theSummaryText = "Numero " + NUMERO_ING.ToString("000000") + " del giorno " + DATA_DTC.Value.ToShortDateString();
                theSummaryText += " alle ore " + DATA_DTC.Value.Hour.ToString("00") + ":" + DATA_DTC.Value.Minute.ToString("00");

                PAZN oPAZN = new PAZN();
                oPAZN.ID_RGD = IDPAZN_UID;

                if (!oPAZN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // CONT is looked up through the patient record just read, so this step depends on
                // the PAZN read having filled IDCONT_UID.
                CONT oCONT = new CONT();
                oCONT.ID_RGD = oPAZN.IDCONT_UID;

                if (!oCONT.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The surname comes before the first name, separated by one space, inside the
                // closing parenthesis.
                theSummaryText += " (Paziente: " + oCONT.PERSCOGN_COG + " " + oCONT.PERSNOME_NOM + ")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Only the allergy text and the medical-notes text are checked, and a null value skips its
        /// check. The first line found too long ends validation with a LogicalViolation message
        /// naming that field.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (PAZALLER_TXX != null || PAZSGMED_TXX != null)
                {
                    // A text of 64 characters or fewer in total passes without splitting. This
                    // check alone cannot reject it, since no single line can be longer than the
                    // whole.
                    if (PAZALLER_TXX != null && PAZALLER_TXX.Length > 64)
                    {
                        // The text is split only on Environment.NewLine, so text that breaks lines
                        // with another sequence counts as one line. For example, a 100-character
                        // text with that break after character 50 passes, because both pieces are
                        // 50 characters or fewer.
                        foreach (string s in PAZALLER_TXX.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
                        {
                            if (s.Length > 64)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il Testo relativo alle Note sulle Allergie del Paziente non può essere più lungo di 64 caratteri per ogni ritorno a capo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                        }
                    }

                    if (PAZSGMED_TXX != null && PAZSGMED_TXX.Length > 64)
                    {
                        foreach (string s in PAZSGMED_TXX.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
                        {
                            if (s.Length > 64)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! Il Testo relativo alle Note sulle Segnalazioni mediche del Paziente non può essere più lungo di 64 caratteri per ogni ritorno a capo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                return false;
            }
        }

        /// <summary>
        /// The number is assigned just before the record is created, inside the same transaction as
        /// the insert. If the query fails, its error is returned and creation does not proceed with
        /// a number.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                long lUltimoNumeroPrenotazione = 0;

                if (!GetUltimoNumeroPrenotazione(theSqlTransaction, out lUltimoNumeroPrenotazione, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The query result is assigned as it stands, with no arithmetic applied here.
                NUMERO_ING = lUltimoNumeroPrenotazione;

                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                return false;
            }
        }

        /// <summary>
        /// On failure the out number is set to 0, so callers must check the return value rather
        /// than the number.
        /// </summary>
        private bool GetUltimoNumeroPrenotazione(SqlTransaction theSqlTransaction, out long theUltimoNumeroPrenotazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable oResults = null;

                // The query runs in the caller's transaction, so it sees the bookings already
                // created there.
                if (!SqlServerDriver.ReadCustomTable(new GETULTIMONUMEROPRENOTAZIONE(), theSqlTransaction, out oResults, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The first column of the first row is unboxed straight to long. An empty result
                // or a value of another type throws, and the catch below turns that into false.
                theUltimoNumeroPrenotazione = (long)(oResults.Rows[0][0]);

                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                theUltimoNumeroPrenotazione = 0;
                return false;
            }
        }
        #endregion

        #region UI Events

        /// <summary>
        /// The list is fixed and ignores the custom data and the parent keys. No default value is
        /// proposed, so the default comes back null.
        /// </summary>
        public bool UIGetListaStatiGravidanza(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiGravidanza, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaStatiGravidanza = new List<KeyValuePair<object, string>>();

                // The keys are boxed as long so that they match the long type of PAZSTGRA_ING when
                // a selection is written back.
                theListaStatiGravidanza.Add(new KeyValuePair<object, string>(((long)(0)), "Non dichiarato"));
                theListaStatiGravidanza.Add(new KeyValuePair<object, string>(((long)(1)), "Non in gravidanza"));
                theListaStatiGravidanza.Add(new KeyValuePair<object, string>(((long)(2)), "Possibile gravidanza"));
                theListaStatiGravidanza.Add(new KeyValuePair<object, string>(((long)(3)), "In gravidanza"));
                theListaStatiGravidanza.Add(new KeyValuePair<object, string>(((long)(4)), "Sconosciuto"));

                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                theListaStatiGravidanza = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// This follows the same pattern as the pregnancy list: fixed entries, unused inputs and a
        /// null default.
        /// </summary>
        public bool UIGetListaTipiFumatore(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiFumatore, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTipiFumatore = new List<KeyValuePair<object, string>>();

                // Both lists use code 0 for "Non dichiarato", but the last code differs between
                // them: 4 for pregnancy and 3 here.
                theListaTipiFumatore.Add(new KeyValuePair<object, string>(((long)(0)), "Non dichiarato"));
                theListaTipiFumatore.Add(new KeyValuePair<object, string>(((long)(1)), "Fumatore"));
                theListaTipiFumatore.Add(new KeyValuePair<object, string>(((long)(2)), "Non fumatore"));
                theListaTipiFumatore.Add(new KeyValuePair<object, string>(((long)(3)), "Sconosciuto"));

                return true;
            }
            catch (Exception oEX)
            {
                theErrorMessage = new ErrorMessage(oEX);
                theListaTipiFumatore = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }
}
