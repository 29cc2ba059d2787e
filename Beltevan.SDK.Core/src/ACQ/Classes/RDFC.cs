/*
 * Guards changes to a record in table MDL_ACQ_RDFC that links a parent RDAC and a parent FORN,
 * each held as a UID string. Before each create, update or delete, it loads the parent RDAC in the
 * same SQL transaction, checks the "UPDATE" right on it, and only then hands over to the base
 * class. A failed read or any thrown exception becomes an ErrorMessage and a false result.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-RDFC")]
    [TableBinding("MDL_ACQ_RDFC", false, true, false)]
    public class RDFC : BoundEntity
    {
        /// <summary>
        /// Key of the parent RDAC. All three hooks load the parent by this value, so it must be set
        /// before any write.
        /// </summary>
        [FieldBinding("IDRDAC___UID", null, false, false, "Id Richiesta di Acquisto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RDAC))]
        [PartNumber("YN9376MD")]
        public string IDRDAC_UID;

        [FieldBinding("IDFORN___UID", null, false, true, "Id Fornitore")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Modules.CNT.Classes.FORN))]
        [PartNumber("ZN0376MD")]
        public string IDFORN_UID;

        /// <summary>
        /// Creating this record requires the "UPDATE" right on the parent RDAC, not a create right.
        /// The update and delete hooks repeat the same check.
        /// </summary>
        protected override Boolean OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            try
            {
                RDAC theAtom = new RDAC
                {
                    ID_RGD = this.IDRDAC_UID,
                };
                // A failed read is rethrown so that the catch below reports it through the same
                // ErrorMessage path.
                if (!theAtom.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The return value is ignored, so only an exception from this call can stop the
                // operation.
                theAtom.ValidateRight(theSqlTransaction, "UPDATE");
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                RDAC theAtom = new RDAC
                {
                    ID_RGD = this.IDRDAC_UID,
                };
                if (!theAtom.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theAtom.ValidateRight(theSqlTransaction, "UPDATE");
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override Boolean OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RDAC theAtom = new RDAC
                {
                    ID_RGD = this.IDRDAC_UID,
                };
                if (!theAtom.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theAtom.ValidateRight(theSqlTransaction, "UPDATE");
                // theCausal is passed to the base delete unchanged.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
