/*
 * Represents one row of the user-session table and also holds the process-wide active session that
 * the whole security layer reads. The stateful login methods call a stored procedure that returns
 * a result code, a user id and an admin flag. On success they insert a SESS row, stamp the active
 * workstation's last access, commit, and then publish the session in a static field together with
 * its USER. Validate and TryValidate read that static session: administrators pass at once, and
 * other users are checked through a five-minute cache keyed by user, object and right before the
 * validation procedure runs. The Authenticate*, Stateless* and VerifySession methods open their
 * own connection from a connection string and never touch the static session. Logout stamps the
 * end date and clears the static session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Security.Cryptography;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	/// <summary>
	/// Sessioni utente
	/// </summary>
	[TableBinding( "SYS_SEC_SESS", false, true, false )]
	[ModelNumber( "MSTSYS-PRJ-ERP-SEC-SESS" )]
	public class SESS: BoundEntity
	{
		
		// Campi:
		
		/// <summary>
		/// Utente
		/// </summary>
		[FieldBinding( "IDUSER___UID", null, false, false, "Id User" )]
		[FieldRuleString( "UID", true, null )]
		[ParentBinding( typeof( Beltevan.SDK.Core.Modules.SEC.Classes.USER ) )]
		[PartNumber( "ON6356YD" )]
		public string IDUSER_UID;
		
		/// <summary>
		/// Utente amministratore
		/// </summary>
		[FieldBinding( "ISADMIN__SNG", null, true, false, "Utente amministratore" )]
		[FieldRuleBoolean( "SNG", false )]
		[PartNumber( "ON9366VD" )]
		public bool ISADMIN_SNG;
		
		/// <summary>
		/// Data fine
		/// </summary>
		[FieldBinding( "DATAFINE_DTC", null, true, false, "Data fine" )]
		[FieldRuleDate( 0L, 3155378112000000000L, true, false, 0L )]
		[PartNumber( "ON7356YD" )]
		public DateTime? DATAFINE_DTC;
		
		/// <summary>
		/// Data creazione
		/// </summary>
		[FieldBinding( "DATACREA_DTR", "GETDATE()", false, false, "Data creazione" )]
		[FieldRuleDate( "DTR", true, 0L )]
		[PartNumber( "ON5356YD" )]
		public DateTime? DATACREA_DTR;
		
		/// <summary>
		/// Host Name
		/// </summary>
		[FieldBinding( "HOSTNAME_TXG", null, true, false, "Host Name" )]
		[FieldRuleString( "TXG", false, null )]
		[PartNumber( "ON8356YD" )]
		public string HOSTNAME_TXG;
		
		
		/// <summary>
		/// The one active session for the whole process, shared by every static member.
		/// SetActiveSession and LoginAndChangePassword set it, and failure paths and Logout set it
		/// back to null. Every validation method reads it, so its value decides whether
		/// authorization checks pass, fail or throw.
		/// </summary>
		internal static SESS ourActiveSession = null;
		
		// Stato che permette di sapere se una sessione è stata o meno attivata in precedenza.
		public static bool ActiveSessionHasSet
		{
			// Lets callers test for a logged-in session without handling a null SESS themselves.
			get
			{
				// It is true between a successful login and Logout. It is false again when
				// SetActiveSession or LoginAndChangePassword reset the field after a failure.
				return ourActiveSession != null;
			}
		}
		
		// Geenerazione stringa riepilogativa.
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// Builds a one-line description of this session, for example "Utente: <full name>
			// (Admin) - Inizio: <creation> - Fine: <end>". It reads the owning USER inside the
			// caller's transaction. Any failure comes back as false, with a null summary and an
			// ErrorMessage, instead of an exception.
			try
			{
				// The out parameter must be assigned before any throw, and the parts below are
				// appended to this empty start.
				theSummaryText = "";
				USER myUSER = new USER();
				myUSER.ID_RGD = this.IDUSER_UID;
				// A failed USER read is turned into an exception so that it reaches the single
				// catch below, which builds the error result.
				if (!myUSER.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// The user's full name comes from the USER row, not from this session, so the
				// summary reflects the current user data.
				theSummaryText += "Utente: " + myUSER.FULLNAME_TXG;
				if( this.ISADMIN_SNG )
				{
					theSummaryText += " (Admin)";
				}
				else
				{
					theSummaryText += " (Non Admin)";
				}
				// DATACREA_DTR is nullable. A null value adds nothing after "Inizio: ", because
				// string concatenation treats null as empty.
				theSummaryText += " - Inizio: " + this.DATACREA_DTR;
				// The end part appears only for sessions closed by Logout, which is where
				// DATAFINE_DTC gets set.
				if( this.DATAFINE_DTC.HasValue )
				{
					theSummaryText += " - Fine: " + this.DATAFINE_DTC;
				}

				theErrorMessage = null;
				return	true;
			}
			catch ( Exception theException )
			{
				// Any exception, including the wrapped USER read failure, becomes an ErrorMessage
				// and a null summary.
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return	false;
			}
		}
		
		// UtilityWSMethodWithTransaction
		/// <summary>
		/// Restituisce le informazioni di disponibilità per l'utente session.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theCodice"></param>
		/// <param name="theNome"></param>
		/// <param name="theTaskId"></param>
		/// <param name="theErrorMessage"></param>
		/// <return></return>
		public bool GetDisponibilitaUtente(SqlTransaction theSqlTransaction, out string theCodice, out string theNome, out string theTaskId, out ErrorMessage theErrorMessage)
		{
			// Looks up availability data for this session's user with the
			// WKS_GETDISPONIBILITAUTENTE procedure and returns three text columns. It either joins
			// the caller's transaction or, when given null, opens and finishes its own. An empty
			// result still returns true with all three outputs null.
			SqlTransaction sqlTransaction;
			DataTable dataTable;
			List<SqlParameter> parms;

			try
			{
				// The outs are cleared first so that every early exit leaves them in a defined
				// state.
				theErrorMessage = null;
				theCodice = null;
				theNome = null;
				theTaskId = null;

				sqlTransaction = theSqlTransaction;

				// A null argument means this method owns the transaction. Only in that case does
				// it commit or roll back below, so a caller's transaction is never ended here.
				if (theSqlTransaction == null)
				{
					sqlTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					dataTable = null;

					parms = new List<SqlParameter>();
					parms.Add(new SqlParameter("@ID_USER", IDUSER_UID));

					// The lookup is keyed only by IDUSER_UID, so two sessions of the same user get
					// the same answer.
					if (!SqlServerDriver.ReadCustomTable("WKS_GETDISPONIBILITAUTENTE", parms, sqlTransaction, out dataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					else
					{
						// Only the first row is used. With no rows the outputs stay null and the
						// method still reports success.
						if(dataTable.Rows.Count > 0)
						{
							// ToString on a DBNull column gives an empty string, not null, so a
							// present row with empty columns differs from no row at all.
							theCodice = dataTable.Rows[0]["CODICE"].ToString();
							theNome = dataTable.Rows[0]["NOME"].ToString();
							theTaskId = dataTable.Rows[0]["TASKID"].ToString();
						}
					}

					// The owned transaction is committed only after the read has succeeded.
					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(sqlTransaction);
					}
				}
				catch (Exception)
				{
					// The owned transaction is rolled back before rethrowing, so the outer catch
					// never sees an open transaction this method started.
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(sqlTransaction);
					}
					// The exception is rethrown so that the outer catch builds the ErrorMessage
					// and clears the outputs.
					throw;
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);

				theCodice = null;
				theNome = null;
				theTaskId = null;
				
				return false;
			}
		}
		
		// UtilityWSMethodWithTransaction
		/// <summary>
		/// Restituisce le informazioni di disponibilità per l'utente session.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theDISP"></param>
		/// <param name="theErrorMessage"></param>
		/// <return></return>
		public bool GetDisponibilitaUtente(SqlTransaction theSqlTransaction, out DISP theDISP, out ErrorMessage theErrorMessage)
		{
			// Same transaction pattern as the string overload above, but it calls
			// WKS_GETULTIMADISPONIBILITASESSIONEBYUTENTE and maps the result into a DISP entity. A
			// DISP is produced only when exactly one row comes back. Zero rows, or two or more,
			// return true with theDISP null.
			SqlTransaction sqlTransaction;
			DataTable dataTable;
			List<SqlParameter> parms;

			try
			{
				theErrorMessage = null;
				theDISP = null;

				sqlTransaction = theSqlTransaction;

				// As in the other overload, a null transaction means this call opens, commits and
				// rolls back its own.
				if (theSqlTransaction == null)
				{
					sqlTransaction = SqlServerDriver.GetTransaction();
				}

				try
				{
					dataTable = null;

					parms = new List<SqlParameter>();
					parms.Add(new SqlParameter("@ID_USER", IDUSER_UID));

					if (!SqlServerDriver.ReadCustomTable("WKS_GETULTIMADISPONIBILITASESSIONEBYUTENTE", parms, sqlTransaction, out dataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					else
					{
						// The test is for exactly one row. A result with several rows is treated
						// the same as an empty one, not as its first row.
						if(dataTable.Rows.Count == 1)
						{
							theDISP = new DISP();
							// LoadFromDataRow fills the entity from the row's columns, so the
							// procedure's column names must match the DISP field bindings.
							theDISP.LoadFromDataRow(dataTable.Rows[0]);
						}
					}

					// The owned transaction is committed only after the row has been read and
					// loaded.
					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(sqlTransaction);
					}
				}
				catch (Exception)
				{
					// On failure only the transaction opened here is rolled back. The exception is
					// rethrown to the outer handler.
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(sqlTransaction);
					}
					throw;
				}

				return true;
			}
			catch (Exception theException)
			{
				// Any failure, including the wrapped driver error, ends here with a null DISP and
				// a populated ErrorMessage.
				theErrorMessage = new ErrorMessage(theException);

				theDISP = null;

				return false;
			}
		}
		
		// Registra la sessione attiva
		internal static void SetActiveSession(SESS theSESS)
		{
			// The static field is set before the USER read, so during that read ActiveSession
			// already returns the new session.
			ourActiveSession = theSESS;
			// The USER is loaded by the session's user id. Read is called without a transaction,
			// which is why the login methods call this only after they have committed.
			USER thsUSER = new USER();
			thsUSER.ID_RGD = theSESS.IDUSER_UID;
			ErrorMessage msg = null;
			if (!thsUSER.Read(out msg))
			{
				// If the USER cannot be read, the session is unpublished again before the throw.
				// Callers never keep an active session without an active user from this path.
				ourActiveSession = null;
				throw new ErrorMessageException(msg);
			}
			// Publishes the loaded USER as the active user, pairing it with the session set above.
			USER.SetActiveUSER(thsUSER);
		}
		
		// Restituisce la sessione attiva
		public static Beltevan.SDK.Core.Modules.SEC.Classes.SESS ActiveSession
		{
			get
			{
				// Returns the shared static session, or null when nobody is logged in. Every
				// static and instance accessor returns this same object.
				return ourActiveSession;
			}
		}
		
		// Elenco delle ultime sessioni diverse da quella corrente dell'utente autenticato
		// UtilityMethodWithTransaction
		public bool GetOtherLastOpenSession(out DataTable theDataTableUltimeSessioniAperte, out ErrorMessage theErrorMessage)
		{
			// Lists the user's other recent open sessions through SEC_LISTOTHERLASTOPENSESSION,
			// passing this session's own id so that the procedure can exclude it. It uses the
			// driver overload without a transaction argument. On failure the table output is null.
			try
			{
				theErrorMessage = null;
				// The empty table only satisfies the out assignment. ReadCustomTable replaces it
				// with its own result.
				theDataTableUltimeSessioniAperte = new DataTable();

				List<SqlParameter> myParms;
				myParms = new List<SqlParameter>();
				// ID_RGD is this row's key. It is set only after Create or Read, so calling this
				// on a new unsaved SESS passes that unset value.
				myParms.Add(new SqlParameter("@ID_SESSIONE", this.ID_RGD));
				myParms.Add(new SqlParameter("@ID_USER", this.IDUSER_UID));

				if (!SqlServerDriver.ReadCustomTable("SEC_LISTOTHERLASTOPENSESSION", myParms, out theDataTableUltimeSessioniAperte, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theDataTableUltimeSessioniAperte = null;
				return false;
			}
		}
		
		// Indica se la lettura per un oggetto riservato può essere estesa.
		public static bool CanBypassValidate(SqlTransaction theSqlTransaction, string theObjectCode)
		{
			// Se l'utente è Admin, può accedere a qualsiasi entità.
			if (SESS.ActiveSession != null && SESS.ActiveSession.ISADMIN_SNG == true)
			{
				// An administrator session skips the reserved-entity lookup entirely, so no
				// database read happens for admins.
				return true;
			}
			// Verifica se l'entità richiede la validazione dei diritti o meno.
			if (!CurrentEntityRequiresValidation(theSqlTransaction, theObjectCode))
			{
				// An object missing from the reserved list needs no rights check, so reads on it
				// can be extended.
				return true;
			}
			// This line is reached only for non-admin or absent sessions on objects in the
			// reserved list.
			return false;
		}
		
		// Indica se l'entità corrente richiede validazione.
		private static bool CurrentEntityRequiresValidation(SqlTransaction theSqlTransaction, string theObjectCode)
		{
			// The lock serializes both the refresh and the lookup, so no caller sees the set while
			// it is half cleared and refilled.
			lock (ourSecureEntitiesLock)
			{
				// Carica l'elenco delle entità riservate ogni 5 min su cache
				if (DateTime.Now.Subtract(ourSecureEntitiesAge).TotalSeconds > 5 * 60)
				{
					DataTable theDataTableSecureEntities = null;
					ErrorMessage theErrorMessage = null;
					// The caller's transaction is passed through. When it is null,
					// ReadCustomTable's handling of a null transaction applies.
					if (!SqlServerDriver.ReadCustomTable("SEC_GETENTITIESTOVALIDATE", new List<SqlParameter>(), theSqlTransaction, out theDataTableSecureEntities, out theErrorMessage))
					{
						// A failed read throws before the age is updated, so the next call tries
						// the reload again.
						throw new ErrorMessageException(theErrorMessage);
					}

					// The old contents are dropped so that objects removed from the table stop
					// being treated as reserved.
					ourSecureEntities.Clear();
					foreach (DataRow theDataRow in theDataTableSecureEntities.Rows)
					{
						// Only the first column is used, upper-cased. Lookups below upper-case the
						// code the same way, so "Ordini" and "ORDINI" match the same entry.
						ourSecureEntities.Add(theDataRow[0].ToString().ToUpper(), null);
					}

					// The age is stamped only after a complete reload, which starts the next
					// five-minute window.
					ourSecureEntitiesAge = DateTime.Now;
				}

				// A null object code makes ToUpper throw a NullReferenceException, which
				// propagates to the caller of CanBypassValidate.
				return ourSecureEntities.Contains(theObjectCode.ToUpper());
			}
		}
		
		// Restituisce l'elenco degli utenti correlati per l'entity corrente
		public static List<string> GetRelatedUserByRightOnObject(SqlTransaction theSqlTransaction, string theBaseRightCode, string theObjectCode)
		{
			// Builds the list of user ids whose records the active user may reach through one
			// right. It probes four derived right codes, each with optimistic validation excluded.
			// For a base code "READ" it checks READ_CHIEF_DEPENDENTS, READ_OFFICE_DEPENDENTS,
			// READ_OFFICE and READ_OWNED in that order and appends each granted group. The lists
			// are concatenated without removing duplicates.
			List<string> theRelatedUsers = new List<string>();

			// Eventuali derivazioni per Entity Correlati
			if (TryValidate(theObjectCode, theBaseRightCode + "_CHIEF_DEPENDENTS", true))
			{
				List<string> theDependentOfficeOfChief = null;
				ErrorMessage theErrorMessage = null;

				// Only the USER lookups run inside the caller's transaction. A failed lookup
				// throws and discards any users already gathered.
				if (!USER.GetUsersInDependentOfficeOfChief(theSqlTransaction, ActiveSession.IDUSER_UID, out theDependentOfficeOfChief, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theRelatedUsers.AddRange(theDependentOfficeOfChief);
			}

			// Each derived right is checked on its own. An administrator passes all four, so an
			// admin gets the union of every group plus themselves.
			if (TryValidate(theObjectCode, theBaseRightCode + "_OFFICE_DEPENDENTS", true))
			{
				List<string> theDependentOffice = null;
				ErrorMessage theErrorMessage = null;

				if (!USER.GetUsersInDependentOffice(theSqlTransaction, ActiveSession.IDUSER_UID, out theDependentOffice, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theRelatedUsers.AddRange(theDependentOffice);
			}

			// Same-office users are appended after the dependent-office lists. A user who belongs
			// to several groups appears more than once.
			if (TryValidate(theObjectCode, theBaseRightCode + "_OFFICE", true))
			{
				List<string> theSameOffice = null;
				ErrorMessage theErrorMessage = null;

				if (!USER.GetUsersSameOffice(theSqlTransaction, ActiveSession.IDUSER_UID, out theSameOffice, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theRelatedUsers.AddRange(theSameOffice);
			}

			if (TryValidate(theObjectCode, theBaseRightCode + "_OWNED", true))
			{
				// The active user's own id is added upper-cased. Ids coming from the USER lists
				// are added as returned.
				theRelatedUsers.Add(ActiveSession.IDUSER_UID.ToUpper());
			}

			return theRelatedUsers;
		}
		
		/// <summary>
		/// Metodo opzionalmente da utilizzarsi al posto di TryValidate per l'autorizzazione all'esecuzione di un metodo
		/// in quanto, qualora l'utente non disponga di diritti di accesso, verrà generata un'eccezione tipizzata.
		/// </summary>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		public static void Validate(string theObjectCode, string theRightCode)
		{
			// Shorthand that keeps optimistic validations counted as grants.
			Validate(theObjectCode, theRightCode, false);
		}
		
		/// <summary>
		/// Metodo opzionalmente da utilizzarsi al posto di TryValidate per l'autorizzazione all'esecuzione di un metodo
		/// in quanto, qualora l'utente non disponga di diritti di accesso, verrà generata un'eccezione tipizzata.
		/// </summary>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		/// <param name="theExcludeOptimisticValidation"></param>
		public static void Validate(string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			// Qualora la sessione attiva risulti amministratore di sistema, non occorre alcuna verifica
			if (SESS.ActiveSession != null)
			{
				// Admins return before any transaction is opened, which saves the database round
				// trip that the four-argument overload would start.
				if (SESS.ActiveSession.ISADMIN_SNG == true)
				{
					// An administrator is never checked against the rights tables.
					return;
				}
			}

			// This overload owns the transaction. It commits after a pass and rolls back before
			// rethrowing a denial or an error.
			SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
			try
			{
				// The overload that takes a transaction repeats the session and admin checks and
				// then throws NotAuthorizedException on denial.
				Validate(sqlTransaction, theObjectCode, theRightCode, theExcludeOptimisticValidation);
			}
			catch (Exception theException)
			{
				// A denial also goes through this rollback, because it arrives as an exception.
				SqlServerDriver.RollbackTransaction(sqlTransaction);
				throw theException;
			}
			// The commit runs only when validation neither denied nor failed.
			SqlServerDriver.CommitTransaction(sqlTransaction);
		}
		
		/// <summary>
		/// Metodo opzionalmente da utilizzarsi al posto di TryValidate per l'autorizzazione all'esecuzione di un metodo
		/// in quanto, qualora l'utente non disponga di diritti di accesso, verrà generata un'eccezione tipizzata.
		/// Utilizzare questo metodo per rendere validazioni condizionali all'interno dello stesso metodo nell'ambito della medesima
		/// transazione.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		public static void Validate(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode)
		{
			// Uses the caller's transaction, and optimistic grants count, so several checks can
			// share one transaction.
			Validate(theSqlTransaction, theObjectCode, theRightCode, false);
		}
		
		/// <summary>
		/// Metodo opzionalmente da utilizzarsi al posto di TryValidate per l'autorizzazione all'esecuzione di un metodo
		/// in quanto, qualora l'utente non disponga di diritti di accesso, verrà generata un'eccezione tipizzata.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		/// <param name="theExcludeOptimisticValidation"></param>
		public static void Validate(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			try
			{
				// Unlike TryValidate, which returns false here, Validate treats a missing session
				// as an error and throws a plain Exception.
				if (ActiveSession == null)
				{
					throw new Exception("Utente non autenticato");
				}

				// Qualora la sessione attiva risulti amministratore di sistema, non occorre alcuna verifica
				if (ActiveSession.ISADMIN_SNG == true)
				{
					// Admin sessions return with no cache lookup and no database call.
					return;
				}

				// A true from the cache or the procedure returns normally. Every other outcome
				// falls through to the typed exception.
				if (ValidateOnCache(theSqlTransaction, theObjectCode, theRightCode, theExcludeOptimisticValidation))
					return;
				// The exception carries the right and object codes, so handlers can report what
				// was refused.
				throw new NotAuthorizedException(theRightCode, theObjectCode);
			}
			catch (Exception theException)
			{
				// Every exception, typed denial or driver error, leaves this method unchanged in
				// type.
				throw theException;
			}
		}
		
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theObjectCode">Codice Entita</param>
		/// <param name="theRightCode">Diritto</param>
		public bool InstanceTryValidate(string theObjectCode, string theRightCode)
		{
			// Instance form with optimistic grants counted. It ignores this instance's own data.
			return InstanceTryValidate(theObjectCode, theRightCode, false);
		}
			
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theObjectCode">Codice Entita</param>
		/// <param name="theRightCode">Diritto</param>
		/// <param name="theExcludeOptimisticValidation">Va side per esclude tutte le validazioni dipendenti da valori/stato del dato</param>
		public bool InstanceTryValidate(string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			// The instance wrappers delegate to the static check, so the result depends on the
			// active session and not on the SESS they are called on.
			return TryValidate(theObjectCode, theRightCode, theExcludeOptimisticValidation);
		}
		
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		public static bool TryValidate(string theObjectCode, string theRightCode)
		{
			// Optimistic grants count as passes in this overload.
			return TryValidate(theObjectCode, theRightCode, false);
		}
			
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		/// <param name="theExcludeOptimisticValidation">Va side per esclude tutte le validazioni dipendenti da valori/stato del dato</param>
		public static bool TryValidate(string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			// A fresh transaction is opened for every call, even when the answer then comes from
			// the cache or from the admin shortcut.
			SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
			bool theResult = false;
			try
			{
				// The result is saved so that the commit below can run before it is returned.
				theResult = TryValidate(sqlTransaction, theObjectCode, theRightCode, theExcludeOptimisticValidation);
			}
			catch (Exception theException)
			{
				// Driver failures roll back this transaction and propagate. Only a denial comes
				// back as false.
				SqlServerDriver.RollbackTransaction(sqlTransaction);
				throw theException;
			}
			// The commit also runs after cache hits that did no database work.
			SqlServerDriver.CommitTransaction(sqlTransaction);
			return theResult;
		}
		
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		public static bool TryValidate(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode)
		{
			// Uses the caller's transaction, with optimistic grants counted.
			return TryValidate(theSqlTransaction, theObjectCode, theRightCode, false);
		}
			
		/// <summary>
		/// Metodo da richiamarsi per verificare l'autorizzazione all'esecuzione di un metodo, per l'utente autenticato.
		/// </summary>
		/// <param name="theSqlTransaction"></param>
		/// <param name="theObjectCode"></param>
		/// <param name="theRightCode"></param>
		/// <param name="theExcludeOptimisticValidation">Va side per esclude tutte le validazioni dipendenti da valori/stato del dato</param>
		public static bool TryValidate(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			try
			{
				// A missing session counts as not authorized here rather than as an error, which
				// is how GetRelatedUserByRightOnObject can call it safely without a session.
				if (ActiveSession == null)
				{
					return false;
				}

				// Qualora la sessione attiva risulti amministratore di sistema, non occorre alcuna verifica
				if (ActiveSession.ISADMIN_SNG == true)
				{
					// Administrators get true without consulting the cache or the rights tables.
					return true;
				}

				// Non-admin sessions are answered from the cache, or from SEC_VALIDATE on a miss.
				return ValidateOnCache(theSqlTransaction, theObjectCode, theRightCode, theExcludeOptimisticValidation);
			}
			catch (Exception theException)
			{
				throw theException;
			}
		}
		
		// Cache di validazione per evitare letture ripetitive a database
		private static bool ValidateOnCache(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode)
		{
			// Cached check that counts optimistic grants.
			return ValidateOnCache(theSqlTransaction, theObjectCode, theRightCode, false);
		}
		
		// Cache di validazione per evitare letture ripetitive a database
		private static bool ValidateOnCache(SqlTransaction theSqlTransaction, string theObjectCode, string theRightCode, bool theExcludeOptimisticValidation)
		{
			// The lock spans the purge, the lookup, the SEC_VALIDATE call and the insert, so
			// concurrent checks for a new key cannot both reach Add with the same key.
			lock (ourValidationCacheLock)
			{
				try
				{
					// Expired entries are swept only once the cache holds more than five of them.
					// Smaller caches rely on the per-key age test below.
					if (ourValidationCache.Count > 5)
					{
						for (int theIndex = 0; theIndex < ourValidationCache.Count; theIndex++)
						{
							DateTime theAge = (DateTime)((object[])ourValidationCache.GetByIndex(theIndex))[0];
							if ((DateTime.Now.Subtract(theAge).TotalSeconds) > (5 * 60))
							{
								// Entries older than 300 seconds are removed in place. Lowering
								// the index makes the loop visit the entry that slid into this
								// slot. With stale entries at 2 and 3, removing 2 moves old 3 to
								// index 2, which is examined next.
								ourValidationCache.RemoveAt(theIndex);
								theIndex--;
							}
						}
					}

					// The key combines user, object and right, for example "$U1$ORDINI$READ$". The
					// exclude flag is not part of the key, because both result bits are stored and
					// one query serves both modes.
					string theCentralKey = "$" + ActiveSession.IDUSER_UID + "$" + theObjectCode + "$" + theRightCode + "$";

					if (ourValidationCache.ContainsKey(theCentralKey))
					{
						// Each entry is an object array of {time stored, validated, optimistic},
						// matching the Add call further down.
						DateTime theAge = (DateTime)((object[])ourValidationCache[theCentralKey])[0];
						// A hit younger than 300 seconds answers without touching the database.
						if ((DateTime.Now.Subtract(theAge).TotalSeconds) < (5 * 60))
						{
							bool cachedValidated = (bool)((object[])ourValidationCache[theCentralKey])[1];
							bool cachedOptimistic = (bool)((object[])ourValidationCache[theCentralKey])[2];

							// With optimistic validation excluded, a grant counts only if it does
							// not depend on the state of the data. Validated true with optimistic
							// true gives false here but true in the other branch.
							if (theExcludeOptimisticValidation == true)
							{
								return !cachedOptimistic && cachedValidated;
							}
							else
							{
								return cachedValidated;
							}
						}
						else
						{
							// A stale entry is removed before the fresh query, so the Add below
							// does not meet an existing key.
							ourValidationCache.Remove(theCentralKey);
						}
					}

					List<SqlParameter> myParms = new List<SqlParameter>();
					// The procedure receives the object code, the right code and the active user's
					// id. The session object itself is never sent.
					myParms.Add(new SqlParameter("@SYS_SEC_OBJC_CODICE___TXG", theObjectCode));
					myParms.Add(new SqlParameter("@SYS_SEC_PRIV_CODICE___TXG", theRightCode));
					myParms.Add(new SqlParameter("@SYS_SEC_USER_ID_______RGD", ActiveSession.IDUSER_UID));
					// Both result flags come back as bit output parameters, not as a result set.
					SqlParameter myParmValidated = new SqlParameter("@VALIDATED", SqlDbType.Bit);
					myParmValidated.Direction = ParameterDirection.Output;
					myParms.Add(myParmValidated);
					SqlParameter myParmOptimistic = new SqlParameter("@OPTIMISTIC", SqlDbType.Bit);
					myParmOptimistic.Direction = ParameterDirection.Output;
					myParms.Add(myParmOptimistic);

					ErrorMessage theErrorMessage = null;
					if (!SqlServerDriver.ExecuteCustomStatement("SEC_VALIDATE", myParms, theSqlTransaction, out theErrorMessage))
					{
						// A driver failure throws, and nothing is cached for this key, so the next
						// call queries again.
						throw new ErrorMessageException(theErrorMessage);
					}

					// The procedure must set both outputs. A DBNull value would make these casts
					// throw instead of producing a result.
					bool validated = (bool)myParmValidated.Value;
					bool optimistic = (bool)myParmOptimistic.Value;

					// The row is cached together with the current local time, which starts this
					// key's 300-second lifetime.
					ourValidationCache.Add(theCentralKey, new object[] { DateTime.Now, validated, optimistic });

					// The same rule as the cache-hit path, so a first call and a cached call give
					// the same answer.
					if (theExcludeOptimisticValidation == true)
					{
						return !optimistic && validated;
					}
					else
					{
						return validated;
					}
				}
				catch (Exception theException)
				{
					throw theException;
				}
			}
		}
		
		/// <summary>
		/// Restituisce l'esito del login
		/// </summary>
		public enum LoginResultTypes
		{
			/// <summary>
			/// Utente non autenticato per errato username e/o password
			/// </summary>
			UnknownUsernameOrPassword,/// <summary>
			/// Utente non autenticato in quanto la password è scaduta
			/// </summary>
			PasswordExpired,/// <summary>
			/// Utente non autenticato in quanto l'utenza è stata bloccata
			/// </summary>
			UserLocked,/// <summary>
			/// Utente autenticato
			/// </summary>
			Authenticated,/// <summary>
			/// Utente non autenticato per errore di sistema o parametri non inizializzati
			/// </summary>
			NotAuthenticated,/// <summary>
			/// Duplicazione non consentita
			/// </summary>
			DuplicateMachineConfiguration,/// <summary>
			/// Utente non autenticato in quanto l'utenza è scaduta
			/// </summary>
			EmergencyExpired
		}
		
		/// <summary>
		/// Restituisce esito autenticazione.
		/// </summary>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		public static LoginResultTypes Login(string theUsername, string thePassword, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A username that contains a backslash, such as "DOMAIN\\name", is treated as a
				// Windows account and the password is ignored. Any other name goes to the local
				// username and password login.
				if (theUsername.IndexOf('\\') >= 0)
				{
					return LoginWindowsUser(theUsername, out theErrorMessage);
				}
				return LoginLocalUser(theUsername, thePassword, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				// Exceptions from the chosen path are turned into NotAuthenticated with the
				// exception wrapped in the ErrorMessage.
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Login per utente locale basato su Username e Password
		/// </summary>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		private static LoginResultTypes LoginLocalUser(string theUsername, string thePassword, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Sends the username, the password hashed by USER.CreatePassword and the password
				// as typed to SEC_LOCALLOGIN. The procedure decides the outcome and returns a
				// code, the user id and the admin flag.
				List<SqlParameter> myParms = new List<SqlParameter>();
				myParms.Add(new SqlParameter("@SYS_SEC_USER_USERNAME_RGD", theUsername));
				myParms.Add(new SqlParameter("@SYS_SEC_USER_PASSWORD_RGD", USER.CreatePassword(thePassword)));
				myParms.Add(new SqlParameter("@SYS_SEC_USER_PASSWORD_RGD_CLEAR", thePassword));

				// @RESULT carries the outcome code that the switch below maps to a
				// LoginResultTypes value.
				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				myParms.Add(myParmResult);

				SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
				myParmUserID.Direction = ParameterDirection.Output;
				myParms.Add(myParmUserID);

				SqlParameter myParmIsAdmin = new SqlParameter("@ISADMIN", SqlDbType.Bit);
				myParmIsAdmin.Direction = ParameterDirection.Output;
				myParms.Add(myParmIsAdmin);

				// One owned transaction covers the procedure, the session insert and the
				// workstation update, so a failure in any step rolls back all of them.
				SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();

				try
				{
					// A driver failure rolls back and returns NotAuthenticated, with the driver's
					// ErrorMessage left in place.
					if (!SqlServerDriver.ExecuteCustomStatement("SEC_LOCALLOGIN", myParms, sqlTransaction, out theErrorMessage))
					{
						SqlServerDriver.RollbackTransaction(sqlTransaction);
						return LoginResultTypes.NotAuthenticated;
					}

					// Codes 1, 2 and 3 map to unknown credentials, expired password and locked
					// user, each rolled back. Every other value, including 0 or any unmapped code,
					// takes the success branch.
					switch ((int)(myParmResult.Value))
					{
						case 1:
							SqlServerDriver.RollbackTransaction(sqlTransaction);
							theErrorMessage = null;
							return LoginResultTypes.UnknownUsernameOrPassword;
						case 2:
							SqlServerDriver.RollbackTransaction(sqlTransaction);
							theErrorMessage = null;
							return LoginResultTypes.PasswordExpired;
						case 3:
							SqlServerDriver.RollbackTransaction(sqlTransaction);
							theErrorMessage = null;
							return LoginResultTypes.UserLocked;
						default:
							SESS theSESS = new SESS();
							// The uniqueidentifier output is stored as its string form, which
							// later serves as the USER key in SetActiveSession.
							theSESS.IDUSER_UID = myParmUserID.Value.ToString();
							theSESS.HOSTNAME_TXG = GetLocalHostName();
							theSESS.ISADMIN_SNG = (bool)myParmIsAdmin.Value;
							// The new session row is inserted inside the login transaction. If it
							// fails, nothing from the procedure is kept.
							if (theSESS.Create(sqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								SqlServerDriver.RollbackTransaction(sqlTransaction);
								return LoginResultTypes.NotAuthenticated;
							}
							// GetEntryAssembly is null when no managed entry assembly exists, for
							// example when the code is hosted from unmanaged code. In that case
							// there is no workstation stamping.
							if (Assembly.GetEntryAssembly() != null)
							{
								// The workstation's last-access time is copied from the session's
								// creation date, so both records carry the same instant.
								WKST.ActiveWKST.LASTACCE_DTG = theSESS.DATACREA_DTR;
								if (WKST.ActiveWKST.Update(sqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									SqlServerDriver.RollbackTransaction(sqlTransaction);
									return LoginResultTypes.NotAuthenticated;
								}
							}
							// The commit happens before SetActiveSession, whose USER read runs
							// outside this transaction and must see the committed data.
							SqlServerDriver.CommitTransaction(sqlTransaction);
							// The static session and user are published only after everything has
							// been stored.
							SetActiveSession(theSESS);
							theErrorMessage = null;
							return LoginResultTypes.Authenticated;
					}
				}
				catch (Exception theException)
				{
					// Any exception, including one from SetActiveSession after the commit, reaches
					// this rollback and then the outer catch.
					SqlServerDriver.RollbackTransaction(sqlTransaction);
					throw theException;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Login per utente locale basato su Windows User
		/// </summary>
		/// <param name="theUsername"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		private static LoginResultTypes LoginWindowsUser(string theUsername, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The Windows login runs in two transactions: first the identity reported by
				// SEC_GETWINDOWSUSER must match the requested name, then SEC_WINDOWSLOGIN resolves
				// the account and a session is created as in the local login.
				List<SqlParameter> myParms = null;

				SqlTransaction mySqlTransaction = SqlServerDriver.GetTransaction(true);
				try
				{
					myParms = new List<SqlParameter>();
					DataTable theWindowsUser = new DataTable();
					// The procedure receives no parameters and returns the account name as its
					// first cell.
					if (!SqlServerDriver.ReadCustomTable("SEC_GETWINDOWSUSER", myParms, mySqlTransaction, out theWindowsUser, out theErrorMessage))
					{
						return LoginResultTypes.NotAuthenticated;
					}
					// The comparison ignores case, so "DOMAIN\\Name" matches "domain\\name". An
					// empty result throws on Rows[0] and ends as NotAuthenticated.
					if (theWindowsUser.Rows[0][0].ToString().ToLower() != theUsername.ToLower())
					{
						return LoginResultTypes.UnknownUsernameOrPassword;
					}
				}
				finally
				{
					// The finally commits this first transaction on every exit, including both
					// early returns above.
					SqlServerDriver.CommitTransaction(mySqlTransaction);
				}

				// A second, owned transaction covers the account lookup, the session insert and
				// the workstation update.
				mySqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					myParms = new List<SqlParameter>();
					// The Windows account name is sent as the trusted name, and no password takes
					// part in this step.
					myParms.Add(new SqlParameter("@TRUSTED__TXG", theUsername));

					SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
					myParmResult.Direction = ParameterDirection.Output;
					myParms.Add(myParmResult);

					SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
					myParmUserID.Direction = ParameterDirection.Output;
					myParms.Add(myParmUserID);

					SqlParameter myParmIsAdmin = new SqlParameter("@ISADMIN", SqlDbType.Bit);
					myParmIsAdmin.Direction = ParameterDirection.Output;
					myParms.Add(myParmIsAdmin);

					if (!SqlServerDriver.ExecuteCustomStatement("SEC_WINDOWSLOGIN", myParms, mySqlTransaction, out theErrorMessage))
					{
						SqlServerDriver.RollbackTransaction(mySqlTransaction);
						return LoginResultTypes.NotAuthenticated;
					}

					// Only codes 1 and 3 are mapped here. Every other code, including 2, continues
					// to session creation.
					switch ((int)(myParmResult.Value))
					{
						case 1:
							SqlServerDriver.RollbackTransaction(mySqlTransaction);
							theErrorMessage = null;
							return LoginResultTypes.UnknownUsernameOrPassword;
						case 3:
							SqlServerDriver.RollbackTransaction(mySqlTransaction);
							theErrorMessage = null;
							return LoginResultTypes.UserLocked;
						default:
							SESS theSESS = new SESS();
							theSESS.IDUSER_UID = myParmUserID.Value.ToString();
							theSESS.HOSTNAME_TXG = GetLocalHostName();
							theSESS.ISADMIN_SNG = (bool)myParmIsAdmin.Value;
							// A failed insert rolls back and returns NotAuthenticated, with the
							// ErrorMessage that Create produced.
							if (theSESS.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return LoginResultTypes.NotAuthenticated;
							}
							// As in the local login, the workstation is stamped only when a
							// managed entry assembly exists.
							if (Assembly.GetEntryAssembly() != null)
							{
								WKST.ActiveWKST.LASTACCE_DTG = theSESS.DATACREA_DTR;
								if (WKST.ActiveWKST.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									SqlServerDriver.RollbackTransaction(mySqlTransaction);
									return LoginResultTypes.NotAuthenticated;
								}
							}
							// The commit comes before publication, for the same reason as in
							// LoginLocalUser.
							SqlServerDriver.CommitTransaction(mySqlTransaction);
							SetActiveSession(theSESS);
							theErrorMessage = null;
							return LoginResultTypes.Authenticated;
					}
				}
				catch (Exception theException)
				{
					// A rollback runs for any exception in the second phase, and the outer catch
					// then reports NotAuthenticated.
					SqlServerDriver.RollbackTransaction(mySqlTransaction);
					throw theException;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return LoginResultTypes.NotAuthenticated;
			}
		}
		/// <summary>
		/// Restituisce l'esito dell'autenticazione
		/// </summary>
		public enum ChangePasswordAndLoginResultTypes
		{
			/// <summary>
			/// Utente non autenticato per errato username e/o password
			/// </summary>
			UnknownUsernameOrPassword,/// <summary>
			/// Utente non autenticato in quanto l'utenza è stata bloccata
			/// </summary>
			UserLocked,/// <summary>
			/// Utente autenticato
			/// </summary>
			Authenticated,/// <summary>
			/// Utente non autenticato per errore di sistema o parametri non inizializzati
			/// </summary>
			NotAuthenticated,/// <summary>
			/// Nuova password identica alla password corrente
			/// </summary>
			PasswordNotDifferent,/// <summary>
			/// Nuova password non conforme alla regola corrente
			/// </summary>
			PasswordWeak,/// <summary>
			/// Duplicazione non consentita
			/// </summary>
			DuplicateMachineConfiguration
		}
		
		/// <summary>
		/// Effettua il login per utente locale basato su Username/Password e contestuale cambio password.
		/// </summary>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theNewPassword"></param>
		/// <param name="theErrorMessage"></param>
		public static ChangePasswordAndLoginResultTypes LoginAndChangePassword(string theUsername, string thePassword, string theNewPassword, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Logs in and changes the password in one transaction. It checks credentials with
				// SEC_LOCALLOGIN, creates the session, rejects a reused or weak new password,
				// rotates the password history and saves the USER. Any rejection rolls the session
				// back as well, so no partial login remains.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@SYS_SEC_USER_USERNAME_RGD", theUsername));
				parms.Add(new SqlParameter("@SYS_SEC_USER_PASSWORD_RGD", USER.CreatePassword(thePassword)));
				parms.Add(new SqlParameter("@SYS_SEC_USER_PASSWORD_RGD_CLEAR", thePassword));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
				myParmUserID.Direction = ParameterDirection.Output;
				parms.Add(myParmUserID);

				SqlParameter myParmIsAdmin = new SqlParameter("@ISADMIN", SqlDbType.Bit);
				myParmIsAdmin.Direction = ParameterDirection.Output;
				parms.Add(myParmIsAdmin);

				// One owned transaction holds the login procedure, the session insert, the
				// workstation stamp and the USER update.
				SqlTransaction mySqlTransaction = SqlServerDriver.GetTransaction();

				try
				{
					if (!SqlServerDriver.ExecuteCustomStatement("SEC_LOCALLOGIN", parms, mySqlTransaction, out theErrorMessage))
					{
						SqlServerDriver.RollbackTransaction(mySqlTransaction);
						return ChangePasswordAndLoginResultTypes.NotAuthenticated;
					}

					// Code 2, which Login maps to PasswordExpired, is not handled here and falls
					// into the default branch. An expired password can therefore still be changed
					// through this call.
					switch ((int)(myParmResult.Value))
					{
						case 1:
							SqlServerDriver.RollbackTransaction(mySqlTransaction);
							theErrorMessage = null;
							return ChangePasswordAndLoginResultTypes.UnknownUsernameOrPassword;
						case 3:
							SqlServerDriver.RollbackTransaction(mySqlTransaction);
							theErrorMessage = null;
							return ChangePasswordAndLoginResultTypes.UserLocked;
						default:
							SESS theSESS = new SESS();
							theSESS.IDUSER_UID = myParmUserID.Value.ToString();
							theSESS.HOSTNAME_TXG = GetLocalHostName();
							theSESS.ISADMIN_SNG = (bool)myParmIsAdmin.Value;
							if (theSESS.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return ChangePasswordAndLoginResultTypes.NotAuthenticated;
							}
							// As in the other logins, the workstation is stamped only when a
							// managed entry assembly exists.
							if (Assembly.GetEntryAssembly() != null)
							{
								WKST.ActiveWKST.LASTACCE_DTG = theSESS.DATACREA_DTR;
								if (WKST.ActiveWKST.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									SqlServerDriver.RollbackTransaction(mySqlTransaction);
									return ChangePasswordAndLoginResultTypes.NotAuthenticated;
								}
							}
							// The USER is re-read inside the same transaction to get the current
							// hash and the three previous hashes.
							USER usr = new USER();
							usr.ID_RGD = theSESS.IDUSER_UID;
							if (!usr.Read(mySqlTransaction, out theErrorMessage))
							{
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return ChangePasswordAndLoginResultTypes.NotAuthenticated;
							}
							// The new password is refused when it equals the current one as typed,
							// or when its hash equals any of the three previous hashes.
							if (theNewPassword == thePassword || USER.CreatePassword(theNewPassword) == usr.LASTPWD1_TXG ||
								USER.CreatePassword(theNewPassword) == usr.LASTPWD2_TXG ||
								USER.CreatePassword(theNewPassword) == usr.LASTPWD3_TXG)
							{
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return ChangePasswordAndLoginResultTypes.PasswordNotDifferent;
							}
							// The policy check receives the full name and the username as well as
							// the new password. Failing it rolls back everything and returns
							// PasswordWeak.
							if (!USER.ValidatePassword(theNewPassword, usr.FULLNAME_TXG, usr.USERNAME_TXG))
							{
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return ChangePasswordAndLoginResultTypes.PasswordWeak;
							}
							// The session is published before the USER update and is cleared again
							// if that update fails.
							ourActiveSession = theSESS;
							// The history shifts by one. With current H0 and history H1, H2, H3,
							// it ends as current hash(new) and history H0, H1, H2, and H3 is
							// dropped.
							usr.LASTPWD3_TXG = usr.LASTPWD2_TXG;
							usr.LASTPWD2_TXG = usr.LASTPWD1_TXG;
							usr.LASTPWD1_TXG = usr.PASSWORD_TXG;
							usr.PASSWORD_TXG = USER.CreatePassword(theNewPassword);
							// The password's creation time is the session's creation date, so both
							// carry the same instant.
							usr.PASSCREA_DTC = theSESS.DATACREA_DTR;
							// Clears the forced-change flag, so that this user is not asked to
							// change the password again.
							usr.CHANGEPW_SNG = false;
							if (usr.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							{
								// Undoes the early publication above before rolling back.
								ourActiveSession = null;
								SqlServerDriver.RollbackTransaction(mySqlTransaction);
								return ChangePasswordAndLoginResultTypes.NotAuthenticated;
							}
							SqlServerDriver.CommitTransaction(mySqlTransaction);
							// The updated USER becomes the active user directly. SetActiveSession
							// is not called, because the session was already assigned above.
							USER.SetActiveUSER(usr);
							theErrorMessage = null;
							return ChangePasswordAndLoginResultTypes.Authenticated;
					}
				}
				catch (Exception theException)
				{
					// Exceptions roll back the whole login and change, and the outer catch then
					// reports NotAuthenticated.
					SqlServerDriver.RollbackTransaction(mySqlTransaction);
					throw theException;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return ChangePasswordAndLoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Restituisce l'esito dell'autenticazione
		/// </summary>
		public enum AuthenticationResultTypes
		{
			/// <summary>
			/// Utente non autenticato per errato username e/o password
			/// </summary>
			UnknownUsernameOrPassword,/// <summary>
			/// Utente non autenticato in quanto l'utenza è stata bloccata
			/// </summary>
			UserLocked,/// <summary>
			/// Utente autenticato
			/// </summary>
			Authenticated,/// <summary>
			/// Utente non autenticato per errore di sistema o parametri non inizializzati
			/// </summary>
			NotAuthenticated,/// <summary>
			/// Utente non autenticato in quanto l'utenza è scaduta
			/// </summary>
			EmergencyExpired
		}
		
		/// <summary>
		/// Restituisce esito autenticazione in emergency per utente locale basato su Username/Password.
		/// </summary>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theErrorMessage"></param>
		public static AuthenticationResultTypes AuthenticateWindowsUserInEmergency(string theConnectionString, string theUsername, string thePassword, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Checks a Windows account against its emergency password on a dedicated
				// connection. It changes nothing: the transaction is always rolled back, and only
				// the output code is read.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@SYS_SEC_USER_TRUSTED__TXG", theUsername));
				parms.Add(new SqlParameter("@SYS_SEC_USER_WINPASSW_TXG", thePassword));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
				myParmUserID.Direction = ParameterDirection.Output;
				parms.Add(myParmUserID);

				// The connection is built from the given string and is separate from the driver's
				// own connection.
				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							try
							{
								// An early return inside the try still runs the finally, so the
								// rollback happens on every path.
								if (!SqlServerDriver.ExecuteCustomStatement("SEC_WINDOWSEMERGENCYAUTHENTICATE", parms, mySqlTransaction, out theErrorMessage))
								{
									return AuthenticationResultTypes.NotAuthenticated;
								}
							}
							catch (Exception theException)
							{
								throw theException;
							}
							finally
							{
								// The rollback discards anything the procedure wrote. The output
								// parameters keep the values already returned by the execution.
								mySqlTransaction.Rollback();
							}
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						// An explicit close for the open state. The using statement also disposes
						// the connection.
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}

				// The code is read after the connection has closed: 1 is unknown credentials, 2 an
				// expired emergency account, 3 a locked user, and any other value counts as
				// authenticated.
				switch ((int)(myParmResult.Value))
				{
					case 1:
						theErrorMessage = null;
						return AuthenticationResultTypes.UnknownUsernameOrPassword;
					case 2:
						theErrorMessage = null;
						return AuthenticationResultTypes.EmergencyExpired;
					case 3:
						theErrorMessage = null;
						return AuthenticationResultTypes.UserLocked;
					default:
						theErrorMessage = null;
						return AuthenticationResultTypes.Authenticated;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return AuthenticationResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Restituisce esito autenticazione per utente locale basato su Username/Password.
		/// </summary>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theErrorMessage"></param>
		public static AuthenticationResultTypes AuthenticateLocalUser(string theConnectionString, string theUsername, string thePassword, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The password is passed to SEC_LOCALAUTHENTICATE as received, without
				// USER.CreatePassword, unlike the stateful local login.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@SYS_SEC_USER_USERNAME_RGD", theUsername));
				parms.Add(new SqlParameter("@SYS_SEC_USER_PASSWORD_RGD", thePassword));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
				myParmUserID.Direction = ParameterDirection.Output;
				parms.Add(myParmUserID);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						// The transaction only hosts the procedure and is rolled back in the
						// finally, so this check never persists anything.
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							try
							{
								if (!SqlServerDriver.ExecuteCustomStatement("SEC_LOCALAUTHENTICATE", parms, mySqlTransaction, out theErrorMessage))
								{
									return AuthenticationResultTypes.NotAuthenticated;
								}
							}
							catch (Exception theException)
							{
								throw theException;
							}
							finally
							{
								// The rollback runs after both a success and an early return.
								mySqlTransaction.Rollback();
							}
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}

				// Codes 1 and 3 map to unknown credentials and locked user. Any other code, 2
				// included, counts as authenticated.
				switch ((int)(myParmResult.Value))
				{
					case 1:
						theErrorMessage = null;
						return AuthenticationResultTypes.UnknownUsernameOrPassword;
					case 3:
						theErrorMessage = null;
						return AuthenticationResultTypes.UserLocked;
					default:
						theErrorMessage = null;
						return AuthenticationResultTypes.Authenticated;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return AuthenticationResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Restituisce esito autenticazione per utente locale basato su TokenId/PIN (Chiavetta)
		/// </summary>
		/// <param name="theConnectionString"></param>
		/// <param name="theTokenId"></param>
		/// <param name="thePIN"></param>
		/// <param name="theErrorMessage"></param>
		public static AuthenticationResultTypes AuthenticateLocalUserPIN(string theConnectionString, string theTokenId, string thePIN, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A token id and PIN pair stands in for username and password, and
				// SEC_LOCALAUTHENTICATEBYPIN resolves it.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@TOKENID", theTokenId));
				parms.Add(new SqlParameter("@PIN", thePIN));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
				myParmUserID.Direction = ParameterDirection.Output;
				parms.Add(myParmUserID);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							try
							{
								if (!SqlServerDriver.ExecuteCustomStatement("SEC_LOCALAUTHENTICATEBYPIN", parms, mySqlTransaction, out theErrorMessage))
								{
									return AuthenticationResultTypes.NotAuthenticated;
								}
							}
							catch (Exception theException)
							{
								throw theException;
							}
							finally
							{
								// As in the other Authenticate methods, the check always ends in a
								// rollback.
								mySqlTransaction.Rollback();
							}
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}

				// Code 1 is an unknown token or PIN and 3 a locked user. Every other value counts
				// as authenticated.
				switch ((int)(myParmResult.Value))
				{
					case 1:
						theErrorMessage = null;
						return AuthenticationResultTypes.UnknownUsernameOrPassword;
					case 3:
						theErrorMessage = null;
						return AuthenticationResultTypes.UserLocked;
					default:
						theErrorMessage = null;
						return AuthenticationResultTypes.Authenticated;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return AuthenticationResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Restituisce esito della validazione PIN
		/// </summary>
		public enum PINValidationResultTypes
		{
			/// <summary>
			/// Username inesistente
			/// </summary>
			InvalidPIN,/// <summary>
			/// PasswordInattiva
			/// </summary>
			InactivePIN,/// <summary>
			/// Utenza bloccata
			/// </summary>
			UserLocked,/// <summary>
			/// Validato
			/// </summary>
			Validated,/// <summary>
			/// Validazione non riuscita
			/// </summary>
			NotValidated
		}
		
		/// <summary>
		/// Restituisce esito validazione PIN.
		/// </summary>
		/// <param name="thePIN"></param>
		/// <param name="theErrorMessage"></param>
		public static PINValidationResultTypes ValidateUserPIN(string thePIN, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<SqlParameter> parms = new List<SqlParameter>();
				// The PIN is checked for the active session's user. Without an active session,
				// this call throws and the catch reports NotValidated.
				parms.Add(new SqlParameter("@USERID", ActiveSession.GetIDUSER_UID()));
				parms.Add(new SqlParameter("@PIN", thePIN));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				// Uses the driver overload without a transaction, so any transaction handling is
				// left to the driver.
				if (!SqlServerDriver.ExecuteCustomStatement("SEC_LOCALVALIDATEPIN", parms, out theErrorMessage))
				{
					return PINValidationResultTypes.NotValidated;
				}

				// Code 1 is a wrong PIN, 2 an inactive PIN and 3 a locked user. Every other value
				// counts as validated.
				switch ((int)(myParmResult.Value))
				{
					case 1:
						theErrorMessage = null;
						return PINValidationResultTypes.InvalidPIN;
					case 2:
						theErrorMessage = null;
						return PINValidationResultTypes.InactivePIN;
					case 3:
						theErrorMessage = null;
						return PINValidationResultTypes.UserLocked;
					default:
						theErrorMessage = null;
						return PINValidationResultTypes.Validated;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return PINValidationResultTypes.NotValidated;
			}
		}
		
		/// <summary>
		/// Restituisce esito autenticazione per utente locale basato su Windows User.
		/// </summary>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="theErrorMessage"></param>
		public static AuthenticationResultTypes AuthenticateWindowsUser(string theConnectionString, string theUsername, out ErrorMessage theErrorMessage)
		{
			try
			{
				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							try
							{
								// The parameters are built inside the transaction scope. The
								// outcome is decided from the code before the rollback runs.
								List<SqlParameter> parms = new List<SqlParameter>();
								parms.Add(new SqlParameter("@TRUSTED__TXG", theUsername));

								SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
								myParmResult.Direction = ParameterDirection.Output;
								parms.Add(myParmResult);

								SqlParameter myParmUserID = new SqlParameter("@USERID", SqlDbType.UniqueIdentifier);
								myParmUserID.Direction = ParameterDirection.Output;
								parms.Add(myParmUserID);

								if (!SqlServerDriver.ExecuteCustomStatement("SEC_WINDOWSAUTHENTICATE", parms, mySqlTransaction, out theErrorMessage))
								{
									return AuthenticationResultTypes.NotAuthenticated;
								}

								// Only codes 1 and 3 return early. Every other value leaves the
								// switch, goes through the rollback and the close, and reaches the
								// Authenticated return below.
								switch ((int)(myParmResult.Value))
								{
									case 1:
										theErrorMessage = null;
										return AuthenticationResultTypes.UnknownUsernameOrPassword;
									case 3:
										theErrorMessage = null;
										return AuthenticationResultTypes.UserLocked;
								}
							}
							catch (Exception theException)
							{
								throw theException;
							}
							finally
							{
								// The rollback runs after both early returns and after a
								// fall-through, so nothing persists.
								mySqlTransaction.Rollback();
							}
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}

				// Reached only when the procedure succeeded and returned a code other than 1 or 3.
				theErrorMessage = null;
				return AuthenticationResultTypes.Authenticated;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return AuthenticationResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Avvia una sessione Stateless Login in emergenza per utente Windows.
		/// </summary>
		/// <param name="theClientInfo"></param>
		/// <param name="theIpAddress"></param>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theRemainingDays">Giorni residui di validità</param>
		/// <param name="theUserFullName"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theWorkstationId"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public static LoginResultTypes StatelessLoginWindowsUserInEmergency(ClientInfo theClientInfo, string theIpAddress, string theConnectionString, string theUsername, string thePassword, out int theRemainingDays, out string theUserFullName, out string theSessionId, out string theWorkstationId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Creates a server-side session for a Windows account using its emergency password
				// and client details, without setting the static session. The session id,
				// workstation id, full name and remaining days come back as outputs after a
				// commit.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@USERNAME", theUsername));
				parms.Add(new SqlParameter("@PASSWORD", thePassword));
				parms.Add(new SqlParameter("@CLIENT_HOSTNAME", theClientInfo.HostName));
				// A missing client name or version is sent as DBNull, so the procedure receives
				// SQL NULL.
				parms.Add(new SqlParameter("@CLIENT_NAME", (object)theClientInfo.Name ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_VERSION", (object)theClientInfo.Version ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_IPADDRESS", theIpAddress));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmSessionId = new SqlParameter("@SESSIONID", SqlDbType.UniqueIdentifier);
				myParmSessionId.Direction = ParameterDirection.Output;
				parms.Add(myParmSessionId);

				// A varchar output needs an explicit size. Here 255 is the longest full name that
				// can be returned.
				SqlParameter myParmFullName = new SqlParameter("@FULLNAME", SqlDbType.VarChar, 255);
				myParmFullName.Direction = ParameterDirection.Output;
				parms.Add(myParmFullName);

				SqlParameter myParmWorkstationId = new SqlParameter("@WORKSTATIONID", SqlDbType.UniqueIdentifier);
				myParmWorkstationId.Direction = ParameterDirection.Output;
				parms.Add(myParmWorkstationId);

				// Remaining days is filled only on success. All failure paths set it to -1.
				SqlParameter myParmRemainingDays = new SqlParameter("@REMAININGDAYS", SqlDbType.Int);
				myParmRemainingDays.Direction = ParameterDirection.Output;
				parms.Add(myParmRemainingDays);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							// On every early return the transaction is disposed uncommitted, and
							// disposing an uncommitted SqlTransaction rolls it back.
							if (!SqlServerDriver.ExecuteCustomStatement("SEC_STATELESSWINDOWSEMERGENCYLOGIN", parms, mySqlTransaction, out theErrorMessage))
							{
								theSessionId = null;
								theWorkstationId = null;
								theUserFullName = null;
								theRemainingDays = -1;
								return LoginResultTypes.NotAuthenticated;
							}

							// Codes 1, 2, 3 and 5 map to unknown credentials, expired emergency
							// account, locked user and duplicate machine configuration. Any other
							// value commits and returns the outputs.
							switch ((int)(myParmResult.Value))
							{
								case 1:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									theRemainingDays = -1;
									return LoginResultTypes.UnknownUsernameOrPassword;
								case 2:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									theRemainingDays = -1;
									return LoginResultTypes.EmergencyExpired;
								case 3:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									theRemainingDays = -1;
									return LoginResultTypes.UserLocked;
								case 5:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									theRemainingDays = -1;
									return LoginResultTypes.DuplicateMachineConfiguration;
							}

							// The commit happens before the outputs are read, so the session the
							// procedure created is persisted.
							mySqlTransaction.Commit();

							theErrorMessage = null;
							theSessionId = myParmSessionId.Value.ToString();
							theWorkstationId = myParmWorkstationId.Value.ToString();
							theUserFullName = myParmFullName.Value.ToString();
							// The cast requires the procedure to set @REMAININGDAYS on success. A
							// DBNull value would throw and end as NotAuthenticated after the
							// commit.
							theRemainingDays = (int)myParmRemainingDays.Value;
							return LoginResultTypes.Authenticated;
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessionId = null;
				theWorkstationId = null;
				theUserFullName = null;
				theRemainingDays = -1;
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Avvia una sessione Stateless Login per utente locale basato su Username/Password.
		/// </summary>
		/// <param name="theClientInfo"></param>
		/// <param name="theIpAddress"></param>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theUserFullName"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theWorkstationId"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public static LoginResultTypes StatelessLoginLocalUser(ClientInfo theClientInfo, string theIpAddress, string theConnectionString, string theUsername, string thePassword, out string theUserFullName, out string theSessionId, out string theWorkstationId, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<SqlParameter> parms = new List<SqlParameter>();
				// Same stateless flow as the emergency login, using SEC_STATELESSLOCALLOGIN with
				// username and password and without a remaining-days output.
				parms.Add(new SqlParameter("@USERNAME", theUsername));
				parms.Add(new SqlParameter("@PASSWORD", thePassword));
				parms.Add(new SqlParameter("@CLIENT_HOSTNAME", theClientInfo.HostName));
				parms.Add(new SqlParameter("@CLIENT_NAME", (object)theClientInfo.Name ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_VERSION", (object)theClientInfo.Version ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_IPADDRESS", theIpAddress));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmSessionId = new SqlParameter("@SESSIONID", SqlDbType.UniqueIdentifier);
				myParmSessionId.Direction = ParameterDirection.Output;
				parms.Add(myParmSessionId);

				SqlParameter myParmFullName = new SqlParameter("@FULLNAME", SqlDbType.VarChar, 255);
				myParmFullName.Direction = ParameterDirection.Output;
				parms.Add(myParmFullName);

				SqlParameter myParmWorkstationId = new SqlParameter("@WORKSTATIONID", SqlDbType.UniqueIdentifier);
				myParmWorkstationId.Direction = ParameterDirection.Output;
				parms.Add(myParmWorkstationId);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							if (!SqlServerDriver.ExecuteCustomStatement("SEC_STATELESSLOCALLOGIN", parms, mySqlTransaction, out theErrorMessage))
							{
								theSessionId = null;
								theWorkstationId = null;
								theUserFullName = null;
								return LoginResultTypes.NotAuthenticated;
							}

							// Codes 1, 2, 3 and 5 are failures. Only code 2 still returns the full
							// name, while the session and workstation ids stay null.
							switch ((int)(myParmResult.Value))
							{
								case 1:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.UnknownUsernameOrPassword;
								case 2:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = myParmFullName.Value.ToString();
									return LoginResultTypes.PasswordExpired;
								case 3:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.UserLocked;
								case 5:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.DuplicateMachineConfiguration;
							}

							// The procedure's session is persisted only on this path. Every
							// failure code leaves through the using and is rolled back.
							mySqlTransaction.Commit();

							theErrorMessage = null;
							theSessionId = myParmSessionId.Value.ToString();
							theWorkstationId = myParmWorkstationId.Value.ToString();
							// On success all three outputs are returned as strings, the ids in
							// uniqueidentifier text form.
							theUserFullName = myParmFullName.Value.ToString();
							return LoginResultTypes.Authenticated;
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessionId = null;
				theWorkstationId = null;
				theUserFullName = null;
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Avvia una sessione Stateless Login a partire da TokenId e PIN (Chiavetta)
		/// </summary>
		/// <param name="theClientInfo"></param>
		/// <param name="theIpAddress"></param>
		/// <param name="theConnectionString"></param>
		/// <param name="theTokenId"></param>
		/// <param name="thePIN"></param>
		/// <param name="theUserFullName"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theWorkstationId"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public static LoginResultTypes StatelessLoginLocalUserPIN(ClientInfo theClientInfo, string theIpAddress, string theConnectionString, string theTokenId, string thePIN, out string theUserFullName, out string theSessionId, out string theWorkstationId, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<SqlParameter> parms = new List<SqlParameter>();
				// The PIN variant of the stateless local login. It sends a token id and PIN
				// instead of username and password.
				parms.Add(new SqlParameter("@TOKENID", theTokenId));
				parms.Add(new SqlParameter("@PIN", thePIN));
				parms.Add(new SqlParameter("@CLIENT_HOSTNAME", theClientInfo.HostName));
				parms.Add(new SqlParameter("@CLIENT_NAME", (object)theClientInfo.Name ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_VERSION", (object)theClientInfo.Version ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_IPADDRESS", theIpAddress));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmSessionId = new SqlParameter("@SESSIONID", SqlDbType.UniqueIdentifier);
				myParmSessionId.Direction = ParameterDirection.Output;
				parms.Add(myParmSessionId);

				SqlParameter myParmFullName = new SqlParameter("@FULLNAME", SqlDbType.VarChar, 255);
				myParmFullName.Direction = ParameterDirection.Output;
				parms.Add(myParmFullName);

				SqlParameter myParmWorkstationId = new SqlParameter("@WORKSTATIONID", SqlDbType.UniqueIdentifier);
				myParmWorkstationId.Direction = ParameterDirection.Output;
				parms.Add(myParmWorkstationId);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							if (!SqlServerDriver.ExecuteCustomStatement("SEC_STATELESSLOCALLOGINBYPIN", parms, mySqlTransaction, out theErrorMessage))
							{
								theSessionId = null;
								theWorkstationId = null;
								theUserFullName = null;
								return LoginResultTypes.NotAuthenticated;
							}

							// The mapping is the same as for the password login: 1, 2, 3 and 5
							// fail, and 2 still reports the full name.
							switch ((int)(myParmResult.Value))
							{
								case 1:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.UnknownUsernameOrPassword;
								case 2:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = myParmFullName.Value.ToString();
									return LoginResultTypes.PasswordExpired;
								case 3:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.UserLocked;
								case 5:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									theUserFullName = null;
									return LoginResultTypes.DuplicateMachineConfiguration;
							}

							// Commits the session created by SEC_STATELESSLOCALLOGINBYPIN before
							// reading the outputs.
							mySqlTransaction.Commit();

							theErrorMessage = null;
							theSessionId = myParmSessionId.Value.ToString();
							theWorkstationId = myParmWorkstationId.Value.ToString();
							theUserFullName = myParmFullName.Value.ToString();
							return LoginResultTypes.Authenticated;
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessionId = null;
				theWorkstationId = null;
				theUserFullName = null;
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Avvia una sessione Stateless Login per utente Windows.
		/// </summary>
		/// <param name="theClientInfo"></param>
		/// <param name="theIpAddress"></param>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePasswordHash"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theWorkstationId"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public static LoginResultTypes StatelessLoginWindowsUser(ClientInfo theClientInfo, string theIpAddress, string theConnectionString, string theUsername, string thePasswordHash, out string theSessionId, out string theWorkstationId, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@TRUSTED__TXG", theUsername));
				// A null password hash is sent as DBNull, so a Windows login can be attempted with
				// no hash at all.
				parms.Add(new SqlParameter("@WINPASSW_TXG", (object)thePasswordHash ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_HOSTNAME", theClientInfo.HostName));
				parms.Add(new SqlParameter("@CLIENT_NAME", (object)theClientInfo.Name ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_VERSION", (object)theClientInfo.Version ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_IPADDRESS", theIpAddress));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmSessionId = new SqlParameter("@SESSIONID", SqlDbType.UniqueIdentifier);
				myParmSessionId.Direction = ParameterDirection.Output;
				parms.Add(myParmSessionId);

				SqlParameter myParmWorkstationId = new SqlParameter("@WORKSTATIONID", SqlDbType.UniqueIdentifier);
				myParmWorkstationId.Direction = ParameterDirection.Output;
				parms.Add(myParmWorkstationId);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							if (!SqlServerDriver.ExecuteCustomStatement("SEC_STATELESSWINDOWSLOGIN", parms, mySqlTransaction, out theErrorMessage))
							{
								theSessionId = null;
								theWorkstationId = null;
								return LoginResultTypes.NotAuthenticated;
							}

							// Only codes 1, 3 and 5 are failures here. This variant has no
							// password-expired outcome and returns no full name.
							switch ((int)(myParmResult.Value))
							{
								case 1:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									return LoginResultTypes.UnknownUsernameOrPassword;
								case 3:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									return LoginResultTypes.UserLocked;
								case 5:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									return LoginResultTypes.DuplicateMachineConfiguration;
							}

							// The commit happens only after a code other than 1, 3 or 5.
							mySqlTransaction.Commit();

							theErrorMessage = null;
							theSessionId = myParmSessionId.Value.ToString();
							theWorkstationId = myParmWorkstationId.Value.ToString();
							return LoginResultTypes.Authenticated;
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessionId = null;
				theWorkstationId = null;
				return LoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Avvia una sessione Stateless Login per utente locale con contestuale cambio password.
		/// </summary>
		/// <param name="theClientInfo"></param>
		/// <param name="theIpAddress"></param>
		/// <param name="theConnectionString"></param>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		/// <param name="theNewPassword"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theWorkstationId"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns></returns>
		public static ChangePasswordAndLoginResultTypes StatelessLoginAndChangePassword(ClientInfo theClientInfo, string theIpAddress, string theConnectionString, string theUsername, string thePassword, string theNewPassword, out string theSessionId, out string theWorkstationId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Sends the current and the new password as typed. The password rules, the history
				// check and the session creation all happen inside
				// SEC_STATELESSLOCALLOGINANDCHANGEPASSWORD.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@USERNAME", theUsername));
				parms.Add(new SqlParameter("@PASSWORD", thePassword));
				parms.Add(new SqlParameter("@NEWPASSWORD", theNewPassword));
				parms.Add(new SqlParameter("@CLIENT_HOSTNAME", theClientInfo.HostName));
				parms.Add(new SqlParameter("@CLIENT_NAME", (object)theClientInfo.Name ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_VERSION", (object)theClientInfo.Version ?? DBNull.Value));
				parms.Add(new SqlParameter("@CLIENT_IPADDRESS", theIpAddress));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				SqlParameter myParmSessionId = new SqlParameter("@SESSIONID", SqlDbType.UniqueIdentifier);
				myParmSessionId.Direction = ParameterDirection.Output;
				parms.Add(myParmSessionId);

				SqlParameter myParmWorkstationId = new SqlParameter("@WORKSTATIONID", SqlDbType.UniqueIdentifier);
				myParmWorkstationId.Direction = ParameterDirection.Output;
				parms.Add(myParmWorkstationId);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							if (!SqlServerDriver.ExecuteCustomStatement("SEC_STATELESSLOCALLOGINANDCHANGEPASSWORD", parms, mySqlTransaction, out theErrorMessage))
							{
								theSessionId = null;
								theWorkstationId = null;
								return ChangePasswordAndLoginResultTypes.NotAuthenticated;
							}

							// Codes 1, 3, 4 and 5 map to unknown credentials, locked user,
							// password not different and duplicate machine configuration.
							// PasswordWeak is never returned here, and any other code counts as
							// success.
							switch ((int)(myParmResult.Value))
							{
								case 1:
									theSessionId = null;
									theWorkstationId = null;
									theErrorMessage = null;
									return ChangePasswordAndLoginResultTypes.UnknownUsernameOrPassword;
								case 3:
									theSessionId = null;
									theWorkstationId = null;
									theErrorMessage = null;
									return ChangePasswordAndLoginResultTypes.UserLocked;
								case 4:
									theSessionId = null;
									theWorkstationId = null;
									theErrorMessage = null;
									return ChangePasswordAndLoginResultTypes.PasswordNotDifferent;
								case 5:
									theErrorMessage = null;
									theSessionId = null;
									theWorkstationId = null;
									return ChangePasswordAndLoginResultTypes.DuplicateMachineConfiguration;
							}

							// The password change and the new session are persisted together by
							// this single commit.
							mySqlTransaction.Commit();

							theErrorMessage = null;
							theSessionId = myParmSessionId.Value.ToString();
							theWorkstationId = myParmWorkstationId.Value.ToString();
							return ChangePasswordAndLoginResultTypes.Authenticated;
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessionId = null;
				theWorkstationId = null;
				return ChangePasswordAndLoginResultTypes.NotAuthenticated;
			}
		}
		
		/// <summary>
		/// Esegue il logout dell'utente corrente, disconnette l'utente e termina la sessione.
		/// </summary>
		/// <param name="theErrorMessage"></param>
		public static bool Logout(out ErrorMessage theErrorMessage)
		{
			try
			{
				// Closes the active session. It resets the active workstation, stamps the
				// session's end with the server clock, saves it and then clears the static
				// session. Any failure rolls back and returns false.
				SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					// The workstation is reset before the session update, so it stays reset even
					// if the steps below fail.
					WKST.TELNEREX_ResetActiveWorkstation();
					DateTime? serverDate;
					// The end time comes from the database server, not from the local clock.
					if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// Requires an active session. Calling Logout when nobody is logged in throws
					// here, and the outer catch reports false.
					ActiveSession.DATAFINE_DTC = serverDate;
					// The update uses the overload without a transaction argument rather than
					// theSqlTransaction.
					if (ActiveSession.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The static session is cleared only after the end date has been saved. The
					// active USER is not reset here.
					ourActiveSession = null;
					theErrorMessage = null;
					SqlServerDriver.CommitTransaction(theSqlTransaction);
					return true;
				}
				catch (Exception theException)
				{
					SqlServerDriver.RollbackTransaction(theSqlTransaction);
					throw theException;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}
		
		/// <summary>
		/// Restituisce l'esito della verifica sulla sessione corrente
		/// </summary>
		public enum SessionVerificationResultTypes
		{
			/// <summary>
			/// Sessione non trovata
			/// </summary>
			SessionNotFound,/// <summary>
			/// Sessione terminata
			/// </summary>
			SessionTerminated,/// <summary>
			/// Sessione verificata
			/// </summary>
			Verified,/// <summary>
			/// Errore di sistema o parametri di accesso non validi
			/// </summary>
			Unverified
		}
		
		/// <summary>
		/// Verifica la validità della sessione corrente.
		/// </summary>
		/// <param name="theConnectionString"></param>
		/// <param name="theSessionId"></param>
		/// <param name="theErrorMessage"></param>
		public static SessionVerificationResultTypes VerifySession(string theConnectionString, string theSessionId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Checks a session id from a stateless login on a dedicated connection. It rolls
				// back unconditionally and reads only the result code.
				List<SqlParameter> parms = new List<SqlParameter>();
				parms.Add(new SqlParameter("@SESSIONID", theSessionId));

				SqlParameter myParmResult = new SqlParameter("@RESULT", SqlDbType.Int);
				myParmResult.Direction = ParameterDirection.Output;
				parms.Add(myParmResult);

				using (SqlConnection mySqlConnection = new SqlConnection(theConnectionString))
				{
					mySqlConnection.Open();
					try
					{
						using (SqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction())
						{
							try
							{
								if (!SqlServerDriver.ExecuteCustomStatement("SEC_VERIFYSESSION", parms, mySqlTransaction, out theErrorMessage))
								{
									return SessionVerificationResultTypes.Unverified;
								}
							}
							finally
							{
								// The finally rolls back whether the procedure succeeded or
								// failed, so verification never persists changes.
								mySqlTransaction.Rollback();
							}
						}
					}
					catch (Exception theException)
					{
						throw theException;
					}
					finally
					{
						if (mySqlConnection != null && mySqlConnection.State == ConnectionState.Open)
						{
							mySqlConnection.Close();
						}
					}
				}

				// Code 1 means the session was not found and 2 that it has ended. Every other
				// value counts as verified.
				switch ((int)(myParmResult.Value))
				{
					case 1:
						theErrorMessage = null;
						return SessionVerificationResultTypes.SessionNotFound;
					case 2:
						theErrorMessage = null;
						return SessionVerificationResultTypes.SessionTerminated;
				}

				theErrorMessage = null;
				return SessionVerificationResultTypes.Verified;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return SessionVerificationResultTypes.Unverified;
			}
		}
		
		// Restituisce il nome del client
		private static string GetLocalHostName()
		{
			// Returns the local machine's name as reported by Environment.MachineName. The login
			// methods store it in HOSTNAME_TXG.
			return System.Environment.MachineName;
		}
		
		// Dati locali
		private static DateTime ourSecureEntitiesAge = new DateTime(1900, 1, 1);
		
		/// <summary>
		/// Used as a set. The keys are upper-cased object codes that need rights validation, and
		/// the values are always null. It is refreshed by CurrentEntityRequiresValidation.
		/// </summary>
		private static Hashtable ourSecureEntities = new Hashtable();
		
		/// <summary>
		/// Guards ourSecureEntities and its age together, so a reload and a lookup never
		/// interleave.
		/// </summary>
		private static object ourSecureEntitiesLock = new object();
		
		/// <summary>
		/// Cache of SEC_VALIDATE results keyed "$user$object$right$". Each value is an object array
		/// of {time stored, validated, optimistic}, and entries expire after 300 seconds.
		/// </summary>
		private static SortedList ourValidationCache = new SortedList();
		
		/// <summary>
		/// A separate lock, so that rights checks and reserved-entity reloads do not block each
		/// other.
		/// </summary>
		private static object ourValidationCacheLock = new object();

		#region Istanza

		// Restituisce la sessione attiva
		public SESS InstanceActiveSession
		{
			// Returns the shared static session, not this instance, for callers that hold a SESS
			// object instead of using the static member.
			get
			{
				return ourActiveSession;
			}
		}
		#endregion
		#region Getter e Setter per campi

		/// <summary>
		/// Plain method accessors over the public fields. ID_RGD is not declared in this class and
		/// so comes from BoundEntity.
		/// </summary>
		public string GetID_RGD()
		{
			return this.ID_RGD;
		}

		public void SetID_RGD(string theID_RGD)
		{
			this.ID_RGD = theID_RGD;
		}

		public DateTime? GetDATACREA_DTR()
		{
			return this.DATACREA_DTR;
		}

		public void SetDATACREA_DTR(DateTime? theDATACREA_DTR)
		{
			this.DATACREA_DTR = theDATACREA_DTR;
		}

		/// <summary>
		/// ValidateUserPIN reads the active user's id through this getter.
		/// </summary>
		public string GetIDUSER_UID()
		{
			return this.IDUSER_UID;
		}

		public void SetIDUSER_UID(string theIDUSER_UID)
		{
			this.IDUSER_UID = theIDUSER_UID;
		}

		public DateTime? GetDATAFINE_DTC()
		{
			return this.DATAFINE_DTC;
		}

		public void SetDATAFINE_DTC(DateTime? theDATAFINE_DTC)
		{
			this.DATAFINE_DTC = theDATAFINE_DTC;
		}

		public string GetHOSTNAME_TXG()
		{
			return this.HOSTNAME_TXG;
		}

		public void SetHOSTNAME_TXG(string theHOSTNAME_TXG)
		{
			this.HOSTNAME_TXG = theHOSTNAME_TXG;
		}
		#endregion
		/// <summary>
		/// Metodo da richiamarsi per effettuare il login all'interno del sistema
		/// </summary>
		/// <param name="theUsername"></param>
		/// <param name="thePassword"></param>
		public LoginResultTypes InstanceLogin(string theUsername, string thePassword, out ErrorMessage theErrorMessage)
		{
			// Instance entry point for Login. On success it sets the static session, not this
			// object.
			return Login(theUsername, thePassword, out theErrorMessage);
		}

		/// <summary>
		/// Metodo da richiamarsi per effettuare il logout dalla sessione utente.
		/// </summary>
		public bool InstanceLogout(out ErrorMessage theErrorMessage)
		{
			// Instance entry point for Logout. It closes the static active session whichever SESS
			// it is called on.
			return Logout(out theErrorMessage);
		}
	}
}
