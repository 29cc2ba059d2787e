/*
 * Maps an entity onto the SYS_APP_PARW table. Each row links a parameter (IDPARAME_UID) to a
 * workstation and holds a plain value, an encrypted value, or both. Before a row is created, the
 * workstation link is filled in automatically from WKST.ActiveWKST, so the caller never sets
 * IDWORKST_UID for new rows.
 */
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [TableBinding("SYS_APP_PARW")]
    [ModelNumber("MSTSYS-PRJ-ERP-APP-PARW")]
    public class PARW : BoundEntity
    {
        [FieldBinding("IDWORKST_UID", null, false, false, "Id Workstastion")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(WKST))]
        [PartNumber("BN3376BD")]
        public string IDWORKST_UID;

        [FieldBinding("VALORE___TXX", null, true, true, "Valore in chiaro")]
        [FieldRuleString("TXX", false)]
        [PartNumber("QN2366ND")]
        public string VALORE_TXX;

        [FieldBinding("VALORE___TXE", null, true, true, "Valore cifrato")]
        [FieldRuleString("TXE", 0, 255, null, false, null)]
        [PartNumber("QN3366ND")]
        public string VALORE_TXE;

        [FieldBinding("IDPARAME_UID", null, false, true, "Id Parametro")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PARM))]
        [PartNumber("QN4366ND")]
        public string IDPARAME_UID;

        /// <summary>
        /// Any exception here, including one raised while resolving the active workstation, is
        /// turned into theErrorMessage and false is returned instead of propagating.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // ActiveWKST may run its own reads and even a Create on first access, and those
                // calls do not receive theSqlTransaction, so they happen outside this create's
                // transaction. Whatever the caller put in IDWORKST_UID is overwritten.
                IDWORKST_UID = WKST.ActiveWKST.ID_RGD;

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception anEx)
            {
                theErrorMessage = new ErrorMessage(anEx);
                return false;
            }
        }
    }
}
