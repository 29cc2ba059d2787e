/*
 * Records a user's entry on a project and, once the entry is stored, writes that user into the
 * project's IDULTRES_UID. The project therefore carries the user of the latest entry created this
 * way.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System;
using CRM = Beltevan.SDK.Core.Modules.CRM;
using PDM = Beltevan.SDK.Core.Modules.PDM;
using PSW = Beltevan.SDK.Core.Modules.PSW;
using SEC = Beltevan.SDK.Core.Modules.SEC;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PRES")]
    [TableBinding("MDL_PSW_PRES")]
    public class PRES : BoundEntity
    {
        #region Fields Bindings

        [FieldBinding("IDUSER___UID", null, true, true, "Id User Security")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SEC.Classes.USER))]
        [PartNumber("NN9376DD")]
        public string IDUSER_UID;

        [FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("NN8376DD")]
        public string IDPROGET_UID;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("NN7376DD")]
        public string TESTO_TXX;

        #endregion

        #region Events

        /// <summary>
        /// Runs after the insert. It reads the project named by IDPROGET_UID, sets its IDULTRES_UID
        /// to this entry's IDUSER_UID and updates it. A missing project or a failed update returns
        /// false with the error, and theNeedReload is left as passed in.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                var PROJ = new PROJ() { ID_RGD = IDPROGET_UID };
                if (!PROJ.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                PROJ.IDULTRES_UID = IDUSER_UID;

                if (PROJ.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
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
