using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Service category. Deleting it first deletes the TSER rows linked through IDCSER___UID.
    /// </summary>
    [TableBinding("MDL_BMS_CSER")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-CSER")]
    public class CSER : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("IN7376GD")]
        public string NOME_TXG;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeDelete' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theCausal">Rappresenta la causale di cancellazione dell'oggetto.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Se presenti occorre cancellare elementi correlati (ad es: Child), utilizzare il metodo Delete dell'oggetto correlato così come di seguito.
                TSER tTSER = new TSER();
                // If the child delete fails, the exception leads to a false return, so the
                // category is not deleted.
                if (!tTSER.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCSER___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // base.OnBeforeDelete is not called.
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
