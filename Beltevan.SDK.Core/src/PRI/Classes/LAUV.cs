/*
 * Stores versioned, dated text entries for an authorization letter (LAUT parent) in table
 * MDL_PRI_LAUV, with a pointer to a DMS file. Before insert, the entity fetches a version number
 * for the parent letter through a custom query. It then rejects date ranges that overlap other
 * entries tied to the same letter. Before update, only the overlap check runs. Each hook turns any
 * failure, thrown or returned, into an ErrorMessage and a false result, so the base hook runs only
 * when every earlier step has passed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LAUV", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LAUV")]
	public class LAUV: BoundEntity
	{
        [FieldBinding("IDLAUT___UID", null, false, false, "Id Lettera di Autorizzazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LAUT))]
        [PartNumber("QN3376OD")]
        public string IDLAUT_UID;
        
        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File del Documento")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [PartNumber("QN4376OD")]
        public string IDFPTR_UID;
        
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, true, DateRule.Undefined)]
        [PartNumber("QN5376OD")]
        public DateTime? DATAFINE_DTC;
        
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(DateRule.NotEarlierThan1900, DateRule.NotLaterThan2100, false, true, DateRule.Undefined)]
        [PartNumber("QN6376OD")]
        public DateTime? DATAINIZ_DTC;
        
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("QN7376OD")]
        public string TESTO_TXX;
        
        /// <summary>
        /// Set only inside OnBeforeCreate; updates leave the stored value unchanged.
        /// </summary>
        [FieldBinding("VERSIONE_ING", null, false, false, "Versione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN8376OD")]
        public long VERSIONE_ING;

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                long aLastVersionNumber = 0;
                // Runs first, so a failed lookup stops the create before the overlap check or the
                // base hook is reached.
                if(!this.GetLastVersionNumber(theSqlTransaction, out aLastVersionNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The value from the query is stored exactly as returned, with no increment
                // applied here.
                this.VERSIONE_ING = aLastVersionNumber;

                // Passing the parent-letter column as a dependency field ties the overlap check on
                // DATAINIZ_DTC and DATAFINE_DTC to that column.
                List<string> someDependencyFields = new List<string>();
                someDependencyFields.Add("IDLAUT___UID");
                if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", someDependencyFields, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		
		}
        
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // Same overlap rule as on create, so edited dates go through the same check; the
                // version number is not recomputed.
                List<string> someDependencyFields = new List<string>();
                someDependencyFields.Add("IDLAUT___UID");
                if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", someDependencyFields, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

        /// <summary>
        /// Calls the custom table PRI_GETLASTVERSIONNUMBERLETTERA inside the caller's transaction,
        /// keyed by IDLAUT_UID, and outputs 0 with false on any error.
        /// </summary>
        private bool GetLastVersionNumber(SqlTransaction theSqlTransaction, out long theLastVersionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = null;
                List<SqlParameter> someParameters = new List<SqlParameter>();
                someParameters.Add(new SqlParameter("@ID_LETT_AUTORIZZAZIONE", this.IDLAUT_UID));
                if(!SqlServerDriver.ReadCustomTable("PRI_GETLASTVERSIONNUMBERLETTERA", someParameters, theSqlTransaction, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only the first cell of the first row is read. An empty result throws and lands
                // in the catch. So does a cell that is not a boxed long, such as DBNull.
                theLastVersionNumber = (long)aDataTable.Rows[0][0];
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theLastVersionNumber = 0;
                return false;
            }
        }
	}
}
