/*
 * Defines a product record tied to a model of its own. Creating a product first creates a MODL
 * with the product's model number and name and stores that model's id on the product. Deleting the
 * product then deletes that model. Three further MODL references are labelled project, licence
 * plan and support plan. Errors in either hook are caught and reported as a false return with an
 * ErrorMessage.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using System;
using CRM = Beltevan.SDK.Core.Modules.CRM;
using PDM = Beltevan.SDK.Core.Modules.PDM;
using PSW = Beltevan.SDK.Core.Modules.PSW;
using SEC = Beltevan.SDK.Core.Modules.SEC;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PROD")]
    [TableBinding("MDL_PSW_PROD", false, true, false)]
    public class PROD : BoundEntity
    {
        #region Fields Bindings

        [FieldBinding("PROJMN___UID", null, true, false, "Project Model Number")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("FN7366ED")]
        public string PROJMN_UID;

        [FieldBinding("LICPLAMN_UID", null, true, false, "Piano di Licenza Model Number")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("FN8366ED")]
        public string LICPLAMN_UID; 

        [FieldBinding("SUPPLAMN_UID", null, true, false, "Piano di Supporto Model Number")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("FN9366ED")]
        public string SUPPLAMN_UID;

        /// <summary>
        /// Any value set before create is replaced in OnBeforeCreate by the id of the model made
        /// for this product; OnAfterDelete deletes the model it names.
        /// </summary>
        [FieldBinding("IDMODNUM_UID", null, false, false, "Id Model Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PDM.Classes.MODL))]
        [PartNumber("XN6366WD")]
        public string IDMODNUM_UID;

        /// <summary>
        /// The binding names GETDATE() as the default for the open date.
        /// </summary>
        [FieldBinding("OPENDATE_DTR", "GETDATE()", false, false, "Data apertura")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("KN0366AD")]
        public DateTime? OPENDATE_DTR;

        [FieldBinding("CLOSEDAT_DTC", null, true, true, "Data chiusura")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("KN1366AD")]
        public DateTime? CLOSEDAT_DTC;

        /// <summary>
        /// Copied into the new model's MODLNUMB_TXC at create and shown in the summary.
        /// </summary>
        [FieldBinding("MODELNUM_TXC", null, false, true, "Model Number")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("SN5366WD")]
        public string MODELNUM_TXC;

        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("JN9366AD")]
        public string NOME_TXG;

        #endregion

        #region ERP Actions
        /// <summary>
        /// NOME_TXG "Suite" with MODELNUM_TXC "P1" gives "Suite (M/N: P1)"; a null field becomes
        /// empty text.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            bool function_return_value;

            try
            {
                theSummaryText = $"{NOME_TXG} (M/N: {MODELNUM_TXC})";
                theErrorMessage = null;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theSummaryText = null;
                function_return_value = false;
                return function_return_value;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The model is created in the same transaction ahead of the product row, and a
                // failed Create makes this hook return false.
                var Modl = new MODL()
                {
                    MODLNUMB_TXC = MODELNUM_TXC,
                    NOME_TXG = NOME_TXG
                };

                if (Modl.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // The id is set before the product row is written, so the link to the model is
                // stored with the product.
                IDMODNUM_UID = Modl.ID_RGD;

                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The model is deleted by its id alone, without being read first, and this hook
                // returns the Delete result as its own.
                var Modl = new MODL() { ID_RGD = IDMODNUM_UID };
                return Modl.Delete(theSqlTransaction, null, out theErrorMessage);
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                return false;
            }

        } 
        #endregion
    }
}
