/*
 * Associates a project task with a release note. When the record is created under a TASK owner,
 * OnAfterCreate also links that task's incident, if it has one, to the same note. It does this by
 * creating an INNR row in the same transaction. Failures are wrapped and returned as false with an
 * ErrorMessage.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_NRTA")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-NRTA")]
    public class NRTA : BoundEntity
    {
        [FieldBinding("IDNRIL___UID", null, false, true, "Id Nota di Rilascio")]
        [PartNumber("WN0376DD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NRIL))]
        public string IDNRIL_UID;

        [FieldBinding("IDTASK___UID", null, false, false, "Id Task del Progetto")]
        [PartNumber("VN9376DD")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TASK))]
        public string IDTASK_UID;
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Records created with any other owner, or with none, skip the link and return
                // true.
                if (OwnerEntity is TASK)
                {
                    TASK theTASK = new TASK();
                    // The task is read again by its ID inside the transaction, so IDINCI_UID comes
                    // from the stored row rather than from the owner object held in memory.
                    theTASK.ID_RGD = ((TASK)OwnerEntity).ID_RGD;
                    if (!theTASK.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theTASK.IDINCI_UID != null)
                    {
                        INNR theINNR = new INNR();
                        // A Create result other than Success is rethrown with its message and
                        // becomes a false return in the catch block.
                        theINNR.ID_RGD = null;
                        theINNR.IDINCID_UID = theTASK.IDINCI_UID; 
                        theINNR.IDNOTRIL_UID = this.IDNRIL_UID;
                        if (theINNR.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
