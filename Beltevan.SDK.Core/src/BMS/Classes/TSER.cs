/*
 * Stores a service type with a class, code, name and description. GetSummary renders the name,
 * with the code in brackets when one is set. OnBeforeDelete removes the FITS records that
 * reference this type before the type is deleted, in the caller's transaction. RSER and RSRE read
 * it for its name, and RSER also reads it for the class id.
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
    [TableBinding(CLS_TSER.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TSER")]
    public class TSER : BoundEntity
    {
        /// <summary>
        /// Read by RSER.GetSummary to reach the service class record.
        /// </summary>
        [FieldBinding("IDCSER___UID", null, false, false, "Id Classe di Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CSER))]
        [PartNumber("JN0376GD")]
        public string IDCSER_UID;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("JN3376GD")]
        public string DESCRIZ_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50)]
        [PartNumber("JN1376GD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("JN2376GD")]
        public string NOME_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                // Only null skips the code: code "S1" gives "Name (Codice: S1)", while an empty
                // code still appends " (Codice: )".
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
                FITS theFITS = new FITS();
                // FITS rows are matched through a parent reference on IDTSER___UID; a failure
                // returns false with its error.
                if (!theFITS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_TSER.IDTSER___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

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
