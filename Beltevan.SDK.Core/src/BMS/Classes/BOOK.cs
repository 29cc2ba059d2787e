using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.BMS.Queries;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Booking record for a site. Deleting a booking also deletes its BOTS and BOTE rows, and
    /// creating one assigns NUMERO_ING.
    /// </summary>
    [TableBinding("MDL_BMS_BOOK")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-BOOK")]
    public class BOOK : BoundEntity
    {
        [FieldBinding("IDACCN___UID", null, true, true, "Id Account CMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.ACCN))]
        [PartNumber("AN3376HD")]
        public string IDACCN_UID;

        [FieldBinding("IDSEDE___UID", null, true, true, "Id Sede")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SEDE))]
        [PartNumber("AN5376HD")]
        public string IDSEDE_UID;

        [FieldBinding("IDFINA___UID", null, false, true, "Id Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FINA))]
        [PartNumber("AN4376HD")]
        public string IDFINA_UID;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [FieldRuleDate(0, 3155378112000000000, true, true, 0)]
        [PartNumber("AN2376HD")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("AN8376HD")]
        public string OGGETTO_TXG;

        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(0, 3155378112000000000, true, true, 0)]
        [PartNumber("AN1376HD")]
        public DateTime? DATAINIZ_DTC;

        /// <summary>
        /// This field is filled in OnBeforeCreate from GetLastBookNumber, so any value set by the
        /// caller before creation is overwritten.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN6376HD")]
        public long NUMERO_ING;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeCreate' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Any exception, including the one thrown when the number lookup fails, is turned into
            // theErrorMessage and a false return, so creation stops.
            try
            {
                //Calcolaimo l'ultimo numero della prenotazione



                long theLastBookNumber = 0;



                // The number is read inside the same transaction used for the insert.
                if (!this.GetLastBookNumber(theSqlTransaction, out theLastBookNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The value returned by the lookup is stored as it is, with no increment here.
                this.NUMERO_ING = theLastBookNumber;


                // base.OnBeforeCreate is not called here, unlike in BOTE and BOTS.
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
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
            // The children are removed before the booking itself, so no BOTS or BOTE row is left
            // pointing to a booking that no longer exists.
            try
            {
                //Se presenti occorre cancellare elementi correlati (ad es: Child), utilizzare il metodo Delete dell'oggetto correlato così come di seguito.
                BOTS tBOTS = new BOTS();
                // If this delete fails, the exception skips the BOTE delete and the method returns
                // false, so the booking is not deleted.
                if (!tBOTS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDBOOK___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                BOTE tBOTE = new BOTE();
                // Removes the BOTE rows linked to this booking through IDBOOK___UID.
                if (!tBOTE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDBOOK___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Calcolo il prossimo numero da utilizzare per la prenotazione
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theLastBookNumber">Ritorna il prossimo numero da utilizzare.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        private bool GetLastBookNumber(SqlTransaction theSqlTransaction, out long theLastBookNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                System.Data.DataTable theLastBookNumberTable = null;

                // Runs GETLASTBOOKNUMBER inside the caller's transaction.
                if (!SqlServerDriver.ReadCustomTable(new GETLASTBOOKNUMBER(), theSqlTransaction, out theLastBookNumberTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Reads the first column of the first row. An empty result, or a value that is
                // DBNull or not a long, throws here. The catch then sets the number to 0 and
                // returns false.
                theLastBookNumber = (long)theLastBookNumberTable.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theLastBookNumber = 0;
                return false;
            }
        }
    }
}
