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
    /// <summary>
    /// Rule row matching a committee and, optionally, one of its functions.
    /// </summary>
    [TableBinding("MDL_EML_CORG")]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-CORG")]
    public class CORG : BoundEntity
    {
        [FieldBinding("OPERQRY__TXC", null, true, true, "Operatore per la Query")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("PN4366OD")]
        public string OPERQRY_TXC;

        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("PN5366OD")]
        public Nullable<DateTime> REGDATA_DTR;

        [FieldBinding("IDREGOLA_UID", null, false, false, "Id Regola")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RULE))]
        [PartNumber("PN6366OD")]
        public string IDREGOLA_UID;

        [FieldBinding("IDCOMMIS_UID", null, false, true, "Id Commissione")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("PN7366OD")]
        public string IDCOMMIS_UID;

        [FieldBinding("IDFUNZ___UID", null, true, true, "Id Funzione")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("PN8366OD")]
        public string IDFUNZ_UID;

        public void GetWhereCORG(out string theWhere, ref List<SqlParameter> theParameters)
        {
            theWhere = "";
            string _idSQL = this.ID_RGD.Replace("-", "");

            // Suffixes _1 and _2 give the committee and function distinct parameter names from the
            // same ID, e.g. ID "ab-12" yields @ab12_1 and @ab12_2.
            _idSQL += "_1";
            string _idSQLFunz = this.ID_RGD.Replace("-", "");
            _idSQLFunz += "_2";

            // The committee test is always equality, whatever OPERQRY_TXC holds.
            theWhere = "MDL_ORG_COMM" + "." + "ID_______RGD" + " = @" + _idSQL;
            // IDFUNZ_UID is optional; when null only the committee is matched.
            if (this.IDFUNZ_UID != null)
            {
                // The function clause is added only for UGUALE, yet its parameter is added
                // whenever a function is set.
                if (this.OPERQRY_TXC == "UGUALE")
                {
                    theWhere += " AND MDL_ORG_FUNZ.ID_______RGD = @" + _idSQLFunz;
                }
                theParameters.Add(new SqlParameter("@" + _idSQLFunz, this.IDFUNZ_UID));
            }

            theParameters.Add(new SqlParameter("@" + _idSQL, this.IDCOMMIS_UID));
        }

        /// <summary>
        /// Builds the committee choices for this rule; with no IDREGOLA_UID an empty list is
        /// returned as success.
        /// </summary>
        public bool UIGetListaOrgani(  // UI di lettura degli Organi
    object theCustomData, // Dato di uso generico da utilizzare per qualsiasi scopo
    SortedList theParentKeys, // Elenco delle chiavi dei campi superiori collegati alla stessa chiave di inizio grid
    out List<KeyValuePair<object, string>> theListaOrgani, // Elenco dei valori da ritornare per la UI da mostrare
    out object theDefaultValue, // Elenco di default da usare se il campo è vuoto
    out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzazione variabili
                theErrorMessage = null;
                theDefaultValue = null;
                theListaOrgani = new List<KeyValuePair<object, string>>();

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
                        new LISTCOMMISSIONIORGANI
                        {
                            INPUT_ID_REGOLA = { Value = _r.ID_RGD }
                        }
                        , out _dtRecords
                        , out theErrorMessage) == false
                        )
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Caricamento dei dati in variabile Dictionary
                    // Si controlla se all'interno c'è il valore attivo da IODDB-597
                    bool _bIncludeSelected = true;
                    string _selectedVal = this.IDCOMMIS_UID;
                    foreach (DataRow _rComm in _dtRecords.Rows)
                    {
                        COMM _sComm = new COMM();
                        _sComm.LoadFromDataRow(_rComm);

                        theListaOrgani.Add(new KeyValuePair<object, string>(_sComm.ID_RGD, _sComm.NOME_TXG));

                        // Si segnala che il valore selezionato è in lista
                        if (_selectedVal != null && (_selectedVal.ToLower() == _sComm.ID_RGD.ToLower()))
                        {
                            _bIncludeSelected = false;
                        }
                    }

                    // Si aggiunge il record selezionato anche se è non valido da IODDB-597
                    if (_selectedVal != null && _bIncludeSelected)
                    {
                        COMM _comm_selected = new COMM();
                        _comm_selected.ID_RGD = _selectedVal;
                        if (_comm_selected.Read(out theErrorMessage) == false)
                        {
                            theListaOrgani.Add(new KeyValuePair<object, string>(_selectedVal, _selectedVal));
                        }
                        else
                        {
                            theListaOrgani.Add(new KeyValuePair<object, string>(_comm_selected.ID_RGD, _comm_selected.NOME_TXG));
                        }
                    }
                }


                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaOrgani = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Functions depend on the committee chosen in the parent field, read from theParentKeys;
        /// with no committee an empty list is returned as success.
        /// </summary>
        public bool UIGetListaFunzioni(  // UI di lettura delle Funzioni collegate all'Organo
    object theCustomData, // Dato di uso generico da utilizzare per qualsiasi scopo
    SortedList theParentKeys, // Elenco delle chiavi dei campi superiori collegati alla stessa chiave di inizio grid
    out List<KeyValuePair<object, string>> theListaFunzioni, // Elenco dei valori da ritornare per la UI da mostrare
    out object theDefaultValue, // Elenco di default da usare se il campo è vuoto
    out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzazione variabili
                theErrorMessage = null;
                theDefaultValue = null;
                theListaFunzioni = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDCOMMIS_UID"] == null)
                {
                    return true;
                }

                COMM _commRead = new COMM();
                _commRead.ID_RGD = theParentKeys["IDCOMMIS_UID"].ToString();
                // If the committee cannot be read, the list stays empty and true is returned, with
                // theErrorMessage holding whatever Read set.
                if (_commRead.Read(out theErrorMessage) == true)
                {
                    DataTable _dtRecords = null;
                    if (SqlServerDriver.ReadCustomTable(
                        new LISTFUNZIONIORGANO
                        {
                            INPUT_ID_ORGANO = { Value = _commRead.IDORGANO_UID }
                        }
                        , out _dtRecords
                        , out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Caricamento dei dati in variabile Dictionary
                    // Si controlla se all'interno c'è il valore attivo da IODDB-597
                    bool _bIncludeSelected = true;
                    string _selectedVal = this.IDFUNZ_UID;
                    foreach (DataRow _rFunz in _dtRecords.Rows)
                    {
                        ORG.Classes.FUNZ _mFunz = new ORG.Classes.FUNZ();
                        _mFunz.LoadFromDataRow(_rFunz);

                        theListaFunzioni.Add(new KeyValuePair<object, string>(_mFunz.ID_RGD, _mFunz.NOME_TXG));

                        // Si segnala che il valore selezionato è in lista
                        if (_selectedVal != null && (_selectedVal.ToLower() == _mFunz.ID_RGD.ToLower()))
                        {
                            _bIncludeSelected = false;
                        }
                    }

                    // Si aggiunge il record selezionato anche se è non valido da IODDB-597
                    if (_selectedVal != null && _bIncludeSelected)
                    {
                        ORG.Classes.FUNZ _funz_selected = new ORG.Classes.FUNZ();
                        _funz_selected.ID_RGD = _selectedVal;
                        if (_funz_selected.Read(out theErrorMessage) == false)
                        {
                            theListaFunzioni.Add(new KeyValuePair<object, string>(_selectedVal, _selectedVal));
                        }
                        else
                        {
                            theListaFunzioni.Add(new KeyValuePair<object, string>(_funz_selected.ID_RGD, _funz_selected.NOME_TXG));
                        }
                    
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaFunzioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Only UGUALE is offered, the only operator GetWhereCORG turns into a clause.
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
