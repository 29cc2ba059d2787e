/*
 * Binds one signature profile row of SYS_SEC_PRFI to public fields and uses it to prepare a
 * signature request for a file. TELNEREXGetProfiliApplicabili lists the profiles that match a
 * model number, field and role. TELNEREXPrepareDraftFIRM resolves the destination record, either
 * from SQLRECDE_SQL or from the entity owning the file pointer. It then gathers candidate signers
 * from SEC_FINDUSERSBYPRFI plus the optional SQLLKUSR_SQL and takes the description from the
 * parent entity's summary. Finally it fills the FIRM actor, object and destination from the
 * profile fields. Every method catches its exceptions and reports failure through a false return
 * and an ErrorMessage.
 */
namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// Each field is bound to a column by its FieldBinding name, and several names differ from
    /// their field, such as RUOLO____TXG for RUOLO_TXG or ATTIVO___SNG for ATTIVO_SNG, so renaming
    /// a field does not change the column it reads.
    /// </summary>
    [TableBinding("SYS_SEC_PRFI", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-PRFI")]
    public class PRFI : BoundEntity
    {
        // Campi raw-data da SYS_SEC_PRFI

        [PartNumber("TN4396OD")]
        [FieldBinding("DESTCMPO_TXC", null, true, true, "Campo di destinazione")]
        [FieldRuleString(12, 12, null, false, null)]
        public string DESTCMPO_TXC;

        /// <summary>
        /// The DEST fields are copied as they are into the FIRM.Destination built by
        /// TELNEREXPrepareDraftFIRM.
        /// </summary>
        [PartNumber("TN5396OD")]
        [FieldBinding("DESTRUOL_TXC", null, true, true, "Ruolo file di destinazione")]
        [FieldRuleString(4, 4, null, false, null)]
        public string DESTRUOL_TXC;

        [PartNumber("TN6396OD")]
        [FieldBinding("DESTSTNT_TXC", null, true, true, "Stato nativo di destinazione")]
        [FieldRuleString(5, 5, null, false, null)]
        public string DESTSTNT_TXC;

        [PartNumber("TN7396OD")]
        [FieldBinding("DESTSTWK_TXC", null, true, true, "Stato workflow di destinazione")]
        [FieldRuleString(5, 5, null, false, null)]
        public string DESTSTWK_TXC;

        /// <summary>
        /// Passed unchanged to the signature object as its Processo.
        /// </summary>
        [PartNumber("TN8396OD")]
        [FieldBinding("PROCESSO_TXG", null, true, true, "Processo di destinazione")]
        [FieldRuleString("TXG", true, null)]
        public string PROCESSO_TXG;

        /// <summary>
        /// Passed unchanged to the signature actor as its Ruolo.
        /// </summary>
        [PartNumber("TN9396OD")]
        [FieldBinding("RUOLO____TXG", null, true, true, "Ruolo utente di destinazione")]
        [FieldRuleString("TXG", true, null)]
        public string RUOLO_TXG;

        /// <summary>
        /// Appended directly to the destination base name with no separator added, so any dot has
        /// to be part of the stored value.
        /// </summary>
        [PartNumber("UN0396OD")]
        [FieldBinding("EXTDEST__TXG", null, true, true, "Estensione di destinazione")]
        [FieldRuleString("TXG", true, null)]
        public string EXTDEST_TXG;

        [PartNumber("UN1396OD")]
        [FieldBinding("CMPOAPPL_TXC", null, true, true, "Campo di applicazione")]
        [FieldRuleString(12, 12, null, false, null)]
        public string CMPOAPPL_TXC;

        [PartNumber("UN2396OD")]
        [FieldBinding("RUOLAPPL_TXC", null, true, true, "Ruolo file di applicazione")]
        [FieldRuleString(4, 4, null, false, null)]
        public string RUOLAPPL_TXC;

        [PartNumber("UN3396OD")]
        [FieldBinding("MODELMUN_TXC", null, true, true, "Model Number di applicazione")]
        [FieldRuleString(0, 50, null, false, null)]
        public string MODELMUN_TXC;

        [PartNumber("UN4396OD")]
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG;

        [PartNumber("UN5396OD")]
        [FieldBinding("SQLOGGET_SQL", null, true, true, "Sql per definizione oggetto")]
        [FieldRuleString("SQL", false, null)]
        public string SQLOGGET_SQL;

        [PartNumber("UN6396OD")]
        [FieldBinding("SQLLKUSR_SQL", null, true, true, "SQL per lookup utenti")]
        [FieldRuleString("SQL", false, null)]
        public string SQLLKUSR_SQL;

        /// <summary>
        /// Stored as long but narrowed to int when it is copied into the signature object's
        /// OreAttesa.
        /// </summary>
        [PartNumber("UN7396OD")]
        [FieldBinding("OREATTES_ING", null, true, true, "Ore di attesa")]
        [FieldRuleNumeric("ING", 0d)]
        public long OREATTES_ING;

        [PartNumber("UN8396OD")]
        [FieldBinding("SQLRECDE_SQL", null, true, true, "SQL per individuazione record di destinazione")]
        [FieldRuleString("SQL", false, null)]
        public string SQLRECDE_SQL;

        [PartNumber("VN2396OD")]
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [PartNumber("VN3396OD")]
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        public string CODICE_TXC;

        /// <summary>
        /// The text "[NOME]" is replaced by the source file name without extension, so
        /// "Firmato_[NOME]" with "contratto.pdf" gives "Firmato_contratto".
        /// </summary>
        [PartNumber("KN8396RD")]
        [FieldBinding("NOMEDES__TXG", null, true, true, "Formato del nome di destinazione")]
        [FieldRuleString("TXG", false, null)]
        public string NOMEDES_TXG;

        /// <summary>
        /// GetSummary
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL</param>
        /// <param name="theSummaryText">Testo riassuntivo</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>Indica se l'operazione e' andata a buon fine</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is just the profile name, and it is null when the name is unset.
                theSummaryText = this.NOME_TXG;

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
        /// TELNEREXGetProfiliApplicabili
        /// </summary>
        /// <param name="theModelNumber">Tipo di file</param>
        /// <param name="theCampo">Campo di destinazione</param>
        /// <param name="theRuolo">Ruolo del documento</param>
        /// <param name="theProfili">Profili individuati</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>Indica se l'operazione e' andata a buon fine</returns>
        public bool TELNEREXGetProfiliApplicabili
        (
            string theModelNumber,
            string theCampo,
            string theRuolo,
            out List<KeyValuePair<string, string>> theProfili,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                // Default
                theErrorMessage = null;

                // Lettura dal DB
                DataTable theDataTable = null;
                // Parameters are matched by name to the custom read SEC_GETPROFILIAPPLICABILI, so
                // these names must match the ones it expects.
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@MODELNUMBER", theModelNumber));
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@CAMPO", theCampo));
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@RUOLO", theRuolo));
                if (!SqlServerDriver.ReadCustomTable("SEC_GETPROFILIAPPLICABILI", theSqlParameters, out theDataTable, out theErrorMessage))
                {
                    // Throwing sends control to the catch below, which wraps the exception in a
                    // new ErrorMessage and returns null profiles.
                    throw (new ErrorMessageException(theErrorMessage));
                }

                // Conversione
                theProfili = new List<KeyValuePair<string, string>>();
                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    // Columns are taken by position, the first as key and the second as value, so
                    // the query's column order matters, and a DBNull turns into an empty string.
                    theProfili.Add(new KeyValuePair<string, string>(theDataRow[0].ToString(), theDataRow[1].ToString()));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theProfili = null;
                return false;
            }
        }

        /// <summary>
        /// TELNEREXPrepareDraftFIRM
        /// </summary>
        /// <param name="theFPTR">Oggetto di riferimento</param>
        /// <param name="theAttore">Attore firmatario</param>
        /// <param name="theOggetto">Oggetto da firmare</param>
        /// <param name="theDestinazione">Destinazione del file firmato</param>
        /// <param name="theUsers">Utenti a cui richiedere la firma</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>Indica se l'operazione e' andata a buon fine</returns>
        public bool TELNEREXPrepareDraftFIRM
        (
            Modules.DMS.Classes.FPTR theFPTR,
            out FIRM.Attore theAttore,
            out FIRM.Oggetto theOggetto,
            out FIRM.Destinazione theDestinazione,
            out List<KeyValuePair<string, string>> theUsers,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                // Recupero data server
                ErrorMessage theSQLErrorMessage = null;
                DateTime? theServerDate = null;
                // If the server date cannot be read, the method stops before any file or profile
                // lookup.
                if (!SqlServerDriver.GetServerDate(out theServerDate, out theSQLErrorMessage))
                {
                    throw (new ErrorMessageException(theSQLErrorMessage));
                }

                // Recupero informazioni sul File
                DMS.Classes.FILE theFILE = new Modules.DMS.Classes.FILE();
                // The file is read by the pointer's IDFILE_UID, and its NOME_TXG later gives the
                // base name of the signed file.
                theFILE.ID_RGD = theFPTR.IDFILE_UID;
                if (!theFILE.Read(out theSQLErrorMessage))
                {
                    throw (new ErrorMessageException(theSQLErrorMessage));
                }

                // Recupero informazioni sull'oggetto tramite il sql (SQLRECDE_SQL), oppure dall'oggetto padre
                string theSynchronizerID = null;
                // Chooses how the destination record id is found; the chosen id ends up in
                // Destinazione.IdRECO.
                if (this.SQLRECDE_SQL == null)
                {
                    // Recupero tramite le informazioni del File Proxy, ovvero dall'oggetto a cui appartiene il file
                    theSynchronizerID = theFPTR.IDENTITY_UID;
                }
                else
                {
                    // Lettura dal DB
                    DataTable theSqlDataTable = new DataTable();
                    List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                    theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID", theFPTR.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable(this.SQLRECDE_SQL, theSqlParameters, out theSqlDataTable, out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    // Controllo eseguito a prescindere, non ho alcun contesto di audit
                    if (theSqlDataTable.Rows.Count != 1)
                    {
                        // Zero rows and several rows are both rejected, because the signed file
                        // must go to exactly one record.
                        theSQLErrorMessage = new ErrorMessage("Non è stato individuato il record di destinazione per il file firmato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    // Conversione
                    theSynchronizerID = theSqlDataTable.Rows[0][0].ToString();
                }

                // Recupero utenti tramite il profilo
                DataTable theUsersTable = new DataTable();
                List<SqlParameter> theSqlParamsSEC = new List<SqlParameter>();
                // The profile's own users are found by this profile's ID_RGD, so the entity must
                // already have been read or had its key set.
                theSqlParamsSEC.Add(SqlServerDriver.GetTypedParameter("@IDPRFI", this.ID_RGD));
                if (!SqlServerDriver.ReadCustomTable("SEC_FINDUSERSBYPRFI", theSqlParamsSEC, out theUsersTable, out theSQLErrorMessage))
                {
                    throw (new ErrorMessageException(theSQLErrorMessage));
                }
                // The extra rows are merged only when there are some, and Merge lines up columns
                // by name, so SQLLKUSR_SQL must use the same column names as SEC_FINDUSERSBYPRFI.
                if (this.SQLLKUSR_SQL != null)
                {
                    // dataset temporaneo
                    theUsers = new List<KeyValuePair<string, string>>();
                    // Lettura dal DB
                    DataTable theSqlDataTable = new DataTable();
                    List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                    theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID", theFPTR.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable(this.SQLLKUSR_SQL, theSqlParameters, out theSqlDataTable, out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    // Controllo eseguito a prescindere, non ho alcun contesto di audit
                    if (theSqlDataTable.Rows.Count > 0)
                    {
                        // merge in un unica table dei 2 dataset profili e ID_USERS
                        theUsersTable.Merge(theSqlDataTable);
                    }
                }

                // selezione univoca degli utenti
                DataView dataView = new DataView(theUsersTable);
                // The distinct view keeps one row per pair of the first two columns, so a user
                // returned by both queries appears once, but the same id with two different names
                // would stay twice.
                DataTable distinctUsers = dataView.ToTable(true, new string[] { theUsersTable.Columns[0].ColumnName, theUsersTable.Columns[1].ColumnName });
                theUsers = new List<KeyValuePair<string, string>>();
                // The sort needs a column named FULLNAME_TXG among the two kept columns, or Select
                // throws and the method returns false.
                foreach (DataRow theDataRow in distinctUsers.Select("", "FULLNAME_TXG"))
                {
                    theUsers.Add(new KeyValuePair<string, string>(theDataRow[0].ToString(), theDataRow[1].ToString()));
                }

                // Se c'è solo 1 utente lo attribuisco
                string theUserID = null;
                // With exactly one candidate the signer is assigned at once; with several,
                // IdUtente stays null and the list is returned for a choice to be made.
                if (theUsers.Count == 1)
                {
                    theUserID = theUsers[0].Key;
                }

                // Controllo
                if (theUsers.Count == 0)
                {
                    // An empty candidate list is a logical violation, since no one could be asked
                    // to sign.
                    theSQLErrorMessage = new ErrorMessage("Non è stato individuato nemmeno un utente al quale richiedere la firma", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    throw (new ErrorMessageException(theSQLErrorMessage));
                }

                // non previsto più nella tabella
                string theDescription = null;

                // Verifica dell'oggetto tramite il sql (SQLRECDE_SQL)
                if (this.SQLRECDE_SQL != null)
                {
                    // Lettura dal DB
                    DataTable theSqlDataTable = new DataTable();
                    // SQLRECDE_SQL is run again with the same @ID and must again return exactly
                    // one row, failing with a message specific to the signed object.
                    List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                    theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID", theFPTR.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable(this.SQLRECDE_SQL, theSqlParameters, out theSqlDataTable, out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    // Controllo
                    if (theSqlDataTable.Rows.Count != 1)
                    {
                        theSQLErrorMessage = new ErrorMessage("Non è stato individuato l'oggetto da attribuire alla richiesta di firma", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    // Lettura valore
                    theSqlDataTable.Rows[0][0].ToString();
                }

                // Descrizione presa dall'oggetto padre
                if (theDescription == null)
                {
                    // The parent entity is read by the pointer's IDENTITY_UID and resolved to its
                    // concrete BoundEntity, whose own GetSummary supplies the description.
                    RECO theRECO = new RECO();
                    theRECO.ID_RGD = theFPTR.IDENTITY_UID;
                    if (!theRECO.Read(out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    BoundEntity theSynchronizerBoundEntity = null;
                    // Recupero informazioni sull'oggetto
                    if (!theRECO.GetBoundEntityInstance(null, out theSynchronizerBoundEntity, out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }

                    if (!theSynchronizerBoundEntity.GetSummary(out theDescription, out theSQLErrorMessage))
                    {
                        throw (new ErrorMessageException(theSQLErrorMessage));
                    }
                }

                // Valori di riempimento
                theAttore = new FIRM.Attore();
                theOggetto = new FIRM.Oggetto();
                theDestinazione = new FIRM.Destinazione();
                // Only the base name is kept, for example "contratto" from "contratto.pdf", so the
                // destination extension comes from EXTDEST_TXG.
                string theNomeDestinazione = System.IO.Path.GetFileNameWithoutExtension(theFILE.NOME_TXG);

                // Gestione formato nome in uscita
                if (this.NOMEDES_TXG != null)
                {
                    theNomeDestinazione = this.NOMEDES_TXG.Replace("[NOME]", theNomeDestinazione);
                }

                // Dati attore
                theAttore.IdUtente = theUserID;
                // IdUtente, set just above, is null unless exactly one candidate was found; the
                // role always comes from the profile.
                theAttore.Ruolo = this.RUOLO_TXG;

                // Dati oggetto
                // oggetto firma  - informazioni prese dall'oggetto padre - quindi di CO_REGD
                theOggetto.IdFPTR = theFPTR.ID_RGD;
                // The object is linked to the file pointer itself, not to the file, and it takes
                // its waiting hours and process from the profile.
                theOggetto.OreAttesa = (int)this.OREATTES_ING;
                theOggetto.Descrizione = theDescription;
                theOggetto.Processo = this.PROCESSO_TXG;

                // Dati destinazione
                // identificativo di dove salvare l'output della firma grafometrica
                theDestinazione.Campo = this.DESTCMPO_TXC;
                // Uses the record id resolved earlier, either from SQLRECDE_SQL or from the
                // pointer's owning entity.
                theDestinazione.IdRECO = theSynchronizerID;
                theDestinazione.Ruolo = this.DESTRUOL_TXC;
                theDestinazione.CodiceStatoNativo = this.DESTSTNT_TXC;
                theDestinazione.CodiceStatoWorkflow = this.DESTSTWK_TXC;
                // For example, base "Firmato_contratto" and EXTDEST_TXG ".pdf" give
                // "Firmato_contratto.pdf".
                theDestinazione.NomeFileFirmato = theNomeDestinazione + this.EXTDEST_TXG;

                // Fine
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // On any failure all outputs are set to null, so callers must check the return
                // value before using them.
                theErrorMessage = new ErrorMessage(ex);
                theAttore = null;
                theOggetto = null;
                theDestinazione = null;
                theUsers = null;
                return false;
            }
        }
    }
}
