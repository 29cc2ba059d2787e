/*
 * Bound entity for rows of MDL_GES_ARUF, each tying a UFFC parent and an AREA parent to a start
 * and end date, whose lifecycle hooks keep the linked BUAR budgets current. Before create and
 * update the date columns go to CheckOverlapping with IDUFFC___UID as a further matching column.
 * After create, update and delete, every BUAR row listed by GETBUDGETAREADIRETTOBYARUF for this
 * row's ID_RGD is read and has AggiornaImportoOneriCentriDiCostoArea run on it. Delete depends on
 * call order: OnBeforeDelete caches that list in ourDataTable_BUAR, and OnAfterDelete consumes and
 * clears it. Each hook turns failures into an ErrorMessage and a false return.
 */
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
    [TableBinding("MDL_GES_ARUF")]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-ARUF")]
    public class ARUF : BoundEntity
    {
        /// <summary>
        /// The column name IDUFFC___UID is also passed as a string to CheckOverlapping in
        /// OnBeforeCreate and OnBeforeUpdate, so a rename here must be carried into both.
        /// </summary>
        [FieldBinding("IDUFFC___UID", "Id Ufficio Security")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Modules.SEC.Classes.UFFC))]
        [PartNumber("YN9376KD")]
        public string IDUFFC_UID;

        [FieldBinding("IDAREA___UID", "Id Area")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("ZN0376KD")]
        public string IDAREA_UID;

        /// <summary>
        /// DATAINIZ_DTC and DATAFINE_DTC are handed to CheckOverlapping by column name; both are
        /// nullable.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", "Data di Fine")]
        [FieldRuleDate()]
        [PartNumber("YN7376KD")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("DATAINIZ_DTC", "Data di Inizio")]
        [FieldRuleDate()]
        [PartNumber("YN8376KD")]
        public DateTime? DATAINIZ_DTC;





        #region Eventi

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // CheckOverlapping receives IDUFFC___UID in addition to the two date columns;
                // OnBeforeUpdate builds the same list, so a change here belongs in both places.
                List<string> myOtherMatchingConditions = new List<string>();
                myOtherMatchingConditions.Add("IDUFFC___UID");


                if (CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", myOtherMatchingConditions, out theErrorMessage) == false)
                {
                    // Throwing routes the failure into the catch below, which rebuilds
                    // theErrorMessage from the exception and returns false, so base.OnBeforeCreate
                    // is never reached.
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Runs after the insert inside the caller's transaction, so the BUAR list for
                // ID_RGD is read with this row already in place.
                if (AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<string> myOtherMatchingConditions = new List<string>();
                myOtherMatchingConditions.Add("IDUFFC___UID");


                if (CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", myOtherMatchingConditions, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                ourDataTable_BUAR = new System.Data.DataTable();
                // The BUAR list is read while this row still exists and kept in ourDataTable_BUAR
                // for OnAfterDelete, so the refresh after the delete works on the budgets that
                // were linked before it rather than querying by an ID_RGD whose row is gone.
                if (SqlServerDriver.ReadCustomTable(new GETBUDGETAREADIRETTOBYARUF() { INPUT_ID_ARUF = { Value = ID_RGD } }, theSqlTransaction, out ourDataTable_BUAR, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {

                if (AggiornaImportoImpegnatoDirettoBudgetArea(theSqlTransaction, out theErrorMessage) == false)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Clearing the cache makes later refreshes on this instance, from create or
                // update, query the database again instead of reusing the pre-delete list.
                if (ourDataTable_BUAR != null)
                {
                    ourDataTable_BUAR = null;
                }
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }
        #endregion

        /// <summary>
        /// Takes the BUAR list from ourDataTable_BUAR when OnBeforeDelete filled it, otherwise from
        /// GETBUDGETAREADIRETTOBYARUF keyed by ID_RGD. An empty list does nothing and returns true;
        /// the first BUAR that fails stops the loop and returns false, while budgets already
        /// processed keep their changes inside the caller's transaction.
        /// </summary>
        private bool AggiornaImportoImpegnatoDirettoBudgetArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                System.Data.DataTable my_DatiImputazioni = null;

                if (ourDataTable_BUAR == null)
                {
                    if (SqlServerDriver.ReadCustomTable(new GETBUDGETAREADIRETTOBYARUF() { INPUT_ID_ARUF = { Value = ID_RGD } }, theSqlTransaction, out my_DatiImputazioni, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    my_DatiImputazioni = ourDataTable_BUAR;
                }


                foreach (System.Data.DataRow _OneRow in my_DatiImputazioni.Rows)
                {
                    // Each row contributes only its ID_______RGD column, which becomes the key of
                    // a BUAR instance.
                    string my_ID_BUAR_RGD = _OneRow["ID_______RGD"].ToString();
                    BUAR my_BUAR = new BUAR() { ID_RGD = my_ID_BUAR_RGD };


                    // Read loads the budget's stored fields first, so the fields
                    // AggiornaImportoOneriCentriDiCostoArea does not recompute hold stored values
                    // rather than the zero initializers.
                    if (my_BUAR.Read(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (my_BUAR.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage) == false)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return (false);
            }
        }




        #region dichiarazioni
        /// <summary>
        /// Holds the BUAR list between OnBeforeDelete and OnAfterDelete; on the normal delete path
        /// it is set to null again afterwards.
        /// </summary>
        private System.Data.DataTable ourDataTable_BUAR = null;
        #endregion
    }
}
