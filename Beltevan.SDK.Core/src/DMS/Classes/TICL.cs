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
    /// Link row stating that a document class is allowed under a heading.
    /// </summary>
    [TableBinding("SYS_DMS_TICL", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-TICL")]
    public class TICL : BoundEntity
    {
        [FieldBinding("IDTITOLO_UID", null, false, false, "Id Titolo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TITL))]
        [PartNumber("KN9376CD")]
        public string IDTITOLO_UID;

        [FieldBinding("IDCLDC___UID", null, false, true, "Id Classe Documentale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CLDC))]
        [PartNumber("LN0376CD")]
        public string IDCLDC_UID;

        #region FUNZIONI DI UI

        /// <summary>
        /// Lista delle classi documentali selezionabili per il titolo (DMS)
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaClassiDocumentali"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaClassiDocumentali(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaClassiDocumentali, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Unlike FACL, this list does not depend on the heading's own allowed classes. The
            // heading is read only to check that it exists, then all rows from LISTCLASSIDOCUMENTO
            // are offered.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaClassiDocumentali = new List<KeyValuePair<object, string>>();
                TITL thisTitolo = null;

                //prelevo il titolo (non possiamo arrivare qui senza titolo)
                if (IDTITOLO_UID != null)
                {
                    thisTitolo = new TITL();
                    thisTitolo.ID_RGD = IDTITOLO_UID;
                    if (!thisTitolo.Read(out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                }

                //se esiste il titolo leggo la query
                if (thisTitolo != null)
                {
                    //variabili
                    DataTable table = null;
                    if (!SqlServerDriver.ReadCustomTable(new LISTCLASSIDOCUMENTO(), out table, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //scorro le classi documentali
                    Boolean thisClasseFound = false;
                    foreach (DataRow theRow in table.Rows)
                    {
                        CLDC thisClasse = new CLDC();
                        thisClasse.LoadFromDataRow(theRow);

                        //aggiungo la classe alla lista
                        theListaClassiDocumentali.Add(new KeyValuePair<object, string>(thisClasse.ID_RGD, thisClasse.NOME_TXG));

                        //verifichiamo se la classe riscontrata è quella associata come valore attuale;
                        if (IDCLDC_UID != null && IDCLDC_UID.ToLower() == thisClasse.ID_RGD.ToLower())
                        {
                            thisClasseFound = true;
                        }
                    }


                    //se la classe associato  è lo stesso mostrato non lo aggiungiamo;
                    //la lista è relativa ALlE CLASSI PUBBLICATE, quelle con stato: PUBBLICATO
                    if (IDCLDC_UID != null && !thisClasseFound)
                    {
                        CLDC thisClasse = new CLDC();
                        thisClasse.ID_RGD = IDCLDC_UID;
                        if (!thisClasse.Read(out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }

                        theListaClassiDocumentali.Add(new KeyValuePair<object, string>(thisClasse.ID_RGD, thisClasse.NOME_TXG));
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
