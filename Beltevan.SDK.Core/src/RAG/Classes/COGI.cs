/*
 * Represents one account row (code, name, type, destination and active flag) bound to a table
 * through attributes, and gives it a summary text and a create-time default for destination. Two
 * picklist methods supply the allowed type and destination values with their defaults. The lookup
 * helpers compose an account code, read matching rows with GETCONTOBYCODICE inside the caller's
 * SqlTransaction, and then load the single match, fail on several, and either create the account
 * or return null when none match. Every method catches its own exceptions, including the
 * ErrorMessageException it throws internally, and reports failure as false plus an ErrorMessage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.RAG.Queries;

namespace Beltevan.SDK.Core.Modules.RAG.Classes
{
	// =========================================================================
	// GENERATED CODE - BEGIN [Custom Code Section]
	// =========================================================================
	// <Summary>
	// Descrizione:		CONTI GENERALE/FORNITORI/CLIENTI
	// Creato in data:	05/07/2017 
	// </Summary>

	[TableBinding("ERP_RAG_COGI", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-COGI")]
	public class COGI : BoundEntity
	{
		// =========================================================================
		// GENERATED CODE - BEGIN [Data Model Section]
		// =========================================================================

		[FieldBinding("CODICE___TXG", null, false, true, "Codice")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("MN1396QD")]
		public string CODICE_TXG;

		/// <summary>
		/// Combined with the code in the summary text; the lookup helpers always store it
		/// upper-cased when they create an account.
		/// </summary>
		[FieldBinding("NOME_____TXG", null, false, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("MN2396QD")]
		public string NOME_TXG;

		/// <summary>
		/// One-character type; the values offered by UIGetListaTipologie are "G" (Gestionale), "C"
		/// (Clienti) and "F" (Fornitori), and each creating helper sets the matching one.
		/// </summary>
		[FieldBinding("TIPO_____TXC", null, false, true, "Tipo")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("MN4396QD")]
		public string TIPO_TXC;

		/// <summary>
		/// The lookup helpers never set this, so accounts they create get a value only from
		/// OnBeforeCreate, and "G" accounts are left null.
		/// </summary>
		[FieldBinding("DESTINAZ_TXC", null, true, true, "Destinazione")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("YN2396QD")]
		public string DESTINAZ_TXC;

		/// <summary>
		/// New instances start active; the creating helpers also set true explicitly before Create.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("MN3396QD")]
		public bool ATTIVO_SNG = true;

		



		// =========================================================================
		// GENERATED CODE - END [Data Model Section]
		// =========================================================================

		#region Entity Standard Methods
		// =========================================================================
		// GENERATED CODE - BEGIN [Entity Standard Methods]
		// =========================================================================
		public override bool GetSummary(SqlTransaction theSqlTransaction,
										out string theSummaryText,
										out ErrorMessage theErrorMessage)
		{
			try
			{
				// Example: code "ABC/G" and name "CASSA" give "ABC/G - CASSA"; a null field is
				// concatenated as an empty string, not as the word null.
				theSummaryText = this.CODICE_TXG + " - " + this.NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				// Out parameters must be assigned on every path, so the summary is nulled here
				// alongside the error.
				theErrorMessage = new ErrorMessage(error);
				theSummaryText = null;
				return false;
			}
		}


		// =========================================================================
		// GENERATED CODE - END [Entity Standard Methods]
		// =========================================================================
		#endregion

		#region Before/After Methods
		// =========================================================================
		// GENERATED CODE - BEGIN [Before/After Methods]
		// =========================================================================

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction,
											   out ErrorMessage theErrorMessage)
		{
			try
			{
				
					
				// Only null counts as unset; a destination already given, even an empty string, is
				// kept as is.
				if(this.DESTINAZ_TXC == null)
				{
					// Example: type "C" with null destination becomes "P" (Conto Patrimoniale);
					// type "G" with null destination stays null.
					if (this.TIPO_TXC == "C" || this.TIPO_TXC == "F")
					{
						this.DESTINAZ_TXC = "P";
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				return false;
			}
		}

		// =========================================================================
		// GENERATED CODE - END [Before/After Methods]
		// =========================================================================
		#endregion


		// =========================================================================
		// GENERATED CODE - END [Custom Code Section]
		// =========================================================================

		// =========================================================================
		// METODI UI_UG
		// =========================================================================
		
		public bool UIGetListaTipologie(
			object theCustomData,
			SortedList theParentKeys,
			out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theLista,
			out object theDefaultValue,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// A fresh list on each call, in fixed order G, C, F, so callers can add to or
				// change it without affecting later calls.
				theLista = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
				theLista.Add(new System.Collections.Generic.KeyValuePair<object, string>("G", "Gestionale"));
				theLista.Add(new System.Collections.Generic.KeyValuePair<object, string>("C", "Clienti"));
				theLista.Add(new System.Collections.Generic.KeyValuePair<object, string>("F", "Fornitori"));
				// The default matches the first list entry, "G".
				theDefaultValue = "G";
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theLista = null;
				theDefaultValue = null;
				return false;
			}
		}

		public bool UIGetListaDestinazioni(
			object theCustomData,
			SortedList theParentKeys,
			out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>> theLista,
			out object theDefaultValue,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theLista = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object, string>>();
				// Only two destinations exist; the UI default is "E", while OnBeforeCreate fills
				// "P" for customer and supplier accounts.
				theLista.Add(new System.Collections.Generic.KeyValuePair<object, string>("E", "Conto Economico"));
				theLista.Add(new System.Collections.Generic.KeyValuePair<object, string>("P", "Conto Patrimoniale"));
				theDefaultValue = "E";
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theLista = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Finds or creates the customer account whose code is the configured customer prefix, then
		/// the customer's text code or its numeric code padded to five digits, then "/C". Example:
		/// prefix "X", text code null, numeric 42 gives "X00042/C"; a numeric code of 123456 is not
		/// truncated and gives "X123456/C".
		/// </summary>
		public bool TELNEREX_GetContoCliente(
			SqlTransaction theSqlTransaction,
			CFGI theCFGI,
			CUST theCUST,
			out COGI theCOGI,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage wErrorMessage = null;
				string prefisso = theCFGI.PREFCLIE_TXG;
				// The text code wins whenever it is not null, even if it is empty, in which case
				// the code becomes the prefix plus "/C".
				if (theCUST.CLIECODI_TXG != null)
				{
					prefisso += theCUST.CLIECODI_TXG;
				}
				else
				{
					// A numeric code of zero or less cannot form a code, so the method fails with
					// a LogicalViolation instead of padding it.
					if (theCUST.CLIECDIN_ING > 0)
					{
						prefisso += theCUST.CLIECDIN_ING.ToString("00000");
					}
					else
					{
						throw new ErrorMessageException(new ErrorMessage(
							"Codice cliente non disponibile",
							ErrorMessage.ErrorMessageTypes.LogicalViolation
						));
					}
				}
				prefisso += "/C";
				DataTable wTableCustomRead = null;
				GETCONTOBYCODICE wCustomQuery = new GETCONTOBYCODICE();
				// The query uses the composed code as it is; only a newly created account stores
				// it upper-cased.
				wCustomQuery.INPUT_CODICECONTO.Value = prefisso;

				// When the read itself fails, its own ErrorMessage is rethrown so the outer catch
				// returns it to the caller.
				if (
				   !SqlServerDriver.ReadCustomTable(
					   wCustomQuery,
					   theSqlTransaction,
					   out wTableCustomRead,
					   out wErrorMessage)
			   )
				{
					throw new ErrorMessageException(wErrorMessage);
				}

				if (wTableCustomRead.Rows.Count == 0)
				{
					// The contact is read only in this branch, because its name is needed only
					// when a new account has to be created.
					CONT wCONT = new CONT();
					wCONT.ID_RGD = theCUST.IDCONTAT_UID;
					if (!wCONT.Read(theSqlTransaction, out wErrorMessage))
					{
						throw new ErrorMessageException(wErrorMessage);
					}
					// Person contacts ("P") are named surname, space, first name; any other type
					// uses the company name field.
					string descrizione = wCONT.TIPO_TXC == "P" ? wCONT.PERSCOGN_COG + " " + wCONT.PERSNOME_NOM : wCONT.AZNDNOME_DNM;

					theCOGI = new COGI();
					theCOGI.ATTIVO_SNG = true;
					theCOGI.CODICE_TXG = prefisso.ToUpper();
					theCOGI.NOME_TXG = descrizione.ToUpper();
					theCOGI.TIPO_TXC = "C";

					// Any CreateResult other than Success aborts with the ErrorMessage returned by
					// Create.
					if (
					theCOGI.Create(theSqlTransaction, out wErrorMessage) != BoundEntity.CreateResult.Success
					)
					{
						throw new ErrorMessageException(wErrorMessage);
					}
				}
				else if (wTableCustomRead.Rows.Count == 1)
				{
					theCOGI = new COGI();
					// Exactly one match is loaded into a new instance rather than into this one,
					// so the caller uses the out parameter, not the object it called the method
					// on.
					theCOGI.LoadFromDataRow(wTableCustomRead.Rows[0]);
				}
				else
				{
					// More than one matching row is treated as a data conflict, and nothing is
					// returned or created.
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più conti attivi per con lo stesso codice",
						ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				// Internal ErrorMessageException throws and unexpected exceptions alike are
				// wrapped here, and the out account is always null on failure.
				theErrorMessage = new ErrorMessage(error);
				theCOGI = null;
				return false;
			}
		}

		/// <summary>
		/// Finds or creates a management account whose code is theCodice followed by "/G"; creation
		/// needs a non-empty theNameForCreate, which is ignored when the account already exists.
		/// </summary>
		public bool TELNEREX_GetContoGestionale(
				SqlTransaction theSqlTransaction,
				CFGI theCFGI,
				string theCodice,
				string theNameForCreate,
				out COGI theCOGI,
				out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage wErrorMessage = null;
				string prefisso = theCodice + "/G";
				DataTable wTableCustomRead = null;
				GETCONTOBYCODICE wCustomQuery = new GETCONTOBYCODICE();
				wCustomQuery.INPUT_CODICECONTO.Value = prefisso;

				if (
				   !SqlServerDriver.ReadCustomTable(
					   wCustomQuery,
					   theSqlTransaction,
					   out wTableCustomRead,
					   out wErrorMessage)
			   )
				{
					throw new ErrorMessageException(wErrorMessage);
				}

				if (wTableCustomRead.Rows.Count == 0)
				{
					// The name is checked only after the lookup finds nothing, so a missing name
					// never blocks returning an existing account.
					if (theNameForCreate == null || theNameForCreate == "")
					{
						throw new ErrorMessageException(new ErrorMessage("Per creare il nuovo conto gestionale è necessario specificare il nome",
							ErrorMessage.ErrorMessageTypes.LogicalViolation));
					}

					theCOGI = new COGI();
					theCOGI.ATTIVO_SNG = true;
					theCOGI.CODICE_TXG = prefisso.ToUpper();
					theCOGI.NOME_TXG = theNameForCreate.ToUpper();
					theCOGI.TIPO_TXC = "G";
					
					if (
					theCOGI.Create(theSqlTransaction, out wErrorMessage) != BoundEntity.CreateResult.Success
					)
					{
						throw new ErrorMessageException(wErrorMessage);
					}
				}
				else if (wTableCustomRead.Rows.Count == 1)
				{
					theCOGI = new COGI();
					theCOGI.LoadFromDataRow(wTableCustomRead.Rows[0]);
				}
				else
				{
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più conti attivi per con lo stesso codice",
						ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theCOGI = null;
				return false;
			}
		}
		/// <summary>
		/// Read-only overload: same "/G" code rule, but a missing account yields success with a
		/// null theCOGI, so callers must test for null rather than rely on the return value.
		/// </summary>
		public bool TELNEREX_GetContoGestionale(
			SqlTransaction theSqlTransaction,
			CFGI theCFGI,
			string theCodice,
			out COGI theCOGI,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage wErrorMessage = null;
				string prefisso = theCodice + "/G";
				DataTable wTableCustomRead = null;
				GETCONTOBYCODICE wCustomQuery = new GETCONTOBYCODICE();
				wCustomQuery.INPUT_CODICECONTO.Value = prefisso;

				if (
				   !SqlServerDriver.ReadCustomTable(
					   wCustomQuery,
					   theSqlTransaction,
					   out wTableCustomRead,
					   out wErrorMessage)
			   )
				{
					throw new ErrorMessageException(wErrorMessage);
				}

				if (wTableCustomRead.Rows.Count == 0)
				{
					// Not finding the account is not an error here; theErrorMessage stays null and
					// true is returned.
					theCOGI = null;
				}
				else if (wTableCustomRead.Rows.Count == 1)
				{
					theCOGI = new COGI();
					theCOGI.LoadFromDataRow(wTableCustomRead.Rows[0]);
				}
				else
				{
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più conti attivi per con lo stesso codice",
						ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theCOGI = null;
				return false;
			}
		}

		/// <summary>
		/// Finds or creates the supplier account from the configured supplier prefix, the
		/// supplier's text or five-digit numeric code, and "/F".
		/// </summary>
		public bool TELNEREX_GetContoFornitore(
				SqlTransaction theSqlTransaction,
				CFGI theCFGI,
				FORN theFORN,
				out COGI theCOGI,
				out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage wErrorMessage = null;

				// The contact is read first, unlike the customer case, so its name can go into the
				// missing-code error; a failed contact read therefore fails the call even when the
				// account already exists.
				CONT wCONT = new CONT();
				wCONT.ID_RGD = theFORN.IDCONTAT_UID;
				if (!wCONT.Read(theSqlTransaction, out wErrorMessage))
				{
					throw new ErrorMessageException(wErrorMessage);
				}
				string descrizione = wCONT.TIPO_TXC == "P" ? wCONT.PERSCOGN_COG + " " + wCONT.PERSNOME_NOM : wCONT.AZNDNOME_DNM;

				// Same composition as the customer code, using the supplier prefix and supplier
				// code fields.
				string prefisso = theCFGI.PREFFORN_TXG;
				if (theFORN.FORNCODI_TXG != null)
				{
					prefisso += theFORN.FORNCODI_TXG;
				}
				else 
				{
					// A numeric supplier code of zero or less is rejected with the contact's
					// name in the message rather than being padded into "00000".
					long codice = theFORN.FORNCDIN_ING;
					if (codice > 0)
					{
						prefisso += codice.ToString("00000");
					}
					else 
					{
						throw new ErrorMessageException(new ErrorMessage(
							"Codice fornitore non disponibile per \"" + descrizione + "\" ",
							ErrorMessage.ErrorMessageTypes.LogicalViolation
						));
					}
				}
				// Example: prefix "Y" and numeric code 7 give "Y00007/F".
				prefisso += "/F";
				DataTable wTableCustomRead = null;
				GETCONTOBYCODICE wCustomQuery = new GETCONTOBYCODICE();
				wCustomQuery.INPUT_CODICECONTO.Value = prefisso;

				if (
				   !SqlServerDriver.ReadCustomTable(
					   wCustomQuery,
					   theSqlTransaction,
					   out wTableCustomRead,
					   out wErrorMessage)
			   )
				{
					throw new ErrorMessageException(wErrorMessage);
				}

				if (wTableCustomRead.Rows.Count == 0)
				{
					// The new account takes the contact name computed above, upper-cased, with
					// type "F".
					theCOGI = new COGI();
					theCOGI.ATTIVO_SNG = true;
					theCOGI.CODICE_TXG = prefisso.ToUpper();
					theCOGI.NOME_TXG = descrizione.ToUpper();
					theCOGI.TIPO_TXC = "F";
					
					if (
					theCOGI.Create(theSqlTransaction, out wErrorMessage) != BoundEntity.CreateResult.Success
					)
					{
						throw new ErrorMessageException(wErrorMessage);
					}
				}
				else if (wTableCustomRead.Rows.Count == 1)
				{
					theCOGI = new COGI();
					theCOGI.LoadFromDataRow(wTableCustomRead.Rows[0]);
				}
				else
				{
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più conti attivi per con lo stesso codice",
						ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theCOGI = null;
				return false;
			}
		}

		/// <summary>
		/// Looks up an account by a full code used verbatim, with no prefix or suffix added, so the
		/// caller passes the complete code such as "ABC/G"; it never creates an account.
		/// </summary>
		public bool TELNEREX_GetConto(
			SqlTransaction theSqlTransaction,
			CFGI theCFGI,
			string theCodice,
			out COGI theCOGI,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage wErrorMessage = null;
				string prefisso = theCodice;
				DataTable wTableCustomRead = null;
				GETCONTOBYCODICE wCustomQuery = new GETCONTOBYCODICE();
				wCustomQuery.INPUT_CODICECONTO.Value = prefisso;

				if (
				   !SqlServerDriver.ReadCustomTable(
					   wCustomQuery,
					   theSqlTransaction,
					   out wTableCustomRead,
					   out wErrorMessage)
			   )
				{
					throw new ErrorMessageException(wErrorMessage);
				}

				// As in the read-only management overload, no match gives success with a null
				// account.
				if (wTableCustomRead.Rows.Count == 0)
				{
					theCOGI = null;
				}
				else if (wTableCustomRead.Rows.Count == 1)
				{
					theCOGI = new COGI();
					theCOGI.LoadFromDataRow(wTableCustomRead.Rows[0]);
				}
				else
				{
					throw new ErrorMessageException(new ErrorMessage("Sono presenti più conti attivi per con lo stesso codice",
						ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception error)
			{
				theErrorMessage = new ErrorMessage(error);
				theCOGI = null;
				return false;
			}
		}
	}
	// =========================================================================
	// GENERATED CODE - END [Custom Code Section]
	// =========================================================================

}
