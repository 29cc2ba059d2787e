/*
 * Maps rows of MDL_CMS_RCDD to a BoundEntity that ties a CDMS record to a RUOL role and a numeric
 * level, and builds two id/label lists. UIGetListaRuoli reads the CDMS parent, runs
 * LISTRUOLICONTENUTODINAMICODATI for its key and returns the roles as pairs, appending the stored
 * role if the query left it out. UIGetListaLivelli returns a fixed two-entry list. Both report
 * failure by returning false with an ErrorMessage instead of letting an exception escape.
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

    [TableBinding("MDL_CMS_RCDD", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-RCDD")]
    public class RCDD : BoundEntity
    {
        /// <summary>
        /// Key of the CDMS parent; when null, UIGetListaRuoli reads nothing and returns an empty
        /// list.
        /// </summary>
        [FieldBinding("IDCONDMS_UID", null, false, false, "Id Contenuto Documentale DMS")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("VN2366VD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.CDMS))]
        public string IDCONDMS_UID;

        /// <summary>
        /// Key of the current RUOL role, matched against the query rows without regard to case.
        /// </summary>
        [FieldBinding("IDRUOLO__UID", null, false, true, "Id Ruolo")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("VN3366VD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RUOL))]
        public string IDRUOLO_UID;

        /// <summary>
        /// Level held as Int64, which is why UIGetListaLivelli uses long keys.
        /// </summary>
        [FieldBinding("LIVELLO__ING", null, true, true, "Livello")]
        [FieldRuleNumeric("ING", 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("VN1366VD")]
        public Int64 LIVELLO_ING;

        #region COMMON



        /// <summary>
        /// On success theListaRuoli holds (ID_RGD, NOME_TXG) pairs in row order; on failure it is
        /// null. theDefaultValue is null on both paths.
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

                // With no parent key the method returns true with this empty list, and IDRUOLO_UID
                // is not appended even when it is set.
                theListaRuoli = new List<KeyValuePair<object, string>>();



                Beltevan.SDK.Core.Modules.CMS.Classes.CDMS _CDMS = null;



                if (this.IDCONDMS_UID != null)

                {

                    _CDMS = new Beltevan.SDK.Core.Modules.CMS.Classes.CDMS();

                    _CDMS.ID_RGD = IDCONDMS_UID;

                    // A failed read becomes an exception so that the single catch below builds the
                    // false result.
                    if (!_CDMS.Read(out theErrorMessage))

                        throw new ErrorMessageException(theErrorMessage);

                }



                if (_CDMS != null)

                {

                    DataTable l_Data = null;



                    // The query input is the parent's ID_RGD, and a driver failure is raised in
                    // the same way as a failed read.
                    if (!SqlServerDriver.ReadCustomTable(

                        new Beltevan.SDK.Core.Modules.CMS.Queries.LISTRUOLICONTENUTODINAMICODATI() { INPUT_ID_CONTENUTODINAMICO = { Value = (_CDMS.ID_RGD) } },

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

                        // Lowering both sides makes "ab" match a row id "AB", so no second entry
                        // is added for it.
                        if (IDRUOLO_UID != null && IDRUOLO_UID.ToLower() == l_Class.ID_RGD.ToLower()) l_SelectedItemFound = true;

                    }



                    // Example: rows A and B with IDRUOLO_UID C give A, B, then C read from its own
                    // record, so the current value stays selectable.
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

                // The list is set to null so callers never get a partly built result.
                theErrorMessage = new ErrorMessage(ex);

                theListaRuoli = null;

                theDefaultValue = null;



                return false;

            }

        }

        /// <summary>
        /// Returns keys 1L and 2L with their labels in that order.
        /// </summary>
        public bool UIGetListaLivelli(

            object theCustomData,

            SortedList theParentKeys,

            out List<KeyValuePair<object, string>> theListaLivelli,

            out object theDefaultValue,

            out ErrorMessage theErrorMessage)

        {

            try



            {

                theErrorMessage = null;

                theDefaultValue = null;

                theListaLivelli = new List<KeyValuePair<object, string>>();

                theListaLivelli.Add(new KeyValuePair<object, string>(1L, "Visualizza solo lista"));

                theListaLivelli.Add(new KeyValuePair<object, string>(2L, "Visualizza lista e apri scheda"));

                return true;

            }

            catch (Exception ex)

            {

                theErrorMessage = new ErrorMessage(ex);

                theListaLivelli = null;

                theDefaultValue = null;



                return false;

            }

        }

        #endregion
    }
}
