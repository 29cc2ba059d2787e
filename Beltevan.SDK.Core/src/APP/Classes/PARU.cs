/*
 * Holds a per-user value for a PARM parameter in SYS_APP_PARU. It is linked to the parameter
 * through IDPARAME_UID and to the user through IDUSER_UID, with clear and encrypted value columns
 * like those of PARM.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [ModelNumber("MSTSYS-PRJ-ERP-APP-PARU")]
    [TableBinding("SYS_APP_PARU")]
    public class PARU : BoundEntity
    {
        [FieldBinding("IDUSER___UID", null, false, false, "Id Utente Creazione Record")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(USER))]
        [PartNumber("BN0366OD")]
        public string IDUSER_UID;


        [FieldBinding("VALORE___TXX", null, true, true, "Valore in chiaro")]
        [FieldRuleString("TXX", false)]
        [PartNumber("PN5366ND")]
        public string VALORE_TXX;


        [FieldBinding("VALORE___TXE", null, true, true, "Valore cifrato")]
        [FieldRuleString("TXE", 0, 255, null, false, null)]
        [PartNumber("PN8366ND")]
        public string VALORE_TXE;


        [FieldBinding("IDPARAME_UID", null, false, true, "Id Parametro")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PARM))]
        [PartNumber("QN5366ND")]
        public string IDPARAME_UID;


        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The owner is always taken from the active session at insert time, overwriting
                // any IDUSER_UID set by the caller; with no active session the access throws and
                // the catch refuses the create.
                IDUSER_UID = SESS.ActiveSession.IDUSER_UID;
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception aEx)
            {
                theErrorMessage = new ErrorMessage(aEx);
                return false;
            }
        }
    } // PARU
}
