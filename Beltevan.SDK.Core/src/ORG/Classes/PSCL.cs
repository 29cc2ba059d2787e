/*
 * Represents a bound record that belongs to a PODG parent through IDPODG_UID, with a number, a
 * name, a title and a description. Before creation, OnBeforeCreate fills NUMERO_ING from
 * GetLastNumber. GetLastNumber runs the custom query "ORG_GETULTIMONUMEROPSCL" for the parent id.
 * GetSummary reads the parent to build a short label. Every method reports failure by returning
 * false with an ErrorMessage instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Data.SqlClient;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_PSCL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-PSCL")]
    public class PSCL : BoundEntity
    {
        #region [---------- BINDINGS ----------]

        [FieldBinding("IDPODG___UID", null, false, false, "Id Punto Ordine del Giorno della Riunione"), FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.ORG.Classes.PODG))]
        [PartNumber("NN5386ZD")]
        public string IDPODG_UID;

        [PartNumber("NN6386ZD"), FieldRuleNumeric("ING", 0d)]
        [FieldBinding("NUMERO___ING", null, true, true, "Numero")]
        public long NUMERO_ING;

        [FieldBinding("NOME_____TXC", null, true, true, "Nome"), FieldRuleString(0, 50, null, true, null)]
        [PartNumber("NN7386ZD")]
        public string NOME_TXC;

        [FieldBinding("TITOLO___TXC", null, true, true, "Titolo"), FieldRuleString(0, 1000, null, false, null)]
        [PartNumber("NN8386ZD")]
        public string TITOLO_TXC;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione"), FieldRuleString("TXX", false, null)]
        [PartNumber("NN9386ZD")]
        public string DESCRIZ_TXX;

        #endregion

        #region [---------- METHODS ----------]

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // The parent is read again on each call, inside the caller's transaction, which
                // may be null.
                PODG oPODG = new PODG();
                oPODG.ID_RGD = this.IDPODG_UID;
                if (!oPODG.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                long nNUMERO_ING = oPODG.NUMERO_ING;

                // For example, a parent NUMERO_ING of 3 and NOME_TXC "Intro" give "OdG n. 3 -
                // Intro".
                theSummaryText += "OdG n. " + nNUMERO_ING.ToString() + " - " + this.NOME_TXC;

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

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                long nRes = 0;
                // Any NUMERO_ING the caller set beforehand is replaced by the queried value, and a
                // failed query makes the create step return false.
                if (!GetLastNumber(theSqlTransaction, out nRes, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                this.NUMERO_ING = nRes;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        
        public bool GetLastNumber(SqlTransaction theSqlTransaction, out long theLastNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction oSqlTransaction = theSqlTransaction;
                // A transaction is opened here only when the caller passes none, and only that one
                // is committed or rolled back below; a caller's transaction is left for the caller
                // to end.
                if (theSqlTransaction == null)
                    oSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    DataTable dtTable = null;
                    List<SqlParameter> oListSqlParameter = new List<SqlParameter>();
                    oListSqlParameter.Add(new SqlParameter("@ID_PODG", this.IDPODG_UID));
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETULTIMONUMEROPSCL", oListSqlParameter, oSqlTransaction, out dtTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The first cell must hold a boxed Int64, because unboxing an int or a DBNull
                    // throws. An empty result throws too, so both cases end in the outer catch and
                    // return false.
                    theLastNumber = (long)dtTable.Rows[0][0];

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(oSqlTransaction);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(oSqlTransaction);

                    // The failure is rethrown as it came; the outer catch builds the message from it.
                    throw;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // The out parameter must still be assigned on the failure path, so it is set to
                // zero.
                theLastNumber = 0;
                return false;
            }
        }

        #endregion
    }
}
