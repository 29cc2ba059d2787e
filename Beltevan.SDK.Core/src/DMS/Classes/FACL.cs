using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Modules.DMS.Queries;


namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// Link row stating that a document class is allowed in a folder.
    /// </summary>
    [TableBinding("SYS_DMS_FACL", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FACL")]
    public class FACL : BoundEntity
    {
        [FieldBinding("IDCLDC___UID", null, false, true, "Id Classe Documentale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CLDC))]
        [PartNumber("LN4376CD")]
        public string IDCLDC_UID;

        [FieldBinding("IDFASCIC_UID", null, false, false, "Id Fascicolo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FASC))]
        [PartNumber("LN3376CD")]
        public string IDFASCIC_UID;

        #region FUNZIONI DI UI

        /// <summary>
        /// Lista delle classi documentali selezionabili per il fascicolo (DMS)
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaClassiDocumentali"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaClassiDocumentali(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaClassiDocumentali, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // The list stays empty until a folder id is set.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaClassiDocumentali = new List<KeyValuePair<object, string>>();


                FASC thisFascicolo = null;

                //prelevo il fascicolo per ricavare anche le classi ammesse
                if (IDFASCIC_UID != null)
                {
                    thisFascicolo = new FASC();
                    thisFascicolo.ID_RGD = IDFASCIC_UID;
                    if (!thisFascicolo.Read(out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                }

                //se esiste il fascicolo leggo la query
                if (thisFascicolo != null)
                {
                    //variabili
                    List<CLDC> theClassiAmmesse = null;

                    //legge le classi ammesse nel fascicolo
                    if (!thisFascicolo.GetClassiDocumentaliAmmesse(null, out theClassiAmmesse, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //se la lista delle classi non contiene nessun elemento (cioè sul fascicolo non sono associate classi), allora le classi previste sono quella pubblicate di default
                    if(theClassiAmmesse.Count == 0)
                    {
                        //variabili
                        DataTable table = null;
                        if (!SqlServerDriver.ReadCustomTable(new LISTCLASSIDOCUMENTO(), out table, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        //scorro le classi pubblicate
                        foreach (DataRow theRow in table.Rows)
                        {
                            CLDC thisClasse = new CLDC();
                            thisClasse.LoadFromDataRow(theRow);
                            // Rows are appended to the list returned by
                            // GetClassiDocumentaliAmmesse, so that list must be a non-null mutable
                            // list even when it is empty.
                            theClassiAmmesse.Add(thisClasse);
                        }
                    }


                    //scorro le classi ammesse
                    Boolean thisClasseFound = false;
                    foreach (CLDC classe in theClassiAmmesse)
                    {
                        //aggiungo la classe alla lista
                        theListaClassiDocumentali.Add(new KeyValuePair<object, string>(classe.ID_RGD, classe.NOME_TXG));

                        //verifichiamo se la classe riscontrata è quella associata come valore attuale;
                        if (IDCLDC_UID != null && IDCLDC_UID.ToLower() == classe.ID_RGD.ToLower())
                        {
                            thisClasseFound = true;
                        }
                    }

                    //se la classe associata è tra quelle mostrate non la aggiungiamo;
                    if (IDCLDC_UID != null && !thisClasseFound)
                    {
                        CLDC classeAttivo = new CLDC();
                        classeAttivo.ID_RGD = IDCLDC_UID;
                        if (!classeAttivo.Read(out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }

                        theListaClassiDocumentali.Add(new KeyValuePair<object, string>(classeAttivo.ID_RGD, classeAttivo.NOME_TXG));
                    }


                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaClassiDocumentali = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }
}
