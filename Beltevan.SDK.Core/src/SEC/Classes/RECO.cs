/*
 * Represents one row of SYS_SEC_RECO, a per-record header that shares its ID_RGD with a record of
 * another entity type chosen by the model number in SCHDMODN_TXG. Most methods resolve that entity
 * through the model-number overload of GetBoundEntityInstance, copy this ID onto it and read it,
 * so every lookup depends on the two IDs matching. Updates run in two phases that share the four
 * private flags: OnBeforeUpdate compares the stored row with the in-memory values, checks rights
 * and sets the flags, then OnAfterUpdate writes RLOG entries, creates or deletes the OBJC security
 * object and raises the state-change event. TELNEREXVerifyRecord removes this header and its logs
 * when the target record is gone, and CreaMessaggioNotificaWorkflow builds a workflow notification
 * from a single matching transition.
 */
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using System.Data.SqlClient;
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	//----------------------------------------------------------------------------------------
	// CLASSE =================================================================================
	//----------------------------------------------------------------------------------------

	[TableBinding("SYS_SEC_RECO", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-SEC-RECO")]
	public partial class RECO : BoundEntity
	{
		//----------------------------------------------------------------------------------------
		// PROPERTIES =============================================================================
		//----------------------------------------------------------------------------------------

		[FieldBinding("IDRECWKF_UID", null, false, false, "Id Record Padre per il Workflow")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(RECO))]
		[PartNumber("JN6376DD")]
		public string IDRECWKF_UID;

		/// <summary>
		/// Used as the current state when not null; OnBeforeUpdate and OnAfterUpdate fall back to
		/// IDSTTARB_UID only when this field is null.
		/// </summary>
		[FieldBinding("IDSTTOUL_UID", null, true, false, "Id Ultimo Stato effettivo assegnato")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(STTO))]
		[PartNumber("JN8376DD")]
		public string IDSTTOUL_UID;

		/// <summary>
		/// Counts as the state only while IDSTTOUL_UID is null, so changing it alone does not mark
		/// a state change if IDSTTOUL_UID is set on both the stored and in-memory row.
		/// </summary>
		[FieldBinding("IDSTTARB_UID", null, true, false, "Id Stato Arbitrario assegnato")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(STTO))]
		[PartNumber("EN5386XD")]
		public string IDSTTARB_UID;

		[FieldBinding("IDVOLU___UID", null, true, false, "Id Volume di Archiviazione")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(VOLU))]
		[PartNumber("QN2396AD")]
		public string IDVOLU_UID;

		[FieldBinding("IDARCENV_UID", null, true, false, "Id Record Archiviazione Envelope")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(RECO))]
		[PartNumber("QN4396AD")]
		public string IDARCENV_UID;

		[FieldBinding("IDPLCY___UID", null, true, false, "Id Policy di Archiviazione")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(PLCY))]
		[PartNumber("QN7396AD")]
		public string IDPLCY_UID;

		[FieldBinding("IDUSERSN_UID", null, true, false, "Id Utente riferito allo Stato Nativo")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(USER))]
		[PartNumber("FN1396HD")]
		public string IDUSERSN_UID;

		[FieldBinding("IDACCNSN_UID", null, true, false, "Id Account riferito allo Stato Nativo")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(ACCN))]
		[PartNumber("FN2396HD")]
		public string IDACCNSN_UID;

		/// <summary>
		/// When true, OnBeforeUpdate skips all ownership, ACL and state checks and leaves every log
		/// flag false, so OnAfterUpdate writes nothing.
		/// </summary>
		[FieldBinding("DELETE___SNG", null, true, false, "Cancellazione")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("QN1366MD")]
		public bool DELETE_SNG;

		/// <summary>
		/// OnBeforeUpdate compares this with the stored value ignoring case, so changing only
		/// letter case is not treated as an ownership change.
		/// </summary>
		[FieldBinding("OWNER____OWN", null, true, true, "Owner del Record")]
		[FieldRuleString("OWN", true)]
		[PartNumber("PN8366MD")]
		public string OWNER_OWN;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("PN7366MD")]
		public System.DateTime? REGDATA_DTR;

		[FieldBinding("DTULTMOD_DTC", "GETDATE()", true, false, "Data Ultima Modifica")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("HN7376BD")]
		public System.DateTime? DTULTMOD_DTC;

		/// <summary>
		/// Switching this from false to true sets the ACL_ON flag and switching it from true to
		/// false sets the ACL_OFF flag; only the direction against the stored row matters.
		/// </summary>
		[FieldBinding("ISACL____SNG", null, true, true, "Controllo accesso abilitato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON0366ND")]
		public bool ISACL_SNG;

		/// <summary>
		/// Shown in the summary text produced by GetSummary.
		/// </summary>
		[FieldBinding("SCHDNOME_TXG", null, false, false, "Nome della Scheda")]
		[FieldRuleString("TXG", true)]
		[PartNumber("PN9366MD")]
		public string SCHDNOME_TXG;

		/// <summary>
		/// Selects which entity type the model-number overload of GetBoundEntityInstance builds; an
		/// unknown value makes the lookup methods return false with a "Model Number non valido"
		/// message.
		/// </summary>
		[FieldBinding("SCHDMODN_TXG", null, false, false, "Model Number della Scheda")]
		[FieldRuleString("TXG", true)]
		[PartNumber("QN0366MD")]
		public string SCHDMODN_TXG;

		[FieldBinding("DTGARBAG_DTC", null, true, false, "Data Garbage")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("RN5376KD")]
		public System.DateTime? DTGARBAG_DTC;
        
		[FieldBinding("DEFAULT__SNG", null, false, false, "Entità di Default")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("KN4376PD")]
		public bool DEFAULT_SNG;
        
		[FieldBinding("SISTEMA__SNG", null, false, false, "Entità di Sistema")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("KN5376PD")]
		public bool SISTEMA_SNG;

		[FieldBinding("ARCSUMRY_TXX", null, true, false, "Testo Summary Archiviazione")]
		[FieldRuleString("TXX", false)]
		[PartNumber("QN5396AD")]
		public string ARCSUMRY_TXX;

		[FieldBinding("ARCERROR_TXX", null, true, false, "Testo Errore Archiviazione")]
		[FieldRuleString("TXX", false)]
		[PartNumber("QN6396AD")]
		public string ARCERROR_TXX;
        
		[FieldBinding("STNATIVO_TXC", null, true, false, "Codice dello Stato nativo")]
		[FieldRuleString(5, 5, null, false)]
		[PartNumber("YN9396BD")]
		public string STNATIVO_TXC;
        
		[FieldBinding("CAUSCANC_TXG", null, true, false, "Causale Cancellazione")]
		[FieldRuleString("TXG", false)]
		[PartNumber("GN3396CD")]
		public string CAUSCANC_TXG;

		[FieldBinding("DTSTNATV_DTC", null, true, false, "Data dello Stato Nativo")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("FN0396HD")]
		public System.DateTime? DTSTNATV_DTC;
        
		/// <summary>
		/// Filled at most once by TELNEREXComputeTalkingId while it is null; the unique constraint
		/// means two records cannot share the same value.
		/// </summary>
		[FieldBinding("TALKID___TXG", null, true, true, "Identificativo per url parlanti")]
		[FieldRuleString("TXG", false)]
		[FieldUniqueConstraint("ZN7396QD")]
		[PartNumber("ZN6396QD")]
		public string TALKID_TXG;

		//----------------------------------------------------------------------------------------
		// Logging -------------------------------------
		private bool ourHaveToLogChangeOwnership;
		/// <summary>
		/// These flags carry the result of OnBeforeUpdate over to OnAfterUpdate within the same
		/// update; OnBeforeUpdate resets all of them first, so values from an earlier update never
		/// carry over.
		/// </summary>
		private bool ourHaveToLogChangeState;
		private bool ourHaveToLogACLON;
		private bool ourHaveToLogACLOFF;
		//----------------------------------------------------------------------------------------

		//----------------------------------------------------------------------------------------
		// METHODS ================================================================================
		//----------------------------------------------------------------------------------------

		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, 
			out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// String concatenation treats null as empty, so a name "Ordine" with model number
				// "X1" gives "Ordine (M/N: X1)", and two nulls give " (M/N: )" instead of failing.
				theSummaryText = this.SCHDNOME_TXG + " (M/N: " + this.SCHDMODN_TXG + ")";
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		public bool GetBoundEntityInstance(SqlTransaction theSqlTransaction, 
			out BoundEntity theBoundEntity, out ErrorMessage theErrorMessage)
		{
			// Returns true with an instance when the target exists, true with null when it does
			// not, and false only for an invalid model number or an error, so callers must check
			// for null even on success.
			try
			{
				theErrorMessage = null;
				theBoundEntity = null;

				string theModelNumber = this.SCHDMODN_TXG;

				if (!GetBoundEntityInstance(theModelNumber, this.TELNEREXAccountId, this.TELNEREXSessionId, out theBoundEntity, out theErrorMessage))
				{ throw new ErrorMessageException(theErrorMessage); }

				if (theBoundEntity != null)
				{
					// The target record uses the same ID as this header, which is why the ID is
					// copied before any existence check or read.
					theBoundEntity.ID_RGD = this.ID_RGD;

					// A false from Exists is reported as success with a null entity, not as a
					// failure.
					if (!theBoundEntity.Exists(theSqlTransaction, out theErrorMessage))
					{
						// Entità non esistente
						theBoundEntity = null;
						return true;
					}

					if (!theBoundEntity.Read(theSqlTransaction, out theErrorMessage))
					{ throw new ErrorMessageException(theErrorMessage); }
				}
				else
				{
					theErrorMessage = new ErrorMessage("Model Number non valido (" + theModelNumber + ")");
					return false;
				}

				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theBoundEntity = null;
				return false;
			}
		}

		//----------------------------------------------------------------------------------------
	
		public bool TELNEREXComputeTalkingId(out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage LoopErrorMessage = null;

				// Runs only while no talking ID is stored; an existing value is never recomputed.
				if (this.TALKID_TXG == null)
				{
					BoundEntity LoopBoundEntity = null;

					string theModelNumber = this.SCHDMODN_TXG;

					if (!GetBoundEntityInstance(theModelNumber, this.TELNEREXAccountId, this.TELNEREXSessionId, out LoopBoundEntity, out LoopErrorMessage))
					{ throw new ErrorMessageException(LoopErrorMessage); }

					if (LoopBoundEntity != null)
					{
						LoopBoundEntity.ID_RGD = this.ID_RGD;

						// Unlike the transaction overload, this reads without a transaction and a
						// missing record ends in an error instead of a null result.
						if (!LoopBoundEntity.Read(out LoopErrorMessage))
						{ throw new ErrorMessageException(LoopErrorMessage); }
					}
					else
					{
						theErrorMessage = new ErrorMessage("Model Number non valido (" + theModelNumber + ")");
						return false;
					}


					string LoopTalkingId = null;

					if (!LoopBoundEntity.GetTalkingId(null, out LoopTalkingId, out LoopErrorMessage))
					{ throw new ErrorMessageException(LoopErrorMessage); }

					// An empty or null talking ID leaves TALKID_TXG null and skips the write, so a
					// later call will try again.
					if (LoopTalkingId != null && LoopTalkingId != "")
					{
						this.TALKID_TXG = LoopTalkingId;

						if (this.UpdateRaw(out LoopErrorMessage) != BoundEntity.UpdateResult.Success)
						{ throw new ErrorMessageException(LoopErrorMessage); }
					}
				}
			
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		public bool TELNEREXVerifyRecord(out bool theIsDeletedNotExists, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage LoopErrorMessage = null;
				BoundEntity LoopBoundEntity = null;


				string theModelNumber = this.SCHDMODN_TXG;

				theIsDeletedNotExists = false;

				if (!GetBoundEntityInstance(theModelNumber, this.TELNEREXAccountId, this.TELNEREXSessionId, out LoopBoundEntity, out LoopErrorMessage))
				{ throw new ErrorMessageException(LoopErrorMessage); }

				if (LoopBoundEntity != null)
				{
					LoopBoundEntity.ID_RGD = this.ID_RGD;

					// A RecordNotFoundErrorMessage is the one read failure treated as a result,
					// not an error; any other failure is rethrown.
					if (!LoopBoundEntity.Read(out LoopErrorMessage))
					{ 
						if (LoopErrorMessage is RecordNotFoundErrorMessage)
						{
							theIsDeletedNotExists = true;

							RLOG RLOG = new RLOG();
							// Removes the RLOG rows whose IDRECORD_UID points at this header
							// before the header itself is deleted, so no log row is left pointing
							// at a deleted header.
							if (!RLOG.Delete(new BoundEntity.ParentReference(this, "IDRECORD_UID"), out LoopErrorMessage))
							{ throw new ErrorMessageException(LoopErrorMessage); }

							if (!this.Delete(null, out LoopErrorMessage))
							{ throw new ErrorMessageException(LoopErrorMessage); }
						}
						else
						{ throw new ErrorMessageException(LoopErrorMessage); }	
					}
				}
				else
				{
					theErrorMessage = new ErrorMessage("Model Number non valido (" + theModelNumber + ")");
					return false;
				}


				theErrorMessage = null;
				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				// The flag is reset on failure even if the log rows were already deleted before
				// the error.
				theIsDeletedNotExists = false;
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		public bool CurrentUserIsOwner(SqlTransaction theSqlTransaction, out bool theIsOwner, out ErrorMessage theErrorMessage)
		{
			try
			{

				System.Collections.Generic.List<SqlParameter> theParams = new System.Collections.Generic.List<SqlParameter>();
				// Asks the stored procedure about the user of the active session, not about
				// OWNER_OWN of this row.
				theParams.Add(new SqlParameter("@USERID___UID", SESS.ActiveSession.IDUSER_UID));
				theParams.Add(new SqlParameter("@ID_______RGD", this.ID_RGD));

				SqlParameter theOut = new SqlParameter("@ISOWNER", System.Data.SqlDbType.Bit); theOut.Direction = System.Data.ParameterDirection.Output;
				theParams.Add(theOut);


				if(!SqlServerDriver.ExecuteCustomStatement("SEC_USERISOWNEROFRECORD", theParams, theSqlTransaction,  out theErrorMessage))
				{ theIsOwner = false; return false; }

				// The procedure returns the answer through an output bit; a NULL output makes this
				// cast throw, and the catch turns that into a false return.
				theIsOwner = (bool)theOut.Value;

				return true;
			}
			catch(System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theIsOwner = false;
				return false;
			}
		}

		//----------------------------------------------------------------------------------------
		
		public bool CurrentUserIsInCharge(SqlTransaction theSqlTransaction, out bool theIsInCharge, out ErrorMessage theErrorMessage)
		{
			try
			{
				System.Collections.Generic.List<SqlParameter> theParams = new System.Collections.Generic.List<SqlParameter>();
				theParams.Add(new SqlParameter("@USERID___UID", SESS.ActiveSession.IDUSER_UID));
				theParams.Add(new SqlParameter("@ID_______RGD", this.ID_RGD));

				SqlParameter theOut = new SqlParameter("@ISINCHARGE", System.Data.SqlDbType.Bit); theOut.Direction = System.Data.ParameterDirection.Output;
				theParams.Add(theOut);
                                
				// Same pattern as CurrentUserIsOwner, but a different stored procedure decides
				// whether the active user is in charge of the record.
				if(!SqlServerDriver.ExecuteCustomStatement("SEC_USERISINCHARGEOFRECORD", theParams, theSqlTransaction,  out theErrorMessage))
				{ theIsInCharge = false; return false; }

				theIsInCharge = (bool)theOut.Value;

				return true;
			}
			catch(System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theIsInCharge = false;
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// All flags are cleared before any check, so an early return or a deleted record
				// leaves nothing for OnAfterUpdate to act on.
				this.ourHaveToLogChangeOwnership = false;
				this.ourHaveToLogACLON = false;
				this.ourHaveToLogACLOFF = false;
				this.ourHaveToLogChangeState = false;

				if (!this.DELETE_SNG)
				{
                    // Reads the stored copy of this same row inside the update transaction, so
                    // every comparison below is between the database values and the unsaved
                    // in-memory values.
                    RECO LoopNativeRECO = new RECO();
                    LoopNativeRECO.ID_RGD = this.ID_RGD;

					if (!LoopNativeRECO.Read(theSqlTransaction, out theErrorMessage)) 
					{ throw new ErrorMessageException(theErrorMessage); }

                    BoundEntity LoopBE = null;

					if (
						LoopNativeRECO.OWNER_OWN.ToLower() != this.OWNER_OWN.ToLower()
						|| LoopNativeRECO.ISACL_SNG != this.ISACL_SNG
						)
					{
						// Ownership is looked up only when the owner or the ACL flag changes,
						// which saves a stored-procedure call on other updates.
						bool theCurrentUserIsOwner = false;

						if (!this.CurrentUserIsOwner(theSqlTransaction, out theCurrentUserIsOwner, out theErrorMessage))
						{ throw new ErrorMessageException(theErrorMessage); }

						if (LoopNativeRECO.OWNER_OWN.ToLower() != this.OWNER_OWN.ToLower())
						{
							// The owner of the record and administrators skip the rights check;
							// anyone else is checked for CHANGE_OWNERSHIP on the target entity.
							if (!theCurrentUserIsOwner && !SESS.ActiveSession.ISADMIN_SNG)
							{
								if (!this.GetBoundEntityInstance(theSqlTransaction, out LoopBE, out theErrorMessage)) 
								{ throw new ErrorMessageException(theErrorMessage); }

								LoopBE.ValidateRight(theSqlTransaction, "CHANGE_OWNERSHIP");
							}

							this.ourHaveToLogChangeOwnership = true;
						}

						if (LoopNativeRECO.ISACL_SNG != this.ISACL_SNG)
						{
							// A stored false means ACL is being switched on, which needs
							// CHANGE_ACL_ON; the else branch handles switching off with
							// CHANGE_ACL_OFF.
							if (!LoopNativeRECO.ISACL_SNG)
							{
								if (!theCurrentUserIsOwner && !SESS.ActiveSession.ISADMIN_SNG)
								{
									// LoopBE is shared across the ownership and ACL branches so
									// the target entity is resolved at most once per update.
									if (LoopBE == null)
									{
										if (!this.GetBoundEntityInstance(theSqlTransaction, out LoopBE, out theErrorMessage)) 
										{ throw new ErrorMessageException(theErrorMessage); }
									}

									LoopBE.ValidateRight(theSqlTransaction, "CHANGE_ACL_ON");
								}

								this.ourHaveToLogACLON = true;
							}
							else
							{
								if (!theCurrentUserIsOwner && !SESS.ActiveSession.ISADMIN_SNG)
								{
									if (LoopBE == null)
									{
										if (!this.GetBoundEntityInstance(theSqlTransaction, out LoopBE, out theErrorMessage)) 
										{ throw new ErrorMessageException(theErrorMessage); }
									}

									LoopBE.ValidateRight(theSqlTransaction, "CHANGE_ACL_OFF");
								}

								this.ourHaveToLogACLOFF = true;
							}
						}
					}

					// The effective state is IDSTTOUL_UID when set, else IDSTTARB_UID, else empty,
					// in lower case; e.g. new IDSTTOUL null and IDSTTARB "ABC" gives "abc", which
					// equals an old IDSTTOUL "abc", so no state change is flagged.
					string LoopNewState = (this.IDSTTOUL_UID == null ? (this.IDSTTARB_UID == null ? "" : this.IDSTTARB_UID.ToLower()) : this.IDSTTOUL_UID.ToLower());
					string LoopOldState = (LoopNativeRECO.IDSTTOUL_UID == null ? (LoopNativeRECO.IDSTTARB_UID == null ? "" : LoopNativeRECO.IDSTTARB_UID.ToLower()) : LoopNativeRECO.IDSTTOUL_UID.ToLower());

					if (LoopOldState != LoopNewState)
					{ ourHaveToLogChangeState = true; }
				}

				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		protected override bool OnAfterUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction,
			ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{

				RLOG RLOG = null;

				// The ownership log records only the acting user and the event type, not the old
				// or new owner.
				if (this.ourHaveToLogChangeOwnership)
					if (new RLOG() { IDRECORD_UID = this.ID_RGD, TIPO_TXG = "CHANGE_OWNER", USERID_UID = SESS.ActiveSession.IDUSER_UID }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{ throw new ErrorMessageException(theErrorMessage); }

				if (this.ourHaveToLogACLON)
				{
					OBJC OBJC_LOCAL = new OBJC();
					// This code, "RECORD_" plus the upper-case ID, is the same key the ACL_OFF
					// branch uses to find the object again, so both must build it the same way.
					OBJC_LOCAL.CODICE_TXG = "RECORD_" + this.ID_RGD.ToUpper();
					OBJC_LOCAL.IDCLASSE_UID = OBCL.BELTEVAN_RECORD_CLASS_ID;
					OBJC_LOCAL.SISTEMA_SNG = false;

					if (OBJC_LOCAL.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{ throw new ErrorMessageException(theErrorMessage); }

					// The ACL_ON log entry is created only after the security object, so a failed
					// object creation leaves no log entry.
					RLOG = new RLOG() { IDRECORD_UID = this.ID_RGD, TIPO_TXG = "ACL_ON", USERID_UID = SESS.ActiveSession.IDUSER_UID };

					if (RLOG.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{ throw new ErrorMessageException(theErrorMessage); }
				}

				if (this.ourHaveToLogACLOFF)
				{
					System.Collections.Generic.List<SqlParameter> theParams = new System.Collections.Generic.List<SqlParameter>();
					theParams.Add(new SqlParameter("@CODICE___TXG", "RECORD_" + this.ID_RGD.ToUpper()));
					// The stored procedure returns the ID of the security object whose code
					// matches, and that ID is then used to delete it.
					SqlParameter theOut = new SqlParameter("@ID", System.Data.SqlDbType.UniqueIdentifier); theOut.Direction = System.Data.ParameterDirection.Output;
					theParams.Add(theOut);

					if (!SqlServerDriver.ExecuteCustomStatement("SEC_FINDRECOSECURIYOBJECT", theParams, theSqlTransaction, out theErrorMessage))
					{ throw new ErrorMessageException(theErrorMessage); }

					OBJC OBJC_LOCAL = new OBJC();
					OBJC_LOCAL.ID_RGD = theOut.Value.ToString();

					if (! (OBJC_LOCAL.Delete(theSqlTransaction, (BoundEntity.ParentReference)null, out theErrorMessage)))
					{ throw new ErrorMessageException(theErrorMessage); }

					RLOG = new RLOG() { IDRECORD_UID = this.ID_RGD, TIPO_TXG = "ACL_OFF", USERID_UID = SESS.ActiveSession.IDUSER_UID };

					if (RLOG.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{ throw new ErrorMessageException(theErrorMessage); }
				}

				if (this.ourHaveToLogChangeState)
				{
					BoundEntity LoopBE = null;

					if (!this.GetBoundEntityInstance(theSqlTransaction, out LoopBE, out theErrorMessage)) 
					{ throw new ErrorMessageException(theErrorMessage); }

					// Uses the same precedence as OnBeforeUpdate: IDSTTOUL_UID when set, else
					// IDSTTARB_UID.
					string theNewStateUID = (this.IDSTTOUL_UID == null ? this.IDSTTARB_UID : this.IDSTTOUL_UID);
					
					// The event is raised on the target entity, not on this header, after the
					// update has been written.
					if (!LoopBE.RaiseAfterStateChanged(theSqlTransaction, theNewStateUID, 
						out theErrorMessage)) 
					{ throw new ErrorMessageException(theErrorMessage); }
				}

				theErrorMessage = null;
				return true;
			}
			catch (System.Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		//----------------------------------------------------------------------------------------

		public bool CreaMessaggioNotificaWorkflow(NINV theNINV, out ErrorMessage theErrorMessage)
		{

			try
			{

				// The notification starts from the state-change row referenced by theNINV; its
				// states and note drive the transition lookup.
				SREC LoopSREC = new SREC();
				LoopSREC.ID_RGD = theNINV.IDSREC_UID;
				if (!LoopSREC.Read(out theErrorMessage))
				{ throw new ErrorMessageException(theErrorMessage); }


				RECO LoopReco = new RECO();
				// The RECO read here takes the SREC ID as its own ID, and only its REGDATA_DTR is
				// used later, as the record date in the message.
				LoopReco.ID_RGD = LoopSREC.ID_RGD;
				if (!LoopReco.Read(out theErrorMessage))
				{ throw new Exception(theErrorMessage.Message); }


				//trovo le transizioni
				System.Collections.Generic.List<SqlParameter> theParams = new System.Collections.Generic.List<SqlParameter>();
				theParams.Add(new SqlParameter("@MODEL_NUMBER", this.SCHDMODN_TXG));
				// A null origin state is passed as DBNull so the procedure receives SQL NULL,
				// which is the case for a transition with no origin state.
				theParams.Add(new SqlParameter("@ID_STATO_PROVENIENZA", (LoopSREC.IDSTTOPR_UID == null ? DBNull.Value : (object)LoopSREC.IDSTTOPR_UID)));
				theParams.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", LoopSREC.IDSTTO_UID));

				System.Data.DataTable theDataTable = new System.Data.DataTable();

				if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_3", theParams, out theDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }


				// A message is built only when exactly one transition matches; zero or several
				// rows return true with no message.
				if (theDataTable.Rows.Count == 1)
				{
					string theNomeUtenteOwner = null;
					string theStatoUscitaTXT = null;
					string theStatoEntrataTXT = null;

					SENT LoopSENT = new SENT();
					LoopSENT.ID_RGD = theDataTable.Rows[0]["ID_STATO_ENTITA"].ToString();
					if (!LoopSENT.Read(out theErrorMessage))
					{ throw new ErrorMessageException(theErrorMessage); }

					TENT theTENT = new TENT();
					theTENT.ID_RGD = theDataTable.Rows[0]["ID_TRANSIZIONE"].ToString();
					if (!theTENT.Read(out theErrorMessage))
					{ throw new ErrorMessageException(theErrorMessage); }


					STTO LoopSTTO_USCITA = null;
					// A transition without an origin state leaves the exit-state name null, while
					// the entry state is always read and must exist.
					if (theTENT.IDSTTOPR_UID != null)
					{
						LoopSTTO_USCITA = new STTO();
						LoopSTTO_USCITA.ID_RGD = theTENT.IDSTTOPR_UID;
						if (!LoopSTTO_USCITA.Read(out theErrorMessage))
						{ throw new ErrorMessageException(theErrorMessage); }
					}
					theStatoUscitaTXT = (LoopSTTO_USCITA == null ? null : LoopSTTO_USCITA.NOME_TXG);

					STTO LoopSTTO_ENTRATA = new STTO();
					LoopSTTO_ENTRATA.ID_RGD = theTENT.IDSTTODS_UID;
					if (!LoopSTTO_ENTRATA.Read(out theErrorMessage))
					{ throw new ErrorMessageException(theErrorMessage); }
					theStatoEntrataTXT = LoopSTTO_ENTRATA.NOME_TXG;


					USER LoopOwner = null;
					if (LoopSREC.OWNER_OWN != null)
					{
						LoopOwner = new USER();
						LoopOwner.ID_RGD = LoopSREC.OWNER_OWN;
						if (!LoopOwner.Read(out theErrorMessage))
						{ throw new Exception(theErrorMessage.Message); }
					}
					// When the SREC has no owner, the raw OWNER_OWN value of this header is used
					// in place of a user's full name.
					theNomeUtenteOwner = (LoopOwner == null ? this.OWNER_OWN : LoopOwner.FULLNAME_TXG);



					// All gathered values (the SREC note, record date, exit and entry state names
					// and owner name) go to CreaMessaggioNotificaWorkflowByModello, which builds
					// the message itself.
					if (!this.CreaMessaggioNotificaWorkflowByModello(theNINV, LoopSREC.NOTE_TXX, LoopReco.REGDATA_DTR, theStatoUscitaTXT, theStatoEntrataTXT, theNomeUtenteOwner, out theErrorMessage))
					{ throw new Exception(theErrorMessage.Message); }

				}



				return true;

			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}

		}

		//----------------------------------------------------------------------------------------

	} // FINE CLASSE RECO
} // FINE NAMESPACE
