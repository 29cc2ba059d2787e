/*
 * Binds one row of SYS_DMS_VASC to an entity through attributes. The row holds a field id and one
 * slot per value kind: text, email, link, date, currency, integer and long text. Creating,
 * updating or deleting the row first runs VerificaCampoClasseDoc inside the caller's transaction.
 * That check reads the CMPO record for IDCAMPO_UID, then the CLDC record it points to. It vetoes
 * the operation when that class is flagged by CLDISIST_SNG, before the base hook can run.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_VASC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-VASC")]
    public class VASC : BoundEntity
    {
        /// <summary>
        /// Links the row to a CMPO record. It must be set before any create, update or delete,
        /// because VerificaCampoClasseDoc looks up that record by this id.
        /// </summary>
        [FieldBinding("IDCAMPO__UID", null, false, false, "Id Campo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CMPO))]
        [PartNumber("TN7366ID")]        
        public string IDCAMPO_UID;
        
        [FieldBinding("VALEMAIL_TXG", null, false, true, "Valore Email")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("TN1366ID")]        
        public string VALEMAIL_TXG;
        
        /// <summary>
        /// Nullable, so an unset creation date is null in memory. The binding names the SQL Server
        /// expression GETDATE().
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("SN9366ID")]
        public Nullable<DateTime> REGDATA_DTR;
        
        [FieldBinding("VALLINK__TXG", null, false, true, "Valore Link")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("TN3366ID")]        
        public string VALLINK_TXG;
        
        [FieldBinding("VALDATA__DTC", null, false, true, "Valore Data")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [PartNumber("TN0366ID")]        
        public Nullable<DateTime> VALDATA_DTC;
        
        [FieldBinding("VALTESTO_TXG", null, false, true, "Valore Testo")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("TN5366ID")]        
        public string VALTESTO_TXG;

        /// <summary>
        /// Non-nullable decimal that starts at 0, so an unset currency value carries 0 rather than
        /// null.
        /// </summary>
        [FieldBinding("VALVALUT_IMP", null, false, true, "Valore Valuta")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("TN6366ID")]        
        public decimal VALVALUT_IMP = 0.000000M;

        /// <summary>
        /// Non-nullable long: unset means 0, not null.
        /// </summary>
        [FieldBinding("VALINTER_ING", null, false, true, "Valore Intero")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("TN2366ID")]        
        public long VALINTER_ING;
        
        [FieldBinding("VALTESLU_TXX", null, false, true, "Valore Testo Lungo")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("TN4366ID")]        
        public string VALTESLU_TXX;

        /// <summary>
        /// The check runs before base.OnBeforeCreate, so the base pre-create logic is skipped
        /// whenever the check fails.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // On failure the message is thrown, and the catch below replaces it with a new
                // ErrorMessage built from the exception.
                if (!VerificaCampoClasseDoc(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Every failure, including a rejection by the check, leaves here as false with an
                // ErrorMessage wrapping the exception.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same guard as creation: updates to a row whose class is flagged CLDISIST_SNG are refused
        /// before base.OnBeforeUpdate runs.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaCampoClasseDoc(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletion is also guarded, so IDCAMPO_UID must already be populated on this instance when
        /// it is deleted.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaCampoClasseDoc(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // theCausal is passed through unchanged, and only after the check has passed.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when both reads succeed and CLDISIST_SNG is false on the document
        /// class. Any failed read becomes false with an error message. Both reads use the caller's
        /// transaction, so they see that transaction's uncommitted changes.
        /// </summary>
        private bool VerificaCampoClasseDoc(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Assigned up front so the out parameter holds null on the success path.
                theErrorMessage = null;
                CMPO camporecord = new CMPO();
                camporecord.ID_RGD = IDCAMPO_UID;
                if (!camporecord.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                CLDC classedocumentale = new CLDC();
                // The document class id is taken from the CMPO record just read, so this lookup
                // depends on the first read succeeding.
                classedocumentale.ID_RGD = camporecord.IDCLADOC_UID;
                if (!classedocumentale.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The class flagged CLDISIST_SNG blocks the operation with a fixed message instead
                // of an exception, while read failures go through the catch.
                if (classedocumentale.CLDISIST_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile eseguire l'operazione richiesta. La classe documentale di appartenenza risulta essere di 'Sistema'");
                    return false;
                }
                return true;
            }
            catch (Exception x)
            {
                // Read failures arrive as ErrorMessageException and are turned into a fresh
                // ErrorMessage here.
                theErrorMessage = new ErrorMessage(x);
                return false;
            }
        }
    }
}
