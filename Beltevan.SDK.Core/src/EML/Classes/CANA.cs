using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using D360V4.Service;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.EML.Queries;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
    [TableBinding("MDL_EML_CANA")]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-CANA")]
    public class CANA : BoundEntity
    {
        [FieldBinding("IDREGOLA_UID", null, false, false, "Id Regola")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RULE))]
        [PartNumber("FN0366MD")]
        public string IDREGOLA_UID;

        [FieldBinding("OPERQRY__TXC", null, true, true, "Operatore per la Query")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("FN4366MD")]
        public string OPERQRY_TXC;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("ZN3366LD")]
        public Nullable<DateTime> REGDATA_DTR;

        [FieldBinding("CAMPO____TXC", null, false, true, "Campo")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("ZN5366LD")]
        public string CAMPO_TXC;

        [FieldBinding("VALORE___TXG", null, true, true, "Valore")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("ZN6366LD")]
        public string VALORE_TXG;

        public void GetWhereCANA(out string theWhere, ref List<SqlParameter> theParameters)
        {
            theWhere = "";
            // The parameter name is this record's ID_RGD with hyphens removed, so each rule row
            // gets its own name and several rows can share one parameter list; hyphens are dropped
            // because they cannot appear in a plain SQL parameter name.
            string _idSQL = this.ID_RGD.Replace("-", "");
            string _Operatore = "=";

            // Traduco l'operatore per la query da usare in query, in base a quello scelto dall'utente, da IODDB-548
            if (this.OPERQRY_TXC == "UGUALE")
            {
                _Operatore = "=";
            }
            else if (this.OPERQRY_TXC == "DIVERSO")
            {
                _Operatore = "<>";
            }
            else if (this.OPERQRY_TXC == "SIMILE")
            {
                _Operatore = "LIKE";
            }

            // Costruisco la clausola Where in base ai valori selezionati, in base ai nuovi campi da aggiungere nelle regole
            switch (this.CAMPO_TXC)
            {
                case "AZNDNOME_DNM":
                    theWhere = "MDL_SEG_CONT_AZND." + "AZNDNOME_DNM " + _Operatore + " @" + _idSQL;
                    theParameters.Add(new SqlParameter("@" + _idSQL, this.VALORE_TXG));
                    break;
                case "CITTA1___CIT":
                    theWhere = "MDL_SEG_CONT_AZND." + "CITTA1___CIT " + _Operatore + " @" + _idSQL;
                    // City, province, postcode and country test both the company and the
                    // private-contact tables with one shared parameter; the OR is not
                    // parenthesised here, so a caller combining fragments with AND must wrap them.
                    theWhere += " OR ";
                    theWhere += "MDL_SEG_CONT_PRIV." + "CITTA1___CIT " + _Operatore + " @" + _idSQL;
                    theParameters.Add(new SqlParameter("@" + _idSQL, this.VALORE_TXG));
                    break;
                case "PROV1____TXC":
                    theWhere = "MDL_DDB_PRVN_AZND." + "PROV1____TXC " + _Operatore + " @" + _idSQL;
                    theWhere += " OR ";
                    theWhere += "MDL_DDB_PRVN_PRIV." + "PROV1____TXC " + _Operatore + " @" + _idSQL;
                    theParameters.Add(new SqlParameter("@" + _idSQL, this.VALORE_TXG));
                    break;
                case "CAP1_____CAP":
                    theWhere = "MDL_SEG_CONT_AZND." + "CAP1_____CAP " + _Operatore + " @" + _idSQL;
                    theWhere += " OR ";
                    theWhere += "MDL_SEG_CONT_PRIV." + "CAP1_____CAP " + _Operatore + " @" + _idSQL;
                    theParameters.Add(new SqlParameter("@" + _idSQL, this.VALORE_TXG));
                    break;
                case "NAZIONE1_NZE":
                    theWhere = "MDL_SEG_CONT_AZND." + "NAZIONE1_NZE " + _Operatore + " @" + _idSQL;
                    theWhere += " OR ";
                    theWhere += "MDL_SEG_CONT_PRIV." + "NAZIONE1_NZE " + _Operatore + " @" + _idSQL;
                    theParameters.Add(new SqlParameter("@" + _idSQL, this.VALORE_TXG));
                    break;
            }
        }

        /// <summary>
        /// Supplies the field choices for the editor; the keys are the CAMPO_TXC values that
        /// GetWhereCANA recognises, so adding one here needs a matching case there.
        /// </summary>
        public bool UIGetListaCampiAnagraficaContatto(  // Metodo di lettura dei campi da utilizzare per le query
            object theCustomData, // Dato di uso generico da utilizzare per qualsiasi scopo
            SortedList theParentKeys, // Elenco delle chiavi dei campi superiori collegati alla stessa chiave di inizio grid
            out List<KeyValuePair<object, string>> theListaCampiAnagraficaContatto, // Elenco dei valori da ritornare per la query da eseguire
            out object theDefaultValue, // Elenco di default da usare se il campo è vuoto
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCampiAnagraficaContatto = new List<KeyValuePair<object, string>>();

                theListaCampiAnagraficaContatto.Add(new KeyValuePair<object, string>("AZNDNOME_DNM", "Denominazione dell'Azienda"));
                theListaCampiAnagraficaContatto.Add(new KeyValuePair<object, string>("CITTA1___CIT", "Città di Residenza del Contatto"));
                theListaCampiAnagraficaContatto.Add(new KeyValuePair<object, string>("PROV1____TXC", "Provincia di Residenza del Contatto"));
                theListaCampiAnagraficaContatto.Add(new KeyValuePair<object, string>("CAP1_____CAP", "CAP di Residenza del Contatto"));
                theListaCampiAnagraficaContatto.Add(new KeyValuePair<object, string>("NAZIONE1_NZE", "Nazione di Residenza del Contatto"));

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaCampiAnagraficaContatto = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Operator choices for CANA; each key must be one GetWhereCANA translates.
        /// </summary>
        public bool UIGetListaOperatori(  // Metodo di lettura degli operatori possibili per la query
            object theCustomData, // Dato di uso generico da utilizzare per qualsiasi scopo
            SortedList theParentKeys, // Elenco delle chiavi dei campi superiori collegati alla stessa chiave di inizio grid
            out List<KeyValuePair<object, string>> theListaOperatori, // Elenco dei valori da ritornare per la mappa da mostrare
            out object theDefaultValue, // Elenco di default da usare se il campo è vuoto
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaOperatori = new List<KeyValuePair<object, string>>();


                theListaOperatori.Add(new KeyValuePair<object, string>("UGUALE", "UGUALE A"));
                theListaOperatori.Add(new KeyValuePair<object, string>("DIVERSO", "DIVERSO DA"));
                theListaOperatori.Add(new KeyValuePair<object, string>("SIMILE", "SIMILE A"));

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaOperatori = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
