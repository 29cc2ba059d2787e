/*
 * Binds table MDL_ASS_SSTS to the fields below and adds three hooks that BoundEntity calls with a
 * SqlTransaction. Before a create, NUMERO_ING is filled from the GETLASTSESSIONNUMBER query.
 * Before an update, a record closed more than one day earlier by server time is refused unless
 * ourPubblicazione is set. Before a delete, every RILE row that refers to this record is deleted
 * first. Each hook turns an exception into an ErrorMessage and returns false.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSTS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSTS")]
    public class SSTS : BoundEntity
    {
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CNT.Classes.CUST))]
        [PartNumber("GN8376CD")]
        public string IDCLICNT_UID;

        /// <summary>
        /// Once this closing date is set, it starts the one-day window that OnBeforeUpdate
        /// enforces.
        /// </summary>
        [FieldBinding("DATACHSS_DTC", null, true, false, "Data Chiusura Sessione di Test")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("EN6366FD")]
        public DateTime? DATACHSS_DTC;

        [FieldBinding("PROGRAMM_SNG", null, false, false, "Sessione Programmata")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ON9366WD")]
        public bool PROGRAMM_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("SN5366ED")]
        public string NOME_TXG;

        [FieldBinding("IDOPERAT_COW", null, true, true, "Id Operatore")]
        [FieldRuleString("COW", true)]
        [PartNumber("VN9366ED")]
        public string IDOPERAT_COW;

        /// <summary>
        /// This is the only binding here with a non-null second argument, the SQL Server expression
        /// GETDATE().
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("SN3366ED")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// OnBeforeCreate overwrites this with the query result, so any value the caller set is
        /// replaced on create.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("NN9366FD")]
        public long NUMERO_ING;

        [FieldBinding("DATAEXEC_DTC", null, true, true, "Data di Esecuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("SN8366ED")]
        public DateTime? DATAEXEC_DTC;

        [FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento")]
        [FieldRuleString("FLG", false)]
        [PartNumber("VN7366ED")]
        public string DOCFILID_FLG;

        /// <summary>
        /// This flag is not bound to a column. If a caller sets it to true before an update,
        /// OnBeforeUpdate skips the closed-session check.
        /// </summary>
        public bool ourPubblicazione = false;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                long lLastSessionNumber = 0;

                // If the read fails, its error is rethrown and caught below, so the create is
                // refused with that error.
                if (!GetLastSessionNumber(theSqlTransaction, out lLastSessionNumber, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                NUMERO_ING = lLastSessionNumber;


                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new Platform.ErrorMessage(exc);

                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                DateTime? lCurrentDate = null;

                if (!Platform.Data.SqlServerDriver.GetServerDate(out lCurrentDate, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                if (DATACHSS_DTC != null && !ourPubblicazione)
                {
                    // Example: a record closed 25 hours before server time gives 90000 seconds,
                    // which is above 86400, so the update is refused. A gap of exactly 86400
                    // seconds passes, and so does a closing date later than server time. If the
                    // server date is null, the cast throws and the catch handles it.
                    if (((TimeSpan)(lCurrentDate - DATACHSS_DTC)).TotalSeconds > 86400)
                    {
                        theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile aggiornare la Sessione perché è stata chiusa in data: " + this.DATACHSS_DTC);

                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new Platform.ErrorMessage(exc);

                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                RILE lQuerySectionEL = new RILE();

                DataTable lDataTableRILE = new DataTable();

                // Reads every RILE row whose IDSSTEST_UID points at this record, using the
                // delete's own transaction.
                if (!lQuerySectionEL.Read(new ParentReference(this, "IDSSTEST_UID"), lDataTableRILE, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow lDataRowRILE in lDataTableRILE.Rows)
                {
                    RILE lRILE = new RILE();

                    lRILE.LoadFromDataRow(lDataRowRILE);

                    // Stops at the first child delete that fails and returns that child's error.
                    // Children deleted before it are not undone here.
                    if (!lRILE.Delete(theSqlTransaction, null, out theErrorMessage)) return false;
                }

                // This runs only after all children are deleted, so no RILE row still refers to
                // this record when it is removed.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new Platform.ErrorMessage(exc);

                return false;
            }
        }

        /// <summary>
        /// Runs the GETLASTSESSIONNUMBER query and returns the first column of its first row. On
        /// failure, the out value is 0.
        /// </summary>
        private bool GetLastSessionNumber(SqlTransaction theSqlTransaction, out long theLastSessionNumber, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lDataTable = null;

                if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Queries.GETLASTSESSIONNUMBER(), theSqlTransaction, out lDataTable, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // The cast needs a boxed long. An empty result, a DBNull or another numeric type
                // throws, and the catch reports it.
                theLastSessionNumber = (long)lDataTable.Rows[0][0];

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new Platform.ErrorMessage(exc);

                theLastSessionNumber = 0;

                return false;
            }
        }
    }
}
