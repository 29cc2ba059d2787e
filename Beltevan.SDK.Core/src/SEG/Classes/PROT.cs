using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using System.ServiceModel;

using D360V4.Service;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	/// "Protocollo"
	/// </summary>
	[TableBinding("MDL_SEG_PROT", true, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-PROT")]
	public class PROT : BoundEntity
	{
		/// <summary>
		/// Holds a TDOC ID; UIGetListaTipiDocumento offers the choices, keyed by TDOC.ID_RGD, and
		/// may preselect one by name.
		/// </summary>
		[FieldBinding("TDOCID___UID", null, true, true, "Id Tipo Documento")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TDOC))]
		[PartNumber("YN1356WD")]
		public string TDOCID_UID;

		/// <summary>
		/// Recipient chosen from the PRDA list on outgoing registrations. A null value together
		/// with non-empty DESAST_TXG means the free-text "Altro" recipient, which Validate may
		/// reject. When this is set, OnBeforeUpdate clears DESAST_TXG.
		/// </summary>
		[FieldBinding("IDDESAST_UID", null, true, true, "Id Destinatario Astratto")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(PRDA))]
		[PartNumber("EN9366OD")]
		public string IDDESAST_UID;

		/// <summary>
		/// Its parent type is PROT itself, so a registration can point to another row of the same
		/// table.
		/// </summary>
		[FieldBinding("IDPROT___UID", null, true, true, "Id Protocollo di Riferimento")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(PROT))]
		[PartNumber("TN0376ED")]
		public string IDPROT_UID;

		/// <summary>
		/// FieldValueIsRequired makes this required on PROTE instances; on other instances the base
		/// rule decides.
		/// </summary>
		[FieldBinding("TRICID___UID", null, true, true, "Id Tipo Ricezione")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TRIC))]
		[PartNumber("YN2356WD")]
		public string TRICID_UID;

		[FieldBinding("PROVINC__TXC", null, true, false, "Provincia Mittente Protocollo Entrata")]
		[FieldRuleString(2, 2, null, false, null)]
		[PartNumber("IN4356XD")]
		public string PROVINC_TXC;

		/// <summary>
		/// Callers do not set this: OnBeforeCreate overwrites it with the value from
		/// GETLASTPROTOCOLNUMBER, and GetSummary prints it padded to seven digits. FindProtocollo's
		/// query takes a number together with a year.
		/// </summary>
		[FieldBinding("PROTNUME_ING", null, false, false, "Numero Protocollo")]
		[FieldRuleNumeric("ING", 0D)]
		[PartNumber("WN3356WD")]
		public long PROTNUME_ING;

		[FieldBinding("DOCNUMER_TXG", null, true, true, "Numero Documento")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("WN4356WD")]
		public string DOCNUMER_TXG;

		[FieldBinding("LISTAFFI_TXG", null, true, false, "Lista Affidatari")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("DN4366OD")]
		public string LISTAFFI_TXG;

		[FieldBinding("ENTCOGN__COG", null, true, false, "Cognome Mittente Protocollo Entrata")]
		[FieldRuleString("COG", false, null)]
		[PartNumber("YN4356WD")]
		public string ENTCOGN_COG;

		/// <summary>
		/// One character: "E" marks incoming and "U" outgoing, and PROTE and PROTU set it in their
		/// constructors. Branches test only one of the two letters, so any other value takes the
		/// outgoing path in GetSummary but the incoming parameter names in OnAfterCreate.
		/// </summary>
		[FieldBinding("PROTTIPO_TXC", null, true, true, "Tipo Protocollo")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("WN1356WD")]
		public string PROTTIPO_TXC;

		[FieldBinding("ENTNAZ___NZE", null, true, false, "Nazione Mittente Protocollo Entrata")]
		[FieldRuleString("NZE", false, null)]
		[PartNumber("ZN2356WD")]
		public string ENTNAZ_NZE;

		[FieldBinding("LISTESTE_TXG", null, true, false, "Lista Estensori")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("DN3366OD")]
		public string LISTESTE_TXG;

		[FieldBinding("ENTCONID_UID", null, true, true, "Id Contatto Mittente Protocollo Entrata")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("IN5356XD")]
		public string ENTCONID_UID;

		[FieldBinding("ENTTITOL_TXG", null, true, false, "Titolo Mittente Protocollo Entrata")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("YN6356WD")]
		public string ENTTITOL_TXG;

		[FieldBinding("RIFERIME_TXG", null, true, true, "Riferimento")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("CN9366OD")]
		public string RIFERIME_TXG;

		[FieldBinding("DOCOGGET_TXG", null, true, true, "Oggetto Documento")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN6356WD")]
		public string DOCOGGET_TXG;

		[FieldBinding("COWNER___COW", null, true, true, "Coautore registrazione")]
		[FieldRuleString("COW", false, null)]
		[PartNumber("BN7366AD")]
		public string COWNER_COW;

		/// <summary>
		/// Free-text recipient used when IDDESAST_UID is null; Validate and OnBeforeUpdate decide
		/// how the two fields exclude each other.
		/// </summary>
		[FieldBinding("DESAST___TXG", null, true, true, "Campo Destinatario Astratto")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("EN8366OD")]
		public string DESAST_TXG;

		[FieldBinding("DOCDATA__DTC", null, true, true, "Data Documento")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("WN5356WD")]
		public DateTime? DOCDATA_DTC;

		[FieldBinding("ENTNOME__NOM", null, true, false, "Nome Mittente Protocollo Entrata")]
		[FieldRuleString("NOM", false, null)]
		[PartNumber("YN5356WD")]
		public string ENTNOME_NOM;

		[FieldBinding("DOCNOTE__TXG", null, true, true, "Note Documento")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("WN7356WD")]
		public string DOCNOTE_TXG;

		[FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("IN6356XD")]
		public string DOCFILID_FLG;

		[FieldBinding("ENTCAP___CAP", null, true, false, "CAP Mittente Protocollo Entrata")]
		[FieldRuleString("CAP", false, null)]
		[PartNumber("YN9356WD")]
		public string ENTCAP_CAP;

		/// <summary>
		/// The database default is GETDATE(). GetSummary reads .Value on it, and OnAfterCreate
		/// copies this instance's value into the emergency register's start and end dates.
		/// </summary>
		[FieldBinding("PROTDATA_DTR", "GETDATE()", false, false, "Data Protocollo")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("WN2356WD")]
		public DateTime? PROTDATA_DTR;

		[FieldBinding("ENTDENOM_DNM", null, true, false, "Denominazione Mittente Protocollo Entrata")]
		[FieldRuleString("DNM", false, null)]
		[PartNumber("YN7356WD")]
		public string ENTDENOM_DNM;

		/// <summary>
		/// Bound to the native status "ANNUL". Once that status holds, OnBeforeUpdate refuses any
		/// change except the status change itself.
		/// </summary>
		[FieldBinding("PROTANNU_DTC", null, true, true, "Data di Annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[FieldStatusBinding("Annullato", "ANNUL")]
		[FieldStatusTransition(null, 0, "Annulla protocollo")]
		[PartNumber("DN1366OD")]
		public DateTime? PROTANNU_DTC;

		/// <summary>
		/// The database default is NEWID(). OnAfterCreate changes the owner on the RECO master
		/// record, not this field.
		/// </summary>
		[FieldBinding("OWNER____OWN", "NEWID()", false, false, "Autore registrazione")]
		[FieldRuleString("OWN", true, null)]
		[PartNumber("BN6366AD")]
		public string OWNER_OWN;

		[FieldBinding("ENTCITTA_CIT", null, true, false, "Città Mittente Protocollo Entrata")]
		[FieldRuleString("CIT", false, null)]
		[PartNumber("ZN0356WD")]
		public string ENTCITTA_CIT;

		[FieldBinding("ENTINDIR_IND", null, true, false, "Indirizzo Mittente Protocollo Entrata")]
		[FieldRuleString("IND", false, null)]
		[PartNumber("YN8356WD")]
		public string ENTINDIR_IND;
		
		[FieldBinding("ENTDTRIC_DTC", null, true, true, "Data di Recezione Protocollo Entrata")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("EN8376OD")]
		public DateTime? ENTDTRIC_DTC;

		/// <summary>
		/// Zero means no emergency number. OnBeforeCreate requires both this and EMERDATA_DTC when
		/// exactly one emergency register is active, and forbids both when none is.
		/// </summary>
		[FieldBinding("EMERNUM__ING", null, false, true, "Numero di protocollo in emergenza")]
		[FieldRuleNumeric("ING", 0D)]
		[PartNumber("ZN4396BD")]
		public long EMERNUM_ING;

		[FieldBinding("EMERDATA_DTC", null, false, true, "Data di protocollo in emergenza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("ZN5396BD")]
		public DateTime? EMERDATA_DTC;


		/// <summary>
		/// Set by OnBeforeCreate when exactly one emergency register is active, and read by
		/// OnAfterCreate to extend that register's range.
		/// </summary>
		private REMG myRegistroEmergenzaAttivo = null;


		#region Override Methods

		/// <summary>
		/// Builds a one-line label such as "Entrata - Numero: 0000042 del " followed by
		/// PROTDATA_DTR as a short date in the current culture. The transaction argument is not
		/// read.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";

				// Any type other than "E" is shown as outgoing.
				if (this.PROTTIPO_TXC == "E")
				{
					theSummaryText += "Entrata";
				}
				else
				{
					theSummaryText += "Uscita";
				}

				// Seven-digit zero padding, for example 42 becomes "0000042". A null PROTDATA_DTR
				// throws, and the error comes back as a failed call.
				theSummaryText += " - Numero: " + this.PROTNUME_ING.ToString("0000000") + " del " + this.PROTDATA_DTR.Value.ToShortDateString();
                
				theErrorMessage = null;
				return true;
			}
			catch (Exception theException)
			{
				// Any failure, including a null registration date, returns false with the summary
				// set to null.
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
		}

        /// <summary>
        /// Adds one rule before the base validation: an outgoing registration with a free-text
        /// recipient is checked against the PROTOCOLLO_USCITA_DIS_DEST_ASTR_MAN parameter. Incoming
        /// registrations go straight to base.Validate.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.PROTTIPO_TXC == "U")
                {
                    // The free-text recipient ("Altro") is used when no list entry is chosen and
                    // the text is non-empty. Parameter "1" forbids it and allows only list
                    // entries.
                    if (this.IDDESAST_UID == null && this.DESAST_TXG != null && this.DESAST_TXG != "")
                    {
                        string parmVal = null;
                        // A failed parameter read throws and ends as a false result with that
                        // message. A null value is treated like any value other than "1", so the
                        // free text is accepted.
                        if (!PARM.StaticGetValore("PROTOCOLLO_USCITA_DIS_DEST_ASTR_MAN", out parmVal, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (parmVal != null && parmVal == "1")
                        {
                            theErrorMessage = new ErrorMessage("L'attuale configurazione permette solo l'utilizzo di Destinatari Astratti presenti nel menù a tendina con l'esclusione della voce 'Altro'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }

                }


                // Reached only when the parameter rule did not reject, so the base rules run after
                // it.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

		/// <summary>
		/// Handles three cases by the count of active emergency registers (one, none, several),
		/// then assigns the number. Each rejection returns false before GetLastProtocolNumber is
		/// called, so the number query runs only for a registration that passed these checks.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                DataTable theDataTable = new DataTable();
                // The active-register check and numbering run inside the caller's transaction, so
                // they see the same data as the insert.
                if (!SqlServerDriver.ReadCustomTable(new GETREGISTROEMERGENZAATTIVO(), theSqlTransaction, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

				// verifichiamo se c'è un registro di emergenza
                if (theDataTable.Rows.Count == 1)
				{
					// An emergency number of 0 counts as "not given", since the numeric field
					// defaults to 0.
					if (this.EMERNUM_ING == 0 || !this.EMERDATA_DTC.HasValue)
					{
						theErrorMessage = new ErrorMessage("E’ attiva la procedura di riconcilio del registro di emergenza è necessario specificare numero e data del protocollo di emergenza.");
						// The rejection returns false directly rather than throwing, so the caller
						// gets this text as a plain message instead of a wrapped exception.
						return false;
					}

                    // The query row gives only the register's ID, in column ID_______RGD. Read
                    // loads the full register within the same transaction, so OnAfterCreate can
                    // update it.
                    REMG theREMG = new REMG();
                    theREMG.ID_RGD = theDataTable.Rows[0]["ID_______RGD"].ToString();
                    if (!theREMG.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
					// The register is kept in a field and read back in OnAfterCreate, so one
					// instance must run create before and after in order. The register is updated
					// only after the number and date of this registration exist.
					myRegistroEmergenzaAttivo = theREMG;
				}
                else if (theDataTable.Rows.Count == 0)
				{
					// With no active register, a nonzero number or any date is refused. For
					// example, EMERNUM_ING 5 with no date is still rejected.
					if (this.EMERNUM_ING != 0 || this.EMERDATA_DTC.HasValue)
					{
						theErrorMessage = new ErrorMessage("Non è attiva una procedura di riconcilio del registro di emergenza per questo non è possibile indicare i riferimenti del protocollo di emergenza su questa registrazione.");
						return false;
					}
				}
				else
				{
					// Two or more active registers leave no single register to extend, so the
					// create is refused.
					theErrorMessage = new ErrorMessage("Impossibile creare il Protocollo perché esiste più di un Registro di Emergenza attivo.");
					return false;
				}

                // Verifico l'ultimo numero di protocollo memorizzato 
				long theLastProtocolNumber = 0;
                if (!this.GetLastProtocolNumber(theSqlTransaction, out theLastProtocolNumber, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Imposto il protocollo
                this.PROTNUME_ING = theLastProtocolNumber;

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Runs after the row is written, in this order: update the emergency register captured by
		/// OnBeforeCreate, find the master record, add default co-owners, then replace the owner.
		/// Failed steps throw and end as false, apart from the user lookup in the co-owner loop,
		/// which returns false directly.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The emergency register records the range of ordinary numbers used while
				// reconciling: the start is filled only on the first registration (still 0 or
				// null), and the end is moved to this registration every time. For example,
				// registering 120, 121 and 122 leaves start 120 and end 122.
				if (this.myRegistroEmergenzaAttivo != null)
				{
					if (this.myRegistroEmergenzaAttivo.NUMPRINI_ING == 0)
					{
						this.myRegistroEmergenzaAttivo.NUMPRINI_ING = this.PROTNUME_ING;
					}
					if (!this.myRegistroEmergenzaAttivo.DTPRINIZ_DTC.HasValue)
					{
						// The start date is checked apart from the start number, so a register
						// that already has a start number but no date gets only its date filled.
						this.myRegistroEmergenzaAttivo.DTPRINIZ_DTC = this.PROTDATA_DTR;
					}
					this.myRegistroEmergenzaAttivo.NUMPRFIN_ING = this.PROTNUME_ING;
					this.myRegistroEmergenzaAttivo.DTPRFINE_DTC = this.PROTDATA_DTR;
					// The register is saved once per create, keeping the start values and
					// replacing the end values.
					if (this.myRegistroEmergenzaAttivo.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}


                RECO theRECO = null;
                // Co-owner rows and the owner change go to the master record found for this
                // entity, not to the PROT row.
                if (!FindMasterRecord(theSqlTransaction, out theRECO, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                #region Aggiungiamo i coautori di default

                string parmVal = null;
                // The parameter name depends on the type: PROTOCOLLO_USCITA_... for "U", and
                // PROTOCOLLO_ENTRATA_... for every other value.
                if (!PARM.StaticGetValore(string.Format("PROTOCOLLO_{0}_DEFAULT_CO-OWNERS",(this.PROTTIPO_TXC == "U") ? ("USCITA") : ("ENTRATA")), out parmVal ,out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (parmVal != null)
                {
                    // The value holds names separated by ';'. Each name is tried first as a group
                    // and then as a user. Names that match neither are skipped silently, and empty
                    // items produced by extra separators are skipped too.
                    string[] theArray = parmVal.Split(';');
                    foreach (string item in theArray)
                    {

                        string theGroupID = null;
                        string theUserID = null;
                        // The group lookup runs first, so a name that exists both as a group and
                        // as a user is added as the group only.
                        if (!Beltevan.SDK.Core.Modules.SEC.Classes.GRUP.FindByGroupName(theSqlTransaction, item, out theGroupID, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (theGroupID == null)
                        {
                            if (!Beltevan.SDK.Core.Modules.SEC.Classes.USER.FindByUserName(theSqlTransaction, item, out theUserID, out theErrorMessage))
                            {
                                // This returns false without throwing. The error message comes
                                // from FindByUserName.
                                return false;
                            }
                        }

                        if (theGroupID != null || theUserID != null)
                        {
                            // Each row carries one of the two IDs: a group match leaves USERID_UID
                            // null, and a user match leaves GRUPID_UID null.
                            RCOW theRCOW = new RCOW();
                            theRCOW.USERID_UID = theUserID;
                            theRCOW.GRUPID_UID = theGroupID;
                            // Rows are tied to the master record's ID, which FindMasterRecord
                            // supplied above.
                            theRCOW.IDRECORD_UID = theRECO.ID_RGD;
                            if (theRCOW.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }

	            #endregion


                #region Modifichiamo l'Owner di registrazione

                parmVal = null;
                // When the default owner exists, the master record's owner is replaced by that
                // user, and a co-owner row is created for the current session user.
                if (!PARM.StaticGetValore(string.Format("PROTOCOLLO_{0}_DEFAULT_OWNER", (this.PROTTIPO_TXC == "U") ? ("USCITA") : ("ENTRATA")), out parmVal, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (parmVal != null)
                {
                    string theUserID = null;
                    // Unlike the co-owner loop, a failed user lookup here throws. An unknown name,
                    // which gives a null ID, skips the owner change entirely.
                    if (!Beltevan.SDK.Core.Modules.SEC.Classes.USER.FindByUserName(theSqlTransaction, parmVal, out theUserID, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theUserID != null)
                    {
                        RCOW theRCOW = new RCOW();
                        // The current session user is added as co-owner before the owner is
                        // replaced, so the registering user stays linked to the record.
                        theRCOW.USERID_UID = SESS.ActiveSession.IDUSER_UID;
                        theRCOW.IDRECORD_UID = theRECO.ID_RGD;
                        if (theRCOW.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Only the RECO master record's owner changes; this PROT instance's
                        // OWNER_OWN keeps its value.
                        theRECO.OWNER_OWN = theUserID;
                        if (theRECO.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

	            #endregion

                return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Checks run in order: cancelled status, the twelve-hour window, the recipient fields,
		/// then the base hook. A failed window check throws, and the catch returns false with its
		/// message.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A cancelled registration is frozen. The only update allowed is the one that
				// changes the status itself, which is flagged by TELNEREXNativeStatusChanging.
				if (this.GetNativeStatusCode() == "ANNUL" && !TELNEREXNativeStatusChanging)
				{
					theErrorMessage = new ErrorMessage("Il Protocollo è stato annullato. Non è possibile apportare modifiche.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

                if (!ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // For outgoing registrations, choosing a recipient from the list clears the free
                // text, so only one of the two is stored. The else branch leaves both values as
                // they are.
                if (this.PROTTIPO_TXC == "U")
                {
                    if (this.IDDESAST_UID != null)
                    {
                        this.DESAST_TXG = null;
                    }
                    else
                    {
                        this.IDDESAST_UID = null;
                    }
                }

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Checks the twelve-hour window and that this is the latest registration, then deletes the
		/// child rows that match the registration's type before returning true.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
                if (!ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

				bool IsLastProtocol = false;
                // Only the latest registration may be deleted, so deletion never leaves a gap in
                // the numbering. GETIFLASTPROTOCOL must return a single boolean cell; an empty
                // result throws and becomes a failed call.
                if (!this.GetIfLastProtocol(theSqlTransaction, out IsLastProtocol, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!IsLastProtocol)
                {
                    theErrorMessage = new ErrorMessage("Non è possibile eliminare la registrazione selezionata in quanto sono state eseguite delle registrazioni successive.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                
                #region Cancellazione Allegati


                // The attachments are looked up through a fresh copy read from the database by ID,
                // so the parent reference uses the stored record rather than this instance's
                // in-memory values.
                PROT theMasterPROT = new PROT();
                theMasterPROT.ID_RGD = this.ID_RGD;
                if (!theMasterPROT.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Se Entrata leggi PRAF e devi cancellare tutte le righe
                if (this.PROTTIPO_TXC == "E")
                {
                    // For an incoming registration, every PRAF row whose PROTID___UID points to
                    // this registration is deleted, and each row gets its own PRAF instance.
                    DataTable theDataTable_PRAF = new DataTable();
                    PRAF thePRAF = new PRAF();
                    if (!thePRAF.Read(new BoundEntity.ParentReference(theMasterPROT, "PROTID___UID"), theDataTable_PRAF, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theDataTable_PRAF.Rows.Count > 0)
                    {
                        foreach (DataRow theDataRow in theDataTable_PRAF.Rows)
                        {
                            PRAF theCurrentPRAF = new PRAF();
                            theCurrentPRAF.LoadFromDataRow(theDataRow);

                            if (!theCurrentPRAF.Delete(theSqlTransaction, null, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }
                else if (this.PROTTIPO_TXC == "U")
                {
                    // For an outgoing registration, the PRES and PRDS rows are both read before
                    // any is deleted, and then removed one table at a time. A type other than "E"
                    // or "U" deletes no child rows.
                    DataTable theDataTable_PRES = new DataTable();
                    PRES thePRES = new PRES();
                    if (!thePRES.Read(new BoundEntity.ParentReference(theMasterPROT, "PROTID___UID"), theDataTable_PRES, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DataTable theDataTable_PRDS = new DataTable();
                    PRDS thePRDS = new PRDS();
                    if (!thePRDS.Read(new BoundEntity.ParentReference(theMasterPROT, "PROTID___UID"), theDataTable_PRDS, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theDataTable_PRES.Rows.Count > 0)
                    {
                        // One PRES and one PRDS instance are reused for every row; LoadFromDataRow
                        // overwrites them before each Delete.
                        foreach (DataRow theDataRow in theDataTable_PRES.Rows)
                        {
                            thePRES.LoadFromDataRow(theDataRow);

                            if (!thePRES.Delete(theSqlTransaction, null, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    if (theDataTable_PRDS.Rows.Count > 0)
                    {
                        foreach (DataRow theDataRow in theDataTable_PRDS.Rows)
                        {
                            thePRDS.LoadFromDataRow(theDataRow);

                            if (!thePRDS.Delete(theSqlTransaction, null, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    
                }

                #endregion Cancellazione Allegati


				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

        /// <summary>
        /// Returns true without checking permissions when the record is at most twelve hours old.
        /// Beyond that it calls SESS.Validate with the permission for the type. The update, delete
        /// and file-pointer hooks all call it.
        /// </summary>
        public bool ValidatePast12HoursUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DateTime? theServerDate = null;
                if (!SqlServerDriver.GetServerDate(out theServerDate, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The registration date comes from the RECO row with this ID, not from
                // PROTDATA_DTR, and both reads use the caller's transaction.
                RECO theRECO = new RECO();
                theRECO.ID_RGD = this.ID_RGD;
                if (!theRECO.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DateTime? theRegistrazioneDate = theRECO.REGDATA_DTR;

                // 720 minutes is twelve hours. The age is measured from the database server clock
                // against the record's registration date, not the client clock, so client clock
                // skew cannot widen the window. A missing registration date throws on .Value and
                // fails the check.
                if (theServerDate.Value.Subtract(theRegistrazioneDate.Value).TotalMinutes > 720)
                {
                    // Example: a record registered at 08:00 and edited at 20:01 server time is 721
                    // minutes old and triggers the permission check. At exactly 20:00 the
                    // difference is 720, which is not greater, so no check runs.
                    if (this.PROTTIPO_TXC == "U")
                    {
                        // SESS.Validate's return value is ignored here, so the permission check
                        // has effect only if Validate itself throws; that exception is caught
                        // below and turns into a false result. Outgoing and incoming registrations
                        // need separate permissions.
                        SESS.Validate("MSTMDL-PRJ-ERP-SEG-PROT", "UPDATE_PAST_12_HOURS_PROT_OUT");
                    }
                    else
                    {
                        SESS.Validate("MSTMDL-PRJ-ERP-SEG-PROT", "UPDATE_PAST_12_HOURS_PROT_IN");
                    }
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

		/// <summary>
		/// These three file hooks have no try/catch, so a failed window check leaves the method as
		/// an ErrorMessageException instead of a false result.
		/// </summary>
		protected override bool OnValidateFilePointerCreate(SqlTransaction theSqlTransaction, SDK.Core.Modules.DMS.Classes.FPTR theFPTR, out ErrorMessage theErrorMessage)
		{
            // Adding, removing or changing attached files follows the same twelve-hour rule as
            // editing the record.
            if (!ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
		    return true;
		}

	    protected override bool OnValidateFilePointerDelete(SqlTransaction theSqlTransaction, SDK.Core.Modules.DMS.Classes.FPTR theFPTR, out ErrorMessage theErrorMessage)
		{
            if (!ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
            return true;
		}

		protected override bool OnValidateFilePointerUpdate(SqlTransaction theSqlTransaction, SDK.Core.Modules.DMS.Classes.FPTR theFPTR, out ErrorMessage theErrorMessage)
        {
            if (!ValidatePast12HoursUpdate(theSqlTransaction, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
            return true;
        }

		#endregion Override Methods

		#region Public UI Methods

		/// <summary>
		/// Returns every TDOC row the read yields as (ID_RGD, NOME_TXG) pairs in row order, plus an
		/// optional default ID.
		/// </summary>
		public bool UIGetListaTipiDocumento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDocumento, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
                theDefaultValue = null;
				theListaTipiDocumento = new List<KeyValuePair<object, string>>();
                string theNOME_TXG_FOR_DEFAULT = null;
                if (theCustomData != null)
                {
                    // theCustomData is expected to look like "documentType|recipient". The first
                    // part chooses the default document type, matched without regard to case.
                    // Defaults are set only when creating a new record; if several entries match,
                    // the last one wins.
                    theNOME_TXG_FOR_DEFAULT = theCustomData.ToString().Split('|')[0];
                }

				TDOC masterTDOC = new TDOC();
                DataTable currentTable = new DataTable();
                // This read takes no transaction, unlike the entity hooks.
                if (!masterTDOC.Read(new BoundEntity.ParentReference(null, null), currentTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
				foreach (DataRow currentDataRow in currentTable.Rows)
				{
					masterTDOC = new TDOC();
					masterTDOC.LoadFromDataRow(currentDataRow);
					theListaTipiDocumento.Add(new KeyValuePair<object, string>(masterTDOC.ID_RGD, masterTDOC.NOME_TXG));
                    // Example: with custom data "lettera|x" and rows named "Lettera" and "Fax", a
                    // new record gets the ID of "Lettera" as default, because both sides are
                    // lowercased before comparing.
                    if (this.RequireCreate())
                    {
                        if (theNOME_TXG_FOR_DEFAULT != null)
                        {
                            if (theNOME_TXG_FOR_DEFAULT.ToLower() == masterTDOC.NOME_TXG.ToLower())
                            {
                                theDefaultValue = masterTDOC.ID_RGD;
                            }
                        }
                    }
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaTipiDocumento = null;
                theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the recipient list from PRDA rows the same way as the document-type list, then
		/// appends "Altro" as the last item. For example, custom data "A|null" gives no default
		/// recipient, while "A|B" preselects the PRDA row named "b" or "B".
		/// </summary>
		public bool UIGetListaDestAstrattiProtUscita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaDestAstrattiProtUscita, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
                theDefaultValue = null;
				theListaDestAstrattiProtUscita = new List<KeyValuePair<object, string>>();
                string theNOME_TXG_FOR_DEFAULT = null;
                if (theCustomData != null)
                {
                    // The second part of the same value chooses the default recipient, and the
                    // literal "null" means no default. Text with no '|' throws and becomes a
                    // failed call.
                    theNOME_TXG_FOR_DEFAULT = theCustomData.ToString().Split('|')[1];
                    if (theNOME_TXG_FOR_DEFAULT == "null")
                    {
                        theNOME_TXG_FOR_DEFAULT = null;
                    }
                }

				PRDA masterPRDA = new PRDA();
                DataTable currentTable = new DataTable();
                if (!masterPRDA.Read(new BoundEntity.ParentReference(null, null), currentTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
				foreach (DataRow currentDataRow in currentTable.Rows)
				{
					masterPRDA = new PRDA();
					masterPRDA.LoadFromDataRow(currentDataRow);
					theListaDestAstrattiProtUscita.Add(new KeyValuePair<object, string>(masterPRDA.ID_RGD, masterPRDA.NOME_TXG));
                    if (this.RequireCreate())
                    {
                        if (theNOME_TXG_FOR_DEFAULT != null)
                        {
                            if (theNOME_TXG_FOR_DEFAULT.ToLower() == masterPRDA.NOME_TXG.ToLower())
                            {
                                theDefaultValue = masterPRDA.ID_RGD;
                            }
                        }
                    }
				}

                // "Altro" is added with a null key, so choosing it leaves IDDESAST_UID null and
                // enables the free-text recipient that Validate may reject.
                theListaDestAstrattiProtUscita.Add(new KeyValuePair<object, string>(null, "Altro"));

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaDestAstrattiProtUscita = null;
                theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Fills the sender fields from the CONT row whose ID is theValue. The name fields depend
		/// on the contact type, and the address parts come from GetIndirizzoPrincipale.
		/// </summary>
		public bool UIGetValoriMittente(string theValue, out string theAziendaNome, out string thePersonaCognome, out string thePersonaNome, out string thePersonaTitolo, out string theIndirizzo, out string theCitta, out string theSiglaProvincia, out string theCAP, out string theNazione, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theAziendaNome = null;
				thePersonaCognome = null;
				thePersonaNome = null;
				thePersonaTitolo = null;
				theIndirizzo = null;
				theCitta = null;
				theSiglaProvincia = null;
				theCAP = null;
				theNazione = null;

				if (theValue != null)
				{
					CONT theCONT = new CONT();
					theCONT.ID_RGD = theValue;
                    // Read and GetIndirizzoPrincipale run without the caller's transaction. Any
                    // failure clears every output and returns false.
                    if (!theCONT.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

					// Contacts of type "A" fill only the company name. Every other type fills the
					// person fields.
					if (theCONT.TIPO_TXC == "A")
					{
						theAziendaNome = theCONT.AZNDNOME_DNM;
						thePersonaCognome = null;
						thePersonaNome = null;
						thePersonaTitolo = null;
					}
					else
					{
						theAziendaNome = null;
						thePersonaCognome = theCONT.PERSCOGN_COG;
						thePersonaNome = theCONT.PERSNOME_NOM;
						thePersonaTitolo = theCONT.PERSTITL_TXG;
					}

					string indirizzo;
					string citta;
					string nomeProvincia;
					string siglaProvincia;
					string regione;
					string cap;
					string nazione;

                    if (!theCONT.GetIndirizzoPrincipale(null, out indirizzo, out citta, out nomeProvincia, out siglaProvincia, out cap, out regione, out nazione, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
						
                    // Address parts are returned as empty strings when missing, while the name
                    // fields stay null. When theValue is null, every output stays null.
                    theIndirizzo = (indirizzo != null) ? indirizzo : "";
					theCitta = (citta != null) ? citta : "";
					theCAP = (cap != null) ? cap : "";
					theNazione = (nazione != null) ? nazione : "";
					theSiglaProvincia = (siglaProvincia != null) ? siglaProvincia : "";
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAziendaNome = null;
				thePersonaCognome = null;
				thePersonaNome = null;
				thePersonaTitolo = null;
				theIndirizzo = null;
				theCitta = null;
				theSiglaProvincia = null;
				theCAP = null;
				theNazione = null;
				return false;
			}
		}
        #endregion Public UI Methods

        #region Private Methods

        /// <summary>
        /// Called only from OnBeforeCreate, inside its transaction, after the emergency checks have
        /// passed.
        /// </summary>
        private bool GetLastProtocolNumber(SqlTransaction theSqlTransaction, out long theLastProtocolNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = new DataTable();

                if (!SqlServerDriver.ReadCustomTable(new GETLASTPROTOCOLNUMBER(), theSqlTransaction, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

               

                // GetLastProtocolNumber's value is assigned as the new number unchanged, so
                // GETLASTPROTOCOLNUMBER must already yield the next free number, not the highest
                // used one. The cast needs a bigint in the first cell of the first row; an empty
                // result throws and becomes a failed call.
                theLastProtocolNumber = (long)theDataTable.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theLastProtocolNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Passes this ID_RGD to GETIFLASTPROTOCOL and returns its first cell. OnBeforeDelete
        /// refuses deletion when the result is false.
        /// </summary>
        private bool GetIfLastProtocol(SqlTransaction theSqlTransaction, out bool theIsLastProtocol, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = new DataTable();

                GETIFLASTPROTOCOL theGetIfLastProtocol = new GETIFLASTPROTOCOL();
                theGetIfLastProtocol.INPUT_ID_______RGD.Value = this.ID_RGD;

                if (!SqlServerDriver.ReadCustomTable(theGetIfLastProtocol, theSqlTransaction, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }



                // The cast needs a bit column. A null cell or another SQL type throws and becomes
                // a false result, so the deletion is refused in that case too.
                theIsLastProtocol = (bool)theDataTable.Rows[0][0];

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theIsLastProtocol = false;
                return false;
            }
        }

    	#endregion Private Methods

        /// <summary>
        /// Changes the required-field rule for one field only. Every other name, and TRICID___UID
        /// on instances that are not PROTE, falls through to the base rule.
        /// </summary>
        public override bool FieldValueIsRequired(string theBoundFieldName)
        {
            // The reception type is required only on incoming registrations (PROTE).
            if (theBoundFieldName == "TRICID___UID")
            {
                // The test is on the runtime type, so a plain PROT whose PROTTIPO_TXC is "E" does
                // not make the field required here.
                if (this is PROT.PROTE)
                {
                    return true;
                }
            }

            return base.FieldValueIsRequired(theBoundFieldName);
        }

        /// <summary>
        /// These getters throw instead of returning false, unlike the other methods here.
        /// </summary>
        public void GetModelloEtichettaProtocollo(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            // Reads one configuration parameter by a fixed name. A failed read throws
            // ErrorMessageException to the caller instead of returning a flag.
            if (!PARM.StaticGetValore("PROTOCOLLO_ETICHETTA_MODELLO", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        public void GetStampanteEtichettaProtocollo(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            if (!PARM.StaticGetValore("PROTOCOLLO_ETICHETTA_STAMPANTE", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        public void GetCodiceAllegatoProtocolloEntrata(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            // The four code getters cover IN or OUT combined with ATTACHMENT or DOCUMENT, one
            // parameter each, with the same throw-on-failure pattern.
            if (!PARM.StaticGetValore("PROTOCOLLO_DMS_IN_ATTACHMENT_CODE", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        public void GetCodiceDocumentoProtocolloEntrata(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            if (!PARM.StaticGetValore("PROTOCOLLO_DMS_IN_DOCUMENT_CODE", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        public void GetCodiceAllegatoProtocolloUscita(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            if (!PARM.StaticGetValore("PROTOCOLLO_DMS_OUT_ATTACHMENT_CODE", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        public void GetCodiceDocumentoProtocolloUscita(out string theValore)
        {
            ErrorMessage theErrorMessage = null;
            if (!PARM.StaticGetValore("PROTOCOLLO_DMS_OUT_DOCUMENT_CODE", out theValore, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }
        }

        /// <summary>
        /// Static and takes no transaction. Returns one int per row of the LISTANNIPROTOCOLLOUSCITA
        /// query, in row order.
        /// </summary>
        public static bool GetAnniProtocolloUscita(out List<int> theAnni, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new LISTANNIPROTOCOLLOUSCITA(),  out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The list is created only after a successful read, and the catch sets it to null,
                // so callers get either a filled list with true or null with false.
                theAnni = new List<int>();
                foreach (DataRow row in theDataTable.Rows)
                {
                    // The cast needs an int year column; any other SQL type throws.
                    theAnni.Add((int)row[0]);
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theAnni = null;
                return false;
            }
        }

        /// <summary>
        /// Same as GetAnniProtocolloUscita, but uses the query for incoming years. An empty result
        /// gives an empty list and true.
        /// </summary>
        public static bool GetAnniProtocolloEntrata(out List<int> theAnni, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new LISTANNIPROTOCOLLOENTRATA(), out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theAnni = new List<int>();
                foreach (DataRow row in theDataTable.Rows)
                {
                    theAnni.Add((int)row[0]);
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theAnni = null;
                return false;
            }
        }

        /// <summary>
        /// Finds a registration through FINDPROTOCOLLO using year and number, then loads it by the
        /// ID in the first column of the single matching row.
        /// </summary>
        public static bool FindProtocollo(int theAnno, int theNumero, out PROT thePROT, out ErrorMessage theErrorMessage)
        {
            try
            {
                FINDPROTOCOLLO theFINDPROTOCOLLO = new FINDPROTOCOLLO();
                theFINDPROTOCOLLO.INPUT_PROTDATA_DTR_YEAR.Value = theAnno;
                theFINDPROTOCOLLO.INPUT_PROTNUME_ING.Value = theNumero;

                DataTable theDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(theFINDPROTOCOLLO, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Zero matches, or more than one, give a null PROT with a true result, so callers
                // must check for null instead of relying on the return value.
                if (theDataTable.Rows.Count == 1)
                {
                    thePROT = new PROT();
                    thePROT.ID_RGD = theDataTable.Rows[0][0].ToString();
                    // The load uses the Read overload without a transaction, like the query above.
                    if (!thePROT.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    thePROT = null;
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                thePROT = null;
                return false;
            }
        }

	    /// <summary>
	    /// The subclasses fix the type at construction: "E" for incoming, "U" for outgoing.
	    /// </summary>
	    public class PROTE : PROT
	    {
	        /// <summary>
	        /// Setting the type here selects the incoming branches: the "Entrata" summary, PRAF
	        /// deletion, PROTOCOLLO_ENTRATA_... parameters and the ..._PROT_IN permission.
	        /// </summary>
	        public PROTE()
	        {
	            PROTTIPO_TXC = "E";
	        }
	    }

        public class PROTU : PROT
        {
            /// <summary>
            /// Setting the type here selects the outgoing branches: the free-text recipient rule in
            /// Validate, recipient clearing on update, PRES and PRDS deletion,
            /// PROTOCOLLO_USCITA_... parameters and the ..._PROT_OUT permission.
            /// </summary>
            public PROTU()
            {
                PROTTIPO_TXC = "U";
            }
        }
	}
}
