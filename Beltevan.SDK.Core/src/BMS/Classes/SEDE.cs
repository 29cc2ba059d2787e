/*
 * Stores a site with a name, a description and an optional link to an address in the DDB module.
 * GetSummary returns the name alone. OnBeforeDelete removes the ROOM records that reference this
 * site before the site itself is deleted, within the caller's transaction.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_SEDE.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-SEDE")]
    public class SEDE : BoundEntity
    {
        /// <summary>
        /// Points to an address record in the DDB module rather than in BMS.
        /// </summary>
        [FieldBinding("IDINDI___UID", null, true, true, "Id Indirizzo DDB")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Modules.DDB.Classes.INDI))]
        [PartNumber("LN9376GD")]
        public string IDINDI_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("LN8376GD")]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("LN7376GD")]
        public string DESCRIZ_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The name is returned as stored, so a null name gives a null summary together
                // with a true result.
                theSummaryText = this.NOME_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                ROOM theROOM = new ROOM();
                // Rooms are deleted through a parent reference on the IDSEDE___UID column; a
                // failure returns false with its error.
                if (!theROOM.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_SEDE.IDSEDE___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
    }
}
