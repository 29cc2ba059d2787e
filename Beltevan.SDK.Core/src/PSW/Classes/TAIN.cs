/*
 * Links a user to a TASK, bound to MDL_PSW_TAIN, with IDUSER_UID and IDTASK_UID as parent links.
 * After a create, it reads the task, sets the task's IDULTINC_UID to this entry's user, and
 * updates the task in the same transaction. The task therefore holds the user of the most recently
 * created entry.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TAIN")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TAIN")]
    public class TAIN : BoundEntity
    {
        [FieldBinding("IDUSER___UID", null, true, true, "Id User Security")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(USER))]
        [PartNumber("DN1376DD")]
        public string IDUSER_UID;

        [FieldBinding("IDTASK___UID", null, false, false, "Id Task del Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TASK))]
        [PartNumber("DN0376DD")]
        public string IDTASK_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("CN9376DD")]
        public string TESTO_TXX;

        /// <summary>
        /// theNeedReload is not changed, and a failed task read returns false with that read's
        /// message.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK myTASK= new TASK();
                myTASK.ID_RGD = IDTASK_UID;
                if (!myTASK.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                // Each create overwrites this field; updating or deleting an entry leaves the task
                // untouched, since only OnAfterCreate is overridden.
                myTASK.IDULTINC_UID = IDUSER_UID;
                // A task update that does not succeed makes the create
                // fail.
                if (myTASK.Update(theSqlTransaction, out theErrorMessage)!= BoundEntity.UpdateResult.Success)
                {
                    return false;
                }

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
