/*
 * Links a protocol (PROT) to a potential assignee (PRAP) and keeps the protocol's assignee summary
 * current. Every create, update or delete of a row is first checked against its parent protocol: a
 * protocol with native status "ANNUL" refuses the change, and PROT.ValidatePast12HoursUpdate must
 * also pass. After each create, update or delete, CompilaListaAffidatariProtocollo reads all rows
 * of the same protocol and rewrites PROT.LISTAFFI_TXG from the names of the rows flagged as
 * principal assignee. Every step runs inside the caller's SqlTransaction, so a failure in the
 * protocol update reaches the caller as a false result within that same transaction.
 */
#pragma warning disable RECS0092
#pragma warning disable IDE1006
#pragma warning disable RECS0060
#pragma warning disable RECS0063
#pragma warning disable RECS0054
#pragma warning disable SA1200 // 0 warnings
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;

/// <summary>
/// Gestione Organizzazione Aziendale
/// </summary>
namespace Beltevan.SDK.Core.Modules.SEG.Classes 
{
	// - - - - - - - - - - T A B L E   B I N D I N G S - - - - - - - - - -
	/// <summary>
	/// MDL_SEG_PRAF
	/// </summary>
	[TableBinding("MDL_SEG_PRAF")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-PRAF")]
	public class PRAF : BoundEntity
	{
	    #region - - - - - - - - - - F I E L D S / M E M B E R S - - - - - - - - - -
	    /// <summary>
		/// Id Protocollo
		/// </summary>
		[FieldBinding("PROTID___UID", null, false, false, "Id Protocollo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(PROT))]
		[PartNumber("AN5356XD")]
		public string PROTID_UID;
		
		/// <summary>
		/// Note
		/// </summary>
		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("BN9356XD")]
		public string NOTE_TXX;
		
		/// <summary>
		/// Indice
		/// </summary>
		[FieldBinding("INDICE___ING", null, true, false, "Indice")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("CN0356XD")]
		public long INDICE_ING;
		
		/// <summary>
		/// Id User
		/// </summary>
		[FieldBinding("USERID___UID", null, true, true, "Id User")]
		[FieldRuleString("UID", false)]
		[PartNumber("JN3366AD")]
		public string USERID_UID;
		
		/// <summary>
		/// Affidatario principale
		/// </summary>
		[FieldBinding("AFFPRINC_SNG", null, true, true, "Affidatario Principale")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("DN2366OD")]
		public bool AFFPRINC_SNG = true;
		
		/// <summary>
		/// Id Protocollo Affidatari Potenziali
		/// </summary>
		[FieldBinding("IDPRAP___UID", null, false, true, "Id Protocollo Affidatari Potenziali")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(PRAP))]
		[PartNumber("PN3366AD")]
		public string IDPRAP_UID;
		#endregion
		
		#region - - - - - - - - - - T R I G G E R S  (OVERRIDABLES) - - - - - - - - - -
		/// <summary>
        /// Override di OnBeforeCreate
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region - - - - - Verifica stato Protocollo - - - - -
                // The protocol is loaded by this row's PROTID_UID so its current status can be
                // checked; if the read fails, the catch turns the error into a false result and
                // the create is refused.
                PROT theProt = new PROT();
                theProt.ID_RGD = this.PROTID_UID;
                if (!theProt.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A cancelled protocol blocks the change before any other check runs, so
                // ValidatePast12HoursUpdate is never reached in that case.
                if (theProt.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    // Returning here instead of throwing gives the caller the message exactly as
                    // built, with its LogicalViolation type, rather than one rebuilt from an
                    // exception in the catch block.
                    return (false);
                }
                // The protocol must also pass ValidatePast12HoursUpdate; a failure is rethrown and
                // ends as false, so base.OnBeforeCreate is not called.
                if (!theProt.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                #endregion - - - - - Verifica stato Protocollo - - - - -
                // The base hook runs only after both protocol checks have passed.
                return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }
        
        /// <summary>
        /// Override di OnBeforeUpdate
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region - - - - - Verifica stato Protocollo - - - - -
                // Same protocol checks as in OnBeforeCreate, applied before an update: read the
                // parent, refuse "ANNUL", then require ValidatePast12HoursUpdate.
                PROT theProt = new PROT();
                theProt.ID_RGD = this.PROTID_UID;
                if (!theProt.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (theProt.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return (false);
                }
                if (!theProt.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                #endregion - - - - - Verifica stato Protocollo - - - - -
                return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }

        /// <summary>
        /// Override di OnBeforeDelete
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region - - - - - Verifica stato Protocollo - - - - -
                // Same protocol checks again before a delete, so a row of a cancelled protocol
                // cannot be removed either; theCausal is passed through unchanged to the base
                // hook.
                PROT theProt = new PROT();
                theProt.ID_RGD = this.PROTID_UID;
                if (!theProt.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (theProt.GetNativeStatusCode() == "ANNUL")
                {
                    theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return (false);
                }
                if (!theProt.ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                #endregion - - - - - Verifica stato Protocollo - - - - -
                return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }

        /// <summary>
        /// Override di OnAfterCreate
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The list is rebuilt after the row is written, so the read inside
                // CompilaListaAffidatariProtocollo already includes this row with its current
                // AFFPRINC_SNG and IDPRAP_UID.
                if (!CompilaListaAffidatariProtocollo(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }

        /// <summary>
        /// Override di OnAfterUpdate
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!CompilaListaAffidatariProtocollo(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }

        /// <summary>
        /// Override di OnAfterDelete
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Runs after the delete, so the list is rebuilt from the rows still read for the
                // protocol at that point.
                if (!CompilaListaAffidatariProtocollo(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The base hook runs only once the protocol list has been rewritten successfully.
                return (base.OnAfterDelete(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }

        /// <summary>
        /// Compila la lista degli affidatari nel protocollo
        /// </summary>
        private bool CompilaListaAffidatariProtocollo(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                PROT theProt = new PROT();
                // The protocol is read fresh here because its LISTAFFI_TXG is overwritten and
                // saved with Update further down.
                theProt.ID_RGD = this.PROTID_UID;
                if (!theProt.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                DataTable theRecords = new DataTable();
                PRAF theParentProt = new PRAF();
                // Reads into theRecords every PRAF row whose PROTID___UID points to this protocol,
                // including the current row.
                if (!theParentProt.Read(new BoundEntity.ParentReference(theProt, "PROTID___UID"), theRecords, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // theIndex counts only the principal rows, so the separator depends on how many
                // names have been added and not on the row's position in the table.
                int theIndex = 0;
                string theLista = null;
                if (theRecords.Rows.Count > 0)
                {
                    foreach (DataRow theDataRow in theRecords.Rows)
                    {
                        // One PRAF instance is reused; each LoadFromDataRow overwrites its fields
                        // with the next row before they are read.
                        theParentProt.LoadFromDataRow(theDataRow);
                        // Only rows flagged as principal assignee add a name. Example: rows A
                        // (principal), B (not), C (principal) give theIndex 1 then 2 and the list
                        // "A - C".
                        if (theParentProt.AFFPRINC_SNG)
                        {
                            theIndex++;
                            PRAP theAffPot = new PRAP();
                            theAffPot.ID_RGD = theParentProt.IDPRAP_UID;
                            // Each principal row needs its own PRAP read to get NOMECOMP_TXC; a
                            // failed read aborts the rebuild and no protocol update is made.
                            if (!theAffPot.Read(theSqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // The " - " separator is added only before the second and later names,
                            // so the list never starts with it.
                            if (theIndex > 1)
                            {
                                theLista = theLista + " - ";
                            }
                            theLista = theLista + theAffPot.NOMECOMP_TXC;
                        }
                    }
                    if (theLista != null)
                    {
                        // The list is cut to its first 255 characters. Example: three
                        // 100-character names joined give 100+3+100+3+100 = 306 characters, so the
                        // last 51 are dropped.
                        if (theLista.Length > 255)
                        {
                            theProt.LISTAFFI_TXG = theLista.Substring(0, 255);
                        }
                        else
                        {
                            theProt.LISTAFFI_TXG = theLista;
                        }
                    }       
                    else
                    {
                        // Rows exist but none is principal: theLista is still null and the
                        // protocol field is cleared.
                        theProt.LISTAFFI_TXG = null;
                    }
                    // Any result other than Success counts as a failure; the error is rethrown and
                    // the whole method returns false.
                    if (theProt.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    // No rows remain for the protocol, for example after its last row is deleted,
                    // so the list is cleared and saved.
                    theProt.LISTAFFI_TXG = null;
                    if (theProt.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return (false);
            }
        }
        #endregion
    }	// c.class PRAF
}  // ns.Beltevan.SDK.Core.Modules.SEG.Classes
