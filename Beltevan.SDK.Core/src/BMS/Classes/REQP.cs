/*
 * Maps a row of table MDL_BMS_REQP with a TEQP parent, a ROOM parent, a name and a code. Before
 * deletion it clears four child tables that reference it. OnBeforeDelete deletes the RSRE, RERS,
 * RCRE and RETR rows by their IDREQP___UID column in the caller's transaction, stopping at the
 * first failure.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_REQP")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-REQP")]
    public class REQP : BoundEntity
    {
        [FieldBinding("IDTEQP___UID", null, false, true, "Id Tipo di Apparecchiatura")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEQP))]
        [PartNumber("ON7376GD")]
        public string IDTEQP_UID;

        [FieldBinding("IDROOM___UID", null, false, false, "Id Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(ROOM))]
        [PartNumber("YN6376GD")]
        public string IDROOM_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("ON9376GD")]
        public string NOME_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("ON8376GD")]
        public string CODICE_TXC;
        /// <summary>
        /// A failing delete throws into the catch, so later tables are not touched and false is
        /// returned with that error. Deletes already done stay pending in theSqlTransaction.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RSRE reqse = new RSRE();
                if (!reqse.Delete(theSqlTransaction, new ParentReference(this, "IDREQP___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RERS rers = new RERS();
                if (!rers.Delete(theSqlTransaction, new ParentReference(this, "IDREQP___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // RCRE rows are also deleted by RCNF.OnBeforeDelete through IDRCNF___UID, so
                // deleting either parent clears them.
                RCRE rere = new RCRE();
                if (!rere.Delete(theSqlTransaction, new ParentReference(this, "IDREQP___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                RETR reta = new RETR();
                if (!reta.Delete(theSqlTransaction, new ParentReference(this, "IDREQP___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
