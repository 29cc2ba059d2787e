/*
 * Stores a reservation tied to a room configuration and a booking, with a sequence number.
 * OnBeforeCreate fills that number from GETLASTRESERVATIONNUMBER through GetLastReservationNumber
 * before the row is written. GetSummary follows the booking to its FINA record and the
 * configuration to its room to build a one-line description. OnBeforeDelete removes two kinds of
 * child records first. All database work here goes through the caller's transaction.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Modules.BMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_RSRV.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RSRV")]
    public class RSRV : BoundEntity
    {
        [FieldBinding("IDRCNF___UID", null, false, true, "Id Configurazione della Sala")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("GN8376HD")]
        public string IDRCNF_UID;

        [FieldBinding("IDBOOK___UID", null, false, false, "Id Prenotazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(BOOK))]
        [PartNumber("GN7376HD")]
        public string IDBOOK_UID;

        /// <summary>
        /// Assigned in OnBeforeCreate, so any value the caller sets before creation is overwritten.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("KN8376HD")]
        public Int64 NUMERO_ING;

        /// <summary>
        /// Reads BOOK and then FINA from the booking's IDFINA_UID, and RCNF and then ROOM from the
        /// configuration's IDROOM_UID. The second read of each pair depends on the first, so each
        /// pair must keep this order.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                BOOK theBOOK = new BOOK();
                theBOOK.ID_RGD = this.IDBOOK_UID;
                if (!theBOOK.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                FINA theFINA = new FINA();
                theFINA.ID_RGD = theBOOK.IDFINA_UID;
                if (!theFINA.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                RCNF theRCNF = new RCNF();
                theRCNF.ID_RGD = this.IDRCNF_UID;
                if (!theRCNF.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                ROOM theROOM = new ROOM();
                theROOM.ID_RGD = theRCNF.IDROOM_UID;
                if (!theROOM.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Both dates are nullable. The .Value calls below throw when either is null, which
                // ends in the catch with false and a null summary.
                DateTime? theDATAINIZ = theBOOK.DATAINIZ_DTC;
                DateTime? theDATAFINE = theBOOK.DATAFINE_DTC;

                // The "000000" format pads to six digits, so 42 becomes "000042"; numbers above
                // 999999 print in full.
                theSummaryText += "Reservation N. " + this.NUMERO_ING.ToString("000000");
                // Short date and time strings follow the current thread culture, so this text can
                // differ between machines.
                theSummaryText += " dal " + theDATAINIZ.Value.ToShortDateString() + " ore " + theDATAINIZ.Value.ToShortTimeString() + " al " + theDATAFINE.Value.ToShortDateString() + " ore " + theDATAFINE.Value.ToShortTimeString();
                theSummaryText += " ('" + theFINA.NOME_TXG + "' in Room '" + theROOM.NOME_TXG + "')";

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
        /// Stores the query's result unchanged, with no arithmetic here. A failure leaves
        /// NUMERO_ING untouched and returns false.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                Int64 theLastRISVNumber = 0;

                // Identifico l'ultimo numero utilizzato nelle RSRV esistenti
                if (!this.GetLastReservationNumber(theSqlTransaction, out theLastRISVNumber, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //Imposto alla nuova Prenotazione il numero restituito
                this.NUMERO_ING = theLastRISVNumber;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Deletes RSCS children and then RSCE children through the IDRSRV___UID parent reference;
        /// if the first delete fails, the second is not attempted.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RSCS theRSCS = new RSCS();
                if (!theRSCS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSRV.IDRSRV___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                RSCE theRSCE = new RSCE();
                if (!theRSCE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSRV.IDRSRV___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        private bool GetLastReservationNumber(SqlTransaction theSqlTransaction, out Int64 theLastReservationNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theResult = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTRESERVATIONNUMBER(), theSqlTransaction, out theResult, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // Takes the first column of the first row. The unboxing cast needs a boxed Int64,
                // so a database null or another numeric type throws InvalidCastException, and an
                // empty result throws on Rows[0]. Both cases end in the catch, which returns false
                // with 0.
                theLastReservationNumber = (Int64)theResult.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theLastReservationNumber = 0;
                return false;
            }
        }
    }
}
