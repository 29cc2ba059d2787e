/*
 * Maps the MDL_COM_PTAR table to a BoundEntity with two string fields and two overrides.
 * GetSummary reports the entity by its name. OnBeforeDelete first deletes CVAR records through a
 * ParentReference to this entity, inside the caller's transaction, then calls the base check. On
 * either path it converts failures into an ErrorMessage and a false return instead of letting the
 * exception escape.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;





using System;
using System.Data.SqlClient;
using System.Drawing.Printing;


namespace Beltevan.SDK.Core.Modules.COM.Classes {
	[TableBinding("MDL_COM_PTAR")]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-PTAR")]
	public class PTAR :
		BoundEntity {

		/// <summary>
		/// Bound to CONDIZIO_NOT with a null default, unlike NOME_TXG, which has an empty-string
		/// default.
		/// </summary>
		[FieldBinding("CONDIZIO_NOT", null, true, true, "Condizioni")]
		[FieldRuleString("NOT", false, null)]
		[PartNumber("CN7356WD")]
		public string CONDIZIO_NOT;

		[FieldBinding("NOME_____TXG", "", true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("TN5356VD")]
		public string			NOME_TXG;

		/// <summary>
		/// Reports success with the raw name, so the summary is null whenever NOME_TXG has not been
		/// set.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
			
			try {
				
				theSummaryText = NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch ( Exception theException ) {
				
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Order matters: the CVAR deletion runs before base.OnBeforeDelete, so dependent records
		/// are removed even if the base check then returns false; both use theSqlTransaction, so
		/// whether they persist depends on how the caller ends it.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
			
			try {
				
				CVAR myCVAR = new CVAR();
				// A false return is turned into an ErrorMessageException so the catch below
				// handles this failure the same way as any thrown exception.
				if ( !myCVAR.Delete(theSqlTransaction, new ParentReference(this, "IDPTAR___UID"), out theErrorMessage) )
					throw new ErrorMessageException(theErrorMessage);

				// Reached only after the CVAR deletion succeeded; the base result and its error
				// message are returned as they are.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch ( Exception theException ) {
				
				// Builds a new ErrorMessage from the exception, so a message from the CVAR
				// deletion comes back wrapped in one created from the ErrorMessageException, not
				// as the original object.
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}
	}
}
