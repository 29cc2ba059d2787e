/*
 * Stores a room's link to a type of service, with minimum and maximum quantities. GetSummary reads
 * the room, then the service type, then that type's class, and builds one line of text from their
 * names. The class comes last because its id is taken from the type. OnBeforeDelete runs in the
 * caller's transaction and removes four kinds of child records that reference this row before the
 * row itself is deleted.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Modules.BMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_RSER.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RSER")]
    public class RSER : BoundEntity
    {
        /// <summary>
        /// Parent room id; GetSummary reads the room from it to show the room's name.
        /// </summary>
        [FieldBinding("IDROOM___UID", null, false, false, "Id Sala")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ROOM))]
        [PartNumber("YN7376GD")]
        public string IDROOM_UID;

        /// <summary>
        /// Parent service type id; the TSER record it points to also supplies the service class id
        /// used in GetSummary.
        /// </summary>
        [FieldBinding("IDTSER___UID", null, false, true, "Id Tipo di Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TSER))]
        [PartNumber("PN7376GD")]
        public string IDTSER_UID;

        [FieldBinding("QTAMAX___ING", null, true, true, "Quantità Massima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN9376GD")]
        public Int64 QTAMAX_ING;

        [FieldBinding("QTAMIN___ING", null, true, true, "Quantità Minima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN8376GD")]
        public Int64 QTAMIN_ING;

        /// <summary>
        /// Any failed read becomes an ErrorMessageException and ends in the catch. The caller then
        /// gets false, a null summary and the error, never partial text.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                ROOM theROOM = new ROOM();
                theROOM.ID_RGD = this.IDROOM_UID;
                if (!theROOM.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                TSER theTSER = new TSER();
                theTSER.ID_RGD = this.IDTSER_UID;
                if (!theTSER.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                CSER theCSER = new CSER();
                // The class id is only known after the TSER read above succeeds, so this read must
                // stay after it.
                theCSER.ID_RGD = theTSER.IDCSER_UID;
                if (!theCSER.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // For class "A", type "B", QTAMIN 1 and QTAMAX 5 this yields "Classe: A - Tipo: B
                // (Q.tà min 1 Q.tà max 5)"; " Room: " and the room name are appended next.
                theSummaryText += "Classe: " + theCSER.NOME_TXG + " - Tipo: " + theTSER.NOME_TXG + " (Q.tà min " + this.QTAMIN_ING.ToString() + " Q.tà max " + this.QTAMAX_ING.ToString() + ")";
                theSummaryText += " Room: " + theROOM.NOME_TXG;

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
        /// Deletes children in the order RSRE, RERS, RCRS, RSTR. Each uses a parent reference built
        /// from this record and the IDRSER___UID column. The first failure stops the remaining
        /// deletes and returns false with its error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RSRE theRSRE = new RSRE();
                if (!theRSRE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSER.IDRSER___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                RERS theRERS = new RERS();
                if (!theRERS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSER.IDRSER___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                RCRS theRCRS = new RCRS();
                if (!theRCRS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSER.IDRSER___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                RSTR theRSTR = new RSTR();
                if (!theRSTR.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, CLS_RSER.IDRSER___UID), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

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
