/*
 * Bound entity for table MDL_CNT_TPAG that describes a payment type by name, day count,
 * end-of-month flag and default flag. Before every create or update, VerificaPredefinito runs in
 * the same transaction. It rejects the save when this row is flagged as default and the
 * FINDTIPOPAGAMENTOPREDEFINITO query returns any row. EvaluateSystemRecordUpdate compares the
 * pending values with the stored copy. When the SEC RECO record with the same id is marked as
 * system, it forbids changes to name, days and end-of-month.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_TPAG", false, true)]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-TPAG")]
    public class TPAG : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("YN5386WD")]
        public string NOME_TXG;

        [Platform.Data.FieldBinding("GIORNI___ING", null, true, true, "Giorni")]
        [Platform.Data.FieldRuleNumeric("ING", 0)]
        [Platform.Data.PartNumber("YN6386WD")]
        public long GIORNI_ING;

        [Platform.Data.FieldBinding("FINEMESE_SNG", null, true, true, "Fine Mese")]
        [Platform.Data.FieldRuleBoolean("SNG", false)]
        [Platform.Data.PartNumber("YN7386WD")]
        public bool FINEMESE_SNG;

        [Platform.Data.FieldBinding("PREDEFIN_SNG", null, true, true, "Predefinito")]
        [Platform.Data.FieldRuleBoolean("SNG", false)]
        [Platform.Data.PartNumber("HN0386ZD")]
        public bool PREDEFIN_SNG;

        /// <summary>
        /// The default-flag check runs before the base hook, so the base hook is reached only when
        /// the check passes.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaPredefinito(theSqlTransaction, out theErrorMessage))
                {
                    // A false result from the check, including the existing-default case, is
                    // thrown and caught below, where the message is rebuilt from the exception.
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaPredefinito(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// When PREDEFIN_SNG is false, returns true with a null error and runs no query. When it is
        /// true, any row returned by the query gives false with a user-facing message.
        /// </summary>
        private bool VerificaPredefinito(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (PREDEFIN_SNG == true)
                {
                    DataTable theResult = null;

                    // When ID_RGD is still null, as on a new record, a freshly generated GUID is
                    // passed instead, so the query input always holds a value.
                    if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.FINDTIPOPAGAMENTOPREDEFINITO() { INPUT_ID_TIPO_PAGAMENTO = { Value = ID_RGD == null ? Guid.NewGuid().ToString() : ID_RGD } }, theSqlTransaction, out theResult, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Example: saving a type with PREDEFIN_SNG true while the query finds one
                    // existing default row gives a count of 1, so the save is refused.
                    if (theResult.Rows.Count > 0)
                    {
                        theErrorMessage = new Platform.ErrorMessage("Attenzione! Impossibile proseguire. Esiste già un Tipo di Pagamento predefinito.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// theCanUpdate carries the decision. The return value only signals whether the evaluation
        /// itself succeeded, so a refused change still returns true.
        /// </summary>
        public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // A separate instance reads the stored version by id, so it can be compared with
                // the unsaved values held in this instance.
                TPAG theCurrentRecord = new TPAG();
                theCurrentRecord.ID_RGD = this.ID_RGD;
                if (!theCurrentRecord.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Beltevan.SDK.Core.Modules.SEC.Classes.RECO theRECO = new Beltevan.SDK.Core.Modules.SEC.Classes.RECO();
                theRECO.ID_RGD = this.ID_RGD;
                // Unlike the read above, this read takes no transaction, so it does not run inside
                // theSqlTransaction.
                if (!theRECO.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Only records flagged as system are restricted, and PREDEFIN_SNG may still change
                // on them. Example: stored GIORNI_ING 30 and pending 60 on a system record give
                // theCanUpdate false.
                if (theRECO.SISTEMA_SNG == true)
                {
                    if (theCurrentRecord.GIORNI_ING != this.GIORNI_ING || theCurrentRecord.FINEMESE_SNG != this.FINEMESE_SNG || !Platform.Utility.NullableStringEquals(theCurrentRecord.NOME_TXG, this.NOME_TXG))
                    {
                        theCanUpdate = false;
                        theCannotUpdateMessage = "Non è possibile modificare i campi Nome, Giorni e Fine mese";
                        return true;
                    }
                }

                theCanUpdate = true;
                theCannotUpdateMessage = "";
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                theCanUpdate = false;
                theCannotUpdateMessage = null;
                return false;
            }
        }
    }
}
