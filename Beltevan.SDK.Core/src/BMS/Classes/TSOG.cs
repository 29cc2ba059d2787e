/*
 * Maps a row of table MDL_BMS_TSOG to fields: a TSER parent through IDTSER_UID, a name, and
 * minimum and maximum choice counts. Before the record itself is deleted, the delete hook removes
 * the TSOP rows that point back to it. It does this inside the caller's transaction, so the child
 * rows go before their parent.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;




using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_TSOG")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-TSOG")]
    public class TSOG : BoundEntity
    {
        [FieldBinding("IDTSER___UID", null, false, false, "Id Tipo di Servizio"),  FieldRuleString("UID", true, null), ParentBinding(typeof(Beltevan.SDK.Core.Modules.BMS.Classes.TSER)), PartNumber("IN4376HD")]
        public string IDTSER_UID;

        [FieldBinding("MAXSCELT_ING", null, true, true, "Numero Massimo di Scelte possibili"),  FieldRuleNumeric("ING", 0), PartNumber("IN6376HD")]
        public Int64 MAXSCELT_ING;

        [FieldBinding("MINSCELT_ING", null, true, true, "Numero Minimo di Scelte possibili"),  FieldRuleNumeric("ING", 0), PartNumber("KN9376HD")]
        public Int64 MINSCELT_ING = 0;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome"),  FieldRuleString("TXG", true, null), PartNumber("IN5376HD")]
        public string NOME_TXG;


        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                BMS.Classes.TSOP _BMSTSOP = new TSOP();
                // A failed child delete is turned into an exception so that the catch below is the
                // single failure path. That path rebuilds theErrorMessage from the exception and
                // returns false.
                if (!_BMSTSOP.Delete(theSqlTransaction, new Beltevan.SDK.Core.Platform.Data.BoundEntity.ParentReference(this, "IDTSOG___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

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
