/*
 * Binds an entity to the SYS_DMS_CSCH table, linking a parent ESCH row to a CLDC class and
 * optionally to a FASC. It also holds an index, an active flag, singular and plural names, a
 * two-character cardinality code and two SQL text fields. Before a new row is created,
 * OnBeforeCreate loads the parent ESCH, reads the CSCH rows under it and refuses the insert if one
 * already uses the same IDCLDC_UID. UIGetListaCardinalita supplies the fixed list of cardinality
 * codes with their labels, and DCSC reads those codes when deciding whether a duplicate document
 * is allowed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    // Classe di Binding per la tabella SYS_DMS_CSCH
    [Platform.Data.TableBinding("SYS_DMS_CSCH", false, true, false)]
    [Platform.Data.ModelNumber("MSTSYS-PRJ-ERP-DMS-CSCH")]
    public class CSCH : Platform.Data.BoundEntity
    {
        /// <summary>
        /// Parent key: the sibling lookup in OnBeforeCreate reads CSCH rows through this column.
        /// </summary>
        [Platform.Data.FieldBinding("IDESCH___UID", null, false, false, "Id Estensione Scheda")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(ESCH))]
        [Platform.Data.PartNumber("QN2396HD")]
        public string IDESCH_UID;

        [Platform.Data.FieldBinding("IDCLDC___UID", null, false, true, "Id Classe Documentale")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(CLDC))]
        [Platform.Data.PartNumber("QN3396HD")]
        public string IDCLDC_UID;

        [Platform.Data.FieldBinding("IDFASC___UID", null, true, true, "Id Fascicolo")]
        [Platform.Data.FieldRuleString("UID")]
        [Platform.Data.ParentBinding(typeof(FASC))]
        [Platform.Data.PartNumber("QN5396HD")]
        public string IDFASC_UID;

        [Platform.Data.FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [Platform.Data.FieldRuleNumeric("ING")]
        [Platform.Data.PartNumber("QN6396HD")]
        public Int64 INDICE_ING;

        [Platform.Data.FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [Platform.Data.FieldRuleBoolean("SNG")]
        [Platform.Data.PartNumber("QN7396HD")]
        public Boolean ATTIVA_SNG;

        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true)]
        [Platform.Data.PartNumber("QN8396HD")]
        public string NOME_TXG;

        /// <summary>
        /// The four codes offered by UIGetListaCardinalita are each two characters long, matching
        /// the two numeric arguments of the rule; DCSC treats "01" and "11" as allowing at most one
        /// document.
        /// </summary>
        [Platform.Data.FieldBinding("CARDINAL_TXC", null, true, true, "Cardinalità")]
        [Platform.Data.FieldRuleString(2, 2, null, false)]
        [Platform.Data.PartNumber("QN9396HD")]
        public string CARDINAL_TXC;

        [Platform.Data.FieldBinding("QRYAPPLI_SQL", null, true, true, "Query Applicabilità")]
        [Platform.Data.FieldRuleString("SQL")]
        [Platform.Data.PartNumber("RN0396HD")]
        public string QRYAPPLI_SQL;

        [Platform.Data.FieldBinding("QRYSCFAS_SQL", null, true, true, "Query Scelta Fascicolo")]
        [Platform.Data.FieldRuleString("SQL")]
        [Platform.Data.PartNumber("RN2396HD")]
        public string QRYSCFAS_SQL;

        [Platform.Data.FieldBinding("NOMEPLUR_TXG", null, true, true, "Nome Plurale")]
        [Platform.Data.FieldRuleString("TXG", true)]
        [Platform.Data.PartNumber("RN8396HD")]
        public string NOMEPLUR_TXG;

        /// <summary>
        /// Runs in the caller's transaction before the insert; returning false with theErrorMessage
        /// set stops the creation.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Reading the parent first means a missing or unreadable ESCH fails the create
                // instead of yielding an empty sibling list.
                var theESCH = new ESCH();
                theESCH.ID_RGD = IDESCH_UID;
                if (!theESCH.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                var theCSCH = new CSCH();
                var theDT = new DataTable();
                // Fills theDT with the CSCH rows whose IDESCH___UID points to the ESCH just read;
                // each row is then loaded into its own CSCH instance for comparison.
                if (!theCSCH.Read(new Platform.Data.BoundEntity.ParentReference(theESCH, "IDESCH___UID"), theDT, theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                foreach (DataRow theDR in theDT.Rows)
                {
                    var anotherClasseEsteSchX = new CSCH();
                    anotherClasseEsteSchX.LoadFromDataRow(theDR);

                    // The comparison ignores case, so class ids "ab12" and "AB12" count as the
                    // same and block the insert.
                    if (anotherClasseEsteSchX.IDCLDC_UID.ToUpper() == IDCLDC_UID.ToUpper())
                    {
                        theErrorMessage = new Platform.ErrorMessage($"Attenzione! Esiste già un Profilo dell'Estensione configurato con la stessa Classe Documentale.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Failures thrown above as ErrorMessageException land here and are rewrapped from
                // the exception, so the caller receives false rather than an exception.
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// theCustomData and theParentKeys are not read, and theDefaultValue stays null so no entry
        /// is preselected. Keys are the values stored in CARDINAL_TXC and the strings are their
        /// display labels.
        /// </summary>
        public bool UIGetListaCardinalita(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCardinalita, out object theDefaultValue, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theListaCardinalita = new List<KeyValuePair<object, string>>();
                theDefaultValue = null;

                theListaCardinalita.Add(new KeyValuePair<object, string>("11", "Un solo valore obbligatorio"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("01", "Al massimo un valore"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("1N", "Almeno un valore"));
                theListaCardinalita.Add(new KeyValuePair<object, string>("0N", "Nessun vincolo"));

                return true;
            }
            catch (Exception ex)
            {
                // Both out lists are reset to null so a caller never sees a half-built list
                // alongside false.
                theErrorMessage = new Platform.ErrorMessage(ex);
                theListaCardinalita = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
