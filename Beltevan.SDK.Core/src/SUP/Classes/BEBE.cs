/*
 * Entity bound to table MDL_SUP_BEBE that pairs a parent BENE id (IDBENEF_UID) with a second BENE
 * id (IDBENDIP_UID). Its UI helper lists the BENE records that the second field may take. The
 * helper reads the parent BENE and feeds its IDPIASUP_UID and ID_RGD to the SUP_LISTBENEFITDIP
 * custom query. Each row maps to an (ID_RGD, NOME_TXG) pair. A stored IDBENDIP_UID that the query
 * omits is appended; a failed read of the parent fails the call, but a failed read of that stored
 * id does not.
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
    #region BEBE

    [TableBinding("MDL_SUP_BEBE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-BEBE")]
    public class BEBE : BoundEntity
    {

        #region MBD Properties

        [FieldBinding("IDBENEF__UID", null, false, false, "Id Benefit")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SUP.Classes.BENE))]
        [PartNumber("AN0366FD")]
        public string IDBENEF_UID;

        /// <summary>
        /// Holds a BENE ID_RGD, since the helper reads it as a BENE. It has no ParentBinding.
        /// </summary>
        [FieldBinding("IDBENDIP_UID", null, false, true, "Id Benefit da cui dipende")]
        [FieldRuleString("UID", true)]
        [PartNumber("KN0366YD")]
        public string IDBENDIP_UID;
        #endregion
        #region User Interface Methods

        /// <summary>
        /// Returns false only when an exception reaches the catch, which nulls the list and wraps
        /// the exception in theErrorMessage. A null IDBENEF_UID yields true and an empty list.
        /// theDefaultValue is always null.
        /// </summary>
        public bool UIGetListaBenefitDipendenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaBenefitDipendenti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaBenefitDipendenti = new List<KeyValuePair<object, string>>();
                BENE aBenefit = null;

                if (this.IDBENEF_UID != null)
                {
                    aBenefit = new BENE();
                    aBenefit.ID_RGD = this.IDBENEF_UID;

                    if (!aBenefit.Read(out theErrorMessage))
                    {
                        // A parent that can't be read fails the whole call, because the query
                        // needs that record's IDPIASUP_UID.
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (aBenefit != null)
                {
                    DataTable aTab = new DataTable();
                    List<SqlParameter> aParameters = new List<SqlParameter>();

                    aParameters.Add(new SqlParameter("@ID_PIANO_SUPPORTO", aBenefit.IDPIASUP_UID));
                    aParameters.Add(new SqlParameter("@ID_BENEFIT", aBenefit.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("SUP_LISTBENEFITDIP", aParameters, out aTab, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    bool aIsAlreadyPresent = false;

                    foreach (DataRow aRow in aTab.Rows)
                    {
                        BENE aItem = new BENE();
                        aItem.LoadFromDataRow(aRow);

                        theListaBenefitDipendenti.Add(new KeyValuePair<object, string>(aItem.ID_RGD, aItem.NOME_TXG));

                        // ToLower on both sides makes the match case-insensitive, so an id stored
                        // in different case isn't appended a second time.
                        if (this.IDBENDIP_UID != null && this.IDBENDIP_UID.ToLower() == aItem.ID_RGD.ToLower())
                        {
                            aIsAlreadyPresent = true;
                        }
                    }

                    // Runs only when a stored id matched no row. Rows B1 and B2 with a stored B3
                    // lead to reading B3.
                    if (this.IDBENDIP_UID != null && !aIsAlreadyPresent)
                    {
                        BENE aBenefitRead = new BENE();
                        aBenefitRead.ID_RGD = this.IDBENDIP_UID;

                        // If the stored id can't be read, the raw id becomes both key and label,
                        // e.g. ("x1", "x1"). The method still returns true, and theErrorMessage
                        // keeps whatever this Read set.
                        if (!aBenefitRead.Read(out theErrorMessage))
                        {
                            theListaBenefitDipendenti.Add(new KeyValuePair<object, string>(this.IDBENDIP_UID, this.IDBENDIP_UID));
                        }
						else
						{
                            theListaBenefitDipendenti.Add(new KeyValuePair<object, string>(aBenefitRead.ID_RGD, aBenefitRead.NOME_TXG));
                        }
                    }
                }

                // Reached after a failed dependency read as well, so a true result does not
                // guarantee that theErrorMessage is null.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaBenefitDipendenti = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
    }

    #endregion
}
