/*
 * Stores an equipment type with a class, code, name and description. GetSummary renders the name,
 * with the code in brackets when one is set. OnBeforeDelete removes the FITE records that
 * reference this type before the type is deleted, within the caller's transaction. RSRE reads this
 * type only to name it in its duplicate-constraint messages.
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
    [TableBinding(CLS_TEQP.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TEQP")]
    public class TEQP : BoundEntity
    {
        [FieldBinding("IDCEQP___UID", null, false, false, "Id Classe di Apparecchiatura")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CEQP))]
        [PartNumber("LN1376GD")]
        public string IDCEQP_UID;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("LN3376GD")]
        public string DESCRIZ_TXG;

        /// <summary>
        /// Optional code; GetSummary shows it only when it is not null.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("LN2376GD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("LN4376GD")]
        public string NOME_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                // Only null skips the code, so an empty code still yields "Name (Codice: )", while
                // code "A1" gives "Name (Codice: A1)".
                if (this.CODICE_TXC != null) theSummaryText += " (Codice: " + this.CODICE_TXC + ")";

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
                FITE theFITE = new FITE();
                // FITE rows are matched through a parent reference on IDTEQP___UID; a failure
                // returns false with its error.
                if (!theFITE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_TEQP.IDTEQP___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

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
