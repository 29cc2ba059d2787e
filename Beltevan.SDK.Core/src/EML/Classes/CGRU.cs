using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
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
    [TableBinding("MDL_EML_CGRU")]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-CGRU")]
    public class CGRU : BoundEntity
    {
        [FieldBinding("IDREGOLA_UID", null, false, false, "Id Regola")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RULE))]
        [PartNumber("EN9366MD")]
        public string IDREGOLA_UID;

        [FieldBinding("OPERQRY__TXC", null, true, true, "Operatore per la Query")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("FN5366MD")]
        public string OPERQRY_TXC;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("YN3366LD")]
        public Nullable<DateTime> REGDATA_DTR;

        [FieldBinding("IDGRUPPO_UID", null, false, true, "Id Gruppo")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("YN5366LD")]
        public string IDGRUPPO_UID;

        public void GetWhereCGRU(out string theWhere, ref List<SqlParameter> theParameters)
        {
            theWhere = "";
            // Hyphens are removed so the record's own ID can serve as a unique SQL parameter name.
            string _idSQL = this.ID_RGD.Replace("-", "");

            // Only UGUALE and DIVERSO produce a clause; any other value leaves theWhere empty
            // while the parameter below is still added.
            if (this.OPERQRY_TXC == "UGUALE")
            {
                theWhere = "MDL_SEG_GRUP" + "." + "ID_______RGD" + " = @" + _idSQL;
            }
            if (this.OPERQRY_TXC == "DIVERSO")
            {
                theWhere = "MDL_SEG_GRUP" + "." + "ID_______RGD" + " <> @" + _idSQL;
            }

            // Added regardless of the operator, so the parameter list may hold a parameter no
            // clause refers to.
            theParameters.Add(new SqlParameter("@" + _idSQL, this.IDGRUPPO_UID));
        }

        /// <summary>
        /// Builds the secretariat group choices for this rule; with no IDREGOLA_UID an empty list
        /// is returned as success.
        /// </summary>
        public bool UIGetListaGruppiSegreteria(  // UI di lettura dei Gruppi
            object theCustomData, // Dato di uso generico da utilizzare per qualsiasi scopo
            SortedList theParentKeys, // Elenco delle chiavi dei campi superiori collegati alla stessa chiave di inizio grid
            out List<KeyValuePair<object, string>> theListaGruppiSegreteria, // Elenco dei valori da ritornare per la UI da mostrare
            out object theDefaultValue, // Elenco di default da usare se il campo è vuoto
            out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzazione variabili
                theErrorMessage = null;
                theDefaultValue = null;
                theListaGruppiSegreteria = new List<KeyValuePair<object, string>>();

                // A rule read failure is turned into an exception and reported through the catch
                // as false with a null list.
                RULE _r = null;
                if (this.IDREGOLA_UID != null)
                {
                    _r = new RULE();
                    _r.ID_RGD = this.IDREGOLA_UID;
                    if (_r.Read(out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                if (_r != null)
                {
                    DataTable _dtRecords = new DataTable();
                    if (SqlServerDriver.ReadCustomTable(
                        new LISTGRUPPISEGRETERIA
                        {
                            INPUT_ID_REGOLA = { Value = _r.ID_RGD }
                        }
                        , out _dtRecords
                        , out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Caricamento dei dati in variabile Dictionary
                    // Si controlla se all'interno c'è il valore attivo da IODDB-597
                    bool _bIncludeSelected = true;
                    string _selectedVal = this.IDGRUPPO_UID;
                    foreach (DataRow _rGRU in _dtRecords.Rows)
                    {
                        GRUP _sGRU = new GRUP();
                        _sGRU.LoadFromDataRow(_rGRU);

                        theListaGruppiSegreteria.Add(new KeyValuePair<object, string>(_sGRU.ID_RGD, _sGRU.NOME_TXG));

                        // Si segnala che il valore selezionato è in lista
                        if (_selectedVal != null && (_selectedVal.ToLower() == _sGRU.ID_RGD.ToLower()))
                        {
                            _bIncludeSelected = false;
                        }
                    }

                    // Si aggiunge il record selezionato anche se è non valido da IODDB-597
                    if (_selectedVal != null && _bIncludeSelected)
                    {
                        GRUP _gr_selected = new GRUP();
                        _gr_selected.ID_RGD = _selectedVal;
                        if (_gr_selected.Read(out theErrorMessage) == false)
                        {
                            theListaGruppiSegreteria.Add(new KeyValuePair<object, string>(_selectedVal, _selectedVal));
                        }
                        else
                        {
                            theListaGruppiSegreteria.Add(new KeyValuePair<object, string>(_gr_selected.ID_RGD, _gr_selected.NOME_TXG));
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaGruppiSegreteria = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Only UGUALE and DIVERSO are offered, matching the two cases GetWhereCGRU handles.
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
