using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Resource category. Deleting it first deletes the TRIS rows linked through IDCRIS___UID.
    /// </summary>
    [TableBinding("MDL_BMS_CRIS")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-CRIS")]
    public class CRIS : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("JN9376GD")]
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
                TRIS tTRIS = new TRIS();
                // If the child delete fails, the exception leads to a false return, so the
                // category is not deleted.
                if (!tTRIS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCRIS___UID"), out theErrorMessage))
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
