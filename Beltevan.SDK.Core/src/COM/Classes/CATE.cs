/*
 * Maps table MDL_COM_CATE, a flat entity with only a name and a code and no parent reference. Its
 * summary is the code and the name joined by " - ".
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_CATE", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CATE")]
    public class CATE : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("CN9376MD")]
        public string NOME_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("DN0376MD")]
        public string CODICE_TXC;

        /// <summary>
        /// Uses no transaction or reads, so it fails only if an exception is thrown. Null code or
        /// name concatenates as empty text, giving for example " - Name".
        /// </summary>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.CODICE_TXC
                    + " - "
                    + this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
    }
}
