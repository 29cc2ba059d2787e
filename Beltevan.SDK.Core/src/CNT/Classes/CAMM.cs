/*
 * Bound entity for table MDL_CNT_CAMM that stores a year, an amount and the id of a parent CESP
 * record. After a row is created, updated or deleted, the same sequence runs inside the caller's
 * transaction. It first loads the parent CESP by IDCESPIT_UID and then calls that parent's
 * AggiornaImportoAmmortatoCespite. If either the read or the update fails, the error is thrown,
 * caught by the hook and returned as false with an ErrorMessage.
 */
using System;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_CAMM")]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-CAMM")]
    public class CAMM : Core.Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("ANNO_____ING", null, true, true, "Anno")]
        [Platform.Data.FieldRuleNumeric("ING", 0)]
        [Platform.Data.PartNumber("GN4366QD")]
        public long ANNO_ING;

        [Platform.Data.FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [Platform.Data.FieldRuleNumeric("IMP", 0)]
        [Platform.Data.PartNumber("GN5366QD")]
        public decimal IMPORTO_IMP;

        /// <summary>
        /// Unlike the other fields, this one is bound with false flags, and it is tied to CESP as
        /// the parent. All three after-hooks use it to find the parent record they refresh.
        /// </summary>
        [Platform.Data.FieldBinding("IDCESPIT_UID", null, false, false, "Id Cespite")]
        [Platform.Data.FieldRuleString("UID", true, null)]
        [Platform.Data.ParentBinding(typeof(Classes.CESP))]
        [Platform.Data.PartNumber("GN6366QD")]
        public string IDCESPIT_UID;

        /// <summary>
        /// Runs after the new row is written. Passing the same transaction keeps the parent read
        /// and the parent update in one unit of work with the insert. theNeedReload is never
        /// assigned here.
        /// </summary>
        protected override bool OnAfterCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // The parent is located by setting only its ID_RGD, taken from this row's
                // IDCESPIT_UID, before calling Read.
                CESP theParentRecord = new CESP();
                theParentRecord.ID_RGD = this.IDCESPIT_UID;
                if (!theParentRecord.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Throwing sends the failure to the catch block below, which builds a new
                    // ErrorMessage from the exception.
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                if (!theParentRecord.AggiornaImportoAmmortatoCespite(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // Unlike OnAfterDelete, this hook does not call the base hook and reports success
                // directly.
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Repeats the OnAfterCreate sequence, so the parent CESP is read and
        /// AggiornaImportoAmmortatoCespite runs after every edit of this row.
        /// </summary>
        protected override bool OnAfterUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                CESP theParentRecord = new CESP();
                theParentRecord.ID_RGD = this.IDCESPIT_UID;
                if (!theParentRecord.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                if (!theParentRecord.AggiornaImportoAmmortatoCespite(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// The row's fields are still held by this instance after deletion, so IDCESPIT_UID can
        /// still locate the parent to update.
        /// </summary>
        protected override bool OnAfterDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                CESP theParentRecord = new CESP();
                theParentRecord.ID_RGD = this.IDCESPIT_UID;
                if (!theParentRecord.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                if (!theParentRecord.AggiornaImportoAmmortatoCespite(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // Once the parent update has succeeded, the base hook's result becomes the return
                // value.
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }
    }
}
