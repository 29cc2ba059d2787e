/*
 * Looks up, creates and summarises records of a five-level hierarchical code (DIVISION_TXC,
 * GRUPPO_TXC, CLASSE_TXC, CATEGOR_TXC, SOTTOCAT_TXC) bound to a database table through the
 * BoundEntity base class. GetSummary rebuilds the dotted code from whichever levels are non-null
 * and prefixes it to the title. Each static CreaOVerifica method runs a level-specific query with
 * the codes down to its own level. It returns true when exactly one row matches, and inserts a new
 * active record when none does, with all deeper levels left null. Every path reports failure
 * through the out ErrorMessage and a false result instead of letting exceptions escape.
 */
using System;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// A record's level is shown by how many code fields are set: deeper fields stay null, and both
	/// GetSummary and the creation methods depend on that.
	/// </summary>
	[TableBinding("MDL_CNT_ATEC", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-CNT-ATEC")]

	public class ATEC : BoundEntity
	{
		#region Fields

		/// <summary>
		/// Links the record to its parent ATES row; every creation method fills it from
		/// theIdSezione.
		/// </summary>
		[FieldBinding("IDATES___UID", null, false, false, "Id Sezione ATECO")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ATES))]
		[PartNumber("EN9396BD")]
		public string IDATES_UID;

		/// <summary>
		/// Each CreaOVerifica method sets this to true on the records it inserts.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("DN6396BD")]
		public bool ATTIVO_SNG;

		[FieldBinding("TITOLO___TXG", null, false, false, "Titolo")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("DN7396BD")]
		public string TITOLO_TXG;

		[FieldBinding("DESCRIZ__TXX", null, false, false, "Descrizione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("DN8396BD")]
		public string DESCRIZ_TXX;

		/// <summary>
		/// Top level of the code, set on every created record whatever its level; the summary
		/// always begins with it.
		/// </summary>
		[FieldBinding("DIVISION_TXC", null, false, false, "Divisione")]
		[FieldRuleString(2, 2, null, true, null)]
		[PartNumber("EN4396BD")]
		public string DIVISION_TXC;

		/// <summary>
		/// Null on division-level records; GetSummary uses its nullness to decide how many levels
		/// to print.
		/// </summary>
		[FieldBinding("GRUPPO___TXC", null, false, false, "Gruppo")]
		[FieldRuleString(1, 2, null, false, null)]
		[PartNumber("EN5396BD")]
		public string GRUPPO_TXC;

		[FieldBinding("CLASSE___TXC", null, false, false, "Classe")]
		[FieldRuleString(1, 2, null, false, null)]
		[PartNumber("EN6396BD")]
		public string CLASSE_TXC;

		[FieldBinding("CATEGOR__TXC", null, false, false, "Categoria")]
		[FieldRuleString(1, 2, null, false, null)]
		[PartNumber("EN7396BD")]
		public string CATEGOR_TXC;

		[FieldBinding("SOTTOCAT_TXC", null, false, false, "Sottocategoria")]
		[FieldRuleString(1, 2, null, false, null)]
		[PartNumber("EN8396BD")]
		public string SOTTOCAT_TXC;

		#endregion

		#region Public methods

		/// <summary>
		/// Overrides the base method. Returns a summary text of this object.
		/// </summary>
		/// <param name="theSqlTransaction">The SqlTransaction to be used for this operation.</param>
		/// <param name="theSummaryText">The summary text.</param>
		/// <param name="theErrorMessage">The error message.</param>
		/// <returns>Returns 'true' if the call is successful, 'false' if some error occurred.</returns>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Platform.ErrorMessage theErrorMessage)
		{
			// Any exception, including one from null-handling inside the concatenations, is turned
			// into theErrorMessage with a null summary and a false result.
			try
			{
				theErrorMessage = null;

				string totaleCompletoCodice = "";
				// Branches are chosen by which levels are non-null, checked from GRUPPO_TXC
				// downward; a gap such as GRUPPO_TXC null but CLASSE_TXC set matches no branch and
				// leaves the code empty.
				if(this.GRUPPO_TXC == null && this.CLASSE_TXC == null && this.CATEGOR_TXC == null && this.SOTTOCAT_TXC == null)
				{
					totaleCompletoCodice += this.DIVISION_TXC;
				}
				else if(this.GRUPPO_TXC != null && this.CLASSE_TXC == null && this.CATEGOR_TXC == null && this.SOTTOCAT_TXC == null)
				{
					totaleCompletoCodice += this.DIVISION_TXC + "." + this.GRUPPO_TXC;
				}
				else if(this.GRUPPO_TXC != null && this.CLASSE_TXC != null && this.CATEGOR_TXC == null && this.SOTTOCAT_TXC == null)
				{
					// GRUPPO_TXC and CLASSE_TXC are joined with no separator, e.g. DIVISION "47",
					// GRUPPO "1", CLASSE "1" gives "47.11".
					totaleCompletoCodice += this.DIVISION_TXC + "." + this.GRUPPO_TXC + this.CLASSE_TXC;
				}
				else if(this.GRUPPO_TXC != null && this.CLASSE_TXC != null && this.CATEGOR_TXC != null && this.SOTTOCAT_TXC == null)
				{
					totaleCompletoCodice += this.DIVISION_TXC + "." + this.GRUPPO_TXC + this.CLASSE_TXC + "." + this.CATEGOR_TXC;
				}
				else if(this.GRUPPO_TXC != null && this.CLASSE_TXC != null && this.CATEGOR_TXC != null && this.SOTTOCAT_TXC != null)
				{
					// Full depth, e.g. "47", "1", "1", "1", "0" gives "47.11.10": a dot follows
					// the division and another follows the class.
					totaleCompletoCodice += this.DIVISION_TXC + "." + this.GRUPPO_TXC + this.CLASSE_TXC + "." + this.CATEGOR_TXC + this.SOTTOCAT_TXC;
				}

				// With no matching branch the result is "() " plus the title; a null title adds
				// nothing, e.g. "(47) ".
				theSummaryText = "(" + totaleCompletoCodice + ") " + this.TITOLO_TXG;

				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Makes sure a division-level record with code theCodice exists; true means it was found
		/// once or was just created.
		/// </summary>
		public static bool CreaOVerificaCodiceTipoDivisione(string theIdSezione, string theCodice, string theTitolo, string theDescrizione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable codiceAtecoTable = null;
				// A failed read is turned into an exception, so the catch below replaces the
				// driver's message with one built from that exception.
				if(!SqlServerDriver.ReadCustomTable(new GETCODICEATECOTIPODIVBYCODICE()
				{
					INPUT_CODICE_DIVISIONE	= { Value = theCodice },
				}, out codiceAtecoTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				else if(codiceAtecoTable.Rows.Count == 1)
				{
					// Exactly one match counts as success, and nothing is updated, even if the
					// title or description differ from the arguments.
					return true;
				}
				else if(codiceAtecoTable.Rows.Count == 0)
				{
					// No match: builds a division-level record with ID_RGD null and all deeper
					// levels null, so it satisfies the same query next time.
					ATEC nuovoAtec = new ATEC()
					{
						ID_RGD = null,
						ATTIVO_SNG = true,
						TITOLO_TXG = theTitolo,
						DESCRIZ_TXX = theDescrizione,
						DIVISION_TXC = theCodice,
						GRUPPO_TXC = null,
						CLASSE_TXC = null,
						CATEGOR_TXC = null,
						SOTTOCAT_TXC = null,
						IDATES_UID = theIdSezione,
					};

					// Any CreateResult other than Success is raised and ends up as a false result
					// through the catch.
					if(nuovoAtec.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					// Two or more matches are reported directly with a false result and no
					// exception, and nothing is created.
					theErrorMessage = new ErrorMessage("Attenzione! Durante la verifica è stata trovato più di un Codice ATECO con codice '" + theCodice + "'");
					return false;
				}
				// Reached only after a successful insert.
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage	= new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Same flow as the division method, but the lookup and the new record use the division and
		/// group codes together.
		/// </summary>
		public static bool CreaOVerificaCodiceTipoGruppo(string theIdSezione, string theCodiceDivisione, string theCodice, string theTitolo, string theDescrizione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable codiceAtecoTable = null;
				if(!SqlServerDriver.ReadCustomTable(new GETCODICEATECOTIPOGRUPBYCODICE()
				{
					INPUT_CODICE_DIVISIONE	= { Value = theCodiceDivisione },
					INPUT_CODICE_GRUPPO		= { Value = theCodice },
				}, out codiceAtecoTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				else if(codiceAtecoTable.Rows.Count == 1)
				{
					return true;
				}
				else if(codiceAtecoTable.Rows.Count == 0)
				{
					ATEC nuovoAtec = new ATEC()
					{
						ID_RGD = null,
						ATTIVO_SNG = true,
						TITOLO_TXG = theTitolo,
						DESCRIZ_TXX = theDescrizione,
						DIVISION_TXC = theCodiceDivisione,
						GRUPPO_TXC = theCodice,
						CLASSE_TXC = null,
						CATEGOR_TXC = null,
						SOTTOCAT_TXC = null,
						IDATES_UID = theIdSezione,
					};

					if(nuovoAtec.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					// The message joins each level with a dot, so it is not the format GetSummary
					// produces for the same record.
					theErrorMessage = new ErrorMessage("Attenzione! Durante la verifica è stata trovato più di un Codice ATECO con codice '" + theCodiceDivisione + "." + theCodice + "'");
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage	= new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Class-level variant: matches on division, group and class codes and creates a record
		/// with CATEGOR_TXC and SOTTOCAT_TXC null.
		/// </summary>
		public static bool CreaOVerificaCodiceTipoClasse(string theIdSezione, string theCodiceDivisione, string theCodiceGruppo, string theCodice, string theTitolo, string theDescrizione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable codiceAtecoTable = null;
				if(!SqlServerDriver.ReadCustomTable(new GETCODICEATECOTIPOCLASBYCODICE()
				{
					INPUT_CODICE_DIVISIONE	= { Value = theCodiceDivisione },
					INPUT_CODICE_GRUPPO		= { Value = theCodiceGruppo },
					INPUT_CODICE_CLASSE		= { Value = theCodice },
				}, out codiceAtecoTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				else if(codiceAtecoTable.Rows.Count == 1)
				{
					return true;
				}
				else if(codiceAtecoTable.Rows.Count == 0)
				{
					ATEC nuovoAtec = new ATEC()
					{
						ID_RGD = null,
						ATTIVO_SNG = true,
						TITOLO_TXG = theTitolo,
						DESCRIZ_TXX = theDescrizione,
						DIVISION_TXC = theCodiceDivisione,
						GRUPPO_TXC = theCodiceGruppo,
						CLASSE_TXC = theCodice,
						CATEGOR_TXC = null,
						SOTTOCAT_TXC = null,
						IDATES_UID = theIdSezione,
					};

					if(nuovoAtec.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					theErrorMessage = new ErrorMessage("Attenzione! Durante la verifica è stata trovato più di un Codice ATECO con codice '" + theCodiceDivisione + "." + theCodiceGruppo + "." + theCodice + "'");
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage	= new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Category-level variant: matches on four codes and creates a record with only
		/// SOTTOCAT_TXC null.
		/// </summary>
		public static bool CreaOVerificaCodiceTipoCategoria(string theIdSezione, string theCodiceDivisione, string theCodiceGruppo, string theCodiceClasse, string theCodice, string theTitolo, string theDescrizione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable codiceAtecoTable = null;
				if(!SqlServerDriver.ReadCustomTable(new GETCODICEATECOTIPOCATBYCODICE()
				{
					INPUT_CODICE_DIVISIONE		= { Value = theCodiceDivisione },
					INPUT_CODICE_GRUPPO			= { Value = theCodiceGruppo },
					INPUT_CODICE_CLASSE			= { Value = theCodiceClasse },
					INPUT_CODICE_CATEGORIA		= { Value = theCodice },
				}, out codiceAtecoTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				else if(codiceAtecoTable.Rows.Count == 1)
				{
					return true;
				}
				else if(codiceAtecoTable.Rows.Count == 0)
				{
					ATEC nuovoAtec = new ATEC()
					{
						ID_RGD = null,
						ATTIVO_SNG = true,
						TITOLO_TXG = theTitolo,
						DESCRIZ_TXX = theDescrizione,
						DIVISION_TXC = theCodiceDivisione,
						GRUPPO_TXC = theCodiceGruppo,
						CLASSE_TXC = theCodiceClasse,
						CATEGOR_TXC = theCodice,
						SOTTOCAT_TXC = null,
						IDATES_UID = theIdSezione,
					};

					if(nuovoAtec.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					theErrorMessage = new ErrorMessage("Attenzione! Durante la verifica è stata trovato più di un Codice ATECO con codice '" + theCodiceDivisione + "." + theCodiceGruppo + "." + theCodiceClasse + "." + theCodice + "'");
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage	= new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Subcategory-level variant: matches on all five codes and creates a record with every
		/// level set.
		/// </summary>
		public static bool CreaOVerificaCodiceTipoSottocategoria(string theIdSezione, string theCodiceDivisione, string theCodiceGruppo, string theCodiceClasse, string theCodiceCategoria, string theCodice, string theTitolo, string theDescrizione, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable codiceAtecoTable = null;
				if(!SqlServerDriver.ReadCustomTable(new GETCODICEATECOTIPOSUBCATBYCOD()
				{
					INPUT_CODICE_DIVISIONE		= { Value = theCodiceDivisione },
					INPUT_CODICE_GRUPPO			= { Value = theCodiceGruppo },
					INPUT_CODICE_CLASSE			= { Value = theCodiceClasse },
					INPUT_CODICE_CATEGORIA		= { Value = theCodiceCategoria },
					INPUT_CODICE_SUBCATEGORIA	= { Value = theCodice },
				}, out codiceAtecoTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				else if(codiceAtecoTable.Rows.Count == 1)
				{
					return true;
				}
				else if(codiceAtecoTable.Rows.Count == 0)
				{
					ATEC nuovoAtec = new ATEC()
					{
						ID_RGD = null,
						ATTIVO_SNG = true,
						TITOLO_TXG = theTitolo,
						DESCRIZ_TXX = theDescrizione,
						DIVISION_TXC = theCodiceDivisione,
						GRUPPO_TXC = theCodiceGruppo,
						CLASSE_TXC = theCodiceClasse,
						CATEGOR_TXC = theCodiceCategoria,
						SOTTOCAT_TXC = theCodice,
						IDATES_UID = theIdSezione,
					};

					if(nuovoAtec.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					theErrorMessage = new ErrorMessage("Attenzione! Durante la verifica è stata trovato più di un Codice ATECO con codice '" + theCodiceDivisione + "." + theCodiceGruppo + "." + theCodiceClasse + "." + theCodiceCategoria + "." + theCodice + "'");
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				// Catches both real errors and the ErrorMessageException thrown above, so callers
				// see only false plus a message.
				theErrorMessage	= new ErrorMessage(ex);
				return false;
			}
		}
		#endregion
	}
}
