/*
 * Entity bound to table MDL_SUP_ATAT that pairs a parent ATTI id (IDATTIV_UID) with a second ATTI
 * id (IDATTDIP_UID). Its UI helper builds the choice list for that second id. The helper first
 * reads the parent ATTI to get its IDPIASUP_UID. It passes that value and the parent's ID_RGD to
 * the SUP_LISTATTIVITADIP custom query. Each returned row becomes an (ID_RGD, NOME_TXG) pair.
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
    #region ATAT

    [TableBinding("MDL_SUP_ATAT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-ATAT")]
    public class ATAT : BoundEntity
    {

        #region MBD Properties

        [FieldBinding("IDATTIV__UID", null, false, false, "Id Attività")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SUP.Classes.ATTI))]
        [PartNumber("JN2366YD")]
        public string IDATTIV_UID;

        /// <summary>
        /// Holds an ATTI ID_RGD, since the helper compares it with ATTI rows and reads it as an
        /// ATTI. Unlike IDATTIV_UID it has no ParentBinding, and its value may be absent from the
        /// query result.
        /// </summary>
        [FieldBinding("IDATTDIP_UID", null, false, true, "Id Attività da cui dipende")]
        [FieldRuleString("UID", true)]
        [PartNumber("JN3366YD")]
        public string IDATTDIP_UID;
        #endregion
        #region User Interface Methods

        /// <summary>
        /// Returns true with the filled list, or false when any exception reaches the catch. On
        /// false the list is null and theErrorMessage wraps the exception. theDefaultValue is null
        /// on both paths.
        /// </summary>
        public bool UIGetListaAttivitaDipendenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaAttivita, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaAttivita = new List<KeyValuePair<object, string>>();
                ATTI aAttivita = null;

                // With no IDATTIV_UID the query is skipped, and the method returns true with an
                // empty list.
                if (this.IDATTIV_UID != null)
                {
                    aAttivita = new ATTI();
                    aAttivita.ID_RGD = this.IDATTIV_UID;

                    if (!aAttivita.Read(out theErrorMessage))
                    {
                        // Lands in this method's own catch, which replaces the Read message with a
                        // new ErrorMessage built from the exception.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (aAttivita != null)
                {
                    DataTable aTab = new DataTable();
                    List<SqlParameter> aParameters = new List<SqlParameter>();

                    // The plan parameter comes from the loaded ATTI rather than from this entity,
                    // so the parent read must succeed first.
                    aParameters.Add(new SqlParameter("@ID_PIANO_SUPPORTO", aAttivita.IDPIASUP_UID));
                    aParameters.Add(new SqlParameter("@ID_ATTIVITA", aAttivita.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTATTIVITADIP", aParameters, out aTab, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool aIsAlreadyPresent = false;

                    foreach (DataRow aRow in aTab.Rows)
                    {
                        ATTI aItem = new ATTI();
                        aItem.LoadFromDataRow(aRow);

                        theListaAttivita.Add(new KeyValuePair<object, string>(aItem.ID_RGD, aItem.NOME_TXG));

                        // ToLower on both sides makes the match case-insensitive: a stored "ab12"
                        // matches a row id "AB12". Every row is added either way, and the flag
                        // only records the hit.
                        if (this.IDATTDIP_UID != null && this.IDATTDIP_UID.ToLower() == aItem.ID_RGD.ToLower())
                        {
                            aIsAlreadyPresent = true;
                        }
                    }

                    // Keeps the current value selectable. With rows A and B and IDATTDIP_UID set
                    // to C, C is read and appended, giving three entries. If C can't be read, the
                    // whole call returns false.
                    if (this.IDATTDIP_UID != null && !aIsAlreadyPresent)
                    {
                        ATTI aAttivitaRead = new ATTI();
                        aAttivitaRead.ID_RGD = this.IDATTDIP_UID;

                        if (!aAttivitaRead.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        theListaAttivita.Add(new KeyValuePair<object, string>(aAttivitaRead.ID_RGD, aAttivitaRead.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaAttivita = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }

    #endregion
}
