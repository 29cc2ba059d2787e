/*
 * Maps bound-entity operations and named queries onto SQL Server. ExecuteStatement takes SQL text
 * from GetStatement and matching parameters from GetParameters, runs them through CommandExecution
 * or DataTableFill, and lets ReadOutput copy output values back into the entity.
 * GetCustomStatement looks up named queries as embedded .sql resources and falls back to using the
 * name itself as SQL text; ReadCustomTable, ExecuteCustomStatement and a paging variant then run
 * them. Connection strings are cached in static fields, which the Database setter and
 * SetBaseConnectionString reset. When given no transaction, the query methods open and close a
 * connection of their own; with one, its connection stays open until CommitTransaction or
 * RollbackTransaction closes it.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;
using System.Runtime.CompilerServices;
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform.Tracing;

namespace Beltevan.SDK.Core.Platform.Data
{
    /// <summary>
    /// Astrazione dell'accesso al database
    /// </summary>
    public class SqlServerDriver : MarshalByRefObject
    {
        /// <summary>
        /// When this is not null, it replaces the appSettings entry named by the current handle's
        /// Code. It then serves as the source for both the plain and the trusted connection
        /// strings. Calling SetBaseConnectionString(null) returns to reading configuration.
        /// </summary>
        private static String ourBaseConnectionString = null;
        /// <summary>
        /// GetConnectionString(true) builds this lazily and reuses it afterwards. It is set back to
        /// null whenever the handle or the base string changes, so the next trusted request derives
        /// it again.
        /// </summary>
        private static String ourTrustedConnectionString = null;
        /// <summary>
        /// Cached plain connection string, including any password appended by GetConnectionString.
        /// Because it is public, it can be read or replaced from outside. Assigning null forces a
        /// rebuild on the next request; a non-null value is returned as it is, without the password
        /// check.
        /// </summary>
        public static String ourConnectionString = null;
        /// <summary>
        /// Starts as the default handle, whose Code is "ConnectionString". Without further setup,
        /// the connection string is therefore read from appSettings["ConnectionString"].
        /// </summary>
        private static DatabaseHandle ourDatabase = new DatabaseHandle(DatabaseHandle.DEFAULT_DATABASE_HANDLE_NAME, DatabaseHandle.DEFAULT_DATABASE_HANDLE_CODE);

        /// <summary>
        /// Database handle corrente
        /// </summary>
        public static DatabaseHandle Database
        {        
            get
            {
                return ourDatabase;
            }

            set
            {
                // Both caches are cleared before the handle changes; otherwise GetConnectionString
                // would keep returning the string built for the previous database.
                ourConnectionString = null;
                ourTrustedConnectionString = null;
                ourDatabase = value;
            }
        }
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverBaseConnectionString.txt
        /// </externaldocumentation>
        public static void SetBaseConnectionString(String theBaseConnectionString)
        {
            // Clearing the caches makes the next GetConnectionString call rebuild both strings
            // from the new base string, password check included.
            ourConnectionString = null;
            ourTrustedConnectionString = null;
            ourBaseConnectionString = theBaseConnectionString;
        }

        private static SqlConnection GetConnection()
        {
            return GetConnection(false);
        }

        private static SqlConnection GetConnection(Boolean theUseTrustedConnection)
        {
            // The connection is returned already open and belongs to the caller, which must close
            // it. The statement methods do so in their finally blocks; connections opened for
            // GetTransaction are closed by CommitTransaction or RollbackTransaction.
            var cnn = new SqlConnection(GetConnectionString(theUseTrustedConnection));
            cnn.Open();
            return cnn;
        }

        /// <summary>
        /// Recupera il connectionstring
        /// </summary>
        /// <returns></returns>
        public static String GetConnectionString()
        {
            // The public entry point returns only the plain string, with a password appended when
            // needed; the trusted form is reached through GetConnection and GetTransaction.
            return GetConnectionString(false);
        }

        /// <summary>
        /// Recupera il connectionstring
        /// </summary>
        /// <returns></returns>
        private static String GetConnectionString(Boolean theUseTrustedConnection)
        {
            if (theUseTrustedConnection)
            {
                if (ourTrustedConnectionString != null)
                {
                    return ourTrustedConnectionString;
                }

                // A non-empty TrustedConnectionString app setting takes precedence. An empty value
                // is treated like a missing one and falls through to derivation.
                if (ConfigurationManager.AppSettings["TrustedConnectionString"] != null &&
                    ConfigurationManager.AppSettings["TrustedConnectionString"] != "")
                {
                    ourTrustedConnectionString = ConfigurationManager.AppSettings["TrustedConnectionString"];
                }
                else
                {
                    // Otherwise the trusted string is derived by stripping credentials from the
                    // base string or, if none was set, from the app setting named by the current
                    // handle's Code.
                    ourTrustedConnectionString = GetTrustedConnectionString(ourBaseConnectionString ??
                        ConfigurationManager.AppSettings[ourDatabase.Code]);
                }

                return ourTrustedConnectionString;
            }

            if (ourConnectionString == null)
            {
                // The base string wins over configuration. If both are null, the Split below
                // throws NullReferenceException, which reaches the caller of GetConnection or
                // GetConnectionString.
                ourConnectionString = ourBaseConnectionString ?? ConfigurationManager.AppSettings[ourDatabase.Code];

                Boolean TrustedConnection = false;
                Boolean HasPassword = false;
                // Each ';'-separated component is compared in lower case with all spaces removed,
                // so "Trusted_Connection = True" and "Password = x" are both recognised. Only the
                // exact form trusted_connection=true sets the trusted flag; other spellings such
                // as trusted_connection=yes leave it false.
                foreach (String Component in ourConnectionString.Split(';'))
                {
                    if (Component.ToLower().Replace(" ", "") == "trusted_connection=true")
                    {
                        TrustedConnection = true;
                    }
                    if (Component.ToLower().Replace(" ", "").StartsWith("password="))
                    {
                        HasPassword = true;
                    }
                }

                // Example: "Server=s;Database=d;User Id=u" has neither component, so ";password="
                // and the application's DatabasePassword are appended to it. A string that already
                // has a password or trusted_connection=true is used unchanged.
                if (TrustedConnection == false && HasPassword == false)
                {
                    // The password becomes part of the cached ourConnectionString, which is
                    // public. It is reused on every later call until a cache reset.
                    ourConnectionString = ourConnectionString + ";password=" + BoundApplication.Current.DatabasePassword;
                }
            }

            return ourConnectionString;
        }
        /// <summary>
        /// Ricava una stringa di connessione TrustedConnection a partire dalla stringa di connessione
        /// </summary>
        /// <returns></returns>
        public static String GetTrustedConnectionString(String theConnectionString)
        {
            // Starts as null. C# string concatenation treats null as empty, so the first += simply
            // yields the component.
            String TheTrustedConnectionString = null;
            // Keeps every component except trusted_connection, user id and password (matched after
            // Trim, in lower case), each followed by ';', then appends trusted_connection=true.
            // Example: "Server=s;Database=d;User Id=u;Password=p" gives
            // "Server=s;Database=d;trusted_connection=true". Empty components, such as the one
            // after a trailing ';', are kept and produce an extra ';'. A null argument throws
            // NullReferenceException.
            foreach (String Component in theConnectionString.Split(';'))
            {
                if (Component.ToLower().Trim().StartsWith("trusted_connection=") == false &&
                    Component.ToLower().Trim().StartsWith("user id=") == false &&
                    Component.ToLower().Trim().StartsWith("password=") == false)
                {
                    if (Component.ToLower().Trim().StartsWith("server="))
                    {
                        TheTrustedConnectionString += Component;
                    }
                    else
                    {
                        TheTrustedConnectionString += Component;
                    }
                    TheTrustedConnectionString += ";";
                }
            }

            TheTrustedConnectionString += "trusted_connection=true";

            // Logged at debug level. When called through GetConnectionString, this runs once per
            // cache reset, because the result is cached there.
            Logger.LogEvent(LogLevels.logDEBUG, "{CC7687FD-770C-4B47-997C-7E92E66EE9E9}", 0, "SqlServerDriver", "Getting trusted connectionstring", "theTrustedConnectionString=" + TheTrustedConnectionString);

            return TheTrustedConnectionString;
        }

        /// <summary>
        /// Verifica la connessione
        /// </summary>
        /// <returns></returns>
        public static Boolean CheckConnection()
        {
            // The connection string is built outside the try. A missing configuration entry
            // therefore throws from here instead of returning false; only failures of Open or
            // Close become false.
            var TheSqlConnection = new SqlConnection(GetConnectionString());
            try
            {
                // The connection is closed straight away; it only shows that the server accepts
                // the configured string. When Open fails nothing was opened, so there is nothing
                // to close.
                TheSqlConnection.Open();
                TheSqlConnection.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetConnectionInfo.txt
        /// </externaldocumentation>
        public static Boolean GetConnectionInfo(out String theServerInfo, out Boolean theIsEncrypted, out ErrorMessage theErrorMessage)
        {
            // On success the error message is null. On any exception, the server info is null, the
            // encryption flag is false, and the exception is wrapped in an ErrorMessage.
            try
            {
                SqlCommand cmd = null;
                try
                {
                    String TheStatement = "";
                    // The query reads encrypt_option from the sys.dm_exec_connections row of the
                    // current session (@@SPID). It is converted to bit so that the reader yields a
                    // Boolean.
                    TheStatement += "SELECT convert(bit, sys.dm_exec_connections.encrypt_option)";
                    TheStatement += " FROM sys.dm_exec_connections";
                    TheStatement += " JOIN sys.dm_exec_sessions ON dm_exec_connections.session_id = dm_exec_sessions.session_id";
                    TheStatement += " WHERE dm_exec_sessions.session_id = @@SPID";

                    cmd = new SqlCommand(TheStatement, GetConnection());
                    cmd.CommandType = CommandType.Text;

                    // theLogExecution is false, so this check is traced as ConCheck but not passed
                    // to LogSqlCall. The cast holds because the non-query flag is false, in which
                    // case CommandExecution returns the SqlDataReader.
                    var DataReader = (SqlDataReader)CommandExecution(cmd, false, false,
                        Beltevan.SDK.Core.Platform.Tracing.OperationTypes.ConCheck, null);

                    // If the session row is missing, Read returns false and reading column 0
                    // throws. The outer catch turns that into a false result.
                    DataReader.Read();
                    theIsEncrypted = (Boolean)DataReader[0];
                    DataReader.Close();

                    // Read from the still-open connection before finally closes it. Example: data
                    // source "srv01" and database "Sales" give "srv01 [DB: Sales]".
                    theServerInfo = cmd.Connection.DataSource + " [DB: " + cmd.Connection.Database + "]";
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The connection came from GetConnection inside this method, so it is closed
                    // here whether the query succeeded or failed.
                    if (cmd != null && cmd.Connection != null && cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theIsEncrypted = false;
                theServerInfo = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDatabases.txt
        /// </externaldocumentation>
        public static List<DatabaseHandle> GetDatabases()
        {
            // The list always starts with the default handle. It then adds one handle for each
            // appSettings key that starts with "ConnectionString_" (case-sensitive), in the order
            // AppSettings returns the keys. The bare "ConnectionString" key has no underscore, so
            // it is not listed twice.
            var TheDatabaseHandles = new List<DatabaseHandle>();

            TheDatabaseHandles.Add(new DatabaseHandle(DatabaseHandle.DEFAULT_DATABASE_HANDLE_NAME, DatabaseHandle.DEFAULT_DATABASE_HANDLE_CODE));
            for (int i = 0; i < ConfigurationManager.AppSettings.Count; i++)
            {
                if (ConfigurationManager.AppSettings.Keys[i].StartsWith("ConnectionString_"))
                {
                    // Name is the key without its prefix and Code is the full key. Assigning the
                    // handle to Database therefore makes GetConnectionString read that key.
                    // Example: key "ConnectionString_Archive" gives name "Archive" and code
                    // "ConnectionString_Archive".
                    TheDatabaseHandles.Add(new DatabaseHandle(ConfigurationManager.AppSettings.Keys[i].Remove(0, "ConnectionString_".Length),
                        ConfigurationManager.AppSettings.Keys[i]));
                }
            }

            return TheDatabaseHandles;
        }

        #region Transaction
        /// <summary>
        /// Recupera la transazione
        /// </summary>
        /// <returns></returns>
        public static SqlTransaction GetTransaction()
        {
            // Plain credentials and the connection's default isolation level.
            return GetTransaction(false);
        }

        public static SqlTransaction GetTransaction(Boolean theUseTrustedConnection)
        {
            return GetTransaction(theUseTrustedConnection, false);
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetTransaction.txt
        /// </externaldocumentation>
        public static SqlTransaction GetTransaction(Boolean theUseTrustedConnection, Boolean theSerializableTransaction)
        {
            // Opens a dedicated connection for the transaction. That connection stays open, owned
            // by the transaction, until CommitTransaction or RollbackTransaction closes it. Any
            // failure is logged at error level and null is returned, so callers must test for
            // null, as ExecuteBatchCreateStatement does.
            try
            {
                var TheSqlConnection = GetConnection(theUseTrustedConnection);
                if (theSerializableTransaction)
                {
                    // Serializable isolation keeps range locks until the transaction ends.
                    // Otherwise BeginTransaction() uses the connection's default level.
                    return TheSqlConnection.BeginTransaction(IsolationLevel.Serializable);
                }

                return TheSqlConnection.BeginTransaction();
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{CAB67A31-62F5-498C-8987-B64DE2EB8DA9}", 0, "SqlServerDriver", ex.Message);
                return null;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverCommitTransaction.txt
        /// </externaldocumentation>
        public static void CommitTransaction(SqlTransaction theSqlTransaction)
        {
            // The connection is captured first because SqlTransaction.Connection returns null once
            // the transaction is committed or rolled back, and the connection is still needed for
            // closing afterwards.
            var TheSqlConnection = theSqlTransaction.Connection;
            try
            {
                theSqlTransaction.Commit();
            }
            catch
            {
                // On a failed commit the connection is still closed, and the original exception is
                // rethrown with its stack trace. Closing a connection with a pending transaction
                // makes SqlClient roll that transaction back.
                TheSqlConnection.Close();
                throw;
            }

            TheSqlConnection.Close();
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverRollbackTransaction.txt
        /// </externaldocumentation>
        public static void RollbackTransaction(SqlTransaction theSqlTransaction)
        {
            // A null transaction is accepted and ignored, so the result of a failed GetTransaction
            // can be passed in directly.
            if (theSqlTransaction != null)
            {
                var TheSqlConnection = theSqlTransaction.Connection;
                try
                {
                    // Rollback errors are swallowed so that the connection still gets closed; the
                    // caller receives no signal that the rollback itself failed.
                    theSqlTransaction.Rollback();
                }
                catch {}

                // The Connection property, captured before Rollback, is null when the transaction
                // had already completed; in that case there is nothing to close.
                if (TheSqlConnection != null)
                {
                    TheSqlConnection.Close();
                }
            }
            
        }
        #endregion

        #region Query (ExecuteStatement)
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteStatement.txt
        /// </externaldocumentation>
        public static Boolean ExecuteStatement(Operations theOperation, BoundEntity theEntity,
            SqlTransaction theTransaction, BoundEntity.ParentReference theParentReference, String thePositionFieldName, 
            String theStartFieldName, String theEndFieldName, List<String> theListReferenceFieldName, DataTable theEntities,
            out ErrorMessage theErrorMessage)
        {
            // Returns true with a null error on success, and false with an ErrorMessage on any
            // exception. A single Read also returns false, with RecordNotFoundErrorMessage, when
            // no row matches. Exists returns false without an error when the row is absent.
            // CheckOverlapping returns false with a LogicalViolation message. theEntity must not
            // be null, because the log calls here and in the catch read its BindingFigures.
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{ACF9E17A-B96C-42ca-B1B3-D9E2FA92F5F4}", 1000, "SqlServerDriver", "ExecuteStatement",
                    "theOperation=" + theOperation.ToString(), "theEntity.ModelNumber=" + theEntity.BindingFigures.ModelNumber);
                SqlCommand cmd = null;
                try
                {
                    // Without a transaction, the command gets its own connection, which the
                    // finally block closes. With one, the command runs on the transaction's
                    // connection, enlisted in the transaction, and that connection is left open
                    // for the caller.
                    if (theTransaction == null)
                    {
                        cmd = new SqlCommand(
                            GetStatement(theOperation, theEntity, theParentReference,
                                        thePositionFieldName, theStartFieldName,
                                        theEndFieldName,theListReferenceFieldName),
                            GetConnection());
                    }
                    else
                    {
                        cmd = new SqlCommand(
                            GetStatement(theOperation, theEntity, theParentReference,
                                        thePositionFieldName, theStartFieldName,
                                        theEndFieldName,theListReferenceFieldName),
                            theTransaction.Connection, theTransaction);
                    }
                    cmd.CommandType = CommandType.Text;

                    // GetParameters receives the same arguments as GetStatement, so the parameter
                    // names match the text. The list is kept because ReadOutput later reads the
                    // Value of these same objects, after the command has filled the output
                    // parameters.
                    List<SqlParameter> TheSqlParameters = GetParameters(theOperation, theEntity, theParentReference,
                        thePositionFieldName, theStartFieldName, theEndFieldName,theListReferenceFieldName);
                    foreach (SqlParameter theSqlParamete in TheSqlParameters)
                    {
                        cmd.Parameters.Add(theSqlParamete);
                    }

                    // Eseguo la query e tramite il subject specifico comunico anche la tabella su cui sto agendo
                    String TheSubject = null;
                    if (theEntity != null) {
                        TheSubject = theEntity.BindingFigures.ModelNumber;
                    }

                    // Operations not listed in the switch stay Undefined. CommandExecution then
                    // skips its trace call, whereas DataTableFill traces whatever type it
                    // receives.
                    Beltevan.SDK.Core.Platform.Tracing.OperationTypes TheTracingOperationType = OperationTypes.Undefined;
                    switch (theOperation)
                    {
                        case Operations.CheckOverlapping:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.CheckOverlapping;
                            break;
                        case Operations.Create:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Create;
                            break;
                        case Operations.CreateRaw:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.CreateRaw;
                            break;
                        case Operations.Delete:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Delete;
                            break;
                        case Operations.DeleteBulk:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.DeleteBulk;
                            break;
                        case Operations.Exists:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Exists;
                            break;
                        case Operations.Garbage:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Garbage;
                            break;
                        case Operations.GetNext:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.GetNext;
                            break;
                        case Operations.GetPrevious:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.GetPrevious;
                            break;
                        case Operations.Read:
                            // A Read with a parent reference loads all child rows, so it is traced
                            // separately from a single-record Read.
                            if (theParentReference != null)
                            {
                                TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.ReadChildren;
                            }
                            else
                            {
                                TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Read;
                            }
                            break;
                        case Operations.Update:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.Update;
                            break;
                        case Operations.UpdateRaw:
                            TheTracingOperationType = Beltevan.SDK.Core.Platform.Tracing.OperationTypes.UpdateRaw;
                            break;
                    }

                    // Child reads and GetNext/GetPrevious return rows instead of output values.
                    // The rows are loaded into theEntities, which must then be non-null, and
                    // ReadOutput is not called. GetNext and GetPrevious select TOP (1), so at most
                    // one row is added.
                    if (theOperation == Operations.Read && theParentReference != null)
                    {
                        DataTableFill(cmd, theEntities, TheTracingOperationType, TheSubject);
                    }
                    else if (theOperation == Operations.GetNext || theOperation == Operations.GetPrevious)
                    {
                        DataTableFill(cmd, theEntities, TheTracingOperationType, TheSubject);
                    }
                    else
                    {
                        // Delete, Garbage and Exists with a parent reference are refused with
                        // InvalidOperationException, which the outer catch returns as false. The
                        // plain & evaluates both operands and gives the same result as && here.
                        if (theOperation == Operations.Delete & theParentReference != null)
                        {
                            throw new InvalidOperationException();
                        }

                        if (theOperation == Operations.Garbage & theParentReference != null)
                        {
                            throw new InvalidOperationException();
                        }

                        if (theOperation == Operations.Exists & theParentReference != null)
                        {
                            throw new InvalidOperationException();
                        }

                        // Runs as a non-query. The variable-assigning SELECTs of Read and Exists
                        // and the SET lines of Create return their results through output
                        // parameters, not through a result set.
                        CommandExecution(cmd, true, TheTracingOperationType, TheSubject);

                        if (theOperation == Operations.Read)
                        {
                            // The Read statement assigns @ID_______RGDTESTEXISTS only when a row
                            // matches. With no row the output stays DBNull, which marks the record
                            // as missing.
                            if (cmd.Parameters["@ID_______RGDTESTEXISTS"].Value == DBNull.Value)
                            {
                                var theModelNumber = theEntity.BindingFigures.ModelNumber;
                                var theRGD = theEntity.ID_RGD;
                                // Returning here skips ReadOutput and the success log, but the
                                // finally block still closes an owned connection.
                                theErrorMessage = new RecordNotFoundErrorMessage(theModelNumber, theRGD);
                                return false;
                            }
                        }
                        else if (theOperation == Operations.Exists)
                        {
                            // Exists answers through its return value: true when the row is
                            // present, false when it is not, with no error message in either case.
                            // ReadOutput is not reached.
                            theErrorMessage = null;
                            
                            if (cmd.Parameters["@ID_______RGDTESTEXISTS"].Value == DBNull.Value)
                            {
                                return false;
                            }

                            return true;
                        }
                        else if (theOperation == Operations.CheckOverlapping)
                        {
                            theErrorMessage = null;

                            // @COUNT is declared BigInt, so its value unboxes as Int64. Example: 2
                            // overlapping rows give false with "Record overlaps n. 2 records."; 0
                            // gives true.
                            var TheOverlapping = (Int64)cmd.Parameters["@COUNT"].Value;
                            if (TheOverlapping > 0)
                            {
                                theErrorMessage =
                                    new ErrorMessage("Record overlaps n. " + TheOverlapping.ToString() + " records.",
                                        ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }

                            return true;
                        }

                        // Only the remaining operations reach ReadOutput. Exists and
                        // CheckOverlapping have already returned, and ReadOutput has no case for
                        // them.
                        ReadOutput(theOperation, theEntity, TheSqlParameters);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Closes only a connection this method opened. A caller's transaction
                    // connection must stay open for later statements and for the commit.
                    if (theTransaction == null && cmd != null && cmd.Connection != null &&
                        cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                }

                // Clearing detaches the SqlParameter objects from this command. A parameter can
                // belong to only one SqlParameterCollection, so without this they could not be
                // added to another command.
                cmd.Parameters.Clear();
                theErrorMessage = null;
                Logger.LogEvent(LogLevels.logDEBUG, "{7094BB9C-6DAE-405e-BCF9-469F0CB44B3A}", 1001, "SqlServerDriver", "StatementExecuted",
                    "theOperation=" + theOperation.ToString(), "theEntity.ModelNumber=" + theEntity.BindingFigures.ModelNumber);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{04891E4F-E6D0-4194-9AAA-BE060F3ACBEE}", 9000, "SqlServerDriver", ex.Message,
                    "theOperation=" + theOperation.ToString(), "theEntity.ModelNumber=" + theEntity.BindingFigures.ModelNumber);
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
        #endregion

        #region Query (ExecuteBatchCreateStatement)
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteBatchCreateStatement.txt
        /// </externaldocumentation>
        public static Boolean ExecuteBatchCreateStatement(SqlTransaction theTransaction,
            List<List<List<BoundEntity>>> theBoundEntityPages, IProgressManager theProgressManager,
            out ErrorMessage theErrorMessage)
        {
            // Each page is a list of sets, and each set is a list indexed by stage. Indexes 0 to 2
            // are used below, so every set needs at least three entries. Pages are processed in
            // order. For each page, the stage-0 entities of all sets are inserted in one command,
            // then stage 1, then stage 2.
            try
            {
                foreach (List<List<BoundEntity>> TheBoundEntitySets in theBoundEntityPages)
                {
                    // With a caller's transaction, all pages share it and nothing is committed
                    // here. Otherwise each page gets its own transaction: an error rolls back only
                    // the failing page, and earlier pages stay committed.
                    SqlTransaction TheCurrentTransaction = theTransaction;
                    if (theTransaction == null)
                    {
                        // GetTransaction logs and returns null on failure. The null is turned into
                        // an exception so that the outer catch reports it as false.
                        TheCurrentTransaction = GetTransaction();
                        if (TheCurrentTransaction == null)
                        {
                            throw new ErrorMessageException(new ErrorMessage("Impossibile avviare la transazione"));
                        }
                    }

                    try
                    {
                        // Esegui inserimento su tabelle "padri"
                        if (!ExecuteBatchCreateSubStatement(TheBoundEntitySets, 0,
                                                            TheCurrentTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Esegui inserimento su tabelle "dirette" da prima stage
                        if (!ExecuteBatchCreateSubStatement(TheBoundEntitySets, 1,
                                                            TheCurrentTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Esegui inserimento su tabelle "dirette" da seconda stage
                        if (!ExecuteBatchCreateSubStatement(TheBoundEntitySets, 2,
                                                            TheCurrentTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // CommitTransaction also closes the page's connection, so the next page
                        // starts on a new one.
                        if (theTransaction == null)
                        {
                            CommitTransaction(TheCurrentTransaction);
                        }

                        // After each page, ProgressAndContinue decides whether to go on. True
                        // reports the page with ProgressBatch(set count − 1), for example 49 for a
                        // page of 50 sets. False stops before the next page; pages already
                        // committed are kept, and the method still returns true.
                        if (theProgressManager != null)
                        {
                            if (theProgressManager.ProgressAndContinue())
                            {
                                theProgressManager.ProgressBatch(TheBoundEntitySets.Count - 1);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only a transaction opened here is rolled back. A caller's transaction is
                        // left for the caller to end, and the exception passes on to the outer
                        // catch.
                        if (theTransaction == null)
                        {
                            RollbackTransaction(TheCurrentTransaction);
                        }
                        throw ex;
                    }
                }
                // Reached both when all pages have finished and when the progress manager stopped
                // the loop.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{FC8B52C1-C106-49DE-8747-76B55CD63BCC}", 9000, "SqlServerDriver", ex.Message);
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteBatchCreateSubStatement.txt
        /// </externaldocumentation>
        private static Boolean ExecuteBatchCreateSubStatement(List<List<BoundEntity>> theBoundEntitySets, 
            Int32 theSetIndexToProcess, SqlTransaction theTransaction,
            out ErrorMessage theErrorMessage)
        {
            // Builds one INSERT ... VALUES with a row for each set that has a non-null entity at
            // the given stage, and runs it as a single command. The column list comes from the
            // first such entity, so all entities at one stage must share the same table and field
            // definitions. SQL Server accepts at most 1000 rows in a VALUES list and 2100
            // parameters per command, which limits how many sets and fields a page may hold.
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{C48EAE15-2F01-445C-A658-02492B8F1911}", 1000, "SqlServerDriver", "ExecuteBatchCreateSubStatement");

                SqlCommand cmd = null;
                try
                {
                    var ParameterNames = new List<SqlParameter>();
                    var TextualStatement = new StringBuilder();

                    foreach (var TheBoundEntities in theBoundEntitySets)
                    {
                        var TheBoundEntity = TheBoundEntities[theSetIndexToProcess];

                        if (TheBoundEntity != null)
                        {
                            // Parameter names are prefixed with the entity's ID_RGD without
                            // hyphens, keeping them distinct across rows. Example: ID_RGD "ab-cd"
                            // gives "@abcd_ID_______RGD", and "@abcd_NAME" for field NAME. ID_RGD
                            // must therefore be non-null and different for every entity of the
                            // stage.
                            var theEntityPrefix = TheBoundEntity.ID_RGD.Replace("-", "");

                            // Comincia statement e scrivi intestazione
                            if (TextualStatement.Length == 0)
                            {
                                // The header is written once, from the first non-null entity;
                                // later rows only add a separating comma.
                                TextualStatement.Append("INSERT INTO " + TheBoundEntity.BindingFigures.TableDefinition.TableName + "(ID_______RGD");
                                for (int i = 0; i < TheBoundEntity.BindingFigures.FieldDefinitions.Count; i++)
                                {
                                    TextualStatement.Append(", " + TheBoundEntity.BindingFigures.FieldDefinitions[i].FieldName);
                                }
                                TextualStatement.Append(") " + "VALUES");
                            }
                            else
                            {
                                TextualStatement.Append(",");
                            }

                            // Scrivi RGD
                            SqlParameter TheSqlParameter = new SqlParameter("@" + theEntityPrefix + "_ID_______RGD", TheBoundEntity.ID_RGD);
                            ParameterNames.Add(TheSqlParameter);
                            TextualStatement.Append(" (@" + theEntityPrefix + "_ID_______RGD");

                            // Scrivi campi
                            for (int i = 0; i < TheBoundEntity.BindingFigures.FieldDefinitions.Count; i++)
                            {
                                var TheFieldDefinition = TheBoundEntity.BindingFigures.FieldDefinitions[i];
                                var TheFieldRule  = TheBoundEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                                var TheFieldValue = TheBoundEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);
                                
                                // For a field with a SQL default and a null value, the default
                                // expression is written literally into the VALUES row, so the
                                // server evaluates it for that row. Otherwise the row refers to
                                // the field's prefixed parameter.
                                if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null
                                    && TheFieldValue == null)
                                {
                                    TextualStatement.Append(", " + TheFieldDefinition.SqlDefault);
                                }
                                else
                                {
                                    TextualStatement.Append(", @" + theEntityPrefix + "_" + TheFieldDefinition.FieldName);
                                }

                                if (TheFieldRule != null)
                                {
                                    // PrepareInputParameter types the parameter from the field
                                    // rule, encrypting TXE text, under the name "@FIELD".
                                    // Replacing "@" then inserts the prefix, so "@NAME" becomes
                                    // "@abcd_NAME".
                                    TheSqlParameter = PrepareInputParameter(TheBoundEntity, TheFieldDefinition,
                                            TheFieldRule, TheFieldValue);
                                    TheSqlParameter.ParameterName = TheSqlParameter.ParameterName.Replace("@",
                                        "@" + theEntityPrefix + "_");
                                    ParameterNames.Add(TheSqlParameter); 
                                }
                                else
                                {
                                    // Without a rule the parameter is untyped, and SqlClient
                                    // infers its type from the value. Null is sent as DBNull.
                                    ParameterNames.Add(new SqlParameter("@" + theEntityPrefix + "_" + TheFieldDefinition.FieldName,
                                        TheFieldValue == null? DBNull.Value : TheFieldValue));
                                }
                            }

                            TextualStatement.Append(")" + Environment.NewLine);
                        }
                    }
                    
                    // If every set has a null entity at this stage, no command is created and the
                    // method still returns true.
                    if (TextualStatement.Length > 0)
                    {
                        
                        if (theTransaction == null)
                        {
                            cmd = new SqlCommand(TextualStatement.ToString(), GetConnection());
                        }
                        else
                        {
                            cmd = new SqlCommand(TextualStatement.ToString(),
                                theTransaction.Connection, theTransaction);
                        }
                        cmd.CommandType = CommandType.Text;

                        foreach (var TheSqlParameter in ParameterNames)
                        {
                            cmd.Parameters.Add(TheSqlParameter);
                        }

                        // Esegui la query
                        CommandExecution(cmd, true, OperationTypes.BatchCreate, null);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Only a connection opened here is closed; the transaction's connection is
                    // left for the caller.
                    if (theTransaction == null && cmd != null && cmd.Connection != null &&
                        cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                    if (cmd != null)
                    {
                        // Clearing happens in finally, so the parameter objects are released from
                        // the command on failure as well.
                        cmd.Parameters.Clear();
                    }
                }

                theErrorMessage = null;
                Logger.LogEvent(LogLevels.logDEBUG, "{2A6316C5-21DA-4A5E-832A-87E18FC0A35F}", 1001, "SqlServerDriver", "StatementExecuted");
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{1C1321A1-6501-448B-899C-96C029C1C311}", 9000, "SqlServerDriver", ex.Message);
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetStatement.txt
        /// </externaldocumentation>
        private static String GetStatement(Operations theOperation, BoundEntity theEntity,
            BoundEntity.ParentReference theParentReference, String thePositionFieldName,
            String theStartFieldName, String theEndFieldName, List<String> theListReferenceFieldName)
        {
            // Dispatches on the operation. Each statement builder pairs with the parameter builder
            // of the same case in GetParameters, and the two must agree on every parameter name.
            // Operations without a case throw NotImplementedException.
            switch (theOperation)
            {
                case Operations.Create:
                    return GetCreateStatement(theEntity);
                case Operations.CreateRaw:
                    return GetCreateRawStatement(theEntity);
                case Operations.CheckOverlapping:
                    return GetCheckOverlappingStatement(theEntity, theStartFieldName, theEndFieldName, theListReferenceFieldName);
                case Operations.Read:
                    return GetReadStatement(theEntity, theParentReference);
                case Operations.Update:
                    return GetUpdateStatement(theEntity);
                case Operations.UpdateRaw:
                    return GetUpdateRawStatement(theEntity);
                case Operations.Garbage:
                    return GetGarbageStatement(theEntity);
                case Operations.Delete:
                    return GetDeleteStatement(theEntity);
                case Operations.DeleteBulk:
                    return GetDeleteBulkStatement(theEntity, theParentReference);
                case Operations.Exists:
                    return GetExistsStatement(theEntity);
                case Operations.GetNext:
                    return GetGetNextStatement(theEntity, thePositionFieldName,  theParentReference);
                case Operations.GetPrevious:
                    return GetGetPreviousStatement(theEntity, thePositionFieldName, theParentReference);
                default:
                    throw new NotImplementedException();
            }
        }

        #region Custom Statement

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteCustomStatement.txt
        /// </externaldocumentation>
        public static Boolean ExecuteCustomStatement(String theStatementName, List<SqlParameter> theParameters, out ErrorMessage theErrorMessage)
        {    
            // Runs with no transaction, so the command opens and closes its own connection.
            if (!ExecuteCustomStatement(theStatementName, theParameters, null, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteCustomStatementSqlQueryBase.txt
        /// </externaldocumentation>
        public static Boolean ExecuteCustomStatement(SqlQueryBase theSqlQuery, SqlTransaction theTransaction, out ErrorMessage theErrorMessage)
        {
            // QueryText holds the SQL as Base64 of UTF-8 bytes. An invalid Base64 string throws
            // FormatException here, outside any try, so it reaches the caller instead of becoming
            // a false result.
            var TheSqlText = new UTF8Encoding().GetString(Convert.FromBase64String(theSqlQuery.QueryText));
            
            List<SqlParameter> TheParameters = new List<SqlParameter>();
            // The parameters are the public fields that carry a ParameterBinding attribute, read
            // by reflection; each such field must hold a SqlParameter. Their values are passed
            // unchanged, unlike the ReadCustomTable path, which replaces null values with DBNull.
            foreach (FieldInfo TheFieldInfo in theSqlQuery.GetType().GetFields())
            {
                foreach (Object TheAttribute in TheFieldInfo.GetCustomAttributes(true))
                {
                    if (TheAttribute is ParameterBinding)
                    {
                        TheParameters.Add((SqlParameter)TheFieldInfo.GetValue(theSqlQuery));
                    }
                }
            }

            // The decoded SQL is passed where a statement name is expected. GetCustomStatement
            // looks for a resource matching that text and, when none exists, returns the text
            // unchanged as the command.
            if (!ExecuteCustomStatement(TheSqlText, TheParameters, theTransaction, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverExecuteCustomStatementInternal.txt
        /// </externaldocumentation>
        public static Boolean ExecuteCustomStatement(String theStatementName, List<SqlParameter> theParameters, SqlTransaction theTransaction, out ErrorMessage theErrorMessage)
        {
            // Resolves the name through GetCustomStatement, which returns the resource text or the
            // argument itself when no resource exists. The result runs as a non-query, and the
            // method returns true, or false with an ErrorMessage.
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{010EA365-E900-4480-9C20-41F4D0B93CF6}", 1000, "SqlServerDriver", "ExecuteCustomStatement",
                    "theStatementName=" + theStatementName);

                // Compila lo statement in base al client
                SqlCommand cmd = null;
                try
                {
                    Boolean IsInternalStatement = false; // Le internal vengono tracciate automaticamente perchè dentro metodi traciati
                    if (theTransaction == null)
                    {
                        // The internal GetCustomStatement records this method's assembly as the
                        // caller, so resources are searched only in the custom core assembly and
                        // in this assembly.
                        cmd = new SqlCommand(GetCustomStatement(theStatementName, out IsInternalStatement), GetConnection());
                    }
                    else
                    {
                        cmd = new SqlCommand(GetCustomStatement(theStatementName, out IsInternalStatement),
                            theTransaction.Connection, theTransaction);
                    }
                    cmd.CommandType = CommandType.Text;

                    // Prepara ed esegui query
                    foreach (SqlParameter theParameter in theParameters)
                    {
                        cmd.Parameters.Add(theParameter);
                    }
                    
                    // Only statements found as resources pass their name as trace subject; ad-hoc
                    // SQL text is traced with a null subject.
                    CommandExecution(cmd, true, OperationTypes.Custom, IsInternalStatement ? theStatementName : null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (theTransaction == null && cmd != null && cmd.Connection != null &&
                        cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                }

                // Detaching the parameters lets the caller reuse its SqlParameter objects in
                // another command.
                cmd.Parameters.Clear();
                theErrorMessage = null;
                Logger.LogEvent(LogLevels.logDEBUG, "{AB98438F-9F44-4703-A641-753E15BCC333}", 1001, "SqlServerDriver", "CustomStatementExecuted",
                    "theStatementName=" + theStatementName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E797EC45-34D8-415e-92D3-CE21ECEC72EA}", 9000, "SqlServerDriver", ex.Message,
                    "theStatementName=" + theStatementName);
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        #region Query (ServerDate)

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetServerDate.txt
        /// </externaldocumentation>
        public static Boolean GetServerDate(out Nullable<DateTime> theServerDate, out ErrorMessage theErrorMessage)
        {
            if (!GetServerDate(out theServerDate, null, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the server clock through SELECT GETDATE(), that is, the server's local date and
        /// time, not the client's. On failure the date is null and the error holds the exception.
        /// </summary>
        public static Boolean GetServerDate(out Nullable<DateTime> theServerDate, SqlTransaction theTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                String TheStatement = "SELECT GETDATE()";

                SqlCommand cmd = null;
                try
                {
                    if (theTransaction == null)
                    {
                        cmd = new SqlCommand(TheStatement, GetConnection());
                    }
                    else
                    {
                        cmd = new SqlCommand(TheStatement,
                            theTransaction.Connection, theTransaction);
                    }
                    cmd.CommandType = CommandType.Text;

                    // Read through a reader; the cast holds because the non-query flag is false.
                    // The reader is closed before finally closes an owned connection.
                    var DataReader = (SqlDataReader)CommandExecution(cmd, false,
                        Beltevan.SDK.Core.Platform.Tracing.OperationTypes.GetDate, null);

                    DataReader.Read();
                    // GETDATE() yields a single non-null datetime row, so Read and the cast to
                    // DateTime succeed whenever the query runs.
                    theServerDate = (DateTime)DataReader[0];
                    DataReader.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (theTransaction == null && cmd != null && cmd.Connection != null &&
                        cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theServerDate = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        #region Query (CustomTable)

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCustomTableText.txt
        /// </externaldocumentation>
        public static Boolean ReadCustomTable(SqlQueryBase theSqlQuery, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // Runs the query with no transaction, on the configured connection.
            return ReadCustomTable(theSqlQuery, null, out theDataTable, out theErrorMessage);
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCustomTableTransactionText.txt
        /// </externaldocumentation>
        public static Boolean ReadCustomTable(SqlQueryBase theSqlQuery, SqlTransaction theTransaction, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // A null connection string selects the configured connection or, when a transaction is
            // given, the transaction's connection.
            return ReadCustomTable(null, theSqlQuery, theTransaction, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Runs the query against the given connection string instead of the configured one. That
        /// connection is opened and closed within this call.
        /// </summary>
        public static Boolean ReadCustomTable(string theSqlConnectionString, SqlQueryBase theSqlQuery, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            return ReadCustomTable(theSqlConnectionString, theSqlQuery, null, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Decodes the query text and collects its bound parameters as ExecuteCustomStatement does.
        /// It then hands them to the statement-based overload, which returns the rows in a new
        /// DataTable.
        /// </summary>
        private static Boolean ReadCustomTable(string theSqlConnectionString, SqlQueryBase theSqlQuery, SqlTransaction theTransaction, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // As in ExecuteCustomStatement, an invalid Base64 text throws here before any try, so
            // it reaches the caller instead of a false result.
            var TheSqlText = new UTF8Encoding().GetString(Convert.FromBase64String(theSqlQuery.QueryText));

            List<SqlParameter> TheParameters = new List<SqlParameter>();
            foreach (FieldInfo TheFieldInfo in theSqlQuery.GetType().GetFields())
            {
                foreach (Object TheAttribute in TheFieldInfo.GetCustomAttributes(true))
                {
                    if (TheAttribute is ParameterBinding)
                    {
                        var TheSqlParameter  = (SqlParameter)TheFieldInfo.GetValue(theSqlQuery);
                        // SqlClient treats a parameter whose Value is null as not supplied, so
                        // null is replaced with DBNull to send SQL NULL. This also changes the
                        // query object's own parameter.
                        if (TheSqlParameter.Value == null)
                        {
                            TheSqlParameter.Value = DBNull.Value;
                        }
                        TheParameters.Add(TheSqlParameter);
                    }
                }
            }

            return ReadCustomTable(theSqlConnectionString, TheSqlText, TheParameters, theTransaction, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Restituisce una datatable a partire da uno statement, dei parametri ed eventualmente una transazione
        /// </summary>
        /// <param name="theStatementName"></param>
        /// <param name="theParameters"></param>
        /// <param name="theDataTable"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public static Boolean ReadCustomTable(String theStatementName, List<SqlParameter> theParameters, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            return ReadCustomTable(theStatementName, theParameters, null, out theDataTable, out theErrorMessage);
        }

        public static Boolean ReadCustomTable(string theSqlConnectionString, String theStatementName, List<SqlParameter> theParameters, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            return ReadCustomTable(theSqlConnectionString, theStatementName, theParameters, null, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Restituisce una datatable a partire da uno statement, dei parametri ed eventualmente una transazione
        /// </summary>
        /// <param name="theStatementName"></param>
        /// <param name="theParameters"></param>
        /// <param name="theTransaction"></param>
        /// <param name="theDataTable"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCustomTable.txt
        /// </externaldocumentation>
        public static Boolean ReadCustomTable(String theStatementName, List<SqlParameter> theParameters, SqlTransaction theTransaction, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            return ReadCustomTable(null, theStatementName, theParameters, theTransaction, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Core of ReadCustomTable. It picks the connection (the transaction's, one opened from the
        /// explicit string, or the configured one), resolves the statement name, and loads the
        /// result rows into a new DataTable. On any failure it returns false with a null table.
        /// </summary>
        private static Boolean ReadCustomTable(string theSqlConnectionString, String theStatementName, List<SqlParameter> theParameters, SqlTransaction theTransaction, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{AB5CA78B-25E1-431c-A67A-FBBE1E28FE2F}", 1000, "SqlServerDriver", "ReadCustomTable",
                    "theStatementName=" + theStatementName);

                SqlCommand cmd = null;
                Boolean IsInternalStatement = false;
                // With a transaction, the explicit connection string is ignored and the command
                // runs on the transaction's connection.
                if (theTransaction == null)
                {
                    if (theSqlConnectionString == null)
                    {
                        cmd = new SqlCommand(GetCustomStatement(theStatementName, out IsInternalStatement), GetConnection());
                    }
                    else
                    {
                        // A connection from an explicit string is opened here. The same finally
                        // block closes it as it would a configured one, since both count as owned
                        // when no transaction is given.
                        SqlConnection cs = new SqlConnection(theSqlConnectionString);
                        cs.Open();

                        cmd = new SqlCommand(GetCustomStatement(theStatementName, out IsInternalStatement), cs);
                    }
                }
                else
                {
                    cmd = new SqlCommand(GetCustomStatement(theStatementName, out IsInternalStatement),
                        theTransaction.Connection, theTransaction);
                }

                try
                {
                    cmd.CommandType = CommandType.Text;
                    // A null parameter list is allowed and means no parameters.
                    if (theParameters != null)
                    {
                        foreach (SqlParameter theParameter in theParameters)
                        {
                            cmd.Parameters.Add(theParameter);
                        }
                    }

                    theDataTable = new DataTable();
                    // Uses the Query trace type; only resource statements pass their name as
                    // subject.
                    DataTableFill(cmd, theDataTable, OperationTypes.Query, IsInternalStatement ? theStatementName : null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Parameters are detached before closing so that the same SqlParameter objects
                    // can be added to another command. ReadCustomTableWithPaging relies on this:
                    // it sends one list first with its count query and then with its page query.
                    cmd.Parameters.Clear();
                    if (theTransaction == null && cmd != null && cmd.Connection != null &&
                        cmd.Connection.State == ConnectionState.Open)
                    {
                        cmd.Connection.Close();
                    }
                }
                theErrorMessage = null;
                Logger.LogEvent(LogLevels.logDEBUG, "{3839DCDE-0C69-4afd-ADAF-9EB3B2B1F3D1}", 1001, "SqlServerDriver", "CustomTableRead",
                    "theStatementName=" + theStatementName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{683EDD45-03CF-4a0e-B4E8-7F540E0C8E1A}", 9000, "SqlServerDriver", ex.Message,
                    "theStatementName=" + theStatementName);
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }


        /// <summary>
        /// Restituisce una datatable a partire da uno statement, dei parametri ed eventualmente una transazione
        /// </summary>
        /// <param name="theStatementName"></param>
        /// <param name="theParameters"></param>
        /// <param name="theDataTable"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCustomTableWithPaging.txt
        /// </externaldocumentation>
        public static Boolean ReadCustomTableWithPaging(String theStatementName, List<SqlParameter> theParameters, Int32 thePageLength, Int32 theFirstRowIndex, out Int32 theRowCount, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // Assembly.GetCallingAssembly() is taken here, in the public method, so resource
            // statements are looked up in the assembly of the code that called it.
            if (!ReadCustomTableWithPaging(theStatementName, theParameters, null, Assembly.GetCallingAssembly(), thePageLength, theFirstRowIndex, out theRowCount, out theDataTable, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restituisce una datatable a partire da uno statement, dei parametri ed eventualmente una transazione
        /// </summary>
        /// <param name="theStatementName"></param>
        /// <param name="theParameters"></param>
        /// <param name="theTransaction"></param>
        /// <param name="theDataTable"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCustomTableWithPagingTransaction.txt
        /// </externaldocumentation>
        public static Boolean ReadCustomTableWithPaging(String theStatementName, List<SqlParameter> theParameters, SqlTransaction theTransaction, Int32 thePageLength, Int32 theFirstRowIndex, out Int32 theRowCount, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            return ReadCustomTableWithPaging(theStatementName, theParameters, theTransaction, Assembly.GetCallingAssembly(), thePageLength, theFirstRowIndex, out theRowCount, out theDataTable, out theErrorMessage);
        }

        private static Boolean ReadCustomTableWithPaging(String theStatementName, List<SqlParameter> theParameters, SqlTransaction theTransaction, System.Reflection.Assembly theCallingAssembly, Int32 thePageLength, Int32 theFirstRowIndex, out Int32 theRowCount, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{346EF222-2F66-44AE-B08D-EA67EDD39F68}", 1000, "SqlServerDriver", "ReadCustomTable",
                    "theStatementName=" + theStatementName);

                // Stays -1 if the method returns before the count query has run.
                theRowCount = -1;

                Int32 TheFirstValue = theFirstRowIndex;
                // A page length of 0 means no limit and becomes TOP(Int32.MaxValue). ROW_NUMBER
                // starts at 1, so theFirstRowIndex is 1-based: page length 20 with first index 41
                // returns rows 41 to 60, and 0 behaves like 1.
                Int32 ThePageValue = (thePageLength == 0)? Int32.MaxValue : thePageLength;

                Boolean IsInternalStatement = false;
                String TheStatement = GetCustomStatement(theStatementName, theCallingAssembly, out IsInternalStatement);

                // ROW_NUMBER() needs an ORDER BY inside OVER, which the statement's own ORDER BY
                // supplies; without one, the method fails early with a configuration error. The
                // check is a plain lower-case substring test.
                if (!TheStatement.ToLower().Contains("order by"))
                {
                    theErrorMessage = new ErrorMessage("Errore di configurazione: clausola ORDER BY mancante");
                    theDataTable = null;
                    return false;
                }

                String TheStatementCount = null;
                // A statement that starts with WITH keeps its common table expressions in front;
                // only the part after the last SELECT is rewritten. Positions are found in the
                // full statement and applied to the shortened copy. They still match because only
                // the tail was cut, and a text starting with "with" has no leading blanks for Trim
                // to remove.
                if (TheStatement.ToLower().StartsWith("with"))
                {
                    TheStatementCount = TheStatement.Remove(TheStatement.ToLower().LastIndexOf("order by")).Trim();
                    // Example: "WITH c AS (SELECT a FROM t) SELECT a, b FROM c ORDER BY a" gives
                    // "WITH c AS (SELECT a FROM t) SELECT count(1) FROM c". That is the text up to
                    // and including the last SELECT, then count(1), then everything from the last
                    // FROM.
                    TheStatementCount = TheStatementCount.Substring(0, TheStatement.ToLower().LastIndexOf("select") + 6) + " count(1) " + TheStatementCount.Remove(0, TheStatement.ToLower().LastIndexOf("from"));

                    DataTable TheOuput = new DataTable();
                    // The count query runs with the caller's parameters. The nested call clears
                    // them from its command, so the list can be sent again with the page query.
                    if (!ReadCustomTable(TheStatementCount, theParameters, theTransaction, out TheOuput, out theErrorMessage))
                    {
                        theDataTable = null;
                        return false;
                    }
                    // COUNT returns int in SQL Server, so the single cell unboxes as Int32.
                    theRowCount = (Int32)TheOuput.Rows[0][0];

                    // Continuing the example: the ORDER BY part is "ORDER BY a", the prefix before
                    // the last SELECT is "WITH c AS (SELECT a FROM t) ", and the inner query is
                    // "SELECT a, b FROM c". The inner query is wrapped as SQLLISTSUB1 and numbered
                    // inside SQLLISTSUB2.
                    String TheOrdeby = TheStatement.Substring(TheStatement.ToLower().LastIndexOf("order by"));
                    String TheLastSelect = TheStatementCount.Substring(0, TheStatement.ToLower().LastIndexOf("select"));
                    String TheOrdeyBuilding = TheStatement.Remove(TheStatement.ToLower().LastIndexOf("order by")).Trim().Remove(0, TheStatement.ToLower().LastIndexOf("select"));
                    
                    TheStatementCount = TheLastSelect;
                    TheStatementCount += "SELECT TOP(@PAGE)";
                    TheStatementCount += " *";
                    TheStatementCount += " FROM (";
                    // The ORDER BY now applies over the derived table SQLLISTSUB1. It may
                    // therefore name only columns exposed by the select list, and not table
                    // prefixes that belonged to the inner query.
                    TheStatementCount += " SELECT ROW_NUMBER() OVER(" + TheOrdeby + ") AS SQLLISTROWNUMBER, *";
                    TheStatementCount += " FROM (" + TheOrdeyBuilding + ")AS SQLLISTSUB1";
                    TheStatementCount += " )AS SQLLISTSUB2";
                    TheStatementCount += " WHERE SQLLISTROWNUMBER >= @FIRST";
                    TheStatementCount += " ORDER BY SQLLISTROWNUMBER";
                }
                else
                {
                    // For plain statements, the count query is everything from the first FROM up
                    // to the last ORDER BY. Example: "SELECT a, b FROM t WHERE x = @x ORDER BY a"
                    // gives "SELECT COUNT(1) FROM t WHERE x = @x".
                    TheStatementCount = TheStatement.Remove(TheStatement.ToLower().LastIndexOf("order by")).Trim();
                    TheStatementCount = TheStatementCount.Remove(0, TheStatement.ToLower().IndexOf("from"));

                    TheStatementCount = "SELECT COUNT(1) " + TheStatementCount;

                    DataTable TheOuput = new DataTable();
                    if (!ReadCustomTable(TheStatementCount, theParameters, theTransaction, out TheOuput, out theErrorMessage))
                    {
                        theDataTable = null;
                        return false;
                    }
                    theRowCount = (Int32)TheOuput.Rows[0][0];

                    String TheOrdeby = TheStatement.Substring(TheStatement.ToLower().LastIndexOf("order by"));
                    // The whole statement minus its ORDER BY becomes SQLLISTSUB1. For the example,
                    // the page query applies SELECT TOP(@PAGE) * to the ROW_NUMBER() OVER(ORDER BY
                    // a) numbering of (SELECT a, b FROM t WHERE x = @x), filtered to
                    // SQLLISTROWNUMBER >= @FIRST.
                    String TheOrdeyBuilding = TheStatement.Remove(TheStatement.ToLower().LastIndexOf("order by")).Trim();

                    TheStatementCount = "SELECT TOP(@PAGE)";
                    TheStatementCount += " *";
                    TheStatementCount += " FROM (";
                    TheStatementCount += " SELECT ROW_NUMBER() OVER(" + TheOrdeby + ") AS SQLLISTROWNUMBER, *";
                    TheStatementCount += " FROM (" + TheOrdeyBuilding + ")AS SQLLISTSUB1";
                    TheStatementCount += " )AS SQLLISTSUB2";
                    TheStatementCount += " WHERE SQLLISTROWNUMBER >= @FIRST";
                    TheStatementCount += " ORDER BY SQLLISTROWNUMBER";
                }

                // @PAGE and @FIRST are appended to the caller's list, which must be non-null here
                // and is changed by the call. Passing the same list again would add these two
                // names a second time.
                theParameters.Add(new SqlParameter("@PAGE", ThePageValue));
                theParameters.Add(new SqlParameter("@FIRST", TheFirstValue));

                if (!ReadCustomTable(TheStatementCount, theParameters, theTransaction, out theDataTable, out theErrorMessage))
                {
                    theDataTable = null;
                    return false;
                }
                
                theErrorMessage = null;
                Logger.LogEvent(LogLevels.logDEBUG, "{3839DCDE-0C69-4afd-ADAF-9EB3B2B1F3D1}", 1001, "SqlServerDriver", "CustomTableRead",
                    "theStatementName=" + theStatementName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{683EDD45-03CF-4a0e-B4E8-7F540E0C8E1A}", 9000, "SqlServerDriver", ex.Message,
                    "theStatementName=" + theStatementName);
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                theRowCount = 0;
                return false;
            }
        }

        /// <summary>
        /// Recupera il testo dello statement dalle risorse dell'assembly custom o chiamante; se non trovato lo statement è il testo stesso
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static String GetCustomStatement(String theStatement, out Boolean theIsInternalStatement)
        {
            // NoInlining keeps this method a real stack frame. Assembly.GetCallingAssembly()
            // therefore reports the assembly of the method that called it, not of a method into
            // which it was inlined.
            return GetCustomStatement(theStatement, Assembly.GetCallingAssembly(), out theIsInternalStatement);
        }

        /// <summary>
        /// Resource name pattern: &lt;assembly name&gt;.Modules.&lt;first three
        /// characters&gt;.Queries.&lt;characters from index 4 on&gt;.sql; the character at index 3
        /// is skipped as a separator. Example: "ABC_ListItems" in an assembly named X maps to
        /// "X.Modules.ABC.Queries.ListItems.sql". Names shorter than four characters make Substring
        /// or Remove throw ArgumentOutOfRangeException.
        /// </summary>
        private static String GetCustomStatement(String theStatement, Assembly theCallingAssembly, out Boolean theIsInternalStatement)
        {
            Stream TheStream = null;
            // Assumed internal until every lookup fails.
            theIsInternalStatement = true;

            // Search order: the application's custom core assembly first, so a resource there
            // takes precedence over one of the same name; then the calling assembly; then this
            // assembly.
            if (BoundApplication.Current != null && BoundApplication.Current.CustomCoreAssembly != null)
            {
                TheStream = BoundApplication.Current.CustomCoreAssembly.GetManifestResourceStream(
                    BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + theStatement.Substring(0, 3) +
                    ".Queries." + theStatement.Remove(0, 4) + ".sql");
            }

            if (TheStream == null)
            {
                TheStream = theCallingAssembly.GetManifestResourceStream(
                    theCallingAssembly.GetName().Name + ".Modules." + theStatement.Substring(0, 3) +
                    ".Queries." + theStatement.Remove(0, 4) + ".sql");
                if (TheStream == null)
                {
                    TheStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                        Assembly.GetExecutingAssembly().GetName().Name + ".Modules." + theStatement.Substring(0, 3) +
                        ".Queries." + theStatement.Remove(0, 4) + ".sql");
                }
                if (TheStream == null)
                {
                    // If no resource is found anywhere, the argument itself is returned as SQL
                    // text and flagged as not internal. The statement methods then trace it with
                    // no subject, and the endpoint methods refuse it.
                    theIsInternalStatement = false;
                    return theStatement;
                }
            }

            // Resources are read as UTF-16 (Encoding.Unicode). StreamReader still honours a byte
            // order mark, so a resource with a UTF-8 BOM is read as UTF-8, while one without a BOM
            // must be UTF-16 little-endian.
            var TheStreamReader = new StreamReader(TheStream, Encoding.Unicode);
            String TheStatementText = TheStreamReader.ReadToEnd();
            TheStreamReader.Close();
            TheStream.Close();
            return TheStatementText;
        }

        #endregion

        #region Query (Execution)

        internal static Object CommandExecution(SqlCommand theSqlCommand, Boolean theExecuteNonQuery, Beltevan.SDK.Core.Platform.Tracing.OperationTypes theOperationType, string theSubject)
        {
            // Defaults to logging the call through LogSqlCall.
            return CommandExecution(theSqlCommand, theExecuteNonQuery, true, theOperationType, theSubject);
        }

        /// <summary>
        /// Runs the command either as a non-query, returning the affected row count boxed as Int32,
        /// or as a reader, returning the open SqlDataReader. The caller must read and close that
        /// reader before closing the connection. Either way the call is timed, traced unless the
        /// type is Undefined, and logged when theLogExecution is true.
        /// </summary>
        internal static Object CommandExecution(SqlCommand theSqlCommand, Boolean theExecuteNonQuery, Boolean theLogExecution, Beltevan.SDK.Core.Platform.Tracing.OperationTypes theOperationType, string theSubject)
        {
            try
            {
                // CommandTimeout is in seconds, so a command passed here may run for up to two
                // minutes before SqlClient aborts it.
                theSqlCommand.CommandTimeout = 120;

                var PreExecutionDateTime = DateTime.Now;
                Int32 TheRowAffected = 0;
                SqlDataReader TheDataReader = null;
                try
                {
                    if (theExecuteNonQuery)
                    {
                        TheRowAffected = theSqlCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        TheDataReader = theSqlCommand.ExecuteReader();
                        // A reader has no affected-row count at this point, so -1 is traced and
                        // logged.
                        TheRowAffected = -1;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Tracing and logging sit in finally, so failed commands are recorded too,
                    // with a row count of 0.
                    var PostExecutionDateTime = DateTime.Now;
                    if (theOperationType != OperationTypes.Undefined)
                    {
                        TraceManager.TELNEREXTrace(theOperationType, (int)PostExecutionDateTime.Subtract(PreExecutionDateTime).TotalMilliseconds, theSubject, TheRowAffected);
                    }

                    if (theLogExecution)
                    {
                        String TheLogErrorMessage = null;
                        // If logging fails, an ErrorMessageException stops the operation. Because
                        // it is thrown inside finally, it replaces any exception already
                        // propagating from the command.
                        if (!LogSqlCall(theSqlCommand, PreExecutionDateTime, PostExecutionDateTime, TheRowAffected, out TheLogErrorMessage))
                        {
                            throw new ErrorMessageException(new ErrorMessage("Errore durante la registrazione delle attività di log. Impossibile procedere: " + TheLogErrorMessage));
                        }
                    }
                }

                return theExecuteNonQuery ? (Object)TheRowAffected : TheDataReader;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Query (Collection)

        /// <summary>
        /// Loads every row returned by the command into the given table, which the caller must
        /// supply non-null, using the same two-minute timeout. The trace always runs, even for an
        /// Undefined type, and reports the table's row count after loading. No LogSqlCall logging
        /// happens here.
        /// </summary>
        private static void DataTableFill(SqlCommand theSqlCommand, DataTable theDataTable, Beltevan.SDK.Core.Platform.Tracing.OperationTypes theOperationType, string theSubject)
        {
            try
            {
                theSqlCommand.CommandTimeout = 120;

                var PreExecutionDateTime = DateTime.Now;
                try
                {
                    var DR = theSqlCommand.ExecuteReader();
                    // DataTable.Load merges the reader's rows into whatever the table already
                    // contains, so rows already present count towards the traced total.
                    theDataTable.Load(DR);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    var PostExecutionDateTime = DateTime.Now;
                    TraceManager.TELNEREXTrace(theOperationType, (int)PostExecutionDateTime.Subtract(PreExecutionDateTime).TotalMilliseconds, theSubject, theDataTable.Rows.Count);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Parameters handling
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetParameters(Operations theOperation, BoundEntity theEntity, 
            BoundEntity.ParentReference theParentReference, String thePositionFieldName, String theStartFieldName, String theEndFieldName, List<String> theListReferenceFieldName)
        {
            // Mirror of GetStatement: each case yields the parameters its statement references,
            // under the same names. Parameter order does not matter, since text commands bind by
            // name.
            switch (theOperation)
            {
                case Operations.Create:
                    return GetCreateParameters(theEntity);
                case Operations.CreateRaw:
                    return GetCreateRawParameters(theEntity);
                case Operations.CheckOverlapping:
                    return GetCheckOverlappingParameters(theEntity, theStartFieldName , theEndFieldName, theListReferenceFieldName);
                case Operations.Read:
                    return GetReadParameters(theEntity, theParentReference);
                case Operations.Update:
                    return GetUpdateParameters(theEntity);
                case Operations.UpdateRaw:
                    return GetUpdateRawParameters(theEntity);
                case Operations.Garbage:
                    return GetGarbageParameters(theEntity);
                case Operations.Delete:
                    return GetDeleteParameters(theEntity);
                case Operations.DeleteBulk:
                    return GetDeleteBulkParameters(theEntity, theParentReference);
                case Operations.Exists:
                    return GetExistsParameters(theEntity);
                case Operations.GetNext:
                    return GetGetNextParameters(theEntity, theParentReference, thePositionFieldName);
                case Operations.GetPrevious:
                    return GetGetPreviousParameters(theEntity, theParentReference, thePositionFieldName);
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion

        /// <summary>
        /// Statement di inserimento con impostazione dei default SQL, generazione RGD e lettura identity
        /// </summary>
        private static String GetCreateStatement(BoundEntity theEntity)
        {
            // Produces a batch of up to three parts: SET lines that evaluate SQL defaults into
            // output parameters, an INSERT of all fields, and SET @ID_______IDE =
            // SCOPE_IDENTITY(). Example for table T with fields A (default GETDATE(), value null)
            // and B, and no ID_RGD: "SET @A = GETDATE()", "SET @ID_______RGD = NEWID()", "INSERT
            // INTO T(ID_______RGD, A, B) VALUES (@ID_______RGD, @A, @B)", "SET @ID_______IDE =
            // SCOPE_IDENTITY()".
            String TheStatement = "";
            foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                // The same test, a non-empty SqlDefault with a null field value, also decides two
                // other things. In GetCreateParameters it makes the field an output parameter; in
                // ReadCreateOutput it makes the value get copied back. All three places must stay
                // in agreement.
                if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null
                    && theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName) == null)
                {
                    TheStatement += "SET @" + TheFieldDefinition.FieldName + " = " + TheFieldDefinition.SqlDefault + Environment.NewLine;
                }
            }
            // Without an ID_RGD, the server generates one with NEWID(). GetCreateParameters
            // declares @ID_______RGD as a varchar output for this case, and ReadCreateOutput
            // stores it in the entity.
            if (theEntity.ID_RGD == null)
            {
                TheStatement += "SET @ID_______RGD = NEWID()" + Environment.NewLine;
            }
            TheStatement += "INSERT INTO " + theEntity.BindingFigures.TableDefinition.TableName + "(ID_______RGD";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", " + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += ") VALUES (@ID_______RGD";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", @" + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += ")" + Environment.NewLine;
            // SCOPE_IDENTITY() returns the identity created by this INSERT in the current scope,
            // unaffected by inserts that triggers make.
            TheStatement += "SET @ID_______IDE = SCOPE_IDENTITY()" + Environment.NewLine;
            return TheStatement;
        }

        /// <summary>
        /// Statement di inserimento raw con impostazione dei default SQL, generazione RGD e lettura identity
        /// </summary>
        private static String GetCreateRawStatement(BoundEntity theEntity)
        {
            // Builds text identical to GetCreateStatement. Within this class, Create and CreateRaw
            // also share their parameter and output logic; they differ only in trace type.
            String TheStatement = "";
            foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null
                    && theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName) == null)
                {
                    TheStatement += "SET @" + TheFieldDefinition.FieldName + " = " + TheFieldDefinition.SqlDefault + Environment.NewLine;
                }
            }
            if (theEntity.ID_RGD == null)
            {
                TheStatement += "SET @ID_______RGD = NEWID()" + Environment.NewLine;
            }
            TheStatement += "INSERT INTO " + theEntity.BindingFigures.TableDefinition.TableName + "(ID_______RGD";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", " + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += ") VALUES (@ID_______RGD";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", @" + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += ")" + Environment.NewLine;
            TheStatement += "SET @ID_______IDE = SCOPE_IDENTITY()" + Environment.NewLine;
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetReadStatement.txt
        /// </externaldocumentation>
        private static String GetReadStatement(BoundEntity theEntity, BoundEntity.ParentReference theParentReference)
        {
            // Without a parent reference, builds one SELECT that assigns the row's columns to
            // output variables, e.g. "SELECT @ID_______RGDTESTEXISTS = ID_______RGD, @ID_______IDE
            // = ID_______IDE, @A = A FROM T WHERE ID_______RGD = @ID_______RGD". With a parent
            // reference, it returns rows instead, which DataTableFill reads.
            String TheStatement = "";
            if (theParentReference == null)
            {
                TheStatement += "SELECT ";
                TheStatement += "@ID_______RGDTESTEXISTS = ID_______RGD, ";
                TheStatement += "@ID_______IDE = ID_______IDE, ";
                for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
                {
                    TheStatement += "@" + theEntity.BindingFigures.FieldDefinitions[i].FieldName + " = " +
                                        theEntity.BindingFigures.FieldDefinitions[i].FieldName + ", ";
                }
                // Drops the trailing ", " left after the last assignment; with no fields, it drops
                // the one after the identity assignment.
                TheStatement = TheStatement.Remove(TheStatement.Length - 2);
                TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
                TheStatement += " WHERE ID_______RGD = @ID_______RGD";
            }
            else
            {
                // Each child row starts with a constant REQUIRE_CREATE bit of 0, followed by the
                // identifiers and fields.
                TheStatement += "SELECT CONVERT(bit, 0) AS REQUIRE_CREATE";
                TheStatement += ", ID_______RGD";
                TheStatement += ", ID_______IDE";
                for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
                {
                    TheStatement += ", " + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
                }
                TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
                // With a parent entity, only its children are selected, e.g. "WHERE ORDER_ID =
                // @ORDER_ID". A reference without a parent entity selects every row of the table,
                // and GetReadParameters then adds no parameter.
                if (theParentReference.ParentEntity != null)
                {
                    var TheFieldName = theParentReference.FieldName;
                    TheStatement += " WHERE " + TheFieldName + " = @" + TheFieldName;
                }
            }
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetExistsStatement.txt
        /// </externaldocumentation>
        private static String GetExistsStatement(BoundEntity theEntity) {
            // Assigns the identifier to the output variable only when a row with that ID_______RGD
            // exists; ExecuteStatement tests the output for DBNull.
            String TheStatement = "";
            TheStatement += "SELECT ";
            TheStatement += "@ID_______RGDTESTEXISTS = ID_______RGD";
            TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE ID_______RGD = @ID_______RGD";
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetUpdateStatement.txt
        /// </externaldocumentation>
        private static String GetUpdateStatement(BoundEntity theEntity)
        {
            // Sets only fields marked IsUpdatable, matching GetUpdateParameters. At least one such
            // field is needed, because the last two characters are always cut to drop the final ",
            // ".
            String TheStatement = "";
            TheStatement += "UPDATE " + theEntity.BindingFigures.TableDefinition.TableName + " SET ";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                if (theEntity.BindingFigures.FieldDefinitions[i].IsUpdatable)
                {
                    TheStatement += theEntity.BindingFigures.FieldDefinitions[i].FieldName + " = @" +
                                    theEntity.BindingFigures.FieldDefinitions[i].FieldName + ", ";    
                }
            }
            TheStatement = TheStatement.Remove(TheStatement.Length - 2);
            TheStatement += " WHERE ID_______RGD = @ID_______RGD";
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetUpdateRawStatement.txt
        /// </externaldocumentation>
        private static String GetUpdateRawStatement(BoundEntity theEntity)
        {
            // Same as GetUpdateStatement but sets every field, updatable or not, matching
            // GetUpdateRawParameters.
            String TheStatement = "";
            TheStatement += "UPDATE " + theEntity.BindingFigures.TableDefinition.TableName + " SET ";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += theEntity.BindingFigures.FieldDefinitions[i].FieldName + " = @" +
                                 theEntity.BindingFigures.FieldDefinitions[i].FieldName + ", ";    
            }
            TheStatement = TheStatement.Remove(TheStatement.Length - 2);
            TheStatement += " WHERE ID_______RGD = @ID_______RGD";
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGarbageStatement.txt
        /// </externaldocumentation>
        private static String GetGarbageStatement(BoundEntity theEntity)
        {
            // Deletes in three steps keyed by @ID_______RGD: the SYS_SEC_RLOG rows reached through
            // SYS_SEC_RECO, then the SYS_SEC_RECO rows, then the entity row. The order matters
            // because each delete finds its rows by joining to the table deleted after it.
            // Deleting SYS_SEC_RECO first would leave the SYS_SEC_RLOG rows unreachable.
            String TheStatement = "";

            TheStatement += "DELETE SYS_SEC_RLOG";
            TheStatement += " FROM SYS_SEC_RLOG";
            TheStatement += " INNER JOIN SYS_SEC_RECO ON SYS_SEC_RLOG.IDRECORD_UID = SYS_SEC_RECO.ID_______RGD";
            TheStatement += " INNER JOIN " + theEntity.BindingFigures.TableDefinition.TableName + " ON SYS_SEC_RECO.ID_______RGD = " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD";
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD = @ID_______RGD";
            TheStatement += Environment.NewLine;

            TheStatement += "DELETE SYS_SEC_RECO";
            TheStatement += " FROM SYS_SEC_RECO";
            TheStatement += " INNER JOIN " + theEntity.BindingFigures.TableDefinition.TableName + " ON SYS_SEC_RECO.ID_______RGD = " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD";
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD = @ID_______RGD";
            TheStatement += Environment.NewLine;

            TheStatement += "DELETE FROM";
            TheStatement += " " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD = @ID_______RGD";

            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDeleteStatement.txt
        /// </externaldocumentation>
        private static String GetDeleteStatement(BoundEntity theEntity) {
            // Removes only the entity row; the SYS_SEC_RECO and SYS_SEC_RLOG rows that Garbage
            // would also delete are left in place.
            String TheStatement = "";
            TheStatement += "DELETE FROM";
            TheStatement += " " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE ID_______RGD = @ID_______RGD";
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDeleteBulkStatement.txt
        /// </externaldocumentation>
        private static String GetDeleteBulkStatement(BoundEntity theEntity, 
            BoundEntity.ParentReference theParentReference) {

            // Same three-step delete as Garbage, but for every row whose parent-reference field
            // equals the parameter, so theParentReference must not be null. Example: field
            // ORDER_ID gives "WHERE T.ORDER_ID = @ORDER_ID" in each step.
            var TheFieldName = theParentReference.FieldName;

            String TheStatement = "";

            TheStatement += "DELETE SYS_SEC_RLOG";
            TheStatement += " FROM SYS_SEC_RLOG";
            TheStatement += " INNER JOIN SYS_SEC_RECO ON SYS_SEC_RLOG.IDRECORD_UID = SYS_SEC_RECO.ID_______RGD";
            TheStatement += " INNER JOIN " + theEntity.BindingFigures.TableDefinition.TableName + " ON SYS_SEC_RECO.ID_______RGD = " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD";
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + "." + TheFieldName + " = @" + TheFieldName;
            TheStatement += Environment.NewLine;

            TheStatement += "DELETE SYS_SEC_RECO";
            TheStatement += " FROM SYS_SEC_RECO";
            TheStatement += " INNER JOIN " + theEntity.BindingFigures.TableDefinition.TableName + " ON SYS_SEC_RECO.ID_______RGD = " + theEntity.BindingFigures.TableDefinition.TableName + ".ID_______RGD";
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + "." + TheFieldName + " = @" + TheFieldName;
            TheStatement += Environment.NewLine;

            TheStatement += "DELETE FROM";
            TheStatement += " " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE " + theEntity.BindingFigures.TableDefinition.TableName + "." + TheFieldName + " = @" + TheFieldName;
            
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGetNextStatement.txt
        /// </externaldocumentation>
        private static String GetGetNextStatement(BoundEntity theEntity, String thePositionFieldName, 
            BoundEntity.ParentReference theParentReference)
        {
            // Selects the single row with the smallest position greater than the current one,
            // limited to the same parent when a reference is given. Example: at position 5 among
            // siblings 3, 7 and 9 it returns the row at 7; at 9 it returns no row.
            String TheStatement = "";
            TheStatement += "SELECT TOP (1) CONVERT(bit, 0) AS REQUIRE_CREATE";
            TheStatement += ", ID_______RGD";
            TheStatement += ", ID_______IDE";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", " + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE " + thePositionFieldName + " > @" + thePositionFieldName;
            if (theParentReference != null)
            {
                TheStatement += " AND " + theParentReference.FieldName + " = @" + theParentReference.FieldName;
            }
            TheStatement += " ORDER BY " + thePositionFieldName;
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGetPreviousStatement.txt
        /// </externaldocumentation>
        private static String GetGetPreviousStatement(BoundEntity theEntity, String thePositionFieldName,
            BoundEntity.ParentReference theParentReference)
        {
            // Mirror of GetGetNextStatement using < and descending order, so position 5 among 3, 7
            // and 9 returns the row at 3.
            String TheStatement = "";
            TheStatement += "SELECT TOP (1) CONVERT(bit, 0) AS REQUIRE_CREATE";
            TheStatement += ", ID_______RGD";
            TheStatement += ", ID_______IDE";
            for (int i = 0; i < theEntity.BindingFigures.FieldDefinitions.Count; i++)
            {
                TheStatement += ", " + theEntity.BindingFigures.FieldDefinitions[i].FieldName;
            }
            TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE " + thePositionFieldName + " < @" + thePositionFieldName;
            if (theParentReference != null)
            {
                TheStatement += " AND " + theParentReference.FieldName + " = @" + theParentReference.FieldName;
            }
            TheStatement += " ORDER BY " + thePositionFieldName + " DESC";
            return TheStatement;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetCheckOverlappingStatement.txt
        /// </externaldocumentation>
        private static String GetCheckOverlappingStatement(BoundEntity theEntity, String theStartFieldName, string theEndFieldName, List<string> theListReferenceFieldName)
        {
            // Counts rows whose [start, end] interval meets the entity's, optionally limited to
            // rows that share the reference fields. The four BETWEEN tests cover two cases: the
            // new start or end lying inside an existing interval, and an existing start or end
            // lying inside the new one.
            String TheStatement = "";
            TheStatement += "SELECT";
            TheStatement += " @COUNT = COUNT (1)";
            TheStatement += " FROM " + theEntity.BindingFigures.TableDefinition.TableName;
            TheStatement += " WHERE ";

            // Evitiamo di contare la riga che passiamo solo se non è tutt'ora in aggiunta
            if (theEntity.ID_RGD != null)
            {
                // GetCheckOverlappingParameters adds @ID_______RGD under exactly this condition,
                // so the text and the parameters agree.
                TheStatement += "ID_______RGD <> @ID_______RGD AND ";
            }

            if (theListReferenceFieldName != null)
            {
                // Each reference field must also be a field of the entity, because its parameter
                // is created only from the field definitions.
                foreach (string s in theListReferenceFieldName)
                {
                    TheStatement += s + " = @" + s + " AND ";
                }
            }

            TheStatement += " (";
            // BETWEEN is inclusive, so touching intervals count as overlapping: an existing [1, 5]
            // and a new [5, 8] give a count of 1 through the first test.
            TheStatement += "@" + theStartFieldName + " BETWEEN " + theStartFieldName + " AND " + theEndFieldName;
            TheStatement += " OR ";
            TheStatement += "@" + theEndFieldName + " BETWEEN " + theStartFieldName + " AND " + theEndFieldName;
            TheStatement += " OR ";
            TheStatement += theStartFieldName + " BETWEEN @" + theStartFieldName + " AND @" + theEndFieldName;
            TheStatement += " OR ";
            TheStatement += theEndFieldName + " BETWEEN @" + theStartFieldName + " AND @" + theEndFieldName;
            TheStatement += " )";

            return TheStatement;
        }

        #region Parameters handling

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetReadParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetReadParameters(BoundEntity theEntity, BoundEntity.ParentReference theParentReference)
        {
            // A single read gets the RGD input plus outputs for the existence marker, the identity
            // and every field. A child read with a parent entity gets only the parent's ID_RGD,
            // under the reference field's name. A reference without a parent entity gets no
            // parameters.
            var TheSqlParameters = new List<SqlParameter>();

            if (theParentReference == null)
            {
                // Prepara parametri di output
                SqlParameter TheSqlParameter = new SqlParameter();
                TheSqlParameter.ParameterName = "@ID_______RGDTESTEXISTS";
                // Size -1 declares the output as varchar(max), so the returned identifier is not
                // truncated.
                TheSqlParameter.Size = -1;
                TheSqlParameter.SqlDbType = SqlDbType.VarChar;
                TheSqlParameter.Direction = ParameterDirection.Output;
                TheSqlParameters.Add(TheSqlParameter);

                // Prepara parametri di input
                TheSqlParameter = new SqlParameter("@ID_______RGD", theEntity.ID_RGD);
                TheSqlParameter.Direction = ParameterDirection.Input;
                TheSqlParameters.Add(TheSqlParameter);

                // Prepara parametri di output
                TheSqlParameter = new SqlParameter();
                TheSqlParameter.ParameterName = "@ID_______IDE";
                TheSqlParameter.SqlDbType = SqlDbType.BigInt;
                TheSqlParameter.Direction = ParameterDirection.Output;
                TheSqlParameters.Add(TheSqlParameter);

                foreach (var TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
                {
                    var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                    // PrepareOutputParameter reads the rule's RuleCode, so every field needs a
                    // field rule for a single Read.
                    TheSqlParameters.Add(PrepareOutputParameter(theEntity, TheFieldDefinition, TheFieldRule));
                }
            }
            else if (theParentReference.ParentEntity != null)
            {
                var TheFieldName = theParentReference.FieldName;

                TheSqlParameters.Add(new SqlParameter("@" + TheFieldName, theParentReference.ParentEntity.ID_RGD));
            }

            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetExistsParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetExistsParameters(BoundEntity theEntity)
        {
            // Same existence marker and RGD input as a single Read, without the identity or field
            // outputs.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();

            // Prepara parametri di output
            SqlParameter TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = "@ID_______RGDTESTEXISTS";
            TheSqlParameter.Size = -1;
            TheSqlParameter.SqlDbType = SqlDbType.VarChar;
            TheSqlParameter.Direction = ParameterDirection.Output;
            TheSqlParameters.Add(TheSqlParameter);

            // Prepara parametri di input
            TheSqlParameter = new SqlParameter("@ID_______RGD", theEntity.ID_RGD);
            TheSqlParameter.Direction = ParameterDirection.Input;
            TheSqlParameters.Add(TheSqlParameter);

            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGarbageParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetGarbageParameters(BoundEntity theEntity)
        {
            var TheSqlParameters = new List<SqlParameter>();
            // The Garbage text, like the Delete text, references only @ID_______RGD.
            TheSqlParameters.Add(new SqlParameter("@ID_______RGD", theEntity.ID_RGD));
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGetCheckOverlappingParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetCheckOverlappingParameters(BoundEntity theEntity, string theStartFieldName, string theEndFieldName, List<string> theListReferenceFieldName)
        {
            // @COUNT is a BigInt output. The start, end and reference values are taken from the
            // entity's current fields and passed untyped.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();

            // Prepara parametri di output
            SqlParameter TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = "@COUNT";
            TheSqlParameter.SqlDbType = SqlDbType.BigInt;
            TheSqlParameter.Direction = ParameterDirection.Output;
            TheSqlParameters.Add(TheSqlParameter);

            // Prepara parametri di input
            if (theEntity.ID_RGD != null)
            {
                TheSqlParameters.Add(new SqlParameter("@ID_______RGD", theEntity.ID_RGD));
            }

            foreach (var TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                var TheFieldValue = theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);
                // The else-if chain gives each field at most one parameter. A field that is both
                // the start field and a reference field yields only the start parameter, which has
                // the same name.
                if (TheFieldDefinition.FieldName == theStartFieldName)
                {
                    TheSqlParameters.Add(new SqlParameter("@" + theStartFieldName, TheFieldValue));
                }
                else if (TheFieldDefinition.FieldName == theEndFieldName)
                {
                    TheSqlParameters.Add(new SqlParameter("@" + theEndFieldName, TheFieldValue));
                }
                else if (theListReferenceFieldName != null)
                {
                    foreach (string s in theListReferenceFieldName)
                    {
                        if (TheFieldDefinition.FieldName == s)
                        {
                            TheSqlParameters.Add(new SqlParameter("@" + s, TheFieldValue));
                            break;
                        }
                    }
                }
            }

            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDeleteParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetDeleteParameters(BoundEntity theEntity)
        {
            var TheSqlParameters = new List<SqlParameter>();
            TheSqlParameters.Add(new SqlParameter("@ID_______RGD", theEntity.ID_RGD));
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDeleteBulkParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetDeleteBulkParameters(BoundEntity theEntity,
            BoundEntity.ParentReference theParentReference)
        {
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();
            var TheFieldName = theParentReference.FieldName;
            // The value is the parent entity's ID_RGD, so ParentEntity must be set. The name
            // matches the WHERE clause built by GetDeleteBulkStatement.
            TheSqlParameters.Add(new SqlParameter("@" + TheFieldName, theParentReference.ParentEntity.ID_RGD));
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetUpdateParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetUpdateParameters(BoundEntity theEntity)
        {
            var TheSqlParameters = new List<SqlParameter>();
            // @ID_______RGD selects the row. Each updatable field is then added: typed through
            // PrepareInputParameter when it has a rule, otherwise untyped, with null sent as
            // DBNull.
            TheSqlParameters.Add(new SqlParameter("@ID_______RGD", theEntity.ID_RGD));
            foreach (var TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                if (TheFieldDefinition.IsUpdatable)
                {
                    var TheFieldValue = theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);
                    var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                    if (TheFieldRule != null)
                    {
                        SqlParameter TheSqlParameter = PrepareInputParameter(theEntity, TheFieldDefinition, TheFieldRule, TheFieldValue);
                        TheSqlParameters.Add(TheSqlParameter);
                    }
                    else
                    {
                        TheSqlParameters.Add(new SqlParameter("@" + TheFieldDefinition.FieldName, TheFieldValue == null ? DBNull.Value : TheFieldValue));
                    }
                }                
            }
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetUpdateRawParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetUpdateRawParameters(BoundEntity theEntity)
        {
            var TheSqlParameters = new List<SqlParameter>();
            // Same as GetUpdateParameters but for every field, matching the SET list of
            // GetUpdateRawStatement.
            TheSqlParameters.Add(new SqlParameter("@ID_______RGD", theEntity.ID_RGD));
            foreach (var TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                var TheFieldValue = theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);
                var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                if (TheFieldRule != null)
                {
                    SqlParameter TheSqlParameter = PrepareInputParameter(theEntity, TheFieldDefinition, TheFieldRule, TheFieldValue);
                    TheSqlParameters.Add(TheSqlParameter);
                }
                else
                {
                    TheSqlParameters.Add(new SqlParameter("@" + TheFieldDefinition.FieldName, TheFieldValue == null ? DBNull.Value : TheFieldValue));
                }
            }
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetCreateParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetCreateParameters(BoundEntity theEntity)
        {
            // Builds one parameter for each name in GetCreateStatement: @ID_______RGD as input or
            // output, @ID_______IDE as output, and each field as input, or as output when its SQL
            // default applies.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();

            // Prepara ID_RGD
            SqlParameter TheSqlParameter = null;
            // With no ID_RGD yet, the parameter is declared as a varchar(max) output, so the
            // NEWID() set in the batch comes back as text.
            if (theEntity.ID_RGD == null)
            {
                TheSqlParameter = new SqlParameter();
                TheSqlParameter.ParameterName = "@ID_______RGD";
                TheSqlParameter.Size = -1;
                TheSqlParameter.SqlDbType = SqlDbType.VarChar;
                TheSqlParameter.Direction = ParameterDirection.Output;
            }
            else
            {
                TheSqlParameter = new SqlParameter("@ID_______RGD", theEntity.ID_RGD);
            }
            TheSqlParameters.Add(TheSqlParameter);
            
            // Prepara ID_IDE
            TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = "@ID_______IDE";
            TheSqlParameter.SqlDbType = SqlDbType.BigInt;
            TheSqlParameter.Direction = ParameterDirection.Output;
            TheSqlParameters.Add(TheSqlParameter);

            // Prepara altri campi
            foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                var TheFieldValue = theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);

                // Fields filled by a SQL default are outputs, so the value computed by their SET
                // line is both inserted and returned to ReadCreateOutput.
                if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null 
                    && TheFieldValue == null)
                {
                    TheSqlParameters.Add(PrepareOutputParameter(theEntity, TheFieldDefinition, TheFieldRule));
                }
                else if (TheFieldRule != null)
                {
                    TheSqlParameter = PrepareInputParameter(theEntity, TheFieldDefinition, TheFieldRule, TheFieldValue);
                    TheSqlParameters.Add(TheSqlParameter);
                }
                else
                {
                    TheSqlParameters.Add(new SqlParameter("@" + TheFieldDefinition.FieldName,
                        TheFieldValue == null ? DBNull.Value : TheFieldValue));
                }
            }

            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetCreateRawParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetCreateRawParameters(BoundEntity theEntity)
        {
            // Builds exactly the same parameters as GetCreateParameters.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();

            // Prepara ID_RGD
            SqlParameter TheSqlParameter = null;
            if (theEntity.ID_RGD == null)
            {
                TheSqlParameter = new SqlParameter();
                TheSqlParameter.ParameterName = "@ID_______RGD";
                TheSqlParameter.Size = -1;
                TheSqlParameter.SqlDbType = SqlDbType.VarChar;
                TheSqlParameter.Direction = ParameterDirection.Output;
            }
            else
            {
                TheSqlParameter = new SqlParameter("@ID_______RGD", theEntity.ID_RGD);
            }
            TheSqlParameters.Add(TheSqlParameter);

            // Prepara ID_IDE
            TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = "@ID_______IDE";
            TheSqlParameter.SqlDbType = SqlDbType.BigInt;
            TheSqlParameter.Direction = ParameterDirection.Output;
            TheSqlParameters.Add(TheSqlParameter);

            // Prepara altri campi
            foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
            {
                var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                var TheFieldValue = theEntity.BindingFigures.GetFieldValue(TheFieldDefinition.FieldName);

                if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null
                    && TheFieldValue == null)
                {
                    TheSqlParameters.Add(PrepareOutputParameter(theEntity, TheFieldDefinition, TheFieldRule));
                }
                else if (TheFieldRule != null)
                {
                    TheSqlParameter = PrepareInputParameter(theEntity, TheFieldDefinition, TheFieldRule, TheFieldValue);
                    TheSqlParameters.Add(TheSqlParameter);
                }
                else
                {
                    TheSqlParameters.Add(new SqlParameter("@" + TheFieldDefinition.FieldName,
                        TheFieldValue == null ? DBNull.Value : TheFieldValue));
                }
            }

            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGetNextParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetGetNextParameters(BoundEntity theEntity,
            BoundEntity.ParentReference theParentReference, String thePositionFieldName)
        {
            // The parent value comes from the entity's own field with the reference's name, not
            // from a parent entity. The position value is unboxed as Int64, so the position field
            // must hold a boxed long; a boxed int throws InvalidCastException and null throws
            // NullReferenceException.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();
            if (theParentReference != null)
            {
                TheSqlParameters.Add(new SqlParameter("@" + theParentReference.FieldName,
                    theEntity.BindingFigures.GetFieldValue(theParentReference.FieldName)));
                TheSqlParameters.Add(new SqlParameter("@" + thePositionFieldName,
                    (Int64)theEntity.BindingFigures.GetFieldValue(thePositionFieldName)));
            }
            else
            {
                TheSqlParameters.Add(new SqlParameter("@" + thePositionFieldName,
                    (Int64)theEntity.BindingFigures.GetFieldValue(thePositionFieldName)));
            }
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetGetPreviousParameters.txt
        /// </externaldocumentation>
        private static List<SqlParameter> GetGetPreviousParameters(BoundEntity theEntity,
            BoundEntity.ParentReference theParentReference, String thePositionFieldName)
        {
            // Builds the same parameters as GetGetNextParameters; only the statement's direction
            // differs.
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();
            if (theParentReference != null)
            {
                TheSqlParameters.Add(new SqlParameter("@" + theParentReference.FieldName,
                    theEntity.BindingFigures.GetFieldValue(theParentReference.FieldName)));
                TheSqlParameters.Add(new SqlParameter("@" + thePositionFieldName,
                    (Int64)theEntity.BindingFigures.GetFieldValue(thePositionFieldName)));
            }
            else
            {
                TheSqlParameters.Add(new SqlParameter("@" + thePositionFieldName,
                    (Int64)theEntity.BindingFigures.GetFieldValue(thePositionFieldName)));
            }
            return TheSqlParameters;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverPrepareInputParameter.txt
        /// </externaldocumentation>
        private static SqlParameter PrepareInputParameter(BoundEntity theEntity, FieldBinding theFieldBinding,
            FieldRule theFieldRule, object theFieldValue)
        {
            // A TypeManager built from the rule code names the SQL type. When that type is
            // customizable, sizes and precisions come from the rule itself, which must then be the
            // matching rule class (FieldRuleString, FieldRuleNumeric, FieldRuleDate); otherwise
            // they come from TypeManager. A null value becomes DBNull. For a SQL type not in the
            // switch, the method returns null.
            SqlParameter TheSqlParameter = null;
            String TheParameterName = "@" + theFieldBinding.FieldName;
            TypeManager TheTypeManager = new TypeManager(theFieldRule.RuleCode);
            switch (TheTypeManager.SqlType)
            {
                case "char":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.Char);
                    if (TheTypeManager.IsCustomizable)
                    {
                        // char sizes use the rule's MaxLength, whereas varchar below uses its
                        // SqlSize.
                        TheSqlParameter.Size  = ((FieldRuleString)theFieldRule).MaxLength;
                    }
                    else
                    {
                        TheSqlParameter.Size = (Int32)TheTypeManager.SqlSize;
                    }
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "varchar":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.VarChar);

                    if (TheTypeManager.IsCustomizable)
                    {
                        TheSqlParameter.Size = ((FieldRuleString)theFieldRule).SqlSize;
                    }
                    else
                    {
                        TheSqlParameter.Size = (Int32)TheTypeManager.SqlSize;
                    }

                    // For rule code TXE, a non-null value is encrypted and sent as Base64 text, so
                    // the column stores the Base64 form. ReadReadOutput reverses this on read.
                    TheSqlParameter.Value = theFieldValue != null ? ((theFieldRule.RuleCode == "TXE") ? GetEncryptedValue(theFieldValue) : theFieldValue) : DBNull.Value;
                    break;
                case "uniqueidentifier":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.UniqueIdentifier);
                    // The value's string form is parsed into a Guid. Text that is not a GUID
                    // throws FormatException, which ExecuteStatement reports as false.
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : (Object)new Guid(theFieldValue.ToString());
                    break;
                case "bigint":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.BigInt);
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "int":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.Int);
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "decimal":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.Decimal);
                    if (TheTypeManager.IsCustomizable)
                    {
                        // For decimal, SqlSize maps to Precision and SqlPrecision to Scale. For
                        // example, 18 and 2 allow up to 16 integer digits with 2 decimals.
                        TheSqlParameter.Precision = (Byte)((FieldRuleNumeric)theFieldRule).SqlSize;
                        TheSqlParameter.Scale = (Byte)((FieldRuleNumeric)theFieldRule).SqlPrecision;
                    }
                    else
                    {
                        TheSqlParameter.Precision = (Byte)TheTypeManager.SqlSize;
                        TheSqlParameter.Scale = (Byte)TheTypeManager.SqlPrecision;
                    }
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "date":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.Date);
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "datetime2":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.DateTime2);
                    if (TheTypeManager.IsCustomizable)
                    {
                        TheSqlParameter.Size = ((FieldRuleDate)theFieldRule).SqlSize;
                    }
                    else
                    {
                        TheSqlParameter.Size = (Int32)TheTypeManager.SqlSize;
                    }
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
                case "bit":
                    TheSqlParameter = new SqlParameter(TheParameterName, SqlDbType.Bit);
                    TheSqlParameter.Value = theFieldValue == null ? DBNull.Value : theFieldValue;
                    break;
            }

            return TheSqlParameter;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverPrepareOutputParameter.txt
        /// </externaldocumentation>
        private static SqlParameter PrepareOutputParameter(BoundEntity theEntity, FieldBinding theFieldBinding, FieldRule theFieldRule)
        {
            // Creates an output parameter named after the field and lets
            // SetOutputParameterAttributes choose its type from the rule.
            SqlParameter TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = "@" + theFieldBinding.FieldName;
            TheSqlParameter.Direction = ParameterDirection.Output;
            TypeManager theTypeManager = new TypeManager(theFieldRule.RuleCode);
            SetOutputParameterAttributes(TheSqlParameter, theFieldRule);
            return TheSqlParameter;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverSetOutputParameterAttributes.txt
        /// </externaldocumentation>
        private static void SetOutputParameterAttributes(SqlParameter theSqlParamater, FieldRule theFieldRule)
        {
            // Maps the rule's CLR base type to a SQL type: Int64 to BigInt, Int16 and Int32 to
            // Int, Boolean to Bit, String to varchar(max), DateTime to datetime2 of size 7, and
            // Decimal to decimal with precision and scale from the rule or from TypeManager. For
            // any other base type, SqlDbType is left unset.
            TypeManager TheTypeManager = null;

                TheTypeManager = new TypeManager(theFieldRule.RuleCode);

            switch (TheTypeManager.BaseType.ToString())
            {
                case "System.Int64":
                    theSqlParamater.SqlDbType = SqlDbType.BigInt;
                    break;
                case "System.Int16":
                case "System.Int32":
                    theSqlParamater.SqlDbType = SqlDbType.Int;
                    break;
                case "System.Boolean":
                    theSqlParamater.SqlDbType = SqlDbType.Bit;
                    break;
                case "System.String":
                    // String outputs are declared varchar(max) whatever the column's width, so the
                    // returned text is not cut.
                    theSqlParamater.Size = -1;
                    theSqlParamater.SqlDbType = SqlDbType.VarChar;
                    break;
                case "System.DateTime":
                case "System.Nullable`1[System.DateTime]":
                    theSqlParamater.SqlDbType = SqlDbType.DateTime2;
                    theSqlParamater.Size = 7;
                    break;
                case "System.Decimal":
                    if (TheTypeManager == null)
                    {
                        theSqlParamater.Precision = 19;
                        theSqlParamater.Scale = 6;
                    }
                    else
                    {
                        if (TheTypeManager.IsCustomizable)
                        {
                            // Precision and scale follow the same rule as in
                            // PrepareInputParameter, so the input and output forms of a field
                            // agree.
                            theSqlParamater.Precision = (Byte)((FieldRuleNumeric)theFieldRule).SqlSize;
                            theSqlParamater.Scale = (Byte)((FieldRuleNumeric)theFieldRule).SqlPrecision;
                        }
                        else
                        {
                            theSqlParamater.Precision = (Byte)TheTypeManager.SqlSize;
                            theSqlParamater.Scale = (Byte)TheTypeManager.SqlPrecision;
                        }
                    }
                    theSqlParamater.SqlDbType = SqlDbType.Decimal;
                    break;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadOutput.txt
        /// </externaldocumentation>
        private static void ReadOutput(Operations theOperation, BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            // Routes to the output reader for the operation after a successful non-query; Create,
            // CreateRaw and Read copy values into the entity. Exists and CheckOverlapping have no
            // case here and would throw NotImplementedException. ExecuteStatement returns before
            // calling this for them.
            switch (theOperation)
            {
                case Operations.Create:
                    ReadCreateOutput(theEntity, theSqlParameters);
                    break;
                case Operations.CreateRaw:
                    ReadCreateRawOutput(theEntity, theSqlParameters);
                    break;
                case Operations.Read:
                    ReadReadOutput(theEntity, theSqlParameters);
                    break;
                case Operations.Update:
                    ReadUpdateOutput(theEntity, theSqlParameters);
                    break;
                case Operations.UpdateRaw:
                    ReadUpdateRawOutput(theEntity, theSqlParameters);
                    break;
                case Operations.Garbage:
                    ReadGarbageOutput(theEntity, theSqlParameters);
                    break;
                case Operations.Delete:
                    ReadDeleteOutput(theEntity, theSqlParameters);
                    break;
                case Operations.DeleteBulk:
                    ReadDeleteBulkOutput(theEntity, theSqlParameters);
                    break;
                case Operations.GetNext:
                    ReadGetNextOutput(theEntity, theSqlParameters);
                    break;
                case Operations.GetPrevious:
                    ReadGetPreviousOutput(theEntity, theSqlParameters);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadReadOutput.txt
        /// </externaldocumentation>
        private static void ReadReadOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            // Walks the executed parameters. @ID_______IDE sets the entity's identity. Each
            // parameter named "@" plus a field name sets that field, with DBNull becoming null and
            // TXE values decrypted. The existence marker and the RGD input match no field and are
            // skipped.
            foreach (SqlParameter TheSqlParameter in theSqlParameters)
            {
                if (TheSqlParameter.ParameterName == "@ID_______IDE")
                {
                    // ExecuteStatement only gets here after finding the existence marker non-null,
                    // so the identity output holds a value and unboxes as Int64.
                    theEntity.ID_IDE = (Int64)TheSqlParameter.Value;
                }
                else
                {
                    foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
                    {
                        if (TheSqlParameter.ParameterName == "@" + TheFieldDefinition.FieldName)
                        {
                            var TheFieldRule = theEntity.BindingFigures.GetFieldRule(TheFieldDefinition.FieldName);
                            // GetFieldRule must return a rule for each field here, because its
                            // RuleCode is read.
                            theEntity.BindingFigures.SetFieldValue(TheFieldDefinition.FieldName,
                                TheSqlParameter.Value == DBNull.Value ? null : (TheFieldRule.RuleCode == "TXE" ? GetDecryptedValue(TheSqlParameter.Value) : TheSqlParameter.Value));
                            break;
                        }
                    }
                }
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadGarbageOutput.txt
        /// </externaldocumentation>
        private static void ReadGarbageOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {

        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadDeleteOutput.txt
        /// </externaldocumentation>
        private static void ReadDeleteOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            
        }
        
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadDeleteBulkOutput.txt
        /// </externaldocumentation>
        private static void ReadDeleteBulkOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {

        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadUpdateOutput.txt
        /// </externaldocumentation>
        private static void ReadUpdateOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadUpdateRawOutput.txt
        /// </externaldocumentation>
        private static void ReadUpdateRawOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {

        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCreateOutput.txt
        /// </externaldocumentation>
        private static void ReadCreateOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            // Copies back what the server produced: the generated ID_RGD when the entity had none,
            // the identity from SCOPE_IDENTITY(), and the values of fields with a SQL default. All
            // other fields keep the values the entity already holds.
            foreach (SqlParameter TheSqlParameter in theSqlParameters)
            {
                if (theEntity.ID_RGD == null && TheSqlParameter.ParameterName == "@ID_______RGD")
                {
                    // The varchar output holds the NEWID() value as text. When the entity already
                    // had an ID_RGD, the input parameter falls through this branch and matches no
                    // field.
                    theEntity.ID_RGD = TheSqlParameter.Value.ToString();
                }
                else if (TheSqlParameter.ParameterName == "@ID_______IDE")
                {
                    // The table needs an identity column. Otherwise SCOPE_IDENTITY() is NULL, and
                    // unboxing DBNull as Int64 throws InvalidCastException.
                    theEntity.ID_IDE = (Int64)TheSqlParameter.Value;
                }
                else
                {
                    foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
                    {
                        // Only defaulted fields are written back. If such a field was sent with a
                        // value, its input parameter returns that same value, so rewriting it
                        // leaves the entity unchanged.
                        if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null 
                            && TheSqlParameter.ParameterName == "@" + TheFieldDefinition.FieldName)
                        {
                            theEntity.BindingFigures.SetFieldValue(TheFieldDefinition.FieldName,
                                TheSqlParameter.Value == DBNull.Value ? null : TheSqlParameter.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadCreateRawOutput.txt
        /// </externaldocumentation>
        private static void ReadCreateRawOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
            // Performs the same steps as ReadCreateOutput.
            foreach (SqlParameter TheSqlParameter in theSqlParameters)
            {
                if (theEntity.ID_RGD == null && TheSqlParameter.ParameterName == "@ID_______RGD")
                {
                    theEntity.ID_RGD = TheSqlParameter.Value.ToString();
                }
                else if (TheSqlParameter.ParameterName == "@ID_______IDE")
                {
                    theEntity.ID_IDE = (Int64)TheSqlParameter.Value;
                }
                else
                {
                    foreach (FieldBinding TheFieldDefinition in theEntity.BindingFigures.FieldDefinitions)
                    {
                        if (TheFieldDefinition.SqlDefault != "" && TheFieldDefinition.SqlDefault != null
                            && TheSqlParameter.ParameterName == "@" + TheFieldDefinition.FieldName)
                        {
                            theEntity.BindingFigures.SetFieldValue(TheFieldDefinition.FieldName,
                                TheSqlParameter.Value == DBNull.Value ? null : TheSqlParameter.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadGetNextOutput.txt
        /// </externaldocumentation>
        private static void ReadGetNextOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverReadGetPreviousOutput.txt
        /// </externaldocumentation>
        private static void ReadGetPreviousOutput(BoundEntity theEntity, List<SqlParameter> theSqlParameters)
        {
        }

        #endregion

        #region Security

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerGetAesCryptoServiceProvider.txt
        /// </externaldocumentation>
        private static AesCryptoServiceProvider GetAesCryptoServiceProvider()
        {
            // Builds an AES provider whose key and IV come from the current application. If the
            // key ends in "=", both key and IV are decoded from Base64; otherwise both are taken
            // as raw ASCII bytes. Key and IV must therefore be given in the same form.
            var theAesCryptoServiceProvider = new AesCryptoServiceProvider();

            if (!BoundApplication.Current.DatabaseSymmetricKey.EndsWith("="))
            {
                // AES accepts keys of 16, 24 or 32 bytes and an IV of 16 bytes; other lengths make
                // the Key or IV setter throw CryptographicException. For ASCII text, that means
                // 16, 24 or 32 characters for the key and 16 for the IV.
                theAesCryptoServiceProvider.Key = new ASCIIEncoding().GetBytes(BoundApplication.Current.DatabaseSymmetricKey);
                theAesCryptoServiceProvider.IV = new ASCIIEncoding().GetBytes(BoundApplication.Current.DatabaseInitializationVector);
            }
            else
            {
                theAesCryptoServiceProvider.Key = Convert.FromBase64String(BoundApplication.Current.DatabaseSymmetricKey);
                theAesCryptoServiceProvider.IV = Convert.FromBase64String(BoundApplication.Current.DatabaseInitializationVector);
            }

            return theAesCryptoServiceProvider;
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetEncryptedText.txt
        /// </externaldocumentation>
        private static String GetEncryptedValue(Object theFieldValue)
        {
            // Encrypt the FieldValue using database keys
            using (var theAesCryptoServiceProvider = GetAesCryptoServiceProvider())
            {
                // The provider only supplies the key and IV to the helper, and the using block
                // disposes of it. The value's string form is encrypted, and the bytes are stored
                // as Base64 text in the varchar column.
                var theBase64EncryptedFieldValue = Convert.ToBase64String(Utility.TELNEREX_AesEncryptStringToBytes(
                    theFieldValue.ToString(),
                    theAesCryptoServiceProvider.Key, theAesCryptoServiceProvider.IV));

                return theBase64EncryptedFieldValue;
            }
        }

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetDecryptedText.txt
        /// </externaldocumentation>
        internal static String GetDecryptedValue(Object theFieldValue) 
        {
            // Decrypt the FieldValue using database keys
            using (var theAesCryptoServiceProvider = GetAesCryptoServiceProvider())
            {
                // Reverses GetEncryptedValue. The stored text is decoded from Base64, so a value
                // that was never stored encrypted throws FormatException here. Being internal, the
                // method can also be called from elsewhere in the assembly.
                var theClearTextFieldValue = Utility.TELNEREX_AesDecryptStringFromBytes(Convert.FromBase64String(theFieldValue.ToString()),
                    theAesCryptoServiceProvider.Key, theAesCryptoServiceProvider.IV);

                return theClearTextFieldValue;
            }
        }

        #endregion

        #region EndPoints
        /// <summary>
        /// Instance members can be called by a client holding a reference to this
        /// MarshalByRefObject across an application-domain boundary. This one forwards to the
        /// static GetServerDate with no transaction.
        /// </summary>
        public Boolean GetEndpointServerDate(out Nullable<DateTime> theServerDate, out ErrorMessage theErrorMessage)
        {
            if (!GetServerDate(out theServerDate, null, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        // Endpoints run only the SDK's own statements: a name that is not one is refused.
        private bool IsInternalStatement(string theStatementName)
        {
            Boolean IsInternal = false;
            try
            {
                // The internal GetCustomStatement records this assembly as the caller, so only
                // resources in the custom core assembly or in this assembly count. Any exception,
                // such as one from a name shorter than four characters, is treated as not
                // internal.
                GetCustomStatement(theStatementName, out IsInternal);
            }
            catch
            {
                IsInternal = false;
            }
            return IsInternal;
        }

        /// <summary>
        /// Each SortedList entry becomes an untyped parameter: the key's string form is the name
        /// and must include the '@' prefix, and the value is passed as it is.
        /// </summary>
        public Boolean ReadEndpointCustomTable(string theStatementName, SortedList theParameters, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            if (!IsInternalStatement(theStatementName))
            {
                theDataTable = null;
                theErrorMessage = new ErrorMessage("Statement non trovato: " + theStatementName);
                return false;
            }
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();
            for (int i = 0; i < theParameters.Count; i++)
            {
                TheSqlParameters.Add(new SqlParameter(theParameters.GetKey(i).ToString(), theParameters.GetByIndex(i)));
            }

            // Runs with no transaction, on the configured connection; ReadCustomTable resolves the
            // statement a second time.
            if (!ReadCustomTable(theStatementName, TheSqlParameters, null, out theDataTable, out theErrorMessage))
            {
                return false;
            }

            return true;
        }

        public bool ReadEndpointCustomTableWithPaging(string theStatementName, SortedList theParameters, int thePageLength, int theFirstRowIndex, out int theRowCount, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // Applies the same check and parameter conversion as ReadEndpointCustomTable. The
            // converted list is created anew for each call, so the @PAGE and @FIRST entries that
            // paging appends never reach the caller.
            if (!IsInternalStatement(theStatementName))
            {
                theRowCount = 0;
                theDataTable = null;
                theErrorMessage = new ErrorMessage("Statement non trovato: " + theStatementName);
                return false;
            }
            List<SqlParameter> TheSqlParameters = new List<SqlParameter>();
            for (int i = 0; i < theParameters.Count; i++)
            {
                TheSqlParameters.Add(new SqlParameter(theParameters.GetKey(i).ToString(), theParameters.GetByIndex(i)));
            }

            if (!ReadCustomTableWithPaging(theStatementName, TheSqlParameters, null, Assembly.GetCallingAssembly(), thePageLength, theFirstRowIndex, out theRowCount, out theDataTable, out theErrorMessage))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region SQL Script
        /// <summary>
        /// Runs a script containing GO separators against the given connection string, with all
        /// batches in one transaction. Either every batch is committed, or the first failure rolls
        /// back all of them and false is returned. These commands bypass CommandExecution, so they
        /// are neither traced nor logged.
        /// </summary>
        public static bool ExecuteScript(string theScript, string theConnectionString, out ErrorMessage theErrorMessage)
        {
            try
            {
                // GO is a client-side batch separator, not T-SQL, so the script is split on lines
                // that hold only GO, in any case and with surrounding whitespace; Multiline makes
                // ^ and $ match at each line. Example: "CREATE TABLE A(X int)", "GO", "INSERT A
                // VALUES (1)", "go" on four lines yields two batches. A line such as "GO 5" does
                // not match and stays in the text.
                var regex = new System.Text.RegularExpressions.Regex("^\\s*GO\\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string[] sqlCommands = regex.Split(theScript);
                var cnn = new SqlConnection(theConnectionString);
                try
                {
                    cnn.Open();

                    SqlTransaction trans = cnn.BeginTransaction();
                    try
                    {
                        foreach (string sqlCommand in sqlCommands)
                        {
                            // Empty pieces, such as the one after a final GO, are skipped.
                            if (sqlCommand.Trim() != "")
                            {
                                var cmd = new SqlCommand(sqlCommand, cnn, trans);
                                // Each batch has its own two-minute timeout, so the whole script
                                // may run longer than that.
                                cmd.CommandTimeout = 120;
                                cmd.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();
                        theErrorMessage = null;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Closing also rolls back any transaction still pending, for example when
                    // Rollback itself threw.
                    if (cnn != null && cnn.State == ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
        #endregion


        #region "Logging"

        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverLogSqlCall.txt
        /// </externaldocumentation>
        private static Boolean LogSqlCall(SqlCommand theSqlCommand, DateTime theDataPreExecute, DateTime theDataPostExecute, Int32 theRowAffected, out String theErrorMessage)
        {
            // Returns true without logging when SQL logging is off, or when a current application
            // exists and its ERPClientType is not "WindowsClient"; with no current application, it
            // goes on to log. A false result makes CommandExecution abort with an exception.
            try
            {
                                
                if (!TraceManager.TELNEREXSqlLoggingIsActivated)
                {
                    theErrorMessage = null;
                    return true;
                }

                if (BoundApplication.Current != null && BoundApplication.Current.ERPClientType != "WindowsClient")
                {
                    theErrorMessage = null;
                    return true;
                }

                theErrorMessage = null;
                String TheSqlParametersInput = null;
                String TheSqlParametersOutput = null;

                // Input and output values are flattened into "name=value" pairs joined by ';',
                // with null and DBNull written as NULL, e.g. "@ID_______RGD=x;@NAME=NULL".
                // Parameters of other directions, such as InputOutput and ReturnValue, are left
                // out. Encrypted fields appear in their Base64 form, because encryption happened
                // while the parameters were prepared.
                foreach (SqlParameter TheSqlParameter in theSqlCommand.Parameters)
                {
                    String TheParameterName = TheSqlParameter.ParameterName;
                    String TheParameterValue = (TheSqlParameter.Value == System.DBNull.Value || TheSqlParameter.Value == null) ? "NULL" : TheSqlParameter.Value.ToString();

                    if (TheSqlParameter.Direction == System.Data.ParameterDirection.Input)
                    {
                        TheSqlParametersInput += (TheSqlParametersInput == null ? "" : ";") + TheParameterName + "=" + TheParameterValue;
                    }
                    else if (TheSqlParameter.Direction == System.Data.ParameterDirection.Output)
                    {
                        TheSqlParametersOutput += (TheSqlParametersOutput == null ? "" : ";") + TheParameterName + "=" + TheParameterValue;
                    }
                }

                var ProfilingInfo = new ProfilingCallInfo();
                // Duration is the wall-clock gap between the two DateTime.Now readings, in whole
                // milliseconds; the cast drops fractions.
                ProfilingInfo.Duration = (Int64)theDataPostExecute.Subtract(theDataPreExecute).TotalMilliseconds;
                ProfilingInfo.RowAffected = theRowAffected;
                ProfilingInfo.Date = theDataPreExecute;
                ProfilingInfo.Text = theSqlCommand.CommandText;
                ProfilingInfo.Input = TheSqlParametersInput;
                ProfilingInfo.Output = TheSqlParametersOutput;

                if (!ProfilingClient.TELNEREXLogSqlCall(ProfilingInfo, out theErrorMessage))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception during logging is returned as a message instead of being thrown,
                // leaving CommandExecution to decide how to fail.
                theErrorMessage = ex.Message;
                return false;
                
            }
        }

        #endregion


        #region TELNEREX - Common

        /// <summary>
        /// Restituisce la stringa costruita in base al tipo dell'oggetto passato per valore
        /// </summary>
        /// <param name="theParameterName"></param>
        /// <param name="theValue"></param>
        /// <returns></returns>
        /// <externaldocumentation>
        /// documentation/Platform/SqlServerDriverGetTypedParameter.txt
        /// </externaldocumentation>
        public static SqlParameter GetTypedParameter(string theParameterName, object theValue)
        {
            // Types a parameter from the CLR type of its value: Int64 to BigInt, Int16 and Int32
            // to Int, Boolean to Bit, String to varchar(max), DateTime to datetime2 of size 7,
            // Decimal to decimal(19, 6), and byte arrays to varbinary(max). Null and DBNull become
            // an untyped NULL. Any other type, such as Guid or Double, throws
            // InvalidDataException.
            SqlParameter TheSqlParameter = new SqlParameter();
            TheSqlParameter.ParameterName = theParameterName;
            
            if (theValue == null)
            {
                TheSqlParameter.Value = DBNull.Value;
            }
            else if (theValue == System.DBNull.Value)
            {
                TheSqlParameter.Value = theValue;
            }
            else
            {
                // Determino il tipo e setto
                switch (theValue.GetType().FullName.ToString())
                {                    
                    case "System.Int64":
                        TheSqlParameter.SqlDbType = SqlDbType.BigInt;
                        break;
                    case "System.Int16":
                    case "System.Int32":
                        TheSqlParameter.SqlDbType = SqlDbType.Int;
                        break;
                    case "System.Boolean":
                        TheSqlParameter.SqlDbType = SqlDbType.Bit;
                        break;
                    case "System.String":
                        TheSqlParameter.Size = -1;
                        TheSqlParameter.SqlDbType = SqlDbType.VarChar;
                        break;
                    case "System.DateTime":
                    case "System.Nullable`1[System.DateTime]":
                        TheSqlParameter.SqlDbType = SqlDbType.DateTime2;
                        TheSqlParameter.Size = 7;
                        break;
                    case "System.Decimal":
                        // decimal(19, 6) leaves 13 digits before the decimal point; for example,
                        // 1234567.891234 fits.
                        TheSqlParameter.Precision = 19;
                        TheSqlParameter.Scale = 6;
                        TheSqlParameter.SqlDbType = SqlDbType.Decimal;
                        break;
                    case "System.Byte[]":
                        TheSqlParameter.Size=-1;
                        TheSqlParameter.SqlDbType = SqlDbType.VarBinary;
                        break;
                    default:
                        throw new InvalidDataException("Tipo parametro non previsto");
                }
                TheSqlParameter.Value = theValue;
            }

            return TheSqlParameter;
        }
        #endregion

        /// <summary>
        /// Handle di un database configurato
        /// </summary>
        public class DatabaseHandle
        {
            /// <summary>
            /// The default handle's Code names the plain "ConnectionString" app setting;
            /// GetDatabases builds the other handles from keys with the "ConnectionString_" prefix.
            /// </summary>
            public const String DEFAULT_DATABASE_HANDLE_NAME = "Predefinito";
            public const String DEFAULT_DATABASE_HANDLE_CODE = "ConnectionString";

            /// <summary>
            /// Name is for display. Code is the appSettings key that GetConnectionString reads when
            /// no base string is set.
            /// </summary>
            private String ourName;
            private String ourCode;

            public String Name
            {
                get
                {
                    return ourName;
                }
                set
                {
                    ourName = value;
                }
            }

            public String Code
            {
                get
                {
                    return ourCode;
                }
                set
                {
                    ourCode = value;
                }
            }

            public DatabaseHandle(String theName, String theCode)
            {
                ourCode = theCode;
                ourName = theName;
            }

            /// <summary>
            /// Returning the name means a list of handles shows their names wherever it is
            /// displayed as text.
            /// </summary>
            public override String ToString()
            {
                return ourName;
            }
        }
    }
}
