using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Equipment requested for a booking, linked to BOOK and FITE.
    /// </summary>
    [TableBinding("MDL_BMS_BOTE")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-BOTE")]
    public class BOTE : BoundEntity
    {
        [FieldBinding("IDBOOK___UID", null, false, false, "Id Prenotazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(BOOK))]
        [PartNumber("BN7376HD")]
        public string IDBOOK_UID;

        [FieldBinding("IDFITE___UID", null, false, false, "Id Tipo di Apparecchiatura utilizzabile per la Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FITE))]
        [PartNumber("CN7376HD")]
        public string IDFITE_UID;

        [FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("BN6376HD")]
        public long QUANTITA_ING;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeCreate' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // The same quantity rule applies on both create and update. Only zero is rejected;
            // negative values pass this check.
            try
            {
                //La quantità occorre che sia diversa da zero
                if (this.QUANTITA_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per richiedere l'Apparecchiatura occorre che la Quantità sia diversa da zero.");
                    return false;
                }

                // The base checks run only after the zero test has passed.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeUpdate' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // This repeats the create-time check, so a quantity already saved cannot be changed to
            // zero.
            try
            {
                //La quantità occorre che sia diversa da zero
                if (this.QUANTITA_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per richiedere l'Apparecchiatura occorre che la Quantità sia diversa da zero.");
                    return false;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
    }
}
