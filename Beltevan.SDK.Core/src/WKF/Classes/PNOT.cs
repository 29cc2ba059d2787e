/*
 * Models a notification attached to a workflow procedure (PROC) as a bound entity stored in
 * SYS_WKF_PNOT, linked to a mailing template (MODL), an optional reminder template and an optional
 * processing purpose (SCTR). Besides sender address, name and priority it holds two SQL text
 * fields and a reminder count and hour interval, all persisted through their field bindings. PNDS
 * records bind to this class as their parent to describe its recipients. UIGetListaPriorita
 * supplies the fixed labels for the priority field.
 */
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>Notifiche</summary>
    [TableBinding("SYS_WKF_PNOT")]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PNOT")]
    public class PNOT : BoundEntity
    {
        /// <summary>Procedura UID</summary>
        [ParentBinding(typeof(PROC))]
        [FieldBinding("IDPROC___UID", null, false, false, "Id Procedura")]
        [FieldRuleString("UID", true)]
        [PartNumber("DN2386YD")]
        public string IDPROC_UID;

        /// <summary>Id Modello Mailing</summary>
        [ParentBinding(typeof(MODL))]
        [FieldBinding("IDMODL___UID", null, true, true, "Id Modello Mailing")]
        [FieldRuleString("UID", true)]
        [PartNumber("DN3386YD")]
        public string IDMODL_UID;

        /// <summary>Finalità del Trattamento</summary>
        [ParentBinding(typeof(SCTR))]
        [FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
        [FieldRuleString("UID", false)]
        [PartNumber("DN4386YD")]
        public string IDSCTR_UID;

        /// <summary>Email Mittente</summary>
        [FieldBinding("MITTENTE_EML", null, true, true, "Email Mittente")]
        [FieldRuleString("EML", false)]
        [PartNumber("CN9386YD")]
        public string MITTENTE_EML;

        /// <summary>Nome</summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("DN0386YD")]
        public string NOME_TXG;

        /// <summary>Priorità</summary>
        [FieldBinding("PRIORITA_NMC", null, true, true, "Priorità")]
        [FieldRuleNumeric(1, 3, 0, 3)]
        [PartNumber("DN1386YD")]
        public decimal PRIORITA_NMC = 3;

        /// <summary>Individuazione FPTR attraverso una Query SQL</summary>
        [FieldBinding("FPTRSQL__SQL", null, true, true, "Individuazione FPTR attraverso una Query SQL")]
        [FieldRuleString("SQL", false)]
        [PartNumber("DN5386YD")]
        public string FPTRSQL_SQL;

        /// <summary>Id Modello Mailing Sollecito</summary>
        [ParentBinding(typeof(MODL))]
        [FieldBinding("IDMODLS__UID", null, true, true, "Id Modello Mailing Sollecito")]
        [FieldRuleString("UID", false)]
        [PartNumber("IN7386YD")]
        public string IDMODLS_UID;

        /// <summary>Numero di Solleciti</summary>
        [FieldBinding("SOLLNUM__ING", null, true, true, "Numero di Solleciti")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("IN5386YD")]
        public Int64 SOLLNUM_ING;

        /// <summary>Ore per il Sollecito</summary>
        [FieldBinding("SOLLORE__ING", null, true, true, "Ore per il Sollecito")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("IN6386YD")]
        public Int64 SOLLORE_ING;

        /// <summary>Individuazioni dei Campi per la Notifica tramite Query SQL</summary>
        [FieldBinding("FIELDSQL_SQL", null, true, true, "Individuazioni dei Campi per la Notifica tramite Query SQL")]
        [FieldRuleString("SQL", false)]
        [PartNumber("IN8386YD")]
        public string FIELDSQL_SQL;

        #region GetLists
        /// <summary>Elenco Priorità</summary>
        /// <param name="theCustomData">Dati accessori - non utilizzato</param>
        /// <param name="theParentKeys">Chiavi dell'entità superiore del dettaglio</param>
        /// <param name="theListaPriorita">Priorità</param>
        /// <param name="theDefaultValue">Valore di Default</param>
        /// <param name="theErrorMessage">stringa di errore</param>
        public bool UIGetListaPriorita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The default value returned is null; the field itself starts at 3 through its
                // initializer.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaPriorita = new List<KeyValuePair<object, string>>();
                // Keys are decimal literals (1m, 2m, 3m) so they have the same type as
                // PRIORITA_NMC; under object.Equals a boxed int 1 does not equal a boxed decimal
                // 1, so int keys would not match the stored value.
                theListaPriorita.Add(new KeyValuePair<object, string>(1m, "Bassa"));
                theListaPriorita.Add(new KeyValuePair<object, string>(2m, "Media"));
                // The field initializer of 3 matches this entry, so a new record starts at Alta,
                // the highest of the three labels.
                theListaPriorita.Add(new KeyValuePair<object, string>(3m, "Alta"));
                return true;
            }
            catch (Exception e)
            {
                // On failure every out parameter is reset because C# requires them assigned on
                // each return path, and the error message wraps the caught exception.
                theErrorMessage = new ErrorMessage(e);
                theListaPriorita = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion GetLists
    }
}
