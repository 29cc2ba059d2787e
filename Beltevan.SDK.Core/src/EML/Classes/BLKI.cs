/*
 * Models one address entry of a blacklist, stored in MDL_EML_BLKI and attached to a BLKL parent
 * through IDBLKL_UID. Before a new entry is created, the override runs FINDBLACKLISTADDRESS with
 * the entry's blacklist id and address and deletes every BLKI row it returns, in the same
 * transaction.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_BLKI", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-BLKI")]
	public class BLKI : BoundEntity
    {
		/// <summary>
		/// Foreign key to the owning BLKL; with INDIRIZ_EML it forms the query input used in
		/// OnBeforeCreate.
		/// </summary>
		[FieldBinding("IDBLKL___UID", null, false, false, "Id Blacklist")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(BLKL))]
        [PartNumber("LN4386ZD")]
		public string IDBLKL_UID; 
		[FieldBinding("INDIRIZ__EML", null, true, true, "Indirizzo Email")]
		[FieldRuleString("EML", true, null)]
        [PartNumber("LN2386ZD")]
		public string INDIRIZ_EML; 
		[FieldBinding("NOTA_____TXX", null, true, true, "Nota")]
		[FieldRuleString("TXX", true, null)]
        [PartNumber("LN3386ZD")]
		public string NOTA_TXX; 
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                DataTable tableBLKI = new DataTable();
                // A failed read becomes an exception, so the catch below builds the returned
                // ErrorMessage and nothing is deleted.
                if (!(SqlServerDriver.ReadCustomTable(new FINDBLACKLISTADDRESS()
                {
                    INPUT_ID_BLACKLIST = { Value = this.IDBLKL_UID },
                    INPUT_EMAIL = { Value = this.INDIRIZ_EML }
                },theSqlTransaction, out tableBLKI, out theErrorMessage)))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow rowBlki in tableBLKI.Rows)
                {
                    BLKI objBlki = new BLKI();
                    objBlki.LoadFromDataRow(rowBlki);
                    // The first failing delete ends the loop with false; deletions already done
                    // stay in theSqlTransaction for the caller to commit or roll back.
                    if (!(objBlki.Delete(theSqlTransaction, null, out theErrorMessage)))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
			}
			catch (System.Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
	}
}
