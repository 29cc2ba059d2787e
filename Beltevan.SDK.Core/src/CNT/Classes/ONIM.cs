/*
 * Represents one imputation of an ONER amount to a CVOC cost item, and a unique constraint binds
 * the ONER and CVOC pair. Before the row itself is deleted, every child ONIC record pointing to it
 * through IDONIM___UID is loaded and deleted one at a time. Each ONIC's own delete hook then takes
 * its amount back off the related budget totals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    //====================================================================================================
    [TableBinding("MDL_CNT_ONIM", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-ONIM")]
	[UniqueConstraint("SN6376LD", "Univocità delle Voci di Costo per le Imputazioni dell'Onere")]
	public class ONIM : BoundEntity
    {
        [FieldBinding("IDONER___UID", null, false, false, "Id Altro Onere")]
        [FieldRuleString("UID", true, null)]
        [FieldUniqueConstraint("SN6376LD")]
		[ParentBinding(typeof(ONER))]
		[PartNumber("LN8376LD")]
        public string IDONER_UID;

        [FieldBinding("IDCVOC___UID", null, true, true, "Id Voce di Costo")]
        [FieldRuleString("UID", true, null)]
        [FieldUniqueConstraint("SN6376LD")]
        [ParentBinding(typeof(CVOC))]
		[PartNumber("LN9376LD")]
        public string IDCVOC_UID;

		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0.000000)]
		[PartNumber("LN7376LD")]
		public decimal IMPORTO_IMP = 0.000000M;

		/// <summary>
		/// Child deletions happen first and stop at the first failure, returning false before the
		/// base hook runs.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				ONIC theONIC = new ONIC();
				DataTable theDataTableONIC = new DataTable();
				// Fills the table with every ONIC row whose IDONIM___UID references this record;
				// if there are none, the loop is skipped.
				if (!theONIC.Read(new BoundEntity.ParentReference(this, "IDONIM___UID"), theDataTableONIC, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				foreach (DataRow row in theDataTableONIC.Rows) {
					ONIC theONICD = new ONIC();
					// Each row is loaded into its own ONIC instance, so Delete runs that
					// instance's hooks.
					theONICD.LoadFromDataRow(row);
					if (!theONICD.Delete(theSqlTransaction, null, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				}
				return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}
	}

	// ----------------------------------------------------------------------------------------------------
}
