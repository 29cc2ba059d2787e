/*
 * Wraps a thread row that points at the record state that created it and at its last record state,
 * and carries a name. Its methods run named custom queries, keyed by the thread id or, for pending
 * acts, by a user id. They turn the result rows into PRCD entities, user id strings or ThreadInfo
 * objects. Each method reports failure by returning false with an ErrorMessage and null outputs; a
 * failing query is thrown internally and caught to get there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    [TableBinding("SYS_WKF_THRD")]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-THRD")]
    public class THRD : BoundEntity
    {
        [FieldBinding("IDSRECCR_UID", "Id Stato del Record creatore del Thread")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SREC))]
        [PartNumber("CN4376PD")]
        public string IDSRECCR_UID;

        [FieldBinding("IDSRECUL_UID", "Id Stato del Record ultimo del Thread")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(SREC))]
        [PartNumber("CN5376PD")]
        public string IDSRECUL_UID;

        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("CN3376PD")]
        public string NOME_TXG;

        /// <summary>
        /// The summary is just the name, and the transaction is not used.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                theErrorMessage = null;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        public bool GetProcedimenti(SqlTransaction theSqlTransaction, out List<PRCD> thePRCDs, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DataTable dtProcedimenti = null;
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@IDTHRD", this.ID_RGD));

                // A null transaction selects the ReadCustomTable overload without one, so this
                // method also works outside a transaction.
                if (theSqlTransaction != null)
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETPROCEDIMENTITHREAD", theParams, theSqlTransaction, out dtProcedimenti, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETPROCEDIMENTITHREAD", theParams, out dtProcedimenti, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Each row is loaded into a new PRCD through LoadFromDataRow. No rows gives an
                // empty list, not null.
                thePRCDs = new List<PRCD>();

                foreach (DataRow currRow in dtProcedimenti.Rows)
                {
                    PRCD fcPRCDTemp = new PRCD();
                    fcPRCDTemp.LoadFromDataRow(currRow);
                    thePRCDs.Add(fcPRCDTemp);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePRCDs = null;
                return false;
            }
        }

        public bool GetProcedimentiOwners(SqlTransaction theSqlTransaction, out List<String> theUsersId, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DataTable dtOwners = null;
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@IDTHRD", this.ID_RGD));

                // Unlike GetProcedimenti, this method passes the transaction as it is, even when
                // it is null.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETPROCEDIMENTIOWNERSTHREAD", theParams, theSqlTransaction, out dtOwners, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theUsersId = new List<string>();
                // Only the first column of each row is used, converted with ToString.
                foreach (DataRow currRow in dtOwners.Rows)
                {
                    theUsersId.Add(currRow[0].ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theUsersId = null;
                return false;
            }
        }

        public bool GetProcedimentiManagers(SqlTransaction theSqlTransaction, out List<String> theUsersId, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DataTable dtManagers = null;
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@IDTHRD", this.ID_RGD));

                // Same shape as GetProcedimentiOwners; only the query name differs.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETPROCEDIMENTIMANAGERSTHREAD", theParams, theSqlTransaction, out dtManagers, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theUsersId = new List<string>();
                foreach (DataRow currRow in dtManagers.Rows)
                {
                    theUsersId.Add(currRow[0].ToString());
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theUsersId = null;
                return false;
            }
        }

        /// <summary>
        /// Runs without a transaction. The query gets the user id, and each returned thread id is
        /// read into a ThreadInfo, which is kept only when its status has at least one transition.
        /// Example: three ids where the second has no transitions give a list of two. One failed
        /// ThreadInfo read discards the whole result and returns false.
        /// </summary>
        public bool GetAttiPending(string theUserId, out List<BoundEntity.ThreadInfo> theAtti, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DataTable dtThreadsIdPending = null;
                List<SqlParameter> theParams = new List<SqlParameter>();
                theParams.Add(new SqlParameter("@USERID", theUserId));

                if (!SqlServerDriver.ReadCustomTable("WKF_GETATTIPENDING", theParams, out dtThreadsIdPending, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theAtti = new List<BoundEntity.ThreadInfo>();
                foreach (DataRow currRow in dtThreadsIdPending.Rows)
                {
                    BoundEntity.ThreadInfo fcThreadInfo = new BoundEntity.ThreadInfo();
                    if (!fcThreadInfo.Read(currRow[0].ToString(), out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (fcThreadInfo.StatusInfo.TransitionsInfo.Count > 0)
                    {
                        theAtti.Add(fcThreadInfo);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theAtti = null;
                return false;
            }
        }
    }
}
