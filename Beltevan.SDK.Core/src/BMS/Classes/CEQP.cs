using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Equipment category. Deleting it first deletes the TEQP rows linked through IDCEQP___UID.
    /// </summary>
    [TableBinding("MDL_BMS_CEQP")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-CEQP")]
    public class CEQP : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("KN8376GD")]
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
                TEQP tTEQP = new TEQP();
                // If the child delete fails, the exception leads to a false return, so the
                // category is not deleted.
                if (!tTEQP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCEQP___UID"), out theErrorMessage))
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
