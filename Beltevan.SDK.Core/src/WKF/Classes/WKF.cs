/*
 * Defines database-bound entity classes for a workflow module, each mapping its public fields to
 * table columns through attributes. Several override GetSummary to build a short display text; on
 * any exception they return false with an ErrorMessage built from it instead of throwing. PRMT
 * builds its summary by reading its linked PRCD and THRD records, inside the caller's transaction
 * or one it opens and closes itself. QMOD loads its child QMCT rows sorted by position. SALI
 * checks its flag combinations and looks for conflicting aliases before base validation, and
 * serves alias lookups from a static lowercase-keyed table loaded on the first lookup and reused
 * afterwards.
 */
using Beltevan.SDK.Core.Modules.WKF.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    #region "PRMT"
    #region "Entità"
    /// <summary>
    /// Row that points to one PRCD and one THRD through its two parent-bound id fields, plus a
    /// procedure code; its summary text is taken from those two parents, not from its own columns.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PRMT"), TableBinding("SYS_WKF_PRMT", false, false, false)]
    public class PRMT : BoundEntity
    {
        [ParentBinding(typeof(PRCD)), FieldBinding("IDPRCD___UID", null, false, false, "Id Procedimento"), FieldRuleString("UID", true), PartNumber("EN1376PD")]
        public string IDPRCD_UID;
        [ParentBinding(typeof(THRD)), FieldBinding("IDTHRD___UID", null, false, false, "Id Thread degli Stati del Record"), FieldRuleString("UID", true), PartNumber("EN2376PD")]
        public string IDTHRD_UID;
        [FieldBinding("CODPROC__TXC", null, true, true, "Codice Procedura"), FieldRuleString(0, 50), PartNumber("UN2396CD")]
        public string CODPROC_TXC;
        #region "Metodi/Funzioni"
        #region "overrides"
        /// <summary>
        /// Reads the THRD named by IDTHRD_UID and the PRCD named by IDPRCD_UID, then joins the PRCD
        /// subject and the THRD name with " / ", e.g. OGGETTO "Ordine 12" and NOME "Bozza" give
        /// "Ordine 12 / Bozza". Returns true with that text, or false with a null text and an
        /// ErrorMessage.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = "";
                // Transaction ownership: when the caller passes null, this method opens its own
                // transaction and is the only one that commits or rolls it back; a caller-supplied
                // transaction is used but never ended here.
                SqlTransaction sqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    sqlTransaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    var objThread = new THRD();
                    objThread.ID_RGD = this.IDTHRD_UID;
                    // A failed Read is turned into an exception so the inner catch can roll back
                    // an owned transaction before the error leaves the method.
                    if (!objThread.Read(sqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    var objProc = new PRCD();
                    objProc.ID_RGD = this.IDPRCD_UID;
                    // Both reads share the same transaction, so they see the same uncommitted
                    // state as the caller's work when a transaction is passed in.
                    if (!objProc.Read(sqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    theSummaryText = $"{objProc.OGGETTO_TXG} / {objThread.NOME_TXG}";

                    // Committed only after both reads and the text succeed; with a caller
                    // transaction nothing is committed and the caller decides.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(sqlTransaction);
                    }
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(sqlTransaction);
                    }
                    // The failure is rethrown as it came; the outer catch builds the message from it.
                    throw;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Also catches failures from opening or committing an owned transaction. The
                // summary is reset to null so the caller never gets a half-built or empty string
                // with a false result.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
        #endregion
    }
    #endregion
    #endregion
    #region "PROC"
    #region "Entità"
    /// <summary>
    /// Procedure record with a name, a code and two flags; its summary is the name alone.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PROC"), TableBinding("SYS_WKF_PROC", false, true, false)]
    public class PROC : BoundEntity
    {
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva"), FieldRuleBoolean("SNG"), PartNumber("CN8376PD")]
        public Boolean ATTIVA_SNG;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("CN9376PD")]
        public string NOME_TXG;
        [FieldBinding("GSTNOCON_SNG", null, true, true, "Gestione non conformità"), FieldRuleBoolean("SNG"), PartNumber("CN1396AD")]
        public Boolean GSTNOCON_SNG;
        [FieldBinding("CODICE___TXC", null, true, true, "Codice"), FieldRuleString(0, 50), PartNumber("TN9396CD")]
        public string CODICE_TXC;
        #region "Metodi/Funzioni"
        #region "overrides"
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The name is returned as stored, so a null NOME_TXG gives a null summary with a
                // true result.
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
        #endregion
        #endregion

        public const string PROCEDURA_ACQUISTO_ID = "DE5FA3DE-B100-4E14-B9AE-7CA8DE8A6B32";
        public const string PROCEDURA_ACQUISTO_NONCONFORME_ID = "85359745-F02C-4D44-9AB2-B97941CD636E";
    }
    #endregion
    #endregion
    #region "PRTE"
    #region "Entità"
    /// <summary>
    /// Links a TENT to a PROC, with a first-pass-only flag and a code format text; it has no
    /// behaviour of its own beyond the inherited base.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-PRTE"), TableBinding("SYS_WKF_PRTE", false, true, false)]
    public class PRTE : BoundEntity
    {
        [ParentBinding(typeof(TENT)), FieldBinding("IDTENT___UID", null, false, false, "Id Transizione ammessa per lo Stato dell'Entità"), FieldRuleString("UID", true), PartNumber("DN2376PD")]
        public string IDTENT_UID;
        [ParentBinding(typeof(PROC)), FieldBinding("IDPROC___UID", null, false, true, "Id Procedura"), FieldRuleString("UID", true), PartNumber("DN3376PD")]
        public string IDPROC_UID;
        [FieldBinding("PRIAVVIO_SNG", null, true, true, "Avvio del Procedimento solo al primo passaggio della Transizione"), FieldRuleBoolean("SNG"), PartNumber("DN1376PD")]
        public Boolean PRIAVVIO_SNG;
        [FieldBinding("FORMCODP_TXG", null, true, true, "Formato Codice Procedura"), FieldRuleString("TXG", false), PartNumber("UN1396CD")]
        public string FORMCODP_TXG;
    }
    #endregion
    #endregion
    #region "QAMB"
    #region "Entità"
    /// <summary>
    /// Scope record with name, code and active flag; its summary shows the name followed by the
    /// code in brackets.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-QAMB"), TableBinding("SYS_WKF_QAMB", false, true, false)]
    public class QAMB : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("JN0386YD")]
        public string NOME_TXG;
        [FieldBinding("CODICE___TXC", null, true, true, "Codice"), FieldRuleString(0, 50, null, true), PartNumber("JN1386YD")]
        public string CODICE_TXC;
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"), FieldRuleBoolean("SNG"), PartNumber("JN2386YD")]
        public Boolean ATTIVO_SNG;
        #region "Metodi/Funzioni"
        #region "overrides"
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // E.g. NOME "Magazzino" and CODICE "MAG" give "Magazzino (MAG)"; string
                // concatenation treats a null part as empty, so a null code gives "Magazzino ()".
                theSummaryText = NOME_TXG + " (" + CODICE_TXC + ")";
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
        #endregion
        #endregion
    }
    #endregion
    #endregion
    #region "QMCT"
    #region "Entità"
    /// <summary>
    /// Indicator row of a QMOD, optionally tied to a QAMB; QMOD.GetIndicatori returns these ordered
    /// by POSIZ_ING, and the numeric fields hold a maximum value and a negative threshold.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-QMCT"), TableBinding("SYS_WKF_QMCT", false, true, false)]
    public class QMCT : BoundEntity
    {
        [ParentBinding(typeof(QMOD)), FieldBinding("IDQMOD___UID", null, false, false, "Id Modello Questionario della Qualità"), FieldRuleString("UID", true), PartNumber("SN9386XD")]
        public string IDQMOD_UID;
        [ParentBinding(typeof(QAMB)), FieldBinding("IDQAMB___UID", null, true, true, "Id Ambito di applicazione per la Categoria del Questionario"), FieldRuleString("UID", false), PartNumber("JN3386YD")]
        public string IDQAMB_UID;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("TN0386XD")]
        public string NOME_TXG;
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione"), FieldRuleString("TXX", false), PartNumber("TN1386XD")]
        public string DESCRIZ_TXX;
        [FieldBinding("POSIZ____ING", null, true, true, "Posizione"), FieldRuleNumeric("ING", 0), PartNumber("TN2386XD")]
        public Int64 POSIZ_ING;
        [FieldBinding("VALMAX___ING", null, true, true, "Valore massimo"), FieldRuleNumeric("ING", 0), PartNumber("TN3386XD")]
        public Int64 VALMAX_ING;
        [FieldBinding("SOGLNEG__ING", null, true, true, "Soglia negativa"), FieldRuleNumeric("ING", 0), PartNumber("TN4386XD")]
        public Int64 SOGLNEG_ING;
        [FieldBinding("NOTAOBBL_SNG", null, true, true, "Nota obbligatoria"), FieldRuleBoolean("SNG"), PartNumber("TN5386XD")]
        public Boolean NOTAOBBL_SNG;
        [FieldBinding("NOTOBNEG_SNG", null, true, true, "Nota obbligatoria se negativo"), FieldRuleBoolean("SNG"), PartNumber("TN6386XD")]
        public Boolean NOTOBNEG_SNG;
        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorio"), FieldRuleBoolean("SNG"), PartNumber("TN7386XD")]
        public Boolean OBBLIGAT_SNG;
    }
    #endregion
    #endregion
    #region "QMOD"
    #region "Entità"
    /// <summary>
    /// Questionnaire model whose child QMCT rows are loaded by GetIndicatori.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-QMOD"), TableBinding("SYS_WKF_QMOD", false, true, false)]
    public class QMOD : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("SN6386XD")]
        public string NOME_TXG;
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"), FieldRuleBoolean("SNG"), PartNumber("SN7386XD")]
        public Boolean ATTIVO_SNG;
        #region "Metodi/Funzioni"
        #region "overrides"
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // E.g. "Fornitori" with ATTIVO_SNG true gives "Fornitori (Attivo)", and with false
                // gives "Fornitori (Non Attivo)"; a null name still gets the suffix.
                theSummaryText = NOME_TXG;
                if (ATTIVO_SNG) theSummaryText += " (Attivo)";
                else theSummaryText += " (Non Attivo)";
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
        #endregion
        /// <summary>
        /// Reads the QMCT rows linked to this record through the IDQMOD___UID column into a
        /// DataTable, then turns each row into its own QMCT in ascending POSIZ____ING order. No
        /// matching rows give an empty list and true; any failure gives a null list and false.
        /// </summary>
        public Boolean GetIndicatori(out List<QMCT> theQMCTs, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                QMCT qmct = new QMCT();
                DataTable dtbQMCTs = new DataTable();
                // The first QMCT only serves to run the read; the list is filled with fresh
                // instances below.
                if (!qmct.Read(new ParentReference(this, "IDQMOD___UID"), dtbQMCTs, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theQMCTs = new List<QMCT>();
                // An empty filter selects every row, and the second argument sorts them, e.g.
                // positions 3, 1, 2 come out as 1, 2, 3.
                foreach (DataRow drow in dtbQMCTs.Select("", "POSIZ____ING"))
                {
                    // A new instance per row keeps each list entry independent of the others.
                    qmct = new QMCT();
                    qmct.LoadFromDataRow(drow);
                    theQMCTs.Add(qmct);
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theQMCTs = null;
                return false;
            }
        }
        #endregion
    }
    #endregion
    #endregion
    #region "SACS"
    #region "Entità"
    /// <summary>
    /// State action row tied to a SENT and an STTO, holding a name, SQL text and an active flag; no
    /// behaviour beyond the inherited base.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-SACS"), TableBinding("SYS_WKF_SACS", false, true, false)]
    public class SACS : BoundEntity
    {
        [ParentBinding(typeof(SENT)), FieldBinding("IDSENT___UID", null, false, false, "Id Stato Entità"), FieldRuleString("UID", true), PartNumber("FN0376KD")]
        public string IDSENT_UID;
        [ParentBinding(typeof(STTO)), FieldBinding("IDSTTO___UID", null, false, true, "Id Stato generico"), FieldRuleString("UID", true), PartNumber("FN1376KD")]
        public string IDSTTO_UID;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("FN2376KD")]
        public string NOME_TXG;
        [FieldBinding("TXTSQL___TXX", null, true, true, "Testo SQL"), FieldRuleString("TXX", true), PartNumber("FN3376KD")]
        public string TXTSQL_TXX;
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva"), FieldRuleBoolean("SNG"), PartNumber("RN5386XD")]
        public Boolean ATTIVA_SNG;
    }
    #endregion
    #endregion
    #region "SALI"
    #region "Entità"
    /// <summary>
    /// State alias row; the shared constraint name on IDSENT_UID and IDSTTO_UID makes that pair
    /// unique.
    /// </summary>
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-SALI"), TableBinding("SYS_WKF_SALI", false, true, false), UniqueConstraint("CN0386ZD", "Vincolo univoco tra Id Stato Entità e Id Stato generico")]
    public class SALI : BoundEntity
    {
        #region "Colonne"
        [ParentBinding(typeof(SENT)), FieldBinding("IDSENT___UID", null, false, false, "Id Stato Entità"), FieldRuleString("UID", true), PartNumber("BN6386ZD"), FieldUniqueConstraint("CN0386ZD")]
        public string IDSENT_UID;
        [ParentBinding(typeof(STTO)), FieldBinding("IDSTTO___UID", null, false, true, "Id Stato generico"), FieldRuleString("UID", true), PartNumber("BN7386ZD"), FieldUniqueConstraint("CN0386ZD")]
        public string IDSTTO_UID;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("BN8386ZD")]
        public string NOME_TXG;
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione"), FieldRuleString("TXX", false), PartNumber("BN9386ZD")]
        public string DESCRIZ_TXX;
        [FieldBinding("STNATIVO_TXC", null, true, true, "Codice dello Stato nativo"), FieldRuleString(5, 5), PartNumber("ZN0396BD")]
        public string STNATIVO_TXC;
        [FieldBinding("TRACHNAT_SNG", null, true, true, "Genera transizione al cambio dello stato nativo"), FieldRuleBoolean("SNG"), PartNumber("ZN1396BD")]
        public Boolean TRACHNAT_SNG;
        [FieldBinding("IMPNATTR_SNG", null, true, true, "Imposta stato nativo durante transizioni"), FieldRuleBoolean("SNG"), PartNumber("ZN2396BD")]
        public Boolean IMPNATTR_SNG;
        [FieldBinding("DISABSNT_SNG", null, true, true, "Disabilità stato nativo"), FieldRuleBoolean("SNG"), PartNumber("MN6396CD")]
        public Boolean DISABSNT_SNG;
        [FieldBinding("DISABSWF_SNG", null, true, true, "Disabilita Stato Workflow"), FieldRuleBoolean("SNG"), PartNumber("UN0396CD")]
        public Boolean DISABSWF_SNG;
        #endregion
        #region "Metodi/Funzioni"
        #region "overrides"
        /// <summary>
        /// Runs its own checks in a fixed order, first the two flag pairs, then the alias conflict
        /// query, and only when all pass hands over to base.Validate, whose result and message are
        /// returned unchanged. Each failed check throws, and the catch turns it into false with an
        /// ErrorMessage.
        /// </summary>
        public override Boolean Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage objError = null;
                // DISABSWF_SNG needs TRACHNAT_SNG: true with false is rejected, while any other
                // combination passes this check.
                if (this.DISABSWF_SNG && !this.TRACHNAT_SNG)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile impedire l'assegnazione diretta dello 'Stato Workflow' se la Transizione non viene generata al cambio dello Stato Nativo. Verificare le relative impostazioni.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }
                // DISABSNT_SNG needs IMPNATTR_SNG in the same way; both operands are plain bools,
                // so the result matches a short-circuit check.
                if (this.DISABSNT_SNG & !this.IMPNATTR_SNG)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile impedire l'assegnazione diretta dello 'Stato Nativo' se questo non viene impostato durante le Transizioni. Verificare le relative impostazioni.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                // Only aliases that generate a transition on a native state change are checked for
                // conflicts with other aliases of the same SENT and native state.
                if (this.TRACHNAT_SNG)
                {
                    DataTable dtbALIAS = null;
                    // When RequireCreate() is true a freshly generated Guid string is sent as
                    // INPUT_IDSALI instead of ID_RGD, so the query gets an id that matches no
                    // stored row.
                    if (!SqlServerDriver.ReadCustomTable(new GETALIASFORTRANSACTIONBYNATIVE()
                    {
                        INPUT_IDSALI = { Value = RequireCreate() ? Guid.NewGuid().ToString() : ID_RGD },
                        INPUT_IDSENT = { Value = IDSENT_UID },
                        INPUT_STATONATIVO = { Value = STNATIVO_TXC }
                    }, theSqlTransaction, out dtbALIAS, out objError))
                    {
                        throw new ErrorMessageException(objError);
                    }

                    // Any returned row counts as a conflict; zero rows let validation continue.
                    if (dtbALIAS.Rows.Count > 0)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Esiste giù un altro Alias di stato per che prevede la creazione di una transizione per lo stato nativo indicato.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Static table shared by every SALI instance, keyed by lowercase "stateid_modelnumber"
        /// with the alias name as value; it stays null until the first GetAlias call loads it.
        /// </summary>
        private static Hashtable ourAlias;
        /// <summary>
        /// Looks up the alias for a state, trying the model-specific key first and then the generic
        /// one. E.g. ("ABC", "M1") tries "abc_m1", then "abc_"; a null or empty model tries only
        /// "abc_". Returns null when neither key exists.
        /// </summary>
        public static String GetAlias(String theStatoId, String theModelNumber)
        {
            // The first lookup loads the table; a load failure throws out of GetAlias, since
            // nothing here catches it.
            if (ourAlias == null) LoadAlias();
            object objValue = null;
            if (theModelNumber == null || theModelNumber.Equals(""))
            {
                objValue = ourAlias[(theStatoId + "_").ToLower()];
            }
            else
            {
                objValue = ourAlias[(theStatoId + "_" + theModelNumber).ToLower()];
                if (objValue == null) objValue = ourAlias[(theStatoId + "_").ToLower()];
            }
            if (objValue != null) return objValue.ToString();
            else return null;
        }
        /// <summary>
        /// Instance entry point to the same static lookup; it ignores the fields of this record.
        /// </summary>
        public String InstanceGetAlias(String theStatoId, String theModelNumber)
        {
            return GetAlias(theStatoId, theModelNumber);
        }
        private static void LoadAlias()
        {
            // ourAlias is assigned only once the table is full, so if the read or a row add
            // throws, the next call loads it again.
            Hashtable myAlias = new Hashtable();
            var dtbALIAS = new DataTable();
            ErrorMessage objError = null;
            // Runs the custom read named "WKF_GETALIASSTATI" with no parameters; a false result is
            // raised as an exception, leaving the cache null.
            if (!SqlServerDriver.ReadCustomTable("WKF_GETALIASSTATI", new List<SqlParameter>(), out dtbALIAS, out objError))
            {
                throw new ErrorMessageException(objError);
            }

            // A row whose MODELMUN_TXC is a database null yields DBNull.Value, whose text is
            // empty, so it is stored under "id_" and becomes the generic fallback that GetAlias
            // tries second.
            foreach (DataRow drRow in dtbALIAS.Rows)
            {
                // Keys are the state id, an underscore and the model number, lowercased so
                // GetAlias matches regardless of case. Hashtable.Add throws on a duplicate key, so
                // two rows yielding the same id and model stop the load and leave it unloaded.
                myAlias.Add((drRow["ID_______RGD"].ToString() + "_" + (drRow["MODELMUN_TXC"] != null ? drRow["MODELMUN_TXC"].ToString() : "")).ToLower(), drRow["NOME_____TXG"].ToString());
            }
            ourAlias = myAlias;
        }

        #endregion
    }
    #endregion
    #endregion
}
