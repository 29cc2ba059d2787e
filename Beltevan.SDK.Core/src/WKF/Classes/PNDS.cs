/*
 * Models one recipient of a workflow notification as a bound entity stored in SYS_WKF_PNDS, whose
 * parent is a PNOT record and which may point to a contact (CONT) or an office (UFFC). A
 * one-letter recipient type decides which target fields matter, and three flags choose which of
 * the contact's e-mail addresses are used. OnAfterValidate adds cross-field rules over these
 * fields and only then hands over to the base validation. The three UIGet methods return fixed
 * code and label lists for the type, actor and relative-actor fields, and their codes are the
 * values the validation compares against.
 */
using Taldaro.Licence.Core;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>Notifica Destinatari</summary>
    [TableBinding("SYS_WKF_PNDS")]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PNDS")]
    public class PNDS : BoundEntity
    {
        /// <summary>Procedura UID</summary>
        [ParentBinding(typeof(PNOT))]
        [FieldBinding("IDPNOT___UID", null, false, false, "Id Notifica della Procedura")]
        [FieldRuleString("UID", true)]
        [PartNumber("EN4386YD")]
        public string IDPNOT_UID;

        /// <summary>Contatto UID</summary>
        [ParentBinding(typeof(CONT))]
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", false)]
        [PartNumber("EN5386YD")]
        public string IDCONT_UID;

        /// <summary>Ufficio UID</summary>
        [ParentBinding(typeof(UFFC))]
        [FieldBinding("IDUFFC___UID", null, false, true, "Id Ufficio")]
        [FieldRuleString("UID", false)]
        [PartNumber("EN6386YD")]
        public string IDUFFC_UID;

        /// <summary>Notifica destinata all'E-mail1 del Contatto</summary>
        [FieldBinding("EMAIL1___SNG", null, true, true, "Notifica destinata all'E-mail1 del Contatto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN7386YD")]
        public Boolean EMAIL1_SNG;

        /// <summary>Notifica destinata all'E-mail2 del Contatto</summary>
        [FieldBinding("EMAIL2___SNG", null, true, true, "Notifica destinata all'E-mail2 del Contatto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN8386YD")]
        public Boolean EMAIL2_SNG;

        /// <summary>Notifica destinata all'E-mail3 del Contatto</summary>
        [FieldBinding("EMAIL3___SNG", null, true, true, "Notifica destinata all'E-mail3 del Contatto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN9386YD")]
        public Boolean EMAIL3_SNG;

        /// <summary>Tipo di Destinatario</summary>
        [FieldBinding("TIPODEST_TXC", null, true, true, "Tipo di Destinatario")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("EN0386YD")]
        public string TIPODEST_TXC;

        /// <summary>Solo l'Attore è il destinatario</summary>
        [FieldBinding("TPATONLY_SNG", null, true, true, "Solo l'Attore è il destinatario")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("EN1386YD")]
        public Boolean TPATONLY_SNG;

        /// <summary>Destinatari relativi rispetto all'Attore</summary>
        [FieldBinding("TPATRELA_TXC", null, true, true, "Destinatari relativi rispetto all'Attore")]
        [FieldRuleString(3, 3, null, false, null)]
        [PartNumber("EN2386YD")]
        public string TPATRELA_TXC;

        /// <summary>Tipo di Attore</summary>
        [FieldBinding("TPATTORE_TXC", null, true, true, "Tipo di Attore")]
        [FieldRuleString(3, 3, null, false, null)]
        [PartNumber("EN3386YD")]
        public string TPATTORE_TXC;

        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Rules are checked in order and the first one that fails sets the message and
            // returns, so a record missing both an e-mail choice and a contact reports only the
            // e-mail message.
            try
            {
                // At least one of the three e-mail flags must be set, whatever the recipient type.
                if (EMAIL1_SNG == false && EMAIL2_SNG == false && EMAIL3_SNG == false)
                {
                    theErrorMessage = new ErrorMessage("Selezionare almeno un indirizzo e-mail.");
                    return false;
                }
                // Type C, as offered by UIGetListaTipiDestinatario, requires a contact id.
                if (TIPODEST_TXC == "C" && IDCONT_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Selezionare un Contatto.");
                    return false;
                }
                // Type U requires an office; the contact and office checks are independent, so a U
                // record may still carry a contact id without error.
                if (TIPODEST_TXC == "U" && IDUFFC_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Selezionare un Ufficio.");
                    return false;
                }
                // Type A requires an actor type, whose only offered code is OPR.
                if (TIPODEST_TXC == "A" && TPATTORE_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Selezionare il Tipo Attore.");
                    return false;
                }
                // With an actor type set, relative recipients are needed unless the actor alone is
                // the recipient: for example type A, actor OPR, TPATONLY_SNG false and no relative
                // code fails here, while the same record with TPATONLY_SNG true passes. A type
                // other than C, U or A skips every type-specific check.
                if (TIPODEST_TXC == "A" && TPATTORE_TXC != null && TPATONLY_SNG == false && TPATRELA_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Selezionare il Tipo di Attori Relativi.");
                    return false;
                }
                // Base validation runs only after every rule above passes, and its result and
                // message become this method's result.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                // Any exception is turned into an error message and reported as a failed
                // validation instead of propagating to the caller.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        #region GetLists
        /// <summary>Elenco TD</summary>
        /// <param name="theParentKeys">Chiavi dell'entità superiore del dettaglio</param>
        /// <param name="theListaTipiDestinatario">Destinatario della Notifica</param>
        /// <param name="theDefaultValue">Valore di Default</param>
        /// <param name="theErrorMessage">stringa di errore</param>
        public bool UIGetListaTipiDestinatario(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDestinatario, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The default value returned is null.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiDestinatario = new List<KeyValuePair<object, string>>();
                // Each key is the one-character code stored in TIPODEST_TXC and tested by
                // OnAfterValidate; the string is the label shown for it.
                theListaTipiDestinatario.Add(new KeyValuePair<object, string>("C", "Contatto"));
                theListaTipiDestinatario.Add(new KeyValuePair<object, string>("U", "Ufficio"));
                theListaTipiDestinatario.Add(new KeyValuePair<object, string>("A", "Attore"));
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                // The catch assigns every out parameter because C# requires them set on each
                // return path, and the try may have thrown before assigning them.
                theListaTipiDestinatario = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>Elenco Ruoli Procedurali</summary>
        /// <param name="theParentKeys">Chiavi dell'entità superiore del dettaglio</param>
        /// <param name="theListaAttori">Ruolo Procedurale</param>
        /// <param name="theDefaultValue">Valore di Default</param>
        /// <param name="theErrorMessage">stringa di errore</param>
        public bool UIGetListaAttori(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAttori, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttori = new List<KeyValuePair<object, string>>();
                // OPR is the single actor code offered and is what TPATTORE_TXC holds when chosen
                // from this list.
                theListaAttori.Add(new KeyValuePair<object, string>("OPR", "Owner Procedimenti"));
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaAttori = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>Elenco destinatari relativi rispetto al ruolo</summary>
        /// <param name="theParentKeys">Chiavi dell'entità superiore del dettaglio</param>
        /// <param name="theListaAttoriRelativi">Ruolo Procedurale</param>
        /// <param name="theDefaultValue">Valore di Default</param>
        /// <param name="theErrorMessage">stringa di errore</param>
        public bool UIGetListaAttoriRelativi(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAttoriRelativi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttoriRelativi = new List<KeyValuePair<object, string>>();
                // These three-letter codes are stored in TPATRELA_TXC, which validation demands
                // only for type A with an actor type set and TPATONLY_SNG false.
                theListaAttoriRelativi.Add(new KeyValuePair<object, string>("UCL", "Tutti i suoi colleghi"));
                theListaAttoriRelativi.Add(new KeyValuePair<object, string>("URS", "I suoi responsabili"));
                theListaAttoriRelativi.Add(new KeyValuePair<object, string>("ORS", "Tutta la catena di comando"));
                return true;
            }
            catch (Exception e)
            {
                // Failure mirrors the other list methods: message set from the exception, list and
                // default null, false returned.
                theErrorMessage = new ErrorMessage(e);
                theListaAttoriRelativi = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion GetLists
    }
}
