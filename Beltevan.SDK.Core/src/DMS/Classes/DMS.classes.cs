/*
 * Defines database-bound entities for document management: field-type records, document-in-folder
 * links, folder state records and per-class states. TCMP lazily loads every one of its rows into a
 * static table keyed by lowercased id and serves lookups from it. FADO and STCL override
 * BoundEntity's before-create, before-update and before-delete hooks, which receive the caller's
 * SqlTransaction. These hooks reject an operation by returning false with an ErrorMessage.
 * Failures inside them are thrown as ErrorMessageException and turned back into a false result
 * plus an ErrorMessage by each method's own catch block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	/// <summary>
	/// Bound to SYS_DMS_TCMP. Besides its bound fields it exposes numeric type codes and a lazily
	/// built, process-wide lookup of all its rows by id.
	/// </summary>
	[TableBinding("SYS_DMS_TCMP", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-TCMP")]
	public class TCMP : BoundEntity
	{
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[PartNumber("RN2366ID")]
		[FieldRuleDate("DTR", true, 0)]
		public System.Nullable<DateTime> REGDATA_DTR;
		[FieldBinding("CODICE___ING", null, false, true, "Codice")]
		[PartNumber("QN9366ID")]
		[FieldRuleNumeric("ING", 0d)]
		public long CODICE_ING;
        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
		[PartNumber("RN1366ID")]
		[FieldRuleString("TXG", true, null)]
		public string NOME_TXG;

		/// <summary>Codice (CODICE_ING) del tipo campo Testo: valore in VALTESTO_TXG</summary>
		public const long TIP__TXG = 1;
		/// <summary>Codice del tipo campo Sì/No: valore in VALSINO_SNG</summary>
		public const long LOG__SNG = 2;
		/// <summary>Codice del tipo campo Intero: valore in VALINTER_ING</summary>
		public const long INT__ING = 3;
		/// <summary>Codice del tipo campo Valuta: valore in VALVALUT_IMP</summary>
		public const long CUR__IMP = 4;
		/// <summary>Codice del tipo campo Data: valore in VALDATA_DTC</summary>
		public const long DAT__DTC = 5;
		/// <summary>Codice del tipo campo Testo lungo: valore in VALTESLU_TXX</summary>
		public const long TXL__TXX = 6;
		/// <summary>Codice del tipo campo Link: valore in VALLINK_TXG</summary>
		public const long LNK__TXG = 7;
		/// <summary>Codice del tipo campo E-mail: valore in VALEMAIL_TXG</summary>
		public const long EM__TXG = 8;
		/// <summary>Codice del tipo campo File: valore in VALFILE_UID</summary>
		public const long FLE_TXG = 9;
		/// <summary>Codice del tipo campo HTML: valore in VALHTML_TXX</summary>
		public const long HTM_TXX = 10;
		
		/// <summary>
		/// Holds every TCMP row keyed by its lowercased ID_RGD, or null until the first successful
		/// LoadTipiCampo. It is shared by all callers and is never refreshed or cleared in this
		/// class, so rows added after the first load are not seen.
		/// </summary>
		private static Hashtable ourTipiCampo;
		
        /// <summary>
        /// Loads the cache on first use, then looks the id up in lowercase, so "ABC" and "abc" find
        /// the same row. An unknown id yields null because the Hashtable indexer returns null for a
        /// missing key. A null theId throws on ToLower, and load failures propagate to the caller
        /// as ErrorMessageException.
        /// </summary>
        public static TCMP GetById(string theId)
		{
			if (ourTipiCampo == null)
			{
				LoadTipiCampo();
			}

			return (TCMP)ourTipiCampo[theId.ToLower()];
		}

        private static void LoadTipiCampo()
		{
			// The cache is assigned only after all rows are read: if the read fails, it stays null
			// and a later call retries the load.
			Hashtable qTipiCampo = new Hashtable();
			DataTable qTipiCampoTable = new DataTable();
			ErrorMessage qErrorMessage = null;
			
			TCMP qTCMP = new TCMP();
			// The ParentReference has no parent object and an empty field name. Whatever rows this
			// read returns are what the cache will hold; a failed read throws before the cache is
			// touched.
			if (!qTCMP.Read((new BoundEntity.ParentReference(null, "")), qTipiCampoTable, out qErrorMessage))
			{
				throw new ErrorMessageException(qErrorMessage);
			}
			foreach (DataRow qRow in qTipiCampoTable.Rows)
			{
				qTCMP = new TCMP();
				qTCMP.LoadFromDataRow(qRow);
				// Hashtable.Add throws on a duplicate key. Two ids that differ only in letter case
				// would therefore abort the load, and the cache would remain null.
				qTipiCampo.Add(qTCMP.ID_RGD.ToLower(), qTCMP);
			}
			ourTipiCampo = qTipiCampo;
		}

	}
	/// <summary>
	/// Bound to SYS_DMS_FADO. Each row places one document (parent GSDC) into one folder (parent
	/// FASC) at a numeric position. Its hooks check class compatibility and position uniqueness on
	/// create, and the folder's state on delete.
	/// </summary>
	[TableBinding("SYS_DMS_FADO", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-FADO")]
	public class FADO : BoundEntity
	{
		[FieldBinding("IDDOCUM__UID", null, false, false, "Id Documento")]
		[PartNumber("VN6366ID")]
		[ParentBinding(typeof(GSDC))]
		[FieldRuleString("UID", true, null)]
		public string IDDOCUM_UID;
		[FieldBinding("IDFASCIC_UID", null, false, false, "Id Fascicolo")]
		[PartNumber("VN5366ID")]
		[ParentBinding(typeof(FASC))]
		[FieldRuleString("UID", true, null)]
		public string IDFASCIC_UID;
		[FieldBinding("OWNER____OWN", "NEWID()", false, false, "Autore Registrazione")]
		[PartNumber("VN3366ID")]
		[FieldRuleString("OWN", false, null)]
		public string OWNER_OWN;
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[PartNumber("VN4366ID")]
		[FieldRuleDate("DTR", true, 0)]
		public System.Nullable<DateTime> REGDATA_DTR;
        /// <summary>
        /// A value of 0 on create means that the position is filled in from the GETLASTFADONUMBER
        /// query. Any other value must not already be used in the same folder.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[PartNumber("MN6366LD")]
		[FieldRuleNumeric("ING", 0d)]
		public long POSIZION_ING;

        /// <summary>
        /// Validates a new link in two stages, all inside the caller's transaction. First it builds
        /// the union of allowed document classes from the folder and from the title the folder
        /// references, deduplicated by lowercased id. An empty union accepts any class; otherwise
        /// the document's class must appear in it. Second, it assigns or checks the position. For
        /// example, if the folder allows {A} and the title allows {a, B}, the union holds keys {a,
        /// b}, and a document of class "B" is accepted.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //1. Metti tutte le Classi Documentali del Titolo e/o del Sottotitolo e/o del Fascicolo in una lista
                Hashtable qListaClassiCompatibili = new Hashtable();
                FASC qFascicolo = new FASC();
                qFascicolo.ID_RGD = this.IDFASCIC_UID;
                if (!qFascicolo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                List<CLDC> qClassi = null;
                if (!qFascicolo.GetClassiDocumentaliAmmesse(theSqlTransaction, out qClassi, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (qClassi.Count > 0)
                {
                    foreach (var qClasseUscita in qClassi)
                    {
                        if (!qListaClassiCompatibili.Contains(qClasseUscita.ID_RGD.ToLower()))
                        {
                            qListaClassiCompatibili.Add(qClasseUscita.ID_RGD.ToLower(), qClasseUscita);
                        }
                    }
                }
                // The title is looked up through the IDTITOLO_UID value of the folder that was
                // just read, so the folder read must come first.
                TITL qTitolo = new TITL() { ID_RGD = qFascicolo.IDTITOLO_UID };
                if (!qTitolo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                qClassi = null;
                if (!qTitolo.GetClassiDocumentaliAmmesse(theSqlTransaction, out qClassi, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (qClassi.Count > 0)
                {
                    foreach (var qClasseUscita in qClassi)
                    {
                        if (!qListaClassiCompatibili.Contains(qClasseUscita.ID_RGD.ToLower()))
                        {
                            qListaClassiCompatibili.Add(qClasseUscita.ID_RGD.ToLower(), qClasseUscita);
                        }
                    }
                }
                // The document and then its class are read, so that the class id can be compared
                // with the allowed set.
                GSDC qDocumento = new GSDC();
                qDocumento.ID_RGD = this.IDDOCUM_UID;
                if (!qDocumento.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                CLDC qClasseDoc = new CLDC();
                qClasseDoc.ID_RGD = qDocumento.IDCLADOC_UID;
                if (!qClasseDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                bool qOk = false;

                // Having no allowed classes on either the folder or the title means no
                // restriction, not a ban.
                if (qListaClassiCompatibili.Count == 0)
                {
                    qOk = true; //Nessuna classe presente
                }
                else
                {
                    if (qListaClassiCompatibili.Contains(qClasseDoc.ID_RGD.ToLower()))
                    {
                        qOk = true; //Classe documentale ammessa
                    }
                }
                if (!qOk)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Classe Documentale del Documento che si sta inserendo nel Fascicolo non è compatibile con quelle configurate per lo stesso Fascicolo e per il suo Titolo o eventuali Sottotitoli.");
                    return false;
                }
                // Only a zero position is auto-assigned. The value returned by the query is stored
                // as is, with no further arithmetic here.
                if (POSIZION_ING == 0)
                {
                    long qLastNumber = 0;
                    if (!GetLastPositionNumber(theSqlTransaction, out qLastNumber, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    POSIZION_ING = qLastNumber;
                }
                else
                {
                    // Reads every link that already belongs to the same folder and rejects an
                    // exact position match. With existing positions 1, 2 and 5, a requested
                    // position of 2 is refused and 3 is accepted.
                    FADO qFADO = new FADO();
                    DataTable qFADOTable = new DataTable();
                    if (!qFADO.Read(new BoundEntity.ParentReference(qFascicolo, "IDFASCIC_UID"), qFADOTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow qRow in qFADOTable.Rows)
                    {
                        FADO qDocFasc = new FADO();
                        qDocFasc.LoadFromDataRow(qRow);
                        if (qDocFasc.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Documento nel Fascicolo non assegnabile in quanto già presente.");
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception qException)
            {
                // Every thrown exception ends up here, including ErrorMessageException from the
                // failed reads above, and is returned as an ErrorMessage with false rather than
                // rethrown.
                theErrorMessage = new ErrorMessage(qException);
                return false;
            }
        }

        /// <summary>
        /// Blocks removal of a document from a folder whose state equals FASC.ourFascicoloChiuso.
        /// For any other state it defers to the base hook's decision.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                FASC qFascicolo = new FASC() { ID_RGD = this.IDFASCIC_UID };
                if (!qFascicolo.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // The state is stored as text and compared with FASC's constant, so the comparison
                // is case-sensitive.
                if (qFascicolo.STATO_TXC == FASC.ourFascicoloChiuso)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile eliminare il documento dal fascicolo. Il fascicolo risulta CHIUSO.");
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception qException)
            {
                theErrorMessage = new ErrorMessage(qException);
                return false;
            }
        }

        /// <summary>
        /// Runs GETLASTFADONUMBER for this link's folder in the caller's transaction and reads
        /// column 0 of row 0. If there are no rows, the indexer throws. If the value is DBNull or
        /// not exactly a boxed long (an int, for example), the unboxing cast throws. In every such
        /// case the catch returns false with 0 and the exception as the message.
        /// </summary>
        private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out long theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable qDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(new GETLASTFADONUMBER() { INPUT_ID_FASCICOLO = { Value = this.IDFASCIC_UID } }, theSqlTransaction, out qDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theLastPositionNumber = (long)qDataTable.Rows[0][0];
                return true;
            }
            catch (Exception qException)
            {
                theErrorMessage = new ErrorMessage(qException);
                theLastPositionNumber = 0;
                return false;
            }
        }


	}
	/// <summary>
	/// Bound to SYS_DMS_STAT: state records of a folder (parent FASC) with a type text. It defines
	/// no hooks of its own, so BoundEntity's behaviour applies unchanged.
	/// </summary>
	[TableBinding("SYS_DMS_STAT", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-STAT")]
	public class STAT : BoundEntity
	{
		[FieldBinding("IDFASCIC_UID", null, false, false, "Id Fascicolo")]
		[PartNumber("PN7366ID")]
		[ParentBinding(typeof(FASC))]
		[FieldRuleString("UID", true, null)]
		public string IDFASCIC_UID;
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione")]
		[PartNumber("PN5366ID")]
		[FieldRuleDate("DTR", true, 0)]
		public System.Nullable<DateTime> REGDATA_DTR;
        [FieldBinding("TIPO_____TXC", null, false, false, "Tipo di Stato")]
		[PartNumber("PN6366ID")]
		[FieldRuleString(0, 50, null, true, null)]
		public string TIPO_TXC;
        [FieldBinding("OWNER____OWN", "NEWID()", false, false, "Autore Registrazione")]
		[PartNumber("PN4366ID")]
		[FieldRuleString("OWN", false, null)]
		public string OWNER_OWN;
	}
	/// <summary>
	/// Bound to SYS_DMS_STCL. Each row links a generic state (parent STTO) to a document class
	/// (parent CLDC), with flags for initial, sink and terminal. Its hooks enforce at most one
	/// initial state per class and forbid the sink flag on a state that has outgoing transitions.
	/// </summary>
	[TableBinding("SYS_DMS_STCL", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-STCL")]
	public class STCL : BoundEntity
	{
		[FieldBinding("IDSTAGEN_UID", null, false, true, "Id Stato Generico")]
		[PartNumber("AN3366KD")]
		[ParentBinding(typeof(STTO))]
		[FieldRuleString("UID", true, null)]
		public string IDSTAGEN_UID;
		[FieldBinding("IDCLADOC_UID", null, false, false, "Id Classe Documentale")]
		[PartNumber("AN2366KD")]
		[ParentBinding(typeof(CLDC))]
		[FieldRuleString("UID", true, null)]
		public string IDCLADOC_UID;
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[PartNumber("ZN8366JD")]
		[FieldRuleDate("DTR", true, 0)]
		public System.Nullable<DateTime> REGDATA_DTR;
        [FieldBinding("INIZIALE_SNG", null, true, true, "Stato Iniziale")]
		[PartNumber("ZN9366JD")]
		[FieldRuleBoolean("SNG", false)]
		public bool INIZIALE_SNG;
        [FieldBinding("POZZO____SNG", null, true, true, "Stato Pozzo")]
		[PartNumber("AN1366KD")]
		[FieldRuleBoolean("SNG", false)]
		public bool POZZO_SNG;
        [FieldBinding("TERMINAL_SNG", null, true, true, "Stato Terminale")]
		[PartNumber("AN0366KD")]
		[FieldRuleBoolean("SNG", false)]
		public bool TERMINAL_SNG;

        /// <summary>
        /// Runs the check only when the new row is flagged initial. It reads every STCL row of the
        /// same class and refuses creation if any of them is already initial. A class with no
        /// initial state accepts the new one. The base hook decides only after this check passes.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Si può avere un solo Stato iniziale nella stessa Classe Documentale
                if (INIZIALE_SNG)
                {
                    CLDC qClasseDoc = new CLDC();
                    qClasseDoc.ID_RGD = IDCLADOC_UID;
                    if (!qClasseDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    STCL qSTCL = new STCL();
                    DataTable qSTCLTable = new DataTable();
                    if (!qSTCL.Read(new BoundEntity.ParentReference(qClasseDoc, "IDCLADOC_UID"), qSTCLTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow qRow in qSTCLTable.Rows)
                    {
                        // The same qSTCL instance is reloaded for each row. This is enough here
                        // because only the INIZIALE_SNG flag of the current row is inspected.
                        qSTCL.LoadFromDataRow(qRow);
                        if (qSTCL.INIZIALE_SNG)
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiungere questo Stato come Iniziale perché ne è già presente un altro!");
                            return false;
                        }
                    }
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception qException)
            {
                theErrorMessage = new ErrorMessage(qException);
                return false;
            }

        }

        /// <summary>
        /// Runs on save of an existing state. Each check runs only while its flag is set, so
        /// clearing a flag is never blocked here. The initial-state check mirrors OnBeforeCreate,
        /// except that it skips this record's own row.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Si può avere un solo Stato iniziale nella stessa Classe Documentale
                if (INIZIALE_SNG)
                {
                    CLDC qClasseDoc = new CLDC();
                    qClasseDoc.ID_RGD = IDCLADOC_UID;
                    if (!qClasseDoc.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    STCL qSTCL = new STCL();
                    DataTable qSTCLTable = new DataTable();
                    if (!qSTCL.Read(new BoundEntity.ParentReference(qClasseDoc, "IDCLADOC_UID"), qSTCLTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow qRow in qSTCLTable.Rows)
                    {
                        qSTCL.LoadFromDataRow(qRow);
                        // The self-exclusion compares ids case-insensitively. For example,
                        // re-saving the state that is already initial, stored as "AB12" with
                        // this.ID_RGD "ab12", matches itself and passes. Another initial row with
                        // a different id is rejected.
                        if (qSTCL.INIZIALE_SNG && qSTCL.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                        {
                            theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile modificare questo Stato come Iniziale perché ne è già presente un altro!");
                            return false;
                        }
                    }
                }
                //Inoltre uno Stato non può essere messo come Pozzo se ci sono transizioni che partono da quello Stato
                if (POZZO_SNG)
                {
                    STTR qSTTR = new STTR();
                    DataTable qSTTRTable = new DataTable();
                    // Reads the STTR rows whose IDSTCLPR_UID refers to this record, that is,
                    // transitions starting from this state. Any such row blocks the sink flag.
                    if (!qSTTR.Read(new BoundEntity.ParentReference(this, "IDSTCLPR_UID"), qSTTRTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (qSTTRTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile mettere questo Stato come 'Pozzo' perché sono presenti transizioni.");
                        return false;
                    }
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception qException)
            {
                theErrorMessage = new ErrorMessage(qException);
                return false;
            }
        }

        /// <summary>
        /// Looks up one class state by state name and class id with the FINDSTATOCLASSE query,
        /// outside any transaction. It returns true only when exactly one row comes back. Zero or
        /// several rows give false with theSTCL null, and theErrorMessage is whatever the
        /// successful ReadCustomTable call left in it. On an exception, theErrorMessage carries
        /// that exception instead.
        /// </summary>
        public static bool FindStatoClasse(string theNomeStato, string theIDClasse, out STCL theSTCL, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable qDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(new FINDSTATOCLASSE() { INPUT_ID_CLASSE = { Value = theIDClasse }, INPUT_NOME_STATO = { Value = theNomeStato } }, out qDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (qDataTable.Rows.Count == 1)
                {
                    theSTCL = new STCL();
                    theSTCL.LoadFromDataRow(qDataTable.Rows[0]);
                    return true;
                }
                else
                {
                    theSTCL = null;
                    return false;
                }
            }
            catch (Exception qException)
            {
                theSTCL = null;
                theErrorMessage = new ErrorMessage(qException);
                return false;
            }
        }

        /// <summary>
        /// Builds id/name pairs of the generic states allowed for this record's document class,
        /// through LISTSTATIGENERICIAMMESSI and without a transaction. With no class id it returns
        /// true with an empty list. theDefaultValue is always returned null, and theCustomData and
        /// theParentKeys are not read.
        /// </summary>
        public bool UIGetListaStatiAmmessi(object theCustomData, System.Collections.SortedList theParentKeys, out System.Collections.Generic.List<KeyValuePair<object, string>> theListaStatiAmmessi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaStatiAmmessi = new System.Collections.Generic.List<KeyValuePair<object, string>>();
                CLDC qClasseDocumentale = null;
                if (this.IDCLADOC_UID != null)
                {
                    qClasseDocumentale = new CLDC();
                    qClasseDocumentale.ID_RGD = this.IDCLADOC_UID;
                    if (!qClasseDocumentale.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                if (qClasseDocumentale != null)
                {
                    DataTable qDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(new LISTSTATIGENERICIAMMESSI() { INPUT_ID_CLASSE_DOC = { Value = qClasseDocumentale.ID_RGD } }, out qDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    bool qFound = false;
                    foreach (DataRow qRow in qDataTable.Rows)
                    {
                        STTO qSTTO = new STTO();
                        qSTTO.LoadFromDataRow(qRow);
                        theListaStatiAmmessi.Add(new System.Collections.Generic.KeyValuePair<object, string>(qSTTO.ID_RGD, qSTTO.NOME_TXG));
                        // Matches the record's current generic state against each listed one
                        // case-insensitively, so that a valid current value is not appended a
                        // second time.
                        if (this.IDSTAGEN_UID != null && this.IDSTAGEN_UID.ToLower() == qSTTO.ID_RGD.ToLower())
                        {
                            qFound = true;
                        }
                    }
                    // Keeps the current value selectable even when the class no longer allows it.
                    // For example, allowed {X, Y} with current state Z gives the list X, Y, Z,
                    // where Z is read from STTO to get its name.
                    if (this.IDSTAGEN_UID != null && !qFound)
                    {
                        STTO qSTTO = new STTO();
                        qSTTO.ID_RGD = this.IDSTAGEN_UID;
                        if (!qSTTO.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        theListaStatiAmmessi.Add(new System.Collections.Generic.KeyValuePair<object, string>(qSTTO.ID_RGD, qSTTO.NOME_TXG));      
                    }
                }
                return true;
            }
            catch (Exception qException)
            {
                theErrorMessage = new ErrorMessage(qException);
                theListaStatiAmmessi = null;
                theDefaultValue = null;
                return false;
            }
        }

	}
}
