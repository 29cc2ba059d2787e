/*
 * Defines a bound entity stored in table MDL_RIL_SPDS that describes one field of a group: its
 * name, code, type code, display and validation flags, and optional links to two other SPDS
 * records. GetSummary reads the owning GRUP, then its SEZN, then its QUES, to build a readable
 * label. DiCuiValidation runs two stored procedures for one survey and reports linked rows whose
 * value exceeds this field's value. DuplicaCampo copies the definition into another group.
 * OnBeforeDelete clears both links on other records before deletion. The UIGetLista methods build
 * key/name pairs for selection lists. Every method catches exceptions and returns false with an
 * ErrorMessage instead of throwing.
 */
#region USING

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{

	[TableBinding("MDL_RIL_SPDS")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-SPDS")]
	public class SPDS : BoundEntity
	{

		/// <summary>
		/// Link to another SPDS record. OnBeforeDelete sets it to null on every record that points
		/// to a record being deleted, and DuplicaCampo copies it unchanged.
		/// UIGetListaCampiDipendentiDa offers candidates for it.
		/// </summary>
		[PartNumber("YN7366YD")]
		[ParentBinding(typeof(Modules.RIL.Classes.SPDS))]
		[FieldBinding("IDSPDSDD_UID", null, true, true, "Id Specifica descrittiva dipendente da")]
		[FieldRuleString("UID")]
		public string IDSPDSDD_UID;

		/// <summary>
		/// Second link to another SPDS record. DiCuiValidation compares the values of records
		/// linked this way, and UIGetListaCampiDiCui offers only candidates whose TIPO_ING matches.
		/// </summary>
		[PartNumber("YN8366YD")]
		[ParentBinding(typeof(Modules.RIL.Classes.SPDS))]
		[FieldBinding("IDSPDSRF_UID", null, true, true, "Id Specifica descrittiva di cui")]
		[FieldRuleString("UID")]
		public string IDSPDSRF_UID;

		/// <summary>
		/// Owning group, and the start of the GRUP → SEZN → QUES chain read by GetSummary. When it
		/// is null, both UI candidate lists come back empty.
		/// </summary>
		[PartNumber("YN6366YD")]
		[ParentBinding(typeof(Modules.RIL.Classes.GRUP))]
		[FieldBinding("IDGRUPPO_UID", null, false, false, "Id Gruppo della Sezione")]
		[FieldRuleString("UID", true)]
		public string IDGRUPPO_UID;

		/// <summary>
		/// Limited to 0–50 characters by its rule. When non-null it is put in front of NOME_TXG,
		/// followed by " - ", in summaries and validation messages.
		/// </summary>
		[PartNumber("QN9376DD")]
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false)]
		public string CODICE_TXC;

		[PartNumber("XN7366YD")]
		[FieldBinding("CONDDIP__TXG", null, true, true, "Condizione della Dipendenza")]
		[FieldRuleString("TXG")]
		public string CONDDIP_TXG;

		[PartNumber("YN2366YD")]
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
		public long POSIZION_ING;

		/// <summary>
		/// New instances start at 255, which matches the value given to the numeric rule.
		/// </summary>
		[PartNumber("YN0366YD")]
		[FieldBinding("MAXCARAT_ING", null, true, true, "Numero Massimo di Caratteri")]
		[FieldRuleNumeric("ING", 255)]
		public long MAXCARAT_ING = 255;

		[PartNumber("YN5366YD")]
		[FieldBinding("UNITAMIS_TXG", null, true, true, "Unità di Misura")]
		[FieldRuleString("TXG")]
		public string UNITAMIS_TXG;

		/// <summary>
		/// Values of TIPO_ING.
		/// </summary>
		public enum Tipo
		{
			/// <summary>
			/// These numbers match the TIPO_ING codes that the methods below write as literals. If
			/// a value changes here, GetSummary, DiCuiValidation and UIGetListaTipi must change
			/// with it.
			/// </summary>
			Testo = 1,
			Intero = 2,
			Importo = 3,
			Percentuale = 4,
			SiNo = 5,
			File = 6
		}

		/// <summary>
		/// Kept as a long, not as Tipo. Codes outside 1–6 are stored as they are but drop the type
		/// part from the summary.
		/// </summary>
		[PartNumber("YN4366YD")]
		[FieldBinding("TIPO_____ING", null, true, true, "Tipo")]
		[FieldRuleNumeric("ING", 0)]
		public long TIPO_ING;

		[PartNumber("XN8366YD")]
		[FieldBinding("HELP_____TXX", null, true, true, "Help")]
		[FieldRuleString("TXX")]
		public string HELP_TXX;

		[PartNumber("YN1366YD")]
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		public string NOME_TXG;

		[PartNumber("XN6376AD")]
		[FieldBinding("MULTILIN_SNG", null, true, true, "Multilinea")]
		[FieldRuleBoolean("SNG")]
		public bool MULTILIN_SNG;

		[PartNumber("XN5376AD")]
		[FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorio")]
		[FieldRuleBoolean("SNG")]
		public bool OBBLIGAT_SNG;

		[PartNumber("JN2376CD")]
		[FieldBinding("VALORI___TXX", null, true, true, "Valori")]
		[FieldRuleString("TXX")]
		public string VALORI_TXX;

		[PartNumber("JN3376CD")]
		[FieldBinding("VALORIRA_SNG", null, true, true, "Usa Radio Button per valori")]
		[FieldRuleBoolean("SNG")]
		public bool VALORIRA_SNG;

		[PartNumber("NN8376CD")]
		[FieldBinding("SCELMULT_SNG", null, true, true, "Scelta Multipla")]
		[FieldRuleBoolean("SNG")]
		public bool SCELMULT_SNG;

		[PartNumber("SN0376DD")]
		[FieldBinding("PERMETND_SNG", null, true, true, "Permetti Non Disponibile")]
		[FieldRuleBoolean("SNG")]
		public bool PERMETND_SNG;

		[PartNumber("RN9376DD")]
		[FieldBinding("PERMETNA_SNG", null, true, true, "Permetti Non Applicabile")]
		[FieldRuleBoolean("SNG")]
		public bool PERMETNA_SNG;

		#region Public Methods

		/// <summary>
		/// Reads group, section and questionnaire inside the caller's transaction, each through the
		/// id held by the previous record. A failed read throws, is caught, and gives false with
		/// null text. Example: NOME "Altezza", CODICE "H1", TIPO 2, questionnaire name "Q" gives
		/// "Altezza - codice: H1 (Tipo: 'Intero' Questionario: Q)".
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText,
			out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;
				theSummaryText = "";

				GRUP tmpGRUP = new GRUP();
				tmpGRUP.ID_RGD = IDGRUPPO_UID;
				if (!tmpGRUP.Read(theSqlTransaction, out theErrorMessage)) {
					throw new ErrorMessageException(theErrorMessage);
				}

				SEZN tmpSEZN = new SEZN();
				tmpSEZN.ID_RGD = tmpGRUP.IDSEZION_UID;
				if (!tmpSEZN.Read(theSqlTransaction, out theErrorMessage)) {
					throw new ErrorMessageException(theErrorMessage);
				}

				QUES tmpQUES = new QUES();
				tmpQUES.ID_RGD = tmpSEZN.IDQUEST_UID;
				if (!tmpQUES.Read(theSqlTransaction, out theErrorMessage)) {
					throw new ErrorMessageException(theErrorMessage);
				}

				// A null CODICE_TXC leaves out the whole " - codice: " part.
				theSummaryText = NOME_TXG;
				if (CODICE_TXC != null) { theSummaryText += " - codice: " + CODICE_TXC; }

				string tmpTipo = "";
				switch (TIPO_ING) {
					case 1: tmpTipo = "Testo"; break;
					case 2: tmpTipo = "Intero"; break;
					case 3: tmpTipo = "Importo"; break;
					case 4: tmpTipo = "Percentuale"; break;
					case 5: tmpTipo = "Si/No"; break;
					case 6: tmpTipo = "File"; break;
					default: break;
				}

				// With an unknown type code the questionnaire name is also left out, even though
				// it was read.
				if (tmpTipo != "") {
					theSummaryText += " (Tipo: '" + tmpTipo + "' Questionario: " + tmpQUES.NOME_TXG + ")";
				}
				return true;
			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}

		}

		/// <summary>
		/// Works only for types 2, 3 and 4; other types return true with an empty message. It
		/// returns true even when violations are found, so callers must check theMessageDiCui: it
		/// is "" when everything passes and holds the joined messages otherwise.
		/// </summary>
		public bool DiCuiValidation(string theIdRilevazione, out string theMessageDiCui, out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;
				theMessageDiCui = "";

				if (TIPO_ING == 2 || TIPO_ING == 3 || TIPO_ING == 4)
				{

					DataTable tmpDT = new DataTable();
					List<SqlParameter> tmpParameters = new List<SqlParameter>();
					tmpParameters.Add(new SqlParameter("@ID_SPECIFICA_DESCRITTIVA_PADRE", ID_RGD));
					tmpParameters.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
					// From how the messages are built, each returned row holds a value in column
					// 0, a name in column 1 and an optional code in column 2. An empty result
					// skips the comparison entirely.
					if (!SqlServerDriver.ReadCustomTable("RIL_GETVALORIBY_CAMPIDICUI", tmpParameters, out tmpDT,  out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (tmpDT.Rows.Count > 0)
					{

						DataTable tmpDT2 = new DataTable();
						List<SqlParameter> tmpParameters2 = new List<SqlParameter>();
						tmpParameters2.Add(new SqlParameter("@ID_SPECIFICA_DESCRITTIVA", ID_RGD));
						tmpParameters2.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
						if (!SqlServerDriver.ReadCustomTable("RIL_GETVALOREBY_CAMPO", tmpParameters2, out tmpDT2, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						// Uses only the first cell of the second result. With no rows, or with a
						// DBNull value, the conversion throws and the method returns false.
						decimal tmpValore = Convert.ToDecimal(tmpDT2.Rows[0][0]);
						string tmpMessage = "";
						foreach (DataRow tmpRow in tmpDT.Rows)
						{
							// The comparison is strict, so equal values pass. Example: this field
							// 100, linked rows 120 and 80 gives one message, for the 120 row only.
							if (Convert.ToDecimal(tmpRow[0]) > tmpValore)
							{
								// Puts ", " in front of every message except the first.
								tmpMessage += tmpMessage != "" ? ", " : "";
								tmpMessage += "il valore \"" + (tmpRow[2] != DBNull.Value ? tmpRow[2]?.ToString() + " - " : "") + tmpRow[1]?.ToString() + "\" non può essere maggiore del valore \"" + (CODICE_TXC != null ? CODICE_TXC + " - " : "") + NOME_TXG + "\"";
							}
						}

						if (tmpMessage != "")
						{
							theMessageDiCui = tmpMessage;
						}

					}

				}

				return true;
			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theMessageDiCui = null;
				return false;
			}

		}

		/// <summary>
		/// Inserts a new SPDS built from this record's settings with ID_RGD left null, placed in
		/// theIdGruppo instead of the current group. Both SPDS links are copied unchanged, so the
		/// copy points to the same linked records. When theEntryPoint is true the name gets the
		/// prefix "COPIA - ".
		/// </summary>
		public bool DuplicaCampo(IProgressManager theProgressManager, bool theEntryPoint, string theIdGruppo, out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;

				//Creazione Campo

				SPDS tmpSPDS = new SPDS();
				tmpSPDS.ID_RGD = null;
				tmpSPDS.POSIZION_ING = POSIZION_ING;
				if (!theEntryPoint) {
					tmpSPDS.NOME_TXG = NOME_TXG;
				} else {
					tmpSPDS.NOME_TXG = "COPIA - " + NOME_TXG;
				}
				tmpSPDS.CONDDIP_TXG = CONDDIP_TXG;
				tmpSPDS.MAXCARAT_ING = MAXCARAT_ING;
				tmpSPDS.MULTILIN_SNG = MULTILIN_SNG;
				tmpSPDS.UNITAMIS_TXG = UNITAMIS_TXG;
				tmpSPDS.TIPO_ING = TIPO_ING;
				tmpSPDS.HELP_TXX = HELP_TXX;
				tmpSPDS.OBBLIGAT_SNG = OBBLIGAT_SNG;
				tmpSPDS.VALORI_TXX = VALORI_TXX;
				tmpSPDS.VALORIRA_SNG = VALORIRA_SNG;
				tmpSPDS.SCELMULT_SNG = SCELMULT_SNG;
				tmpSPDS.CODICE_TXC = CODICE_TXC;
				tmpSPDS.PERMETNA_SNG = PERMETNA_SNG;
				tmpSPDS.PERMETND_SNG = PERMETND_SNG;
				tmpSPDS.IDSPDSRF_UID = IDSPDSRF_UID;
				tmpSPDS.IDSPDSDD_UID = IDSPDSDD_UID;
				tmpSPDS.IDGRUPPO_UID = theIdGruppo;
				// Any result other than Success becomes an exception, so the method returns false
				// and the progress step is skipped.
				if (tmpSPDS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) { throw new ErrorMessageException(theErrorMessage); }

				// Progress advances once, and only after a successful create. A null manager is
				// allowed.
				if (theProgressManager != null) { theProgressManager.ProgressAndContinue(); }

				return true;

			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}

		}

		/// <summary>
		/// Runs before this record is deleted. Every SPDS whose IDSPDSDD_UID points here is
		/// reloaded, has the link set to null and is saved with UpdateRaw; the same is then done
		/// for IDSPDSRF_UID. Only after both passes does it defer to the base class, whose result
		/// is returned. A failure at any step aborts with false.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal,
			out ErrorMessage theErrorMessage)
		{

			try
			{

				//Eliminazione collegamenti dipendenti da
				SPDS tmpSPDS = new SPDS();
				DataTable tmpSPDSCollegati = new DataTable();
				// Selects the records whose IDSPDSDD_UID refers to this instance, reading within
				// the caller's transaction.
				if (!tmpSPDS.Read(new ParentReference(this, "IDSPDSDD_UID"), tmpSPDSCollegati, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow tmpRow in tmpSPDSCollegati.Rows)
				{
					tmpSPDS = new SPDS();
					tmpSPDS.LoadFromDataRow(tmpRow);
					tmpSPDS.IDSPDSDD_UID = null;
					if (tmpSPDS.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				//Eliminazione collegamenti di cui
				tmpSPDSCollegati = new DataTable();
				// tmpSPDS may now hold the last row loaded above. It serves only as the reader,
				// and the filter comes from this instance through ParentReference.
				if (!tmpSPDS.Read(new ParentReference(this, "IDSPDSRF_UID"), tmpSPDSCollegati, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow tmpRow in tmpSPDSCollegati.Rows)
				{
					tmpSPDS = new SPDS();
					tmpSPDS.LoadFromDataRow(tmpRow);
					tmpSPDS.IDSPDSRF_UID = null;
					if (tmpSPDS.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);

			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}

		}

		/// <summary>
		/// Returns a fixed list of six type codes with labels and no default. Keys are boxed long
		/// values, so they compare equal to TIPO_ING.
		/// </summary>
		public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys,
			out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;
				theDefaultValue = null;

				theListaTipi = new List<KeyValuePair<object, string>>();
				theListaTipi.Add(new KeyValuePair<object, string>(1L, "Testo"));
				theListaTipi.Add(new KeyValuePair<object, string>(2L, "Intero"));
				theListaTipi.Add(new KeyValuePair<object, string>(3L, "Importo"));
				theListaTipi.Add(new KeyValuePair<object, string>(4L, "Percentuale"));
				theListaTipi.Add(new KeyValuePair<object, string>(5L, "Si/No"));
				theListaTipi.Add(new KeyValuePair<object, string>(6L, "File"));

				return true;
			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaTipi = null;
				theDefaultValue = null;
				return false;
			}

		}


		/// <summary>
		/// Builds the candidates for IDSPDSRF_UID. It returns an empty list when the parent keys
		/// lack the "TIPO_____ING" column or when there is no group; otherwise it keeps only the
		/// group's records of the same type.
		/// </summary>
		public bool UIGetListaCampiDiCui(object theCustomData, SortedList theParentKeys,
			out List<KeyValuePair<object, string>> theListaCampiDiCui, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;
				theDefaultValue = null;

				theListaCampiDiCui = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys[("TIPO_____ING")] == null )
				{
					return true;
				}

				GRUP tmpGRUP = null;
				if (IDGRUPPO_UID != null) {
					tmpGRUP = new GRUP();
					tmpGRUP.ID_RGD = IDGRUPPO_UID;
					if (!tmpGRUP.Read(out theErrorMessage)) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				if (tmpGRUP != null) {

					DataTable tmpDT = new DataTable();
					List<SqlParameter> tmpParameters = new List<SqlParameter>();
					// When this record has no ID_RGD yet, a newly generated Guid string is passed
					// instead.
					tmpParameters.Add(new SqlParameter("@ID_SPECIFICA_CORRENTE", (ID_RGD != null ? ID_RGD : System.Guid.NewGuid().ToString())));
					tmpParameters.Add(new SqlParameter("@ID_GRUPPO", IDGRUPPO_UID));
					if (!SqlServerDriver.ReadCustomTable("RIL_LISTSPECIFICHEDESCRITTIVEGRUPPO", tmpParameters, out tmpDT, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					bool tmpVerAdd = false;
					foreach (DataRow tmpRow in tmpDT.Rows) {
						SPDS tmpSPDS = new SPDS();
						tmpSPDS.LoadFromDataRow(tmpRow);
						var tmpValInt = tmpSPDS.TIPO_ING;
						// Type codes are compared as strings. Example: parent key 3L and TIPO_ING
						// 3 both give "3".
						if (theParentKeys[("TIPO_____ING")].ToString() == tmpValInt.ToString()) {
							theListaCampiDiCui.Add(new KeyValuePair<object, string>(tmpSPDS.ID_RGD, tmpSPDS.NOME_TXG));
							// IDs are compared without regard to case. A row with a null ID_RGD
							// would throw and make the method return false.
							if (IDSPDSRF_UID != null && IDSPDSRF_UID.ToLower() == tmpSPDS.ID_RGD.ToLower()) { tmpVerAdd = true; }
						}
					}

					// When the current link is not among the candidates, that record is read and
					// appended, so the value already selected still appears in the list.
					if (IDSPDSRF_UID != null && !tmpVerAdd)
					{
						SPDS tmpSPDS = new SPDS();
						tmpSPDS.ID_RGD = IDSPDSRF_UID;
						if (!tmpSPDS.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						theListaCampiDiCui.Add(new KeyValuePair<object, string>(tmpSPDS.ID_RGD, tmpSPDS.NOME_TXG));
					}

				}


				return true;
			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaCampiDiCui = null;
				theDefaultValue = null;
				return false;
			}

		}

		/// <summary>
		/// Builds the candidates for IDSPDSDD_UID from the same procedure as UIGetListaCampiDiCui,
		/// but with no type filter and no TIPO_____ING check. The currently linked record is
		/// appended if missing.
		/// </summary>
		public bool UIGetListaCampiDipendentiDa(object theCustomData, SortedList theParentKeys,
			out List<KeyValuePair<object, string>> theListaCampiDipendentiDa, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{

			try
			{

				theErrorMessage = null;
				theDefaultValue = null;

				theListaCampiDipendentiDa = new List<KeyValuePair<object, string>>();

				GRUP tmpGRUP = null;
				if (IDGRUPPO_UID != null) {
					tmpGRUP = new GRUP();
					tmpGRUP.ID_RGD = IDGRUPPO_UID;
					if (!tmpGRUP.Read(out theErrorMessage)) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				if (tmpGRUP != null) {

					DataTable tmpDT = new DataTable();
					List<SqlParameter> tmpParameters = new List<SqlParameter>();
					tmpParameters.Add(new SqlParameter("@ID_SPECIFICA_CORRENTE", (ID_RGD != null ? ID_RGD : System.Guid.NewGuid().ToString())));
					tmpParameters.Add(new SqlParameter("@ID_GRUPPO", IDGRUPPO_UID));
					if (!SqlServerDriver.ReadCustomTable("RIL_LISTSPECIFICHEDESCRITTIVEGRUPPO", tmpParameters, out tmpDT, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					bool tmpVerAdd = false;
					foreach (DataRow tmpRow in tmpDT.Rows) {
						SPDS tmpSPDS = new SPDS();
						tmpSPDS.LoadFromDataRow(tmpRow);
						theListaCampiDipendentiDa.Add(new KeyValuePair<object, string>(tmpSPDS.ID_RGD, tmpSPDS.NOME_TXG));
						if (IDSPDSDD_UID != null && IDSPDSDD_UID.ToLower() == tmpSPDS.ID_RGD.ToLower()) { tmpVerAdd = true; }
					}

					// A failed read of the linked record throws, so the whole list is returned as
					// null together with false.
					if (IDSPDSDD_UID != null && !tmpVerAdd)
					{
						SPDS tmpSPDS = new SPDS();
						tmpSPDS.ID_RGD = IDSPDSDD_UID;
						if (!tmpSPDS.Read(out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						theListaCampiDipendentiDa.Add(new KeyValuePair<object, string>(tmpSPDS.ID_RGD, tmpSPDS.NOME_TXG));
					}

				}

				return true;
			}

			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaCampiDipendentiDa = null;
				theDefaultValue = null;
				return false;
			}

		}

        #endregion

    }

}
