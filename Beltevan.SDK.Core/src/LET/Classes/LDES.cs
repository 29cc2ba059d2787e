/*
 * Entity linking a LETT record to a CONT record, with an index and a boolean PERCONOS_SNG. Before
 * a create or an update, an INDICE_ING still at 0 is filled from GetLastIndexNumber, which runs
 * the custom query LET_GETLASTINDEXDESTINATARIO with IDLETT_UID as its parameter. The index is set
 * before the base hook runs, so the base sees the filled value; any failure ends as false with an
 * ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    [TableBinding("ERP_LET_LDES", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-LDES")]
    public class LDES : BoundEntity
    {
        [FieldBinding("IDLETT___UID", null, false, false, "Id Lettera")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(LETT))]
        [PartNumber("TN0396FD")]
        public string IDLETT_UID;
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("TN1396FD")]
        public string IDCONT_UID;
        [FieldBinding("INDICE___ING", null, true, true, "Indice")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN2396FD")]
        public long INDICE_ING;
        [FieldBinding("PERCONOS_SNG", null, true, true, "Per conoscenza")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN3396FD")]
        public bool PERCONOS_SNG;

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Zero means not yet assigned; a nonzero index, including a negative one, is kept
                // unchanged.
                if (INDICE_ING == 0)
                {
                    long theLastIndexNumber = 0;
                    // A lookup failure is rethrown so the catch below reports it, with a new
                    // ErrorMessage built from the exception.
                    if (!GetLastIndexNumber(theSqlTransaction, out theLastIndexNumber, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // The returned value is stored as is, with no increment: if the query yields
                    // 3, INDICE_ING becomes 3.
                    INDICE_ING = theLastIndexNumber;
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same fill rule as on create, so an update that sets the index back to 0 gets it
                // reassigned.
                if (INDICE_ING == 0)
                {
                    long theLastIndexNumber = 0;
                    if (!GetLastIndexNumber(theSqlTransaction, out theLastIndexNumber, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    INDICE_ING = theLastIndexNumber;
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        public bool GetLastIndexNumber(SqlTransaction theSqlTransaction, out long theLastIndexNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theLastIndexNumber = 0;
                DataTable dt = null;
                List<SqlParameter> Parameters = new List<SqlParameter>();
                // IDLETT_UID is the query's only parameter, so it must be set before this runs.
                Parameters.Add(new SqlParameter("@ID_LETTERA", IDLETT_UID));
                if (!SqlServerDriver.ReadCustomTable("LET_GETLASTINDEXDESTINATARIO", Parameters, theSqlTransaction, out dt, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Reads the first cell of the first row as a long; an empty result, a DBNull or a
                // non-Int64 value throws, and the catch returns false with the index reset to 0.
                theLastIndexNumber = (long)dt.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theLastIndexNumber = 0;
                return false;
            }
        }
    }
}
