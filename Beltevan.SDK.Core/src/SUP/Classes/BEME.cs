/*
 * Entity bound to table MDL_SUP_BEME that ties a MERC id (IDMERCAT_UID) to a parent BENE id
 * (IDBENEF_UID) and carries the text fields DESCRIZ_TXX, NOME_TXG, TERMS_TXX and SINTESI_TXC. Its
 * UI helper lists the MERC records offered for IDMERCAT_UID. The helper reads the parent BENE for
 * its ID_RGD and IDPIASUP_UID and runs the SUP_LISTMERCATIBENEFITAGG custom query with them. It
 * builds "code - name" labels and appends the stored market if the query left it out. It follows
 * the same steps as ATME's helper, but its parent is a BENE and it passes @ID_BENEFIT.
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
    #region BEME

    [TableBinding("MDL_SUP_BEME", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-BEME")]
    public class BEME : BoundEntity
    {

        #region MBD Properties

        [FieldBinding("IDBENEF__UID", null, false, false, "Id Benefit")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SUP.Classes.BENE))]
        [PartNumber("ZN4366ED")]
        public string IDBENEF_UID;

        /// <summary>
        /// Holds a MERC ID_RGD. The helper compares it case-insensitively with each returned row's
        /// id.
        /// </summary>
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.MERC))]
        [PartNumber("ZN3366ED")]
        public string IDMERCAT_UID;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX")]
        [PartNumber("YN7366ED")]
        public string DESCRIZ_TXX;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("YN9366ED")]
        public string NOME_TXG;

        [FieldBinding("TERMS____TXX", null, true, true, "Termini")]
        [FieldRuleString("TXX")]
        [PartNumber("ZN2366ED")]
        public string TERMS_TXX;

        /// <summary>
        /// Ruled by the numeric pair (0, 999) rather than a type code like the other text fields.
        /// </summary>
        [FieldBinding("SINTESI__TXC", null, true, true, "Sintesi")]
        [FieldRuleString(0, 999)]
        [PartNumber("ZN1366ED")]
        public string SINTESI_TXC;
        #endregion
        #region User Interface Methods

        /// <summary>
        /// On success, returns true with (ID_RGD, "CODICE_TXC - NOME_TXG") pairs, and the list is
        /// empty when IDBENEF_UID is null. Every failure passes through the catch, which returns
        /// false, nulls the list and builds theErrorMessage from the exception.
        /// </summary>
        public bool UIGetListaMercati(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMercati, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMercati = new List<KeyValuePair<object, string>>();
                BENE aBenefit = null;

                if (this.IDBENEF_UID != null)
                {
                    aBenefit = new BENE();
                    aBenefit.ID_RGD = this.IDBENEF_UID;

                    // A parent that can't be read ends the call with false, since both query
                    // parameters come from it.
                    if (!aBenefit.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (aBenefit != null)
                {
                    DataTable aTab = new DataTable();
                    List<SqlParameter> aParameters = new List<SqlParameter>();

                    // Both values come from the loaded BENE rather than from this entity. For
                    // example, rows M1 and M2 in the result give two entries before any append.
                    aParameters.Add(new SqlParameter("@ID_BENEFIT", aBenefit.ID_RGD));
                    aParameters.Add(new SqlParameter("@ID_PIANO_SUPPORTO", aBenefit.IDPIASUP_UID));

                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTMERCATIBENEFITAGG", aParameters, out aTab, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool aIsAlreadyPresent = false;

                    foreach (DataRow aRow in aTab.Rows)
                    {
                        MERC aItem = new MERC();
                        aItem.LoadFromDataRow(aRow);

                        // Code and name are joined by " - ": code "M01" and name "North" give "M01
                        // - North".
                        theListaMercati.Add(new KeyValuePair<object, string>(aItem.ID_RGD, aItem.CODICE_TXC + " - " + aItem.NOME_TXG));

                        // ToLower on both sides lets a stored "m01" match a row id "M01", which
                        // prevents a duplicate append.
                        if (this.IDMERCAT_UID != null && this.IDMERCAT_UID.ToLower() == aItem.ID_RGD.ToLower())
                        {
                            aIsAlreadyPresent = true;
                        }
                    }

                    // Appends the stored market last when no row matched it. A stored M3 with rows
                    // M1 and M2 gives three entries. A failed read of M3 makes the call return
                    // false.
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

                // Also reached when IDBENEF_UID is null, so true with an empty list means there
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
