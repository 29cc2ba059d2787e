/*
 * Records a data subject's answer on one purpose of a privacy notice, tying a subscription (SOTT)
 * to a notice purpose (INSC) with authorization, expiry and cancellation dates. OnBeforeCreate
 * checks the subscription and the purpose and computes DATASCAD_DTC before the base create runs,
 * all inside the caller's transaction. After create, update and delete, the same steps read the
 * subscription again and, when it has a contact, call AggiornaStatoPrivacy on that CONT. Update
 * and delete run no checks in this class.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Sottoscrizione delle autorizzazioni dell'informativa privacy
    /// </summary>
    [TableBinding("MDL_PRI_SAUT")]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-SAUT")]
    public class SAUT : BoundEntity
    {
		[FieldBinding("IDSOTT___UID", null, false, false, "Id Sottoscrizione")]
		[FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SOTT))]
        [PartNumber("PN7366XD")]
		public String IDSOTT_UID;
		
		[FieldBinding("IDINSC___UID", null, false, false, "Id Scopo Informativa")]
		[FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(INSC))]
        [PartNumber("PN8366XD")]
		public String IDINSC_UID;
		
        [FieldBinding("DATAAUTO_DTC", null, false, true, "Data Autorizzazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0)]
        [PartNumber("QN0366XD")]
        public DateTime? DATAAUTO_DTC;

        [FieldBinding("DATASCAD_DTC", null, true, false, "Data Scadenza Autorizzazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0)]
        [PartNumber("QN1366XD")]
        public DateTime? DATASCAD_DTC;

        [FieldBinding("DATACANC_DTC", null, true, true, "Data Cancellazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0)]
        [PartNumber("PN9366XD")]
        public DateTime? DATACANC_DTC;

        protected override Boolean OnBeforeCreate
        (
            SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                DateTime? aDateTime = null;
                // The server's date is the reference, and it is read in the same transaction.
                if (!SqlServerDriver.GetServerDate(out aDateTime, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only an authorization date later than the server date is refused; if either
                // value is null, the lifted comparison is false and the check passes. This message
                // is built without the LogicalViolation type used below.
                if (this.DATAAUTO_DTC > aDateTime)
                {
                    theErrorMessage = new ErrorMessage("La data di comunicazione dell'informativa non può essere posticipata.");
                    return false;
                }

                SOTT aSOTT = new SOTT();
                aSOTT.ID_RGD = this.IDSOTT_UID;
                if (!aSOTT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // DATASOTT_DTC must be present for any row, while DATATERM_DTC is optional and
                // only drives the expiry below.
                DateTime? DataComunica = aSOTT.DATASOTT_DTC;
                DateTime? DataFornitura = aSOTT.DATATERM_DTC;

                if (DataComunica == null)
                {
                    theErrorMessage = new ErrorMessage("L'informativa non risulta fornita all'interessato. Specificare data e mezzo di comunicazione prima di registrare un consenso o una revoca.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // A subscription date alone is not enough; the subscription must also have
                // MEZZO_TXG.
                if (aSOTT.MEZZO_TXG == null)
                {
                    theErrorMessage = new ErrorMessage("Specificare mezzo di comunicazione prima di registrare un consenso o una revoca.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                INSC anINSC = new INSC();
                anINSC.ID_RGD = this.IDINSC_UID;
                if (!anINSC.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // A purpose not flagged as requested accepts only rows that already carry
                // DATACANC_DTC; a row without that date is refused.
                if ((!anINSC.RICHIEST_SNG) && (this.DATACANC_DTC == null))
                {
                    theErrorMessage = new ErrorMessage("Il trattamento non prevede un'autorizzazione esplicità", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // With DATATERM_DTC at day D and DURATAGG_ING 30, DATASCAD_DTC becomes D plus 30
                // days; 0 gives D itself and -1 gives no expiry. Values below -1 leave
                // DATASCAD_DTC as the caller set it. Without DATATERM_DTC the expiry is always
                // cleared.
                if (DataFornitura != null)
                {
                    if (anINSC.DURATAGG_ING >= 0)
                    {
                        DATASCAD_DTC = ((DateTime)DataFornitura).AddDays(anINSC.DURATAGG_ING);
                    }
                    else if (anINSC.DURATAGG_ING == -1)
                    {
                        DATASCAD_DTC = null;
                    }
                }
                else
                {
                    DATASCAD_DTC = null;
                }

                // The base create runs only once every check has passed and DATASCAD_DTC is final.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);

                return false;
            }
        }

        protected override Boolean OnAfterCreate
        (
            SqlTransaction theSqlTransaction,
            ref Boolean theNeedReload,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                // The subscription is read again in each after-hook; only a subscription with
                // IDCONTAT_UID set leads to a contact update.
                SOTT aSOTT = new SOTT();
                aSOTT.ID_RGD = this.IDSOTT_UID;
                if (!aSOTT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aSOTT.IDCONTAT_UID != null)
                {
                    CONT aCONT = new CONT();
                    aCONT.ID_RGD = aSOTT.IDCONTAT_UID;
                    if (!aCONT.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // A failure reading the contact or in AggiornaStatoPrivacy becomes false
                    // through the catch, within the same transaction as the saved row.
                    if (!aCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // theNeedReload is left as received, and the base hook is not called.
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        protected override Boolean OnAfterUpdate
        (
            SqlTransaction theSqlTransaction,
            ref Boolean theNeedReload,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                // The same steps as after a create, run after any update of this row.
                SOTT aSOTT = new SOTT();
                aSOTT.ID_RGD = this.IDSOTT_UID;
                if (!aSOTT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aSOTT.IDCONTAT_UID != null)
                {
                    CONT aCONT = new CONT();
                    aCONT.ID_RGD = aSOTT.IDCONTAT_UID;
                    if (!aCONT.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (!aCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }


        protected override Boolean OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Runs after the delete, using the IDSOTT_UID this object still holds in memory.
                SOTT aSOTT = new SOTT();
                aSOTT.ID_RGD = this.IDSOTT_UID;
                if (!aSOTT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aSOTT.IDCONTAT_UID != null)
                {
                    CONT aCONT = new CONT();
                    aCONT.ID_RGD = aSOTT.IDCONTAT_UID;
                    if (!aCONT.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (!aCONT.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }
    }
}
