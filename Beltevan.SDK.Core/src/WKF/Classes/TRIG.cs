/*
 * Holds a trigger row: a model number, flags for the create, update and delete phases, and SQL
 * text. Both pre-save hooks run WKF_GETTRIGGERBYMODELNUMBER with the model number and a trigger
 * id. Any returned row blocks the save with a duplicate-model-number message before the base logic
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_TRIG")]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-TRIG")]
    public class TRIG : BoundEntity
    {
        [FieldBinding("MODELNUM_TXC", "Model Number")]
        [FieldRuleString(23, 23, null, true)]
        [PartNumber("SN2376ID")]
        public string MODELNUM_TXC;

        [FieldBinding("CREATE___SNG", "Fase di Creazione")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("SN3376ID")]
        public bool CREATE_SNG;

        [FieldBinding("UPDATE___SNG", "Fase di Aggiornamento")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("SN4376ID")]
        public bool UPDATE_SNG;

        [FieldBinding("DELETE___SNG", "Fase di Cancellazione")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("SN5376ID")]
        public bool DELETE_SNG;

        [FieldBinding("TXTSQL___TXX", "Testo SQL")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN6376ID")]
        public string TXTSQL_TXX;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@MODEL_NUMBER", this.MODELNUM_TXC));
                // On create there is no stored id yet, so a freshly generated Guid string is sent
                // as the trigger id.
                theParams.Add(new SqlParameter("@ID_TRIGGER", Guid.NewGuid().ToString()));

                DataTable dtTriggers = new DataTable();
                if (!SqlServerDriver.ReadCustomTable("WKF_GETTRIGGERBYMODELNUMBER", theParams, theSqlTransaction, out dtTriggers, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Any returned row counts as a clash, and zero rows lets the base create logic
                // run.
                if (dtTriggers.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Trigger configurato con lo stesso Model Number.");
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@MODEL_NUMBER", this.MODELNUM_TXC));
                // On update the entity's own ID_RGD is sent instead of a new Guid, so the query
                // receives the id of the row being saved.
                theParams.Add(new SqlParameter("@ID_TRIGGER", this.ID_RGD));

                DataTable dtTriggers = new DataTable();
                if (!SqlServerDriver.ReadCustomTable("WKF_GETTRIGGERBYMODELNUMBER", theParams, theSqlTransaction, out dtTriggers, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (dtTriggers.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Trigger configurato con lo stesso Model Number.");
                    return false;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Query failures are thrown above and land here, so the caller gets false with the
                // wrapped message.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
