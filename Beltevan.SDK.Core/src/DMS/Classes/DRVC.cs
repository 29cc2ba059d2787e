/*
 * Binds SYS_DMS_DRVC rows, each tying a DRVR driver to a CMPO field of a document class along with
 * that field's code, and builds the UI choice list for the field. UIGetListaCampiClasse reads the
 * parent driver and asks the LISTCAMPICLASSEDMS query for the fields of the driver's class. If the
 * query did not return the currently stored field, that field is read and appended, so the present
 * value can still be shown.
 */
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_DRVC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-DRVC")]
    public class DRVC : BoundEntity
    {
        [FieldBinding("IDDRIVER_UID", null, false, false, "Id Driver DMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DRVR))]
        [PartNumber("XN4366VD")]
        public string IDDRIVER_UID;

        /// <summary>
        /// Compared with CMPO ids ignoring case when UIGetListaCampiClasse decides whether the
        /// stored field is already listed.
        /// </summary>
        [FieldBinding("IDCMPO___UID", null, true, true, "Id del Campo della Classe Documentale DMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CMPO))]
        [PartNumber("XN3366VD")]
        public string IDCMPO_UID;

        [FieldBinding("CODCAMPO_TXG", null, true, true, "Codice del Campo della Classe Documentale DMS")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN1366VD")]
        public string CODCAMPO_TXG;

         #region FUNZIONI DI UI

        /// <summary>
        /// Lista dei campi della classe documentale
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaCampiClasse"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaCampiClasse(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCampiClasse, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaCampiClasse = new List<KeyValuePair<object, string>>();


                // Without IDDRIVER_UID the driver stays null, and the query is skipped. The method
                // then returns true with an empty list.
                DRVR thisDriver = null;

                //prelevo il driver per ricavare anche la classe documentale
                if(IDDRIVER_UID != null)
                {
                    thisDriver = new DRVR();
                    thisDriver.ID_RGD = IDDRIVER_UID;
                    if(!thisDriver.Read(out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                }

                //se esiste il driver leggo la query
                if (thisDriver != null)
                {
                    //variabili
                    DataTable table = null;
                    // The driver's IDCLDC_UID selects the class whose fields are listed. An
                    // unsaved row has no ID_RGD, so a freshly generated GUID is passed in its
                    // place instead of null.
                    if (!SqlServerDriver.ReadCustomTable(new LISTCAMPICLASSEDMS 
                        { 
                            INPUT_ID_DRIVER = { Value = thisDriver.ID_RGD },
                            INPUT_ID_CLASSEDMS = { Value = thisDriver.IDCLDC_UID },
                            INPUT_ID_CAMPODRIVER = { Value = (ID_RGD != null ? ID_RGD : Guid.NewGuid().ToString()) }
                        }, out table, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //scorro i campi della classe documentale
                    Boolean thisCampoFound = false;
                    // Each row is loaded into a CMPO, whose ID_RGD becomes the key and whose
                    // NOME_TXG becomes the label.
                    foreach (DataRow theRow in table.Rows)
                    {
                         CMPO thisCampo = new CMPO();
                        thisCampo.LoadFromDataRow(theRow);

                        //aggiungo il campo alla lista
                        theListaCampiClasse.Add(new KeyValuePair<object, string>(thisCampo.ID_RGD, thisCampo.NOME_TXG));

                        //verifichiamo se il campo riscontrato è quello  associato come valore attuale;
                        if (IDCMPO_UID != null && IDCMPO_UID.ToLower() == thisCampo.ID_RGD.ToLower())
                        {
                            // Reached when the stored id matches a listed field ignoring case, as
                            // 'AB12' does 'ab12'; in that case nothing is appended after the loop.
                            thisCampoFound = true;
                        }
                    }

                    //se il campo associato  è lo stesso mostrato non lo aggiungiamo;
                    //la lista è relativa ALLA CLASSE, non POTREBBE ESSERE ALRIMENTI
                    if (IDCMPO_UID != null && !thisCampoFound)
                    {
                        // The stored field was not among the query results, so it is read by id
                        // and appended last to keep the current value selectable. A failed read
                        // fails the whole list.
                        CMPO campoAttivo = new CMPO();
                        campoAttivo.ID_RGD = IDCMPO_UID;
                        if (!campoAttivo.Read(out theErrorMessage)) 
                            { throw new ErrorMessageException(theErrorMessage); }

                        theListaCampiClasse.Add(new KeyValuePair<object, string>(campoAttivo.ID_RGD, campoAttivo.NOME_TXG));                        
                    }


                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including the thrown read errors, returns false with a null list
                // and a null default.
                theErrorMessage = new ErrorMessage(ex);
                theListaCampiClasse = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion
    }
}
