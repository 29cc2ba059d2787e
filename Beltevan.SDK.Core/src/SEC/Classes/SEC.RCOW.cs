using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	/// <summary>
	/// Rappresenta la relazione fra un record ed il suo eventuale ownere
	/// (SYS_SEC_RCOW)
	/// </summary>
	[TableBinding("SYS_SEC_RCOW", false, false, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-RCOW")]
    public class RCOW : BoundEntity
	{
		[FieldBinding("IDRECORD_UID", null, false, false, "Id del Record")]
		[FieldRuleString("UID", true)]
        [ParentBinding(typeof(RECO))]
        [PartNumber("RN1366MD")]
        public String IDRECORD_UID;

		[FieldBinding("GRUPID___UID", null, false, true, "Id del Gruppo")]
		[FieldRuleString("UID", false)]
        [PartNumber("RN3366MD")]
        public String GRUPID_UID;

		[FieldBinding("USERID___UID", null, false, true, "Id Utente")]
		[FieldRuleString("UID", false)]
        [PartNumber("RN2366MD")]
        public String USERID_UID;

		/// <summary>
		/// Before a new ownership row is created, exactly one of group or user must be set, and the
		/// caller must own the record or run an admin session.
		/// </summary>
		protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Rejects both the case with neither owner and the case with both, so each row
				// names a single owner kind.
				if((GRUPID_UID == null && USERID_UID == null) ||
					(GRUPID_UID != null && USERID_UID != null))
				{
					theErrorMessage = new ErrorMessage("Specificare un gruppo " +
						"oppure un utente");
					return false;
				}

				//Se la sessione non e' di admin, devo verificare se il record corrente
				//ha un ownere, e se l'ownere e' l'utente corrente
				RECO lReco = new RECO();
				lReco.ID_RGD = IDRECORD_UID;
				if(!lReco.Read(theSqlTransaction, out theErrorMessage))
					return false;

				Boolean lIsOwner = false;
				if(!lReco.CurrentUserIsOwner(theSqlTransaction,
					out lIsOwner, out theErrorMessage))
					return false;

				// Ownership is checked first; admin sessions pass even when the current user is
				// not the owner. The refusal is thrown and turned into an error message by the
				// catch below.
				if(!lIsOwner && !SESS.ActiveSession.ISADMIN_SNG)
					throw new NotAuthorizedException("CHANGE_OWNERSHIP", lReco.ID_RGD);
					return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Deleting an ownership row applies the same owner-or-admin rule as creating one, so an
		/// ownership cannot be removed by a user who could not have set it.
		/// </summary>
		protected override Boolean OnBeforeDelete(SqlTransaction theSqlTransaction,
			String theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				//Se la sessione non e' di admin, devo verificare se il record corrente
				//ha un ownere, e se l'ownere e' l'utente corrente
				RECO lReco = new RECO();
				lReco.ID_RGD = IDRECORD_UID;
				if(!lReco.Read(theSqlTransaction, out theErrorMessage))
					return false;

				Boolean lIsOwner = false;
				if(!lReco.CurrentUserIsOwner(theSqlTransaction,
					out lIsOwner, out theErrorMessage))
					return false;

				if(!lIsOwner && !SESS.ActiveSession.ISADMIN_SNG)
					throw new NotAuthorizedException("CHANGE_OWNERSHIP", lReco.ID_RGD);

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
