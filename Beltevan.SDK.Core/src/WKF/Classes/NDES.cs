/*
 * Describes one notification recipient, stored in SYS_WKF_NDES, whose kind is a one-letter code in
 * TIPODEST_TXC: contact ("C"), office ("U"), actor ("A") or dynamic rule ("D"). The same code
 * drives the summary text, decides which of the other fields validation requires, and matches the
 * values offered by the recipient-type list. Deleting a recipient first removes the NDTC rows that
 * point back at it, inside the caller's transaction. The three UI list methods return fixed
 * code/label pairs for the recipient type, the actor type and the relative-actor set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Classe 'NDES': Destinatario di Notifica
    /// </summary>
    [TableBinding("SYS_WKF_NDES", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-NDES")]
    public class NDES : BoundEntity
    {
        /// <summary>
        /// Builds a short text label from the recipient type only, and ignores the contact, office
        /// and rule fields.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The prefix is always written, so an unknown or null TIPODEST_TXC yields just
                // "Tipo Destinatario: " with nothing appended.
                theSummaryText = "Tipo Destinatario: ";
                // A switch on a null string matches no case and does not throw, so a missing type
                // simply adds no label.
                switch (this.TIPODEST_TXC)
                {
                    case "C": theSummaryText += "Contatto"; break;
                    case "U": theSummaryText += "Ufficio"; break;
                    case "A": theSummaryText += "Attore"; break;
                    case "D": theSummaryText += "Dinamico"; break;
                }
                // On success no error is reported; on an exception the summary is null and the
                // error wraps the exception.
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary> Id Contatto</summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto"), FieldRuleString("UID", false, null), PartNumber("UN1376ID")]
        [ParentBinding(typeof(CONT))]
        public string IDCONT_UID;

        /// <summary> Id Notifica dello Stato Entità o Transizione</summary>
        [FieldBinding("IDNOTI___UID", null, false, false, "Id Notifica dello Stato Entità o Transizione"), FieldRuleString("UID", true, null), PartNumber("UN5376ID")]
        [ParentBinding(typeof(NOTI))]
        public string IDNOTI_UID;

        /// <summary> Id Ufficio</summary>
        [FieldBinding("IDUFFC___UID", null, false, true, "Id Ufficio"), FieldRuleString("UID", false, null), PartNumber("MN7386XD")]
        [ParentBinding(typeof(UFFC))]
        public string IDUFFC_UID;

        /// <summary> Notifica destinata all'E-mail1 del Contatto</summary>
        [FieldBinding("EMAIL1___SNG", null, true, true, "Notifica destinata all'E-mail1 del Contatto"), FieldRuleBoolean("SNG", false), PartNumber("UN2376ID")]
        public bool EMAIL1_SNG;

        /// <summary> Notifica destinata all'E-mail2 del Contatto</summary>
        [FieldBinding("EMAIL2___SNG", null, true, true, "Notifica destinata all'E-mail2 del Contatto"), FieldRuleBoolean("SNG", false), PartNumber("UN3376ID")]
        public bool EMAIL2_SNG;

        /// <summary> Notifica destinata all'E-mail3 del Contatto</summary>
        [FieldBinding("EMAIL3___SNG", null, true, true, "Notifica destinata all'E-mail3 del Contatto"), FieldRuleBoolean("SNG", false), PartNumber("UN4376ID")]
        public bool EMAIL3_SNG;

        /// <summary> Tipo di Destinatario</summary>
        [FieldBinding("TIPODEST_TXC", null, true, true, "Tipo di Destinatario"), FieldRuleString(1, 1, null, true, null), PartNumber("MN8386XD")]
        public string TIPODEST_TXC;

        /// <summary> Tipo di Attore</summary>
        [FieldBinding("TPATTORE_TXC", null, true, true, "Tipo di Attore"), FieldRuleString(3, 3, null, false, null), PartNumber("MN9386XD")]
        public string TPATTORE_TXC;

        /// <summary> Solo l'Attore è il destinatario</summary>
        [FieldBinding("TPATONLY_SNG", null, true, true, "Solo l'Attore è il destinatario"), FieldRuleBoolean("SNG", false), PartNumber("NN0386XD")]
        public bool TPATONLY_SNG;

        /// <summary> Destinatari relativi rispetto all'Attore</summary>
        [FieldBinding("TPATRELA_TXC", null, true, true, "Destinatari relativi rispetto all'Attore"), FieldRuleString(3, 3, null, false, null), PartNumber("NN1386XD")]
        public string TPATRELA_TXC;

        /// <summary> Regole Individuazione Contatti</summary>
        [FieldBinding("REGINCON_SQL", null, true, true, "Regole Individuazione Contatti"), FieldRuleString("SQL", false, null), PartNumber("VN7396CD")]
        public string REGINCON_SQL;

        /// <summary>
        /// Adds type-specific required-field checks before handing off to the base validation,
        /// which runs only when these checks pass.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only the field that belongs to the chosen type is checked; fields of other types
                // are not cleared or rejected, so a "C" row may still carry an office id. A type
                // outside C/U/A/D skips every check here.
                switch (this.TIPODEST_TXC)
                {
                    case "C":
                        // The test is for null only, so an empty string passes this and the later
                        // null checks.
                        if (this.IDCONT_UID == null)
                        {
                            theErrorMessage = new ErrorMessage("Selezionare un Contatto.");
                            return false;
                        }
                        break;
                    case "U":
                        if (this.IDUFFC_UID == null)
                        {
                            theErrorMessage = new ErrorMessage("Selezionare un Ufficio.");
                            return false;
                        }
                        break;
                    // An actor recipient needs an actor type, and also a relative-actor set unless
                    // TPATONLY_SNG says only the actor receives the notice. Example: TPATTORE
                    // "OPR", TPATONLY false, TPATRELA null fails with the relative-actors message;
                    // the same row with TPATONLY true passes.
                    case "A":
                        if (this.TPATTORE_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Selezionare il Tipo Attore.");
                            return false;
                        }
                        if (this.TPATTORE_TXC != null && !this.TPATONLY_SNG && this.TPATRELA_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Selezionare il Tipo di Attori Relativi.");
                            return false;
                        }
                        break;
                    // A dynamic recipient needs its contact-selection rule text; the content of
                    // the rule is not examined here.
                    case "D":
                        if (this.REGINCON_SQL == null)
                        {
                            theErrorMessage = new ErrorMessage("Compilare una Regola per l'individuazione dei contatti.");
                            return false;
                        }
                        break;
                }

                // Reached only when the type-specific checks pass, so base validation never runs
                // for a rejected row.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                // Any exception, including one from the base call, becomes a false result carrying
                // the wrapped exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes dependent contact-type rows before the base delete logic runs for this
        /// recipient.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A fresh NDTC instance is used only as the target for a delete by parent
                // reference.
                NDTC lNDTC = new NDTC();
                // Deletes every NDTC row whose IDNDES___UID points at this recipient, using the
                // same transaction so the child deletion and this record's deletion share one unit
                // of work; a failure is rethrown and turned into a false result below.
                if (!lNDTC.Delete(theSqlTransaction, new ParentReference(this, "IDNDES___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Runs only after the child rows were deleted successfully.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Supplies the four recipient-type choices, using the same codes that GetSummary and
        /// OnAfterValidate switch on.
        /// </summary>
        public bool UIGetListaTipiDestinatario(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDestinatario, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // No default is proposed, so no type is preselected by this method.
                theDefaultValue = null;
                // Order of insertion is the order the pairs are returned: contact, office, actor,
                // dynamic.
                theListaTipiDestinatario = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
                theListaTipiDestinatario.Add(new System.Collections.Generic.KeyValuePair<object, string>("C", "Contatto"));
                theListaTipiDestinatario.Add(new System.Collections.Generic.KeyValuePair<object, string>("U", "Ufficio"));
                theListaTipiDestinatario.Add(new System.Collections.Generic.KeyValuePair<object, string>("A", "Attore"));
                theListaTipiDestinatario.Add(new System.Collections.Generic.KeyValuePair<object, string>("D", "Dinamico"));
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiDestinatario = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Supplies the six three-character actor-type codes that can be stored in TPATTORE_TXC for
        /// an "A" recipient.
        /// </summary>
        public bool UIGetListaAttori(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAttori, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttori = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
                // Each key is the stored code and each value is its display label.
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("OPR", "Owner Procedimenti"));
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("MPR", "Manager Procedimenti"));
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("OTH", "Owner Atto"));
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("OSD", "Owner Stato di destinazione"));
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("OSP", "Owner Stato di provenienza"));
                theListaAttori.Add(new System.Collections.Generic.KeyValuePair<object, string>("ISD", "Incaricato per la fase successiva"));
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaAttori = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Supplies the three relative-actor codes that can be stored in TPATRELA_TXC, which
        /// validation requires for an actor recipient when TPATONLY_SNG is false.
        /// </summary>
        public bool UIGetListaAttoriRelativi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAttoriRelativi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttoriRelativi = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
                // Keys are stored codes; labels describe whom, relative to the actor, the notice
                // also reaches.
                theListaAttoriRelativi.Add(new System.Collections.Generic.KeyValuePair<object, string>("UCL", "Tutti i suoi colleghi"));
                theListaAttoriRelativi.Add(new System.Collections.Generic.KeyValuePair<object, string>("URS", "I suoi responsabili"));
                theListaAttoriRelativi.Add(new System.Collections.Generic.KeyValuePair<object, string>("ORS", "Tutta la catena di comando"));
                return true;
            }
            catch (System.Exception ex)
            {
                // On failure the list and default are both null and the error wraps the exception.
                theErrorMessage = new ErrorMessage(ex);
                theListaAttoriRelativi = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
