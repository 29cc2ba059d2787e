/*
 * Models a named blacklist stored in MDL_EML_BLKL, which BLKI entries reference as their parent.
 * GetSummary reports the name. DeleteEmailRecords removes the entries of this blacklist that
 * FINDBLACKLISTADDRESS finds for a given address, using the same query-then-delete steps as BLKI
 * before a create.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_BLKL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-BLKL")]
	public class BLKL : BoundEntity
    {
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
        [PartNumber("KN9386ZD")]
		public string NOME_TXG;

		#region Implementazione di BoundEntity
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The summary is just NOME_TXG, so a null name gives a null summary and still
				// returns true.
				theSummaryText = this.NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}
		#endregion

        #region Metodi specifici del BLKL
        public bool DeleteEmailRecords(SqlTransaction theSqlTransaction, string theEmailAddress, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable tableBLKI = new DataTable();
                // This record's own ID_RGD is passed as the blacklist id; only the address comes
                // from the caller.
                if (!(SqlServerDriver.ReadCustomTable(new FINDBLACKLISTADDRESS()
                {
                    INPUT_ID_BLACKLIST = { Value = this.ID_RGD },
                    INPUT_EMAIL = { Value = theEmailAddress }
                },theSqlTransaction, out tableBLKI, out theErrorMessage)))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow rowBlki in tableBLKI.Rows)
                {
                    BLKI objBlki = new BLKI();
                    objBlki.LoadFromDataRow(rowBlki);
                    // Each row is loaded into a BLKI and deleted in the caller's transaction. An
                    // empty result deletes nothing and returns true, and a failing delete ends the
                    // loop with false.
                    if (!(objBlki.Delete(theSqlTransaction, null, out theErrorMessage)))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }
        #endregion
	}
}
