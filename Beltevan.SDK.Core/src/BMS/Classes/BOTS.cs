using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Service requested for a booking, linked to BOOK and FITS.
    /// </summary>
    [TableBinding("MDL_BMS_BOTS")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-BOTS")]
    public class BOTS : BoundEntity
    {
        [FieldBinding("IDFITS___UID", null, false, false, "Id Tipo di Servizio utilizzabile per la Finalità")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FITS))]
        [PartNumber("CN8376HD")]
        public string IDFITS_UID;

        [FieldBinding("IDBOOK___UID", null, false, false, "Id Prenotazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(BOOK))]
        [PartNumber("BN2376HD")]
        public string IDBOOK_UID;

        [FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("BN1376HD")]
        public long QUANTITA_ING;


        /// <summary>
        /// Restituisce True solo se l'evento 'OnBeforeCreate' è stato eseguito con successo.
        /// </summary>
        /// <param name="theSqlTransaction">Rappresenta la transazione database da utilizzare per le comunicazioni con il database.</param>
        /// <param name="theErrorMessage">Rappresenta l'oggetto preposto alla memorizzazione di un eventuale messaggio d'errore.</param>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Only zero is rejected; negative quantities pass this check. The message differs from
            // BOTE only in naming a service.
            try
            {
                //La quantità occorre che sia diversa da zero
                if (this.QUANTITA_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per richiedere il Servizio occorre che la Quantità sia diversa da zero.");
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
            // This repeats the create-time check, so an update cannot set the quantity to zero.
            try
            {
                //La quantità occorre che sia diversa da zero
                if (this.QUANTITA_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per richiedere il Servizio occorre che la Quantità sia diversa da zero.");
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
