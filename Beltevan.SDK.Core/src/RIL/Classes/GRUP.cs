/*
 * Stores one group row and manages the SPDS and CELL records that point back to it through
 * IDGRUPPO_UID. Deleting a group first deletes those child records inside the caller's
 * transaction. Duplicating a group copies its fields under another section, then has each SPDS
 * copy itself under the new group id. LogicalValidation builds one multi-line message from three
 * sources: mandatory and dependency checks, each SPDS's own DiCuiValidation, and an optional group
 * SQL. The row and column methods move CELL ordinals and create or delete cells, and return a
 * count; they never call Update on the group itself.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	/// <summary>
	/// The model and table attributes bind the public fields below to database columns. The
	/// BoundEntity base supplies ID_RGD and the Create, Read, Update and Delete calls used
	/// throughout.
	/// </summary>
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-GRUP")]
	[TableBinding("MDL_RIL_GRUP")]
	public class GRUP : BoundEntity
	{
		/// <summary>
		/// Parent key, bound to SEZN by ParentBinding. DuplicaGruppo overwrites it with the target
		/// section id, and LogicalValidation uses it to read the parent SEZN and get its
		/// IDQUEST_UID.
		/// </summary>
		[FieldBinding("IDSEZION_UID", null, true, true, "Id Sezione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SEZN))]
		[PartNumber("XN5366YD")]
		public string IDSEZION_UID;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("ON7376CD")]
		public string NOTE_TXX;

		[FieldBinding("VALIDSQL_TXX", null, true, true, "Validazione SQL")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("QN5376DD")]
		public string VALIDSQL_TXX;

		[FieldBinding("TIPOCAMP_TXC", null, true, true, "Tipo Campo")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("ON8376CD")]
		public string TIPOCAMP_TXC;

		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("XN2366YD")]
		public long POSIZION_ING;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("XN3366YD")]
		public string TESTO_TXX;

		/// <summary>
		/// Current row count of the cell grid. The row methods read it as the upper bound for
		/// shifting existing rows. AggiungiColonne raises it from 0 to 1 in memory only, so a new
		/// column gets at least one cell.
		/// </summary>
		[FieldBinding("NUMRIGHE_ING", null, true, false, "Numero di Righe")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("VN4366RD")]
		public long NUMRIGHE_ING;

		/// <summary>
		/// Current column count of the cell grid, used the same way by the column methods.
		/// AggiungiRighe bumps it from 0 to 1 in memory so each new row gets at least one cell.
		/// </summary>
		[FieldBinding("NUMCOLON_ING", null, true, false, "Numero di Colonne")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("VN5366RD")]
		public long NUMCOLON_ING;

		[FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN4366YD")]
		public string TITOLO_TXG;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("ON9376CD")]
		public string CODICE_TXC;

		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON6376CD")]
		public bool ATTIVO_SNG;

		/// <summary>
		/// Runs inside the delete transaction before the base delete. A false return from either
		/// child delete stops here and skips the base call, with the child's error message passed
		/// through.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				//cancello tutti gli spds associati
				CELL lCellTarget = new CELL();
				// CELL rows are removed before SPDS rows, and both are matched by their
				// IDGRUPPO_UID column pointing at this group.
				if (!lCellTarget.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDGRUPPO_UID"), out theErrorMessage))
					return false;

				SPDS lSpdsTarget = new SPDS();
				if (!lSpdsTarget.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDGRUPPO_UID"), out theErrorMessage))
					return false;

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Returns a fixed option list of two one-character codes with their labels, and leaves the
		/// default value null. It does not read theCustomData or theParentKeys.
		/// </summary>
		public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipi = new List<KeyValuePair<object, string>>();
				theListaTipi.Add(new KeyValuePair<object, string>("G", "Gruppo campi"));
				theListaTipi.Add(new KeyValuePair<object, string>("T", "Tabella"));
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaTipi = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Creates a new GRUP under theIdSezione with the same field values, then duplicates every
		/// SPDS of this group under the new id. The new group is created with its own Create call
		/// and is not rolled back if a later copy fails, so a failure can leave a partial copy
		/// behind.
		/// </summary>
		public bool DuplicaGruppo(IProgressManager theProgressManager, bool theEntryPoint, string theIdSezione, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				GRUP lGrupTarget = new GRUP();
				// A null id makes Create insert a new record. The generated id is then read back
				// from lGrupTarget.ID_RGD when the child SPDS records are copied.
				lGrupTarget.ID_RGD = null;
				lGrupTarget.POSIZION_ING = this.POSIZION_ING;
				// Only the top-level call marks the title. For example, "Dati" becomes "COPIA -
				// Dati". A nested copy, such as one started by a section copy passing false, keeps
				// the title unchanged.
				if (!theEntryPoint)
					lGrupTarget.TITOLO_TXG = this.TITOLO_TXG;
				else
					lGrupTarget.TITOLO_TXG = "COPIA - " + this.TITOLO_TXG;
				lGrupTarget.CODICE_TXC = this.CODICE_TXC;
				lGrupTarget.ATTIVO_SNG = this.ATTIVO_SNG;
				lGrupTarget.TESTO_TXX = this.TESTO_TXX;
				lGrupTarget.VALIDSQL_TXX = this.VALIDSQL_TXX;
				lGrupTarget.NOTE_TXX = this.NOTE_TXX;
				lGrupTarget.TIPOCAMP_TXC = this.TIPOCAMP_TXC;
				lGrupTarget.NUMRIGHE_ING = this.NUMRIGHE_ING;
				lGrupTarget.NUMCOLON_ING = this.NUMCOLON_ING;

				lGrupTarget.IDSEZION_UID = theIdSezione;
				if (lGrupTarget.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);

				SPDS lSpdsYasor = new SPDS();
				DataTable lTable = new DataTable();
				if (!lSpdsYasor.Read(new BoundEntity.ParentReference(this, "IDGRUPPO_UID"), lTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow lRow in lTable.Rows)
				{
					SPDS lSpdsTarget = new SPDS();
					lSpdsTarget.LoadFromDataRow(lRow);
					// Children are always copied as non-entry-point calls.
					bool lEntryPoint;
					lEntryPoint = false;
					if (!lSpdsTarget.DuplicaCampo(theProgressManager, lEntryPoint, lGrupTarget.ID_RGD, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					// The stop flag is checked after each SPDS copy. Stopping breaks out of the
					// loop and still returns true, with only the SPDS records copied so far.
					if (theProgressManager.Stopped)
						break;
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
		/// Loads this group's SPDS records into a list ordered by POSIZION_ING. The Read error is
		/// passed through with a null list.
		/// </summary>
		public bool GetListaSpecifiche(out List<SPDS> theSPDSList, out ErrorMessage theErrorMessage)
		{
			try
			{
				SPDS lSpdsYasor = new SPDS();
				DataTable lTable = new DataTable();
				if (!lSpdsYasor.Read(new BoundEntity.ParentReference(this, "IDGRUPPO_UID"), lTable, out theErrorMessage))
				{
					theSPDSList = null;
					return false;
				}

				theSPDSList = new List<SPDS>();
				// An empty filter selects every row, and the second argument sorts them by
				// POSIZION_ING ascending.
				foreach (DataRow lRow in lTable.Select("", "POSIZION_ING"))
				{
					lSpdsYasor = new SPDS();
					lSpdsYasor.LoadFromDataRow(lRow);
					theSPDSList.Add(lSpdsYasor);
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSPDSList = null;
				return false;
			}
		}

		/// <summary>
		/// Returns true when the checks ran, even if theValidationError is non-empty. Each message
		/// ends with a newline. False means an operational error occurred, and in that case
		/// theValidationError is null.
		/// </summary>
		public bool LogicalValidation(string theIdRilevazione, out string theValidationError, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theValidationError = "";

				SPDS lSpdsYasor = new SPDS();
				DataTable lTableSpds = new DataTable();
				if (!lSpdsYasor.Read(new BoundEntity.ParentReference(this, "IDGRUPPO_UID"), lTableSpds, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				DataTable lTableValori = new DataTable();
				List<SqlParameter> lParameters = new List<SqlParameter>();
				// RIL_GETVALORIGRUPPO returns one row per SPDS of this group for the given
				// theIdRilevazione. Rows are matched by ID_______RGD and carry VALORE and the two
				// not-available and not-applicable flags.
				lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
				lParameters.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
				if (!SqlServerDriver.ReadCustomTable("RIL_GETVALORIGRUPPO", lParameters, out lTableValori, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow lRow in lTableSpds.Rows)
				{
					lSpdsYasor = new SPDS();
					lSpdsYasor.LoadFromDataRow(lRow);
					DataRow lValoriRow = lTableValori.Select("ID_______RGD='" + lSpdsYasor.ID_RGD + "'", "")[0];
					bool lNotAvailable = (bool)lValoriRow["NOTAVAIL_SNG"];
					bool lNotApplicable = (bool)lValoriRow["NOTAPPLI_SNG"];
					string lValore = lValoriRow["VALORE"].ToString();

					// TIPO_ING values 5 and 6, and any unlisted value, get no mandatory check.
					// Type 1 flags an empty mandatory value. Types 2 to 4 also accept an empty
					// value when it is marked not available or not applicable. Fields with
					// IDSPDSDD_UID set skip this check and are handled by the dependency block
					// below.
					switch (lSpdsYasor.TIPO_ING)
					{
						case 5:
							break;
						case 6:
							break;
						case 1:
							if (lValore == "" && lSpdsYasor.OBBLIGAT_SNG && lSpdsYasor.IDSPDSDD_UID == null)
								theValidationError += "non è stato inserito un valore nel campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\"" + Environment.NewLine;
							break;
						case 2:
						case 3:
						case 4:
							if (lValore == "" && lSpdsYasor.OBBLIGAT_SNG && lSpdsYasor.IDSPDSDD_UID == null && !lNotAvailable && !lNotApplicable)
								theValidationError += "non è stato inserito un valore nel campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\"" + Environment.NewLine;
							break;
						default:
							break;
					}

					//validazione su campo di riferimento
					if (lSpdsYasor.IDSPDSDD_UID != null && lSpdsYasor.CONDDIP_TXG != null)
					{
						string lValoreRif = lTableValori.Select("ID_______RGD='" + lSpdsYasor.IDSPDSDD_UID + "'", "")[0]["VALORE"].ToString();
						SPDS lSpdsReferenceYasor = new SPDS();
						lSpdsReferenceYasor.ID_RGD = lSpdsYasor.IDSPDSDD_UID;
						if (!lSpdsReferenceYasor.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						// When this field has a value, the reference field must hold the condition
						// value, compared case-insensitively. A condition of "*" only requires the
						// reference field to be non-empty, and this check produces a different
						// message for that case.
						if (lValore != "")
						{
							string lValoreCondDip = lSpdsYasor.CONDDIP_TXG;
							string lValoreCondDipDescr = lSpdsYasor.CONDDIP_TXG;
							// A condition written as "[code]description" is split into the
							// compared code and the displayed text. For "[S]Yes", IndexOf("]") is
							// 2, so Substring(1, 1) gives "S", and Remove(0, 1 + 2) leaves "Yes".
							// Without brackets, both parts are the whole string.
							if (lSpdsYasor.CONDDIP_TXG.StartsWith("[") && lSpdsYasor.CONDDIP_TXG.IndexOf("]") > 0)
							{
								lValoreCondDip = lValoreCondDip.Substring(1, lSpdsYasor.CONDDIP_TXG.IndexOf("]") - 1);
								lValoreCondDipDescr = lSpdsYasor.CONDDIP_TXG.Remove(0, lValoreCondDip.Length + 2);
							}
							if (lValoreRif == "" || (lValoreRif != "" && lValoreRif.ToLower() != lValoreCondDip.ToLower() && lValoreCondDip != "*"))
							{
								if (lValoreCondDip != "*")
									theValidationError += "il campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\" va compilato solo quando il campo \"" + (lSpdsReferenceYasor.CODICE_TXC != null ? lSpdsReferenceYasor.CODICE_TXC + " - " : "") + lSpdsReferenceYasor.NOME_TXG + "\" è impostato su \"" + lValoreCondDipDescr + "\"" + Environment.NewLine;
								else
									theValidationError += "il campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\" va compilato solo quando anche il campo \"" + (lSpdsReferenceYasor.CODICE_TXC != null ? lSpdsReferenceYasor.CODICE_TXC + " - " : "") + lSpdsReferenceYasor.NOME_TXG + "\" è valorizzato" + Environment.NewLine;
							}
						}
						else
						{
							// When this field is empty, the same condition parsing decides whether
							// it was required. If the reference field matches the condition code,
							// or is non-empty under "*", a mandatory field gets an error.
							string lValoreCondDip = lSpdsYasor.CONDDIP_TXG;
							string lValoreCondDipDescr = lSpdsYasor.CONDDIP_TXG;
							if (lSpdsYasor.CONDDIP_TXG.StartsWith("[") && lSpdsYasor.CONDDIP_TXG.IndexOf("]") > 0)
							{
								lValoreCondDip = lValoreCondDip.Substring(1, lSpdsYasor.CONDDIP_TXG.IndexOf("]") - 1);
								lValoreCondDipDescr = lSpdsYasor.CONDDIP_TXG.Remove(0, lValoreCondDip.Length + 2);
							}
							if (lValoreRif != null && lValoreRif != "")
							{
								if (lValoreRif != "" && (lValoreRif.ToLower() == lValoreCondDip.ToLower() || lValoreCondDip == "*"))
								{
									if (lSpdsYasor.OBBLIGAT_SNG)
									{
										if (lValoreCondDip == "*")
											theValidationError += "Il campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\" deve essere compilato dato che anche il campo \"" + (lSpdsReferenceYasor.CODICE_TXC != null ? lSpdsReferenceYasor.CODICE_TXC + " - " : "") + lSpdsReferenceYasor.NOME_TXG + "\" è valorizzato" + Environment.NewLine;
										else
											theValidationError += "Il campo \"" + (lSpdsYasor.CODICE_TXC != null ? lSpdsYasor.CODICE_TXC + " - " : "") + lSpdsYasor.NOME_TXG + "\" deve essere compilato dato che il campo \"" + (lSpdsReferenceYasor.CODICE_TXC != null ? lSpdsReferenceYasor.CODICE_TXC + " - " : "") + lSpdsReferenceYasor.NOME_TXG + "\" è impostato su \"" + lValoreCondDipDescr + "\"" + Environment.NewLine;
									}
								}
							}
						}
					}
				}

				// Second pass over the same SPDS rows. Each record runs its own DiCuiValidation
				// for this theIdRilevazione, and every message that is not empty is appended with
				// a newline.
				foreach (DataRow lRow in lTableSpds.Rows)
				{
					lSpdsYasor = new SPDS();
					lSpdsYasor.LoadFromDataRow(lRow);
					string lValidationError = null;
					if (!lSpdsYasor.DiCuiValidation(theIdRilevazione, out lValidationError, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if (lValidationError != "")
						theValidationError += lValidationError + Environment.NewLine;
				}


				// The group SQL needs the questionnaire id, which is read from the parent SEZN
				// through IDSEZION_UID.
				if (this.VALIDSQL_TXX != null)
				{
					SEZN lSezioneYasor = new SEZN();
					lSezioneYasor.ID_RGD = this.IDSEZION_UID;
					if (!lSezioneYasor.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					DataTable lValidationTable = new DataTable();
					List<SqlParameter> lSqlParameters = new List<SqlParameter>();
					lSqlParameters.Add(new SqlParameter("@ID_QUESTIONARIO", lSezioneYasor.IDQUEST_UID));
					lSqlParameters.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
					if (!SqlServerDriver.ReadCustomTable(this.VALIDSQL_TXX, lSqlParameters, out lValidationTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRow in lValidationTable.Rows)
						theValidationError += lRow[0].ToString() + Environment.NewLine;
				}

				return true;

			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theValidationError = null;
				return false;
			}
		}

		/// <summary>
		/// Inserts theQuantita empty rows starting at row theNumeroInizio, with rows numbered from
		/// 1. Existing rows at or after that position are first moved down. Returns the number of
		/// rows created, which equals theQuantita when theQuantita is positive and 0 otherwise.
		/// </summary>
		public bool AggiungiRighe(int theQuantita, int theNumeroInizio, out int theNumeroRigheDaAggiungere, out ErrorMessage theErrorMessage)
		{
			try
			{
				theNumeroRigheDaAggiungere = 0;
				theErrorMessage = null;
				// Rows are moved from the last one upward, so a moved row never lands on a row
				// number that is still to be queried. Example: with NUMRIGHE_ING 5,
				// theNumeroInizio 3 and theQuantita 2, row 5 goes to 7, row 4 to 6 and row 3 to 5.
				// Going in the other order, row 3 would move to 5 and then be moved again.
				for (int lRighe = (int)this.NUMRIGHE_ING; lRighe >= theNumeroInizio; lRighe--)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_RIGA", lRighe));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDARIGA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						lCella.YORDINAL_ING = lRighe + theQuantita;
						if (lCella.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
				}
				// Fills the freed row numbers, theNumeroInizio up to theNumeroInizio + theQuantita
				// - 1, with one new cell per column. Each new cell has TIPODATO_ING 1 and is
				// attached to this group through OwnerEntity. In the example above, the new cells
				// are created in rows 3 and 4.
				for (int lRighe = theNumeroInizio; lRighe <= theNumeroInizio - 1 + theQuantita; lRighe++)
				{
					if (this.NUMCOLON_ING == 0)
						this.NUMCOLON_ING = 1;
					for (int lColonne = 1; lColonne <= this.NUMCOLON_ING; lColonne++)
					{
						CELL lCella = new CELL();
						lCella.ID_RGD = null;
						lCella.YORDINAL_ING = lRighe;
						lCella.XORDINAL_ING = lColonne;
						lCella.TIPODATO_ING = 1;
						lCella.VALPRED_TXG = null;
						lCella.HELP_TXX = null;
						lCella.OwnerEntity = this;
						if (lCella.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
					theNumeroRigheDaAggiungere += 1;
				}
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theNumeroRigheDaAggiungere = 0;
				return false;
			}
		}

		/// <summary>
		/// Column counterpart of AggiungiRighe. It moves the existing columns at or after
		/// theNumeroInizio right by theQuantita, working from the last column back. It then creates
		/// one new cell per row in each freed column and returns the number of columns created.
		/// </summary>
		public bool AggiungiColonne(int theQuantita, int theNumeroInizio, out int theNumeroColonneDaAggiungere, out ErrorMessage theErrorMessage)
		{
			try
			{
				theNumeroColonneDaAggiungere = 0;
				theErrorMessage = null;
				// The descending order avoids queries re-reading cells already moved. Example:
				// with NUMCOLON_ING 4, theNumeroInizio 2 and theQuantita 1, column 4 goes to 5,
				// then 3 to 4, then 2 to 3, and a new column 2 is created.
				for (int lColonne = (int)this.NUMCOLON_ING; lColonne >= theNumeroInizio; lColonne--)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_COLONNA", lColonne));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDACOLONNA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						lCella.XORDINAL_ING = lColonne + theQuantita;
						if (lCella.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
				}
				for (int lColonne = theNumeroInizio; lColonne <= theNumeroInizio - 1 + theQuantita; lColonne++)
				{
					if (this.NUMRIGHE_ING == 0)
						this.NUMRIGHE_ING = 1;
					for (int lRighe = 1; lRighe <= this.NUMRIGHE_ING; lRighe++)
					{
						CELL lCella = new CELL();
						lCella.ID_RGD = null;
						lCella.YORDINAL_ING = lRighe;
						lCella.XORDINAL_ING = lColonne;
						lCella.TIPODATO_ING = 1;
						lCella.VALPRED_TXG = null;
						lCella.HELP_TXX = null;
						lCella.OwnerEntity = this;
						if (lCella.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}
					theNumeroColonneDaAggiungere += 1;
				}
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theNumeroColonneDaAggiungere = 0;
				return false;
			}
		}

		/// <summary>
		/// Deletes theQuantita rows starting at theNumeroInizio, then closes the gap by moving
		/// every later row up. Returns how many row numbers were processed, even if a row had no
		/// cells.
		/// </summary>
		public bool EliminaRighe(int theQuantita, int theNumeroInizio, out int theNumeroRigheDaSottrarre, out ErrorMessage theErrorMessage)
		{
			try
			{
				theNumeroRigheDaSottrarre = 0;
				theErrorMessage = null;
				// The row count is taken before any change. Example: with a count of 6,
				// theNumeroInizio 2 and theQuantita 2, rows 2 and 3 are deleted, then rows 4, 5
				// and 6 become 2, 3 and 4.
				int lNumeroRighe = (int)this.NUMRIGHE_ING;
				for (int lRighe = theNumeroInizio; lRighe <= theNumeroInizio - 1 + theQuantita; lRighe++)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_RIGA", lRighe));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDARIGA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						// Each cell is deleted on its own, with no parent reference, after being
						// read by its id.
						if (!lCella.Delete((BoundEntity.ParentReference)null, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}

					theNumeroRigheDaSottrarre += 1;
				}
				// Ascending order is fine here, because every target row number has already been
				// emptied by the delete loop or by an earlier move.
				for (int lRighe = theNumeroInizio + theQuantita; lRighe <= lNumeroRighe; lRighe++)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_RIGA", lRighe));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDARIGA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						lCella.YORDINAL_ING = lRighe - theQuantita;
						if (lCella.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}

				}
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theNumeroRigheDaSottrarre = 0;
				return false;
			}
		}
		/// <summary>
		/// Column counterpart of EliminaRighe. It deletes the cells of theQuantita columns starting
		/// at theNumeroInizio, then moves every later column left by theQuantita. Example: with 5
		/// columns, theNumeroInizio 4 and theQuantita 1, column 4 is deleted and column 5 becomes
		/// 4.
		/// </summary>
		public bool EliminaColonne(int theQuantita, int theNumeroInizio, out int theNumeroColonneDaSottrarre, out ErrorMessage theErrorMessage)
		{
			try
			{
				theNumeroColonneDaSottrarre = 0;
				theErrorMessage = null;
				int lNumerocolonne = (int)this.NUMCOLON_ING;
				for (int lColonne = theNumeroInizio; lColonne <= theNumeroInizio - 1 + theQuantita; lColonne++)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_COLONNA", lColonne));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDACOLONNA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						if (!lCella.Delete((BoundEntity.ParentReference)null, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}

					theNumeroColonneDaSottrarre += 1;
				}
				// The loop runs up to the column count captured before the deletes. Each target
				// column is already empty when cells are moved into it.
				for (int lColonne = theNumeroInizio + theQuantita; lColonne <= lNumerocolonne; lColonne++)
				{
					DataTable lTableCelle = new DataTable();
					List<SqlParameter> lParameters = new List<SqlParameter>();
					lParameters.Add(new SqlParameter("@ID_GRUPPO", this.ID_RGD));
					lParameters.Add(new SqlParameter("@NUMERO_COLONNA", lColonne));
					if (!SqlServerDriver.ReadCustomTable("RIL_GETCELLEDACOLONNA", lParameters, out lTableCelle, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					foreach (DataRow lRowCella in lTableCelle.Rows)
					{
						string lIdCella = lRowCella["ID_______RGD"].ToString();
						CELL lCella = new CELL();
						lCella.ID_RGD = lIdCella;
						if (!lCella.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						lCella.XORDINAL_ING = lColonne - theQuantita;
						if (lCella.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}

				}
				
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theNumeroColonneDaSottrarre = 0;
				return false;
			}
		}

	}
}
