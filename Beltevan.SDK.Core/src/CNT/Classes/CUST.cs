/*
 * Maps a customer record to the MDL_CNT_CUST table, validates it before it is inserted or updated,
 * and creates test sessions and their execution rows for that customer. The create and update
 * hooks run the same two checks before handing over to the base class: a customer-code uniqueness
 * query and a recipient-code length rule chosen by PAPUBAMM_SNG. CreaTestManuali and
 * CreaTestProgrammati both read the session user and query the tests due for this customer. They
 * then create one SSTS session and one RILE row for each selected due row, copying the test's
 * fields into that row. The Find methods form a chain of lookup queries. Each one takes the
 * filters of the previous one plus one more, and sends a null filter to the database as
 * DBNull.Value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.ASS.Classes;
using Beltevan.SDK.Core.Modules.ASS.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;



namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Binds the class to MDL_CNT_CUST through its attributes. The record's key is ID_RGD, a member
    /// of BoundEntity, which every query and read below uses to identify this customer.
    /// </summary>
    [TableBinding("MDL_CNT_CUST", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CUST")]
    public class CUST : BoundEntity
    {
        /// <summary>
        /// Key of the parent CONT record. GetSummary and both Crea methods read that CONT through
        /// this value to build display names.
        /// </summary>
        [FieldBinding("IDCONTAT_UID", null, false, true, "Id Contatto"), FieldRuleString("UID", true), ParentBinding(typeof(CONT)), PartNumber("VN6366QD")]
        public string IDCONTAT_UID;
        /// <summary>
        /// Electronic-invoicing recipient code. Both save hooks require exactly 6 characters when
        /// PAPUBAMM_SNG is true and 7 otherwise, the same two numbers given to its string rule, and
        /// they may fill it with "0000000" themselves.
        /// </summary>
        [FieldBinding("PACODDES_TXC", null, true, true, "Fatturazione Codice Destinatario"), FieldRuleString(6, 7), PartNumber("HN8376FD")]
        public string PACODDES_TXC;
        /// <summary>
        /// Customer code. When it is non-empty, both save hooks reject the save if the
        /// GETCODICECLIENTE query returns any row for it.
        /// </summary>
        [FieldBinding("CLIECODI_TXG", null, true, true, "Codice Cliente"), FieldRuleString("TXG"), PartNumber("RN9366FD")]
        public string CLIECODI_TXG;
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio Rapporto"), FieldRuleDate, PartNumber("EN9376CD")]
        public DateTime? DATAINIZ_DTC;
        [FieldBinding("PARTNER__SNG", null, true, true, "Partner"), FieldRuleBoolean, PartNumber("FN1376CD")]
        public Boolean PARTNER_SNG;
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine Rapporto"), FieldRuleDate, PartNumber("FN0376CD")]
        public DateTime? DATAFINE_DTC;
        [FieldBinding("CLIECDIN_ING", null, true, false, "Codice Cliente Interno"), FieldRuleNumeric("ING", 0), PartNumber("KN3366GD")]
        public Int64 CLIECDIN_ING;
        /// <summary>
        /// PEC recipient address. On a customer that is not a public administration, a non-null
        /// value here stops the save hooks from defaulting a null PACODDES_TXC, so the save is
        /// refused instead.
        /// </summary>
        [FieldBinding("PAPECDES_EML", null, true, true, "Fatturazione PEC Destinatario"), FieldRuleString("EML"), PartNumber("HN9376FD")]
        public string PAPECDES_EML;
        /// <summary>
        /// Selects which recipient-code rule the save hooks apply. True demands a 6-character code;
        /// false demands 7 characters or allows the "0000000" default.
        /// </summary>
        [FieldBinding("PAPUBAMM_SNG", null, true, true, "Fatturazione Pubblica Amministrazione"), FieldRuleBoolean, PartNumber("HN7376FD")]
        public Boolean PAPUBAMM_SNG;
        [FieldBinding("SECTOKEN_TXX", null, true, false, "Security Token"), FieldRuleString("TXX"), PartNumber("CN1396BD")]
        public string SECTOKEN_TXX;

        public String ourTipoSelezionato = null;

        //-------------------------------------------------------------------------

        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Starts empty so the branches below can append to it; the catch replaces it with
                // null on failure.
                theSummaryText = "";

                CONT lCONT = new CONT();
                lCONT.ID_RGD = this.IDCONTAT_UID;
                // Reads the parent contact inside the caller's transaction. A failed read becomes
                // an exception, so the catch reports it with a null summary and false.
                if (!lCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Type "A" contacts use the company name alone; any other type is rendered as a
                // person, surname first. For example, surname S, title T and name N give "S T N",
                // and the same contact with a null or empty title gives "S N".
                if (lCONT.TIPO_TXC == "A")
                {
                    theSummaryText = theSummaryText + lCONT.AZNDNOME_DNM;
                } else if(lCONT.PERSTITL_TXG != null && lCONT.PERSTITL_TXG != "")
                {
                    theSummaryText = theSummaryText + lCONT.PERSCOGN_COG + " " + lCONT.PERSTITL_TXG + " " + lCONT.PERSNOME_NOM;
                }
                else
                {
                    theSummaryText = theSummaryText + lCONT.PERSCOGN_COG + " " + lCONT.PERSNOME_NOM;
                }

                return (true);
            }
            catch (Exception e)
            {
                // Every failure ends here, including the rethrown read error, and the exception is
                // wrapped in a new ErrorMessage.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return (false);
            }
        }


        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Codice Cliente
                // The uniqueness check runs only for a non-empty code. A null or empty code skips
                // straight to the recipient-code rules.
                if (this.CLIECODI_TXG != null && this.CLIECODI_TXG != "")
                {
                    DataTable lDataTable = null;
                    // The query runs in the caller's transaction. Because the record has no id
                    // before creation, a newly generated GUID is passed as INPUT_ID_CLIENTE,
                    // whereas OnBeforeUpdate passes this.ID_RGD.
                    if (!SqlServerDriver.ReadCustomTable(new GETCODICECLIENTE() { INPUT_CODICE_CLIENTE = { Value = this.CLIECODI_TXG }, INPUT_ID_CLIENTE = { Value = System.Guid.NewGuid().ToString() } }, theSqlTransaction, out lDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    // Any returned row means the code is already taken. The insert is refused with
                    // false before the base hook is reached.
                    if (lDataTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Cliente che si vuole inserire è già utilizzato da un altro contatto. Si prega di utilizzare un nuovo Codice Cliente.");
                        return false;
                    }
                }
                #endregion


                #region campo codice destinatario btw pa e non pa
                // Public administration makes the code mandatory at exactly 6 characters.
                // Otherwise a 7-character code is accepted, any other length is refused, and a
                // null code is defaulted to "0000000" unless a PEC address is present.
                if (this.PAPUBAMM_SNG)
                {
                    if (this.PACODDES_TXC != null)
                    {
                        // Length is tested on the string exactly as given, with no trimming, so
                        // spaces count. For example, "ABC12 " passes and "ABC12" is refused.
                        if (this.PACODDES_TXC.Length != 6)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Pubblica Amministrazione, prevede un Codice obbligatorio di 6 caratteri.");
                            return false;
                        }
                    }
                    else
                    {
                        // A null code is refused with the same message as a wrong length, because
                        // the code is mandatory for public administration.
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Pubblica Amministrazione, prevede un Codice obbligatorio di 6 caratteri.");
                        return false;
                    }

                }
                else
                {
                    if (this.PACODDES_TXC != null)
                    {
                        // For example, "ABC1234" passes, and "ABC123" or "ABC12345" is refused
                        // with the 7-character message.
                        if (this.PACODDES_TXC.Length != 7)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Committente diverso da Pubblica Amministrazione, prevede un Codice di 7 caratteri (valorizzato con la stringa ‘0000000’ in caso di ricezione tramite canale PEC).");
                            return false;

                        }
                    }
                    else
                    {
                        // When the code is null, a non-null PAPECDES_EML blocks the default. The
                        // message asks for an explicit 7-character code, so a customer with a PEC
                        // address must supply one.
                        if (this.PAPECDES_EML != null)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Committente diverso da Pubblica Amministrazione, prevede un Codice di 7 caratteri (valorizzato con la stringa ‘0000000’ in caso di ricezione tramite canale PEC).");
                            return false;
                        }

                        // Reached only when both the code and the PEC address are null. The field
                        // on this instance is changed before the base hook runs, so the caller
                        // also sees "0000000" afterwards.
                        this.PACODDES_TXC = "0000000";

                    }

                }
                #endregion


                // Runs only after both checks pass. The base class's pre-create result and error
                // message become this hook's result.
                return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception e)
            {
                // A query failure rethrown as ErrorMessageException also lands here and is wrapped
                // into a new ErrorMessage with false.
                theErrorMessage = new ErrorMessage(e);

                return false;
            }
        }

        /// <summary>
        /// Repeats the create hook's checks for updates. The one difference is the id passed to the
        /// uniqueness query.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Codice Cliente
                if (this.CLIECODI_TXG != null && this.CLIECODI_TXG != "")
                {
                    DataTable lDataTable = null;
                    // Passes the record's own ID_RGD as INPUT_ID_CLIENTE and runs in the caller's
                    // transaction. Any row returned is treated as the code being used by another
                    // contact, as the message below states.
                    if (!SqlServerDriver.ReadCustomTable(new GETCODICECLIENTE() { INPUT_CODICE_CLIENTE = { Value = this.CLIECODI_TXG }, INPUT_ID_CLIENTE = { Value = this.ID_RGD } }, theSqlTransaction, out lDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    if (lDataTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Cliente che si vuole inserire è già utilizzato da un altro contatto. Si prega di utilizzare un nuovo Codice Cliente.");
                        return false;
                    }
                }
                #endregion

                #region campo codice destinatario btw pa e non pa
                // Same recipient-code rules as in OnBeforeCreate. A change to one block needs the
                // same change in the other, or create and update will accept different data.
                if (this.PAPUBAMM_SNG)
                {
                    if (this.PACODDES_TXC != null)
                    {
                        if (this.PACODDES_TXC.Length != 6)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Pubblica Amministrazione, prevede un Codice obbligatorio di 6 caratteri.");
                            return false;
                        }
                    }
                    else
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Pubblica Amministrazione, prevede un Codice obbligatorio di 6 caratteri.");
                        return false;
                    }

                }
                else
                {
                    if (this.PACODDES_TXC != null)
                    {
                        if (this.PACODDES_TXC.Length != 7)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Committente diverso da Pubblica Amministrazione, prevede un Codice di 7 caratteri (valorizzato con la stringa ‘0000000’ in caso di ricezione tramite canale PEC).");
                            return false;
                        }
                    }
                    else
                    {
                        if (this.PAPECDES_EML != null)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Destinatario per la Fatturazione Elettronica, in caso di Committente diverso da Pubblica Amministrazione, prevede un Codice di 7 caratteri (valorizzato con la stringa ‘0000000’ in caso di ricezione tramite canale PEC).");
                            return false;
                        }

                        // Defaulting also applies on update. Clearing the code on a
                        // non-public-administration customer without a PEC address sets it to
                        // "0000000" rather than saving a null.
                        this.PACODDES_TXC = "0000000";
                    }
                }
                #endregion


                // Only a record that passes both checks reaches the base update hook, whose result
                // is returned as is.
                return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                return false;
            }
        }


        /// <summary>
        /// Runs the query named CNT_GETLASTCODICECLIENTEINTERNO with an empty parameter list,
        /// outside any transaction, and returns the first cell of its first row. It leaves this
        /// instance's fields unchanged.
        /// </summary>
        public bool GetLastCodiceClienteInterno(out Int64 theLastCodiceClienteInterno, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lDataTable = new DataTable();
                List<SqlParameter> lSqlParameterList = new List<SqlParameter>();


                if (!SqlServerDriver.ReadCustomTable("CNT_GETLASTCODICECLIENTEINTERNO", lSqlParameterList, out lDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


                // The cast unboxes exactly an Int64. No rows throws on Rows[0], and DBNull or any
                // other numeric type throws InvalidCastException; both reach the catch, which
                // returns false with 0.
                theLastCodiceClienteInterno = (Int64)lDataTable.Rows[0][0];

                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theLastCodiceClienteInterno = 0;
                return (false);
            }
        }

        /// <summary>
        /// Looks up a customer id for a contact through GETIDCLIENTE, passing theIdContatto as
        /// INPUT_ID_AZIENDA. It runs outside any transaction and leaves this instance unchanged.
        /// </summary>
        public bool GetIdClienteByContatto(string theIdContatto, out string theIdCliente, out ErrorMessage theErrorMessage)
        {
            try
            {
                theIdCliente = null;
                DataTable lDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETIDCLIENTE() { INPUT_ID_AZIENDA = { Value = theIdContatto } }, out lDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Only a single matching row yields an id. Zero or several rows leave theIdCliente
                // null while still returning true, so callers must test for null as well as for
                // false.
                if (lDataTable.Rows.Count == 1)
                {
                    // The first column of the row is turned into text with ToString, whatever its
                    // stored type.
                    theIdCliente = lDataTable.Rows[0][0].ToString();
                }

                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theIdCliente = null;
                return (false);
            }
        }

        //--------------------------------------------------------------------------
        //ReadCustomTable
        public bool TELNEREX_GetClienteByCodiceAlfanumerico(String theCodice, out CUST theCUST, out ErrorMessage theErrorMessage)
        {

            try
            {
             
                DataTable lDataTable = null;
                // Queries FINDCUSTBYCODICE with theCodice as given and outside any transaction.
                // The result is a separate CUST, and this instance is not modified.
                if (!SqlServerDriver.ReadCustomTable(
                    new FINDCUSTBYCODICE() { INPUT_CODICE = { Value = theCodice } },
                    out lDataTable, out theErrorMessage)) 
                    throw new ErrorMessageException(theErrorMessage);

                //aggiorno il cliente e conto la riga del datatable 
                if (lDataTable.Rows.Count == 1)
                {
                    // A new CUST is filled from the single row by LoadFromDataRow. Zero or several
                    // rows give a null customer with a true result, so a duplicated code looks the
                    // same to the caller as a missing one.
                    theCUST = new CUST();
                    theCUST.LoadFromDataRow(lDataTable.Rows[0]);
                }
                else
                {
                    theCUST = null;
                }
            
                return true;
            }
            catch (Exception lException)
            {
                //do error
                theErrorMessage = new ErrorMessage(lException);
                // On failure the customer out is null and false is returned, so callers must check
                // the boolean to tell an error from a code that was not found.
                theCUST = null;

                //because of error
                return false;
            }
        }

        //--------------------------------------------------------------------------
        //partiamo con il current
        public bool CreaTestManuali(String theIdArea, String theIdSito, String theIdTipoDispositivo, String theIdProdottoTipoDispositivo, String theIdDispositivo, String theIdTipoSistema, String theIdProdottoTipoSistema, String theIdSistema, String theIdTipoComponente, String theIdProdottoTipoComponente, String theIdComponente, String theIdPianoTest, out Boolean theSessionCreate, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Both outs are set first. Every path that returns true without creating a session
                // therefore reports theSessionCreate as false.
                theErrorMessage = null;
                theSessionCreate = false;

                //1) trovo l'utente
                USER lUSER = new USER();
                // The operator is the user of SESS.ActiveSession. The USER read must succeed
                // before anything is created, and its ID_RGD becomes the session's operator.
                lUSER.ID_RGD = SESS.ActiveSession.IDUSER_UID;
                if (!lUSER.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //2) cerco i test
                DataTable lDataTable = new DataTable();


                // Each null filter argument is sent as DBNull.Value and the others as their
                // strings. The client filter is always this.ID_RGD, so ID_RGD must be set before
                // the call. Each returned row is read below through its ID_TEST, ID_DISPOSITIVO
                // and ID_SISTEMA_COMPONENTE columns.
                if (!SqlServerDriver.ReadCustomTable(
                    new LISTTESTDAESEGUIREMANUALI() { INPUT_ID_CLIENTE_CONTABIL = { Value = this.ID_RGD }, INPUT_ID_AREA = { Value = theIdArea == null ? DBNull.Value : (Object)theIdArea }, INPUT_ID_SITO = { Value = theIdSito == null ? DBNull.Value : (Object)theIdSito }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo == null ? DBNull.Value : (Object)theIdTipoDispositivo }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo == null ? DBNull.Value : (Object)theIdProdottoTipoDispositivo }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo == null ? DBNull.Value : (Object)theIdDispositivo }, INPUT_ID_TIPO_SISTEMA = { Value = theIdTipoSistema == null ? DBNull.Value : (Object)theIdTipoSistema }, INPUT_ID_PRODOTT_TIPO_SIST = { Value = theIdProdottoTipoSistema == null ? DBNull.Value : (Object)theIdProdottoTipoSistema }, INPUT_ID_SISTEMA = { Value = theIdSistema == null ? DBNull.Value : (Object)theIdSistema }, INPUT_ID_TIPO_COMPONENTE = { Value = theIdTipoComponente == null ? DBNull.Value : (Object)theIdTipoComponente }, INPUT_ID_PRODOTT_TIPO_COMP = { Value = theIdProdottoTipoComponente == null ? DBNull.Value : (Object)theIdProdottoTipoComponente }, INPUT_ID_COMPONENTE = { Value = theIdComponente == null ? DBNull.Value : (Object)theIdComponente } }, 
                    out lDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //is it worth it
                if (lDataTable.Rows.Count > 0)
                {
                    //3) troviamo il piano di test
                    PNTS lPNTS = new PNTS();
                    // theIdPianoTest is used without a null check. The PNTS read decides whether
                    // the plan exists, and a failed read aborts the method with false.
                    lPNTS.ID_RGD = theIdPianoTest;
                    if (!lPNTS.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    //4 troviamo i test del piano
                    TEST lTEST = new TEST();
                    DataTable lTestDataTable = new DataTable();
                    // Loads every TEST whose IDPNTEST_UID points at the plan into lTestDataTable.
                    // lTEST is then reused only to read rows of that table.
                    if (!lTEST.Read(new BoundEntity.ParentReference(lPNTS, "IDPNTEST_UID"), lTestDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    //facciamo il giro per vedere se i dati andoiamo in sessione
                    Boolean puoFare = false;
                    // Stops at the first plan test that appears among the due tests. If there is
                    // no overlap, no session is created and the method returns true with
                    // theSessionCreate false.
                    foreach (DataRow lDataRowTest in lTestDataTable.Rows)
                    {
                        lTEST.LoadFromDataRow(lDataRowTest);

                        // For example, with due tests T1 and T2 and plan tests T2 and T3, the
                        // match on T2 sets puoFare and ends the loop.
                        if (lDataTable.Select("ID_TEST = '" + lTEST.ID_RGD + "'").Length != 0)
                        {
                            puoFare = true;
                            break;
                        }
                    }

                    //se previsti i test andiamo in sessione
                    if (puoFare)
                    {
                        //5) troviamo il cliente
                        SSTS lSSTS = new SSTS();

                        // The customer is read again by id instead of using this instance's
                        // fields. IDCONTAT_UID therefore comes from the stored record, even if
                        // this object holds only ID_RGD.
                        CUST lCUST = new CUST();
                        lCUST.ID_RGD = this.ID_RGD;
                        if (!lCUST.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        CONT lCONT = new CONT();
                        lCONT.ID_RGD = lCUST.IDCONTAT_UID;
                        if (!lCONT.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        // PROGRAMM_SNG false marks a manual session; CreaTestProgrammati sets it
                        // to true.
                        lSSTS.PROGRAMM_SNG = false;
                        // Uses the company name when it is non-null and otherwise surname plus
                        // name. Unlike GetSummary, this choice ignores TIPO_TXC and the title.
                        lSSTS.NOME_TXG = "Sessione Manuale di Test per il Cliente: " + (lCONT.AZNDNOME_DNM != null ? lCONT.AZNDNOME_DNM : lCONT.PERSCOGN_COG + " " + lCONT.PERSNOME_NOM);
                        lSSTS.IDCLICNT_UID = this.ID_RGD;
                        lSSTS.IDOPERAT_COW = lUSER.ID_RGD;

                        // Any result other than Success becomes an exception. The session is
                        // created before the rows because each RILE stores lSSTS.ID_RGD in
                        // IDSSTEST_UID.
                        if (lSSTS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);


                        // Set as soon as the session exists. The catch resets it to false if a
                        // later step fails, even though the session was already created by then.
                        theSessionCreate = true;

                        //6) cominciamo a fare 
                        foreach (DataRow lDataRow in lDataTable.Rows)
                        {
                            //loadiamo la riga dei dati etc 
                            String lIdTest = lDataRow["ID_TEST"].ToString();
                            String lIdDispositivo = lDataRow["ID_DISPOSITIVO"].ToString();
                            // One id column holds either a component or a system; the probes below
                            // decide which.
                            String lIdComponenteSistema = lDataRow["ID_SISTEMA_COMPONENTE"].ToString();

                            //if the test is there 
                            if (lTestDataTable.Select("ID_______RGD = '" + lIdTest + "'").Length != 0)
                            {
                                // Only due rows whose test belongs to the chosen plan, matched on
                                // the plan table's ID_______RGD column, reach this point; other
                                // due rows are skipped. The test is then read by id to get every
                                // field copied below.
                                TEST lTest = new TEST();
                                lTest.ID_RGD = lIdTest;
                                if (!lTest.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                                Boolean lIsSistema = false;
                                Boolean lIsComponente = false;

                                // The same id is probed as a component and as a system
                                // independently. Each flag is set only when Exists reports the
                                // record, so both can be true or both false.
                                COMP lCOMP = new COMP();
                                lCOMP.ID_RGD = lIdComponenteSistema;
                                if (lCOMP.Exists(out theErrorMessage))
                                {
                                    if (!lCOMP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                                    lIsComponente = true;
                                }


                                SIST lSIST = new SIST();
                                lSIST.ID_RGD = lIdComponenteSistema;
                                if (lSIST.Exists(out theErrorMessage))
                                {
                                    if (!lSIST.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                                    lIsSistema = true;
                                }

                                //creato la riga di esecuzione
                                RILE lRILE = new RILE();
                                // The measurement part of the row starts blank: null id and date,
                                // value 0, not executed and no notes.
                                lRILE.ID_RGD = null;
                                lRILE.DATARILE_DTC = null;
                                lRILE.VALORE_ING = 0;
                                lRILE.ESEGUITO_SNG = false;
                                lRILE.NOTE_TXC = null;

                                // Copies the test's code, instructions, name, period, thresholds,
                                // limits and reference value into the TS fields, so the row holds
                                // its own copy of them.
                                lRILE.TSCODICE_TXC = lTest.CODICE_TXC;
                                lRILE.TSISTRUZ_TXC = lTest.ISTRUZIO_TXC;
                                lRILE.TSNOME_TXG = lTest.NOME_TXG;
                                lRILE.TSPERIOD_ING = lTest.PERIODIC_ING;
                                lRILE.TSSOGATT_ING = lTest.SOGLATTE_ING;
                                lRILE.TSSOGCRI_ING = lTest.SOGLCRIT_ING;
                                lRILE.TSVALMAX_ING = lTest.VALORMAX_ING;
                                lRILE.TSVALMIN_ING = lTest.VALORMIN_ING;
                                lRILE.TSVALRIF_TXG = lTest.VALRIFER_TXG;

                                // Links the row to the session created above, to the due row's
                                // device and to the test.
                                lRILE.IDSSTEST_UID = lSSTS.ID_RGD;
                                lRILE.IDDISPOS_UID = lIdDispositivo;
                                lRILE.IDTEST_UID = lIdTest;

                                // The due row's ID_SISTEMA_COMPONENTE goes into IDTIPCOM_UID when
                                // it is a component and into IDTIPSIS_UID when it is a system. It
                                // can go into both fields or neither.
                                if (lIsComponente) lRILE.IDTIPCOM_UID = lIdComponenteSistema; else lRILE.IDTIPCOM_UID = null;
                                if (lIsSistema) lRILE.IDTIPSIS_UID = lIdComponenteSistema; else lRILE.IDTIPSIS_UID = null;


                                // A failed creation aborts the loop through the catch. Rows
                                // created earlier in the loop are not undone by any code here.
                                if (lRILE.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

                            }

                        }

                    }

                }

                // Returned both when rows were created and when there was nothing to do;
                // theSessionCreate tells the two cases apart.
                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSessionCreate = false;
                return (false);
            }

        }

        //partiamo 
        public bool CreaTestProgrammati(out Boolean theSessionCreate, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Set first so that the path with no due rows returns true with theSessionCreate
                // false.
                theErrorMessage = null;
                theSessionCreate = false;

                //1) trovo l'utente
                USER lUSER = new USER();
                // Same operator lookup as in CreaTestManuali, using the active session's user.
                lUSER.ID_RGD = SESS.ActiveSession.IDUSER_UID;
                if (!lUSER.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //2) cerco i test
                DataTable lDataTable = new DataTable();
                // Only the client id filters this query. There is no plan, area or device filter,
                // so every returned row becomes an execution row.
                if (!SqlServerDriver.ReadCustomTable(new LISTTESTDAESEGUIREPROGRAMMATI() { INPUT_ID_CLIENTE_CONTABIL = { Value = this.ID_RGD } }, out lDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                //is worth it
                if (lDataTable.Rows.Count > 0)
                {
                    //5) troviamo il cliente
                    SSTS lSSTS = new SSTS();

                    // The customer and its contact are read again by id to build the session name,
                    // as in the manual path.
                    CUST lCUST = new CUST();
                    lCUST.ID_RGD = this.ID_RGD;
                    if (!lCUST.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    CONT lCONT = new CONT();
                    lCONT.ID_RGD = lCUST.IDCONTAT_UID;
                    if (!lCONT.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    // PROGRAMM_SNG true marks a programmed session. Its name and operator are
                    // built the same way as in CreaTestManuali, with a different prefix.
                    lSSTS.PROGRAMM_SNG = true;
                    lSSTS.NOME_TXG = "Sessione Programmata di Test per il Cliente: " + (lCONT.AZNDNOME_DNM != null ? lCONT.AZNDNOME_DNM : lCONT.PERSCOGN_COG + " " + lCONT.PERSNOME_NOM);
                    lSSTS.IDCLICNT_UID = this.ID_RGD;
                    lSSTS.IDOPERAT_COW = lUSER.ID_RGD;

                    // The session must exist before the loop because every RILE below stores its
                    // ID_RGD.
                    if (lSSTS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);


                    // Set as soon as the session exists; the catch resets it to false if a later
                    // row fails.
                    theSessionCreate = true;

                    //6) cominciamo a fare 
                    foreach (DataRow lDataRow in lDataTable.Rows)
                      {
                        //loadiamo la riga dei dati etc 
                        String lIdDispositivo = lDataRow["ID_DISPOSITIVO"].ToString();
                        // This query's rows use the same ID_DISPOSITIVO and ID_TEST column names
                        // as the manual query, but the component or system id column is read below
                        // as ID_COMPONENTE_SISTEMA.
                        String lIdTest = lDataRow["ID_TEST"].ToString();

                        String lIdCom= null;
                        String lIdSis= null;

                        // Same component and system probe as in the manual path, done here before
                        // the TEST read. lIdCom and lIdSis stay null when the id is neither.
                        COMP lCOMP = new COMP(); lCOMP.ID_RGD = lDataRow["ID_COMPONENTE_SISTEMA"].ToString();
                        if (lCOMP.Exists(out theErrorMessage))
                        {
                            if (!lCOMP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            lIdCom = lCOMP.ID_RGD;
                        }

                        SIST lSIST = new SIST(); lSIST.ID_RGD = lDataRow["ID_COMPONENTE_SISTEMA"].ToString();
                        if (lSIST.Exists(out theErrorMessage))
                        {
                            if (!lSIST.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            lIdSis= lSIST.ID_RGD;
                        }

                        TEST lTest = new TEST();
                        lTest.ID_RGD = lIdTest;
                        // There is no plan membership check here: each due row's test is read and
                        // copied, whatever plan it comes from.
                        if (!lTest.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        //creato la riga di esecuzione
                        RILE lRILE = new RILE();
                        // The measurement part starts blank, exactly as in the manual path.
                        lRILE.ID_RGD = null;
                        lRILE.DATARILE_DTC = null;
                        lRILE.VALORE_ING = 0;
                        lRILE.ESEGUITO_SNG = false;
                        lRILE.NOTE_TXC = null;

                        // Test fields are copied one by one into the TS fields, the same set as in
                        // CreaTestManuali.
                        lRILE.TSCODICE_TXC = lTest.CODICE_TXC;
                        lRILE.TSISTRUZ_TXC = lTest.ISTRUZIO_TXC;
                        lRILE.TSNOME_TXG = lTest.NOME_TXG;
                        lRILE.TSPERIOD_ING = lTest.PERIODIC_ING;
                        lRILE.TSSOGATT_ING = lTest.SOGLATTE_ING;
                        lRILE.TSSOGCRI_ING = lTest.SOGLCRIT_ING;
                        lRILE.TSVALMAX_ING = lTest.VALORMAX_ING;
                        lRILE.TSVALMIN_ING = lTest.VALORMIN_ING;
                        lRILE.TSVALRIF_TXG = lTest.VALRIFER_TXG;

                        lRILE.IDSSTEST_UID = lSSTS.ID_RGD;
                        lRILE.IDDISPOS_UID = lIdDispositivo;
                        lRILE.IDTEST_UID = lIdTest;

                        // These receive null when no component or system matched the row's id.
                        lRILE.IDTIPCOM_UID = lIdCom != null ? lIdCom : null; 
                        lRILE.IDTIPSIS_UID = lIdSis != null ? lIdSis : null; 
                                                 

                        // A failed creation ends the method with false; rows created earlier in
                        // the loop remain as they are.
                        if (lRILE.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

                    }

                }

                // True also covers the case with no due rows, where no session is created.
                return (true);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSessionCreate = false;
                return (false);
            }

        }

        //-------------------------------------------------------------------------------

        //troviamo le aree del cliente
        public bool FindAree(String theIdCliente, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // First step of the lookup chain, filtering only by the client id. That id is
                // passed as given, without the DBNull conversion that the optional filters get.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEAREE() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                // A failed query returns false with a null table, never a partly filled one.
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo i siti del cliente
        public bool FindSiti(String theIdCliente, Object theIdArea, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // A null area means no area filter and is sent as DBNull.Value. Because the
                // parameter is an Object, a caller can also pass DBNull.Value or a boxed id
                // directly.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTESITI() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo i tipi dispositivo del cliente
        public bool FindTipiDispositivo(String theIdCliente, Object theIdArea, Object theIdSito, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Adds the site to the area filter. Each later Find method repeats all earlier
                // filters and appends one more, in the order area, site, device type, device
                // product type, device.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTETIPIDISPOSITIVO() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo i prodotto tipo dispositivo del cliente
        public bool FindProdottiTipoDispositivo(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Filters by the device type chosen after area and site; any of the three may be
                // null and is then not applied.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEPRODOTTITIPODISPOS() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo dispositivo del cliente
        public bool FindDispositivi(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Last filter before the chain splits: the system branch and the component branch
                // both start from these five filters.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEDISPOSITIVI() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo tipo sisteam del cliente
        public bool FindTipiSistema(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // System branch: FindTipiSistema, FindProdottiTipoSistema and FindSistemi each add
                // one more filter, system type and then system product type.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTETIPISISTEMA() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo prodotto tipo sisteam del cliente
        public bool FindProdottiTipoSistema(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, Object theIdTipoSistema, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Adds the system type to the device-level filters; the result feeds the choice of
                // system product type.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEPRODOTTITIPOSISTEMA() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value }, INPUT_ID_TIPO_SISTEMA = { Value = theIdTipoSistema != null ? theIdTipoSistema : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo sistema del cliente
        public bool FindSistemi(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, Object theIdTipoSistema, Object theIdProdottoTipoSistema, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Uses all eight filters of the system branch, the same as the system-side
                // arguments that CreaTestManuali passes to its due-test query.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTESISTEMI() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value }, INPUT_ID_TIPO_SISTEMA = { Value = theIdTipoSistema != null ? theIdTipoSistema : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_SIST = { Value = theIdProdottoTipoSistema != null ? theIdProdottoTipoSistema : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo tipo componente del cliente
        public bool FindTipiComponente(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Component branch: it takes the same filters as FindTipiSistema and continues
                // with component type and then component product type, in parallel with the system
                // branch.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTETIPICOMPONENTE() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo prodotto tipo componente del cliente
        public bool FindProdottiTipoComponente(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, Object theIdTipoComponente, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Adds the component type to the device-level filters; the result feeds the choice
                // of component product type.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEPRODOTTITIPOCOMPON() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value }, INPUT_ID_TIPO_COMPONENTE = { Value = theIdTipoComponente != null ? theIdTipoComponente : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo componente del cliente
        public bool FindComponenti(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, Object theIdTipoComponente, Object theIdProdottoTipoComponente, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Uses all eight filters of the component branch. CreaTestManuali sends the
                // system-side and component-side filters together in one query.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTECOMPONENTI() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value }, INPUT_ID_TIPO_COMPONENTE = { Value = theIdTipoComponente != null ? theIdTipoComponente : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_COMP = { Value = theIdProdottoTipoComponente != null ? theIdProdottoTipoComponente : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }

        //troviamo piano di test cliente
        public bool FindPianiTest(String theIdCliente, Object theIdArea, Object theIdSito, Object theIdTipoDispositivo, Object theIdProdottoTipoDispositivo, Object theIdDispositivo, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                // Test plans are filtered down to the device level only; no system or component
                // filter applies to them.
                if (!SqlServerDriver.ReadCustomTable(new LISTCLIENTEPIANITEST() { INPUT_ID_CLIENTE_CONTABIL = { Value = theIdCliente }, INPUT_ID_AREA = { Value = theIdArea != null ? theIdArea : DBNull.Value }, INPUT_ID_SITO = { Value = theIdSito != null ? theIdSito : DBNull.Value }, INPUT_ID_TIPO_DISPOSITIVO = { Value = theIdTipoDispositivo != null ? theIdTipoDispositivo : DBNull.Value }, INPUT_ID_PRODOTT_TIPO_DISP = { Value = theIdProdottoTipoDispositivo != null ? theIdProdottoTipoDispositivo : DBNull.Value }, INPUT_ID_DISPOSITIVO = { Value = theIdDispositivo != null ? theIdDispositivo : DBNull.Value } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                // Like every Find method, a failure yields false with a null table and the
                // exception wrapped in the error message.
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }

        }
    }
}
