/*
 * Maps rows of MDL_CMS_RUPA to a BoundEntity that links a PAGN record to a RUOL role.
 * UIGetListaRuoli reads the PAGN named by IDPAGINA_UID, runs LISTRUOLIPAGINA with its key and
 * returns the roles as (ID_RGD, NOME_TXG) pairs. The stored IDRUOLO_UID is appended if no row
 * matched it. Errors are reported as false with an ErrorMessage.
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

    [TableBinding("MDL_CMS_RUPA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-RUPA")]
    public class RUPA : BoundEntity
    {
      

        /// <summary>
        /// Stored role key, checked against the query rows without regard to case.
        /// </summary>
        [FieldBinding("IDRUOLO__UID", null, false, true, "Id Ruolo")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("UN6366UD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RUOL))]
        public string IDRUOLO_UID;

        /// <summary>
        /// Parent PAGN key; a null value means no read, no query and an empty list.
        /// </summary>
        [FieldBinding("IDPAGINA_UID", null, false, false, "Id Pagina")]
        [FieldRuleString("UID", true)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("UN5366UD")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.PAGN))]
        public string IDPAGINA_UID;

        #region COMMON



        /// <summary>
        /// The list follows the query's row order, with the stored role last if it had to be added;
        /// theDefaultValue is null on all paths.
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

                // If IDPAGINA_UID is null the method returns true with this empty list.
                theListaRuoli = new List<KeyValuePair<object, string>>();



                Beltevan.SDK.Core.Modules.CMS.Classes.PAGN _PAGN = null;



                if (this.IDPAGINA_UID != null)

                {

                    _PAGN = new Beltevan.SDK.Core.Modules.CMS.Classes.PAGN();

                    _PAGN.ID_RGD = IDPAGINA_UID;

                    // A failed read is raised so that the common catch handles it.
                    if (!_PAGN.Read(out theErrorMessage))

                        throw new ErrorMessageException(theErrorMessage);

                }



                if (_PAGN != null)

                {

                    DataTable l_Data = null;



                    // INPUT_ID_PAGINA is filled from the PAGN's ID_RGD; a false driver return is
                    // raised like a failed read.
                    if (!SqlServerDriver.ReadCustomTable(

                        new Beltevan.SDK.Core.Modules.CMS.Queries.LISTRUOLIPAGINA() { INPUT_ID_PAGINA = { Value = (_PAGN.ID_RGD) } },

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

                        // The comparison lowers both strings, so a case difference alone does not
                        // count as a mismatch.
                        if (IDRUOLO_UID != null && IDRUOLO_UID.ToLower() == l_Class.ID_RGD.ToLower()) l_SelectedItemFound = true;

                    }



                    // Example: rows P1 and P2 with a stored P1 add nothing; with a stored P3 the
                    // list ends P1, P2, P3.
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

                // On any exception the list becomes null and the error message is rebuilt from it.
                theErrorMessage = new ErrorMessage(ex);

                theListaRuoli = null;

                theDefaultValue = null;



                return false;

            }

        }

        #endregion


    }
}
