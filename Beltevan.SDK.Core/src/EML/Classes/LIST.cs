/*
 * Holds one mailing list row and turns it into candidate email sends. GetListaPotenzialiInvii
 * calls GetDataTableContatti, which reads the list's rules and its extra contact types. It then
 * builds one SQL statement that is a UNION of an empty base select, rule-filtered branches over
 * all contacts, and branches over contacts linked to the list, and runs it with one shared
 * parameter list. Every branch builder walks the same ordered contact-type list, so the extra
 * columns line up by position. The rows are then split by their ORIGINE tag and filtered by the
 * list's boolean email fields into INVI entries. OnBeforeDelete removes the child rows that refer
 * to the list before the list row goes.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.ServiceModel.Configuration;
using Beltevan.SDK.Core.Modules.EML.Queries;
using System.Runtime.Remoting.Messaging;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	using Beltevan.SDK.Core.Platform.Data;

	/// <summary>
	/// A mailing list. The SNG flags choose which of the three email slots are used for each kind
	/// of recipient: person, relation, company and the mixed combinations.
	/// </summary>
	[TableBinding("MDL_EML_LIST")]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-LIST")]
	public class LIST : BoundEntity
	{
		/// <summary>
		/// When true, an ORIGINE "P" row whose person has a name, a surname and a non-empty
		/// PERSONA_EMAIL3 adds one send to that address. Like the other two person flags, it also
		/// makes GetDataTableContatti build the person branches of the recipient query.
		/// </summary>
		[FieldBinding("EMLPERS3_SNG", null, true, true, "Email 3 del Contatto Persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN3366MD")]
		public Boolean EMLPERS3_SNG;
		/// <summary>
		/// When true, an ORIGINE "AR" row adds a send to RAPPORTO_EMAIL3, the third relation slot
		/// of a person reached from a company. Any of the three AZRP flags is enough to build both
		/// AR branches of the query.
		/// </summary>
		[FieldBinding("EMLAZRP3_SNG", null, true, true, "Email 3 del Contatto Azienda del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN6376AD")]
		public Boolean EMLAZRP3_SNG;
		/// <summary>
		/// The C# field has one underscore while the bound column is EMLRAPP__SNG. The binding
		/// attribute, not the field name, decides the column. When true, an ORIGINE "PR" row adds a
		/// send to RAPPORTO_EMAIL1, provided person name, surname and company name are filled.
		/// </summary>
		[FieldBinding("EMLRAPP__SNG", null, true, true, "Email 1 del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN0366MD")]
		public Boolean EMLRAPP_SNG;
		/// <summary>
		/// When true, an ORIGINE "A" row adds a send to AZIENDA_EMAIL1. Company sends need only a
		/// non-empty company name, with no person name check, because "A" rows carry no person.
		/// </summary>
		[FieldBinding("EMLAZND1_SNG", null, true, true, "Email 1 del Contatto Azienda")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN7366MD")]
		public Boolean EMLAZND1_SNG;
		/// <summary>
		/// Second company slot for ORIGINE "A" rows. Any one of the three AZND flags is enough to
		/// build both company branches, static and dynamic, of the recipient query.
		/// </summary>
		[FieldBinding("EMLAZND2_SNG", null, true, true, "Email 2 del Contatto Azienda")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN2366MD")]
		public Boolean EMLAZND2_SNG;
		/// <summary>
		/// When true, an ORIGINE "P" row with name, surname and a non-empty PERSONA_EMAIL1 adds one
		/// send. With all three person flags false, person rows can still add sends through "PP"
		/// extra columns if such a type exists.
		/// </summary>
		[FieldBinding("EMLPERS1_SNG", null, true, true, "Email 1 del Contatto Persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN9366MD")]
		public Boolean EMLPERS1_SNG;
		/// <summary>
		/// When true, an ORIGINE "AP" row adds a send to PERSONA_EMAIL2. That is the second own
		/// address of a person related to a company that is on the list or found by the rules.
		/// </summary>
		[FieldBinding("EMLAZPE2_SNG", null, true, true, "Email 2 del Contatto Azienda della persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN8376AD")]
		public Boolean EMLAZPE2_SNG;
		/// <summary>
		/// When true, an ORIGINE "PA" row adds a send to AZIENDA_EMAIL2. This is the second address
		/// of the company a listed or rule-matched person is related to, sent under that person's
		/// name.
		/// </summary>
		[FieldBinding("EMLPEAZ2_SNG", null, true, true, "Email 2 del Contatto Persona aziendale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN2376AD")]
		public Boolean EMLPEAZ2_SNG;
		/// <summary>
		/// First person slot for ORIGINE "AP" rows. Any of the three AZPE flags is enough to build
		/// both AP branches of the query.
		/// </summary>
		[FieldBinding("EMLAZPE1_SNG", null, true, true, "Email 1 del Contatto Azienda della persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN7376AD")]
		public Boolean EMLAZPE1_SNG;
		/// <summary>
		/// GetSummary returns this value unchanged as the summary text, so a null name gives a null
		/// summary.
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN2366LD")]
		public String NOME_TXG;
		[FieldBinding("PUBBLICA_SNG", null, true, true, "Pubblica")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN3366LD")]
		public Boolean PUBBLICA_SNG;
		/// <summary>
		/// Third company slot for ORIGINE "PA" rows. Any of the three PEAZ flags is enough to build
		/// both PA branches.
		/// </summary>
		[FieldBinding("EMLPEAZ3_SNG", null, true, true, "Email 3 del Contatto Persona aziendale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN3376AD")]
		public Boolean EMLPEAZ3_SNG;
		/// <summary>
		/// Second relation slot for ORIGINE "AR" rows. The address in that slot is chosen in SQL:
		/// the company's EMAIL2 when the relation's COLEML2A_SNG is 1, otherwise the relation's own
		/// EMAIL2.
		/// </summary>
		[FieldBinding("EMLAZRP2_SNG", null, true, true, "Email 2 del Contatto Azienda del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN5376AD")]
		public Boolean EMLAZRP2_SNG;
		/// <summary>
		/// First relation slot for ORIGINE "AR" rows. The slot holds the relation's EMAIL____EML
		/// unless its COLEML1A_SNG is 1, in which case it holds the company's EMAIL1.
		/// </summary>
		[FieldBinding("EMLAZRP1_SNG", null, true, true, "Email 1 del Contatto Azienda del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN4376AD")]
		public Boolean EMLAZRP1_SNG;
		/// <summary>
		/// Third company slot for ORIGINE "A" rows. As with the other slots, nothing checks that
		/// its address differs from the first two.
		/// </summary>
		[FieldBinding("EMLAZND3_SNG", null, true, true, "Email 3 del Contatto Azienda")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN1366MD")]
		public Boolean EMLAZND3_SNG;
		/// <summary>
		/// When true, an ORIGINE "PA" row adds a send to AZIENDA_EMAIL1, provided the person's name
		/// and surname and the company name are all filled.
		/// </summary>
		[FieldBinding("EMLPEAZ1_SNG", null, true, true, "Email 1 del Contatto Persona aziendale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN1376AD")]
		public Boolean EMLPEAZ1_SNG;
		/// <summary>
		/// The creation date is filled by the database default and is not written by the binding.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("XN1366LD")]
		public DateTime? REGDATA_DTR;
		/// <summary>
		/// Second person slot for ORIGINE "P" rows. Any of the three PERS flags is enough to build
		/// both person branches.
		/// </summary>
		[FieldBinding("EMLPERS2_SNG", null, true, true, "Email 2 del Contatto Persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN8366MD")]
		public Boolean EMLPERS2_SNG;
		/// <summary>
		/// Third person slot for ORIGINE "AP" rows, read from the related person's own EMAIL3.
		/// </summary>
		[FieldBinding("EMLAZPE3_SNG", null, true, true, "Email 3 del Contatto Azienda della persona")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN9376AD")]
		public Boolean EMLAZPE3_SNG;
		[FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("TN4366SD")]
		public String DESCRIZ_TXG;
		/// <summary>
		/// Second relation slot for ORIGINE "PR" rows. Any of the three RAPP flags is enough to
		/// build both PR branches.
		/// </summary>
		[FieldBinding("EMLRAPP2_SNG", null, true, true, "Email 2 del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ZN0366PD")]
		public Boolean EMLRAPP2_SNG;
		/// <summary>
		/// Third relation slot for ORIGINE "PR" rows. Its address is resolved in SQL through
		/// COLEML3A_SNG in the same way as the first two slots.
		/// </summary>
		[FieldBinding("EMLRAPP3_SNG", null, true, true, "Email 3 del Rapporto Professionale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ZN1366PD")]
		public Boolean EMLRAPP3_SNG;




        /// <summary>
        /// The summary is simply the list name. NOME_TXG may be null, in which case a null summary
        /// is returned with success.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				// No query runs here, so the transaction argument is never used. The value is the
				// field as held in memory, whether or not it has been saved.
				theSummaryText = this.NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				// The failure path follows the same contract as the other methods of this class:
				// false, an error built from the exception, and a null output.
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// The child rows that refer to this list are deleted inside the caller's transaction
		/// before the list itself. An error from any of them stops the delete and is returned as
		/// the error message.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) 
		{
			// Each child delete is checked in turn. A false result becomes an
			// ErrorMessageException, so the single catch below handles every failure the same way,
			// and later deletes are not attempted once one fails.
			try
			{
                // SELI rows are matched on their IDLISTA__UID column against this list's id and
                // removed inside the caller's transaction. They go first in the sequence.
                SELI theSELI = new SELI();
                if (!theSELI.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDLISTA__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // The list's rules are removed next, through the same parent reference and the
                // same transaction.
                RULE theRULE = new RULE();
                if (!theRULE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDLISTA__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // LICO rows are the contact links that the static query branches join on
                // IDLISTA__UID. They are deleted here so no link points at a removed list.
                LICO theLICO = new LICO();
                if (!theLICO.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDLISTA__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                LITC theLITC = new LITC();
                // LITC points to the list through a column spelled differently from the other
                // three child tables.
                if (!theLITC.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDLIST___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The base class delete runs only after all four child deletes have succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex)
			{
				// Deletes that already ran stay inside the caller's transaction. Returning false
				// leaves it to the caller whether that transaction is rolled back.
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}


       /// <summary>
       /// Turns each result row into zero or more INVI entries. It makes one entry for each email
       /// flag that is set and each extra contact column that has a value. No duplicate check is
       /// made, so the same address can appear more than once. New entries are appended to the
       /// caller's list, which must not be null.
       /// </summary>
       public bool GetListaPotenzialiInvii(ref List<INVI> theListaPotenzialiInvii, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Set at once so the success path returns no error. The helper call below assigns
                // it again through its out parameter in any case.
                theErrorMessage = null;


                List<object[]> _theListaTipiContatto = null;
                // Both locals are overwritten by the out parameters of GetDataTableContatti. The
                // empty table created here is never read.
                DataTable _theDataTableContatti = new DataTable();



                // The flag is false, so ORIGINE "P" rows carry no company data and person sends
                // never set AZIENDA_DNM.
                if (!this.GetDataTableContatti(false,out _theDataTableContatti, out _theListaTipiContatto, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);



                // Each row is one contact seen from one point of view, and ORIGINE tells which
                // branch produced it. A row adds zero to three sends from the fixed slots, plus
                // one for each matching extra column that holds a value.
                foreach (DataRow _row in _theDataTableContatti.Rows)
                {
                    // ToString on a DBNull value gives an empty string. The null tests below
                    // therefore never succeed for database values, and the empty-string tests do
                    // the filtering.
                    string _IDCONT_UID = _row["ID_______RGD"].ToString();
                    // TIPO is the contact type code selected by the branch. It is copied unchanged
                    // to every send made from this row.
                    string _TIPOCONTATTO = _row["TIPO"].ToString();
                    // ORIGINE is the literal tag written by each branch: "P", "PR", "PA", "A",
                    // "AR" or "AP". The six blocks below test it with separate ifs, and one row
                    // can match only one of them.
                    string _ORIGINE = _row["ORIGINE"].ToString();

                    // The descriptive fields are read once per row and copied into whichever sends
                    // the row produces. The company-only block ignores the person ones, and the
                    // person block ignores the company ones.
                    string _PERSONA_TITOLO = _row["PERSONA_TITOLO"].ToString();
                    string _PERSONA_NOME = _row["PERSONA_NOME"].ToString();
                    string _PERSONA_COGNOME = _row["PERSONA_COGNOME"].ToString();
                    string _RAPPORTO_QUALIFICA = _row["RAPPORTO_QUALIFICA"].ToString();
                    string _RAPPORTO_SETTORE = _row["RAPPORTO_SETTORE"].ToString();
                    string _AZIENDA_NOME = _row["AZIENDA_NOME"].ToString();
                    string _AZIENDA_CITTA = _row["AZIENDA_CITTA"].ToString();


                    // Of these nine address columns, each branch fills one group of three and
                    // returns NULL for the other six. Each block below therefore reads only its
                    // own group.
                    string _PERSONA_EMAIL1 = _row["PERSONA_EMAIL1"].ToString();
                    string _PERSONA_EMAIL2 = _row["PERSONA_EMAIL2"].ToString();
                    string _PERSONA_EMAIL3 = _row["PERSONA_EMAIL3"].ToString();

                    string _AZIENDA_EMAIL1 = _row["AZIENDA_EMAIL1"].ToString();
                    string _AZIENDA_EMAIL2 = _row["AZIENDA_EMAIL2"].ToString();
                    string _AZIENDA_EMAIL3 = _row["AZIENDA_EMAIL3"].ToString();

                    string _RAPPORTO_EMAIL1 = _row["RAPPORTO_EMAIL1"].ToString();
                    string _RAPPORTO_EMAIL2 = _row["RAPPORTO_EMAIL2"].ToString();
                    string _RAPPORTO_EMAIL3 = _row["RAPPORTO_EMAIL3"].ToString();


                    // Persona
                    if (_ORIGINE == "P")
                    {


                        // Example: a "P" row with EMLPERS1_SNG and EMLPERS3_SNG true,
                        // PERSONA_EMAIL1 filled and PERSONA_EMAIL3 empty yields one send. A
                        // missing name or surname blocks every person send of the row, whatever
                        // the flags say.
                        if (EMLPERS1_SNG==true && _PERSONA_EMAIL1 != null && _PERSONA_EMAIL1 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "")
                        {
                            INVI _INVI = new INVI();
                            // Person sends get address, name, surname and title only. Company,
                            // city, qualification and sector are not set on the entry in this
                            // block.
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL1;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Same test as the first slot, applied to PERSONA_EMAIL2 and its own flag.
                        if (EMLPERS2_SNG == true && _PERSONA_EMAIL2 != null && _PERSONA_EMAIL2 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL2;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third person slot. The three tests are independent, so the same address
                        // stored in two slots gives two identical sends.
                        if (EMLPERS3_SNG == true && _PERSONA_EMAIL3 != null && _PERSONA_EMAIL3 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL3;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }


                          // Every row has all the extra columns, because every branch emits one
                          // for each contact type. Only the types whose APPLICAB code belongs to
                          // this origin are read here. In other branches those columns are NULL.
                          foreach (object[] _object in _theListaTipiContatto)
                        {

                            // These casts depend on the LITC, RCON, TCON order used when the list
                            // is filled in GetDataTableContatti.
                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            if (_LITC.APPLICAB_TXC == "PP")
                            {
                                // The column name is rebuilt with the same pattern used in the
                                // query, but without the brackets, since DataRow looks up columns
                                // by their plain name.
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                // An extra column counts only when it is neither DBNull nor empty.
                                // The same name requirements as for the fixed emails apply.
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "")
                                {
                                    // Extra sends are not gated by any list flag. A "PP" column
                                    // with a value is enough, given name and surname, so such a
                                    // type adds sends even when all three person flags are false.
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.DESTNOME_NOM = _PERSONA_NOME;
                                    _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                                    _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }

                        }



                    }



                    // Posto di lavoro
                    if (_ORIGINE == "PR")
                    {


                        // Relation sends need the company name as well as name and surname. If all
                        // three RAPP flags are false, a PR row can add sends only through the
                        // extra-column loop below.
                        if (EMLRAPP_SNG == true && _RAPPORTO_EMAIL1 != null && _RAPPORTO_EMAIL1 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL1;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            // Unlike person sends, relation sends also carry company name and city
                            // and the relation's qualification and sector.
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Second relation slot. Its address was resolved in SQL as either the
                        // company's EMAIL2 or the relation's own EMAIL2.
                        if (EMLRAPP2_SNG == true && _RAPPORTO_EMAIL2 != null && _RAPPORTO_EMAIL2 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL2;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third relation slot, tested under the same name and company
                        // requirements.
                        if (EMLRAPP3_SNG == true && _RAPPORTO_EMAIL3 != null && _RAPPORTO_EMAIL3 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL3;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }


                        foreach (object[] _object in _theListaTipiContatto)
                        {

                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            // The "PR" rows are checked against "PI" columns. The PR query
                            // branches emit only NULL for every extra column, so this test never
                            // finds a value.
                            if (_LITC.APPLICAB_TXC == "PI")
                            {
                                // The column name is built from the same three codes as in the
                                // query builders, so it matches the alias they produced.
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                                {
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.DESTNOME_NOM = _PERSONA_NOME;
                                    _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                                    _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                                    _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                                    _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                                    _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                                    _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }
                        }


                    }






                    // Persona azienda
                    if (_ORIGINE == "PA")
                    {


                        // A "PA" row describes the company that a listed or rule-matched person is
                        // related to. The address is the company's AZIENDA_EMAIL1, while the name
                        // fields are the person's.
                        if (EMLPEAZ1_SNG == true && _AZIENDA_EMAIL1 != null && _AZIENDA_EMAIL1 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL1;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Second company slot for PA rows, under the same required fields.
                        if (EMLPEAZ2_SNG == true && _AZIENDA_EMAIL2 != null && _AZIENDA_EMAIL2 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL2;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third company slot for PA rows.
                        if (EMLPEAZ3_SNG == true && _AZIENDA_EMAIL3 != null && _AZIENDA_EMAIL3 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL3;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }


                        foreach (object[] _object in _theListaTipiContatto)
                        {

                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            // The "PA" extra values in these rows come from the company record,
                            // because both PA branches join the extra contact table on the company
                            // id.
                            if (_LITC.APPLICAB_TXC == "PA")
                            {
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                                {
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.DESTNOME_NOM = _PERSONA_NOME;
                                    _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                                    _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                                    _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                                    _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                                    _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                                    _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }
                        }


                    }




                    // Azienda
                    if (_ORIGINE == "A")
                    {


                        // Company sends require only a company name. Person name, surname and
                        // title are not set on the entry, since an "A" row carries them as NULL.
                        if (EMLAZND1_SNG == true && _AZIENDA_EMAIL1 != null && _AZIENDA_EMAIL1 != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL1;
                            // Company name and city are the only descriptive fields set on a
                            // company send.
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Second company slot, tested with the same single name requirement.
                        if (EMLAZND2_SNG == true && _AZIENDA_EMAIL2 != null && _AZIENDA_EMAIL2 != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL2;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third company slot. As elsewhere, an address repeated in two slots gives
                        // two sends.
                        if (EMLAZND3_SNG == true && _AZIENDA_EMAIL3 != null && _AZIENDA_EMAIL3 != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _AZIENDA_EMAIL3;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }


                        foreach (object[] _object in _theListaTipiContatto)
                        {

                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            // Only "AA" types are joined for company rows, and they are joined to
                            // the company record itself.
                            if (_LITC.APPLICAB_TXC == "AA")
                            {
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                // As in the fixed company slots, only the company name is required
                                // here.
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                                {
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                                    _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }

                        }


                    }




                    // Dipendente
                    if (_ORIGINE == "AR")
                    {


                        // An "AR" row is a person reached from a company. The address comes from
                        // the relation slot, and IDCONT_UID is the person's id, because both AR
                        // branches select the person id as ID_______RGD.
                        if (EMLAZRP1_SNG == true && _RAPPORTO_EMAIL1 != null && _RAPPORTO_EMAIL1 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL1;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Second relation slot for AR rows.
                        if (EMLAZRP2_SNG == true && _RAPPORTO_EMAIL2 != null && _RAPPORTO_EMAIL2 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL2;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third relation slot for AR rows.
                        if (EMLAZRP3_SNG == true && _RAPPORTO_EMAIL3 != null && _RAPPORTO_EMAIL3 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _RAPPORTO_EMAIL3;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }



                        // AR query branches emit only NULL for the extra columns, so the "AR" test
                        // below finds no value in the rows they produce.
                        foreach (object[] _object in _theListaTipiContatto)
                        {

                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            if (_LITC.APPLICAB_TXC == "AR")
                            {
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                                {
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.DESTNOME_NOM = _PERSONA_NOME;
                                    _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                                    _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                                    _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                                    _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                                    _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                                    _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }
                        }


                    }





                    // Azienda Persona
                    if (_ORIGINE == "AP")
                    {


                        // An "AP" row is a person reached from a company. It is sent to the
                        // person's own PERSONA_EMAIL1 rather than to a relation address.
                        if (EMLAZPE1_SNG == true && _PERSONA_EMAIL1 != null && _PERSONA_EMAIL1 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL1;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Second person slot for AP rows, with person and company names required.
                        if (EMLAZPE2_SNG == true && _PERSONA_EMAIL2 != null && _PERSONA_EMAIL2 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL2;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }

                        // Third person slot for AP rows.
                        if (EMLAZPE3_SNG == true && _PERSONA_EMAIL3 != null && _PERSONA_EMAIL3 != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                        {
                            INVI _INVI = new INVI();
                            _INVI.DESTMAIL_EML = _PERSONA_EMAIL3;
                            _INVI.DESTNOME_NOM = _PERSONA_NOME;
                            _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                            _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                            _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                            _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                            _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                            _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                            _INVI.IDCONT_UID = _IDCONT_UID;
                            _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                            theListaPotenzialiInvii.Add(_INVI);
                        }


                        foreach (object[] _object in _theListaTipiContatto)
                        {

                            LITC _LITC = (LITC)_object[0];
                            RCON _RCON = (RCON)_object[1];
                            TCON _TCON = (TCON)_object[2];

                            // Both AP branches join AP extra values to the person record, so this
                            // reads the related person's extra addresses.
                            if (_LITC.APPLICAB_TXC == "AP")
                            {
                                string _COLONNA = _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC;
                                if (_row[_COLONNA] != DBNull.Value && _row[_COLONNA].ToString() != "" && _PERSONA_NOME != null && _PERSONA_NOME != "" && _PERSONA_COGNOME != null && _PERSONA_COGNOME != "" && _AZIENDA_NOME != null && _AZIENDA_NOME != "")
                                {
                                    INVI _INVI = new INVI();
                                    _INVI.DESTMAIL_EML = _row[_COLONNA].ToString();
                                    _INVI.DESTNOME_NOM = _PERSONA_NOME;
                                    _INVI.DESTCOGN_COG = _PERSONA_COGNOME;
                                    _INVI.DESTTITL_TXG = _PERSONA_TITOLO;
                                    _INVI.AZIENDA_DNM = _AZIENDA_NOME;
                                    _INVI.AZCITTA_CIT = _AZIENDA_CITTA;
                                    _INVI.DESTQUAL_TXG = _RAPPORTO_QUALIFICA;
                                    _INVI.DESTSETT_TXG = _RAPPORTO_SETTORE;
                                    _INVI.IDCONT_UID = _IDCONT_UID;
                                    _INVI.TIPOCONTATTO = _TIPOCONTATTO;
                                    theListaPotenzialiInvii.Add(_INVI);
                                }
                            }
                        }


                    }






                }






                // Reaching here means every row was processed. The caller's list may still be
                // unchanged if no row met any condition.
                return true;

            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // Because the list is passed by ref, a failure leaves the caller's variable set to
                // null and drops any entries already added.
                theListaPotenzialiInvii = null;
                return false;
            }
        }






        /// <summary>
        /// Builds and runs the recipient query. When theMostraDatiAziendaPerPersone is true,
        /// ORIGINE "P" rows also carry the company data of the person's relation. On success it
        /// returns the rows and the list of contact types used to name the extra columns. On
        /// failure both outputs are null and the error is returned.
        /// </summary>
        public bool GetDataTableContatti(bool theMostraDatiAziendaPerPersone,out DataTable theDataTableContatti, out List<Object[]> theListaTipiContatto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // This empty table is replaced by the query result. On failure the catch sets the
                // output to null instead.
                theDataTableContatti = new DataTable();




                // Estrazione delle regole associate a questa lista
                RULE _RULE = new RULE();
                // The rules are read through a parent reference on IDLISTA__UID, and no
                // transaction is passed to the read.
                DataTable _theDataTable = new DataTable();

                // The rules are read first. Their conditions are built only after the contact
                // types are known, but they do not depend on those types.
                if (!_RULE.Read(new ParentReference(this, "IDLISTA__UID"), _theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);



                // The list starts empty, so a list with no extra contact types gives queries with
                // no extra columns at all.
                theListaTipiContatto = new List<object[]>();

                // Estrazione elenco tipi contatto necessari per comporre la tabella

                DataTable theLITCDataTable = null;

                // The list's contact types are read through a query ordered by id. That order
                // fixes the order of the extra columns in every branch of the query.
                SqlQueryBase _query = new Modules.EML.Queries.LISTTIPICONTATTOORDERBYIDE() { INPUT_ID_LISTA = { Value = this.ID_RGD } };
                // The query object receives the list id through its INPUT_ID_LISTA parameter and
                // returns the LITC rows used below.
                if (!SqlServerDriver.ReadCustomTable(_query, out theLITCDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);




                // All six presence flags start false and only the loop below sets them. Without
                // extra types, the email fields alone choose which branches are built.
                bool _PRESENZA_PP = false;
                bool _PRESENZA_PI = false;
                bool _PRESENZA_PA = false;
                bool _PRESENZA_AA = false;
                bool _PRESENZA_AR = false; // Dipendente
                bool _PRESENZA_AP = false; // Azienda-Persona

                // Each row gives one extra contact type. Its TCON and then its RCON are read one
                // at a time, so a failed read stops the whole method through the outer catch.
                foreach (DataRow theDataRow in theLITCDataTable.Rows)
                {

                    // A new LITC is created for each row, so every array keeps its own instance.
                    // Reusing one would make every entry describe the last row.
                    LITC _LITC = new LITC();
                    _LITC.LoadFromDataRow(theDataRow);

                    // These flags record which applicability codes appear at least once. They
                    // decide which branches are built even when no email flag for that branch is
                    // set.
                    if (_LITC.APPLICAB_TXC == "PP" && !_PRESENZA_PP) _PRESENZA_PP = true;
                    if (_LITC.APPLICAB_TXC == "PI" && !_PRESENZA_PI) _PRESENZA_PI = true;
                    if (_LITC.APPLICAB_TXC == "PA" && !_PRESENZA_PA) _PRESENZA_PA = true;
                    if (_LITC.APPLICAB_TXC == "AA" && !_PRESENZA_AA) _PRESENZA_AA = true;
                    if (_LITC.APPLICAB_TXC == "AR" && !_PRESENZA_AR) _PRESENZA_AR = true;
                    if (_LITC.APPLICAB_TXC == "AP" && !_PRESENZA_AP) _PRESENZA_AP = true;

                    // Each LITC points to a TCON, and each TCON to an RCON. Both are read by id
                    // one at a time, so every extra type costs two more reads.
                    TCON _TCON = new TCON();
                    _TCON.ID_RGD = _LITC.IDTCON_UID;
                    // A failing TCON read throws, so one unreadable extra type makes the whole
                    // method fail rather than skipping that type.
                    if (!_TCON.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    RCON _RCON = new RCON();
                    // The RCON id comes from the TCON just read, so this read must follow it.
                    _RCON.ID_RGD = _TCON.IDRCON_UID;
                    if (!_RCON.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The array order is always LITC, RCON, TCON. Every reader casts index 0, 1
                    // and 2 to these types, so the order must not change.
                    object[] desc = { _LITC, _RCON, _TCON };
                    // Entries follow the row order of the ordered query, and every branch builder
                    // relies on that same order.
                    theListaTipiContatto.Add(desc);
                }






                // condizione collects one bracketed group per productive rule. If it is still
                // empty after the loop, no dynamic branch is built.
                string condizione = "";

                // This parameter list is shared by every detail of every rule and is passed by ref
                // to each GetWhere method. It ends up in the final query together with @ID_LISTA.
                List<SqlParameter> _theParameters = new List<SqlParameter>();
                // This counter increases for every rule read, including rules that add nothing.
                // For that reason line 1052 also checks that condizione is already non-empty
                // before adding AND.
                int _contatoreRegole = 0;



                // Estrazione delle regole dei contatti
                foreach (DataRow _dr in _theDataTable.Rows)
                {


                    _RULE = new RULE();
                    // The variable that read the rules is reloaded with one rule row per pass. The
                    // detail reads below use this instance, so they fetch the current rule's
                    // details.
                    _RULE.LoadFromDataRow(_dr);

                    _contatoreRegole++;


                    // The four group strings are reset for each rule, so a group never carries
                    // over into the next rule.
                    string _condizioneORGANO = "";
                    string _condizioneANAGRAFICA = "";
                    string _condizioneGRUPPO = "";
                    string _condizioneRAPPORTO = "";



                    // Each rule reads its detail rows from the table that matches TIPO_TXC and
                    // turns them into one bracketed group. Other values of TIPO_TXC fall through
                    // the switch and leave all four parts empty.
                    switch (_RULE.TIPO_TXC)
                    {


                        // ORGANO rules read their CORG details by IDREGOLA_UID and join them into
                        // _condizioneORGANO.
                        case "ORGANO":


                            DataTable _theORGDataTable = new DataTable();

                            CORG theCORG = new CORG();

                            // The detail rows go into a fresh table for each rule. A read failure
                            // throws and ends the whole method.
                            if (!theCORG.Read(new ParentReference(_RULE, "IDREGOLA_UID"), _theORGDataTable, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (_theORGDataTable.Rows.Count > 0)
                            {

                                int _contatoreOrganoPerRegola = 0;

                                // Details are taken in the order CORG.Read returns them, and that
                                // order sets the order of the fragments in the group.
                                foreach (DataRow _dataRow in _theORGDataTable.Rows)
                                {


                                    _contatoreOrganoPerRegola++;
                                    CORG _CORG = new CORG();
                                    _CORG.LoadFromDataRow(_dataRow);

                                    string whereText = "";


                                    // GetWhereCORG writes the detail's SQL fragment and may add
                                    // parameters to the shared list. Every fragment ends up in one
                                    // statement, so the parameter names they add must all be
                                    // distinct.
                                    _CORG.GetWhereCORG(out whereText, ref _theParameters);

                                    // Details whose GetWhere produced no text are left out of the
                                    // condition entirely.
                                    if (whereText != "")
                                    {

                                        // The first detail of a rule is written without a
                                        // connector. The following details are joined with OR when
                                        // CONORAND_SNG is true and with AND otherwise. For
                                        // example, details A, B and C with CONORAND_SNG true give
                                        // " (A)  OR (B)  OR (C) ".
                                        if (_condizioneORGANO == "")
                                        {
                                            _condizioneORGANO = _condizioneORGANO + " (" + whereText + ") ";
                                            // continue skips the connector logic for the first
                                            // detail. Without it, the first fragment would be
                                            // appended a second time with OR or AND.
                                            continue;
                                        }

                                        // CONORAND_SNG belongs to the rule, so every detail of one
                                        // rule uses the same connector.
                                        if (_RULE.CONORAND_SNG == true)
                                            _condizioneORGANO = _condizioneORGANO + " OR (" + whereText + ") ";
                                        else
                                            _condizioneORGANO = _condizioneORGANO + " AND (" + whereText + ") ";
                                    }

                                }

                            }


                            break;






                        // ANAGRAFICA rules read their CANA details by IDREGOLA_UID and build
                        // _condizioneANAGRAFICA the same way.
                        case "ANAGRAFICA":

                            DataTable _theANADataTable = new DataTable();

                            CANA _CANA = new CANA();

                            // One CANA instance performs the read, and a new instance is loaded
                            // from each detail row below.
                            if (!_CANA.Read(new ParentReference(_RULE, "IDREGOLA_UID"), _theANADataTable, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (_theANADataTable.Rows.Count > 0)
                            {

                                int _contatoreAnagraficaPerRegola = 0;

                                foreach (DataRow _dataRow in _theANADataTable.Rows)
                                {


                                    _contatoreAnagraficaPerRegola++;
                                    CANA _CANAx = new CANA();
                                    _CANAx.LoadFromDataRow(_dataRow);

                                    string whereText = "";

                                    // GetWhereCANA appends to the same shared parameter list used
                                    // by every other detail of every rule.
                                    _CANAx.GetWhereCANA(out whereText, ref _theParameters);


                                    if (whereText != "")
                                    {

                                        // Same joining rule as for ORGANO. The first detail has no
                                        // connector, and the others use OR or AND according to
                                        // CONORAND_SNG.
                                        if (_condizioneANAGRAFICA == "")
                                        {
                                            _condizioneANAGRAFICA = _condizioneANAGRAFICA + " (" + whereText + ") ";
                                            continue;
                                        }
                                        if (_RULE.CONORAND_SNG == true)
                                            _condizioneANAGRAFICA = _condizioneANAGRAFICA + " OR (" + whereText + ") ";
                                        else
                                            _condizioneANAGRAFICA = _condizioneANAGRAFICA + " AND (" + whereText + ") ";
                                    }
                                }

                            }




                            break;



                        // GRUPPO rules read their CGRU details and build _condizioneGRUPPO.
                        case "GRUPPO":



                            DataTable _theGRUDataTable = new DataTable();

                            CGRU _CGRU = new CGRU();

                            if (!_CGRU.Read(new ParentReference(_RULE, "IDREGOLA_UID"), _theGRUDataTable, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (_theGRUDataTable.Rows.Count > 0)
                            {

                                int _contatoreGruppoPerRegola = 0;

                                foreach (DataRow _dataRow in _theGRUDataTable.Rows)
                                {


                                    _contatoreGruppoPerRegola++;
                                    CGRU _CGRUx = new CGRU();
                                    _CGRUx.LoadFromDataRow(_dataRow);


                                    string whereText = "";

                                    // GetWhereCGRU fills whereText. An empty result leaves this
                                    // rule's group unchanged.
                                    _CGRUx.GetWhereCGRU(out whereText, ref _theParameters);

                                    if (whereText != "")
                                    {

                                        // Same joining rule as for ORGANO. The first detail has no
                                        // connector, and the others use OR or AND according to
                                        // CONORAND_SNG.
                                        if (_condizioneGRUPPO == "")
                                        {
                                            _condizioneGRUPPO = _condizioneGRUPPO + " (" + whereText + ") ";
                                            continue;
                                        }


                                        if (_RULE.CONORAND_SNG == true)
                                            _condizioneGRUPPO = _condizioneGRUPPO + " OR (" + whereText + ") ";
                                        else
                                            _condizioneGRUPPO = _condizioneGRUPPO + " AND (" + whereText + ") ";
                                    }
                                }

                            }




                            break;




                        // RAPPORTO rules read their CRAP details and build _condizioneRAPPORTO.
                        case "RAPPORTO":


                            DataTable _theRAPDataTable = new DataTable();

                            CRAP _CRAP = new CRAP();

                            if (!_CRAP.Read(new ParentReference(_RULE, "IDREGOLA_UID"), _theRAPDataTable, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (_theRAPDataTable.Rows.Count > 0)
                            {
                                int _contatoreRapportoPerRegola= 0;

                                foreach (DataRow _dataRow in _theRAPDataTable.Rows)
                                {


                                    _contatoreRapportoPerRegola++;
                                    CRAP _CRAPx = new CRAP();
                                    _CRAPx.LoadFromDataRow(_dataRow);


                                    string whereText = "";

                                    // GetWhereCRAP adds its fragment and any parameters in the
                                    // same way as the other detail kinds.
                                    _CRAPx.GetWhereCRAP(out whereText, ref _theParameters);

                                    if (whereText != "")
                                    {
                                        // Same joining rule as for ORGANO. The first detail has no
                                        // connector, and the others use OR or AND according to
                                        // CONORAND_SNG.
                                        if (_condizioneRAPPORTO == "")
                                        {
                                            _condizioneRAPPORTO = _condizioneRAPPORTO + " (" + whereText + ") ";
                                            continue;
                                        }

                                        if (_RULE.CONORAND_SNG == true)
                                            _condizioneRAPPORTO = _condizioneRAPPORTO + " OR (" + whereText + ") ";
                                        else
                                            _condizioneRAPPORTO = _condizioneRAPPORTO + " AND (" + whereText + ") ";
                                    }
                                }

                            }




                            break;
                    }


                    // A rule adds to condizione only if at least one of its detail rows produced
                    // WHERE text. A rule with no details, or with an unhandled TIPO_TXC, leaves
                    // condizione unchanged.
                    if (_condizioneORGANO != "" || _condizioneANAGRAFICA != "" || _condizioneGRUPPO != "" || _condizioneRAPPORTO != "")
                    {


                    // Separate rules are joined with AND, so a contact must satisfy every rule of
                    // the list. Example: rule 1 gives "(A OR B)" and rule 2 gives "(C)", so
                    // condizione becomes "( (A) OR (B) ) AND ( (C) )".
                    if (_contatoreRegole > 1 && condizione != "") 
                        condizione = condizione + " AND ";
                    
                        // Only one of the four parts is filled for a given rule, because the
                        // switch handles a single TIPO_TXC. The plain concatenation therefore adds
                        // no connector between them.
                        condizione = condizione + "(" + _condizioneORGANO + _condizioneANAGRAFICA + _condizioneGRUPPO +_condizioneRAPPORTO +")";

                    }


                }




                // *****************************************************
                // Stesura della query sui filtri personalizzati
                // *****************************************************

                try
                {

                    // The six plain variables hold the rule-filtered branches and the six statico
                    // ones hold the branches over the list's own contacts. Each stays empty when
                    // its branch is not needed and is then left out of the UNION.
                    string _textforthequery = "";
                    string _textforthequery2 = "";
                    string _textforthequery3 = "";
                    string _textforthequery4 = "";
                    string _textforthequery5 = "";
                    string _textforthequery6 = "";
                    string _textforthequerystatico = "";
                    string _textforthequerystatico2 = "";
                    string _textforthequerystatico3 = "";
                    string _textforthequerystatico4 = "";
                    string _textforthequerystatico5 = "";
                    string _textforthequerystatico6 = "";
                    string _textfinale = "";




                // The dynamic branches are built only when at least one rule produced a condition.
                // Without this check they would select every contact of the matching type with no
                // filter at all.
                if (condizione != "")
                {

                    // A branch is needed if any of its three email flags is set, or if the list
                    // has at least one extra contact type with the matching APPLICAB code. In that
                    // second case only the extra columns can yield sends.
                    if (EMLPERS1_SNG || EMLPERS2_SNG || EMLPERS3_SNG || _PRESENZA_PP == true)
                    {
                        // The flag passed in decides whether person rows also carry the company
                        // data of their relations. The static person branch below receives the
                        // same value, so both produce the same columns.
                        _textforthequery = _textforthequery + QueryRecordPersonaDinamica(theListaTipiContatto,theMostraDatiAziendaPerPersone);
                    }



					// The rule condition is appended after the branch's own WHERE on TIPO_____TXC,
					// so it narrows that branch. Every dynamic branch receives the same condizione
					// text and the same parameters.
					if (_textforthequery != "")					
					{
						// Example with one rule giving "(A)": the branch ends in "... TIPO_____TXC
						// = 'P'  AND  ( (A) ) ". This works only because each builder returns text
						// ending in its WHERE predicate.
						_textforthequery = _textforthequery + "  AND";
						_textforthequery = _textforthequery + "  " + condizione + " ";
					}



                    // The PR branch gets a dynamic part when any relation email flag is set or
                    // when a "PI" type is present. The sends built from it still test APPLICAB
                    // "PI" against the ORIGINE "PR" rows.
                    if (EMLRAPP_SNG || EMLRAPP2_SNG || EMLRAPP3_SNG || _PRESENZA_PI == true)
                    {
                        _textforthequery2 = _textforthequery2 + QueryRecordPersonaDinamicaPostoLavoro(theListaTipiContatto);
                    }




                    // Same append as for the person branch. The PR builder also ends with its
                    // person type test.
                    if (_textforthequery2 != "")
                    {
                        _textforthequery2 = _textforthequery2 + "  AND";
                        _textforthequery2 = _textforthequery2 + "  " + condizione + " ";
                    }




                    // The dynamic PA branch is needed for any PEAZ flag or for a "PA" extra type.
                    if (EMLPEAZ1_SNG || EMLPEAZ2_SNG || EMLPEAZ3_SNG || _PRESENZA_PA == true)
                    {
                        _textforthequery3 = _textforthequery3 + QueryRecordPersonaDinamicaAzienda(theListaTipiContatto);
                    }




                    // The PA builder's WHERE tests the person's type, so the appended condition
                    // narrows persons that have a company relation.
                    if (_textforthequery3 != "")
                    {
                        _textforthequery3 = _textforthequery3 + "  AND";
                        _textforthequery3 = _textforthequery3 + "  " + condizione + " ";
                    }



                    // The dynamic company branch is needed for any AZND flag or for an "AA" extra
                    // type.
                    if (EMLAZND1_SNG || EMLAZND2_SNG || EMLAZND3_SNG || _PRESENZA_AA == true)
                    {
                        _textforthequery4 = _textforthequery4 + QueryRecordAziendaDinamica(theListaTipiContatto);
                    }




                    // The condition follows the company type test, so here the rules select among
                    // companies.
                    if (_textforthequery4 != "")
                    {
                        _textforthequery4 = _textforthequery4 + "  AND";
                        _textforthequery4 = _textforthequery4 + "  " + condizione + " ";
                    }




                    // The dynamic AR branch is needed for any AZRP flag or for an "AR" extra type.
                    if (EMLAZRP1_SNG || EMLAZRP2_SNG || EMLAZRP3_SNG || _PRESENZA_AR == true)
                    {
                        _textforthequery5 = _textforthequery5 + QueryRecordAziendaDinamicaDipendente(theListaTipiContatto);
                    }




                    // Same append. The AR builder's WHERE tests the company type.
                    if (_textforthequery5 != "")
                    {
                        _textforthequery5 = _textforthequery5 + "  AND";
                        _textforthequery5 = _textforthequery5 + "  " + condizione + " ";
                    }




                    // The dynamic AP branch is needed for any AZPE flag or for an "AP" extra type.
                    if (EMLAZPE1_SNG || EMLAZPE2_SNG || EMLAZPE3_SNG || _PRESENZA_AP == true)
                    {
                        _textforthequery6 = _textforthequery6 + QueryRecordAziendaDinamicaPersona(theListaTipiContatto);
                    }





                    // All six branches receive the same condition text, so any table it names has
                    // to be joined in every branch that is built.
                    if (_textforthequery6 != "")
                    {
                        _textforthequery6 = _textforthequery6 + "  AND";
                        _textforthequery6 = _textforthequery6 + "  " + condizione + " ";
                    }


                }




                // *****************************************************
                // Stesura della query sui filtri statici
                // *****************************************************

                if (EMLPERS1_SNG || EMLPERS2_SNG || EMLPERS3_SNG || _PRESENZA_PP == true)
                {
                    // The static branches do not depend on condizione. They are built whenever
                    // their flag test holds, even for a list that has no rules.
                    _textforthequerystatico = _textforthequerystatico + QueryRecordPersonaStatica(theListaTipiContatto,theMostraDatiAziendaPerPersone);
                }

                // The static PR branch uses the same test as the dynamic PR branch.
                if (EMLRAPP_SNG || EMLRAPP2_SNG || EMLRAPP3_SNG || _PRESENZA_PI == true)
                {
                    _textforthequerystatico2 = _textforthequerystatico2 + QueryRecordPersonaStaticaPostoLavoro(theListaTipiContatto);
                }

                // The static PA branch uses the same test as its dynamic twin.
                if (EMLPEAZ1_SNG || EMLPEAZ2_SNG || EMLPEAZ3_SNG || _PRESENZA_PA == true)
                {
                    _textforthequerystatico3 = _textforthequerystatico3 + QueryRecordPersonaStaticaAzienda(theListaTipiContatto);
                }

                // The static company branch uses the same test as its dynamic twin.
                if (EMLAZND1_SNG || EMLAZND2_SNG || EMLAZND3_SNG || _PRESENZA_AA == true)
                {
                    _textforthequerystatico4 = _textforthequerystatico4 + QueryRecordAziendaStatica(theListaTipiContatto);
                }

                // The static AR branch uses the same test as its dynamic twin.
                if (EMLAZRP1_SNG || EMLAZRP2_SNG || EMLAZRP3_SNG || _PRESENZA_AR == true)
                {
                    _textforthequerystatico5 = _textforthequerystatico5 + QueryRecordAziendaStaticaDipendente(theListaTipiContatto);
                }

                // The static AP branch uses the same test as its dynamic twin.
                if (EMLAZPE1_SNG || EMLAZPE2_SNG || EMLAZPE3_SNG || _PRESENZA_AP == true)
                {
                    _textforthequerystatico6 = _textforthequerystatico6 + QueryRecordAziendaStaticaPersona(theListaTipiContatto);
                }





                // Example: only the person flags set, one rule and no extra types give "SELECT *
                // FROM ( base UNION personDynamic AND (rule) UNION personStatic ) AS SUB1", and
                // every returned row is tagged "P".
                _textfinale = "";


                // The final text is built as SELECT * FROM ( base UNION branch UNION ... ) AS
                // SUB1. UNION without ALL drops identical rows produced by more than one branch.
                // Rows that differ in any column, such as ORIGINE, are all kept.
                _textfinale = _textfinale + "SELECT * FROM ( ";
                // The base part comes first, so the column names of the result are the names given
                // there.
                _textfinale = _textfinale + QueryRecordBase(theListaTipiContatto);

                // Branches whose text was left empty are skipped. With no rules and no flags set,
                // only the empty base part runs and the table has no rows.
                if (_textforthequery != "")
                {
                    // Dynamic branches are appended before static ones. The order does not shape
                    // the result, because UNION keeps no order and SUB1 has no ORDER BY.
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery;
                }

                if (_textforthequery2 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery2;
                }

                if (_textforthequery3 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery3;
                }

                if (_textforthequery4 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery4;
                }

                if (_textforthequery5 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery5;
                }

                if (_textforthequery6 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequery6;
                }

                // A contact that is both linked to the list and matched by the rules gets the same
                // values from the static and dynamic branch of one kind, so UNION keeps a single
                // row for it.
                if (_textforthequerystatico != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico;
                }

                if (_textforthequerystatico2 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico2;
                }

                if (_textforthequerystatico3 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico3;
                }

                if (_textforthequerystatico4 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico4;
                }

                if (_textforthequerystatico5 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico5;
                }

                if (_textforthequerystatico6 != "")
                {
                    _textfinale = _textfinale + " UNION ";
                    _textfinale = _textfinale + _textforthequerystatico6;
                }

                // SQL Server requires an alias on a derived table, and SUB1 is only that alias.
                _textfinale = _textfinale + " ) AS SUB1";



				// @ID_LISTA is added after the rule parameters, so it comes last in the shared
				// list. Only the static branches refer to it. The dynamic branches are not
				// restricted to the list's own contacts.
				_theParameters.Add(new System.Data.SqlClient.SqlParameter("@ID_LISTA", this.ID_RGD));


                // All rule parameters collected while building condizione travel with this one
                // statement. The text and the parameter list must therefore come from the same
                // run.
                if (!SqlServerDriver.ReadCustomTable(_textfinale, _theParameters, out theDataTableContatti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                }
                catch (Exception ex) { throw ex; }


                // On success the table holds the union rows, and theListaTipiContatto holds the
                // entries needed to name and read its extra columns.
                return true;


            }
            catch (Exception ex)
            {
                // Both outputs are set to null, so callers must check the return value before
                // reading them.
                theErrorMessage = new ErrorMessage(ex);
                theDataTableContatti = null;
                theListaTipiContatto = null;
                return false;
            }
        }





        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so a code
        /// read from the database stays a single identifier. For example, "PP_A]B_C" becomes
        /// "[PP_A]]B_C]".
        /// </summary>
        private static string QuoteIdentifier(string theName)
        {
            // Every caller passes a concatenation, so theName is never null here. Inside a
            // bracketed name only the closing bracket needs doubling.
            return "[" + theName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns a SELECT that never yields a row because of the final 1=0. It opens the UNION so
        /// that the result always has the full column list, even when no other branch is added.
        /// Every other branch must produce the same columns in this exact order. UNION matches
        /// columns by position, not by name.
        /// </summary>
        private string QueryRecordBase(List<object[]> theListaTipiContatto)
        {

            // The string grows one fragment at a time. Each fragment carries its own leading
            // spaces, so no separators are added between them.
            string _condizione = "";


            _condizione += "SELECT";
            // This part sets the name and position of every column of SUB1: 22 fixed columns, one
            // per extra type, then 17 more. A list with 2 extra types therefore gives 41 columns.
            _condizione += "  NULL AS ID_______RGD,";
            _condizione += "  NULL AS STATO_PRIVACY,";
            _condizione += "  NULL AS PERSONA_TITOLO,";
            _condizione += "  NULL AS PERSONA_NOME,";
            _condizione += "  NULL AS PERSONA_COGNOME,";
            _condizione += "  NULL AS RAPPORTO_QUALIFICA,";
            _condizione += "  NULL AS RAPPORTO_SETTORE,";
            _condizione += "  NULL AS AZIENDA_NOME,";
            _condizione += "  NULL AS AZIENDA_CITTA,";
            _condizione += "  NULL AS AZIENDA_INDIRIZZO,";
            _condizione += "  NULL AS AZIENDA_CAP,";
            _condizione += "  NULL AS AZIENDA_PROVINCIA,";
            _condizione += "  NULL AS AZIENDA_NAZIONE,";

            // Three groups of three address slots follow. Each branch fills one group and sets the
            // other two to NULL.
            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS AZIENDA_EMAIL1,";
            _condizione += "  NULL AS AZIENDA_EMAIL2,";
            _condizione += "  NULL AS AZIENDA_EMAIL3,";

            _condizione += "  NULL AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL AS RAPPORTO_EMAIL3,";

            // One column is added for each extra contact type of the list, in the order of
            // theListaTipiContatto. Every branch loops over the same list in the same way, which
            // keeps the positions aligned. The name has the form APPLICAB_RCON_TCON, so APPLICAB
            // "PP", RCON code "X" and TCON code "Y" give the column "PP_X_Y".
            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // The extra columns sit between the nine address slots and the PEC column, in
                // every branch.
                _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";

            }



            // After the extra columns come PEC, phones, mobiles, faxes and web, then the person
            // address and the TIPO and ORIGINE tags. Every branch keeps this same order.
            _condizione += "  NULL AS CONTATTO_EMAIL_PEC,";

            _condizione += "  NULL AS CONTATTO_TELEFONO1,";
            _condizione += "  NULL AS CONTATTO_TELEFONO2,";
            _condizione += "  NULL AS CONTATTO_TELEFONO3,";

            _condizione += "  NULL AS CONTATTO_MOBILE1,";
            _condizione += "  NULL AS CONTATTO_MOBILE2,";

            _condizione += "  NULL AS CONTATTO_FAX1,";
            _condizione += "  NULL AS CONTATTO_FAX2,";

            _condizione += "  NULL AS CONTATTO_WEB1,";
            _condizione += "  NULL AS CONTATTO_WEB2,";

            _condizione += "  NULL AS PERSONA_CITTA,";
            _condizione += "  NULL AS PERSONA_INDIRIZZO,";
            _condizione += "  NULL AS PERSONA_CAP,";
            _condizione += "  NULL AS PERSONA_PROVINCIA,";
            _condizione += "  NULL AS PERSONA_NAZIONE,";

            // ORIGINE is the last column, and GetListaPotenzialiInvii uses it to choose which
            // block handles a row.
            _condizione += "  NULL AS TIPO,";
            _condizione += "  NULL AS ORIGINE ";
            // With 1=0 this part only fixes the shape of the result. It contributes no rows.
            _condizione += "WHERE";
            _condizione += "  1=0";


            return _condizione;

        }

        /// <summary>
        /// Contacts of type 'P' assigned directly to this list, tagged ORIGINE 'P'. When the flag
        /// is set, a person with several relations gives one row per company. DISTINCT removes only
        /// rows that are fully identical.
        /// </summary>
        private string QueryRecordPersonaStatica(List<object[]> theListaTipiContatto, bool theMostraDatiAziendaPerPersone)
        {

            // This builds the static person branch as one string. The caller appends nothing to
            // its WHERE, so it carries the @ID_LISTA filter itself.
            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // This column has no alias, but the result takes its names from the base part, so it
            // is still read as ID_______RGD.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            // Qualification and sector are always NULL for "P" rows, even when company data is
            // shown.
            _condizione += "  NULL                           AS RAPPORTO_QUALIFICA,";
            _condizione += "  NULL                           AS RAPPORTO_SETTORE,";

            if (theMostraDatiAziendaPerPersone)
            {
                // These columns refer to the MDL_SEG_CONT_AZND and MDL_DDB_PRVN_AZND aliases,
                // which are joined only under the same flag. The two tests must stay in step.
                _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
                _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
                _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
                _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
                _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
                _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";
            }
            else
            {
                // With the flag false the company columns are constant NULLs, so a person gives
                // one row however many relations they have.
                _condizione += "  NULL AS AZIENDA_NOME,";
                _condizione += "  NULL AS AZIENDA_CITTA,";
                _condizione += "  NULL AS AZIENDA_INDIRIZZO,";
                _condizione += "  NULL AS AZIENDA_CAP,";
                _condizione += "  NULL AS AZIENDA_PROVINCIA,";
                _condizione += "  NULL AS AZIENDA_NAZIONE,";
            }

            // The person's three fixed addresses fill the PERSONA group that the PERS flags read.
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL1___EML AS PERSONA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL2___EML AS PERSONA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL3___EML AS PERSONA_EMAIL3,";

            _condizione += "  NULL                           AS AZIENDA_EMAIL1,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL2,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL3,";

            _condizione += "  NULL                           AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL                           AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL                           AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // Only "PP" types take a value from their own join. Every other type gets NULL
                // here so that the columns still line up with the base query.
                if (_LITC.APPLICAB_TXC == "PP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }





            // PEC, phones, faxes and web come from the person record in this branch.
            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";


            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            // The 'P' tag selects the person block in GetListaPotenzialiInvii.
            _condizione += "  'P' AS ORIGINE ";
            _condizione += "FROM";
            // Starting from the list-contact table limits this branch to contacts linked to the
            // list.
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN";
            // The contact record is joined with INNER JOIN, so a list link whose contact record is
            // missing gives no row.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_CONT_PRIV.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            // The province lookup is optional. A contact without a province keeps its row, with a
            // NULL PERSONA_PROVINCIA.
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";

              
            if (theMostraDatiAziendaPerPersone)
            {
            // LEFT joins keep persons who have no relation. In that case the company columns are
            // NULL.
            _condizione += "LEFT OUTER JOIN";
            // A person with two relations gives two rows with different company columns, and both
            // survive DISTINCT and UNION.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            }


            // One join per "PP" type, with an alias built from the same codes as the column. Each
            // join is restricted to that TCON id, so it matches only records of that type for the
            // person.
            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_PRIV.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    // The TCON id is inserted as a quoted literal with single quotes doubled, not
                    // as a parameter.
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }


            _condizione += "WHERE";
            // The TIPO filter ensures a list entry pointing at a company does not appear as a
            // person.
            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";
			_condizione += "  AND";
			// @ID_LISTA is added to the shared parameter list just before the statement runs.
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";


			return _condizione;

        }

        /// <summary>
        /// Persons assigned to the list, reached through INNER joins to a relation and its company.
        /// A person without a relation gives no PR row. A person with several relations gives one
        /// row per relation.
        /// </summary>
        private string QueryRecordPersonaStaticaPostoLavoro(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The id is the person's, so sends from PR rows carry the person id as IDCONT_UID.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            // Qualification and sector come from the relation row that produced this company.
            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            // Only the RAPPORTO group is filled in PR rows. The person and company groups are
            // NULL.
            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS AZIENDA_EMAIL1,";
            _condizione += "  NULL AS AZIENDA_EMAIL2,";
            _condizione += "  NULL AS AZIENDA_EMAIL3,";

            // When the relation's COLEMLnA_SNG flag is 1, the company's email in the same slot is
            // used. Otherwise the relation's own email is used. For example, COLEML2A_SNG = 1
            // makes RAPPORTO_EMAIL2 the company's EMAIL2___EML.
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML1A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL1___EML ELSE MDL_SEG_RAPP.EMAIL____EML END AS RAPPORTO_EMAIL1,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML2A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL2___EML ELSE MDL_SEG_RAPP.EMAIL2___EML END AS RAPPORTO_EMAIL2,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML3A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL3___EML ELSE MDL_SEG_RAPP.EMAIL3___EML END AS RAPPORTO_EMAIL3,";

            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // No extra-contact table is joined in this branch. Each extra column is a literal
                // NULL that only keeps the positions aligned.
                _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";

            }


            // Phone and web data come from the person, not from the company.
            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            // The 'PR' tag selects the relation block.
            _condizione += "  'PR' AS ORIGINE ";
            _condizione += "FROM";
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_CONT_PRIV.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            // This INNER JOIN means a person needs at least one relation to appear here.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            // The relation's company must exist as well, or that relation gives no row.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";


            _condizione += "WHERE";
            // The person must be of type 'P', even though the list link is what selected it.
            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";
			_condizione += "  AND";
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";


			return _condizione;

        }

        /// <summary>
        /// Persons assigned to the list, expanded to each related company. The row id, privacy
        /// state and TIPO are those of the company, and the emails are the company's.
        /// </summary>
        private string QueryRecordPersonaStaticaAzienda(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The id is the company's, so sends from PA rows carry the company id as IDCONT_UID
            // while addressing the person by name.
            _condizione += "  MDL_SEG_CONT_AZND.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_AZND.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            // The company's three addresses fill the AZIENDA group that the PEAZ flags read.
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL1___EML AS AZIENDA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL2___EML AS AZIENDA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL3___EML AS AZIENDA_EMAIL3,";

            _condizione += "  NULL AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            // Unlike the fixed emails, PEC, phones and web here belong to the person.
            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            // TIPO is the company's type, so PA sends carry the company's type code.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC AS TIPO,";
            _condizione += "  'PA' AS ORIGINE ";
            _condizione += "FROM";
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN";
            // The list link points at the person, and the company is reached through the relation.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_CONT_PRIV.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    // Here the extra "PA" values are joined to the company record, not to the
                    // person.
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_AZND.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }


            }



            _condizione += "WHERE";
            // The type filter tests the person, not the company.
            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";
			_condizione += "  AND";
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";


			return _condizione;

        }

        /// <summary>
        /// Companies assigned directly to the list, tagged 'A', with the company's own data only.
        /// </summary>
        private string QueryRecordAziendaStatica(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The company's own id. No person is involved in this branch.
            _condizione += "  MDL_SEG_CONT_AZND.ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_AZND.PRISTATO_ING AS STATO_PRIVACY,";
            // Every person and relation column is NULL for 'A' rows.
            _condizione += "  NULL AS PERSONA_TITOLO,";
            _condizione += "  NULL AS PERSONA_NOME,";
            _condizione += "  NULL AS PERSONA_COGNOME,";

            _condizione += "  NULL AS RAPPORTO_QUALIFICA,";
            _condizione += "  NULL AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            // The company's addresses feed the AZND flags.
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL1___EML AS AZIENDA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL2___EML AS AZIENDA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL3___EML AS AZIENDA_EMAIL3,";

            _condizione += "  NULL AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            // Contact details come from the company record.
            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            // Person address columns are NULL for company rows.
            _condizione += "  NULL AS PERSONA_CITTA,";
            _condizione += "  NULL AS PERSONA_INDIRIZZO,";
            _condizione += "  NULL AS PERSONA_CAP,";
            _condizione += "  NULL AS PERSONA_PROVINCIA,";
            _condizione += "  NULL AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC AS TIPO,";
            // The 'A' tag selects the company block.
            _condizione += "  'A' AS ORIGINE ";

            _condizione += "FROM";
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN";
            // Here the list link must point at the company itself.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_CONT_AZND.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_AZND.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }



            _condizione += "WHERE";
            // The type test keeps list links that point at persons out of this branch.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC= 'A'";
			_condizione += "  AND";
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";




			return _condizione;

        }

        /// <summary>
        /// Companies assigned to the list, expanded to each related person. The rows carry the
        /// person's id, privacy state and TIPO, but the company's phone, fax, web and PEC.
        /// </summary>
        private string QueryRecordAziendaStaticaDipendente(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The id is the person's, even though the list link is the company.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS AZIENDA_EMAIL1,";
            _condizione += "  NULL AS AZIENDA_EMAIL2,";
            _condizione += "  NULL AS AZIENDA_EMAIL3,";

            // Same CASE choice as in the PR branch: a 1 in COLEMLnA_SNG selects the company's
            // address for that slot.
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML1A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL1___EML ELSE MDL_SEG_RAPP.EMAIL____EML END AS RAPPORTO_EMAIL1,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML2A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL2___EML ELSE MDL_SEG_RAPP.EMAIL2___EML END AS RAPPORTO_EMAIL2,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML3A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL3___EML ELSE MDL_SEG_RAPP.EMAIL3___EML END AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // No extra table is joined here, so every extra column is a NULL literal.
                _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
            }


            // Contact details come from the company, while the address columns further down come
            // from the person.
            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            // The 'AR' tag selects the dependant block.
            _condizione += "  'AR' AS ORIGINE ";
            _condizione += "FROM ";
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN ";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_CONT_AZND.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            _condizione += "INNER JOIN ";
            // The INNER joins drop companies that have no relation. Such companies are still
            // reached through the 'A' branch.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "INNER JOIN";
            // Each relation of the company gives one row for its person.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";


            _condizione += "WHERE";
            // The list link must be a company.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC= 'A'";
			_condizione += "  AND";
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";


			return _condizione;

        }

        /// <summary>
        /// Companies assigned to the list, expanded to each related person, with that person's own
        /// emails. The extra "AP" values are joined to the person record.
        /// </summary>
        private string QueryRecordAziendaStaticaPersona(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // Id and privacy state of a person reached from a listed company.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            // The person's own addresses fill the PERSONA group that the AZPE flags read.
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL1___EML AS PERSONA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL2___EML AS PERSONA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL3___EML AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS AZIENDA_EMAIL1,";
            _condizione += "  NULL AS AZIENDA_EMAIL2,";
            _condizione += "  NULL AS AZIENDA_EMAIL3,";

            _condizione += "  NULL AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            // PEC, phones and web belong to the company.
            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            // The 'AP' tag selects the company-person block.
            _condizione += "  'AP' AS ORIGINE ";
            _condizione += "FROM ";
            _condizione += "  MDL_EML_LICO ";
            _condizione += "INNER JOIN ";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_CONT_AZND.ID_______RGD = MDL_EML_LICO.IDCONTAT_UID ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            _condizione += "INNER JOIN ";
            // These INNER joins mean companies without related persons give no AP rows.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_PRIV.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }


            }



            _condizione += "WHERE";
            // The filter is on the company type.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC= 'A'";
			_condizione += "  AND";
			_condizione += "  MDL_EML_LICO.IDLISTA__UID = @ID_LISTA ";

			return _condizione;

        }










        /// <summary>
        /// The dynamic variant of the person query. It reads all 'P' contacts, not only those
        /// assigned to the list. The caller appends AND followed by the rule condition, so the
        /// WHERE must stay the last clause.
        /// </summary>
        private string QueryRecordPersonaDinamica(List<object[]> theListaTipiContatto, bool theMostraDatiAziendaPerPersone)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // Same column list as the static person branch, so UNION can merge the two.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  NULL                           AS RAPPORTO_QUALIFICA,";
            _condizione += "  NULL                           AS RAPPORTO_SETTORE,";

            // The company joins below depend on the same flag, so these columns always have their
            // aliases.
            if (theMostraDatiAziendaPerPersone)
            {
                _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
                _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
                _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
                _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
                _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
                _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";
            }
            else
            {
                _condizione += "  NULL  AS AZIENDA_NOME,";
                _condizione += "  NULL  AS AZIENDA_CITTA,";
                _condizione += "  NULL  AS AZIENDA_INDIRIZZO,";
                _condizione += "  NULL  AS AZIENDA_CAP,";
                _condizione += "  NULL  AS AZIENDA_PROVINCIA,";
                _condizione += "  NULL  AS AZIENDA_NAZIONE,";
            }        
            
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL1___EML AS PERSONA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL2___EML AS PERSONA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL3___EML AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS                           AZIENDA_EMAIL1,";
            _condizione += "  NULL AS                           AZIENDA_EMAIL2,";
            _condizione += "  NULL AS                           AZIENDA_EMAIL3,";

            _condizione += "  NULL AS                           RAPPORTO_EMAIL1,";
            _condizione += "  NULL AS                           RAPPORTO_EMAIL2,";
            _condizione += "  NULL AS                           RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }

            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            _condizione += "  'P' AS ORIGINE ";
            _condizione += "FROM";
            // The FROM starts at the contact table directly. The rule condition appended by the
            // caller is the only link between these rows and the list.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";
            // The group and organisation joins are not selected. They are there so that the rule
            // conditions can refer to those tables. They can multiply rows, and DISTINCT removes
            // the resulting identical copies.
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";


             if (theMostraDatiAziendaPerPersone)
             {
            _condizione += "LEFT OUTER JOIN";
            // With the flag set, the relation and company joins come between the group joins and
            // the organisation joins. MDL_SEG_RAPP is present in this branch only in that case.
            _condizione += "\tMDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            }



            _condizione += "LEFT OUTER JOIN";
            // The organisation joins are keyed on the person id.
            _condizione += "\tMDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_PRIV.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }


            // The text must end with a complete WHERE predicate, because GetDataTableContatti
            // appends "  AND" and the condition directly after it.
            _condizione += "WHERE";
            _condizione += "\tMDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";

            return _condizione;

        }

        /// <summary>
        /// The dynamic relation branch. It takes every 'P' contact that has at least one relation
        /// with a company, and the rule condition is appended to its WHERE.
        /// </summary>
        private string QueryRecordPersonaDinamicaPostoLavoro(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The person's id and privacy state, as in the static PR branch.
            _condizione += "  MDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG      AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG      AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL AS PERSONA_EMAIL1,";
            _condizione += "  NULL AS PERSONA_EMAIL2,";
            _condizione += "  NULL AS PERSONA_EMAIL3,";

            _condizione += "  NULL AS AZIENDA_EMAIL1,";
            _condizione += "  NULL AS AZIENDA_EMAIL2,";
            _condizione += "  NULL AS AZIENDA_EMAIL3,";

            // Relation addresses use the same COLEMLnA_SNG choice as the static PR branch, so a
            // contact found by both gives identical rows.
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML1A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL1___EML ELSE MDL_SEG_RAPP.EMAIL____EML END AS RAPPORTO_EMAIL1,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML2A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL2___EML ELSE MDL_SEG_RAPP.EMAIL2___EML END AS RAPPORTO_EMAIL2,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML3A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL3___EML ELSE MDL_SEG_RAPP.EMAIL3___EML END AS RAPPORTO_EMAIL3,";

            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // Extra columns are NULL literals, and no extra table is joined.
                _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";

            }


            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            _condizione += "  'PR' AS ORIGINE ";
            _condizione += "FROM";
            // The branch starts from all contacts, not from the list.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";

            _condizione += "INNER JOIN";
            // The INNER joins to relation and company keep only persons with a relation whose
            // company exists.
            _condizione += "\tMDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";


            _condizione += "LEFT OUTER JOIN";
            // The organisation joins are keyed on the person.
            _condizione += "\tMDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";

            _condizione += "WHERE";
            // The caller appends the rule condition right after this predicate.
            _condizione += "\tMDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";

            return _condizione;

        }

        /// <summary>
        /// The dynamic person-to-company branch. The id, privacy state and TIPO come from the
        /// company, while the WHERE still tests the person's type.
        /// </summary>
        private string QueryRecordPersonaDinamicaAzienda(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // Company id and privacy state, as in the static PA branch.
            _condizione += "  MDL_SEG_CONT_AZND.ID_______RGD AS ID_______RGD,";
            _condizione += "  MDL_SEG_CONT_AZND.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG      AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG      AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL                           AS PERSONA_EMAIL1,";
            _condizione += "  NULL                           AS PERSONA_EMAIL2,";
            _condizione += "  NULL                           AS PERSONA_EMAIL3,";

            // The company's addresses fill the AZIENDA group that the PEAZ flags read.
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL1___EML AS AZIENDA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL2___EML AS AZIENDA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL3___EML AS AZIENDA_EMAIL3,";

            _condizione += "  NULL                            AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL                            AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL                            AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            // PEC, phones and web belong to the person, as in the static PA branch.
            _condizione += "  MDL_SEG_CONT_PRIV.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_PRIV.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_PRIV.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_PRIV.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_PRIV.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_PRIV.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_PRIV.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_PRIV.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC AS TIPO,";
            _condizione += "  'PA' AS ORIGINE ";
            _condizione += "FROM";
            // The branch starts from the person side, with no list filter.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            // The group joins are keyed on the person, so the group data available to the rule
            // condition is the person's.
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";

            _condizione += "INNER JOIN";
            _condizione += "\tMDL_SEG_RAPP ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "INNER JOIN";
            // The company is required, as in the static PA branch.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";


            _condizione += "LEFT OUTER JOIN";
            // The organisation joins are also keyed on the person.
            _condizione += "\tMDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "PA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    // Extra 'PA' values are joined to the company, matching the static branch.
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_AZND.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }

            _condizione += "WHERE";
            // The type test is on the person, and the caller appends the rule condition after it.
            _condizione += "\tMDL_SEG_CONT_PRIV.TIPO_____TXC = 'P'";

            return _condizione;

        }

        /// <summary>
        /// The dynamic company branch. The relation and person joins are not selected, but they let
        /// the rule conditions test data of related persons.
        /// </summary>
        private string QueryRecordAziendaDinamica(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The company id. Person and relation columns are NULL.
            _condizione += "\tMDL_SEG_CONT_AZND.ID_______RGD, ";
            _condizione += "  MDL_SEG_CONT_AZND.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  NULL                           AS PERSONA_TITOLO,";
            _condizione += "  NULL                           AS PERSONA_NOME,";
            _condizione += "  NULL                           AS PERSONA_COGNOME,";

            _condizione += "  NULL                           AS RAPPORTO_QUALIFICA,";
            _condizione += "  NULL                           AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL                           AS PERSONA_EMAIL1,";
            _condizione += "  NULL                           AS PERSONA_EMAIL2,";
            _condizione += "  NULL                           AS PERSONA_EMAIL3,";

            // The company's addresses for the AZND flags.
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL1___EML AS AZIENDA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL2___EML AS AZIENDA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_AZND.EMAIL3___EML AS AZIENDA_EMAIL3,";

            _condizione += "  NULL                           AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL                           AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL                           AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  NULL AS PERSONA_CITTA,";
            _condizione += "  NULL AS PERSONA_INDIRIZZO,";
            _condizione += "  NULL AS PERSONA_CAP,";
            _condizione += "  NULL AS PERSONA_PROVINCIA,";
            _condizione += "  NULL AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC AS TIPO,";
            _condizione += "  'A' AS ORIGINE ";

            _condizione += "FROM ";
            // The branch starts from every contact, and the type test below keeps the companies.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            // The group joins are keyed on the company.
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            // The relation and person joins are LEFT, so companies without related persons still
            // appear. Several persons give repeated rows that DISTINCT folds together, since none
            // of their columns are selected.
            _condizione += "\tMDL_SEG_RAPP ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";

            _condizione += "LEFT OUTER JOIN";
            // The organisation joins are keyed on the company id.
            _condizione += "  MDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";



            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AA")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    // Extra 'AA' values are joined to the company.
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_AZND.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }


            _condizione += "WHERE";
            // The caller appends the rule condition after this company type test.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC = 'A'";


            return _condizione;

        }

        /// <summary>
        /// The dynamic company-to-employee branch. Only companies with at least one related person
        /// give rows. The organisation joins are keyed on the company id.
        /// </summary>
        private string QueryRecordAziendaDinamicaDipendente(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // The person's id, once for each relation of a company.
            _condizione += "\tMDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD, ";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG      AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG      AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            _condizione += "  NULL                           AS PERSONA_EMAIL1,";
            _condizione += "  NULL                           AS PERSONA_EMAIL2,";
            _condizione += "  NULL                           AS PERSONA_EMAIL3,";

            _condizione += "  NULL                           AS AZIENDA_EMAIL1,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL2,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL3,";

            // Same CASE choice between company and relation addresses as in the other relation
            // branches.
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML1A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL1___EML ELSE MDL_SEG_RAPP.EMAIL____EML END AS RAPPORTO_EMAIL1,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML2A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL2___EML ELSE MDL_SEG_RAPP.EMAIL2___EML END AS RAPPORTO_EMAIL2,";
            _condizione += "  CASE WHEN MDL_SEG_RAPP.COLEML3A_SNG=1 THEN MDL_SEG_CONT_AZND.EMAIL3___EML ELSE MDL_SEG_RAPP.EMAIL3___EML END AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                // Every extra column is a NULL literal.
                _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
            }


            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            _condizione += "  MDL_SEG_CONT_PRIV.TIPO_____TXC AS TIPO,";
            _condizione += "  'AR' AS ORIGINE ";
            _condizione += "FROM ";
            // The branch starts from every contact, and the WHERE keeps the companies.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            // The group joins are keyed on the company, so the group data seen by the rules is the
            // company's.
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";

            _condizione += "INNER JOIN";
            // This INNER JOIN means only companies with at least one related person give rows.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";

            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";


            _condizione += "WHERE";
            // The rule condition follows this predicate.
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC = 'A'";

            return _condizione;

        }

        /// <summary>
        /// The dynamic company-to-person branch. It uses the related person's own emails, and the
        /// extra "AP" values are joined to the person record.
        /// </summary>
        private string QueryRecordAziendaDinamicaPersona(List<object[]> theListaTipiContatto)
        {

            string _condizione = "";


            _condizione += "SELECT DISTINCT";
            // Person id and privacy state for each person related to a matched company.
            _condizione += "\tMDL_SEG_CONT_PRIV.ID_______RGD AS ID_______RGD, ";
            _condizione += "  MDL_SEG_CONT_PRIV.PRISTATO_ING AS STATO_PRIVACY,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSTITL_TXG AS PERSONA_TITOLO,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSNOME_NOM AS PERSONA_NOME,";
            _condizione += "  MDL_SEG_CONT_PRIV.PERSCOGN_COG AS PERSONA_COGNOME,";

            _condizione += "  MDL_SEG_RAPP.QUALIFIC_TXG      AS RAPPORTO_QUALIFICA,";
            _condizione += "  MDL_SEG_RAPP.SETTORE__TXG      AS RAPPORTO_SETTORE,";

            _condizione += "  MDL_SEG_CONT_AZND.AZNDNOME_DNM AS AZIENDA_NOME,";
            _condizione += "  MDL_SEG_CONT_AZND.CITTA1___CIT AS AZIENDA_CITTA,";
            _condizione += "  MDL_SEG_CONT_AZND.INDIR1___IND AS AZIENDA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_AZND.CAP1_____CAP AS AZIENDA_CAP,";
            _condizione += "  MDL_DDB_PRVN_AZND.SIGLA____TXC AS AZIENDA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_AZND.NAZIONE1_NZE AS AZIENDA_NAZIONE,";

            // The person's own addresses for the AZPE flags.
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL1___EML AS PERSONA_EMAIL1,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL2___EML AS PERSONA_EMAIL2,";
            _condizione += "  MDL_SEG_CONT_PRIV.EMAIL3___EML AS PERSONA_EMAIL3,";

            _condizione += "  NULL                           AS AZIENDA_EMAIL1,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL2,";
            _condizione += "  NULL                           AS AZIENDA_EMAIL3,";

            _condizione += "  NULL                            AS RAPPORTO_EMAIL1,";
            _condizione += "  NULL                            AS RAPPORTO_EMAIL2,";
            _condizione += "  NULL                            AS RAPPORTO_EMAIL3,";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione = _condizione + "  " + _ALIAS + ".PECEMAIL_EML AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
                else
                {
                    _condizione = _condizione + "  NULL AS " + QuoteIdentifier(_LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC) + ",";
                }
            }


            // PEC, phones and web come from the company.
            _condizione += "  MDL_SEG_CONT_AZND.PEC______EML AS CONTATTO_EMAIL_PEC,";

            _condizione += "  MDL_SEG_CONT_AZND.TELEF1___TEL AS CONTATTO_TELEFONO1,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF2___TEL AS CONTATTO_TELEFONO2,";
            _condizione += "  MDL_SEG_CONT_AZND.TELEF3___TEL AS CONTATTO_TELEFONO3,";

            _condizione += "  MDL_SEG_CONT_AZND.MOBILE1__CEL AS CONTATTO_MOBILE1,";
            _condizione += "  MDL_SEG_CONT_AZND.MOBILE2__CEL AS CONTATTO_MOBILE2,";

            _condizione += "  MDL_SEG_CONT_AZND.FAX1_____FAX AS CONTATTO_FAX1,";
            _condizione += "  MDL_SEG_CONT_AZND.FAX2_____FAX AS CONTATTO_FAX2,";

            _condizione += "  MDL_SEG_CONT_AZND.WEB1_____TXG AS CONTATTO_WEB1,";
            _condizione += "  MDL_SEG_CONT_AZND.WEB2_____TXG AS CONTATTO_WEB2,";

            _condizione += "  MDL_SEG_CONT_PRIV.CITTA1___CIT AS PERSONA_CITTA,";
            _condizione += "  MDL_SEG_CONT_PRIV.INDIR1___IND AS PERSONA_INDIRIZZO,";
            _condizione += "  MDL_SEG_CONT_PRIV.CAP1_____CAP AS PERSONA_CAP,";
            _condizione += "  MDL_DDB_PRVN_PRIV.SIGLA____TXC AS PERSONA_PROVINCIA,";
            _condizione += "  MDL_SEG_CONT_PRIV.NAZIONE1_NZE AS PERSONA_NAZIONE,";

            // TIPO is the person's type.
            _condizione += " MDL_SEG_CONT_PRIV.TIPO_____TXC  AS TIPO,";
            _condizione += "  'AP' AS ORIGINE ";
            _condizione += "FROM ";
            // The branch starts from every contact, and the WHERE limits it to companies.
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_AZND ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_AZND ON MDL_SEG_CONT_AZND.PROV1____UID = MDL_DDB_PRVN_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            _condizione += "  MDL_SEG_CNGR ON MDL_SEG_CNGR.CONTID___UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN ";
            _condizione += "  MDL_SEG_GRUP ON MDL_SEG_CNGR.GRUPID___UID = MDL_SEG_GRUP.ID_______RGD ";

            _condizione += "INNER JOIN";
            // These INNER joins mean companies with no related person give no rows.
            _condizione += "  MDL_SEG_RAPP ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "INNER JOIN";
            _condizione += "  MDL_SEG_CONT MDL_SEG_CONT_PRIV ON MDL_SEG_RAPP.IDPRIVAT_UID = MDL_SEG_CONT_PRIV.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_DDB_PRVN MDL_DDB_PRVN_PRIV ON MDL_SEG_CONT_PRIV.PROV1____UID = MDL_DDB_PRVN_PRIV.ID_______RGD ";

            _condizione += "LEFT OUTER JOIN";
            // The organisation joins are keyed on the company.
            _condizione += "  MDL_ORG_COMP ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT_AZND.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "  MDL_ORG_COMM ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD ";
            _condizione += "LEFT OUTER JOIN";
            _condizione += "\tMDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD ";


            foreach (object[] desc in theListaTipiContatto)
            {
                LITC _LITC = (LITC)desc[0];
                RCON _RCON = (RCON)desc[1];
                TCON _TCON = (TCON)desc[2];

                if (_LITC.APPLICAB_TXC == "AP")
                {
                    string _ALIAS = QuoteIdentifier("MDL_DDB_CNTT_" + _LITC.APPLICAB_TXC + "_" + _RCON.CODICE_TXC + "_" + _TCON.CODICE_TXC);
                    _condizione += " LEFT OUTER JOIN ";
                    // Extra 'AP' values are joined to the person.
                    _condizione = _condizione + "  MDL_DDB_CNTT " + _ALIAS + " ON MDL_SEG_CONT_PRIV.ID_______RGD = " + _ALIAS + ".IDRECORD_UID ";
                    _condizione = _condizione + "  AND " + _ALIAS + ".IDTCON___UID = '" + Convert.ToString(_TCON.ID_RGD).Replace("'", "''") + "' ";
                }
            }

            // The WHERE on the company type must stay the last clause, because the rule condition
            // is appended after it.
            _condizione += "WHERE";
            _condizione += "  MDL_SEG_CONT_AZND.TIPO_____TXC= 'A'";

            return _condizione;

        }







    }

}
