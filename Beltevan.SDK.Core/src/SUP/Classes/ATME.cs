/*
 * Entity bound to table MDL_SUP_ATME that ties a MERC id (IDMERCAT_UID) to a parent ATTI id
 * (IDATTIV_UID) and carries the text fields TERMS_TXX, NOME_TXG, SINTESI_TXC and DESCRIZ_TXX. Its
 * UI helper lists the MERC records offered for IDMERCAT_UID. The helper reads the parent ATTI for
 * its ID_RGD and IDPIASUP_UID and passes both to the SUP_LISTMERCATIATTIVITAAGG custom query. Each
 * row is labelled as code plus name. If the query omits the stored IDMERCAT_UID, that record is
 * read and appended, so an existing selection still appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    #region ATME

    [TableBinding("MDL_SUP_ATME", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-ATME")]
    public class ATME : BoundEntity
    {

        #region MBD Properties

        /// <summary>
        /// Holds a MERC ID_RGD. The helper compares it case-insensitively with each returned row's
        /// id.
        /// </summary>
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.MERC))]
        [PartNumber("JN0366YD")]
        public string IDMERCAT_UID;

        [FieldBinding("IDATTIV__UID", null, false, false, "Id Attività")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SUP.Classes.ATTI))]
        [PartNumber("IN9366YD")]
        public string IDATTIV_UID;

        [FieldBinding("TERMS____TXX", null, true, true, "Termini")]
        [FieldRuleString("TXX")]
        [PartNumber("QN9366DD")]
        public string TERMS_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("QN6366DD")]
        public string NOME_TXG;

        /// <summary>
        /// Unlike the other text fields, this one is ruled by the numeric pair (0, 999) instead of
        /// a type code.
        /// </summary>
        [FieldBinding("SINTESI__TXC", null, true, true, "Sintesi")]
        [FieldRuleString(0, 999)]
        [PartNumber("QN8366DD")]
        public string SINTESI_TXC;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX")]
        [PartNumber("QN4366DD")]
        public string DESCRIZ_TXX;
        #endregion
        #region User Interface Methods

        /// <summary>
        /// On success, returns true with (ID_RGD, "CODICE_TXC - NOME_TXG") pairs, and the list is
        /// empty when IDATTIV_UID is null. Any exception, including those thrown after a failed
        /// Read, ends in the catch. The catch returns false, nulls the list and wraps the exception
        /// in a new ErrorMessage.
        /// </summary>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();
                ATTI aAttivita = null;

                if (this.IDATTIV_UID != null)
                {
                    aAttivita = new ATTI();
                    aAttivita.ID_RGD = this.IDATTIV_UID;

                    // A parent that can't be read fails the call, because both query parameters
                    // come from that record.
                    if (!aAttivita.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (aAttivita != null)
                {
                    DataTable aTab = new DataTable();
                    List<SqlParameter> aParameters = new List<SqlParameter>();

                    // IDPIASUP_UID is only available on the loaded ATTI, so the query depends on
                    // the read above succeeding.
                    aParameters.Add(new SqlParameter("@ID_ATTIVITA", aAttivita.ID_RGD));
                    aParameters.Add(new SqlParameter("@ID_PIANO_SUPPORTO", aAttivita.IDPIASUP_UID));

                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTMERCATIATTIVITAAGG", aParameters, out aTab, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool aIsAlreadyPresent = false;

                    foreach (DataRow aRow in aTab.Rows)
                    {
                        MERC aItem = new MERC();
                        aItem.LoadFromDataRow(aRow);

                        // Code and name are joined by " - ": code "M01" and name "North" give "M01
                        // - North". The appended record below uses the same format.
                        theListaMercati.Add(new KeyValuePair<object, string>(aItem.ID_RGD, aItem.CODICE_TXC + " - " + aItem.NOME_TXG));

                        if (this.IDMERCAT_UID != null && this.IDMERCAT_UID.ToLower() == aItem.ID_RGD.ToLower())
                        {
                            aIsAlreadyPresent = true;
                        }
                    }

                    // Appends the stored market last when no row matched it. With rows M1 and M2
                    // and a stored M3, the list ends with three entries. A failed read of M3 makes
                    // the whole call return false.
                    if (this.IDMERCAT_UID != null && !aIsAlreadyPresent)
                    {
                        MERC aMercatoRead = new MERC();
                        aMercatoRead.ID_RGD = this.IDMERCAT_UID;

                        if (!aMercatoRead.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        theListaMercati.Add(new KeyValuePair<object, string>(aMercatoRead.ID_RGD, aMercatoRead.CODICE_TXC + " - " + aMercatoRead.NOME_TXG));
                    }
                }

                // Also reached when IDATTIV_UID is null, so true with an empty list means there
                // was no parent, not an error.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaMercati = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }

    #endregion
}
