/*
 * Maps rows of MDL_CMS_RURI to a BoundEntity that links a RISR record to a RUOL role.
 * UIGetListaRuoli reads the RISR named by IDRISORS_UID, runs LISTRUOLIRISORSE with its key and
 * returns each row's role as an (ID_RGD, NOME_TXG) pair. The stored role is read and added when
 * the rows lack it. Failures return false with an ErrorMessage.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.CMS.Classes;
    using Beltevan.SDK.Core.Modules.CMS.Queries;

    [TableBinding("MDL_CMS_RURI", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-RURI")]
    public class RURI : BoundEntity
    {
     

        /// <summary>
        /// Parent RISR key; when null the method builds an empty list.
        /// </summary>
        [FieldBinding("IDRISORS_UID", null, false, false, "Id Risorsa")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("WN1366UD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RISR))]
        public string IDRISORS_UID;

        /// <summary>
        /// Stored role key that decides whether an extra pair is added.
        /// </summary>
        [FieldBinding("IDRUOLO__UID", null, false, true, "Id Ruolo")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("WN2366UD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RUOL))]
        public string IDRUOLO_UID;

        #region COMMON



        /// <summary>
        /// On success there is one pair per row, plus at most one more; theDefaultValue stays null.
        /// </summary>
        public bool UIGetListaRuoli(

            object theCustomData,

            SortedList theParentKeys,

            out List<KeyValuePair<object, string>> theListaRuoli,

            out object theDefaultValue,

            out ErrorMessage theErrorMessage)

        {

            try

            {

                theErrorMessage = null;

                theDefaultValue = null;

                // A null IDRISORS_UID ends the method with true and this empty list.
                theListaRuoli = new List<KeyValuePair<object, string>>();



                Beltevan.SDK.Core.Modules.CMS.Classes.RISR _RISR = null;



                if (this.IDRISORS_UID != null)

                {

                    _RISR = new Beltevan.SDK.Core.Modules.CMS.Classes.RISR();

                    _RISR.ID_RGD = IDRISORS_UID;

                    // A failed read is thrown so that the catch below returns false.
                    if (!_RISR.Read(out theErrorMessage))

                        throw new ErrorMessageException(theErrorMessage);

                }



                if (_RISR != null)

                {

                    DataTable l_Data = null;



                    // The RISR's ID_RGD becomes INPUT_ID_RISORSA; a driver failure is raised in
                    // the same way.
                    if (!SqlServerDriver.ReadCustomTable(

                        new Beltevan.SDK.Core.Modules.CMS.Queries.LISTRUOLIRISORSE() { INPUT_ID_RISORSA = { Value = (_RISR.ID_RGD) } },

                        out l_Data,

                        out theErrorMessage))

                    {

                        throw new ErrorMessageException(theErrorMessage);

                    }



                    Boolean l_SelectedItemFound = false;



                    foreach (DataRow l_Row in l_Data.Rows)

                    {

                        Beltevan.SDK.Core.Modules.CMS.Classes.RUOL l_Class = new Beltevan.SDK.Core.Modules.CMS.Classes.RUOL();

                        l_Class.LoadFromDataRow(l_Row);



                        theListaRuoli.Add(new KeyValuePair<object, string>(l_Class.ID_RGD, l_Class.NOME_TXG));

                        // Case is ignored because both ids are lowered before the comparison.
                        if (IDRUOLO_UID != null && IDRUOLO_UID.ToLower() == l_Class.ID_RGD.ToLower()) l_SelectedItemFound = true;

                    }



                    // Example: no rows and no stored role give an empty list; no rows with stored
                    // role Q give just Q, read from its record.
                    if (IDRUOLO_UID != null && !l_SelectedItemFound)

                    {

                        Beltevan.SDK.Core.Modules.CMS.Classes.RUOL _newRUOL = new Beltevan.SDK.Core.Modules.CMS.Classes.RUOL();

                        _newRUOL.ID_RGD = IDRUOLO_UID;



                        if (!_newRUOL.Read(out theErrorMessage))

                            throw new ErrorMessageException(theErrorMessage);



                        theListaRuoli.Add(new KeyValuePair<object, string>(_newRUOL.ID_RGD, _newRUOL.NOME_TXG));

                    }

                }



                return true;

            }

            catch (Exception ex)

            {

                // The list is set to null and the error message is built from the exception, so
                // callers see either a full list or none.
                theErrorMessage = new ErrorMessage(ex);

                theListaRuoli = null;

                theDefaultValue = null;



                return false;

            }

        }

        #endregion
    }
}
