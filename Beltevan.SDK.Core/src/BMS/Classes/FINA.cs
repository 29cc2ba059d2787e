using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Booking purpose. Its summary is its name, and deleting it cascades to FITS, FITE and FIRC.
    /// </summary>
    [TableBinding("MDL_BMS_FINA")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-FINA")]
    public class FINA : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("VN9376GD")]
        public string NOME_TXG;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnGetSummary' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theSummaryText">Ritorna il testo descrittivo dell'oggetto.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is the name alone. If NOME_TXG is null, the summary is null while
                // the method still returns true.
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

        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeDelete' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theCausal">Rappresenta la causale di cancellazione dell'oggetto.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // The three child deletes run in order inside the same transaction. The first one that
            // fails stops the rest and returns false.
            try
            {
                //Se presenti occorre cancellare elementi correlati (ad es: Child), utilizzare il metodo Delete dell'oggetto correlato così come di seguito.

                FITS tFITS = new FITS();
                // Service types allowed for this purpose.
                if (!tFITS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFINA___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FITE tFITE = new FITE();
                // Equipment types allowed for this purpose.
                if (!tFITE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFINA___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FIRC tFIRC = new FIRC();
                // Room configurations allowed for this purpose.
                if (!tFIRC.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFINA___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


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
