/*
 * A time entry of DURATA_ING minutes against a TASK, bound to MDL_PSW_TAAG. After each create,
 * update and delete, it reads the parent task and calls its CalcolaDurataAttuale in the same
 * transaction, so that method runs after every change to an entry. Only the delete path also calls
 * the base hook.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TAAG")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TAAG")]
    public class TAAG : BoundEntity
    {
        [FieldBinding("IDTASK___UID", null, false, false, "Id Task del Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TASK))]
        [PartNumber("CN3376DD")]
        public string IDTASK_UID;

        [FieldBinding("DURATA___ING", null, true, true, "Durata in minuti")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN5376DD")]
        public Int64 DURATA_ING;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("CN4376DD")]
        public string TESTO_TXX;

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK myTASK= new TASK();
                myTASK.ID_RGD = IDTASK_UID;
                // A failed task read returns false with that read's own message. A failed
                // CalcolaDurataAttuale is thrown instead, so its message reaches the caller
                // wrapped by new ErrorMessage(exception).
                if (!myTASK.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                if (!myTASK.CalcolaDurataAttuale(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Repeats the after-create steps; theNeedReload is left unchanged, as it is after create.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK myTASK = new TASK();
                myTASK.ID_RGD = IDTASK_UID;
                if (!myTASK.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                if (!myTASK.CalcolaDurataAttuale(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Reads IDTASK_UID from this object after its row is deleted, then, if the recalculation
        /// succeeds, returns the base OnAfterDelete result.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK myTASK = new TASK();
                myTASK.ID_RGD = IDTASK_UID;
                if (!myTASK.Read(theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                if (!myTASK.CalcolaDurataAttuale(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
