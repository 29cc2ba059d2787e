/*
 * Declares six BoundEntity classes (PRAU, PRCL, PRFS, PRFU, PRRU, RAQU) whose attributes bind each
 * public field to a table column, with ParentBinding links that chain them together: PRFU joins a
 * PRCL to a FUNZ, PRFS joins a PRFU to a SETT, and RAQU points at a RAPP plus a PRCL, FUNZ and
 * SETT. GetSummary overrides build a display text, and the UIGetLista methods return id/text pairs
 * for pick lists. RAQU's three list methods form a cascade: the chosen PRCL filters the functions,
 * and the chosen PRCL plus FUNZ filter the sectors. Every method reports failure by returning
 * false with an ErrorMessage. Inner failures are thrown as ErrorMessageException and caught in the
 * same method, so nothing escapes to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.SEC.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    #region PRAU
    /// <summary>
    /// The first argument of TableBinding and of each FieldBinding is the table or column name.
    /// Column names are padded with extra underscores (for example "USERID___UID"), so they do not
    /// always match the C# field name, and code that passes a column name as a string must use the
    /// padded form.
    /// </summary>
    [TableBinding("MDL_SEG_PRAU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRAU")]
    public class PRAU : BoundEntity
    {
        /// <summary>
        /// This field carries ParentBinding to CONT, and UIGetListaContatti supplies its candidate
        /// values as CONT ids.
        /// </summary>
        [FieldBinding("ESTCONID_UID", null, true, true, "Id Contatto Estensore")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("UN8356XD")]
        public string ESTCONID_UID;

        [FieldBinding("DISABILI_SNG", null, true, true, "Disabilitato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ON6366AD")]
        public bool DISABILI_SNG;

        [FieldBinding("NOMECOMP_TXC", null, false, true, "Nome Completo")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("ON7366AD")]
        public string NOMECOMP_TXC;

        /// <summary>
        /// UIGetListaUtenti compares this value with USER ids ignoring case, and adds the matching
        /// user to the list even when the user query did not return it.
        /// </summary>
        [FieldBinding("USERID___UID", null, true, true, "Id User Security")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("JN5366AD")]
        public string USERID_UID;

        [FieldBinding("GRUPID___UID", null, true, true, "Id Gruppo Security")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("RN4366MD")]
        public string GRUPID_UID;

        /// <summary>
        /// The summary is simply NOMECOMP_TXC, with no database access, so the SqlTransaction
        /// argument is not used here.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOMECOMP_TXC;
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // The pattern repeated throughout: any exception is turned into an ErrorMessage,
                // the out values are set to null, and false is returned.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// Builds the contact pick list from the LISTCONTATTIPERSONEORDBYCNOME query, keeping the
        /// query's row order. The default value is always null. Unlike UIGetListaUtenti, it does
        /// not append the currently stored ESTCONID_UID when the query leaves it out.
        /// </summary>
        public bool UIGetListaContatti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaContatti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaContatti = new List<KeyValuePair<object, string>>();
                DataTable theDataTableRegister = new DataTable();
                // A failed read is rethrown as ErrorMessageException so that the single catch
                // block below turns it into the false result.
                if (!SqlServerDriver.ReadCustomTable(new LISTCONTATTIPERSONEORDBYCNOME(), out theDataTableRegister, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow theDataRowRegister in theDataTableRegister.Rows)
                {
                    CONT theCONT = new CONT();
                    // Each row is loaded into a fresh CONT only to read its fields. The entity is
                    // not kept afterwards.
                    theCONT.LoadFromDataRow(theDataRowRegister);
                    // The display text is PERSCOGN_COG, one space, then PERSNOME_NOM. For example,
                    // values "A" and "B" give "A B". The key is the contact's ID_RGD.
                    theListaContatti.Add(new KeyValuePair<object, string>(theCONT.ID_RGD, theCONT.PERSCOGN_COG + " " + theCONT.PERSNOME_NOM));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaContatti = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the user pick list from the LISTUTENTIORDERBYFULLNAME query as (ID_RGD,
        /// FULLNAME_TXG) pairs. It also makes sure the user stored in USERID_UID appears, so an
        /// existing value still has an entry to display.
        /// </summary>
        public bool UIGetListaUtenti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaUtenti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaUtenti = new List<KeyValuePair<object, string>>();
                DataTable theDataTableRegister = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new LISTUTENTIORDERBYFULLNAME(), out theDataTableRegister, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // This flag records whether the stored USERID_UID was among the queried rows.
                bool trovato = false;
                foreach (DataRow theDataRowRegister in theDataTableRegister.Rows)
                {
                    Beltevan.SDK.Core.Modules.SEC.Classes.USER theUSER = new Beltevan.SDK.Core.Modules.SEC.Classes.USER();
                    theUSER.LoadFromDataRow(theDataRowRegister);
                    theListaUtenti.Add(new KeyValuePair<object, string>(theUSER.ID_RGD, theUSER.FULLNAME_TXG));
                    // The match ignores case by lowering both sides. For example, a stored "ABC"
                    // matches a row id "abc", so no extra entry is added.
                    if (USERID_UID != null && USERID_UID.ToLower() == theUSER.ID_RGD.ToLower())
                    {
                        trovato = true;
                    }
                }
                // Runs only when a user is stored but the query did not return it. That user is
                // read by id and appended at the end of the list, after the sorted entries.
                if (USERID_UID != null && !trovato)
                {
                    Beltevan.SDK.Core.Modules.SEC.Classes.USER theUSER = new Beltevan.SDK.Core.Modules.SEC.Classes.USER();
                    theUSER.ID_RGD = USERID_UID;
                    // If the stored user cannot be read, the whole call fails and returns no list,
                    // rather than returning a list without it.
                    if (!theUSER.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaUtenti.Add(new KeyValuePair<object, string>(theUSER.ID_RGD, theUSER.FULLNAME_TXG));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaUtenti = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
    #endregion

    #region PRCL
    [TableBinding("MDL_SEG_PRCL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRCL")]
    public class PRCL : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("JN7376ND")]
        public string NOME_TXG;

        /// <summary>
        /// The summary is just NOME_TXG, read from memory with no query.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
    }
    #endregion

    #region PRFS
    /// <summary>
    /// The UniqueConstraint key is shared by the FieldUniqueConstraint on IDPRFU_UID and on
    /// IDSETT_UID, so the pair of values forms a single unique key.
    /// </summary>
    [TableBinding("MDL_SEG_PRFS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRFS")]
    [UniqueConstraint("KN7376ND", "Univocità del Settore per la Funzione del Profilo")]
    public class PRFS : BoundEntity
    {
        /// <summary>
        /// Parent link to PRFU. PRFU.OnBeforeDelete and RAQU.UIGetListaSettoriFunzione look up rows
        /// of this table by the column "IDPRFU___UID".
        /// </summary>
        [FieldBinding("IDPRFU___UID", null, false, false, "Id Funzione del Profilo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRFU))]
        [FieldUniqueConstraint("KN7376ND")]
        [PartNumber("KN5376ND")]
        public string IDPRFU_UID;

        /// <summary>
        /// UIGetListaSettoriFunzione reads the SETT named here for each PRFS row under the chosen
        /// PRFU.
        /// </summary>
        [FieldBinding("IDSETT___UID", null, false, true, "Id Settore")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SETT))]
        [FieldUniqueConstraint("KN7376ND")]
        [PartNumber("KN6376ND")]
        public string IDSETT_UID;

        [FieldBinding("UNIVOCA__SNG", null, true, true, "Funzione Univoca del Profilo per Dipendente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("KN4376ND")]
        public bool UNIVOCA_SNG;

        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("QN3376ND")]
        public long POSIZION_ING;
    }
    #endregion

    #region PRFU
    /// <summary>
    /// The UniqueConstraint key is shared by IDPRCL_UID and IDFUNZ_UID, so the pair of values forms
    /// a single unique key.
    /// </summary>
    [TableBinding("MDL_SEG_PRFU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRFU")]
    [UniqueConstraint("KN2376ND", "Univocità della Funzione nel Profilo")]
    public class PRFU : BoundEntity
    {
        [FieldBinding("IDPRCL___UID", null, false, false, "Id Profilo di Classificazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRCL))]
        [FieldUniqueConstraint("KN2376ND")]
        [PartNumber("KN0376ND")]
        public string IDPRCL_UID;

        [FieldBinding("IDFUNZ___UID", null, false, true, "Id Funzione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        [FieldUniqueConstraint("KN2376ND")]
        [PartNumber("KN1376ND")]
        public string IDFUNZ_UID;

        [FieldBinding("UNIVOCA__SNG", null, true, true, "Funzione Univoca del Profilo per Dipendente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN9376ND")]
        public bool UNIVOCA_SNG;

        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("QN2376ND")]
        public long POSIZION_ING;

        /// <summary>
        /// Reads the parent PRCL and the FUNZ within the caller's transaction, then joins their
        /// NOME_TXG values. For example, a FUNZ named "F" and a PRCL named "P" with UNIVOCA_SNG
        /// true give "Funzione: F - Profilo: P (Univoca)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Starts empty and is filled in only after both reads succeed. If either read
                // fails, the catch sets it to null.
                theSummaryText = "";

                // Lettura Profilo di Classificazione
                PRCL thePRCL = new PRCL();
                thePRCL.ID_RGD = IDPRCL_UID;
                // The read is passed theSqlTransaction, so it runs inside the caller's open
                // transaction.
                if (!thePRCL.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Lettura Funzione
                FUNZ theFUNZ = new FUNZ();
                theFUNZ.ID_RGD = IDFUNZ_UID;
                if (!theFUNZ.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Impostazione Riassunto
                theSummaryText += "Funzione: " + theFUNZ.NOME_TXG + " - Profilo: " + thePRCL.NOME_TXG;

                // The suffix always shows one of the two states, so the summary has the same form
                // whether the flag is set or not.
                if (UNIVOCA_SNG)
                {
                    theSummaryText += " (Univoca)";
                }
                else
                {
                    theSummaryText += " (Non Univoca)";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// Before this PRFU row is deleted, asks PRFS to delete through a ParentReference to this
        /// entity on column "IDPRFU___UID". Only after that succeeds does it call the base hook,
        /// all in the same transaction.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                PRFS thePRFS = new PRFS();
                // If this delete fails, the method returns false without reaching
                // base.OnBeforeDelete.
                if (!thePRFS.Delete(theSqlTransaction, new ParentReference(this, "IDPRFU___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The base hook's result and error message become this method's result.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
    #endregion

    #region PRRU
    /// <summary>
    /// Links a PRCL to a CMS RUOL through two parent bindings. It has no custom behaviour of its
    /// own.
    /// </summary>
    [TableBinding("MDL_SEG_PRRU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-PRRU")]
    public class PRRU : BoundEntity
    {
        [FieldBinding("IDPRCL___UID", null, false, false, "Id Profilo di Classificazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRCL))]
        [PartNumber("TN7396CD")]
        public string IDPRCL_UID;

        [FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RUOL))]
        [PartNumber("TN8396CD")]
        public string IDRUOL_UID;
    }
    #endregion

    #region RAQU
    /// <summary>
    /// Its three UIGetLista methods feed a cascade. The list of profiles comes first, the functions
    /// depend on the chosen IDPRCL___UID, and the sectors depend on both IDPRCL___UID and
    /// IDFUNZ___UID, passed in theParentKeys.
    /// </summary>
    [TableBinding("MDL_SEG_RAQU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-RAQU")]
    public class RAQU : BoundEntity
    {
        [FieldBinding("IDRAPP___UID", null, false, false, "Id Rapporto Professionale")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RAPP))]
        [PartNumber("PN8396ED")]
        public string IDRAPP_UID;

        [FieldBinding("IDPRCL___UID", null, true, true, "Id Profilo di Classificazione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRCL))]
        [PartNumber("PN9396ED")]
        public string IDPRCL_UID;

        [FieldBinding("IDFUNZ___UID", null, true, true, "Id Funzione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        [PartNumber("QN0396ED")]
        public string IDFUNZ_UID;

        /// <summary>
        /// Unlike the other parent fields of RAQU, this one is not marked as required in its
        /// FieldRuleString. UIGetListaSettoriFunzione uses it as a fallback when the chosen profile
        /// and function have no single PRFU row.
        /// </summary>
        [FieldBinding("IDSETT___UID", null, true, true, "Id Settore")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SETT))]
        [PartNumber("QN1396ED")]
        public string IDSETT_UID;

        [FieldBinding("EMAIL____EML", null, true, true, "Email")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("QN2396ED")]
        public string EMAIL_EML;

        [FieldBinding("FAX______FAX", null, true, true, "Fax")]
        [FieldRuleString("FAX", false, null)]
        [PartNumber("QN3396ED")]
        public string FAX_FAX;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("QN4396ED")]
        public string NOTE_TXX;

        [FieldBinding("TELEFONO_TEL", null, true, true, "Telefono")]
        [FieldRuleString("TEL", false, null)]
        [PartNumber("QN5396ED")]
        public string TELEFONO_TEL;

        /// <summary>
        /// Lists PRCL rows as (ID_RGD, NOME_TXG) pairs. If the stored IDPRCL_UID is not among them,
        /// it reads that profile by id and appends it, so a saved value still has an entry to
        /// display.
        /// </summary>
        public bool UIGetListaProfiliClassificazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProfiliClassificazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaProfiliClassificazione = new List<KeyValuePair<object, string>>();
                DataTable theDataTableRegister = new DataTable();
                PRCL thePRCL = new PRCL();
                // The read uses a ParentReference with a null parent and an empty column name, and
                // fills theDataTableRegister in place instead of returning it.
                if (!thePRCL.Read(new ParentReference(null, ""), theDataTableRegister, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                bool trovato = false;
                foreach (DataRow theDataRowRegister in theDataTableRegister.Rows)
                {
                    thePRCL = new PRCL();
                    thePRCL.LoadFromDataRow(theDataRowRegister);
                    theListaProfiliClassificazione.Add(new KeyValuePair<object, string>(thePRCL.ID_RGD, thePRCL.NOME_TXG));
                    // The id comparison ignores case, like the one in PRAU.UIGetListaUtenti.
                    if (IDPRCL_UID != null && IDPRCL_UID.ToLower() == thePRCL.ID_RGD.ToLower())
                    {
                        trovato = true;
                    }
                }
                if (IDPRCL_UID != null && !trovato)
                {
                    thePRCL = new PRCL();
                    thePRCL.ID_RGD = IDPRCL_UID;
                    // A stored id that cannot be read makes the whole call return false.
                    if (!thePRCL.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaProfiliClassificazione.Add(new KeyValuePair<object, string>(thePRCL.ID_RGD, thePRCL.NOME_TXG));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaProfiliClassificazione = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Returns the FUNZ entries linked to the PRCL chosen in theParentKeys. Each key is the
        /// FUNZ id, not the PRFU id, so the value fits IDFUNZ_UID.
        /// </summary>
        public bool UIGetListaFunzioniProfilo(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaFunzioniProfilo, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaFunzioniProfilo = new List<KeyValuePair<object, string>>();

                // Controllo
                if (theParentKeys == null)
                {
                    // When no parent keys are given, the result is an empty list and true, not an
                    // error, so the dependent field simply has no choices yet.
                    return true;
                }
                // The lookup uses the padded column name, matching the FieldBinding of IDPRCL_UID.
                if (theParentKeys["IDPRCL___UID"] == null)
                {
                    return true;
                }

                // Lettura Profilo
                PRCL thePRCL = new PRCL();
                // The PRCL is read first, so an unknown profile id fails the call before any PRFU
                // rows are fetched.
                thePRCL.ID_RGD = theParentKeys["IDPRCL___UID"].ToString();
                if (!thePRCL.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Lettura Funzioni Profilo
                PRFU thePRFU = new PRFU();
                DataTable theDataTableRegister = new DataTable();
                // Fetches the PRFU rows whose "IDPRCL___UID" column refers to the profile just
                // read.
                if (!thePRFU.Read(new ParentReference(thePRCL, "IDPRCL___UID"), theDataTableRegister, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow theDataRowRegister in theDataTableRegister.Rows)
                {
                    thePRFU = new PRFU();
                    thePRFU.LoadFromDataRow(theDataRowRegister);
                    FUNZ theFUNZ = new FUNZ();
                    theFUNZ.ID_RGD = thePRFU.IDFUNZ_UID;
                    // Each function is read one at a time, so the call issues one extra query per
                    // PRFU row, and any failed read fails the whole list.
                    if (!theFUNZ.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    theListaFunzioniProfilo.Add(new KeyValuePair<object, string>(theFUNZ.ID_RGD, theFUNZ.NOME_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaFunzioniProfilo = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Returns the sectors allowed for the chosen PRCL and FUNZ. If exactly one PRFU row
        /// matches the pair, the result is its PRFS sectors. Otherwise the result is only this
        /// entity's own IDSETT_UID sector, or an empty list when that is null.
        /// </summary>
        public bool UIGetListaSettoriFunzione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSettoriFunzione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaSettoriFunzione = new List<KeyValuePair<object, string>>();

                // Controlli
                if (theParentKeys == null)
                {
                    return true;
                }
                // Both keys are required. If either one is missing, an empty list is returned with
                // true.
                if (theParentKeys["IDPRCL___UID"] == null)
                {
                    return true;
                }
                if (theParentKeys["IDFUNZ___UID"] == null)
                {
                    return true;
                }

                // Lettura Funzioni Profilo
                DataTable theDataTableRegister = new DataTable();
                // The GETFUNZIONEPROFILO query takes the profile id and the function id as inputs.
                // Both are taken from theParentKeys as strings.
                GETFUNZIONEPROFILO theQUERY = new GETFUNZIONEPROFILO();
                theQUERY.INPUT_ID_PROFILO_CLASS.Value = theParentKeys["IDPRCL___UID"].ToString();
                theQUERY.INPUT_ID_FUNZIONE.Value = theParentKeys["IDFUNZ___UID"].ToString();
                if (!SqlServerDriver.ReadCustomTable(theQUERY, out theDataTableRegister, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Lettura Funzione Profilo
                PRFU thePRFU = null;
                // Only exactly one row counts as a match. For example, zero rows leave thePRFU
                // null and lead to the fallback branch below.
                if (theDataTableRegister.Rows.Count == 1)
                {
                    thePRFU = new PRFU();
                    thePRFU.LoadFromDataRow(theDataTableRegister.Rows[0]);
                }

                // Se non funzione standard...
                if (thePRFU == null)
                {
                    // Lettura Settore Rapporto
                    SETT theSETT = null;
                    // In the fallback branch, the sector comes from this RAQU's stored IDSETT_UID.
                    // When that is null, nothing is read and the list stays empty.
                    if (this.IDSETT_UID != null)
                    {
                        theSETT = new SETT();
                        theSETT.ID_RGD = IDSETT_UID;
                        if (!theSETT.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Aggiunta Settore
                    if (theSETT != null)
                    {
                        theListaSettoriFunzione.Add(new KeyValuePair<object, string>(theSETT.ID_RGD, theSETT.NOME_TXG));
                    }
                }else
                {
                    // Altrimenti Lettura Settori
                    PRFS thePRFS = new PRFS();
                    DataTable theDataTableRegister2 = new DataTable();
                    // Fetches the PRFS rows whose "IDPRFU___UID" column refers to the single
                    // matched PRFU.
                    if (!thePRFS.Read(new ParentReference(thePRFU, "IDPRFU___UID"), theDataTableRegister2, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow theDataRowRegister in theDataTableRegister2.Rows)
                    {
                        thePRFS = new PRFS();
                        thePRFS.LoadFromDataRow(theDataRowRegister);
                        // Each PRFS row is resolved to its SETT so the entry can show NOME_TXG.
                        // The key is the SETT id, which fits IDSETT_UID.
                        SETT theSETT = new SETT();
                        theSETT.ID_RGD = thePRFS.IDSETT_UID;
                        if (!theSETT.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        theListaSettoriFunzione.Add(new KeyValuePair<object, string>(theSETT.ID_RGD, theSETT.NOME_TXG));
                    }
                }

                // At this point the list holds either the PRFS sectors, at most the one fallback
                // sector, or nothing. theDefaultValue stays null in every case.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaSettoriFunzione = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
    #endregion
}
