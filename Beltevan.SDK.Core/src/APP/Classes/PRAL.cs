/*
 * Describes an alert profile and turns it into outgoing e-mail messages. TELNEREXCreaNotifiche
 * drives the flow: GetRecordPerAlert runs the profile's SQLRECO_SQL, wrapped in a query that keeps
 * only records still below the repetition limit and past the hour interval. For each such record,
 * CreaNotificaPerRecord stores a NOAL row linking profile and record. CreaMessaggiAlert then fills
 * the MODL template with values from SQLCAMPI_SQL, gathers attachments, and creates one MESS per
 * address that GetIndirizziPerAlert derives from SQLDEST_SQL. The stored NOAL rows are what later
 * runs count against RIPETIZ_ING and ORERIPET_ING, while UIGetListaTipiContatto stands apart and
 * only lists contact types.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DDB.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    /// <summary>
    /// Profilo di alert utilizzato per la generazione di notifiche asincrone da esempio. Il profilo di alert descrive 
    /// il tipo di controllo che è utilizzato per effettuare le verifiche sui messaggi di detect che possono generare 
    /// dei messaggi di notifica asincroni. Il periodo di controllo è definito dal profilo di alert che viene processato ogni 
    /// periodo per creare le notifiche.
    /// </summary>
    [TableBinding("SYS_APP_PRAL", false, true, false),
    ModelNumber("MSTSYS-PRJ-ERP-APP-PRAL")]
    public class PRAL : BoundEntity
    {
        /// <summary>
        /// Codifica del contatto.
        /// </summary>
        [FieldBinding("TCONID1__UID", null, true, true, "Tipo contatto 1"), 
        FieldRuleString("UID", true, null),
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.DDB.Classes.TCON)),
        PartNumber("BN6396QD")]
        public string TCONID1_UID;

        /// <summary>
        /// Codifica del contatto.
        /// </summary>
        [FieldBinding("TCONID2__UID", null, true, true, "Tipo contatto 2"), 
        FieldRuleString("UID", false, null), 
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.DDB.Classes.TCON)),
        PartNumber("BN7396QD")]
        public string TCONID2_UID;

        /// <summary>
        /// Codifica del contatto.
        /// </summary>
        [FieldBinding("TCONID3__UID", null, true, true, "Tipo contatto 3"), 
        FieldRuleString("UID", false, null), 
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.DDB.Classes.TCON)),
        PartNumber("BN8396QD")]
        public string TCONID3_UID;

        /// <summary>
        /// Attivo
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"),
        FieldRuleBoolean("SNG", false),
        PartNumber("AN9396QD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), 
        FieldRuleString("TXG", true, null),
        PartNumber("BN0396QD")]
        public string NOME_TXG;

        /// <summary>
        /// Priorità
        /// </summary>
        [FieldBinding("PRIORITA_ING", null, true, true, "Priorità"), 
        FieldRuleNumeric("ING", 0.0),
        PartNumber("BN1396QD")]
        public long PRIORITA_ING;

        /// <summary>
        /// Testo Sql per individuazione record.
        /// </summary>
        [FieldBinding("SQLRECO__SQL", null, true, true, "Testo Sql per individuazione record"), 
        FieldRuleString("SQL", true, null),
        PartNumber("BN2396QD")]
        public string SQLRECO_SQL;

        /// <summary>
        /// Testo Sql per la lettura del campi del messaggio.
        /// </summary>
        [FieldBinding("SQLCAMPI_SQL", null, true, true, "Testo Sql per lettura campi messaggio"), 
        FieldRuleString("SQL", false, null),
        PartNumber("BN3396QD")]
        public string SQLCAMPI_SQL;

        /// <summary>
        /// Testo Sql per la selezione dagli allegati
        /// </summary>
        [FieldBinding("SQLALLEG_SQL", null, true, true, "Testo Sql per selezione allegati"), 
        FieldRuleString("SQL", false, null),
        PartNumber("BN4396QD")]
        public string SQLALLEG_SQL;

        /// <summary>
        /// Testo Sql per la selezione dei destinatari
        /// </summary>
        [FieldBinding("SQLDEST__SQL", null, true, true, "Testo Sql per selezione destinatari"), 
        FieldRuleString("SQL", true, null),
        PartNumber("CN0396QD")]
        public string SQLDEST_SQL;

        /// <summary>
        /// Id modello.
        /// </summary>
        [FieldBinding("MODLID___UID", null, true, true, "Id modello"), 
        FieldRuleString("UID", true, null), 
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.EML.Classes.MODL)),
        PartNumber("BN9396QD")]
        public string MODLID_UID;

        /// <summary>
        /// Ripetizioni
        /// </summary>   
        [FieldBinding("RIPETIZ__ING", null, true, true, "Ripetizioni"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("CN1396QD")]
        public long RIPETIZ_ING;

        /// <summary>
        /// Ore tra le ripetizioni
        /// </summary>   
        [FieldBinding("ORERIPET_ING", null, true, true, "Ore tra le ripetizioni"),
        FieldRuleNumeric("ING", 0.0),
        PartNumber("CN5396QD")]
        public long ORERIPET_ING;

        #region UI methods

        /// <summary>
        /// Restituisce la lista dei tipi di contatto.
        /// </summary>
        /// <param name="theCustomData">Dati personalizzati che vengono passati alla form</param>
        /// <param name="theParentKeys">Chiavi di relazione</param>
        /// <param name="theListaTipiContatto">Lista dei tipi di contatto da far visualizzare alla form</param> 
        /// <param name="theDefaultValue">Identifica il tipo di default che viene impostato alla form</param>
        /// <param name="theErrorMessage">Messaggio di errore eventuale</param>
        /// <returns>True se l'operazione ha avuto sucesso</returns>
        public bool UIGetListaTipiContatto(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiContatto, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiContatto = new List<KeyValuePair<object, string>>();

                TCON myTcon = new TCON();
                DataTable myTable = new DataTable();

                // Reads TCON rows with an empty parent reference into myTable; filtering and
                // ordering happen afterwards in memory, not in the query.
                if (!myTcon.Read(new BoundEntity.ParentReference(null, null), myTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // DataTable.Select keeps only active rows whose MEZZO____TXC is EML or PEC, sorted
                // ascending by ORDINALE_ING, so the list follows that order; no matching rows
                // yields an empty list and still returns true.
                foreach (DataRow myRow in myTable.Select("ATTIVO___SNG = 1 AND (MEZZO____TXC = 'EML' OR MEZZO____TXC = 'PEC')", "ORDINALE_ING"))
                {
                    myTcon = new TCON();
                    myTcon.LoadFromDataRow(myRow);
                    // Each entry pairs the row's ID_RGD as key with NOME_TXG as label;
                    // theDefaultValue is never assigned anything but null.
                    theListaTipiContatto.Add(new KeyValuePair<object, string>(myTcon.ID_RGD, myTcon.NOME_TXG));
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipiContatto = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Lancia il controllo per la creazione dei messaggi di notifica per gli alert del profilo.
        /// </summary>
        /// <param name="theErrorMessage">Messaggio di errore eventuale</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        public bool TELNEREXCreaNotifiche(out ErrorMessage theErrorMessage)
        {
            try
            {
                List<string> myRecords = null;
                ErrorMessage myErrorMessage = null;

                // Records are selected once up front; the list is not read again while
                // notifications are being created.
                if (!GetRecordPerAlert(out myRecords, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                // Processing stops at the first record that fails, and the NOAL rows and messages
                // already created for earlier records are not undone by this method.
                foreach (string recordID in myRecords)
                    if (!CreaNotificaPerRecord(recordID, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);


                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }


        /// <summary>
        /// Trova i record che sono interessati dal profilo di alert.
        /// </summary>
        /// <param name="theRecords">Records trovati</param>
        /// <param name="theErrorMessage">Messaggio di errore eventuale.</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        private bool GetRecordPerAlert(out List<string> theRecords, out ErrorMessage theErrorMessage)
        {
            try
            {
                theRecords = new List<string>();

                // Creazione del codice SQL
                string mySql = "";
                // SQLRECO_SQL is inserted verbatim as the derived table SUB1, so it must be a
                // complete SELECT exposing a column named ID; it may refer to @PRALID,
                // @RIPETIZIONI and @ORE because they belong to the same command.
                mySql += "SELECT";
                mySql += " SUB1.ID";
                mySql += " FROM";
                mySql += " (";
                mySql += SQLRECO_SQL;
                mySql += " ) AS SUB1";
                mySql += " LEFT OUTER JOIN";
                mySql += " (";
                // SUB2 counts, for each record, the NOAL rows already stored for this profile and
                // keeps the highest ID_______IDE among them.
                mySql += " SELECT";
                mySql += " RECOID___UID,";
                mySql += " COUNT(1) AS RIPETIZIONI,";
                mySql += " MAX(SYS_APP_NOAL.ID_______IDE) AS ID_______IDE";
                mySql += " FROM";
                mySql += " SYS_APP_NOAL";
                mySql += " WHERE";
                mySql += " SYS_APP_NOAL.PRALID___UID = @PRALID";
                mySql += " GROUP BY";
                mySql += " RECOID___UID";
                mySql += " ) AS SUB2 ON SUB1.ID = SUB2.RECOID___UID";
                mySql += " LEFT OUTER JOIN";
                // Joining back on that highest ID_______IDE picks one NOAL row per record, and
                // SYS_SEC_RECO is then matched on that row's ID_______RGD to obtain REGDATA__DTR
                // for the hour test.
                mySql += " SYS_APP_NOAL ON SUB2.ID_______IDE = SYS_APP_NOAL.ID_______IDE";
                mySql += " LEFT OUTER JOIN";
                mySql += " SYS_SEC_RECO ON SYS_APP_NOAL.ID_______RGD = SYS_SEC_RECO.ID_______RGD";
                mySql += " WHERE";
                // Records with no stored NOAL get NULL from the outer joins; COALESCE turns their
                // count into 0 and their date into 1900-01-01, so both tests pass for them
                // whenever RIPETIZ_ING is above 0.
                mySql += " COALESCE(SUB2.RIPETIZIONI, 0) < @RIPETIZIONI";
                mySql += " AND";
                // With RIPETIZ_ING = 3 and ORERIPET_ING = 24, a record notified twice with the
                // last notification 30 hours ago is kept, one notified twice 10 hours ago fails
                // the hour test, and one notified three times fails the count whatever the date;
                // DATEDIFF in HOUR counts hour boundaries crossed, not full hours elapsed.
                mySql += " DATEDIFF(HOUR, COALESCE(SYS_SEC_RECO.REGDATA__DTR, CONVERT(DATETIME, '1900-01-01')), GETDATE()) >= @ORE";


                ErrorMessage myErrorMessage = null;
                DataTable myTable = null;

                List<SqlParameter> myParams = new List<SqlParameter>();
                // The profile's own ID_RGD limits the counted NOAL rows to this profile, so it has
                // to be set before the call.
                myParams.Add(SqlServerDriver.GetTypedParameter("@PRALID", ID_RGD));
                myParams.Add(SqlServerDriver.GetTypedParameter("@RIPETIZIONI", RIPETIZ_ING));
                myParams.Add(SqlServerDriver.GetTypedParameter("@ORE", ORERIPET_ING));

                if (!SqlServerDriver.ReadCustomTable(mySql, myParams, out myTable, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                theRecords = new List<string>();
                // Only the first column, SUB1.ID, is read from each row and kept as text.
                foreach (DataRow myRow in myTable.Rows)
                    theRecords.Add(myRow[0].ToString());

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theRecords = null;
                return false;
            }
        }


        /// <summary>
        /// Crea la notifica per uno specifico record
        /// </summary>
        /// <param name="theRecordId">Record id</param>
        /// <param name="theErrorMessage">Messaggio di errore eventuale</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        private bool CreaNotificaPerRecord(string theRecordId, out ErrorMessage theErrorMessage)
        {

            try
            {
                ErrorMessage myErrorMessage = null;
                // The NOAL row is created before any message, so the record counts as notified on
                // the next run even if building its messages fails afterwards; this method does
                // not remove it.
                NOAL myNoal = new NOAL();
                myNoal.PRALID_UID = ID_RGD;
                myNoal.RECOID_UID = theRecordId;

                if (myNoal.Create(out myErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(myErrorMessage);

                // Creazione dell'email
                if (!CreaMessaggiAlert(myNoal, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }


        /// <summary>
        /// Crea i messaggi per le notifiche
        /// </summary>
        /// <param name="myNOAL">Profilo di notifica</param>
        /// <param name="theErrorMessage">Messaggio di errore</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        private bool CreaMessaggiAlert(NOAL myNOAL, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage myErrorMessage = null;

                // The template named by MODLID_UID supplies body, subject, sender and model files;
                // body and subject are copied into locals that the placeholder replacement below
                // rewrites.
                MODL myModl = new MODL();
                myModl.ID_RGD = MODLID_UID;

                if (!myModl.Read(out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                string myTesto = myModl.TESTO_TXX;
                string myOggetto = myModl.OGGETTO_TXG;

                // Lettura dei campi
                if (SQLCAMPI_SQL != null)
                {
                    // SQLCAMPI_SQL runs with @ID bound to the record ID; when it is null this
                    // whole step is skipped and placeholders stay as written.
                    List<SqlParameter> myParametri = new List<SqlParameter>();
                    myParametri.Add(new SqlParameter("@ID", myNOAL.RECOID_UID));

                    DataTable myTableValori = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(SQLCAMPI_SQL, myParametri, out myTableValori, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    // Substitution happens only when exactly one row comes back; zero or several
                    // rows leave every placeholder in body and subject unchanged.
                    if (myTableValori.Rows.Count == 1)
                    {
                        DataRow myRow = myTableValori.Rows[0];
                        foreach (DataColumn myCol in myTableValori.Columns)
                        {
                            // Each column name C replaces the placeholder [C]; a NULL value, or a
                            // type not listed in the switch, replaces it with an empty string.
                            string myValore = "";
                            string myCampo = myCol.ColumnName;
                            object myValue = myRow[myCampo];
                            if (myValue != DBNull.Value)
                            {
                                // The switch matches the runtime type name of the value; booleans
                                // become True or False, and dates keep only the short date part in
                                // the current culture.
                                switch (myValue.GetType().ToString())
                                {
                                    case "System.Int64":
                                        myValore = Convert.ToInt64(myValue).ToString();
                                        break;
                                    case "System.Int16":
                                        myValore = Convert.ToInt16(myValue).ToString();
                                        break;
                                    case "System.Int32":
                                        myValore = Convert.ToInt32(myValue).ToString();
                                        break;
                                    case "System.Boolean":
                                        myValore = Convert.ToBoolean(myValue).ToString();
                                        break;
                                    case "System.String":
                                        myValore = myValue.ToString();
                                        break;
                                    case "System.Nullable`1[System.DateTime]":
                                    case "System.DateTime":
                                        myValore = Convert.ToDateTime(myValue).ToShortDateString();
                                        break;
                                    case "System.Decimal":
                                        decimal myDecValue = Convert.ToDecimal(myValue);
                                        // The #,### format rounds away the decimals and inserts
                                        // group separators: 1234567.6 becomes 1,234,568 under a
                                        // comma-grouping culture, and 0 becomes an empty string.
                                        myValore = myDecValue.ToString("#,###");
                                        break;
                                }
                            }
                            string myCampoPh = "[" + myCampo + "]";
                            // Replace acts on every occurrence of the placeholder, in both body
                            // and subject.
                            myTesto = myTesto.Replace(myCampoPh, myValore);
                            myOggetto = myOggetto.Replace(myCampoPh, myValore);
                        }
                    }
                }

                // Lettura allegati risorse
                List<string> myIdLstAllegSpool = new List<string>();
                // SQLALLEG_SQL, if set, runs with the same @ID; the first column of each row is
                // taken as a file ID, and repeated IDs are skipped so each file is attached once
                // per message.
                if (SQLALLEG_SQL != null)
                {
                    List<SqlParameter> myParametriAllegati = new List<SqlParameter>();
                    myParametriAllegati.Add(new SqlParameter("@ID", myNOAL.RECOID_UID));

                    DataTable myTableAllegati = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(SQLALLEG_SQL, myParametriAllegati, out myTableAllegati, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    foreach (DataRow myRow in myTableAllegati.Rows)
                    {
                        string myIDFile = myRow[0].ToString();
                        if (!myIdLstAllegSpool.Contains(myIDFile))
                            myIdLstAllegSpool.Add(myIDFile);
                    }
                }

                // Lettura allegati spool
                List<FPTR> LstAllegSpool = null;
                // LstAllegSpool receives the template's files from GetFilesRisorse; these are
                // attached under "RIME", while the IDs gathered above go under "ALMS".
                if (!myModl.GetFilesRisorse(out LstAllegSpool, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                // Lettura destinatari
                List<string> myIndirizzi = null;
                if (!GetIndirizziPerAlert(myNOAL.RECOID_UID, out myIndirizzi, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                // One message is built per address; an empty address list creates no message and
                // the method still returns true.
                foreach (string myIndirizzo in myIndirizzi)
                {
                    MESS myMess = new MESS();
                    // IDENTITY_UID ties each message to the NOAL row just created.
                    myMess.IDENTITY_UID = myNOAL.ID_RGD;
                    myMess.MAILMITT_EML = myModl.MITTENTE_TXG;
                    myMess.MAILDEST_EML = myIndirizzo;
                    myMess.HTML_SNG = true;
                    myMess.PRIORITA_NMC = 1;
                    myMess.OGGETTO_TXG = myOggetto;
                    // State starts as null and is set to READY only after every attachment is
                    // prepared, so a failure part way leaves the message with a null state.
                    myMess.STATO_TXC = null;
                    myMess.TESTO_TXX = myTesto;

                    if (myMess.Create(out myErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(myErrorMessage);

                    // Creazione degli allegati del modello
                    if (LstAllegSpool != null)
                        foreach (var allegato in LstAllegSpool)
                        {
                            FPTR myFPTR = null;
                            // Attachments are prepared with myMess.ID_RGD, which is why the
                            // message is created before them; the same template files and resource
                            // IDs are prepared again for every message.
                            if (!FPTR.Prepare(null, myMess.ID_RGD, "RIME", allegato.IDFILE_UID, out myFPTR, out myErrorMessage))
                                throw new ErrorMessageException(myErrorMessage);
                        }

                    // Creazione degli allegati delle risorse
                    if (myIdLstAllegSpool != null)
                        foreach (var idAllegatoRisorsa in myIdLstAllegSpool)
                        {
                            FPTR myFPTR = null;
                            if (!FPTR.Prepare(null, myMess.ID_RGD, "ALMS", idAllegatoRisorsa, out myFPTR, out myErrorMessage))
                                throw new ErrorMessageException(myErrorMessage);
                        }

                    myMess.STATO_TXC = "READY";
                    if (myMess.Update(out myErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(myErrorMessage);

                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Trova gli indirizzi da contattare
        /// </summary>
        /// <param name="theRecordId">Identificativo del messaggio da contattare</param>
        /// <param name="theAddresses">Lista di indirizzi trovati</param>
        /// <param name="theErrorMessage">Messsaggio di errore eventuale</param>
        /// <returns>True se l'operazione ha avuto successo</returns>
        private bool GetIndirizziPerAlert(string theRecordId, out List<string> theAddresses, out ErrorMessage theErrorMessage)
        {
            try
            {
                theAddresses = new List<string>();

                // Creazione codice SQL
                string mySql = "";
                // DISTINCT removes repeated addresses, so a contact found through more than one of
                // the three contact types gets a single message.
                mySql += "SELECT DISTINCT";
                mySql += " MDL_DDB_CNTT.PECEMAIL_EML";
                mySql += " FROM";
                mySql += " (";
                // SQLDEST_SQL becomes the derived table SUB1 and must expose an ID column matched
                // against MDL_SEG_CONT.ID_______RGD; it can refer to @ID, which is bound to the
                // record ID below.
                mySql += SQLDEST_SQL;
                // The line break after the embedded text keeps a trailing -- comment in
                // SQLDEST_SQL from swallowing the closing parenthesis.
                mySql += Environment.NewLine;
                mySql += " ) AS SUB1";
                mySql += " INNER JOIN";
                mySql += " MDL_SEG_CONT ON SUB1.ID = MDL_SEG_CONT.ID_______RGD";
                mySql += " INNER JOIN";
                // The query keeps only contacts of the matched MDL_SEG_CONT row whose type equals
                // TCONID1_UID, TCONID2_UID or TCONID3_UID.
                mySql += " MDL_DDB_CNTT ON MDL_DDB_CNTT.IDRECORD_UID = MDL_SEG_CONT.ID_______RGD AND (";
                mySql += " MDL_DDB_CNTT.IDTCON___UID = @TCONID1";
                mySql += " OR";
                mySql += " MDL_DDB_CNTT.IDTCON___UID = @TCONID2";
                mySql += " OR";
                mySql += " MDL_DDB_CNTT.IDTCON___UID = @TCONID3";
                mySql += " )";

                ErrorMessage myErrorMessage = null;
                DataTable myTable = null;

                List<SqlParameter> myParams = new List<SqlParameter>();
                myParams.Add(SqlServerDriver.GetTypedParameter("@ID", theRecordId));
                myParams.Add(SqlServerDriver.GetTypedParameter("@TCONID1", TCONID1_UID));
                myParams.Add(SqlServerDriver.GetTypedParameter("@TCONID2", TCONID2_UID));
                myParams.Add(SqlServerDriver.GetTypedParameter("@TCONID3", TCONID3_UID));

                if (!SqlServerDriver.ReadCustomTable(mySql, myParams, out myTable, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                theAddresses = new List<string>();
                // Only PECEMAIL_EML, the first column, is collected as text; a NULL address
                // becomes an empty string.
                foreach (DataRow myRow in myTable.Rows)
                    theAddresses.Add(myRow[0].ToString());

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theAddresses = null;
                return false;
            }
        }
    }
}
