/*
 * Maps a market-to-licence-plan link (table MDL_LIC_PLME) holding a market id, a plan id, a name
 * and terms text. Before a link is deleted, it reads the market and refuses the delete when any
 * SUIT or MOME row references that market through IDMERCAT_UID, returning an explanatory message
 * rather than throwing. UIGetListaMercati builds the market dropdown for the link's plan from the
 * custom query LIC_LISTMERCATIPIANOLICENZAAGG and appends the link's current market when the query
 * did not return it, so an existing value stays selectable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.LIC.Classes
{
    [TableBinding("MDL_LIC_PLME", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-LIC-PLME")]
    public class PLME : BoundEntity
    {
        #region === Field Bindings ===
        //IDMERCAT_UID
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato"), FieldRuleString("UID", true), ParentBinding(typeof(MERC)), PartNumber("LN5366CD")]
        public string IDMERCAT_UID;
        //IDPIALIC_UID
        [FieldBinding("IDPIALIC_UID", null, false, false, "Id Piano di Licenza"), FieldRuleString("UID", true), ParentBinding(typeof(PLAN)), PartNumber("LN6366CD")]
        public string IDPIALIC_UID;
        //TERMINI__TXX
        [FieldBinding("TERMINI__TXX", null, true, true, "Termini"), FieldRuleString("TXX", false), PartNumber("LN4366CD")]
        public string TERMINI_TXX;
        //NOME_TXG
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG"), PartNumber("LN3366CD")]
        public string NOME_TXG;
        #endregion

        #region === Business Event Binding ===
        /// <summary>
        /// All reads use theSqlTransaction, so the checks see rows written earlier in the same
        /// transaction.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupero il Mercato
                MERC theMERC = new MERC();
                theMERC.ID_RGD = this.IDMERCAT_UID;
                // A market that cannot be read aborts the delete through the catch below.
                if (!theMERC.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Verifico che il Mercato non sia utilizzato su una Suite
                DataTable theDataTable = new DataTable();
                SUIT theSUIT = new SUIT();
                // The only filter passed is the market reference, so SUIT rows are matched on
                // IDMERCAT_UID alone.
                if (!theSUIT.Read(new BoundEntity.ParentReference(theMERC, "IDMERCAT_UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theDataTable.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Il Mercato selezionato non può essere cancellato perché è utilizzato da una o più Suite del Piano di Licenza");
                    // Returns false directly with this message instead of throwing, so the caller
                    // gets the specific text and not a wrapped exception.
                    return false;
                }

                //Verifico che il Mercato non sia utilizzato su un Modulo
                theDataTable = new DataTable();
                MOME theMOME = new MOME();
                // Same check for MOME rows; it runs only when no SUIT row was found.
                if (!theMOME.Read(new BoundEntity.ParentReference(theMERC, "IDMERCAT_UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theDataTable.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Il Mercato selezionato non può essere cancellato perché è utilizzato da uno o più Moduli del Piano di Licenza");
                    return false;
                }

                // Only reached when neither check found a referencing row; the base hook then
                // decides the final result.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Trova la lista dei mercati relazionati ad un piano di licenza e a tutti i suoi repository senza ripetizioni
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaMercati"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();

                PLAN thePlanLicence = null;
                // Without a plan id the plan stays null and the method returns an empty list as
                // success.
                if (this.IDPIALIC_UID != null)
                {
                    //Trovo il piano di licenza
                    thePlanLicence = new PLAN();
                    thePlanLicence.ID_RGD = this.IDPIALIC_UID;
                    if (!thePlanLicence.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (thePlanLicence != null)
                {
                    DataTable theDataTable = new DataTable();

                    List<SqlParameter> theParams = new List<SqlParameter>();
                    // The query is keyed by the plan id that was just read, so a plan that does
                    // not exist fails earlier at Read.
                    theParams.Add(new SqlParameter("@ID_PIANO_LICENZA", thePlanLicence.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("LIC_LISTMERCATIPIANOLICENZAAGG", theParams, out theDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Records whether the link's current market appeared among the query rows.
                    bool bInTheList = false;

                    foreach (DataRow theDataRow in theDataTable.Rows)
                    {
                        MERC theMERC = new MERC();
                        theMERC.LoadFromDataRow(theDataRow);
                        theListaMercati.Add(new KeyValuePair<object, string>(theMERC.ID_RGD, theMERC.CODICE_TXC + " - " + theMERC.NOME_TXG));
                        // Case-insensitive match, e.g. "ab12" and "AB12" are treated as the same
                        // id.
                        if (this.IDMERCAT_UID != null && this.IDMERCAT_UID.ToLower() == theMERC.ID_RGD.ToLower())
                        {
                            bInTheList = true;
                        }
                    }

                    // If the current market was not returned, it is read and appended at the end
                    // of the list, after the query rows.
                    if (this.IDMERCAT_UID != null && !bInTheList)
                    {
                        //E' necessario caricare comunque valore attuale del mercato
                        MERC theMERC = new MERC();
                        theMERC.ID_RGD = this.IDMERCAT_UID;
                        if (!theMERC.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        theListaMercati.Add(new KeyValuePair<object, string>(theMERC.ID_RGD, theMERC.CODICE_TXC + " - " + theMERC.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // On failure both outputs are nulled, so no partial list reaches the UI.
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }



    }
}
