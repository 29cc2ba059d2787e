/*
 * Records one vote on an agenda item (PODG): its start and end times, whether it is valid with a
 * reason either way, the chosen option, and tallies of people present, voters, votes cast and
 * abstentions, each with a subtotal by proxy. The vote moves through a sequence of calls.
 * IniziaVotazione stamps the start and the presence counts. TerminaVotazione sums the RCPV ballots
 * into the per-option VTSC rows and into this record, then calls PubblicaReportVotazionePdf, which
 * renders a PDF and links it through an FPTR. OnBeforeUpdate and OnAfterUpdate share the
 * ourOriginaleGiaInvalidata flag to spot the moment a closed vote becomes invalid. The public
 * methods report failure as false plus an ErrorMessage, and they open, commit or roll back their
 * own transaction when none is passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Microsoft.Reporting.WinForms;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_VTZN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-VTZN")]
	public class VTZN : BoundEntity
	{
		/// <summary>
		/// Key of the parent agenda item. GetSummary, Validate, OnAfterUpdate and both workflow
		/// methods read the PODG through this key.
		/// </summary>
		[FieldBinding("IDPODG___UID", null, false, false, "Id Punto Ordine del Giorno")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof (PODG))]
		[PartNumber("UN7386ZD")]
		public string IDPODG_UID;

		/// <summary>
		/// The chosen option. Validate rejects it on a vote marked not valid, and TerminaVotazione
		/// resets it to null when it closes the vote.
		/// </summary>
		[FieldBinding("IDPSCL___UID", null, true, true, "Id Scelta del Punto Ordine del Giorno")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof (PSCL))]
		[PartNumber("UN8386ZD")]
		public string IDPSCL_UID;

		/// <summary>
		/// Link to the FPTR of the published PDF. PubblicaReportVotazionePdf sets it, and once it
		/// is stored OnBeforeUpdate refuses any update that sets it back to null.
		/// </summary>
		[FieldBinding("IDREPORT_UID", null, true, false, "Id FPTR del Report")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof (FPTR))]
		[PartNumber("WN6386ZD")]
		public string IDREPORT_UID;

		/// <summary>
		/// A non-null value means the vote has been opened. Validate accepts it only if the parent
		/// PODG has DTINIVOT_DTC set.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null, true, false, "Data Inizio")]
		[FieldRuleDate()] //default(Date) <= value <= DateTime.MaxValue
		[PartNumber("UN9386ZD")]
		public DateTime? DATAINIZ_DTC;

		/// <summary>
		/// Set from the database server clock by TerminaVotazione. PubblicaReportVotazionePdf needs
		/// it before it will run.
		/// </summary>
		[FieldBinding("DATAFINE_DTC", null, true, false, "Data Fine")]
		[FieldRuleDate()] //default(Date) <= value <= DateTime.MaxValue
		[PartNumber("VN0386ZD")]
		public DateTime? DATAFINE_DTC;

		/// <summary>
		/// TerminaVotazione sets this to true. When it is false, Validate requires NOMOTIV_TXX and
		/// forbids IDPSCL_UID.
		/// </summary>
		[FieldBinding("VALIDA___SNG", null, true, true, "Valida")]
		[FieldRuleBoolean()]
		[PartNumber("VN1386ZD")]
		public bool VALIDA_SNG;

		/// <summary>
		/// Reason the vote is not valid. Validate requires it whenever VALIDA_SNG is false, and it
		/// is also part of the invalidated-and-closed test in the update hooks.
		/// </summary>
		[FieldBinding("NOMOTIV__TXX", null, true, true, "Motivazione della mancata validità della Votazione")]
		[FieldRuleString("TXX", false)] //NOT Mandatory, length 0 - MAX
		[PartNumber("VN2386ZD")]
		public string NOMOTIV_TXX;

		[FieldBinding("SIMOTIV__TXX", null, true, true, "Motivazione della validità della Votazione")]
		[FieldRuleString("TXX", false)] //NOT Mandatory, length 0 - MAX
		[PartNumber("VN3386ZD")]
		public string SIMOTIV_TXX;

		/// <summary>
		/// Sum of the voter quotas of ballots flagged ASTENUTO_SNG, computed by TerminaVotazione.
		/// </summary>
		[FieldBinding("NASTENUT_NMC", null, true, false, "Numero di Astenuti")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN4386ZD")]
		public decimal NASTENUT_NMC = 0.000000m;

		/// <summary>
		/// Sum of the vote quotas of the abstaining ballots, computed in the same loop as
		/// NASTENUT_NMC.
		/// </summary>
		[FieldBinding("NASTVOTI_NMC", null, true, false, "Numero Voti espressi dagli Astenuti")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN5386ZD")]
		public decimal NASTVOTI_NMC = 0.000000m;

		/// <summary>
		/// Filled by IniziaVotazione from theAventiDiritto, or from the RIUN check when no
		/// reference date is given.
		/// </summary>
		[FieldBinding("NPRESENT_NMC", null, true, false, "Numero dei Presenti alla Votazione")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN6386ZD")]
		public decimal NPRESENT_NMC = 0.000000m;

		/// <summary>
		/// Proxy subtotal of NPRESENT_NMC, filled by IniziaVotazione in the same way.
		/// </summary>
		[FieldBinding("NPRESEDL_NMC", null, true, false, "Numero dei Presenti alla Votazione di cui per Delega")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN7386ZD")]
		public decimal NPRESEDL_NMC = 0.000000m;

		/// <summary>
		/// Votes the people present can cast, filled by IniziaVotazione from theTotaleVoti.
		/// </summary>
		[FieldBinding("NPREVOTI_NMC", null, true, false, "Numero dei Voti esprimibili dai Presenti")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN8386ZD")]
		public decimal NPREVOTI_NMC = 0.000000m;

		/// <summary>
		/// Proxy subtotal of NPREVOTI_NMC, filled by IniziaVotazione.
		/// </summary>
		[FieldBinding("NPRVOTDL_NMC", null, true, false, "Numero dei Voti esprimibili dai Presenti di cui per Delega")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("ZN9386ZD")]
		public decimal NPRVOTDL_NMC = 0.000000m;

		/// <summary>
		/// Total voter quota over every RCPV ballot of this vote, abstentions included, written by
		/// TerminaVotazione.
		/// </summary>
		[FieldBinding("NVOTANTI_NMC", null, true, false, "Numero dei Votanti")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("AN0396AD")]
		public decimal NVOTANTI_NMC = 0.000000m;

		/// <summary>
		/// Proxy subtotal of NVOTANTI_NMC, summed per ballot from GetValoriVotazioneConvocato.
		/// </summary>
		[FieldBinding("NVOTANDL_NMC", null, true, false, "Numero dei Votanti di cui per Delega")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("AN1396AD")]
		public decimal NVOTANDL_NMC = 0.000000m;

		/// <summary>
		/// Total votes cast over every ballot, abstentions included. Per-option figures go to the
		/// VTSC rows instead.
		/// </summary>
		[FieldBinding("NVOTI____NMC", null, true, false, "Numero dei Voti espressi")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("AN2396AD")]
		public decimal NVOTI_NMC = 0.000000m;

		/// <summary>
		/// Proxy subtotal of NVOTI_NMC.
		/// </summary>
		[FieldBinding("NVOTIDL__NMC", null, true, false, "Numero dei Voti espressi di cui per Delega")]
		[FieldRuleNumeric(0, 999999999999, 3)]
		[PartNumber("AN3396AD")]
		public decimal NVOTIDL_NMC = 0.000000m;

		/// <summary>
		/// One-character code offered by UIGetListaTipoVotazioni as "P" or "S". IniziaVotazione and
		/// TerminaVotazione both stop with an error while it is null.
		/// </summary>
		[FieldBinding("TIPOVOT__TXC", null, true, true, "Tipo di Votazione")]
		[FieldRuleString(1, 1)]
		[PartNumber("VN8386ZD")]
		public string TIPOVOT_TXC;

		/// <summary>
		/// Set by OnBeforeUpdate from the stored row and read by OnAfterUpdate in the same update.
		/// It is true when the stored vote was already not valid, had a reason, no option, and both
		/// dates.
		/// </summary>
		private bool ourOriginaleGiaInvalidata;

		#region Methods

		/// <summary>
		/// Builds a one-line description. Example: start set, valid, agenda number 3 -&gt; "Inizio:
		/// &lt;date&gt; alle &lt;time&gt; (Validata) - OdG n. 3 - &lt;subject&gt;". With no start
		/// date only the "OdG n." part is produced.
		/// </summary>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				if (DATAINIZ_DTC != null)
				{
					theSummaryText = theSummaryText + "Inizio: " + ((DateTime) DATAINIZ_DTC).ToShortDateString() + " alle " + ((DateTime) DATAINIZ_DTC).ToShortTimeString();
					if (VALIDA_SNG)
					{
						theSummaryText = theSummaryText + " (Validata)";
					}
					else
					{
						theSummaryText = theSummaryText + " (Non Validata)";
					}
					theSummaryText = theSummaryText + " - ";
				}
				// The agenda number and subject come from the parent PODG. A failed read goes to
				// the catch below and yields false.
				PODG theReferencedPODG = new PODG();
				theReferencedPODG.ID_RGD = IDPODG_UID;
				if (!theReferencedPODG.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				long NumPunto = theReferencedPODG.NUMERO_ING;
				theSummaryText = theSummaryText + "OdG n. " + NumPunto.ToString();
				string OggettoTroncato = theReferencedPODG.OGGETTO_TXC;
				// Example: a 120-character subject is cut to its first 50 characters. A subject of
				// 50 characters or fewer is used whole.
				if (theReferencedPODG.OGGETTO_TXC.Length > 50)
				{
					OggettoTroncato = theReferencedPODG.OGGETTO_TXC.Substring(0, 50);
				}
				theSummaryText = theSummaryText + " - " + OggettoTroncato;
				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				// On any failure the summary comes back null, not as partial text.
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Applies three business rules in order and returns on the first one broken, each as a
		/// LogicalViolation. Only when all pass does the base validation run.
		/// </summary>
		public override bool Validate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				PODG theReferencedPODG = new PODG();
				theReferencedPODG.ID_RGD = IDPODG_UID;
				if (!theReferencedPODG.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// A vote may carry a start date only after voting has been opened on its agenda
				// item.
				if (DATAINIZ_DTC != null && theReferencedPODG.DTINIVOT_DTC == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non si può aprire una Votazione senza che sul Punto dell'Ordine del Giorno siano state aperte le Votazioni.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				// Marking a vote not valid requires a reason. An empty string passes, since only
				// null is tested.
				if (!VALIDA_SNG && NOMOTIV_TXX == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Se si dichiara Non Valida una Votazione è obbligatorio esprimere la motivazione attraverso l'apposito campo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				// A vote that is not valid cannot also name a winning option.
				if (!VALIDA_SNG && IDPSCL_UID != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Se si dichiara Non Valida una Votazione non è possibile indicare anche una Scelta valida.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				return base.Validate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Reads the stored copy by ID_RGD before it is overwritten, so the rules here compare old
		/// and new values.
		/// </summary>
		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				VTZN theOriginalVTZN = new VTZN { ID_RGD = ID_RGD };
				if (!theOriginalVTZN.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// The same five-part condition is tested on the new values in OnAfterUpdate.
				// Recording it for the old values means a later save of an already invalidated
				// vote does not start another vote.
				ourOriginaleGiaInvalidata = !theOriginalVTZN.VALIDA_SNG && theOriginalVTZN.NOMOTIV_TXX != null && theOriginalVTZN.IDPSCL_UID == null && theOriginalVTZN.DATAINIZ_DTC != null && theOriginalVTZN.DATAFINE_DTC != null;
				// Once a report is linked, clearing the link is refused. Replacing it with another
				// non-null link is not blocked here.
				if (theOriginalVTZN.IDREPORT_UID != null && IDREPORT_UID == null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eliminare il Report in quanto è il documento ufficiale della votazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// When an update has just moved this vote into the invalidated-and-closed state, asks the
		/// parent PODG to create a replacement vote through CreaVotazione within the same
		/// transaction.
		/// </summary>
		protected override bool OnAfterUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Example: the stored row was valid and the new values are VALIDA_SNG false, a
				// reason, no option and both dates. The flag is false, so one new vote is created.
				// Saving the same row again finds the flag true and creates nothing.
				if (!ourOriginaleGiaInvalidata && !VALIDA_SNG && NOMOTIV_TXX != null && IDPSCL_UID == null && DATAINIZ_DTC != null && DATAFINE_DTC != null)
				{
					PODG thePODGPadre = new PODG { ID_RGD = IDPODG_UID };
					if (!thePODGPadre.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					VTZN theVTZNNuova;
					if (!thePODGPadre.CreaVotazione(theSqlTransaction, out theVTZNNuova, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Deletes every VTSC row whose IDVTZN___UID points at this vote before the vote itself
		/// goes. A failure there cancels the delete.
		/// </summary>
		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				VTSC theVoto = new VTSC();
				if (!theVoto.Delete(theSqlTransaction, new ParentReference(this, "IDVTZN___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		#endregion

		#region UI Presentation

        /// <summary>
        /// Supplies the fixed choices for TIPOVOT_TXC. The custom data and parent keys are not
        /// used, and the null default leaves no choice preselected.
        /// </summary>
        public bool UIGetListaTipoVotazioni(object theCustomData, System.Collections.SortedList theParentKeys, out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theListaTipoVotazioni, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipoVotazioni = new List<KeyValuePair<object, string>>();
                theListaTipoVotazioni.Add(new KeyValuePair<object, string>("P", "Palese"));
                theListaTipoVotazioni.Add(new KeyValuePair<object, string>("S", "Segreta"));
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipoVotazioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion

        public bool IniziaVotazione(System.Data.SqlClient.SqlTransaction theSqlTransaction, DateTime? theDataRifVerifica, decimal theAventiDiritto, decimal theAventiDirittoDiCuiDelega, decimal theTotaleVoti, decimal theTotaleVotiDiCuiDelega, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The vote type must be set before the vote can start. No transaction is opened
                // until this check passes.
                theErrorMessage = null;

                //Controllo Tipo di Votazione
                if (TIPOVOT_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine Votazione perché non è stato inserito un Tipo di Votazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Controllo Transazione
                System.Data.SqlClient.SqlTransaction theTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
                try
                {
                    //Se non è preset prende quella dell'ordine del Giorno
                    if (theDataRifVerifica == null)
                    {
                        // With no reference date, the caller's four counts are ignored. All of
                        // them, and the date, are taken from Verifica on the meeting that owns the
                        // agenda item.
                        PODG thePodg = new PODG();
                        thePodg.ID_RGD = IDPODG_UID;
                        if (!thePodg.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        RIUN theRichiesta = new RIUN() { ID_RGD = thePodg.IDRIUN_UID };
                        if (!theRichiesta.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Initial values for the out arguments of Verifica. They are copied over
                        // the method parameters once Verifica returns.
                        Boolean theResult = false;
                        DateTime? theDataRifResult = null;
                        decimal theAventiDirittoResult = 0;
                        decimal theAventiDirittoDiCuiDelegaResult = 0;
                        decimal theTotaleVotiResult = 0;
                        decimal theTotaleVotiDiCuiDelegaResult = 0;
                        if (!theRichiesta.Verifica(theTransaction, out theResult, out theDataRifResult, out theAventiDirittoResult, out theAventiDirittoDiCuiDelegaResult, out theTotaleVotiResult, out theTotaleVotiDiCuiDelegaResult, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        theDataRifVerifica = theDataRifResult;
                        theAventiDiritto = theAventiDirittoResult;
                        theAventiDirittoDiCuiDelega = theAventiDirittoDiCuiDelegaResult;
                        theTotaleVoti = theTotaleVotiResult;
                        theTotaleVotiDiCuiDelega = theTotaleVotiDiCuiDelegaResult;
                    }

                    //Salvo i prametri
                    this.DATAINIZ_DTC = theDataRifVerifica;
                    // The start date and the four presence figures are saved together in a single
                    // Update, which also runs Validate and the update hooks.
                    this.NPRESENT_NMC = theAventiDiritto;
                    this.NPRESEDL_NMC = theAventiDirittoDiCuiDelega;
                    this.NPREVOTI_NMC = theTotaleVoti;
                    this.NPRVOTDL_NMC = theTotaleVotiDiCuiDelega;
                    if (Update(theTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Chiudiamo la transazione
                    if (theSqlTransaction == null)
                    {
                        // Committed only when this method opened the transaction.
                        SqlServerDriver.CommitTransaction(theTransaction);
                    }
                }
                catch (Exception)
                {
                    // Rolls back its own transaction and rethrows, so the outer catch turns the
                    // error into theErrorMessage and returns false.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theTransaction);
                    }
                    throw;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Closes the vote. It sums every ballot into totals and into per-option counts, writes
        /// those to the VTSC rows and this record, marks the vote valid with a server end time,
        /// then publishes the PDF report, all in one transaction.
        /// </summary>
        public bool TerminaVotazione(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The type must be set and the vote started. These checks return before any
                // transaction is opened.
                theErrorMessage = null;

                //Controllo Tipo di Votazione
                if (TIPOVOT_TXC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine Votazione perché non è stato inserito un Tipo di Votazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Controlliamo la data di inizio
                if (DATAINIZ_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine Votazione perché la stessa non è iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Controllo Transazione
                System.Data.SqlClient.SqlTransaction theTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
                try
                {
                    // Goes from the agenda item to its meeting (RIUN). The meeting must have a
                    // start date before any vote on it can be closed.
                    PODG thePodg = new PODG();
                    thePodg.ID_RGD = IDPODG_UID;
                    if (!thePodg.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    RIUN theRichiesta = new RIUN() { ID_RGD = thePodg.IDRIUN_UID };
                    if (!theRichiesta.Read(theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Controlliamo la data di Apertura della Riunione
                    if (theRichiesta.DATAINIZ_DTC == null)
                    {
                        // Thrown rather than returned, so the catch below rolls back a transaction
                        // this method owns.
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine Votazione perché non sono stati ancora aperti i lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Troviamo la Votazione
                    RCPV theVoto = new RCPV();
                    // Loads every RCPV ballot of this vote, matched on IDVTZN___UID.
                    DataTable theTable = new DataTable();
                    if (!theVoto.Read(new BoundEntity.ParentReference(this, "IDVTZN___UID"), theTable, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Calcoliamo il numero dei votanti
                    decimal theNVOTANTI_NMC = 0, theNVOTANDL_NMC = 0, theNVOTI_NMC = 0, theNVOTIDL_NMC = 0, theNASTENUT_NMC = 0, theNASTVOTI_NMC = 0;
                    // The end time comes from the database server, not from the local machine
                    // clock.
                    DateTime? theServerDate = null;
                    if (!SqlServerDriver.GetServerDate(out theServerDate, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //prepariamo una tabella di hash
                    System.Collections.SortedList theListScelte = new System.Collections.SortedList();
                    // The sorted list maps a lowercased option key to a "voters|votes" string.
                    // Example: two ballots for the same option with quotas (1,2) and (1,3) store
                    // "1|2" first and then "2|5".
                    foreach (DataRow theRiga in theTable.Rows)
                    {
                        theVoto = new RCPV();
                        theVoto.LoadFromDataRow(theRiga);
                        //Preleviamo l'effettivo che ha espresso il voto
                        RCPR theOpRap = new RCPR();
                        // Each ballot leads to an RCPR and then to its RCON, whose
                        // GetValoriVotazioneConvocato returns that person's voter and vote quotas,
                        // with proxy subtotals.
                        theOpRap.ID_RGD = theVoto.IDRCPR_UID;
                        if (!theOpRap.Read(theTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        RCON theConvocato = new RCON { ID_RGD = theOpRap.IDRCON_UID };
                        if (!theConvocato.Read(theTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        decimal theQuotaVotanti = 0, theQuotaVotantiDiCuiDelega = 0, theQuotaVotiEspressi = 0, theQuotaVotiEspressiDiCuiDelega = 0;
                        if (!theConvocato.GetValoriVotazioneConvocato(theTransaction, out theQuotaVotanti, out theQuotaVotantiDiCuiDelega, out theQuotaVotiEspressi, out theQuotaVotiEspressiDiCuiDelega, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Totals take every ballot, so abstentions count both here and in the
                        // abstention sums below.
                        theNVOTANTI_NMC = theNVOTANTI_NMC + theQuotaVotanti;
                        theNVOTANDL_NMC = theNVOTANDL_NMC + theQuotaVotantiDiCuiDelega;
                        theNVOTI_NMC = theNVOTI_NMC + theQuotaVotiEspressi;
                        theNVOTIDL_NMC = theNVOTIDL_NMC + theQuotaVotiEspressiDiCuiDelega;
                        // Abstaining ballots are counted only as abstentions and add nothing to
                        // any option.
                        if (theVoto.ASTENUTO_SNG)
                        {
                            theNASTENUT_NMC = theNASTENUT_NMC + theQuotaVotanti;
                            theNASTVOTI_NMC = theNASTVOTI_NMC + theQuotaVotiEspressi;
                        }
                        else if (theListScelte.ContainsKey(theVoto.IDPSCL_UID.ToLower()))
                        {
                            // Parses the running pair, adds this ballot's quotas and writes the
                            // pair back under the same key.
                            String[] theCountTemp1 = theListScelte[theVoto.IDPSCL_UID.ToLower()].ToString().Split('|');
                            decimal theNVotantiSceltaTmp1 = Convert.ToDecimal(theCountTemp1[0].ToString());
                            decimal theNVotiSceltaTmp1 = Convert.ToDecimal(theCountTemp1[1].ToString());
                            theNVotantiSceltaTmp1 = theNVotantiSceltaTmp1 + theQuotaVotanti;
                            theNVotiSceltaTmp1 = theNVotiSceltaTmp1 + theQuotaVotiEspressi;
                            String theNewValue = theNVotantiSceltaTmp1.ToString() + "|" + theNVotiSceltaTmp1.ToString();
                            theListScelte[theVoto.IDPSCL_UID.ToLower()] = theNewValue;
                        }
                        else
                        {
                            // First ballot for this option. Keys are lowercased so that the same
                            // key in a different case adds to one entry.
                            theListScelte.Add(theVoto.IDPSCL_UID.ToLower(), theQuotaVotanti.ToString() + "|" + theQuotaVotiEspressi.ToString());
                        }
                    }
                    //Ora Aggiorniamo Le Scelte
                    VTSC theScelta = new VTSC();
                    // Loads the VTSC option rows of this vote. Only options found among the
                    // ballots are updated, and the others keep their stored counts.
                    DataTable theTableScelte = new DataTable();
                    if (!theScelta.Read(new BoundEntity.ParentReference(this, "IDVTZN___UID"), theTableScelte, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Per Ogni Scelta Assegniamo i parametri
                    foreach (DataRow theRiga in theTableScelte.Rows)
                    {
                        theScelta = new VTSC();
                        theScelta.LoadFromDataRow(theRiga);
                        // The option key is lowercased here as well, so it matches the keys built
                        // in the ballot loop.
                        if (theListScelte.ContainsKey(theScelta.IDPSCL_UID.ToLower()))
                        {
                            String[] theCountTemp2 = theListScelte[theScelta.IDPSCL_UID.ToLower()].ToString().Split('|');
                            decimal theNVotantiSceltaTmp2 = Convert.ToDecimal(theCountTemp2[0].ToString());
                            decimal theNVotiSceltaTmp2 = Convert.ToDecimal(theCountTemp2[1].ToString());
                            theScelta.NVOTANTI_NMC = theNVotantiSceltaTmp2;
                            theScelta.NVOTI_NMC = theNVotiSceltaTmp2;
                            if (theScelta.Update(theTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    //Registrtiamo i parametri 
                    this.VALIDA_SNG = true;
                    // Besides VALIDA_SNG set to true just above, the end time is stamped and any
                    // chosen option is cleared before the totals are stored.
                    this.DATAFINE_DTC = theServerDate;
                    this.IDPSCL_UID = null;
                    this.NVOTANTI_NMC = theNVOTANTI_NMC;
                    this.NVOTANDL_NMC = theNVOTANDL_NMC;
                    this.NVOTI_NMC = theNVOTI_NMC;
                    this.NVOTIDL_NMC = theNVOTIDL_NMC;
                    this.NASTENUT_NMC = theNASTENUT_NMC;
                    this.NASTVOTI_NMC = theNASTVOTI_NMC;
                    // Must succeed before the report. PubblicaReportVotazionePdf refuses to run
                    // until DATAFINE_DTC is set, and its data reads run in the same transaction.
                    if (Update(theTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Pubblichiamo Report dela votaazione
                    if (!PubblicaReportVotazionePdf(theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Chiudiamo la transazione
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(theTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theTransaction);
                    }
                    throw;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Renders the vote report as a PDF, stores it as a FILE, wraps it in an FPTR and points
        /// IDREPORT_UID at it. Running it again creates a new file and replaces the link.
        /// </summary>
        public bool PubblicaReportVotazionePdf(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The vote must be saved, started and finished. Each missing step returns a
                // LogicalViolation before any transaction is opened.
                theErrorMessage = null;
                //Controllo se salvata la votazione
                if (ID_RGD == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per creare il Report della Votazione occorre prima salvarla.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Cotralliamo se la votazione è stata avviata
                if (DATAINIZ_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per creare il Report della Votazione occorre prima iniziarla.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Controlliamo se la Votazione è stata chiusa
                if (DATAFINE_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Per creare il Report della Votazione occorre prima terminarla.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Controllo Transazione
                System.Data.SqlClient.SqlTransaction theTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
                try
                {
                    // Value of the DMS_ENTE parameter, passed to the report as its ENTE parameter.
                    String theEnte = null;
                    if (!PARM.StaticGetValore("DMS_ENTE", out theEnte, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    DataTable theDataSet1 = new DataTable();
                    DataTable theDataSet2 = new DataTable();
                    DataTable theDataSet3 = new DataTable();
                    // One parameter list carrying the vote ID is shared by all three data reads.
                    List<SqlParameter> theParameters = new List<SqlParameter>();
                    theParameters.Add(new SqlParameter("@ID_VOTAZIONE", ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_VOTAZIONE_DATI", theParameters, theTransaction, out theDataSet1, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_VOTAZIONE_VOTANTI", theParameters, theTransaction, out theDataSet2, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_VOTAZIONE_VOTI", theParameters, theTransaction, out theDataSet3, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The names given here must match the data set names the report expects.
                    List<ReportDataSource> theDataSourceList = new List<ReportDataSource>();
                    theDataSourceList.Add(new ReportDataSource("DataSet_VOTAZIONE_DATI", theDataSet1));
                    theDataSourceList.Add(new ReportDataSource("DataSet_VOTAZIONE_VOTANTI", theDataSet2));
                    theDataSourceList.Add(new ReportDataSource("DataSet_VOTAZIONE_VOTI", theDataSet3));
                    //Eseguo il report
                    String theReportTipologia = "ORG_VOTAZIONE";
                    System.IO.Stream theReport = null;
                    // Loads the report definition registered as ORG_VOTAZIONE.
                    if (!ReportsManager.GetReportStream(theReportTipologia, out theReport, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Prepariamoil report view
                    Microsoft.Reporting.WinForms.ReportViewer theReportViewer = null;
                    List<Microsoft.Reporting.WinForms.ReportParameter> theReportParameters = new List<Microsoft.Reporting.WinForms.ReportParameter>();
                    theReportParameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("ENTE", theEnte));
                    // The viewer starts as null and is filled in by PrepareReportViewer through
                    // the ref argument.
                    if (!ReportsManager.PrepareReportViewer(theReport, theReportParameters, theDataSourceList, ref theReportViewer, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Gestiamo il documento PDF
                    byte[] theBytes = null;
                    // Renders the prepared viewer as PDF bytes.
                    if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, theReportViewer, out theBytes, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Convertiamolo in FILE
                    DateTime? theServerDate = null;
                    // The server date becomes the stored file's timestamp.
                    if (!SqlServerDriver.GetServerDate(out theServerDate, theTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    FILE theReportFile = new FILE();
                    // Stores the PDF bytes under a fixed name, REPORT_VOTAZIONE.pdf.
                    if (!theReportFile.Create(theBytes, "REPORT_VOTAZIONE.pdf", (DateTime)theServerDate, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    FPTR theFptrReport = null;
                    // Creates an FPTR for the new file under this vote, using the IDDOCUM__UID
                    // field.
                    if (!FPTR.Prepare(theTransaction, this, "IDDOCUM__UID", theReportFile.ID_RGD, out theFptrReport, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Puntiamo all'FPTR
                    IDREPORT_UID = theFptrReport.ID_RGD;
                    // After this update, OnBeforeUpdate blocks any later change that clears the
                    // report link.
                    if (Update(theTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }


                    //Chiudiamo la transazione
                    if (theSqlTransaction == null)
                    {
                        // Commits only a transaction this method opened. Under TerminaVotazione
                        // the caller's transaction decides the outcome.
                        SqlServerDriver.CommitTransaction(theTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theTransaction);
                    }
                    throw;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
