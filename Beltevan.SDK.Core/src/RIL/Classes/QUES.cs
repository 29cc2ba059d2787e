/*
 * Maps one questionnaire record of table MDL_RIL_QUES onto public fields and adds the operations
 * built on that record: a one-line summary, deletion of its child records, duplication together
 * with its sections, lookups of sections, attachments, surveys, roles and reports, SQL-driven
 * validation of a survey, and four Excel exports. Each method catches any exception, wraps it in
 * the out ErrorMessage and returns false, and it turns every failing inner call into an
 * ErrorMessageException so that the failure reaches that catch. Most queries key on this
 * instance's ID_RGD, so the questionnaire id must be loaded first. The exports load one report
 * definition, edit its XML in memory to add columns, or tables and data sets per section, fill
 * matching DataTables and render them through a ReportViewer into an Excel file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using D36DMS = Beltevan.SDK.Core.Modules.DMS;
using D36INF = Beltevan.SDK.Core.Modules.PRI;
using D36SEG = Beltevan.SDK.Core.Modules.SEG;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	/// <summary>
	/// The first argument of each FieldBinding below is a column-style name that can differ from
	/// the field it decorates, for example IDTAGS___UID on IDTAGS_UID and CODICE___TXG on
	/// CODICE_TXG. Renaming a field therefore leaves that string untouched, and the string is what
	/// has to match the table.
	/// </summary>
	[TableBinding("MDL_RIL_QUES")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QUES")]
	public class QUES : BoundEntity
	{
		/// <summary>
		/// Parent link to an INFO record reached through the D36INF alias. DuplicaQuestionario
		/// never assigns it, so a duplicated questionnaire starts without this link.
		/// </summary>
		[FieldBinding("IDINFORC_UID", null, true, true, "Id Informativa Privacy per il Referente alla Compilazione")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(D36INF.Classes.INFO))]
		[PartNumber("BN0376ID")]
		public string IDINFORC_UID;
		
		/// <summary>
		/// Parent link to a GRUP record reached through the D36SEG alias. Like IDINFORC_UID, it is
		/// left unset on the copy that DuplicaQuestionario creates.
		/// </summary>
		[FieldBinding("IDGRUPRC_UID", null, true, true, "Id Gruppo dei Contatti per il Referente alla Compilazione")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(D36SEG.Classes.GRUP))]
		[PartNumber("BN1376ID")]
		public string IDGRUPRC_UID;
		
		/// <summary>
		/// Parent link to a TAGS record of this module. Unlike the two links above,
		/// DuplicaQuestionario copies it, so the duplicate carries the same tag as its source.
		/// </summary>
		[FieldBinding("IDTAGS___UID", null, true, true, "Id Tag")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TAGS))]
		[PartNumber("XN2376AD")]
		public string IDTAGS_UID;
		
		/// <summary>
		/// Free text that DuplicaQuestionario copies unchanged. No other method in this class reads
		/// it.
		/// </summary>
		[FieldBinding("INFORMAZ_TXX", null, true, true, "Informazioni")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("RN8376DD")]
		public string INFORMAZ_TXX;
		
		/// <summary>
		/// Shown after the name by GetSummary and copied unchanged by DuplicaQuestionario, so a
		/// source and its copy share the same code. FindByCode returns an id only when its query
		/// yields exactly one row, and a code held by two records can therefore give no id.
		/// </summary>
		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN4376AD")]
		public string CODICE_TXG;
		
		/// <summary>
		/// Boolean flag that is only copied by DuplicaQuestionario. Nothing else in this class
		/// reads it.
		/// </summary>
		[FieldBinding("EMAILACC_SNG", null, true, true, "Usa email account")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("MN9376DD")]
		public bool EMAILACC_SNG;
		
		/// <summary>
		/// Free text that is only copied by DuplicaQuestionario.
		/// </summary>
		[FieldBinding("TESTOCON_TXX", null, true, true, "Testo Conclusione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("XN3376AD")]
		public string TESTOCON_TXX;
		
		[FieldBinding("VALIDSQL_TXX", null, true, true, "Validazione SQL")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("QN7376DD")]
		public string VALIDSQL_TXX;
		
		/// <summary>
		/// One of three per-contact flags, each of which DuplicaQuestionario copies one to one.
		/// </summary>
		[FieldBinding("EMAIL3___SNG", null, true, true, "Usa email 3 contatto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("MN8376DD")]
		public bool EMAIL3_SNG;
		
		/// <summary>
		/// Copied by DuplicaQuestionario. No method in this class reads it to decide how the
		/// validation messages are treated.
		/// </summary>
		[FieldBinding("REGBLOCC_SNG", null, true, true, "Tutte le Regole di Validazione sono bloccanti")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("RN5376DD")]
		public bool REGBLOCC_SNG;
		
		/// <summary>
		/// Second of the three per-contact flags, copied one to one on duplication.
		/// </summary>
		[FieldBinding("EMAIL2___SNG", null, true, true, "Usa email 2 contatto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("MN7376DD")]
		public bool EMAIL2_SNG;
		
		/// <summary>
		/// Free text copied unchanged by DuplicaQuestionario. Nothing else here reads it.
		/// </summary>
		[FieldBinding("CODORG___TXG", null, true, true, "Organi dipendenti")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("NN0376DD")]
		public string CODORG_TXG;
		
		/// <summary>
		/// First of the three per-contact flags, copied one to one on duplication.
		/// </summary>
		[FieldBinding("EMAIL1___SNG", null, true, true, "Usa email 1 contatto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("MN6376DD")]
		public bool EMAIL1_SNG;
		
		/// <summary>
		/// Contact phone text, copied unchanged on duplication.
		/// </summary>
		[FieldBinding("CONTELEF_TEL", null, true, true, "Telefono per i Contatti")]
		[FieldRuleString("TEL", false, null)]
		[PartNumber("RN7376DD")]
		public string CONTELEF_TEL;
		
		/// <summary>
		/// Nullable, so a questionnaire can exist without an end date. DuplicaQuestionario copies
		/// the value as it is, including null.
		/// </summary>
		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("WN6376AD")]
		public DateTime? DATAFINE_DTC;
		
		/// <summary>
		/// Nullable start date, copied as is by DuplicaQuestionario. No method in this class
		/// compares it with DATAFINE_DTC.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("WN5376AD")]
		public DateTime? DATAINIZ_DTC;
		
		/// <summary>
		/// Used as the first part of GetSummary. On duplication it gains the prefix "COPIA - ":
		/// "Clima" becomes "COPIA - Clima", and copying that copy again gives "COPIA - COPIA -
		/// Clima".
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN3366YD")]
		public string NOME_TXG;
		
		/// <summary>
		/// Contact email text, copied unchanged on duplication.
		/// </summary>
		[FieldBinding("CONEMAIL_EML", null, true, true, "Email per i Contatti")]
		[FieldRuleString("EML", false, null)]
		[PartNumber("RN6376DD")]
		public string CONEMAIL_EML;
		
		/// <summary>
		/// Introduction text, copied unchanged on duplication.
		/// </summary>
		[FieldBinding("INTRO____TXX", null, true, true, "Introduzione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("WN2366YD")]
		public string INTRO_TXX;

        /// <summary>
        /// Copied by DuplicaQuestionario. LogicalValidation gets its list of sections from
        /// RILE.GetMappaSQL rather than reading this field.
        /// </summary>
        [FieldBinding("MAPPASQL_TXX", null, true, true, "Mappa SQL delle Sezioni")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("SN3376DD")]
        public string MAPPASQL_TXX;

        /// <summary>
        /// Builds the summary as the name followed by the code in parentheses. NOME_TXG "Clima" and
        /// CODICE_TXG "Q01" give "Clima (codice: Q01)". C# concatenation treats null as empty text,
        /// so a record with no name and no code gives " (codice: )" and still returns true.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
                theSummaryText = NOME_TXG + " (codice: " + CODICE_TXG + ")";
                // The summary path sets no error; only the catch below produces a message.
                theErrorMessage = null;
				return true;
			}
			catch (Exception x)
			{
                theErrorMessage = new ErrorMessage(x);
                theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Removes the records that point at this questionnaire before the questionnaire itself
		/// goes: surveys (RILE), then sections (SEZN), then role links (QRUO). Each set is selected
		/// through a ParentReference on column IDQUEST__UID and deleted inside theSqlTransaction.
		/// The first delete that fails throws, so the later child sets and the base hook are
		/// skipped and the method returns false with that message.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Surveys go first. A failure here leaves the sections and role links untouched.
				RILE anRILE = new RILE();
				if (!anRILE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDQUEST__UID"), out theErrorMessage))
				    throw new ErrorMessageException(theErrorMessage);
				// Sections are removed with the same parent column as the surveys, inside the same
				// transaction.
				SEZN anSEZN = new SEZN();
				if (!anSEZN.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDQUEST__UID"), out theErrorMessage))
				    throw new ErrorMessageException(theErrorMessage);
				// Role links are the last children removed before the base hook runs.
				QRUO aQRUO = new QRUO();
				if (!aQRUO.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDQUEST__UID"), out theErrorMessage))
				    throw new ErrorMessageException(theErrorMessage);
				// The base hook runs only after all three child deletions have succeeded, and its
				// result and message become the result of this method.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception x)
			{
				theErrorMessage = new ErrorMessage(x);
				return false;
			}
		}

        /// <summary>
        /// Creates a new questionnaire from this one and then copies each section under the new id
        /// through SEZN.DuplicaSezione. The source instance must hold its fields and ID_RGD,
        /// because the sections are read through a ParentReference on this. The copy is created
        /// before any section is copied, so a failure or a stop part way leaves the new
        /// questionnaire in place with only the sections copied so far.
        /// </summary>
        public bool DuplicaQuestionario(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Duplica questionario
                QUES aQUESDuplicato = new QUES();
                // The copy starts with no id. The sections below are attached to
                // aQUESDuplicato.ID_RGD as it stands after Create, so Create has to fill it.
                aQUESDuplicato.ID_RGD = null;
                // Marks the copy by its name only. For example "Clima" becomes "COPIA - Clima".
                aQUESDuplicato.NOME_TXG = "COPIA - " + this.NOME_TXG;
                // The code is copied unchanged, so the source and the copy end up with the same
                // CODICE_TXG.
                aQUESDuplicato.CODICE_TXG = this.CODICE_TXG;
                aQUESDuplicato.TESTOCON_TXX = this.TESTOCON_TXX;
                aQUESDuplicato.DATAFINE_DTC= this.DATAFINE_DTC;
                aQUESDuplicato.DATAINIZ_DTC = this.DATAINIZ_DTC;
                aQUESDuplicato.INTRO_TXX= this.INTRO_TXX;
                aQUESDuplicato.EMAIL1_SNG = this.EMAIL1_SNG;
                aQUESDuplicato.EMAIL2_SNG = this.EMAIL2_SNG;
                aQUESDuplicato.EMAIL3_SNG = this.EMAIL3_SNG;
                aQUESDuplicato.EMAILACC_SNG = this.EMAILACC_SNG;
                aQUESDuplicato.CODORG_TXG = this.CODORG_TXG;
                aQUESDuplicato.VALIDSQL_TXX = this.VALIDSQL_TXX;
                aQUESDuplicato.CONEMAIL_EML = this.CONEMAIL_EML;
                aQUESDuplicato.CONTELEF_TEL = this.CONTELEF_TEL;
                aQUESDuplicato.INFORMAZ_TXX = this.INFORMAZ_TXX;
                aQUESDuplicato.MAPPASQL_TXX = this.MAPPASQL_TXX;
                aQUESDuplicato.REGBLOCC_SNG = this.REGBLOCC_SNG;
                // The tag link is the only parent link carried over. The privacy and group links
                // stay unset on the copy.
                aQUESDuplicato.IDTAGS_UID = this.IDTAGS_UID;
                // Any result other than Success stops here, before any section is read.
                if (aQUESDuplicato.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Duplica sezioni
                SEZN aSEZN = new SEZN();
                DataTable anSEZNDataTable = new DataTable();
                // The sections are read from the source (this), not from the copy, through the
                // IDQUEST__UID parent column.
                if (!aSEZN.Read(new BoundEntity.ParentReference(this, "IDQUEST__UID"), anSEZNDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Rows are taken in the order the DataTable holds them. Unlike GetListaSezioni, no
                // sort on POSIZION_ING is applied here.
                foreach (DataRow anSEZNDataRow in anSEZNDataTable.Rows)
                {
                    SEZN anSEZN1 = new SEZN();
                    // Each row becomes a full SEZN, so DuplicaSezione works from the loaded source
                    // values.
                    anSEZN1.LoadFromDataRow(anSEZNDataRow);
                    // Sections copied here are not the entry point, so their titles get no "COPIA - "
                    // prefix.
                    bool isEntryPoint = false;
                    // Each section is copied under the new questionnaire id. The first section
                    // that fails throws, and the sections already copied stay attached to the new
                    // questionnaire.
                    if (!anSEZN1.DuplicaSezione(theProgressManager, isEntryPoint, aQUESDuplicato.ID_RGD, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // The stop request is checked only after a section has been copied. The loop
                    // then ends and the method still returns true, with a partial copy.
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
        /// Returns the rows of the custom table RIL_LISTSPECIFICHEDESCRITTIVEQUESTIONARIO for this
        /// questionnaire's ID_RGD, unchanged. On failure the out table is null.
        /// </summary>
        public bool GetDataTableSpecificheDescrittive(out DataTable theDataTableSpecificheDescrittive, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDataTableSpecificheDescrittive = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // ReadCustomTable hands back its own table through the out parameter, so the
                // DataTable created just above is replaced, not filled.
                if (!SqlServerDriver.ReadCustomTable("RIL_LISTSPECIFICHEDESCRITTIVEQUESTIONARIO", anQueryParameterList, out theDataTableSpecificheDescrittive, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTableSpecificheDescrittive = null;
                return false;
            }
        }

        /// <summary>
        /// Returns every SEZN whose IDQUEST__UID points at this questionnaire, loaded as objects
        /// and sorted in ascending order of POSIZION_ING. When there are no sections, the result is
        /// an empty list, not null.
        /// </summary>
        public bool GetListaSezioni(out List<SEZN> theSEZNList, out ErrorMessage theErrorMessage)
        {
            try
            {
                SEZN aSEZN = new SEZN();
                DataTable aSEZNDataTable = new DataTable();
                if (!aSEZN.Read(new BoundEntity.ParentReference(this, "IDQUEST__UID"), aSEZNDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theSEZNList = new List<SEZN>();
                // An empty filter keeps every row and only applies the sort. Sections at positions
                // 3, 1 and 2 come back as 1, 2, 3.
                foreach (DataRow anSEZNDataRow in aSEZNDataTable.Select("", "POSIZION_ING"))
                {
                    // A new SEZN is created for each row. Reusing one instance would fill the list
                    // with the same object many times.
                    aSEZN = new SEZN();
                    aSEZN.LoadFromDataRow(anSEZNDataRow);
                    theSEZNList.Add(aSEZN);
                }
                
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSEZNList = null;
                return false;
            }
        }

        /// <summary>
        /// Loads the attachment pointers (FPTR of the D36DMS alias) from
        /// RIL_LISTALLEGATIQUESTIONARIO, one FPTR per returned row, in the order the query returns
        /// them. No attachments give an empty list.
        /// </summary>
        public bool GetListaAllegati(out List<D36DMS.Classes.FPTR> theFPTRList, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable anFPTRDataTable = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                // This query takes the questionnaire id as @ID, not as @ID_QUESTIONARIO like the
                // other questionnaire queries in this class.
                anQueryParameterList.Add(new SqlParameter("@ID", ID_RGD));
                if (!SqlServerDriver.ReadCustomTable("RIL_LISTALLEGATIQUESTIONARIO", anQueryParameterList, out anFPTRDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theFPTRList = new List<D36DMS.Classes.FPTR>();
                foreach (DataRow anFPTRDataRow in anFPTRDataTable.Rows)
                {
                    D36DMS.Classes.FPTR anFPTR = new D36DMS.Classes.FPTR();
                    anFPTR.LoadFromDataRow(anFPTRDataRow);
                    theFPTRList.Add(anFPTR);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theFPTRList = null;
                return false;
            }
        }

        public bool FindByCode(string theCodice, out string theQuestionarioId, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@CODICE", theCodice));
                if (!SqlServerDriver.ReadCustomTable("RIL_FINDQUESTIONARIO", anQueryParameterList, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Only a single returned row yields an id, taken as the text of its first column.
                // No row, or two or more rows, give null rather than the first match.
                if (aDataTable.Rows.Count == 1)
                    theQuestionarioId = aDataTable.Rows[0][0].ToString();
                else
                    theQuestionarioId = null;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theQuestionarioId = null;
                return false;
            }
        }

        public bool FindRilevazioni(bool theOrderDesc, int thePrimaRilevazione, int theNumeroRilevazioni, out int theTotaleConcluse, out int theTotaleNonConcluse, out List<RILE> theRILEList, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Starts as null because ReadCustomTable assigns the table through its out
                // parameter.
                DataTable aDataTable = null;
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@IDQUES", ID_RGD));
                anQueryParameterList.Add(new SqlParameter("@FIRST", thePrimaRilevazione));
                anQueryParameterList.Add(new SqlParameter("@PAGE", theNumeroRilevazioni));
                anQueryParameterList.Add(new SqlParameter("@ORDERDESC", theOrderDesc));
                if (!SqlServerDriver.ReadCustomTable("RIL_FINDRILEVAZIONI", anQueryParameterList, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theRILEList = new List<RILE>();
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    RILE aRILE = new RILE();
                    aRILE.LoadFromDataRow(aDataRow);
                    theRILEList.Add(aRILE);
                }
                // The count query receives the same parameter list, paging and order arguments
                // included, and its result replaces aDataTable.
                if (!SqlServerDriver.ReadCustomTable("RIL_FINDRILEVAZIONICOUNT", anQueryParameterList, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // These are casts, not conversions, so both columns must hold Int32 values. If the
                // count query returns no row, Rows[0] throws, and the catch then returns false
                // with zero totals and discards the page already built.
                theTotaleConcluse = (int)aDataTable.Rows[0][0]; 
                theTotaleNonConcluse = (int)aDataTable.Rows[0][1];
                
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theRILEList = null;
                theTotaleConcluse = 0;
                theTotaleNonConcluse = 0;
                return false;
            }
        }

        /// <summary>
        /// Builds a comma-separated, lower-cased list of the IDRUOCMS_UID values of the QRUO rows
        /// that point at this questionnaire through IDQUEST__UID. A value whose text is already in
        /// the list is skipped. For rows "A1", "b2" and "a1" the result is "a1,b2". No rows give an
        /// empty string, not null.
        /// </summary>
        public bool GetRuoli(out string theRoles, out ErrorMessage theErrorMessage)
        {
            try
            {
                QRUO aQRUO = new QRUO();
                DataTable aQRUODataTable = new DataTable();
                if (!aQRUO.Read(new BoundEntity.ParentReference(this, "IDQUEST__UID"), aQRUODataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theRoles = "";
                // The presence test is IndexOf on the text built so far. The comma is added only
                // from the second value on, so the list never starts or ends with a separator.
                foreach (DataRow anQRUODataRow in aQRUODataTable.Rows)
                    if (theRoles.IndexOf(anQRUODataRow["IDRUOCMS_UID"].ToString().ToLower()) < 0)
                        theRoles += (theRoles != ""?",":"") + anQRUODataRow["IDRUOCMS_UID"].ToString().ToLower();

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theRoles = null;
                return false;
            }
        }

        /// <summary>
        /// Finds this questionnaire's REPO with code theCodice and, when present, its RREP for one
        /// survey. The REPO must be unique: no match or several matches return false with the
        /// message "Report non trovato". A missing or repeated RREP is not an error: theRREP is
        /// null and the method still returns true. The REPO rows are linked through IDQUES___UID, a
        /// different column name from the IDQUEST__UID used by the other children.
        /// </summary>
        public bool GetReportByRilevazione(string theCodice, string theIdRilevazione, out REPO theREPO, out RREP theRREP, out ErrorMessage theErrorMessage)
        {
            try
            {
                // theREPO first serves only to run the child query. It is filled from the matching
                // row further down.
                theREPO = new REPO();
                DataTable aREPODataTable = new DataTable();
                if (!theREPO.Read(new BoundEntity.ParentReference(this, "IDQUES___UID"), aREPODataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);  
                // The code is placed inside quotes in a DataTable filter. For example "Q01" gives
                // CODICE___TXC = 'Q01'.
                DataRow[] aREPODataRowArray = aREPODataTable.Select("CODICE___TXC = '" + theCodice + "'");
                if (aREPODataRowArray.Length != 1)
                {
                    // This is a plain false return without an exception, so the catch below does
                    // not run and the message stays the one set here.
                    theErrorMessage = new ErrorMessage("Report non trovato");
                    theREPO = null;
                    theRREP = null;
                    return false;
                }
                theREPO.LoadFromDataRow(aREPODataRowArray[0]);
                theRREP = new RREP();
                DataTable aRREPDataTable = new DataTable();
                // The results are read through the REPO just loaded, using its IDREPO___UID parent
                // column.
                if (!theRREP.Read(new BoundEntity.ParentReference(theREPO, "IDREPO___UID"), aRREPDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage); ;  
                // The row array is reused for the RREP rows. Only a single row whose IDRILE___UID
                // equals the survey id loads theRREP.
                aREPODataRowArray = aRREPDataTable.Select("IDRILE___UID = '" + theIdRilevazione + "'");
                if (aREPODataRowArray.Length == 1)
                    theRREP.LoadFromDataRow(aREPODataRowArray[0]);
                else
                    theRREP = null;
                // Reached with theRREP either loaded or null. Both count as success.
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theREPO = null;
                theRREP = null;
                return false;
            }
        }

        /// <summary>
        /// Collects the validation messages for one survey into theValidationError in two stages:
        /// the questionnaire query named by VALIDSQL_TXX, then each section's own
        /// LogicalValidation. Every message ends with Environment.NewLine, and an empty result
        /// means nothing was reported. True means the checks ran, whatever they found; false means
        /// a check could not run, and the message text is then null.
        /// </summary>
        public bool LogicalValidation(string theIdRilevazione, out string theValidationError, out ErrorMessage theErrorMessage)
        {
            try
            {
                theValidationError = "";
                theErrorMessage = null;

                // Validazione SQL questionario
                if (VALIDSQL_TXX != null)
                {
                    DataTable aDataTable = new DataTable();
                    List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                    anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                    anQueryParameterList.Add(new SqlParameter("@ID_RILEVAZIONE", theIdRilevazione));
                    // The survey and questionnaire ids are the only parameters, so whatever
                    // VALIDSQL_TXX names has to accept exactly these two.
                    if (!SqlServerDriver.ReadCustomTable(VALIDSQL_TXX, anQueryParameterList, out aDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // Each returned row is one message, taken from its first column. Rows "X" and
                    // "Y" give X, a newline, Y, a newline.
                    foreach (DataRow aDataRow in aDataTable.Rows)
                        theValidationError = theValidationError + aDataRow[0].ToString() + Environment.NewLine;
                }

                // Validazione SQL sezioni
                RILE aRILE = new RILE {ID_RGD = theIdRilevazione};
                // The survey is loaded by its id so that GetMappaSQL can list the sections to
                // check. The survey, not this questionnaire, supplies that list.
                if (!aRILE.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);          
                List<SEZN> aSEZNList = null;
                if (!aRILE.GetMappaSQL(out aSEZNList, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Sections are checked in list order. A section that returns an empty message adds
                // nothing; any other message is prefixed with the section title. Title "Dati" and
                // message "campo mancante" give: in "Dati", campo mancante.
                foreach (SEZN aSEZN in aSEZNList)
                {
                    string aValidationError = null;
                    // The first section that cannot be checked throws, and the messages gathered
                    // so far are discarded by the catch.
                    if (!aSEZN.LogicalValidation(theIdRilevazione, out aValidationError, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (aValidationError != "")
                        theValidationError = theValidationError + "in \"" + aSEZN.TITOLO_TXG + "\", " + aValidationError + Environment.NewLine;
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
        /// Writes one Excel sheet that lists this questionnaire's surveys, with an extra text
        /// column per descriptive specification. It loads the report definition
        /// RIL_QUESTIONARIO_RILEVAZIONI. For each specification it adds to the XML a field, a bold
        /// header cell, a detail cell, a column and a column member, then fills the new DataTable
        /// columns and renders the result. The XML field names and the DataTable column names
        /// follow the same rule, SPECIFICA_ plus the specification id without hyphens, and they
        /// must stay equal for the cells to show data.
        /// </summary>
        public bool ExportRilevazioniToExcelSingleSheet(IProgressManager theProgressManager, string thePathSaveFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Four steps, matching the four ProgressAndContinue calls below.
                theProgressManager.StartProgress("Esportazione su file Excel", 4);

                DataTable aRilevazioni = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // One row per survey. The table gains one column per specification in the loop
                // below, and its RILEVAZIONE_ID column is what the values are matched on later.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONIQUESTIONARIO", anQueryParameterList, out aRilevazioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Get report
                System.Xml.XmlDocument aXmlDocument = new System.Xml.XmlDocument();
                System.IO.Stream stream = null;
                // The definition comes from ReportsManager by name and is edited only in memory.
                // The stored report is not changed.
                if (!ReportsManager.GetReportStream("RIL_QUESTIONARIO_RILEVAZIONI", out stream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                aXmlDocument.Load(stream);

                // Get nodes
                System.Xml.XmlNamespaceManager aXmlNameSpaceManager = new System.Xml.XmlNamespaceManager(aXmlDocument.NameTable);
                // The RP prefix lets XPath reach the report definition's elements. If the loaded
                // definition uses another namespace, every query below returns null.
                aXmlNameSpaceManager.AddNamespace("RP", @"http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");
                System.Xml.XmlNode anXmlNodeFields = aXmlDocument.SelectSingleNode(@"//RP:Fields", aXmlNameSpaceManager);
                System.Xml.XmlNodeList anXmlNodeListTablixCells = aXmlDocument.SelectNodes(@"//RP:TablixCells", aXmlNameSpaceManager);
                // The first TablixCells in document order is used as the header row and the second
                // as the detail row. With fewer than two, the indexer gives null and the first
                // append in the loop throws.
                System.Xml.XmlNode anXmlNodeTablixCells1 = anXmlNodeListTablixCells[0];
                System.Xml.XmlNode anXmlNodeTablixCells2 = anXmlNodeListTablixCells[1];
                // Only the first TablixColumns and the first TablixMembers in document order
                // receive the new column and member.
                System.Xml.XmlNode anXmlNodeTablixColumns = aXmlDocument.SelectSingleNode(@"//RP:TablixColumns", aXmlNameSpaceManager);
                System.Xml.XmlNode anXmlNodeTablixMembers = aXmlDocument.SelectSingleNode(@"//RP:TablixMembers", aXmlNameSpaceManager);

                // Get campi delle specifiche descrittive
                DataTable aSpecificheDescrittive = new DataTable();
                List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                anQueryParameterList1.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // One row per specification, with SPECIFICA_DESCRITTIVA_ID,
                // SPECIFICA_DESCRITTIVA_CODICE and SPECIFICA_DESCRITTIVA_NOME read below.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVEQUESTIONARIO", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                DataTable aValoriSpecifiche = new DataTable();
                List<SqlParameter> anQueryParameterList2 = new List<SqlParameter>();
                anQueryParameterList2.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // One row per stored value, linking a specification id to a survey id. It is read
                // before any XML is changed.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTVALORISPECIFICHEQUESTIONARIO", anQueryParameterList2, out aValoriSpecifiche, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Aggiunto campi e colonne per le specifiche
                int indexNodi = 15;
                // indexNodi starts at 15 and is raised before use. The first specification
                // therefore gets textbox16 for its header and SPECIFICA_16 for its detail cell,
                // the second gets textbox17 and SPECIFICA_17.
                foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                {
                    indexNodi++;
                    // Id "1a-2b" gives the column SPECIFICA_1a2b. Two ids that differ only by
                    // hyphens would map to one name, and the second Add would then throw
                    // DuplicateNameException.
                    aRilevazioni.Columns.Add("SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", ""), typeof(string));

                    // New field
                    System.Xml.XmlElement anXmlElementField = aXmlDocument.CreateElement("Field", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlAttribute anXmlAttribute = aXmlDocument.CreateAttribute("Name");
                    anXmlAttribute.Value = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                    anXmlElementField.Attributes.Append(anXmlAttribute);
                    System.Xml.XmlElement anXmlElementDataField = aXmlDocument.CreateElement("DataField", aXmlDocument.DocumentElement.NamespaceURI);
                    anXmlElementDataField.InnerText = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                    anXmlElementField.AppendChild(anXmlElementDataField);
                    System.Xml.XmlElement anXmlElementTypeName = aXmlDocument.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    anXmlElementTypeName.InnerText = "System.String";
                    anXmlElementField.AppendChild(anXmlElementTypeName);
                    // The field is appended to the first Fields node found above, so the new field
                    // sits in the data set that holds that node.
                    anXmlNodeFields.AppendChild(anXmlElementField);

                    // New field in page
                    System.Xml.XmlElement anXmlElementDefaultName = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // Header cell: a Textbox with 2pt padding on every side, CanGrow true and a
                    // bold text run. Its Value is literal text, not an expression.
                    System.Xml.XmlElement anXmlElementTablixCell1 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCellContents1 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextbox1 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCanGrow1 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementStyle1 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingLeft1 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingRight1= aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingTop1 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingBottom1 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementParagraphs1 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementParagraph = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRuns1 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRun1 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementValue1 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementRunStyle = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementFontWeight = aXmlDocument.CreateElement("FontWeight", aXmlDocument.DocumentElement.NamespaceURI);

                    anXmlElementPaddingLeft1.InnerText = "2pt";
                    anXmlElementPaddingRight1.InnerText = "2pt";
                    anXmlElementPaddingTop1.InnerText = "2pt";
                    anXmlElementPaddingBottom1.InnerText = "2pt";
                    // Bold goes on the text run's own Style, which is separate from the textbox
                    // Style that holds the paddings.
                    anXmlElementFontWeight.InnerText = "Bold";

                    anXmlElementStyle1.AppendChild(anXmlElementPaddingLeft1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingRight1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingTop1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingBottom1);

                    System.Xml.XmlAttribute anXmlAttribute1 = aXmlDocument.CreateAttribute("Name");
                    // The Name attribute and rd:DefaultName get the same text, textbox plus the
                    // counter, so each added header box has its own name.
                    anXmlAttribute1.Value = "textbox" + indexNodi.ToString();
                    anXmlElementDefaultName.InnerText = "textbox" + indexNodi.ToString();
                    anXmlElementCanGrow1.InnerText = "true";

                    // A DBNull code gives a header with the name only. Code "A1" with name "Eta"
                    // gives "A1 - Eta"; with no code it gives "Eta".
                    string aSD_CODICE = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"] == DBNull.Value ? null : aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"].ToString();
                    string aSD_NOME = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();
                    if (aSD_CODICE != null)
                        anXmlElementValue1.InnerText = aSD_CODICE + " - " + aSD_NOME;
                    else
                        anXmlElementValue1.InnerText = aSD_NOME;

                    // The elements are nested here as Textbox, Paragraphs, Paragraph, TextRuns,
                    // TextRun, then Value and run Style. The textbox children keep the order of
                    // these appends.
                    anXmlElementTextbox1.Attributes.Append(anXmlAttribute1);
                    anXmlElementTextbox1.AppendChild(anXmlElementDefaultName);
                    anXmlElementTextbox1.AppendChild(anXmlElementStyle1);
                    anXmlElementTextbox1.AppendChild(anXmlElementCanGrow1);
                    anXmlElementTextbox1.AppendChild(anXmlElementParagraphs1);
                    anXmlElementParagraphs1.AppendChild(anXmlElementParagraph);
                    anXmlElementParagraph.AppendChild(anXmlElementTextRuns1);
                    anXmlElementTextRuns1.AppendChild(anXmlElementTextRun1);
                    anXmlElementTextRun1.AppendChild(anXmlElementValue1);
                    anXmlElementTextRun1.AppendChild(anXmlElementRunStyle);
                    anXmlElementRunStyle.AppendChild(anXmlElementFontWeight);

                    anXmlElementCellContents1.AppendChild(anXmlElementTextbox1);
                    anXmlElementTablixCell1.AppendChild(anXmlElementCellContents1);
                    // Appended at the end of the header row, so the new headers follow the
                    // template's own cells in specification order.
                    anXmlNodeTablixCells1.AppendChild(anXmlElementTablixCell1);

                    // New field in row
                    System.Xml.XmlElement anXmlElementDefaultName1 = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // The detail cell is built like the header cell, but without the bold run
                    // style, and its Value is an expression that reads the new field.
                    System.Xml.XmlElement anXmlElementTablixCell2 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCellContents2 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextbox2 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCanGrow2 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementStyle3 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingLeft2 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingRight2 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingTop2 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingBottom2 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);
                    
                    System.Xml.XmlElement anXmlElementParagraphs3 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementParagraph1 = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRuns3 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRun3 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementValue2 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);

                    anXmlElementPaddingLeft2.InnerText = "2pt";
                    anXmlElementPaddingRight2.InnerText = "2pt";
                    anXmlElementPaddingTop2.InnerText = "2pt";
                    anXmlElementPaddingBottom2.InnerText = "2pt";

                    anXmlElementStyle3.AppendChild(anXmlElementPaddingLeft2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingRight2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingTop2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingBottom2);

                    // New field in page
                    System.Xml.XmlAttribute anXmlAttribute3 = aXmlDocument.CreateAttribute("Name");
                    // The detail textbox is named SPECIFICA_ plus the counter, for example
                    // SPECIFICA_16. That differs from the field name SPECIFICA_<id>; only the
                    // Value expression refers to the field.
                    anXmlAttribute3.Value = "SPECIFICA_" + indexNodi.ToString();
                    anXmlElementDefaultName1.InnerText = "SPECIFICA_" + indexNodi.ToString();
                    anXmlElementCanGrow2.InnerText = "true";
                    // Built from the DataField text, so the expression always names the field just
                    // declared, for example =Fields!SPECIFICA_1a2b.Value.
                    anXmlElementValue2.InnerText = "=Fields!" + anXmlElementDataField.InnerText + ".Value";

                    anXmlElementTextbox2.Attributes.Append(anXmlAttribute3);
                    anXmlElementTextbox2.AppendChild(anXmlElementDefaultName1);
                    anXmlElementTextbox2.AppendChild(anXmlElementStyle3);
                    anXmlElementTextbox2.AppendChild(anXmlElementCanGrow2);
                    anXmlElementTextbox2.AppendChild(anXmlElementParagraphs3);
                    anXmlElementParagraphs3.AppendChild(anXmlElementParagraph1);
                    anXmlElementParagraph1.AppendChild(anXmlElementTextRuns3);
                    anXmlElementTextRuns3.AppendChild(anXmlElementTextRun3);
                    anXmlElementTextRun3.AppendChild(anXmlElementValue2);

                    anXmlElementCellContents2.AppendChild(anXmlElementTextbox2);
                    anXmlElementTablixCell2.AppendChild(anXmlElementCellContents2);
                    // Appended at the end of the detail row, so the detail cells line up with the
                    // header cells added at the same position.
                    anXmlNodeTablixCells2.AppendChild(anXmlElementTablixCell2);

                    // New column
                    System.Xml.XmlElement anXmlElementTablixColumn = aXmlDocument.CreateElement("TablixColumn", aXmlDocument.DocumentElement.NamespaceURI);
                    // Each specification adds one 6cm TablixColumn and one empty TablixMember. The
                    // column count, the member count and the cells per row therefore all grow by
                    // one together.
                    System.Xml.XmlElement anXmlElementWidth = aXmlDocument.CreateElement("Width", aXmlDocument.DocumentElement.NamespaceURI);
                    anXmlElementWidth.InnerText = "6cm";
                    anXmlElementTablixColumn.AppendChild(anXmlElementWidth);
                    anXmlNodeTablixColumns.AppendChild(anXmlElementTablixColumn);
                    System.Xml.XmlElement anXmlElementTablixMember = aXmlDocument.CreateElement("TablixMember", aXmlDocument.DocumentElement.NamespaceURI);
                    anXmlNodeTablixMembers.AppendChild(anXmlElementTablixMember);
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Add ValoriSpecifiche to rilevazioni
                foreach (DataRow aValoriSpecificheRow in aValoriSpecifiche.Rows)
                {
                    // Only the survey id, the specification id and the value are used to place a
                    // value. The other fields read here do not affect the output.
                    string VALORESPECIFICA_ID = aValoriSpecificheRow["SPECIFICA_ID"].ToString();
                    string VALORESPECIFICA_VALORE = aValoriSpecificheRow["VALORE"].ToString();
                    string SPECIFICA_DESCRITTIVA_ID = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_ID"].ToString();
                    string RILEVAZIONE_ID = aValoriSpecificheRow["RILEVAZIONE_ID"].ToString();
                    string SPECIFICA_DESCRITTIVA_NOME = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();
                    // Empty values are skipped, so their cells keep the DBNull that a new column
                    // has in every row.
                    if (VALORESPECIFICA_VALORE != "")
                    {
                        // Only the first survey row with this id gets the value, and a value whose
                        // survey is not in aRilevazioni is dropped. A second value for the same
                        // survey and specification overwrites the first.
                        DataRow[] aRilevazioniDataRow = aRilevazioni.Select("RILEVAZIONE_ID = '" + RILEVAZIONE_ID + "'");
                        if (aRilevazioniDataRow.Length > 0)
                            aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_VALORE;
                    }
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Render report to Excel
                System.IO.Stream aStream = new System.IO.MemoryStream();
                // The edited definition is written to a memory stream that PrepareReportViewer
                // receives. The DataTable is passed as a data source, and its name has to match
                // the data set name in the definition.
                aXmlDocument.Save(aStream);
                List<Microsoft.Reporting.WinForms.ReportDataSource> aReportDataSourceList = new List<Microsoft.Reporting.WinForms.ReportDataSource>();
                aReportDataSourceList.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MDL_RIL_QUESTIONARIO_RILEVAZIONI_DataTable_QUESTIONARIO_RILEVAZIONI", aRilevazioni));
                Microsoft.Reporting.WinForms.ReportViewer aReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(aStream, null, aReportDataSourceList, ref aReportViewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                byte[] aByteArray = null;
                // Renders the prepared viewer to Excel bytes. A rendering error stops the export
                // before any file is written.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.Excel, aReportViewer, out aByteArray, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // WriteAllBytes creates the file at thePathSaveFile, or overwrites it if it
                // already exists.
                System.IO.File.WriteAllBytes(thePathSaveFile, aByteArray);

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Always called once more at the end, even when a step above has already ended the
                // progress after a stop request.
                theProgressManager.EndProgress();

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Follows the same steps as ExportRilevazioniToExcelSingleSheet, but reads the
        /// specifications and values through the TYPED queries. Each DataTable column gets a .NET
        /// type chosen from the specification's type code, and each value is taken from the
        /// VALORE_TIPOn column that matches the row's code. The XML fields are still declared as
        /// System.String, so only the DataTable columns are typed.
        /// </summary>
        public bool ExportRilevazioniToExcelSingleSheetTyped(IProgressManager theProgressManager, string thePathSaveFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Four steps again, one per ProgressAndContinue call further down.
                theProgressManager.StartProgress("Esportazione su file Excel", 4);

                DataTable aRilevazioni = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // The survey rows come from the same query as in the untyped export; only the
                // specification queries differ.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONIQUESTIONARIO", anQueryParameterList, out aRilevazioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Get report
                System.Xml.XmlDocument aXmlDocument = new System.Xml.XmlDocument();
                System.IO.Stream stream = null;
                // This is the same report definition that the untyped export edits.
                if (!ReportsManager.GetReportStream("RIL_QUESTIONARIO_RILEVAZIONI", out stream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                aXmlDocument.Load(stream);

                // Get nodes
                System.Xml.XmlNamespaceManager aXmlNameSpaceManager = new System.Xml.XmlNamespaceManager(aXmlDocument.NameTable);
                aXmlNameSpaceManager.AddNamespace("RP", @"http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");
                System.Xml.XmlNode anXmlNodeFields = aXmlDocument.SelectSingleNode(@"//RP:Fields", aXmlNameSpaceManager);
                System.Xml.XmlNodeList anXmlNodeListTablixCells = aXmlDocument.SelectNodes(@"//RP:TablixCells", aXmlNameSpaceManager);
                // As in the untyped export, the second TablixCells is the detail row. A definition
                // with a single TablixCells gives null here.
                System.Xml.XmlNode anXmlNodeTablixCells1 = anXmlNodeListTablixCells[0];
                System.Xml.XmlNode anXmlNodeTablixCells2 = anXmlNodeListTablixCells[1];
                System.Xml.XmlNode anXmlNodeTablixColumns = aXmlDocument.SelectSingleNode(@"//RP:TablixColumns", aXmlNameSpaceManager);
                System.Xml.XmlNode anXmlNodeTablixMembers = aXmlDocument.SelectSingleNode(@"//RP:TablixMembers", aXmlNameSpaceManager);

                // Get campi delle specifiche descrittive
                DataTable aSpecificheDescrittive = new DataTable();
                List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                anQueryParameterList1.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // Besides the id, code and name, each row must carry SPECIFICA_DESCRITTIVA_TIPO,
                // which the loop below reads.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVEQUESTIONARIOTYPED", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                DataTable aValoriSpecifiche = new DataTable();
                List<SqlParameter> anQueryParameterList2 = new List<SqlParameter>();
                anQueryParameterList2.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // Each row must carry SPECIFICA_DESCRITTIVA_TIPO and the six columns VALORE_TIPO1
                // to VALORE_TIPO6 read later. A missing column makes the DataRow indexer throw.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTVALORISPECIFICHEQUESTIONARIOTYPED", anQueryParameterList2, out aValoriSpecifiche, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Aggiunto campi e colonne per le specifiche
                int indexNodi = 15;
                // The header and detail names follow the same numbering as the untyped export,
                // starting at textbox16 and SPECIFICA_16.
                foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                {
                    indexNodi++;

                    // Convert.ToInt64 accepts any numeric column type, but a DBNull type code
                    // throws InvalidCastException and ends the export.
                    long SPECIFICA_DESCRITTIVA_TIPO = Convert.ToInt64(aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_TIPO"]);
                    Type aDataColumnType = null;
                    // Code 1 maps to string, 2 to long, 3 and 4 to decimal, 5 and 6 to string;
                    // code 5 is later stored as the text Sì or No. Any other code leaves
                    // aDataColumnType null.
                    switch (SPECIFICA_DESCRITTIVA_TIPO)
                    {
                        case 1:
                            aDataColumnType = typeof(string);
                            break;
                        case 2:
                            aDataColumnType = typeof(long);
                            break;
                        case 3:
                        case 4:
                            aDataColumnType = typeof(decimal);
                            break;
                        case 5:
                        case 6:
                            aDataColumnType = typeof(string);
                            break;
                    }
                    // The column is named by the same rule as the XML field below but takes the
                    // type chosen above. A long column, for example, holds 0 for a survey whose
                    // value was DBNull.
                    aRilevazioni.Columns.Add("SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", ""), aDataColumnType);

                    // New field
                    System.Xml.XmlElement anXmlElementField = aXmlDocument.CreateElement("Field", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlAttribute anXmlAttribute = aXmlDocument.CreateAttribute("Name");
                    anXmlAttribute.Value = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                    anXmlElementField.Attributes.Append(anXmlAttribute);
                    System.Xml.XmlElement anXmlElementDataField = aXmlDocument.CreateElement("DataField", aXmlDocument.DocumentElement.NamespaceURI);
                    anXmlElementDataField.InnerText = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                    anXmlElementField.AppendChild(anXmlElementDataField);
                    System.Xml.XmlElement anXmlElementTypeName = aXmlDocument.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // Declared System.String even when the DataTable column holds long or decimal
                    // values.
                    anXmlElementTypeName.InnerText = "System.String";
                    anXmlElementField.AppendChild(anXmlElementTypeName);
                    anXmlNodeFields.AppendChild(anXmlElementField);

                    // New field in page
                    System.Xml.XmlElement anXmlElementDefaultName = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // The header cell is built exactly as in the untyped export: 2pt paddings,
                    // CanGrow true and a bold run.
                    System.Xml.XmlElement anXmlElementTablixCell1 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCellContents1 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextbox1 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCanGrow1 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementStyle1 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingLeft1 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingRight1 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingTop1 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingBottom1 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementParagraphs1 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementParagraph = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRuns1 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRun1 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementValue1 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementRunStyle = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementFontWeight = aXmlDocument.CreateElement("FontWeight", aXmlDocument.DocumentElement.NamespaceURI);

                    anXmlElementPaddingLeft1.InnerText = "2pt";
                    anXmlElementPaddingRight1.InnerText = "2pt";
                    anXmlElementPaddingTop1.InnerText = "2pt";
                    anXmlElementPaddingBottom1.InnerText = "2pt";
                    anXmlElementFontWeight.InnerText = "Bold";

                    anXmlElementStyle1.AppendChild(anXmlElementPaddingLeft1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingRight1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingTop1);
                    anXmlElementStyle1.AppendChild(anXmlElementPaddingBottom1);

                    System.Xml.XmlAttribute anXmlAttribute1 = aXmlDocument.CreateAttribute("Name");
                    // The counter spans all specifications, so no two added header boxes share a
                    // name.
                    anXmlAttribute1.Value = "textbox" + indexNodi.ToString();
                    anXmlElementDefaultName.InnerText = "textbox" + indexNodi.ToString();
                    anXmlElementCanGrow1.InnerText = "true";

                    // The header shows "code - name", or just the name when the code is DBNull.
                    string aSD_CODICE = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"] == DBNull.Value ? null : aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"].ToString();
                    string aSD_NOME = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();
                    if (aSD_CODICE != null)
                        anXmlElementValue1.InnerText = aSD_CODICE + " - " + aSD_NOME;
                    else
                        anXmlElementValue1.InnerText = aSD_NOME;

                    anXmlElementTextbox1.Attributes.Append(anXmlAttribute1);
                    anXmlElementTextbox1.AppendChild(anXmlElementDefaultName);
                    anXmlElementTextbox1.AppendChild(anXmlElementStyle1);
                    anXmlElementTextbox1.AppendChild(anXmlElementCanGrow1);
                    anXmlElementTextbox1.AppendChild(anXmlElementParagraphs1);
                    anXmlElementParagraphs1.AppendChild(anXmlElementParagraph);
                    anXmlElementParagraph.AppendChild(anXmlElementTextRuns1);
                    anXmlElementTextRuns1.AppendChild(anXmlElementTextRun1);
                    anXmlElementTextRun1.AppendChild(anXmlElementValue1);
                    anXmlElementTextRun1.AppendChild(anXmlElementRunStyle);
                    anXmlElementRunStyle.AppendChild(anXmlElementFontWeight);

                    anXmlElementCellContents1.AppendChild(anXmlElementTextbox1);
                    anXmlElementTablixCell1.AppendChild(anXmlElementCellContents1);
                    // Appended to the header row in the same order as the columns added to the
                    // DataTable.
                    anXmlNodeTablixCells1.AppendChild(anXmlElementTablixCell1);

                    // New field in row
                    System.Xml.XmlElement anXmlElementDefaultName1 = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // The detail cell reads the new field through an expression, with no bold
                    // style.
                    System.Xml.XmlElement anXmlElementTablixCell2 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCellContents2 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextbox2 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementCanGrow2 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementStyle3 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingLeft2 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingRight2 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingTop2 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementPaddingBottom2 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                    System.Xml.XmlElement anXmlElementParagraphs3 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementParagraph1 = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRuns3 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementTextRun3 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementValue2 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);

                    anXmlElementPaddingLeft2.InnerText = "2pt";
                    anXmlElementPaddingRight2.InnerText = "2pt";
                    anXmlElementPaddingTop2.InnerText = "2pt";
                    anXmlElementPaddingBottom2.InnerText = "2pt";

                    anXmlElementStyle3.AppendChild(anXmlElementPaddingLeft2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingRight2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingTop2);
                    anXmlElementStyle3.AppendChild(anXmlElementPaddingBottom2);

                    // New field in page
                    System.Xml.XmlAttribute anXmlAttribute3 = aXmlDocument.CreateAttribute("Name");
                    anXmlAttribute3.Value = "SPECIFICA_" + indexNodi.ToString();
                    anXmlElementDefaultName1.InnerText = "SPECIFICA_" + indexNodi.ToString();
                    anXmlElementCanGrow2.InnerText = "true";
                    // The expression reuses the DataField text, so the detail cell always reads
                    // the field declared in this iteration.
                    anXmlElementValue2.InnerText = "=Fields!" + anXmlElementDataField.InnerText + ".Value";

                    anXmlElementTextbox2.Attributes.Append(anXmlAttribute3);
                    anXmlElementTextbox2.AppendChild(anXmlElementDefaultName1);
                    anXmlElementTextbox2.AppendChild(anXmlElementStyle3);
                    anXmlElementTextbox2.AppendChild(anXmlElementCanGrow2);
                    anXmlElementTextbox2.AppendChild(anXmlElementParagraphs3);
                    anXmlElementParagraphs3.AppendChild(anXmlElementParagraph1);
                    anXmlElementParagraph1.AppendChild(anXmlElementTextRuns3);
                    anXmlElementTextRuns3.AppendChild(anXmlElementTextRun3);
                    anXmlElementTextRun3.AppendChild(anXmlElementValue2);

                    anXmlElementCellContents2.AppendChild(anXmlElementTextbox2);
                    anXmlElementTablixCell2.AppendChild(anXmlElementCellContents2);
                    anXmlNodeTablixCells2.AppendChild(anXmlElementTablixCell2);

                    // New column
                    System.Xml.XmlElement anXmlElementTablixColumn = aXmlDocument.CreateElement("TablixColumn", aXmlDocument.DocumentElement.NamespaceURI);
                    System.Xml.XmlElement anXmlElementWidth = aXmlDocument.CreateElement("Width", aXmlDocument.DocumentElement.NamespaceURI);
                    // Width and a column member are added for every specification, keeping the
                    // tablix counts in step as in the untyped export.
                    anXmlElementWidth.InnerText = "6cm";
                    anXmlElementTablixColumn.AppendChild(anXmlElementWidth);
                    anXmlNodeTablixColumns.AppendChild(anXmlElementTablixColumn);
                    System.Xml.XmlElement anXmlElementTablixMember = aXmlDocument.CreateElement("TablixMember", aXmlDocument.DocumentElement.NamespaceURI);
                    anXmlNodeTablixMembers.AppendChild(anXmlElementTablixMember);
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Add ValoriSpecifiche to rilevazioni
                foreach (DataRow aValoriSpecificheRow in aValoriSpecifiche.Rows)
                {
                    // The survey id and the specification id place the value. The id and name read
                    // here do not change the output.
                    string VALORESPECIFICA_ID = aValoriSpecificheRow["SPECIFICA_ID"].ToString();
                    string SPECIFICA_DESCRITTIVA_ID = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_ID"].ToString();
                    string RILEVAZIONE_ID = aValoriSpecificheRow["RILEVAZIONE_ID"].ToString();
                    string SPECIFICA_DESCRITTIVA_NOME = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();

                    // Each value row carries its own type code, and that code decides which
                    // VALORE_TIPOn column is written. The value then goes into a column whose type
                    // was chosen from the specification's code.
                    long SPECIFICA_DESCRITTIVA_TIPO = Convert.ToInt64(aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_TIPO"]);
                    // A DBNull VALORE_TIPO1 becomes an empty string here, because DBNull.ToString
                    // returns empty text.
                    string VALORESPECIFICA_TIPO1 = aValoriSpecificheRow["VALORE_TIPO1"] == null ? null : aValoriSpecificheRow["VALORE_TIPO1"].ToString();
                    // The numeric and boolean columns are read for every row, whatever its
                    // type code, before the switch chooses which one to use. DBNull gives the
                    // default value.
                    long VALORESPECIFICA_TIPO2 = aValoriSpecificheRow["VALORE_TIPO2"] == DBNull.Value ? 0L : Convert.ToInt64(aValoriSpecificheRow["VALORE_TIPO2"]);
                    // A DBNull decimal is read as 0, so a missing answer for code 3 shows as 0,
                    // not as an empty cell.
                    decimal VALORESPECIFICA_TIPO3 = aValoriSpecificheRow["VALORE_TIPO3"] == DBNull.Value ? 0m : Convert.ToDecimal(aValoriSpecificheRow["VALORE_TIPO3"]);
                    decimal VALORESPECIFICA_TIPO4 = aValoriSpecificheRow["VALORE_TIPO4"] == DBNull.Value ? 0m : Convert.ToDecimal(aValoriSpecificheRow["VALORE_TIPO4"]);
                    // A DBNull flag is read as false, which case 5 below writes as No.
                    bool VALORESPECIFICA_TIPO5 = aValoriSpecificheRow["VALORE_TIPO5"] == DBNull.Value ? false : Convert.ToBoolean(aValoriSpecificheRow["VALORE_TIPO5"]);
                    // VALORE_TIPO6 is read the same way as VALORE_TIPO1; DBNull becomes empty
                    // text.
                    string VALORESPECIFICA_TIPO6 = aValoriSpecificheRow["VALORE_TIPO6"] == null ? null : aValoriSpecificheRow["VALORE_TIPO6"].ToString();
                    // Unlike the untyped export, there is no empty-value filter here: every value
                    // row whose survey exists writes its cell.
                    DataRow[] aRilevazioniDataRow = aRilevazioni.Select("RILEVAZIONE_ID = '" + RILEVAZIONE_ID + "'");
                    if (aRilevazioniDataRow.Length > 0)
                    {
                        // Type codes outside 1 to 6 match no case, and their cells are left
                        // unchanged.
                        switch (SPECIFICA_DESCRITTIVA_TIPO)
                        {
                            case 1:
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO1;
                                break;
                            case 2:
                                // A DBNull VALORE_TIPO2 writes 0 into the long column rather than
                                // leaving the cell empty.
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO2;
                                break;
                            case 3:
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO3;
                                break;
                            case 4:
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO4;
                                break;
                            case 5:
                                // Code 5 is shown as text: true gives Sì, and false or DBNull
                                // gives No.
                                if (VALORESPECIFICA_TIPO5)
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = "Sì";
                                else
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = "No";
                                break;
                            case 6:
                                // Written as read, so DBNull ends up as an empty string in the
                                // cell.
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO6;
                                break;
                        }
                    }
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Render report to Excel
                System.IO.Stream aStream = new System.IO.MemoryStream();
                // From here on the steps match the untyped export: the edited XML goes to a memory
                // stream and the typed table is passed under the fixed data source name.
                aXmlDocument.Save(aStream);
                List<Microsoft.Reporting.WinForms.ReportDataSource> aReportDataSourceList = new List<Microsoft.Reporting.WinForms.ReportDataSource>();
                aReportDataSourceList.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MDL_RIL_QUESTIONARIO_RILEVAZIONI_DataTable_QUESTIONARIO_RILEVAZIONI", aRilevazioni));
                Microsoft.Reporting.WinForms.ReportViewer aReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(aStream, null, aReportDataSourceList, ref aReportViewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                byte[] aByteArray = null;
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.Excel, aReportViewer, out aByteArray, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The file at thePathSaveFile is created or overwritten with the rendered bytes.
                System.IO.File.WriteAllBytes(thePathSaveFile, aByteArray);

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // This final EndProgress runs whether or not a stop request was seen above.
                theProgressManager.EndProgress();

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Writes one Excel sheet per section. From the first DataSet and the Tablix of
        /// RIL_QUESTIONARIO_RILEVAZIONI it makes a DataSet and a Tablix for every section returned
        /// by RIL_REPORTSEZIONIQUESTIONARIO, named DATASET_SEZIONE_ and DATATABLE_SEZIONE_ plus the
        /// section id with hyphens turned into underscores, then removes both templates. Later
        /// passes recover the section id by taking the last 36 characters of those names and
        /// turning the underscores back into hyphens. Each section then gets its own fields, header
        /// and detail cells, columns, group name, sheet name and a copy of the survey table filled
        /// with that section's values.
        /// </summary>
        public bool ExportRilevazioniToExcelMultipleSheet(IProgressManager theProgressManager, string thePathSaveFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Six steps, one per ProgressAndContinue call in this method.
                theProgressManager.StartProgress("Esportazione su file Excel", 6);

                // Get sezioni del questionario
                DataTable aSezioni = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // One row per section with a SEZIONE_ID column. The row order here sets both the
                // order of the tables and their vertical offsets.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSEZIONIQUESTIONARIO", anQueryParameterList, out aSezioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Get report
                System.Xml.XmlDocument aXmlDocument = new System.Xml.XmlDocument();
                System.IO.Stream stream = null;
                if (!ReportsManager.GetReportStream("RIL_QUESTIONARIO_RILEVAZIONI", out stream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                aXmlDocument.Load(stream);

                // Get nodes
                System.Xml.XmlNamespaceManager aXmlNameSpaceManager = new System.Xml.XmlNamespaceManager(aXmlDocument.NameTable);
                aXmlNameSpaceManager.AddNamespace("RP", @"http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");
                // The parent DataSets node receives the clones, so the clones end up as siblings
                // of the template.
                System.Xml.XmlNode anXmlNodeDataSets = aXmlDocument.SelectSingleNode(@"//RP:DataSets", aXmlNameSpaceManager);
                // Only the first DataSet in document order serves as template; it is removed once
                // all clones have been added.
                System.Xml.XmlNode anXmlNodeDataSet = aXmlDocument.SelectSingleNode(@"//RP:DataSet", aXmlNameSpaceManager);

                #region Aggiunto un DataSet dinamico per ogni sezione
                foreach (DataRow aSezioneRow in aSezioni.Rows)
                {
                    string SEZIONE_ID = aSezioneRow["SEZIONE_ID"].ToString();
                    // XmlNode.Clone on an element copies deeply, so each clone has its own Fields
                    // and rd:DataSetInfo that can be edited without touching the template.
                    System.Xml.XmlNode anXmlNodeDataSetNew = anXmlNodeDataSet.Clone();
                    // A section id "a-b" gives the name DATASET_SEZIONE_a_b.
                    anXmlNodeDataSetNew.Attributes["Name"].Value = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    System.Xml.XmlNode anXmlNodeDataSetName = null;
                    System.Xml.XmlNode anXmlNodeDataTableName = null;
                    // Children are matched by qualified name, so the definition must use the rd
                    // prefix for its designer elements or they are not found.
                    foreach (System.Xml.XmlNode anXmlNode in anXmlNodeDataSetNew.ChildNodes)
                        if (anXmlNode.Name == "rd:DataSetInfo")
                            foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode.ChildNodes)
                            {
                                if (anXmlNode1.Name == "rd:DataSetName")
                                    anXmlNodeDataSetName = anXmlNode1;
                                if (anXmlNode1.Name == "rd:TableName")
                                    anXmlNodeDataTableName = anXmlNode1;
                            }
                    // When the clone has no rd:DataSetName or rd:TableName, the missing element is
                    // not created and the clone keeps the rest of its content.
                    if (anXmlNodeDataSetName != null)
                        anXmlNodeDataSetName.InnerText = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    if (anXmlNodeDataTableName != null)
                        anXmlNodeDataTableName.InnerText = "DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    // Appended after the template, so the clones follow it in the order of the
                    // sections.
                    anXmlNodeDataSets.AppendChild(anXmlNodeDataSetNew);
                }
                // With no sections, the template is removed and no data set takes its place.
                anXmlNodeDataSets.RemoveChild(anXmlNodeDataSet);
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Aggiunto campi e colonne per le specifiche
                // Selected after the template was removed, so the list holds every DataSet left in
                // the definition.
                System.Xml.XmlNodeList aXmlNodeListDataSet = aXmlDocument.SelectNodes(@"//RP:DataSet", aXmlNameSpaceManager);
                for (int i = 0; i < aXmlNodeListDataSet.Count; i++)
                {
                    System.Xml.XmlNode aXmlNodeDataSet = aXmlNodeListDataSet[i];
                    string nome = aXmlNodeDataSet.Attributes["Name"].Value;
                    // The last 36 characters of the name are taken as the section id. For
                    // DATASET_SEZIONE_ followed by a 36-character id, this is exactly that id with
                    // underscores. A name shorter than 36 characters makes Substring throw.
                    string idSezione = nome.Substring(nome.Length - 36);
                    // Reverses the hyphen-to-underscore swap. An id that itself contained
                    // underscores comes back with hyphens in their place.
                    idSezione = idSezione.Replace("_", "-");

                    // Get sezione
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    // The section is read by id before its specifications are queried. A failed
                    // Read ends the export with false.
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // One row per specification of this section. The same query runs again in the
                    // later passes for the same section.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIO", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Nodi per i campi
                    System.Xml.XmlNode anXmlNodeFields = null;
                    // Fields is searched by name among the data set's direct children. Without it
                    // the section gets no extra fields, but the export continues.
                    foreach (System.Xml.XmlNode anXmlNode in aXmlNodeDataSet.ChildNodes)
                        if (anXmlNode.Name == "Fields")
                            anXmlNodeFields = anXmlNode;
                    if (anXmlNodeFields != null)
                    {
                        foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                        {
                            // Nuovo campo
                            System.Xml.XmlElement anXmlElementField = aXmlDocument.CreateElement("Field", aXmlDocument.DocumentElement.NamespaceURI);
                            System.Xml.XmlAttribute anXmlAttribute = aXmlDocument.CreateAttribute("Name");
                            // The field name follows the same rule as the survey table columns
                            // added later for this section, SPECIFICA_ plus the id without
                            // hyphens.
                            anXmlAttribute.Value = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                            anXmlElementField.Attributes.Append(anXmlAttribute);
                            System.Xml.XmlElement anXmlElementDataField = aXmlDocument.CreateElement("DataField", aXmlDocument.DocumentElement.NamespaceURI);
                            anXmlElementDataField.InnerText = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                            anXmlElementField.AppendChild(anXmlElementDataField);
                            System.Xml.XmlElement anXmlElementTypeName = aXmlDocument.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                            anXmlElementTypeName.InnerText = "System.String";
                            anXmlElementField.AppendChild(anXmlElementTypeName);
                            anXmlNodeFields.AppendChild(anXmlElementField);
                        }
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Crea le tipologie di tabelle per le sezioni
                // Body must exist in the definition, since its children are read without a null
                // check.
                System.Xml.XmlNode anXmlNodeBody = aXmlDocument.SelectSingleNode(@"//RP:Body", aXmlNameSpaceManager);
                System.Xml.XmlNode anXmlNodeReportItems = null;
                // When several Tablix elements sit under ReportItems, each match overwrites the
                // variable below, so the last one becomes the template.
                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeBody.ChildNodes)
                    if (anXmlNode.Name == "ReportItems")
                        anXmlNodeReportItems = anXmlNode;
                if (anXmlNodeReportItems != null)
                {
                    System.Xml.XmlNode anXmlNodeTablix = null;
                    foreach (System.Xml.XmlNode anXmlNode in anXmlNodeReportItems.ChildNodes)
                        if (anXmlNode.Name == "Tablix")
                            anXmlNodeTablix = anXmlNode;
                    if (anXmlNodeTablix != null)
                    {
                        // indexNodi counts the textboxes of all clones together, so the suffixes
                        // never repeat between sections.
                        int indexNodi = 0;
                        // posizioneNodo starts at -1 and grows by 2 per section, giving 1, 3, 5
                        // and so on.
                        int posizioneNodo = -1;
                        foreach (DataRow aSezioneRow in aSezioni.Rows)
                        {
                            posizioneNodo = posizioneNodo + 2;
                            string SEZIONE_ID = aSezioneRow["SEZIONE_ID"].ToString();
                            // A section that cannot be read ends the export before its table is
                            // cloned.
                            SEZN aSEZN = new SEZN(); aSEZN.ID_RGD = SEZIONE_ID; if (!aSEZN.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            // The clone gets the table name built from the section id and has its
                            // DataSetName text set through an XPath query run on the clone, before
                            // it is appended to ReportItems.
                            System.Xml.XmlNode anXmlNodeTablixNew = anXmlNodeTablix.Clone(); anXmlNodeTablixNew.Attributes["Name"].Value = "DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_"); anXmlNodeTablixNew.SelectSingleNode(@"//RP:DataSetName", aXmlNameSpaceManager).InnerText = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_"); anXmlNodeReportItems.AppendChild(anXmlNodeTablixNew);
                            // The clone's Top is looked up through its new name. When present, its
                            // text becomes posizioneNodo followed by cm, for example 3cm for the
                            // second section.
                            System.Xml.XmlNode anXmlNodeTop = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_") + "']/RP:Top", aXmlNameSpaceManager); if (anXmlNodeTop == null) { System.Xml.XmlElement anXmlElementTop = aXmlDocument.CreateElement("Top", aXmlDocument.DocumentElement.NamespaceURI); anXmlElementTop.InnerText = posizioneNodo.ToString() + "cm"; anXmlNodeTablix.AppendChild(anXmlElementTop); } else { anXmlNodeTop.InnerText = posizioneNodo.ToString() + "cm"; }
                            // The first two TablixRow elements of the clone's body are treated as
                            // header and detail rows. A missing row is null and is skipped below.
                            System.Xml.XmlNodeList anXmlNodeListTablixRow = aXmlDocument.SelectNodes("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_") + "']/RP:TablixBody/RP:TablixRows/RP:TablixRow", aXmlNameSpaceManager);
                            System.Xml.XmlNode anXmlNodeTablixRow1 = anXmlNodeListTablixRow[0];
                            System.Xml.XmlNode anXmlNodeTablixRow2 = anXmlNodeListTablixRow[1];
                            if (anXmlNodeTablixRow1 != null)
                            {
                                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow1)
                                    if (anXmlNode.Name == "TablixCells")
                                        foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                            if (anXmlNode1.Name == "TablixCell")
                                                foreach (System.Xml.XmlNode anXmlNode2 in anXmlNode1)
                                                    if (anXmlNode2.Name == "CellContents")
                                                        foreach (System.Xml.XmlNode anXmlNode3 in anXmlNode2)
                                                            if (anXmlNode3.Name == "Textbox")
                                                            {
                                                                // The name gets an underscore and the counter
                                                                // appended. If the template has four textboxes in
                                                                // these rows, Textbox1 becomes Textbox1_1 in the
                                                                // first clone and Textbox1_5 in the second.
                                                                indexNodi++;
                                                                string name = anXmlNode3.Attributes["Name"].Value;
                                                                anXmlNode3.Attributes["Name"].Value = name + "_" + indexNodi.ToString();
                                                            }
                            }
                            if (anXmlNodeTablixRow2 != null)
                            {
                                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow2)
                                    if (anXmlNode.Name == "TablixCells")
                                        foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                            if (anXmlNode1.Name == "TablixCell")
                                                foreach (System.Xml.XmlNode anXmlNode2 in anXmlNode1)
                                                    if (anXmlNode2.Name == "CellContents")
                                                        foreach (System.Xml.XmlNode anXmlNode3 in anXmlNode2)
                                                            if (anXmlNode3.Name == "Textbox")
                                                            {
                                                                // The detail row continues the same counter after
                                                                // the header row, so no two renamed boxes share a
                                                                // suffix.
                                                                indexNodi++;
                                                                string name = anXmlNode3.Attributes["Name"].Value;
                                                                anXmlNode3.Attributes["Name"].Value = name + "_" + indexNodi.ToString();
                                                            }
                            }
                        }
                        // The template is removed only after every clone has been made from it.
                        anXmlNodeReportItems.RemoveChild(anXmlNodeTablix);
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Aggiunta campi, colonne e gruppi per le specifiche
                // This node list drives both this pass and the data preparation further down, one
                // entry per Tablix in the document.
                System.Xml.XmlNodeList aXmlNodeListTablix = aXmlDocument.SelectNodes(@"//RP:Tablix", aXmlNameSpaceManager);
                // The counter is shared by all tables. With two specifications per section,
                // section one uses 16 and 17, section two 18 and 19.
                int indexNodi1 = 15;
                for (int i = 0; i < aXmlNodeListTablix.Count; i++)
                {
                    string nome = aXmlNodeListTablix[i].Attributes["Name"].Value;
                    // The id is recovered as before, from the last 36 characters of the table
                    // name.
                    string idSezione = nome.Substring(nome.Length - 36);
                    idSezione = idSezione.Replace("_", "-");

                    // Get sezione
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIO", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Nodi delle tabelle
                    System.Xml.XmlNodeList anXmlNodeListTablixRow = aXmlDocument.SelectNodes("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixBody/RP:TablixRows/RP:TablixRow", aXmlNameSpaceManager);
                    System.Xml.XmlNode anXmlNodeTablixRow1 = anXmlNodeListTablixRow[0];
                    System.Xml.XmlNode anXmlNodeTablixRow2 = anXmlNodeListTablixRow[1];
                    // The body columns and the column hierarchy members are fetched once per table
                    // and then extended for every specification.
                    System.Xml.XmlNode anXmlNodeColumns = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixBody/RP:TablixColumns", aXmlNameSpaceManager);
                    System.Xml.XmlNode anXmlNodeColumnsMembers = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixColumnHierarchy/RP:TablixMembers", aXmlNameSpaceManager);

                    // Elenco delle specifiche da aggiungere
                    foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                    {
                        // Raised once per specification and used for both the header name
                        // (textbox) and the detail name (SPECIFICA_).
                        indexNodi1++;

                        // Nodi della riga1
                        if (anXmlNodeTablixRow1 != null)
                            foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow1)
                                if (anXmlNode.Name == "TablixCells")
                                    if (anXmlNode != null)
                                    {
                                        // Nuovo campo nella pagina
                                        System.Xml.XmlElement anXmlElementDefaultName = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                                        // Same header cell as in the single-sheet export: 2pt
                                        // paddings, CanGrow true and a bold run holding literal
                                        // text.
                                        System.Xml.XmlElement anXmlElementTablixCell1 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCellContents1 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementTextbox1 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCanGrow1 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementStyle1 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingLeft1 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingRight1 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingTop1 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingBottom1 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementParagraphs1 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementParagraph = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRuns1 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRun1 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementValue1 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementRunStyle = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementFontWeight = aXmlDocument.CreateElement("FontWeight", aXmlDocument.DocumentElement.NamespaceURI);

                                        anXmlElementPaddingLeft1.InnerText = "2pt";
                                        anXmlElementPaddingRight1.InnerText = "2pt";
                                        anXmlElementPaddingTop1.InnerText = "2pt";
                                        anXmlElementPaddingBottom1.InnerText = "2pt";
                                        
                                        anXmlElementFontWeight.InnerText = "Bold";

                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingLeft1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingRight1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingTop1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingBottom1);

                                        System.Xml.XmlAttribute anXmlAttribute1 = aXmlDocument.CreateAttribute("Name");
                                        // The counter keeps the header boxes apart across all
                                        // section tables.
                                        anXmlAttribute1.Value = "textbox" + indexNodi1.ToString();
                                        anXmlElementDefaultName.InnerText = "textbox" + indexNodi1.ToString();
                                        anXmlElementCanGrow1.InnerText = "true";
                                        // A DBNull code gives a header with the name only;
                                        // otherwise the header is "code - name".
                                        string aSD_CODICE = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"] == DBNull.Value ? null : aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"].ToString();
                                        string aSD_NOME = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();
                                        if (aSD_CODICE != null)
                                            anXmlElementValue1.InnerText = aSD_CODICE + " - " + aSD_NOME;
                                        else
                                            anXmlElementValue1.InnerText = aSD_NOME;

                                        anXmlElementTextbox1.Attributes.Append(anXmlAttribute1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementDefaultName);
                                        anXmlElementTextbox1.AppendChild(anXmlElementStyle1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementCanGrow1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementParagraphs1);
                                        anXmlElementParagraphs1.AppendChild(anXmlElementParagraph);
                                        anXmlElementParagraph.AppendChild(anXmlElementTextRuns1);
                                        anXmlElementTextRuns1.AppendChild(anXmlElementTextRun1);
                                        anXmlElementTextRun1.AppendChild(anXmlElementValue1);
                                        anXmlElementTextRun1.AppendChild(anXmlElementRunStyle);
                                        anXmlElementRunStyle.AppendChild(anXmlElementFontWeight);

                                        anXmlElementCellContents1.AppendChild(anXmlElementTextbox1);
                                        anXmlElementTablixCell1.AppendChild(anXmlElementCellContents1);
                                        // Appended to every TablixCells child found in the header
                                        // row.
                                        anXmlNode.AppendChild(anXmlElementTablixCell1);
                                    }

                        // Nodi della riga2
                        if (anXmlNodeTablixRow2 != null)
                            foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow2)
                                if (anXmlNode.Name == "TablixCells")
                                    if (anXmlNode != null)
                                    {
                                        // Nuovo campo nella pagina           
                                        System.Xml.XmlElement anXmlElementDefaultName1 = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                                        // The detail cell mirrors the header cell without bold,
                                        // and its Value reads the specification's field.
                                        System.Xml.XmlElement anXmlElementTablixCell2 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCellContents2 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementTextbox2 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCanGrow2 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementStyle3 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingLeft2 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingRight2 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingTop2 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingBottom2 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementParagraphs3 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementParagraph1 = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRuns3 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRun3 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementValue2 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);

                                        anXmlElementPaddingLeft2.InnerText = "2pt";
                                        anXmlElementPaddingRight2.InnerText = "2pt";
                                        anXmlElementPaddingTop2.InnerText = "2pt";
                                        anXmlElementPaddingBottom2.InnerText = "2pt";

                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingLeft2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingRight2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingTop2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingBottom2);

                                        System.Xml.XmlAttribute anXmlAttribute3 = aXmlDocument.CreateAttribute("Name");
                                        // The detail box is named SPECIFICA_ plus the counter, not
                                        // plus the id, so two sections that share a specification
                                        // still get distinct box names.
                                        anXmlAttribute3.Value = "SPECIFICA_" + indexNodi1.ToString();
                                        anXmlElementDefaultName1.InnerText = "SPECIFICA_" + indexNodi1.ToString();
                                        anXmlElementCanGrow2.InnerText = "true";
                                        // Built directly from the specification id, for example
                                        // =Fields!SPECIFICA_1a2b.Value. It must equal the field
                                        // added to this section's DataSet in the earlier pass,
                                        // which uses the same rule.
                                        anXmlElementValue2.InnerText = "=Fields!SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "") + ".Value";

                                        anXmlElementTextbox2.Attributes.Append(anXmlAttribute3);
                                        anXmlElementTextbox2.AppendChild(anXmlElementDefaultName1);
                                        anXmlElementTextbox2.AppendChild(anXmlElementStyle3);
                                        anXmlElementTextbox2.AppendChild(anXmlElementCanGrow2);
                                        anXmlElementTextbox2.AppendChild(anXmlElementParagraphs3);
                                        anXmlElementParagraphs3.AppendChild(anXmlElementParagraph1);
                                        anXmlElementParagraph1.AppendChild(anXmlElementTextRuns3);
                                        anXmlElementTextRuns3.AppendChild(anXmlElementTextRun3);
                                        anXmlElementTextRun3.AppendChild(anXmlElementValue2);

                                        anXmlElementCellContents2.AppendChild(anXmlElementTextbox2);
                                        anXmlElementTablixCell2.AppendChild(anXmlElementCellContents2);
                                        anXmlNode.AppendChild(anXmlElementTablixCell2);
                                    }

                        // Nuova colonna
                        if (anXmlNodeColumns != null)
                        {
                            // A column and a column member are added only when the body has
                            // TablixColumns, one pair per specification.
                            System.Xml.XmlElement anXmlElementTablixColumn = aXmlDocument.CreateElement("TablixColumn", aXmlDocument.DocumentElement.NamespaceURI);
                            System.Xml.XmlElement anXmlElementWidth = aXmlDocument.CreateElement("Width", aXmlDocument.DocumentElement.NamespaceURI);
                            anXmlElementWidth.InnerText = "6cm";
                            anXmlElementTablixColumn.AppendChild(anXmlElementWidth);
                            anXmlNodeColumns.AppendChild(anXmlElementTablixColumn);

                            System.Xml.XmlElement anXmlElementTablixMember1 = aXmlDocument.CreateElement("TablixMember", aXmlDocument.DocumentElement.NamespaceURI);
                            anXmlNodeColumnsMembers.AppendChild(anXmlElementTablixMember1);
                        }
                    }
                    // Nuovo gruppo
                    System.Xml.XmlNode anXmlNodeRowsMembers = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixRowHierarchy/RP:TablixMembers", aXmlNameSpaceManager);
                    // Every Group directly under a row hierarchy TablixMember is renamed Group_
                    // plus the table name, for example Group_DATATABLE_SEZIONE_a_b, so the groups
                    // copied from the template get different names in each table.
                    if (idSezione != null)
                        foreach (System.Xml.XmlNode anXmlNode in anXmlNodeRowsMembers.ChildNodes)
                            if (anXmlNode.Name == "TablixMember")
                                foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                    if (anXmlNode1.Name == "Group")
                                        anXmlNode1.Attributes["Name"].Value = @"Group_" + nome;

                    // Nome foglio del report excel
                    long POSIZIONE = aSEZN.POSIZION_ING;
                    // The sheet name is the position, a dash and the title: POSIZION_ING 2 with
                    // title "Anagrafica" gives "2 - Anagrafica". The Excel renderer uses PageName
                    // as the worksheet name, and a missing PageName is added to the table.
                    System.Xml.XmlNode anXmlNodeReportPage = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:PageName", aXmlNameSpaceManager);
                    if (idSezione != null)
                    {
                        if (anXmlNodeReportPage != null)
                        {
                            anXmlNodeReportPage.InnerText = POSIZIONE.ToString() + " - " + aSEZN.TITOLO_TXG;
                        }
                        else
                        {
                            // The table is found again by name so the new PageName is attached to
                            // this section's table.
                            System.Xml.XmlNode anXmlNodeTablix = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']", aXmlNameSpaceManager);
                            if (anXmlNodeTablix != null)
                            {
                                System.Xml.XmlElement anXmlElementReportPage = aXmlDocument.CreateElement("PageName", aXmlDocument.DocumentElement.NamespaceURI);
                                anXmlElementReportPage.InnerText = POSIZIONE.ToString() + " - " + aSEZN.TITOLO_TXG;
                                anXmlNodeTablix.AppendChild(anXmlElementReportPage);
                            }
                        }
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Prepara i dati per il report
                List<Microsoft.Reporting.WinForms.ReportDataSource> aReportDataSourceList = new List<Microsoft.Reporting.WinForms.ReportDataSource>();

                // Prepara rilevazioni
                DataTable aQuestionarioRilevazioni = new DataTable();
                List<SqlParameter> anQueryParameterList2 = new List<SqlParameter>();
                anQueryParameterList2.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // The survey rows are read once. Every section table below starts as a copy of
                // this table.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONIQUESTIONARIO", anQueryParameterList2, out aQuestionarioRilevazioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Prepara i dati delle sezioni 
                for (int i = 0; i < aXmlNodeListTablix.Count; i++)
                {
                    // The id comes from the table name by the same last-36-characters rule.
                    string nome = aXmlNodeListTablix[i].Attributes["Name"].Value;
                    string idSezione = nome.Substring(nome.Length - 36);
                    idSezione = idSezione.Replace("_", "-");
                    // The data source name is read back from the table's DataSetName, so it
                    // follows whatever the clone step wrote there.
                    System.Xml.XmlNode aSezioneXmlNodeDataSetName = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:DataSetName", aXmlNameSpaceManager);
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIO", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Copy gives each section its own table with the same survey rows, so the
                    // columns added for one section do not appear in another.
                    DataTable aSezioneRilevazioniDataTable = aQuestionarioRilevazioni.Copy();
                    foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                        aSezioneRilevazioniDataTable.Columns.Add("SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", ""), typeof(string));

                    // Get valori delle specifiche per sezione
                    DataTable aValoriSpecifiche = new DataTable();
                    List<SqlParameter> anQueryParameterList3 = new List<SqlParameter>();
                    anQueryParameterList3.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // Only the values of this section are read, and the @ID_SEZIONE parameter
                    // keeps them apart from the other sections.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTVALORISPECIFICHE_SEZIONEQUESTIONARIO", anQueryParameterList3, out aValoriSpecifiche, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow aValoriSpecificheRow in aValoriSpecifiche.Rows)
                    {
                        string VALORESPECIFICA_ID = aValoriSpecificheRow["SPECIFICA_ID"].ToString();
                        string VALORESPECIFICA_VALORE = aValoriSpecificheRow["VALORE"].ToString();
                        string SPECIFICA_DESCRITTIVA_ID = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_ID"].ToString();
                        string RILEVAZIONE_ID = aValoriSpecificheRow["RILEVAZIONE_ID"].ToString();
                        // Empty values are skipped and leave DBNull in the cell.
                        if (VALORESPECIFICA_VALORE != "")
                        {
                            DataRow[] aRilevazioniDataRow = aSezioneRilevazioniDataTable.Select("RILEVAZIONE_ID = '" + RILEVAZIONE_ID + "'");
                            // Exactly one survey row must match here, while the single-sheet
                            // export takes the first of any matches. No match or several matches
                            // leave the cell empty.
                            if (aRilevazioniDataRow.Length == 1)
                                aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_VALORE;
                        }
                    }
                    // One data source per section table, in the same order as aXmlNodeListTablix.
                    aReportDataSourceList.Add(new Microsoft.Reporting.WinForms.ReportDataSource(aSezioneXmlNodeDataSetName.InnerText, aSezioneRilevazioniDataTable));
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Render report to Excel
                System.IO.Stream aStream = new System.IO.MemoryStream();
                // The definition now holds one table and one data set per section, and each
                // section's data source was added above.
                aXmlDocument.Save(aStream);
                Microsoft.Reporting.WinForms.ReportViewer aReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(aStream, null, aReportDataSourceList, ref aReportViewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                byte[] aByteArray = null;
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.Excel, aReportViewer, out aByteArray, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The file at thePathSaveFile is created or overwritten with the rendered bytes.
                System.IO.File.WriteAllBytes(thePathSaveFile, aByteArray);

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // This final EndProgress always runs, even after a stop request ended the progress
                // earlier.
                theProgressManager.EndProgress();

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Same construction as ExportRilevazioniToExcelMultipleSheet: one data set and one table
        /// per section, renamed by section id, with sheet names and per-section survey tables. The
        /// specifications and values come from the TYPED queries instead. Each section table gets
        /// columns typed from the specification's code, and every value row for a matching survey
        /// writes its cell from the VALORE_TIPOn column chosen by the row's own code, empty values
        /// included. The XML fields are still declared as System.String.
        /// </summary>
        public bool ExportRilevazioniToExcelMultipleSheetTyped(IProgressManager theProgressManager, string thePathSaveFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Six steps, one per ProgressAndContinue call below.
                theProgressManager.StartProgress("Esportazione su file Excel", 6);

                // Get sezioni del questionario
                DataTable aSezioni = new DataTable();
                List<SqlParameter> anQueryParameterList = new List<SqlParameter>();
                anQueryParameterList.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // The section list is the same as in the untyped multi-sheet export; the TYPED
                // variants apply only to the specifications and values.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSEZIONIQUESTIONARIO", anQueryParameterList, out aSezioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Get report
                System.Xml.XmlDocument aXmlDocument = new System.Xml.XmlDocument();
                System.IO.Stream stream = null;
                if (!ReportsManager.GetReportStream("RIL_QUESTIONARIO_RILEVAZIONI", out stream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The same report definition is loaded again here, so the untyped and typed
                // exports start from one template.
                aXmlDocument.Load(stream);

                // Get nodes
                System.Xml.XmlNamespaceManager aXmlNameSpaceManager = new System.Xml.XmlNamespaceManager(aXmlDocument.NameTable);
                aXmlNameSpaceManager.AddNamespace("RP", @"http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");
                System.Xml.XmlNode anXmlNodeDataSets = aXmlDocument.SelectSingleNode(@"//RP:DataSets", aXmlNameSpaceManager);
                // The first DataSet serves as template; it is removed after one clone has been
                // made per section.
                System.Xml.XmlNode anXmlNodeDataSet = aXmlDocument.SelectSingleNode(@"//RP:DataSet", aXmlNameSpaceManager);

                #region Aggiunto un DataSet dinamico per ogni sezione
                foreach (DataRow aSezioneRow in aSezioni.Rows)
                {
                    string SEZIONE_ID = aSezioneRow["SEZIONE_ID"].ToString();
                    // The deep clone keeps the template's Fields and rd:DataSetInfo for each
                    // section.
                    System.Xml.XmlNode anXmlNodeDataSetNew = anXmlNodeDataSet.Clone();
                    // Section id "a-b" gives DATASET_SEZIONE_a_b, and the later passes read this
                    // name back.
                    anXmlNodeDataSetNew.Attributes["Name"].Value = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    System.Xml.XmlNode anXmlNodeDataSetName = null;
                    System.Xml.XmlNode anXmlNodeDataTableName = null;
                    // Designer children are matched by their prefixed name, rd:DataSetName and
                    // rd:TableName.
                    foreach (System.Xml.XmlNode anXmlNode in anXmlNodeDataSetNew.ChildNodes)
                        if (anXmlNode.Name == "rd:DataSetInfo")
                            foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode.ChildNodes)
                            {
                                if (anXmlNode1.Name == "rd:DataSetName")
                                    anXmlNodeDataSetName = anXmlNode1;
                                if (anXmlNode1.Name == "rd:TableName")
                                    anXmlNodeDataTableName = anXmlNode1;
                            }
                    // Only the designer elements that are present are renamed; missing ones are
                    // not added.
                    if (anXmlNodeDataSetName != null)
                        anXmlNodeDataSetName.InnerText = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    if (anXmlNodeDataTableName != null)
                        anXmlNodeDataTableName.InnerText = "DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_");
                    anXmlNodeDataSets.AppendChild(anXmlNodeDataSetNew);
                }
                // The template leaves the definition here, so later queries see only what remains.
                anXmlNodeDataSets.RemoveChild(anXmlNodeDataSet);
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Aggiunto campi e colonne per le specifiche
                // Listed after the template was removed, so each entry is a DataSet that remains
                // in the definition.
                System.Xml.XmlNodeList aXmlNodeListDataSet = aXmlDocument.SelectNodes(@"//RP:DataSet", aXmlNameSpaceManager);
                for (int i = 0; i < aXmlNodeListDataSet.Count; i++)
                {
                    System.Xml.XmlNode aXmlNodeDataSet = aXmlNodeListDataSet[i];
                    string nome = aXmlNodeDataSet.Attributes["Name"].Value;
                    // A name shorter than 36 characters makes Substring throw. For the names built
                    // above, this takes exactly the section id with underscores.
                    string idSezione = nome.Substring(nome.Length - 36);
                    idSezione = idSezione.Replace("_", "-");

                    // Get sezione
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    // A section that cannot be read ends the export with false.
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // The TYPED specification query for one section. Only the id is used in this
                    // pass; the type code matters when the DataTable is built.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIOTYPED", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Nodi per i campi
                    System.Xml.XmlNode anXmlNodeFields = null;
                    // Fields is searched among the data set's direct children. A data set without
                    // it is left unchanged.
                    foreach (System.Xml.XmlNode anXmlNode in aXmlNodeDataSet.ChildNodes)
                        if (anXmlNode.Name == "Fields")
                            anXmlNodeFields = anXmlNode;
                    if (anXmlNodeFields != null)
                    {
                        foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                        {
                            // Nuovo campo
                            System.Xml.XmlElement anXmlElementField = aXmlDocument.CreateElement("Field", aXmlDocument.DocumentElement.NamespaceURI);
                            System.Xml.XmlAttribute anXmlAttribute = aXmlDocument.CreateAttribute("Name");
                            anXmlAttribute.Value = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                            anXmlElementField.Attributes.Append(anXmlAttribute);
                            System.Xml.XmlElement anXmlElementDataField = aXmlDocument.CreateElement("DataField", aXmlDocument.DocumentElement.NamespaceURI);
                            anXmlElementDataField.InnerText = "SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "");
                            anXmlElementField.AppendChild(anXmlElementDataField);
                            System.Xml.XmlElement anXmlElementTypeName = aXmlDocument.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                            // Even here each field is declared System.String, whatever type its
                            // DataTable column gets later.
                            anXmlElementTypeName.InnerText = "System.String";
                            anXmlElementField.AppendChild(anXmlElementTypeName);
                            anXmlNodeFields.AppendChild(anXmlElementField);
                        }
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Crea le tipologie di tabelle per le sezioni
                System.Xml.XmlNode anXmlNodeBody = aXmlDocument.SelectSingleNode(@"//RP:Body", aXmlNameSpaceManager);
                System.Xml.XmlNode anXmlNodeReportItems = null;
                // Body/ReportItems must exist; a missing Body makes this loop throw.
                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeBody.ChildNodes)
                    if (anXmlNode.Name == "ReportItems")
                        anXmlNodeReportItems = anXmlNode;
                if (anXmlNodeReportItems != null)
                {
                    System.Xml.XmlNode anXmlNodeTablix = null;
                    // When several Tablix elements are present, the last one under ReportItems is
                    // the template.
                    foreach (System.Xml.XmlNode anXmlNode in anXmlNodeReportItems.ChildNodes)
                        if (anXmlNode.Name == "Tablix")
                            anXmlNodeTablix = anXmlNode;
                    if (anXmlNodeTablix != null)
                    {
                        // Counts textboxes across all clones so the renamed boxes keep distinct
                        // suffixes.
                        int indexNodi = 0;
                        // Produces offsets of 1, 3, 5 and so on, one step of 2 per section.
                        int posizioneNodo = -1;
                        foreach (DataRow aSezioneRow in aSezioni.Rows)
                        {
                            posizioneNodo = posizioneNodo + 2;
                            string SEZIONE_ID = aSezioneRow["SEZIONE_ID"].ToString();
                            // The section is read to confirm it can be loaded before its table is
                            // cloned.
                            SEZN aSEZN = new SEZN(); aSEZN.ID_RGD = SEZIONE_ID; if (!aSEZN.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            // The clone takes the section's table name, has its DataSetName text
                            // set through an XPath query on the clone, and is appended to
                            // ReportItems.
                            System.Xml.XmlNode anXmlNodeTablixNew = anXmlNodeTablix.Clone(); anXmlNodeTablixNew.Attributes["Name"].Value = "DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_"); anXmlNodeTablixNew.SelectSingleNode(@"//RP:DataSetName", aXmlNameSpaceManager).InnerText = "DATASET_SEZIONE_" + SEZIONE_ID.Replace("-", "_"); anXmlNodeReportItems.AppendChild(anXmlNodeTablixNew);
                            // When the clone has a Top, its text becomes posizioneNodo cm, for
                            // example 5cm for the third section.
                            System.Xml.XmlNode anXmlNodeTop = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_") + "']/RP:Top", aXmlNameSpaceManager); if (anXmlNodeTop == null) { System.Xml.XmlElement anXmlElementTop = aXmlDocument.CreateElement("Top", aXmlDocument.DocumentElement.NamespaceURI); anXmlElementTop.InnerText = posizioneNodo.ToString() + "cm"; anXmlNodeTablix.AppendChild(anXmlElementTop); } else { anXmlNodeTop.InnerText = posizioneNodo.ToString() + "cm"; }
                            // The first two body rows of the clone are handled as header and
                            // detail rows; a missing row is skipped.
                            System.Xml.XmlNodeList anXmlNodeListTablixRow = aXmlDocument.SelectNodes("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + SEZIONE_ID.Replace("-", "_") + "']/RP:TablixBody/RP:TablixRows/RP:TablixRow", aXmlNameSpaceManager);
                            System.Xml.XmlNode anXmlNodeTablixRow1 = anXmlNodeListTablixRow[0];
                            System.Xml.XmlNode anXmlNodeTablixRow2 = anXmlNodeListTablixRow[1];
                            if (anXmlNodeTablixRow1 != null)
                            {
                                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow1)
                                    if (anXmlNode.Name == "TablixCells")
                                        foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                            if (anXmlNode1.Name == "TablixCell")
                                                foreach (System.Xml.XmlNode anXmlNode2 in anXmlNode1)
                                                    if (anXmlNode2.Name == "CellContents")
                                                        foreach (System.Xml.XmlNode anXmlNode3 in anXmlNode2)
                                                            if (anXmlNode3.Name == "Textbox")
                                                            {
                                                                // The suffix comes from the shared counter: with
                                                                // four boxes per table, the second clone's suffixes
                                                                // start at _5.
                                                                indexNodi++;
                                                                string name = anXmlNode3.Attributes["Name"].Value;
                                                                anXmlNode3.Attributes["Name"].Value = name + "_" + indexNodi.ToString();
                                                            }
                            }
                            if (anXmlNodeTablixRow2 != null)
                            {
                                foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow2)
                                    if (anXmlNode.Name == "TablixCells")
                                        foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                            if (anXmlNode1.Name == "TablixCell")
                                                foreach (System.Xml.XmlNode anXmlNode2 in anXmlNode1)
                                                    if (anXmlNode2.Name == "CellContents")
                                                        foreach (System.Xml.XmlNode anXmlNode3 in anXmlNode2)
                                                            if (anXmlNode3.Name == "Textbox")
                                                            {
                                                                // The detail row continues the count after the
                                                                // header row.
                                                                indexNodi++;
                                                                string name = anXmlNode3.Attributes["Name"].Value;
                                                                anXmlNode3.Attributes["Name"].Value = name + "_" + indexNodi.ToString();
                                                            }
                            }
                        }
                        // The template table is removed after every clone has been made from it.
                        anXmlNodeReportItems.RemoveChild(anXmlNodeTablix);
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                #region Aggiunta campi, colonne e gruppi per le specifiche
                System.Xml.XmlNodeList aXmlNodeListTablix = aXmlDocument.SelectNodes(@"//RP:Tablix", aXmlNameSpaceManager);
                // The counter is shared by all tables, starting with 16 for the first
                // specification of the first table.
                int indexNodi1 = 15;
                for (int i = 0; i < aXmlNodeListTablix.Count; i++)
                {
                    string nome = aXmlNodeListTablix[i].Attributes["Name"].Value;
                    // The id comes back from the table name by the last-36-characters rule, with
                    // underscores turned back into hyphens.
                    string idSezione = nome.Substring(nome.Length - 36);
                    idSezione = idSezione.Replace("_", "-");

                    // Get sezione
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // This pass reads the TYPED specification list again, for the header text and
                    // the field expression of each column.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIOTYPED", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Nodi delle tabelle
                    System.Xml.XmlNodeList anXmlNodeListTablixRow = aXmlDocument.SelectNodes("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixBody/RP:TablixRows/RP:TablixRow", aXmlNameSpaceManager);
                    // The header and detail rows are found by the table's name. Either one may be
                    // null, and the matching block below is then skipped.
                    System.Xml.XmlNode anXmlNodeTablixRow1 = anXmlNodeListTablixRow[0];
                    System.Xml.XmlNode anXmlNodeTablixRow2 = anXmlNodeListTablixRow[1];
                    // Fetched once per table and extended once per specification.
                    System.Xml.XmlNode anXmlNodeColumns = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixBody/RP:TablixColumns", aXmlNameSpaceManager);
                    System.Xml.XmlNode anXmlNodeColumnsMembers = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixColumnHierarchy/RP:TablixMembers", aXmlNameSpaceManager);

                    // Elenco delle specifiche da aggiungere
                    foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                    {
                        // One step per specification, shared by the header and detail names.
                        indexNodi1++;

                        // Nodi della riga1
                        if (anXmlNodeTablixRow1 != null)
                            foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow1)
                                if (anXmlNode.Name == "TablixCells")
                                    if (anXmlNode != null)
                                    {
                                        // Nuovo campo nella pagina
                                        System.Xml.XmlElement anXmlElementDefaultName = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                                        // The header cell matches the untyped version: 2pt
                                        // paddings, CanGrow true and bold literal text.
                                        System.Xml.XmlElement anXmlElementTablixCell1 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCellContents1 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementTextbox1 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCanGrow1 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementStyle1 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingLeft1 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingRight1 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingTop1 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingBottom1 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementParagraphs1 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementParagraph = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRuns1 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRun1 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementValue1 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementRunStyle = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementFontWeight = aXmlDocument.CreateElement("FontWeight", aXmlDocument.DocumentElement.NamespaceURI);

                                        anXmlElementPaddingLeft1.InnerText = "2pt";
                                        anXmlElementPaddingRight1.InnerText = "2pt";
                                        anXmlElementPaddingTop1.InnerText = "2pt";
                                        anXmlElementPaddingBottom1.InnerText = "2pt";

                                        anXmlElementFontWeight.InnerText = "Bold";

                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingLeft1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingRight1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingTop1);
                                        anXmlElementStyle1.AppendChild(anXmlElementPaddingBottom1);

                                        System.Xml.XmlAttribute anXmlAttribute1 = aXmlDocument.CreateAttribute("Name");
                                        // The textbox name and rd:DefaultName share the counter
                                        // value.
                                        anXmlAttribute1.Value = "textbox" + indexNodi1.ToString();
                                        anXmlElementDefaultName.InnerText = "textbox" + indexNodi1.ToString();
                                        anXmlElementCanGrow1.InnerText = "true";
                                        // A DBNull code gives the name alone; otherwise "code -
                                        // name", for example "A1 - Eta".
                                        string aSD_CODICE = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"] == DBNull.Value ? null : aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_CODICE"].ToString();
                                        string aSD_NOME = aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();
                                        if (aSD_CODICE != null)
                                            anXmlElementValue1.InnerText = aSD_CODICE + " - " + aSD_NOME;
                                        else
                                            anXmlElementValue1.InnerText = aSD_NOME;

                                        anXmlElementTextbox1.Attributes.Append(anXmlAttribute1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementDefaultName);
                                        anXmlElementTextbox1.AppendChild(anXmlElementStyle1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementCanGrow1);
                                        anXmlElementTextbox1.AppendChild(anXmlElementParagraphs1);
                                        anXmlElementParagraphs1.AppendChild(anXmlElementParagraph);
                                        anXmlElementParagraph.AppendChild(anXmlElementTextRuns1);
                                        anXmlElementTextRuns1.AppendChild(anXmlElementTextRun1);
                                        anXmlElementTextRun1.AppendChild(anXmlElementValue1);
                                        anXmlElementTextRun1.AppendChild(anXmlElementRunStyle);
                                        anXmlElementRunStyle.AppendChild(anXmlElementFontWeight);

                                        anXmlElementCellContents1.AppendChild(anXmlElementTextbox1);
                                        anXmlElementTablixCell1.AppendChild(anXmlElementCellContents1);
                                        // Appended to each TablixCells child of the header row.
                                        anXmlNode.AppendChild(anXmlElementTablixCell1);
                                    }

                        // Nodi della riga2
                        if (anXmlNodeTablixRow2 != null)
                            foreach (System.Xml.XmlNode anXmlNode in anXmlNodeTablixRow2)
                                if (anXmlNode.Name == "TablixCells")
                                    if (anXmlNode != null)
                                    {
                                        // Nuovo campo nella pagina           
                                        System.Xml.XmlElement anXmlElementDefaultName1 = aXmlDocument.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                                        // The detail cell has no bold style, and its Value reads
                                        // the specification's field.
                                        System.Xml.XmlElement anXmlElementTablixCell2 = aXmlDocument.CreateElement("TablixCell", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCellContents2 = aXmlDocument.CreateElement("CellContents", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementTextbox2 = aXmlDocument.CreateElement("Textbox", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementCanGrow2 = aXmlDocument.CreateElement("CanGrow", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementStyle3 = aXmlDocument.CreateElement("Style", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingLeft2 = aXmlDocument.CreateElement("PaddingLeft", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingRight2 = aXmlDocument.CreateElement("PaddingRight", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingTop2 = aXmlDocument.CreateElement("PaddingTop", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementPaddingBottom2 = aXmlDocument.CreateElement("PaddingBottom", aXmlDocument.DocumentElement.NamespaceURI);

                                        System.Xml.XmlElement anXmlElementParagraphs3 = aXmlDocument.CreateElement("Paragraphs", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementParagraph1 = aXmlDocument.CreateElement("Paragraph", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRuns3 = aXmlDocument.CreateElement("TextRuns", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementTextRun3 = aXmlDocument.CreateElement("TextRun", aXmlDocument.DocumentElement.NamespaceURI);
                                        System.Xml.XmlElement anXmlElementValue2 = aXmlDocument.CreateElement("Value", aXmlDocument.DocumentElement.NamespaceURI);

                                        anXmlElementPaddingLeft2.InnerText = "2pt";
                                        anXmlElementPaddingRight2.InnerText = "2pt";
                                        anXmlElementPaddingTop2.InnerText = "2pt";
                                        anXmlElementPaddingBottom2.InnerText = "2pt";

                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingLeft2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingRight2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingTop2);
                                        anXmlElementStyle3.AppendChild(anXmlElementPaddingBottom2);

                                        System.Xml.XmlAttribute anXmlAttribute3 = aXmlDocument.CreateAttribute("Name");
                                        anXmlAttribute3.Value = "SPECIFICA_" + indexNodi1.ToString();
                                        anXmlElementDefaultName1.InnerText = "SPECIFICA_" + indexNodi1.ToString();
                                        anXmlElementCanGrow2.InnerText = "true";
                                        // Must match the field name that the earlier pass gave
                                        // this specification, SPECIFICA_ plus the id without
                                        // hyphens.
                                        anXmlElementValue2.InnerText = "=Fields!SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", "") + ".Value";

                                        anXmlElementTextbox2.Attributes.Append(anXmlAttribute3);
                                        anXmlElementTextbox2.AppendChild(anXmlElementDefaultName1);
                                        anXmlElementTextbox2.AppendChild(anXmlElementStyle3);
                                        anXmlElementTextbox2.AppendChild(anXmlElementCanGrow2);
                                        anXmlElementTextbox2.AppendChild(anXmlElementParagraphs3);
                                        anXmlElementParagraphs3.AppendChild(anXmlElementParagraph1);
                                        anXmlElementParagraph1.AppendChild(anXmlElementTextRuns3);
                                        anXmlElementTextRuns3.AppendChild(anXmlElementTextRun3);
                                        anXmlElementTextRun3.AppendChild(anXmlElementValue2);

                                        anXmlElementCellContents2.AppendChild(anXmlElementTextbox2);
                                        anXmlElementTablixCell2.AppendChild(anXmlElementCellContents2);
                                        anXmlNode.AppendChild(anXmlElementTablixCell2);
                                    }

                        // Nuova colonna
                        if (anXmlNodeColumns != null)
                        {
                            // The 6cm column and the empty member are added only when
                            // TablixColumns exists for this table.
                            System.Xml.XmlElement anXmlElementTablixColumn = aXmlDocument.CreateElement("TablixColumn", aXmlDocument.DocumentElement.NamespaceURI);
                            System.Xml.XmlElement anXmlElementWidth = aXmlDocument.CreateElement("Width", aXmlDocument.DocumentElement.NamespaceURI);
                            anXmlElementWidth.InnerText = "6cm";
                            anXmlElementTablixColumn.AppendChild(anXmlElementWidth);
                            anXmlNodeColumns.AppendChild(anXmlElementTablixColumn);

                            System.Xml.XmlElement anXmlElementTablixMember1 = aXmlDocument.CreateElement("TablixMember", aXmlDocument.DocumentElement.NamespaceURI);
                            // The column member grows together with the column and the cells added
                            // above.
                            anXmlNodeColumnsMembers.AppendChild(anXmlElementTablixMember1);
                        }
                    }
                    // Nuovo gruppo
                    System.Xml.XmlNode anXmlNodeRowsMembers = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:TablixRowHierarchy/RP:TablixMembers", aXmlNameSpaceManager);
                    // Every Group under the row hierarchy members is renamed after the table, so
                    // each clone's groups get their own names.
                    if (idSezione != null)
                        foreach (System.Xml.XmlNode anXmlNode in anXmlNodeRowsMembers.ChildNodes)
                            if (anXmlNode.Name == "TablixMember")
                                foreach (System.Xml.XmlNode anXmlNode1 in anXmlNode)
                                    if (anXmlNode1.Name == "Group")
                                        anXmlNode1.Attributes["Name"].Value = @"Group_" + nome;

                    // Nome foglio del report excel
                    long POSIZIONE = aSEZN.POSIZION_ING;
                    // The sheet name is "position - title", for example "2 - Anagrafica". It is
                    // overwritten when present and added when missing.
                    System.Xml.XmlNode anXmlNodeReportPage = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:PageName", aXmlNameSpaceManager);
                    if (idSezione != null)
                    {
                        if (anXmlNodeReportPage != null)
                        {
                            anXmlNodeReportPage.InnerText = POSIZIONE.ToString() + " - " + aSEZN.TITOLO_TXG;
                        }
                        else
                        {
                            System.Xml.XmlNode anXmlNodeTablix = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']", aXmlNameSpaceManager);
                            if (anXmlNodeTablix != null)
                            {
                                System.Xml.XmlElement anXmlElementReportPage = aXmlDocument.CreateElement("PageName", aXmlDocument.DocumentElement.NamespaceURI);
                                anXmlElementReportPage.InnerText = POSIZIONE.ToString() + " - " + aSEZN.TITOLO_TXG;
                                anXmlNodeTablix.AppendChild(anXmlElementReportPage);
                            }
                        }
                    }
                }
                #endregion

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Prepara i dati per il report
                List<Microsoft.Reporting.WinForms.ReportDataSource> aReportDataSourceList = new List<Microsoft.Reporting.WinForms.ReportDataSource>();

                // Prepara rilevazioni
                DataTable aQuestionarioRilevazioni = new DataTable();
                List<SqlParameter> anQueryParameterList2 = new List<SqlParameter>();
                anQueryParameterList2.Add(new SqlParameter("@ID_QUESTIONARIO", ID_RGD));
                // The survey rows are read once, and each section table starts as a copy of them.
                if (!SqlServerDriver.ReadCustomTable("RIL_REPORTRILEVAZIONIQUESTIONARIO", anQueryParameterList2, out aQuestionarioRilevazioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Prepara i dati delle sezioni 
                for (int i = 0; i < aXmlNodeListTablix.Count; i++)
                {
                    string nome = aXmlNodeListTablix[i].Attributes["Name"].Value;
                    string idSezione = nome.Substring(nome.Length - 36);
                    idSezione = idSezione.Replace("_", "-");
                    // The data source name is read from the DataSetName written when the table was
                    // cloned.
                    System.Xml.XmlNode aSezioneXmlNodeDataSetName = aXmlDocument.SelectSingleNode("//RP:Tablix[@Name='DATATABLE_SEZIONE_" + idSezione.Replace("-", "_") + "']/RP:DataSetName", aXmlNameSpaceManager);
                    SEZN aSEZN = new SEZN();
                    aSEZN.ID_RGD = idSezione;
                    if (!aSEZN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Get campi delle specifiche descrittive di ogni sezione
                    DataTable aSpecificheDescrittive = new DataTable();
                    List<SqlParameter> anQueryParameterList1 = new List<SqlParameter>();
                    anQueryParameterList1.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // Third read of this section's TYPED specifications, now for the column types.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTSPECIFICHEDESCRITTIVE_SEZIONEQUESTIONARIOTYPED", anQueryParameterList1, out aSpecificheDescrittive, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Each section gets its own copy of the survey rows, so its typed columns stay
                    // local to it.
                    DataTable aSezioneRilevazioniDataTable = aQuestionarioRilevazioni.Copy();
                    foreach (DataRow aSpecificheDescrittiveRow in aSpecificheDescrittive.Rows)
                    {
                        // A DBNull type code throws InvalidCastException here and ends the export.
                        long aDataColumnType = Convert.ToInt64(aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_TIPO"]);
                        System.Type aType = null;
                        // Code 1 maps to string, 2 to long, 3 and 4 to decimal, 5 and 6 to string;
                        // any other code leaves aType null.
                        switch (aDataColumnType)
                        {
                            case 1:
                                aType = typeof(string);
                                break;
                            case 2:
                                aType = typeof(long);
                                break;
                            case 3:
                            case 4:
                                aType = typeof(decimal);
                                break;
                            case 5:
                            case 6:
                                aType = typeof(string);
                                break;
                        }
                        // The column name matches this section's field name, SPECIFICA_ plus the
                        // id without hyphens.
                        aSezioneRilevazioniDataTable.Columns.Add("SPECIFICA_" + aSpecificheDescrittiveRow["SPECIFICA_DESCRITTIVA_ID"].ToString().Replace("-", ""), aType);
                    }

                    // Get valori delle specifiche per sezione
                    DataTable aValoriSpecifiche = new DataTable();
                    List<SqlParameter> anQueryParameterList3 = new List<SqlParameter>();
                    anQueryParameterList3.Add(new SqlParameter("@ID_SEZIONE", aSEZN.ID_RGD));
                    // Each row must carry SPECIFICA_DESCRITTIVA_TIPO and VALORE_TIPO1 to
                    // VALORE_TIPO6, which are read below.
                    if (!SqlServerDriver.ReadCustomTable("RIL_REPORTVALORISPECIFICHE_SEZIONEQUESTIONARIOTYPED", anQueryParameterList3, out aValoriSpecifiche, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow aValoriSpecificheRow in aValoriSpecifiche.Rows)
                    {
                        string VALORESPECIFICA_ID = aValoriSpecificheRow["SPECIFICA_ID"].ToString();
                        string SPECIFICA_DESCRITTIVA_ID = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_ID"].ToString();
                        string RILEVAZIONE_ID = aValoriSpecificheRow["RILEVAZIONE_ID"].ToString();
                        string SPECIFICA_DESCRITTIVA_NOME = aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_NOME"].ToString();

                        // The row's own type code picks which typed value is written.
                        long SPECIFICA_DESCRITTIVA_TIPO = Convert.ToInt64(aValoriSpecificheRow["SPECIFICA_DESCRITTIVA_TIPO"]);
                        // A DBNull VALORE_TIPO1 becomes an empty string through DBNull.ToString.
                        string VALORESPECIFICA_TIPO1 = aValoriSpecificheRow["VALORE_TIPO1"] == null ? null : aValoriSpecificheRow["VALORE_TIPO1"].ToString();
                        // All typed values are read up front for every row, regardless of the
                        // type code. DBNull gives the default value.
                        long VALORESPECIFICA_TIPO2 = aValoriSpecificheRow["VALORE_TIPO2"] == DBNull.Value ? 0L : Convert.ToInt64(aValoriSpecificheRow["VALORE_TIPO2"]);
                        // A DBNull decimal is read as 0, so the cell shows 0 instead of staying
                        // empty.
                        decimal VALORESPECIFICA_TIPO3 = aValoriSpecificheRow["VALORE_TIPO3"] == DBNull.Value ? 0m : Convert.ToDecimal(aValoriSpecificheRow["VALORE_TIPO3"]);
                        decimal VALORESPECIFICA_TIPO4 = aValoriSpecificheRow["VALORE_TIPO4"] == DBNull.Value ? 0m : Convert.ToDecimal(aValoriSpecificheRow["VALORE_TIPO4"]);
                        // A DBNull flag is read as false and later written as No.
                        bool VALORESPECIFICA_TIPO5 = aValoriSpecificheRow["VALORE_TIPO5"] == DBNull.Value ? false : Convert.ToBoolean(aValoriSpecificheRow["VALORE_TIPO5"]);
                        string VALORESPECIFICA_TIPO6 = aValoriSpecificheRow["VALORE_TIPO6"] == null ? null : aValoriSpecificheRow["VALORE_TIPO6"].ToString();
                        // Every value row is applied, and only the first survey row with this id
                        // is written. Unlike the untyped multi-sheet export, several matching rows
                        // do not block the write.
                        DataRow[] aRilevazioniDataRow = aSezioneRilevazioniDataTable.Select("RILEVAZIONE_ID = '" + RILEVAZIONE_ID + "'");
                        if (aRilevazioniDataRow.Length > 0)
                        {
                            // Type codes outside 1 to 6 write nothing.
                            switch (SPECIFICA_DESCRITTIVA_TIPO)
                            {
                                case 1:
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO1;
                                    break;
                                case 2:
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO2;
                                    break;
                                case 3:
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO3;
                                    break;
                                case 4:
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO4;
                                    break;
                                case 5:
                                    // Code 5 becomes the text Sì or No, so a long or decimal type
                                    // never reaches this column.
                                    if (VALORESPECIFICA_TIPO5)
                                        aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = "Sì";
                                    else
                                        aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = "No";
                                    break;
                                case 6:
                                    aRilevazioniDataRow[0]["SPECIFICA_" + SPECIFICA_DESCRITTIVA_ID.Replace("-", "")] = VALORESPECIFICA_TIPO6;
                                    break;
                            }
                        }
                    }
                    // Added in the order of aXmlNodeListTablix, and named by the table's
                    // DataSetName.
                    aReportDataSourceList.Add(new Microsoft.Reporting.WinForms.ReportDataSource(aSezioneXmlNodeDataSetName.InnerText, aSezioneRilevazioniDataTable));
                }

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // Render report to Excel
                System.IO.Stream aStream = new System.IO.MemoryStream();
                // The edited definition, with every section table and data set, is saved to the
                // stream that the viewer reads.
                aXmlDocument.Save(aStream);
                Microsoft.Reporting.WinForms.ReportViewer aReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(aStream, null, aReportDataSourceList, ref aReportViewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                byte[] aByteArray = null;
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.Excel, aReportViewer, out aByteArray, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The file at thePathSaveFile is created or overwritten.
                System.IO.File.WriteAllBytes(thePathSaveFile, aByteArray);  

                // Stop progress
                if (!theProgressManager.ProgressAndContinue())
                    theProgressManager.EndProgress();

                // This final EndProgress always runs, even when a stop request ended the progress
                // earlier.
                theProgressManager.EndProgress();

                // True means the file was written. A stop request does not make the method return
                // false.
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
