/*
 * Stores an amount in table MDL_CNT_INCA, linked to a movement (IDMOVIME_UID) and to exactly one
 * of six other referenced records. Before create and update, it counts the six reference fields
 * that are not null and refuses to save unless the count is one. After create, update and delete,
 * it reads the movement and calls its AggiornaRiferimento, then calls AggiornaEntitaReferenziate.
 * That method re-reads and re-saves the FPRT record when IDRATAFP_UID is set. Every step runs on
 * the caller's SqlTransaction, and any exception is reported as a false result with an
 * ErrorMessage.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.TAX.Classes;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_INCA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-INCA")]
    public class INCA : BoundEntity
    {
        /// <summary>
        /// First of six reference fields that exclude each other; the before-create and
        /// before-update hooks require exactly one of them to be non-null, and an empty string
        /// counts as set because only null is tested.
        /// </summary>
        [FieldBinding("IDRATATX_UID", null, true, true, "Id Rata Tasse")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(RATA))]
        [PartNumber("QN4366RD")]
        public string IDRATATX_UID = null;

        /// <summary>
        /// Points to a MOVM like IDMOVIME_UID, but it is a separate field and is one of the six
        /// counted references, while IDMOVIME_UID is not counted.
        /// </summary>
        [FieldBinding("IDSTOMOV_UID", null, true, true, "Id Movimento Stornato")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(MOVM))]
        [PartNumber("RN8366SD")]
        public string IDSTOMOV_UID = null;

        [FieldBinding("IDRATAFP_UID", null, true, true, "Id Rata Fattura Passiva")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPRT))]
        [PartNumber("QN2366RD")]
        public string IDRATAFP_UID = null;

        [FieldBinding("IDRATAFA_UID", null, true, true, "Id Rata Fattura Attiva")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FART))]
        [PartNumber("YN1366FD")]
        public string IDRATAFA_UID = null;

        /// <summary>
        /// The movement read in every after-hook; unlike the six references it is not part of the
        /// exactly-one count, and its FieldRuleString flag differs from theirs.
        /// </summary>
        [FieldBinding("IDMOVIME_UID", null, false, false, "Id Movimento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MOVM))]
        [PartNumber("YN0366FD")]
        public string IDMOVIME_UID = null;

        /// <summary>
        /// The column name passed to FieldBinding has extra underscores compared with the field
        /// name; the binding uses the attribute string, so the two must not be aligned by renaming
        /// only one.
        /// </summary>
        [FieldBinding("IDRONE___UID", null, true, true, "Id Ripartizione Altro Onere")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(RONE))]
        [PartNumber("QN4376LD")]
        public string IDRONE_UID = null;

        [FieldBinding("IDRPRO___UID", null, true, true, "Id Ripartizione Altro Provento")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(RPRO))]
        [PartNumber("WN4376LD")]
        public string IDRPRO_UID = null;

        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("XN9366FD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// The binding carries GETDATE() as its default expression, while the field itself starts
        /// null in a new object.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("XN8366FD")]
        public DateTime? REGDATA_DTR = null;

        /// <summary>
        /// Example: IDRATAFA_UID and IDRONE_UID both set gives count 2 and the save is refused;
        /// none set gives count 0 and is refused with the same message.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                int count = 0;
                if (IDRATAFA_UID != null)
                {
                    count++;
                }
                if (IDRATAFP_UID != null)
                {
                    count++;
                }
                if (IDRATATX_UID != null)
                {
                    count++;
                }
                if (IDSTOMOV_UID != null)
                {
                    count++;
                }
                if (IDRONE_UID != null)
                {
                    count++;
                }
                if (IDRPRO_UID != null)
                {
                    count++;
                }
                // Both zero and several references fail here; only a count of exactly one reaches
                // the base check.
                if (count != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! Non è possibile creare un Incasso che contenga un riferimento a più tipi di Rate.");
                    return false;
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                // Exceptions from the base hook are caught too, so callers always get false plus
                // an ErrorMessage rather than a thrown exception.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs the movement refresh first, then the referenced records; it returns true without
        /// calling base.OnAfterCreate and leaves theNeedReload unchanged.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only the key is filled in; Read loads the rest of the movement inside the same
                // transaction so it sees the row just written.
                MOVM tMOVMData = new MOVM() {ID_RGD = this.IDMOVIME_UID };
                if (!tMOVMData.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Throwing sends the failure to the catch below, which wraps it again in a new
                    // ErrorMessage built from the exception.
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!tMOVMData.AggiornaRiferimento(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!AggiornaEntitaReferenziate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Applies the same exactly-one rule on update, with the same message text as create.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                int count = 0;
                if (IDRATAFA_UID != null)
                {
                    count++;
                }
                if (IDRATAFP_UID != null)
                {
                    count++;
                }
                if (IDRATATX_UID != null)
                {
                    count++;
                }
                if (IDSTOMOV_UID != null)
                {
                    count++;
                }
                if (IDRONE_UID != null)
                {
                    count++;
                }
                if (IDRPRO_UID != null)
                {
                    count++;
                }
                if (count != 1)
                {
                    theErrorMessage = new ErrorMessage("Errore! Non è possibile creare un Incasso che contenga un riferimento a più tipi di Rate.");
                    return false;
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Same sequence as after create: the movement first, then AggiornaEntitaReferenziate, with
        /// true returned directly.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                MOVM tMOVMData = new MOVM() { ID_RGD = this.IDMOVIME_UID };
                if (!tMOVMData.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!tMOVMData.AggiornaRiferimento(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!AggiornaEntitaReferenziate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs after this row is removed, so both refreshes see the data without it; unlike the
        /// other after-hooks it finishes by calling the base hook.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                MOVM tMOVMData = new MOVM() { ID_RGD = this.IDMOVIME_UID };
                if (!tMOVMData.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!tMOVMData.AggiornaRiferimento(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!AggiornaEntitaReferenziate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Public, so it can be called with a null transaction, in which case it owns a transaction
        /// of its own. Only the FPRT reference triggers work; when any other reference is set, it
        /// just commits or returns true.
        /// </summary>
        public bool AggiornaEntitaReferenziate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Ownership rule: a transaction created here is committed or rolled back here,
                // while a caller's transaction is left for the caller to finish.
                SqlTransaction tSqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
                try
                {
                    if (this.IDRATAFP_UID != null)
                    {
                        /* Rata Fattura Passiva */
                        FPRT tRataFPRT = new FPRT() { ID_RGD = this.IDRATAFP_UID };
                        if (!tRataFPRT.Read(tSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Any UpdateResult other than Success, not only an explicit error, counts
                        // as failure; the re-save lets FPRT's own update logic run again.
                        if (tRataFPRT.Update(tSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(tSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    // Rolls back only its own transaction, then rethrows so the outer catch turns
                    // the exception into an ErrorMessage.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(tSqlTransaction);
                    }
                    throw;
                }
                return true;
            }
            catch (Exception e)
            {
                // Also catches failures from the commit, and from opening the transaction when
                // none was passed in.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
