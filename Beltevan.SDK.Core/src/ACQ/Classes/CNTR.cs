/*
 * Defines the CNTR record, stored in table MDL_ACQ_CNTR, whose fields are mapped and checked
 * through binding, rule and status attributes, plus hooks that BoundEntity calls during its save
 * and delete steps. Before an insert, GetNumeroNuovoContratto runs the GETNUMERONUOVOCONTRATTO
 * query with the year of DATAINIZ_DTC and stores the result in NUMERO_ING. After each insert or
 * update, SetOwnerByRichiedente may move ownership of the master RECO record to IDUSRICH_UID,
 * depending on parameter ACQ_RICHIEDENTE_CONTRATTO_OWNER. Validate checks type-dependent reference
 * rules and auto-renewal completeness before base validation. Before a delete, linked ALCN rows
 * are removed. Each method returns a bool and an ErrorMessage, and turns any caught exception into
 * that message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.APP.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_CNTR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-CNTR")]
    public class CNTR : BoundEntity
    {
		[FieldBinding("IDFORN___UID", null, true, true, "Id Fornitore Contabilità")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("BN9376KD")]
		[ParentBinding(typeof(FORN))]
		public string IDFORN_UID;				

		[FieldBinding("IDDOCUM__UID", null, true, true, "Id FPTR del Documento principale")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("CN3376KD")]
		[ParentBinding(typeof(FPTR))]
		public string IDDOCUM_UID;				

		/// <summary>
		/// IDCNTRAQ_UID and IDCNTRCN_UID both point back to CNTR itself; which of them may be
		/// filled depends on TIPO_TXC, as enforced in Validate.
		/// </summary>
		[FieldBinding("IDCNTRAQ_UID", null, true, true, "Id Contratto di Tipo Accordo Quadro")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("CN7396BD")]
        [ParentBinding(typeof(CNTR))]
		public string IDCNTRAQ_UID;				

		[FieldBinding("IDCNTRCN_UID", null, true, true, "Id Contratto di Tipo Contratto-Condizioni economiche")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("CN8396BD")]
        [ParentBinding(typeof(CNTR))]
		public string IDCNTRCN_UID;				

		/// <summary>
		/// When this is set and the parameter is "TRUE", SetOwnerByRichiedente makes this user the
		/// owner of the master RECO record after every insert and update.
		/// </summary>
		[FieldBinding("IDUSRICH_UID", null, true, true, "Utente richiedente")]
		[FieldRuleString("UID", false, null)]
		[PartNumber("KN8396KD")]
		[ParentBinding(typeof(USER))]
		public string IDUSRICH_UID;

		/// <summary>
		/// Must hold a value before creation: GetNumeroNuovoContratto reads its Year, and
		/// GetSummary formats it, and both throw on null.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("CN0376KD")]
		public DateTime? DATAINIZ_DTC;
		
		[FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("CN1376KD")]
		public DateTime? DATAFINE_DTC;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("CN2376KD")]
		public string NOME_TXG;
		
		[FieldBinding("GGRECESS_ING", null, true, true, "Giorni per il Recesso")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("GN4386ZD")]
		public long GGRECESS_ING;
		
		[FieldBinding("GGDISDET_ING", null, true, true, "Giorni per la Disdetta")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("GN5386ZD")]
		public long GGDISDET_ING;
		
		[FieldBinding("GGALDISD_ING", null, true, true, "Giorni di Alert per la Disdetta")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("GN6386ZD")]
		public long GGALDISD_ING;

		// ATTENZIONE! A pari passo con la modifica di questi valori
		// ci va anche la modifica della sp
		// ACQ_SP_COMPILALISTACONTRATTIPERTRATTAMENTO
		// e della stored che chiama quella sp
		// SincronizzaStoredProcedureEHardware
		[FieldBinding("TIPO_____TXC", null, true, true, "Tipologia di Contratto")]
		[FieldRuleString(2, 2, null, true, null)]
		[PartNumber("CN6396BD")]
		public string TIPO_TXC;

		/// <summary>
		/// The four date fields carrying FieldStatusBinding tie status codes BOZZA, APPRV, ARCHI
		/// and DISDE to one date each, and their FieldStatusTransition entries name other codes
		/// with a number and an action label.
		/// </summary>
		[FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data creazione bozza")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("NN4396JD")]
		[FieldStatusBinding("In bozza", "BOZZA")]
		[FieldStatusTransition("APPRV", 10, "Rimetti in bozza")]
		public DateTime? DTBOZZA_DTR;

		[FieldBinding("DTAPPRO__DTC", null, true, true, "Data approvazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("NN5396JD")]
		[FieldStatusBinding("Approvato", "APPRV")]
		[FieldStatusTransition("BOZZA", 10, "Approva")]
		[FieldStatusTransition("ARCHI", 10, "Riporta in approvato")]
		[FieldStatusTransition("DISDE", 20, "Riporta in approvato")]
		public DateTime? DTAPPRO_DTC;
		
		[FieldBinding("DTARCH___DTC", null, true, true, "Data archiviazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("NN6396JD")]
		[FieldStatusBinding("Archiviato", "ARCHI")]
		[FieldStatusTransition("APPRV", 20, "Archivia")]
		[FieldStatusTransition("DISDE", 10, "Archivia")]
		public DateTime? DTARCH_DTC;

		[FieldBinding("DATERMAD_DTG", null, true, true, "Data termine in assenza di disdetta")]
		[FieldRuleDate("DTG", false, 0L)]
		[PartNumber("HN5396KD")]
		public DateTime? DATERMAD_DTG;

		/// <summary>
		/// When true, Validate requires DURINNOV_ING to be nonzero, UMRINNOV_TXC to be non-null and
		/// DATERMAD_DTG to be set.
		/// </summary>
		[FieldBinding("RINNAUTO_SNG", null, true, true, "Rinnovo automatico")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN6396KD")]
		public bool RINNAUTO_SNG;

		[FieldBinding("CODISDET_TXC", null, true, true, "Condizioni disdetta anticipata")]
		[FieldRuleString(0, 100, null, false, null)]
		[PartNumber("GN0396MD")]
		public string CODISDET_TXC;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("EN5396OD")]
		public string NOTE_TXX;

		[FieldBinding("GGALSCAD_ING", null, true, true, "Giorni di Alert per prossima scadenza")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("DN8396QD")]
		public long GGALSCAD_ING;

		[FieldBinding("DTDISDET_DTG", null, true, true, "Data disdetta")]
		[FieldRuleDate("DTG", false, 0L)]
		[PartNumber("DN9396QD")]
		[FieldStatusBinding("Disdetto", "DISDE")]
		[FieldStatusTransition("APPRV", 30, "Disdici")]
		public DateTime? DTDISDET_DTG;

		[FieldBinding("GGALRECE_ING", null, true, true, "Giorni di Alert per il recesso")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("EN0396QD")]
		public long GGALRECE_ING;

		[FieldBinding("DURINNOV_ING", null, true, true, "Durata rinnovi")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("EN3396QD")]
		public long DURINNOV_ING;

		/// <summary>
		/// Validate only tests this for null, so an empty string still passes the auto-renewal
		/// check.
		/// </summary>
		[FieldBinding("UMRINNOV_TXC", null, true, true, "Unità misura periodo rinnovo")]
		[FieldRuleString(0, 255, null, false, null)]
		[PartNumber("EN2396QD")]
		public string UMRINNOV_TXC;

		[FieldBinding("RIFINT___TXG", null, true, true, "Riferimento interno")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("IN8396QD")]
		public string RIFINT_TXG;

		/// <summary>
		/// OnBeforeCreate overwrites this from GetNumeroNuovoContratto on every insert, so a value
		/// assigned before creation is not kept.
		/// </summary>
		[FieldBinding("NUMERO___ING", null, false, false, "Numero protocollo")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("JN2396RD")]
		public long NUMERO_ING;

		[FieldBinding("RISERVAT_SNG", null, true, true, "Riservato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("JN5396RD")]
		public bool RISERVAT_SNG;

		#region Overrides
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// For example, NOME_TXG "Alfa" gives "Alfa (start-end)", with both dates in the
				// current culture's short date format; a null date makes .Value throw.
				theSummaryText = NOME_TXG + " (" + DATAINIZ_DTC.Value.ToShortDateString() + "-" + DATAFINE_DTC.Value.ToShortDateString() + ")";
				theErrorMessage = null;
				return true;                
			}
			catch (Exception p_exc)
			{
				// The summary is null on failure, so callers must check the returned bool before
				// using it.
				theErrorMessage = new ErrorMessage(p_exc);
				theSummaryText = null;
				return false;
			}
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				long numero;

				// The number is fetched inside the same transaction and before
				// base.OnBeforeCreate, so NUMERO_ING is already set when the base create logic
				// runs; a failure aborts the insert.
				if (!GetNumeroNuovoContratto(theSqlTransaction, out numero, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				NUMERO_ING = numero;

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage errorMessage = null;

				// Ownership is synced after both insert and update, so changing IDUSRICH_UID later
				// also moves the owner.
				if (!SetOwnerByRichiedente(theSqlTransaction, out errorMessage))
				{
					throw new ErrorMessageException(errorMessage);
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage errorMessage = null;

				if (!SetOwnerByRichiedente(theSqlTransaction, out errorMessage))
				{
					throw new ErrorMessageException(errorMessage);
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		private bool SetOwnerByRichiedente(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage errMsg = null;
				
				// With no requesting user, the parameter is not read and nothing changes.
				if (IDUSRICH_UID != null)
				{
					string ownerRichiRequester;

					if (!PARM.StaticGetValore(theSqlTransaction, "ACQ_RICHIEDENTE_CONTRATTO_OWNER", out ownerRichiRequester, out errMsg))
					{
						throw new ErrorMessageException(errMsg);
					}

					// ToUpper makes "true", "True" and "TRUE" all enable the feature; a missing
					// parameter or any other value leaves the owner as it is.
					if (ownerRichiRequester != null && ownerRichiRequester.ToUpper() == "TRUE")
					{
						RECO recordSecurity = new RECO();

						if (!FindMasterRecord(theSqlTransaction, out recordSecurity, out errMsg))
						{
							throw new ErrorMessageException(errMsg);
						}

						// The owner is compared first so that an update is written only when the
						// owner actually differs.
						if (!Utility.TELNEREX_GuidsEquals(recordSecurity.OWNER_OWN, this.IDUSRICH_UID))
						{
							recordSecurity.OWNER_OWN = this.IDUSRICH_UID;

							// Any UpdateResult other than Success counts as failure and is thrown
							// to the outer catch.
							if (recordSecurity.UpdateRaw(theSqlTransaction, out errMsg) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(errMsg);
							}
						}
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The type checks run only when at least one reference is filled; with both null,
				// any TIPO_TXC passes this part.
				if (IDCNTRAQ_UID != null || IDCNTRCN_UID != null)
				{
					switch (TIPO_TXC)
					{
						// An 'Accordo Quadro' (AQ) must reference neither kind of contract.
						case "AQ":
							if (IDCNTRAQ_UID != null)
							{
								theErrorMessage = new ErrorMessage("Un Contratto di tipo 'Accordo Quadro' non prevede un Contratto di riferimento dello stesso tipo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}
							if (IDCNTRCN_UID != null)
							{
								theErrorMessage = new ErrorMessage("Un Contratto di tipo 'Accordo Quadro' non prevede un Contratto di riferimento di tipo 'Condizioni economiche'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}

							break;
						// A CN record may still reference an AQ record through IDCNTRAQ_UID; only
						// a CN reference is rejected.
						case "CN":
							if (IDCNTRCN_UID != null)
							{
								theErrorMessage = new ErrorMessage("Un Contratto di tipo 'Condizioni economiche' non prevede un Contratto di riferimento dello stesso tipo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}

							break;

						// PR and IC may reference a CN record but not an AQ one; a TIPO_TXC
						// outside these four codes matches no case and skips these checks.
						case "PR":
							if (IDCNTRAQ_UID != null)
							{
								theErrorMessage = new ErrorMessage("Un Contratto di tipo 'Proroga' non prevede un Contratto di riferimento di tipo 'Accordo Quadro'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}

							break;

						case "IC":
							if (IDCNTRAQ_UID != null)
							{
								theErrorMessage = new ErrorMessage("Un Contratto di tipo 'Integrazione contrattuale' non prevede un Contratto di riferimento di tipo 'Accordo Quadro'", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}

							break;
					}
				}

				// The three renewal checks are tested in order, and the first one missing is the
				// only one reported.
				if (RINNAUTO_SNG)
				{
					if (DURINNOV_ING == 0)
					{
						theErrorMessage = new ErrorMessage("Indicare la durata dei rinnovi", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}

					if (UMRINNOV_TXC == null)
					{
						theErrorMessage = new ErrorMessage("Indicare l'unità di misura dei rinnovi", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}

					if (DATERMAD_DTG == null)
					{
						theErrorMessage = new ErrorMessage("Indicare la data di termine dell'ultimo rinnovo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}

				// The base checks, driven by the field rule attributes, run only after every
				// custom rule here has passed.
				return base.Validate(theSqlTransaction, out theErrorMessage);

			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		public bool UIGetListaTipologie(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipologie, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				// Keys AQ, CN, PR and IC are the same codes Validate switches on, and
				// theDefaultValue stays null.
				theListaTipologie = new List<KeyValuePair<object, string>>();

				// ATTENZIONE! A pari passo con la modifica di questi valori
				// ci va anche la modifica della sp
				// ACQ_SP_COMPILALISTACONTRATTIPERTRATTAMENTO
				// e della stored che chiama quella sp
				// SincronizzaStoredProcedureEHardware
				theListaTipologie.Add(new KeyValuePair<object, string>("AQ", "Accordo Quadro"));
				theListaTipologie.Add(new KeyValuePair<object, string>("CN", "Contratto / Condizioni economiche"));
				theListaTipologie.Add(new KeyValuePair<object, string>("PR", "Proroga"));
				theListaTipologie.Add(new KeyValuePair<object, string>("IC", "Integrazione contrattuale"));

				return true;

			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				theListaTipologie = null;
				theDefaultValue = null;

				return false;

			}

		}

		public bool UIGetListaUMRinnovi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipologie, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaTipologie = new List<KeyValuePair<object, string>>();

				// The list offers codes A, M and G with the labels Anni, Mesi and Giorni, and
				// theDefaultValue stays null; the out parameter keeps the name theListaTipologie.
				theListaTipologie.Add(new KeyValuePair<object, string>("A", "Anni"));
				theListaTipologie.Add(new KeyValuePair<object, string>("M", "Mesi"));
				theListaTipologie.Add(new KeyValuePair<object, string>("G", "Giorni"));

				return true;

			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				theListaTipologie = null;
				theDefaultValue = null;

				return false;

			}

		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				ALCN alcnItem = new ALCN();

				// ALCN rows whose IDCNTR___UID points at this record are deleted in the same
				// transaction before the base delete runs; if that fails, the record itself is not
				// deleted.
				if (!alcnItem.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCNTR___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);
				return false;
			}
		}

		#endregion

	    #region Private Methods

		#region GetNumeroNuovoContratto
		private bool GetNumeroNuovoContratto(SqlTransaction theSqlTransaction, out long theNumero, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable	dataTable = null;
				
				// Only the year is sent as INPUT_ANNO, so numbering depends on the start date and
				// not the creation date; a null DATAINIZ_DTC throws here and the call returns
				// false.
				int anno = this.DATAINIZ_DTC.Value.Year;

				//--- esegue la query e restituisce la tabella
				if (!SqlServerDriver.ReadCustomTable(new GETNUMERONUOVOCONTRATTO() { INPUT_ANNO = { Value = anno } }, 
													 theSqlTransaction, 
													 out dataTable, 
													 out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The first cell of the first row must hold a boxed long: an empty result or
				// another numeric type, such as int, throws, and theNumero is then returned as 0.
				theNumero = (long) dataTable.Rows[0][0];

				return true;
			}
			catch (Exception p_exc)
			{
				theErrorMessage = new ErrorMessage(p_exc);

				theNumero = 0;

				return false;
			}

		}
        #endregion
        #endregion

		/// <summary>
		/// The rule bounds the amount between -999999999999 and 999999999999; the initializer makes
		/// a new record start at zero.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0d)]
		[PartNumber("EN4396OD")]
		public decimal IMPORTO_IMP = 0.00m;
    }

}
