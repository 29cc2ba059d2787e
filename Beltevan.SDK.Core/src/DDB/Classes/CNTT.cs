/*
 * Manages one contact entry, stored in table MDL_DDB_CNTT, that holds exactly one email, web or
 * phone value, optionally tied to a parent record through IDRECORD_UID and to a contact type
 * through IDTCON_UID. Validate checks field combinations. The before-save hooks assign the index
 * when it is zero, check the per-type maximum count and record privacy entries. The after-save
 * hooks copy the value into the matching field of the CONT row whose id equals IDRECORD_UID, using
 * thread-static flags shared with CONT so the two classes do not write into each other in a loop.
 * Two UI methods build id/name lists of contact types, and every method turns exceptions into an
 * ErrorMessage and a false result.
 */
using Beltevan.SDK.Core.Modules.DDB.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	/// <summary>
	/// The attribute binds the class to MDL_DDB_CNTT, and each field attribute below maps a public
	/// field to its column, value rule and parent type.
	/// </summary>
	[TableBinding("MDL_DDB_CNTT", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-DDB-CNTT")]
	public class CNTT : BoundEntity
	{
		/// <summary>
		/// This value is also used as the CONT id in the after hooks and as the RECO id in
		/// EseguiProcedimentoPrivacy. When it is null, the contact is not tied to any entity: the
		/// occurrence check, the privacy step and the CONT sync are skipped, and INDICE_ING must
		/// stay zero.
		/// </summary>
		[FieldBinding("IDRECORD_UID", null, false, false, "Id Record"), FieldRuleString("UID", true), ParentBinding(typeof(RECO)), PartNumber("EN3396CD")]
		public string IDRECORD_UID;

		/// <summary>
		/// Validate makes this field mutually exclusive with CMPONOME_TXC. The code of the TCON it
		/// points to decides which CONT field the after hooks keep in sync.
		/// </summary>
		[FieldBinding("IDTCON___UID", null, false, true, "Id Tipo Contatto"), FieldRuleString("UID", true), ParentBinding(typeof(TCON)), PartNumber("EN4396CD")]
		public string IDTCON_UID;

		[FieldBinding("CMPONOME_TXC", null, false, false, "Nome Campo"), FieldRuleString("TXC", 12, 12, null, false, null), PartNumber("DN8396CD")]
		public string CMPONOME_TXC;

		/// <summary>
		/// Zero means the before hooks fill the index from GetLastIndexNumber. A nonzero value is
		/// accepted only when IDRECORD_UID is set.
		/// </summary>
		[FieldBinding("INDICE___ING", null, true, true, "Indice"), FieldRuleNumeric("ING", 0), PartNumber("DN9396CD")]
		public long INDICE_ING;

		/// <summary>
		/// Validate requires exactly one of PECEMAIL_EML, WEB_TXG and TELEFONO_TEL to be non-null.
		/// TELEFONO_TEL alone feeds the telephone, mobile and fax fields of CONT.
		/// </summary>
		[FieldBinding("PECEMAIL_EML", null, true, true, "Email standard o di tipo PEC"), FieldRuleString("EML", false), PartNumber("EN0396CD")]
		public string PECEMAIL_EML;

		[FieldBinding("WEB______TXG", null, true, true, "Link relativo al sito Web o ad un Social"), FieldRuleString("TXG", false), PartNumber("EN1396CD")]
		public string WEB_TXG;

		[FieldBinding("TELEFONO_TEL", null, true, true, "Recapito di tipo Telefono, Fax o Cellulare"), FieldRuleString("TEL", false), PartNumber("EN2396CD")]
		public string TELEFONO_TEL;

		/// <summary>
		/// Re-entrancy guard shared with CONT: true while this class is writing CONT from a save
		/// hook, so CONT can skip updating contacts back. It is static per thread, so it is shared
		/// by every instance on the same thread only.
		/// </summary>
		[ThreadStatic]
		public static bool ourCNTTHandleCONT = false;

		/// <summary>
		/// Applies the class rules before base.Validate. A failed rule returns a LogicalViolation
		/// message, and base validation then does not run.
		/// </summary>
		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Counts the value fields that are set. An empty string is not null, so it counts
				// as set.
				int lNumUsed = 0;
				if(PECEMAIL_EML != null)
				{
					lNumUsed++;
				}
				if(TELEFONO_TEL != null)
				{
					lNumUsed++;
				}
				if(WEB_TXG != null)
				{
					lNumUsed++;
				}
				// Examples: email and phone both set gives a count of 2 and is rejected; all three
				// null gives 0 and is also rejected.
				if(lNumUsed != 1)
				{
					theErrorMessage = new ErrorMessage("Può essere valorizzato solo un campo tra 'Email/PEC', 'Telefono' o 'Web'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				// Exactly one of CMPONOME_TXC and IDTCON_UID must be set. Both null fails on the
				// first message, and both set fails on the second.
				if(CMPONOME_TXC == null)
				{
					if(IDTCON_UID == null)
					{
						theErrorMessage = new ErrorMessage("Indicare il 'Tipo di contatto'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}
				else
				{
					if(IDTCON_UID != null)
					{
						theErrorMessage = new ErrorMessage("Se indicato il 'Nome Campo' il 'Tipo di Contatto' non può essere indicato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}
				return base.Validate(theSqlTransaction, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Steps run in order: fill the index, check occurrences, run the privacy step, then call
		/// the base hook. The index is settled first so the row is complete before any later step.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// GetLastIndexNumber returns 0 without querying when there is no parent. An
				// unparented contact therefore keeps index 0.
				if(INDICE_ING == 0)
				{
					long lIndice = 0;
					if(!(GetLastIndexNumber(theSqlTransaction, out lIndice, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					INDICE_ING = lIndice;
				}
				else
				{
					// A caller-supplied nonzero index without a parent record is refused. This
					// matches the zero that GetLastIndexNumber would give such a contact.
					if(IDRECORD_UID == null)
					{
						theErrorMessage = new ErrorMessage("Il Contatto che non è associato ad alcuna entità non può avere Indice diverso da Zero.");
						return false;
					}
				}
				// Only contacts with a parent get the occurrence check and the privacy step. On
				// create, the privacy call is made here unconditionally; EseguiProcedimentoPrivacy
				// itself returns true at once when TELNEREXAccountId is null.
				if(IDRECORD_UID != null)
				{
					// Verifica le Occorrenze del Tipo di Contatto
					if(!(VerificaOccorrenzeTipoContatto(theSqlTransaction, out theErrorMessage)))
					{
						// Whatever message VerificaOccorrenzeTipoContatto set, including one from
						// an exception it caught, is replaced by this text.
						theErrorMessage = new ErrorMessage("E' stato superato il limite massimo di Contatti consentiti per il 'Tipo' selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
					
					// Impronta la nuova richiesta di privacy nell'eventualità di aggiornamento dei dati dall'esterno
					if(!(EseguiProcedimentoPrivacy(theSqlTransaction, "CREATE", out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// After the row is written, the value is copied into the CONT row with id IDRECORD_UID.
		/// Its completion state is then recomputed, unless CONT itself started this save.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				CONT lCONT = null;
				bool lFound = false;
				if(IDRECORD_UID != null)
				{
					lCONT = new CONT();
					lCONT.ID_RGD = IDRECORD_UID;
					// A failed read counts as "no such CONT" and skips the sync. The message it
					// set is overwritten by the base call at the end.
					if(lCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						lFound = true;
					}
				}

				if(lFound)
				{
					// When CONT's own flag is set, CONT is already writing this contact, so
					// writing back would start a loop.
					if(!(CONT.ourCONTHandleCNTT))
					{
						// Both flags are set so that CONT's own hooks, fired by UpdateRaw and the
						// completion call, do not write back into CNTT. They are reset when the
						// calls end, also when one throws.
						CONT.ourCNTTHandleCONT = true;
						ourCNTTHandleCONT = true;
						try
						{
							// Passing false copies the current values into CONT rather than
							// clearing them.
							if(!(VerificaEAggiornaContattiContatto(theSqlTransaction, lCONT, false, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							// The ref result of the completion call is not used here.
							bool lDummy = false;
							if(!(lCONT.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref lDummy, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
						finally
						{
							ourCNTTHandleCONT = false;
							CONT.ourCNTTHandleCONT = false;
						}
					}
				}
				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		
		/// <summary>
		/// Follows the same order as OnBeforeCreate. The privacy step runs here only when
		/// TELNEREXAccountId is set, and it is passed "UPDATE" so it can compare against the stored
		/// row.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if(INDICE_ING == 0)
				{
					long lIndice = 0;
					if(!(GetLastIndexNumber(theSqlTransaction, out lIndice, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					INDICE_ING = lIndice;
				}
				else
				{
					if(IDRECORD_UID == null)
					{
						theErrorMessage = new ErrorMessage("Il Contatto che non è associato ad alcuna entità non può avere Indice diverso da Zero", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
				}

				if(IDRECORD_UID != null)
				{
					// Verifica le Occorrenze del Tipo di Contatto
					if (!(VerificaOccorrenzeTipoContatto(theSqlTransaction, out theErrorMessage)))
					{
						theErrorMessage = new ErrorMessage("E' stato superato il limite massimo di Contatti consentiti per il 'Tipo' selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
					
					// Impronta la nuova richiesta di privacy nell'eventualità di aggiornamento dei dati dall'esterno
					if(TELNEREXAccountId != null)
					{
						// This runs before the base update hook. The stored row read inside
						// EseguiProcedimentoPrivacy therefore still holds the old value.
						if(!(EseguiProcedimentoPrivacy(theSqlTransaction, "UPDATE", out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Mirrors OnAfterCreate with three differences: only this class's flag is raised, only the
		/// field sync runs, and no completion state is recomputed.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				CONT lCONT = null;
				bool lFound = false;
				if(IDRECORD_UID != null)
				{
					lCONT = new CONT();
					lCONT.ID_RGD = IDRECORD_UID;
					if(lCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						lFound = true;
					}
				}

				if(lFound)
				{
					if(!(CONT.ourCONTHandleCNTT))
					{
						ourCNTTHandleCONT = true;
						if(!(VerificaEAggiornaContattiContatto(theSqlTransaction, lCONT, false, out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCNTTHandleCONT = false;
					}
				}
				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
		
		/// <summary>
		/// The privacy step runs before deletion so the value being removed can still be reported.
		/// It needs both a parent record and TELNEREXAccountId.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				if(IDRECORD_UID != null)
				{
					// Impronta la nuova richiesta di privacy nell'eventualità di aggiornamento dei dati dall'esterno
					if(TELNEREXAccountId != null)
					{
						if(!(EseguiProcedimentoPrivacy(theSqlTransaction, "DELETE", out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// The guard here is CONT.ourDeleteContatto rather than ourCONTHandleCNTT. Passing true
		/// clears the matching CONT field instead of copying a value.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				CONT lCONT = null;
				bool lFound = false;
				if(IDRECORD_UID != null)
				{
					lCONT = new CONT();
					lCONT.ID_RGD = IDRECORD_UID;
					if(lCONT.Read(theSqlTransaction, out theErrorMessage))
					{
						lFound = true;
					}
				}

				if(lFound)
				{
					if(!(CONT.ourDeleteContatto))
					{
						// Raised while the CONT row is updated and its completion state is
						// recomputed. It is lowered once both calls return.
						ourCNTTHandleCONT = true;
						if(!(VerificaEAggiornaContattiContatto(theSqlTransaction, lCONT, true, out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						bool lDummy = false;
						if(!(lCONT.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref lDummy, out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCNTTHandleCONT = false;
					}
				}
				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Builds the type list offered for the current account. theDefaultValue is always null.
		/// Null parent keys give an empty list and true.
		/// </summary>
		public bool UIWebCrmGetListaTipiContatto(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiContatto, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiContatto = new List<KeyValuePair<object, string>>();
				if(theParentKeys == null) return true;
				string lIdAccount = null;
				foreach(DictionaryEntry lDE in theParentKeys)
				{
					string lKey = lDE.Key.ToString();
					string lValue = lDE.Value.ToString();
					// Only the ID_ACCOUNT parent key is read, and any other keys are ignored.
					if(lKey == "ID_ACCOUNT")
					{
						lIdAccount = lValue;
					}
				}

				string lRuoloTipi = null;
				// For a typed contact, the role code is the CODICE_TXC of the RCON behind its
				// TCON. Otherwise theCustomData supplies it. With neither, no query runs.
				if(IDTCON_UID != null)
				{
					TCON lTCON = new TCON();
					lTCON.ID_RGD = IDTCON_UID;
					if (!(lTCON.Read(out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					RCON lRCON = new RCON();
					lRCON.ID_RGD = lTCON.IDRCON_UID;
					if (!(lRCON.Read(out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					lRuoloTipi = lRCON.CODICE_TXC;
				}
				else
				{
					if (theCustomData != null)
					{
						lRuoloTipi = theCustomData.ToString();
					}
				}
				bool lFound = false;

				// The query needs both the role and the account. If either is missing, the list
				// holds at most the current type, added below.
				if(lRuoloTipi != null && lIdAccount != null)
				{
					DataTable lTable = null;
					LISTTIPICONTATTOBYRUOLOACCOUNT lQuery = new LISTTIPICONTATTOBYRUOLOACCOUNT();
					lQuery.INPUT_RUOLO.Value = lRuoloTipi;
					lQuery.INPUT_ID_ACCOUNT.Value = lIdAccount;
					if(!(SqlServerDriver.ReadCustomTable(lQuery, out lTable, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					foreach(DataRow lDataRow in lTable.Rows)
					{
						TCON lTCON = new TCON();
						lTCON.LoadFromDataRow(lDataRow);
						theListaTipiContatto.Add(new KeyValuePair<object, string>(lTCON.ID_RGD, lTCON.NOME_TXG));
						// Ids are compared case-insensitively, so a current type returned with
						// different casing still counts as found.
						if(IDTCON_UID != null && IDTCON_UID.ToLower() == lTCON.ID_RGD.ToLower())
						{
							lFound = true;
						}
					}
				}

				// Example: the contact has a type that the account query did not return. That type
				// is read and appended last, so the current selection still appears in the list.
				if(IDTCON_UID != null && !(lFound))
				{
					TCON lTCON = new TCON();
					lTCON.ID_RGD = IDTCON_UID;
					if (!(lTCON.Read(out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					theListaTipiContatto.Add(new KeyValuePair<object, string>(lTCON.ID_RGD, lTCON.NOME_TXG));
				}

				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaTipiContatto = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// When RequireCreate() returns false, the list holds only the contact's current type.
		/// Otherwise it holds the types of every role in theCustomData.
		/// </summary>
		public bool UIGetListaTipiContatto(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiContatto, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiContatto = new List<KeyValuePair<object, string>>();
				// IDTCON_UID is read without a null check. A missing type surfaces through the
				// failed Read and ends in the catch.
				if (!(RequireCreate()))
				{
					TCON lTCON = new TCON();
					lTCON.ID_RGD = IDTCON_UID;
					if (!(lTCON.Read(out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					theListaTipiContatto.Add(new KeyValuePair<object, string>(lTCON.ID_RGD, lTCON.NOME_TXG));
				}
				else
				{
					if (theCustomData != null)
					{
						// Example: "A|B" runs two queries and concatenates their rows in that
						// order, without removing duplicates. A null theCustomData leaves the list
						// empty.
						string[] lRuoliTipiContatto = theCustomData.ToString().Split(new char[]{'|'});
						foreach(string lRuolo in lRuoliTipiContatto)
						{
							DataTable lTable = null;
							LISTTIPICONTATTOBYRUOLO lQuery = new LISTTIPICONTATTOBYRUOLO();
							lQuery.INPUT_RUOLO.Value = lRuolo;
							if (!(SqlServerDriver.ReadCustomTable(lQuery, out lTable, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							foreach(DataRow lDataRow in lTable.Rows)
							{
								TCON lTCON = new TCON();
								lTCON.LoadFromDataRow(lDataRow);
								theListaTipiContatto.Add(new KeyValuePair<object, string>(lTCON.ID_RGD, lTCON.NOME_TXG));
							}
						}
					}
				}
				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaTipiContatto = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Copies this contact's value into one CONT field, or clears that field when theDelete is
		/// true. The TCON code chooses the field. It then recomputes the CONT hash and saves CONT
		/// only if a field changed.
		/// </summary>
		private bool VerificaEAggiornaContattiContatto(SqlTransaction theSqlTransaction, CONT theCONT, bool theDelete, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// An untyped contact, or a type whose code is not in the list below, leaves CONT
				// untouched and returns true.
				if(IDTCON_UID != null)
				{
					TCON lTCON = new TCON();
					lTCON.ID_RGD = IDTCON_UID;
					if (!(lTCON.Read(theSqlTransaction, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// This list matches the switch cases exactly. A code outside it skips the hash
					// and the save.
					if(lTCON.CODICE_TXC == "APEML1" ||
					   lTCON.CODICE_TXC == "APEML2" ||
					   lTCON.CODICE_TXC == "APEML3" ||
					   lTCON.CODICE_TXC == "APMPEC" ||
					   lTCON.CODICE_TXC == "APWEB1" ||
					   lTCON.CODICE_TXC == "APWEB2" ||
					   lTCON.CODICE_TXC == "APTEL1" ||
					   lTCON.CODICE_TXC == "APTEL2" ||
					   lTCON.CODICE_TXC == "APTEL3" ||
					   lTCON.CODICE_TXC == "APCEL1" ||
					   lTCON.CODICE_TXC == "APCEL2" ||
					   lTCON.CODICE_TXC == "APFAX1" ||
					   lTCON.CODICE_TXC == "APFAX2"  )
					{
						// Controllo dell'aggiornamento del Contatto
						bool lControlloAggiornamento = false;
						switch(lTCON.CODICE_TXC)
						{
							case "APEML1":
								// On delete, a field that is already null is left alone, so
								// deleting twice does not trigger a save.
								if(theDelete)
								{
									if(theCONT.EMAIL1_EML != null)
									{
										theCONT.EMAIL1_EML = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									// String inequality compares values. An equal value, including
									// both null, leaves the flag false and avoids the save.
									if(PECEMAIL_EML != theCONT.EMAIL1_EML)
									{
										theCONT.EMAIL1_EML = PECEMAIL_EML;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APEML2":
								if(theDelete)
								{
									if(theCONT.EMAIL2_EML != null)
									{
										theCONT.EMAIL2_EML = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(PECEMAIL_EML != theCONT.EMAIL2_EML)
									{
										theCONT.EMAIL2_EML = PECEMAIL_EML;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APEML3":
								if(theDelete)
								{
									if(theCONT.EMAIL3_EML != null)
									{
										theCONT.EMAIL3_EML = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(PECEMAIL_EML != theCONT.EMAIL3_EML)
									{
										theCONT.EMAIL3_EML = PECEMAIL_EML;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APMPEC":
								if(theDelete)
								{
									if(theCONT.PEC_EML != null)
									{
										theCONT.PEC_EML = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(PECEMAIL_EML != theCONT.PEC_EML)
									{
										theCONT.PEC_EML = PECEMAIL_EML;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APWEB1":
								if(theDelete)
								{
									if(theCONT.WEB1_TXG != null)
									{
										theCONT.WEB1_TXG = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(WEB_TXG != theCONT.WEB1_TXG)
									{
										theCONT.WEB1_TXG = WEB_TXG;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APWEB2":
								if(theDelete)
								{
									if(theCONT.WEB2_TXG != null)
									{
										theCONT.WEB2_TXG = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(WEB_TXG != theCONT.WEB2_TXG)
									{
										theCONT.WEB2_TXG = WEB_TXG;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APTEL1":
								if(theDelete)
								{
									if(theCONT.TELEF1_TEL != null)
									{
										theCONT.TELEF1_TEL = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.TELEF1_TEL)
									{
										theCONT.TELEF1_TEL = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APTEL2":
								if(theDelete)
								{
									if(theCONT.TELEF2_TEL != null)
									{
										theCONT.TELEF2_TEL = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.TELEF2_TEL)
									{
										theCONT.TELEF2_TEL = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APTEL3":
								if(theDelete)
								{
									if(theCONT.TELEF3_TEL != null)
									{
										theCONT.TELEF3_TEL = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.TELEF3_TEL)
									{
										theCONT.TELEF3_TEL = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							// Mobile and fax codes also take TELEFONO_TEL, because this class has
							// a single phone field.
							case "APCEL1":
								if(theDelete)
								{
									if(theCONT.MOBILE1_CEL != null)
									{
										theCONT.MOBILE1_CEL = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.MOBILE1_CEL)
									{
										theCONT.MOBILE1_CEL = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APCEL2":
								if(theDelete)
								{
									if(theCONT.MOBILE2_CEL != null)
									{
										theCONT.MOBILE2_CEL = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.MOBILE2_CEL)
									{
										theCONT.MOBILE2_CEL = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APFAX1":
								if(theDelete)
								{
									if(theCONT.FAX1_FAX != null)
									{
										theCONT.FAX1_FAX = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.FAX1_FAX)
									{
										theCONT.FAX1_FAX = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
							case "APFAX2":
								if(theDelete)
								{
									if(theCONT.FAX2_FAX != null)
									{
										theCONT.FAX2_FAX = null;
										lControlloAggiornamento = true;
									}
								}
								else
								{
									if(TELEFONO_TEL != theCONT.FAX2_FAX)
									{
										theCONT.FAX2_FAX = TELEFONO_TEL;
										lControlloAggiornamento = true;
									}
								}
								break;
						}

						// Calcolo dell'HASH
						string lHashContatto = null;
						// The hash is computed after the field change so it reflects the new
						// values. It is assigned to CONT even when no save follows.
						if(!(theCONT.GetHashContatto(out lHashContatto, out theErrorMessage)))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						theCONT.HASH_TXG = lHashContatto;

						// Aggiornamento Contatto
						if(lControlloAggiornamento)
						{
							// Any UpdateResult other than Success aborts the sync through the
							// catch.
							if(theCONT.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}
				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Counts the rows of this type already attached to the record and adds one when
		/// RequireCreate() is true. It fails when the total exceeds MAXOCCUR_ING.
		/// </summary>
		private bool VerificaOccorrenzeTipoContatto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				if(IDTCON_UID != null)
				{
					TCON lTCON = new TCON();
					lTCON.ID_RGD = IDTCON_UID;
					if (!(lTCON.Read(theSqlTransaction, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					DataTable lDataTable = null;
					VERIFICAOCCORRENZETIPOCONTATTO lQuery = new VERIFICAOCCORRENZETIPOCONTATTO();
					lQuery.INPUT_ID_TIPO_CONTATTO.Value = lTCON.ID_RGD;
					lQuery.INPUT_ID_RECORD.Value = IDRECORD_UID;
					if (!(SqlServerDriver.ReadCustomTable(lQuery, theSqlTransaction, out lDataTable, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// Attualmente ci sono:
					long lOccorrenze = lDataTable.Rows.Count;
					// Example: with a maximum of 2 and two existing rows, a create gives 3 and
					// fails, while an update keeps 2 and passes.
					if(RequireCreate()) // Stai per crearne uno nuovo:
					{
						lOccorrenze++;
					}
					// Ammesse al massimo:
					if (lOccorrenze > lTCON.MAXOCCUR_ING)
					{
						theErrorMessage = new ErrorMessage("Numero di occorrenze massimo superato per il Tipo di Contatto");
						return false;
					}
				}
				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Returns the first column of the first row from GETLASTINDEXCONTATTO, for this record and
		/// type. When there is no record it returns 0 without querying.
		/// </summary>
		public bool GetLastIndexNumber(SqlTransaction theSqlTransaction, out long theLastIndexNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theLastIndexNumber = 0;
				if(IDRECORD_UID != null)
				{
					DataTable lTable = null;
					GETLASTINDEXCONTATTO lQuery = new GETLASTINDEXCONTATTO();
					lQuery.INPUT_ID_RECORD.Value = IDRECORD_UID;
					lQuery.INPUT_ID_TIPO.Value = IDTCON_UID;
					if(!(SqlServerDriver.ReadCustomTable(lQuery, theSqlTransaction, out lTable, out theErrorMessage)))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The unboxing cast needs a 64-bit integer value. An empty result, DBNull or
					// any other type throws and ends in the catch with 0 and false.
					theLastIndexNumber = (long)(lTable.Rows[0][0]);
				}
				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theLastIndexNumber = 0;
				return false;
			}
		}

		/// <summary>
		/// Records a privacy entry, a PROC with one PFAS text, when certain contact types of a
		/// record in MDL_SEG_CONT change more than 60 seconds after that record was registered. The
		/// step is skipped when TELNEREXAccountId is null.
		/// </summary>
		private bool EseguiProcedimentoPrivacy(SqlTransaction theSqlTransaction, string theAzione, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (TELNEREXAccountId == null)
				{
					theErrorMessage = null;
					return true;
				}
				RECO lRECO = new RECO();
				lRECO.ID_RGD = IDRECORD_UID;
				if (!(lRECO.Read(theSqlTransaction, out theErrorMessage)))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Prende la data del server:
				DateTime? lServerDateTime = null;
				if (!(SqlServerDriver.GetServerDate(out lServerDateTime, theSqlTransaction, out theErrorMessage)))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Se non sono passati più di 60 secondi dalla registrazione del record ritorna true:
				DateTime lRegisterDateTime = (DateTime)(lRECO.REGDATA_DTR);
				// Example: registered at 10:00:00 with server time 10:00:45 gives 45 seconds, so
				// nothing is recorded. At 10:01:30 the span is 90 seconds and the method
				// continues.
				TimeSpan lSpan = lServerDateTime.Value.Subtract(lRegisterDateTime);
				if(lSpan.TotalSeconds <= 60)
				{
					return true;
				}

				// Tipo di contatto:
				TCON lTCON = new TCON();
				lTCON.ID_RGD = IDTCON_UID;
				if (!(lTCON.Read(theSqlTransaction, out theErrorMessage)))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Si tratta dei contatti del referente:
				if(lTCON.CODICE_TXC == "APEML1" ||
					lTCON.CODICE_TXC == "APCEL1" ||
					lTCON.CODICE_TXC == "APTEL1" )
				{
					// Si tratta di una modifica del referente in oggetto:
					if(lRECO.SCHDNOME_TXG == "MDL_SEG_CONT")
					{
						string lMessaggio = "";
						string lTipoTelefonoStr = "";
						string lTelefonoOldStr = "";
						string lTelefonoNewStr = "";
						if(theAzione == "UPDATE")
						{
							// Legge il vecchio telefono:
							CNTT lOldCNTT = new CNTT();
							// Reading by this row's own id returns the stored value before the
							// update, which becomes the old value in the message.
							lOldCNTT.ID_RGD = ID_RGD;
							if (!(lOldCNTT.Read(theSqlTransaction, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							switch(lTCON.CODICE_TXC)
							{
								case "APEML1":
									lTipoTelefonoStr = "l'indirizzo e-mail principale";
									lTelefonoOldStr = lOldCNTT.PECEMAIL_EML != null ? lOldCNTT.PECEMAIL_EML : "";
									lTelefonoNewStr = PECEMAIL_EML != null ? PECEMAIL_EML : "";
									break;
								case "APCEL1":
									lTipoTelefonoStr = "il numero di cellulare principale";
									lTelefonoOldStr = lOldCNTT.TELEFONO_TEL != null ? lOldCNTT.TELEFONO_TEL : "";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
								case "APTEL1":
									lTipoTelefonoStr = "il numero telefono fisso principale";
									lTelefonoOldStr = lOldCNTT.TELEFONO_TEL != null ? lOldCNTT.TELEFONO_TEL : "";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
							}
							// The comparison ignores case and surrounding spaces. Example: an old
							// value " 333 " and a new value "333" are equal, so no message is made
							// and no PROC is created.
							if(lTelefonoOldStr.ToLower().Trim() != lTelefonoNewStr.ToLower().Trim())
							{
								lMessaggio = "è stato aggiornato " + lTipoTelefonoStr + " da " + lTelefonoOldStr + " a " + lTelefonoNewStr;
							}
						}
						else if(theAzione == "CREATE")
						{
							switch(lTCON.CODICE_TXC)
							{
								case "APEML1":
									lTipoTelefonoStr = "l'indirizzo e-mail principale";
									lTelefonoNewStr = PECEMAIL_EML != null ? PECEMAIL_EML : "";
									break;
								case "APCEL1":
									lTipoTelefonoStr = "il numero di cellulare principale";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
								case "APTEL1":
									lTipoTelefonoStr = "il numero telefono fisso principale";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
							}
							// On create the old string is always empty, so a message is made
							// whenever the new value is non-empty after trimming.
							if(lTelefonoOldStr.ToLower().Trim() != lTelefonoNewStr.ToLower().Trim())
							{
								lMessaggio = "è stato inserito " + lTipoTelefonoStr + " " + lTelefonoNewStr;
							}
						}
						else if(theAzione == "DELETE")
						{
							// On delete, the current value is placed in the "new" string and
							// reported as removed. A value that is empty after trimming produces
							// no message.
							switch(lTCON.CODICE_TXC)
							{
								case "APEML1":
									lTipoTelefonoStr = "l'indirizzo e-mail principale";
									lTelefonoNewStr = PECEMAIL_EML != null ? PECEMAIL_EML : "";
									break;
								case "APCEL1":
									lTipoTelefonoStr = "il numero di cellulare principale";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
								case "APTEL1":
									lTipoTelefonoStr = "il numero telefono fisso principale";
									lTelefonoNewStr = TELEFONO_TEL != null ? TELEFONO_TEL : "";
									break;
							}
							if(lTelefonoOldStr.ToLower().Trim() != lTelefonoNewStr.ToLower().Trim())
							{
								lMessaggio = "è stato eliminato " + lTipoTelefonoStr + " " + lTelefonoNewStr;
							}
						}

						// Crea anche una richiesta privacy:
						if(lMessaggio != "")
						{
							ACCN lACCN = new ACCN();
							lACCN.ID_RGD = TELNEREXAccountId;
							if (!(lACCN.Read(theSqlTransaction, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							// The account's first and last names, read from ACCN, are prefixed to
							// the change text on a separate line.
							lMessaggio = "La seguente modifica è stata eseguita in autonomia tramite accesso Web da " + lACCN.NOME_TXG + " " + lACCN.COGNOME_TXG + " in qualità di referente aziendale" + ":" + Environment.NewLine + lMessaggio;
							// The PROC is created first, because its ID_RGD, set by Create, is the
							// parent id for the PFAS row.
							PROC lPROC = new PROC();
							lPROC.IDCONT_UID = IDRECORD_UID;
							lPROC.TIPO_TXC = "AGGNM";
							lPROC.DATAINIZ_DTC = lServerDateTime;
							if (lPROC.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							PFAS lPFAS = new PFAS();
							lPFAS.IDPROC_UID = lPROC.ID_RGD;
							lPFAS.DATA_DTC = lServerDateTime;
							lPFAS.TESTO_TXX = lMessaggio;
							if(lPFAS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}

							// A second server date is read after the PFAS row is written. It
							// becomes the end date, which can differ from the start date.
							if (!(SqlServerDriver.GetServerDate(out lServerDateTime, theSqlTransaction, out theErrorMessage)))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							lPROC.DATAFINE_DTC = lServerDateTime;
							if (lPROC.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}

				// Clears the message left by the earlier reads, so a successful run returns true
				// with a null error.
				theErrorMessage = null;
				return true;
			}
			catch(System.Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
