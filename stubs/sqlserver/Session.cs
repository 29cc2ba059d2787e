// Stand-in for SQL Server (not the real server): one client connection. It answers pre-login, login,
// SQL batches, RPC (sp_executesql), transaction manager requests and attentions, and runs each T-SQL
// statement on its own PostgreSQL connection: variables and control flow here, the SQL in PostgreSQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    /// <summary>A T-SQL variable or parameter: its type and value.</summary>
    public sealed class Variable
    {
        public SqlType Type;
        public object Value = DBNull.Value;
        public bool IsOutput;
        public string Name;
    }

    /// <summary>One TDS client connection and its PostgreSQL connection.</summary>
    public sealed class Session
    {
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

        private static readonly ConcurrentDictionary<(uint, short), (string Type, string Name)> ourColumns = new ConcurrentDictionary<(uint, short), (string, string)>();
        private static readonly ConcurrentDictionary<uint, bool> ourLoadedTables = new ConcurrentDictionary<uint, bool>();
        private static readonly ConcurrentDictionary<string, string> ourIdentities = new ConcurrentDictionary<string, string>();
        private static int ourTransactionIds;

        private readonly Settings ourSettings;
        private readonly TcpClient ourClient;
        private readonly TdsStream ourTds;
        private readonly BlockingCollection<TdsMessage> ourQueue = new BlockingCollection<TdsMessage>();
        private NpgsqlConnection ourDatabase;
        private volatile NpgsqlCommand ourCommand;
        private int ourAttentions;
        private int ourTransactionCount;
        private long ourTransactionId;
        private bool ourNoCount;
        private object ourLastIdentity = DBNull.Value;
        private long ourRowCount;
        private int ourPacketSize;
        private bool ourSavepoint;

        public Session(Settings theSettings, TcpClient theClient)
        {
            ourSettings = theSettings;
            ourClient = theClient;
            ourTds = new TdsStream(theClient.GetStream());
        }

        /// <summary>Serves the connection until the client closes it.</summary>
        public void Run()
        {
            var aReader = new Thread(ReadLoop) { IsBackground = true };
            aReader.Start();
            try
            {
                foreach (var aMessage in ourQueue.GetConsumingEnumerable())
                {
                    if (aMessage.Type == 6) { Acknowledge(null); continue; }
                    var aResponse = new TokenWriter();
                    try
                    {
                        if ((aMessage.Status & 0x08) != 0) Reset();
                        switch (aMessage.Type)
                        {
                            case 18: Prelogin(aResponse); break;
                            case 16: if (!Login(aMessage.Data, aResponse)) { Send(aResponse); return; } break;
                            case 1: Batch(aMessage.Data, aResponse); break;
                            case 3: Rpc(aMessage.Data, aResponse); break;
                            case 14: TransactionRequest(aMessage.Data, aResponse); break;
                            default: throw new SqlError(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect.", 20);
                        }
                    }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        Error(aResponse, ex as SqlError ?? Map(ex));
                        aResponse.Done(0xFD, DoneError, 0, 0);
                    }
                    if (!Acknowledge(aResponse)) Send(aResponse);
                    if (ourPacketSize > 0) { ourTds.PacketSize = ourPacketSize; ourPacketSize = 0; }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException) { }
            finally
            {
                ourDatabase?.Dispose();
                ourClient.Dispose();
            }
        }

        private void ReadLoop()
        {
            try
            {
                for (TdsMessage aMessage; (aMessage = ourTds.Read()) != null;)
                {
                    if (aMessage.Type == 6)
                    {
                        Interlocked.Increment(ref ourAttentions);
                        if (Program.Trace) Console.WriteLine("attention, cancelling " + ourCommand?.CommandText);
                        try { ourCommand?.Cancel(); } catch (Exception ex) { if (Program.Trace) Console.WriteLine(ex.Message); }
                    }
                    ourQueue.Add(aMessage);
                }
            }
            catch (Exception) { }
            ourQueue.CompleteAdding();
        }

        /// <summary>Answers a pending attention: ends the response (if any) with DONE(ATTN).</summary>
        private bool Acknowledge(TokenWriter theResponse)
        {
            if (Interlocked.CompareExchange(ref ourAttentions, 0, 0) == 0) return false;
            Interlocked.Decrement(ref ourAttentions);
            var aResponse = theResponse ?? new TokenWriter();
            aResponse.Done(0xFD, DoneAttention, 0, 0);
            Send(aResponse);
            return true;
        }

        private void Send(TokenWriter theResponse) => ourTds.Write(4, theResponse.ToArray());

        private void Reset()
        {
            if (ourTransactionCount > 0) Run("ROLLBACK");
            ourTransactionCount = 0;
            ourNoCount = false;
        }

        private void Prelogin(TokenWriter theResponse)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
            byte[][] anOptions = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var anOut = theResponse.Out;
            int anOffset = anOptions.Length * 5 + 1;
            for (int i = 0; i < anOptions.Length; i++)
            {
                anOut.Write((byte)i);
                anOut.Write((byte)(anOffset >> 8)); anOut.Write((byte)anOffset);
                anOut.Write((byte)(anOptions[i].Length >> 8)); anOut.Write((byte)anOptions[i].Length);
                anOffset += anOptions[i].Length;
            }
            anOut.Write((byte)0xFF);
            foreach (var anOption in anOptions) anOut.Write(anOption);
        }

        private bool Login(byte[] theData, TokenWriter theResponse)
        {
            string Text(int theOffset)
            {
                int aStart = BitConverter.ToUInt16(theData, theOffset), aLength = BitConverter.ToUInt16(theData, theOffset + 2);
                return Encoding.Unicode.GetString(theData, aStart, aLength * 2);
            }
            int aPacketSize = BitConverter.ToInt32(theData, 8);
            string aUser = Text(40), aDatabase = Text(68);
            int aPasswordStart = BitConverter.ToUInt16(theData, 44), aPasswordLength = BitConverter.ToUInt16(theData, 46) * 2;
            var aPassword = new byte[aPasswordLength];
            for (int i = 0; i < aPasswordLength; i++)
            {
                int b = theData[aPasswordStart + i] ^ 0xA5;
                aPassword[i] = (byte)((b << 4) | (b >> 4));
            }
            // One login is accepted, the user name compared with Settings.Login and the decoded
            // password with Settings.Password, instead of SQL Server's own logins or Windows
            // authentication.
            if (aUser != ourSettings.Login || Encoding.Unicode.GetString(aPassword) != ourSettings.Password)
            {
                Error(theResponse, new SqlError(18456, "Login failed for user '" + aUser + "'.", 14));
                theResponse.Done(0xFD, DoneError, 0, 0);
                return false;
            }
            // An empty database name takes the configured Database, where SQL Server would use the
            // login's default database; the name is lower-cased before PostgreSQL sees it.
            if (aDatabase == "") aDatabase = ourSettings.Database;
            try
            {
                var aBuilder = new NpgsqlConnectionStringBuilder(ourSettings.Postgres) { Database = aDatabase.ToLowerInvariant(), Pooling = false, IncludeErrorDetail = true };
                ourDatabase = new NpgsqlConnection(aBuilder.ConnectionString);
                ourDatabase.Open();
            }
            catch (Exception ex)
            {
                Error(theResponse, new SqlError(4060, "Cannot open database \"" + aDatabase + "\" requested by the login. The login failed. (" + ex.Message + ")", 11));
                theResponse.Done(0xFD, DoneError, 0, 0);
                return false;
            }
            theResponse.EnvChange(1, aDatabase, "master");
            theResponse.EnvChange(7, SqlType.Collation, new byte[0]);
            var anAck = new TokenWriter();
            anAck.Out.Write((byte)1);
            anAck.Out.Write(new byte[] { 0x74, 0, 0, 4 });
            anAck.BVarChar("Microsoft SQL Server");
            anAck.Out.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            var anAckBytes = anAck.ToArray();
            theResponse.Out.Write((byte)0xAD);
            theResponse.Out.Write((ushort)anAckBytes.Length);
            theResponse.Out.Write(anAckBytes);
            theResponse.EnvChange(4, aPacketSize.ToString(), "4096");
            theResponse.Done(0xFD, 0, 0, 0);
            ourPacketSize = aPacketSize;
            return true;
        }

        private static int SkipHeaders(byte[] theData) => BitConverter.ToInt32(theData, 0);

        private void Batch(byte[] theData, TokenWriter theResponse)
        {
            int aStart = SkipHeaders(theData);
            string aText = Encoding.Unicode.GetString(theData, aStart, theData.Length - aStart);
            bool isOk = Execute(aText, new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase), theResponse, 0xFD);
            theResponse.Done(0xFD, isOk ? (ushort)0 : DoneError, 0, 0);
        }

        private void Rpc(byte[] theData, TokenWriter theResponse)
        {
            var aReader = new BinaryReader(new MemoryStream(theData));
            aReader.BaseStream.Position = SkipHeaders(theData);
            int aNameLength = aReader.ReadUInt16();
            string aProcedure = aNameLength == 0xFFFF ? "#" + aReader.ReadUInt16() : Encoding.Unicode.GetString(aReader.ReadBytes(aNameLength * 2));
            aReader.ReadUInt16();
            var aParameters = new List<Variable>();
            while (aReader.BaseStream.Position < theData.Length)
            {
                string aName = Encoding.Unicode.GetString(aReader.ReadBytes(aReader.ReadByte() * 2));
                byte aStatus = aReader.ReadByte();
                var aType = SqlType.ReadTypeInfo(aReader);
                aParameters.Add(new Variable { Name = aName, Type = aType, Value = aType.ReadValue(aReader), IsOutput = (aStatus & 1) != 0 });
            }
            // Only sp_executesql, by name or as procedure id 10, is served; every other RPC,
            // including procedures SQL Server would have, gives error 2812.
            if (aProcedure != "#10" && !aProcedure.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                throw new SqlError(2812, "Could not find stored procedure '" + aProcedure + "'.");
            var aVariables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
            foreach (var aParameter in aParameters.Skip(2)) aVariables[aParameter.Name] = aParameter;
            bool isOk = Execute(aParameters[0].Value as string ?? "", aVariables, theResponse, 0xFF);
            theResponse.Out.Write((byte)0x79);
            theResponse.Out.Write(0);
            if (isOk)
            {
                for (int i = 2; i < aParameters.Count; i++)
                {
                    var aParameter = aParameters[i];
                    if (!aParameter.IsOutput) continue;
                    theResponse.Out.Write((byte)0xAC);
                    theResponse.Out.Write((ushort)i);
                    theResponse.BVarChar(aParameter.Name);
                    theResponse.Out.Write((byte)1);
                    theResponse.Out.Write(0);
                    theResponse.Out.Write((ushort)0x0009);
                    aParameter.Type.WriteTypeInfo(theResponse.Out);
                    aParameter.Type.WriteValue(theResponse.Out, aParameter.Value);
                }
            }
            theResponse.Done(0xFE, isOk ? (ushort)0 : DoneError, 0, 0);
        }

        private void TransactionRequest(byte[] theData, TokenWriter theResponse)
        {
            int aPosition = SkipHeaders(theData);
            int aRequest = BitConverter.ToUInt16(theData, aPosition);
            switch (aRequest)
            {
                case 5: Begin(theResponse, theData[aPosition + 2]); break;
                case 7: Commit(theResponse); break;
                case 8: Rollback(theResponse); break;
                case 9: Run("SAVEPOINT " + Translator.Quote(Encoding.Unicode.GetString(theData, aPosition + 3, theData[aPosition + 2] * 2))); break;
                // Only begin, commit, rollback and save requests are served; other transaction
                // manager requests, such as those for distributed transactions, give error 3921
                // here.
                default: throw new SqlError(3921, "Cannot get a transaction token if there is no transaction active. Reissue the statement after a transaction has been started.");
            }
            theResponse.Done(0xFD, 0, 0, 0);
        }

        /// <summary>
        /// PostgreSQL runs READ UNCOMMITTED as READ COMMITTED, so the dirty reads SQL Server allows
        /// at that level never happen; the last entry serves SNAPSHOT as REPEATABLE READ.
        /// </summary>
        private static readonly string[] ourIsolationLevels = { null, "READ UNCOMMITTED", "READ COMMITTED", "REPEATABLE READ", "SERIALIZABLE", "REPEATABLE READ" };

        private void Begin(TokenWriter theResponse, int theIsolationLevel)
        {
            if (ourTransactionCount++ > 0) return;
            var aLevel = theIsolationLevel > 0 && theIsolationLevel < ourIsolationLevels.Length ? " ISOLATION LEVEL " + ourIsolationLevels[theIsolationLevel] : "";
            Run("BEGIN" + aLevel);
            ourTransactionId = Interlocked.Increment(ref ourTransactionIds);
            theResponse.EnvChange(8, BitConverter.GetBytes(ourTransactionId), new byte[0]);
        }

        private void Commit(TokenWriter theResponse)
        {
            if (ourTransactionCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--ourTransactionCount > 0) return;
            Run("COMMIT");
            ourSavepoint = false;
            theResponse.EnvChange(9, new byte[0], BitConverter.GetBytes(ourTransactionId));
        }

        private void Rollback(TokenWriter theResponse)
        {
            if (ourTransactionCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            ourTransactionCount = 0;
            ourSavepoint = false;
            Run("ROLLBACK");
            theResponse.EnvChange(10, new byte[0], BitConverter.GetBytes(ourTransactionId));
        }

        private void Run(string theSql)
        {
            using var aCommand = new NpgsqlCommand(theSql, ourDatabase);
            aCommand.ExecuteNonQuery();
        }

        private static void Error(TokenWriter theResponse, SqlError theError)
        {
            theResponse.Message(theError.Class > 10 ? (byte)0xAA : (byte)0xAB, theError.Number, theError.Class, theError.Message, "127.0.0.1", 1);
        }

        /// <summary>Runs a T-SQL batch; false when it stopped at an error (already written).</summary>
        private bool Execute(string theText, Dictionary<string, Variable> theVariables, TokenWriter theResponse, byte theDoneToken)
        {
            var aParser = new TSql160Parser(true);
            var aScript = aParser.Parse(new StringReader(theText), out IList<ParseError> anErrors);
            if (anErrors.Count > 0)
            {
                Error(theResponse, new SqlError(102, anErrors[0].Message, 15));
                return false;
            }
            // an error undoes the batch, not the transaction: PostgreSQL would refuse every later statement of it
            ourSavepoint = ourTransactionCount > 0;
            // @@IDENTITY is cleared at the start of each batch here, whereas SQL Server keeps it
            // for the whole session until the next identity insert.
            ourLastIdentity = DBNull.Value;
            if (ourSavepoint) Run("SAVEPOINT tsql_batch");
            var aBatch = new BatchRun(this, aScript, theVariables, theResponse, theDoneToken);
            try
            {
                foreach (var aPart in ((TSqlScript)aScript).Batches)
                    foreach (var aStatement in aPart.Statements) aBatch.Statement(aStatement);
                if (ourSavepoint) Run("RELEASE SAVEPOINT tsql_batch");
                return true;
            }
            catch (ReturnException) { return true; }
            catch (Exception ex) when (ex is SqlError || ex is PostgresException || ex is NpgsqlException || ex is InvalidCastException)
            {
                // Any error stops the rest of the batch here, while SQL Server with XACT_ABORT off
                // goes on with the batch after statement-level errors such as a key or constraint
                // violation.
                var anError = ex as SqlError ?? Map(ex);
                if (ex is PostgresException aPg && (aPg.SqlState == "40P01" || aPg.SqlState == "40001") && ourTransactionCount > 0)
                {
                    Rollback(theResponse);
                }
                else if (ourSavepoint)
                {
                    try { Run("ROLLBACK TO SAVEPOINT tsql_batch"); } catch (PostgresException) { }
                }
                if (Volatile.Read(ref ourAttentions) == 0) Error(theResponse, anError);
                return false;
            }
        }

        private sealed class ReturnException : Exception { }

        /// <summary>A PostgreSQL error as SQL Server numbers and words it.</summary>
        private static SqlError Map(Exception theException)
        {
            if (!(theException is PostgresException anError)) return new SqlError(50000, theException.Message);
            string aWhat = anError.ConstraintName ?? anError.TableName ?? "";
            var aQuoted = System.Text.RegularExpressions.Regex.Match(anError.MessageText, "\"([^\"]*)\"").Groups[1].Value;
            switch (anError.SqlState)
            {
                case "23505": return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint '" + aWhat + "'. Cannot insert duplicate key in object '" + anError.TableName + "'. " + anError.Detail, 14);
                case "23503": return new SqlError(547, "The statement conflicted with the FOREIGN KEY constraint \"" + aWhat + "\". " + anError.Detail);
                case "23502": return new SqlError(515, "Cannot insert the value NULL into column '" + anError.ColumnName + "', table '" + anError.TableName + "'; column does not allow nulls. INSERT fails.");
                case "23514": return new SqlError(547, "The statement conflicted with the CHECK constraint \"" + aWhat + "\".");
                case "42P01": return new SqlError(208, "Invalid object name '" + aQuoted + "'.");
                case "42703": return new SqlError(207, "Invalid column name '" + aQuoted + "'.");
                case "42883": return new SqlError(195, "Not a recognized built-in function name or operator. " + anError.MessageText, 15);
                case "42601": return new SqlError(102, "Incorrect syntax. " + anError.MessageText, 15);
                case "42P07": return new SqlError(2714, "There is already an object named '" + aQuoted + "' in the database.");
                case "22P02": case "22007": case "22008": return new SqlError(245, "Conversion failed. " + anError.MessageText);
                case "22001": return new SqlError(8152, "String or binary data would be truncated.");
                case "22003": return new SqlError(8115, "Arithmetic overflow error. " + anError.MessageText);
                case "22012": return new SqlError(8134, "Divide by zero error encountered.");
                case "40P01": case "40001": return new SqlError(1205, "Transaction was deadlocked on lock resources with another process and has been chosen as the deadlock victim. Rerun the transaction.", 13);
                case "57014": return new SqlError(3617, "The query was cancelled.");
                default: return new SqlError(50000, anError.MessageText);
            }
        }

        /// <summary>The statements of one batch, with its variables.</summary>
        private sealed class BatchRun
        {
            private readonly Session ourSession;
            private readonly Translator ourTranslator;
            private readonly Dictionary<string, Variable> ourVariables;
            private readonly TokenWriter ourResponse;
            private readonly byte ourDoneToken;
            private List<object> ourValues;

            public BatchRun(Session theSession, TSqlFragment theScript, Dictionary<string, Variable> theVariables, TokenWriter theResponse, byte theDoneToken)
            {
                ourSession = theSession;
                ourVariables = theVariables;
                ourResponse = theResponse;
                ourDoneToken = theDoneToken;
                ourTranslator = new Translator(theScript, Parameter);
            }

            /// <summary>The positional parameter ($n) that carries a variable's value in the statement being written.</summary>
            private int Parameter(string theName)
            {
                object aValue;
                switch (theName.ToUpperInvariant())
                {
                    case "@@IDENTITY": aValue = ourSession.ourLastIdentity; break;
                    case "@@ROWCOUNT": aValue = (int)ourSession.ourRowCount; break;
                    case "@@TRANCOUNT": aValue = ourSession.ourTransactionCount; break;
                    // @@SPID gives the PostgreSQL backend process id of this session's connection,
                    // not a SQL Server session id.
                    case "@@SPID": aValue = ourSession.ourDatabase.ProcessID; break;
                    // @@ERROR is always 0, unlike SQL Server, where it holds the error number of
                    // the last statement.
                    case "@@ERROR": aValue = 0; break;
                    // @@VERSION and @@SERVERNAME give fixed texts here rather than SQL Server's
                    // version string and the server's name.
                    case "@@VERSION": aValue = "Microsoft SQL Server (stand-in on " + ourSession.ourDatabase.PostgreSqlVersion + ")"; break;
                    case "@@SERVERNAME": aValue = "127.0.0.1"; break;
                    case "SYSTEM_USER": aValue = ourSession.ourSettings.Login; break;
                    default:
                        if (!ourVariables.TryGetValue(theName, out var aVariable)) throw new SqlError(137, "Must declare the scalar variable \"" + theName + "\".", 15);
                        aValue = aVariable;
                        break;
                }
                ourValues.Add(aValue);
                return ourValues.Count;
            }

            private NpgsqlCommand Command(Func<string> theText, bool theUntyped = true)
            {
                ourValues = new List<object>();
                var aCommand = new NpgsqlCommand(theText(), ourSession.ourDatabase) { CommandTimeout = 0 };
                foreach (var aValue in ourValues)
                    aCommand.Parameters.Add(aValue is Variable aVariable ? Typed(aVariable, theUntyped) : new NpgsqlParameter { Value = aValue ?? DBNull.Value });
                if (Program.Trace)
                    Console.WriteLine("[" + ourSession.ourDatabase.ProcessID + "] " + aCommand.CommandText + string.Concat(aCommand.Parameters.Select(p => " | " + p.NpgsqlDbType + " " + p.Value)));
                return aCommand;
            }

            private static NpgsqlParameter Typed(Variable theVariable, bool theUntyped)
            {
                var aValue = theVariable.Type.Convert(theVariable.Value);
                var aType = theVariable.Type;
                NpgsqlDbType aDbType;
                switch (aType.Code)
                {
                    case 0x26: aDbType = aType.MaxLength == 8 ? NpgsqlDbType.Bigint : aType.MaxLength == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint; if (aValue is byte b) aValue = (short)b; break;
                    case 0x68: aDbType = NpgsqlDbType.Boolean; break;
                    case 0x6D: aDbType = aType.MaxLength == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double; if (aValue is double d && aType.MaxLength == 4) aValue = (float)d; break;
                    case 0x6A: case 0x6E: aDbType = NpgsqlDbType.Numeric; break;
                    case 0x6F: case 0x2A: aDbType = NpgsqlDbType.Timestamp; if (aValue is DateTime t) aValue = DateTime.SpecifyKind(t, DateTimeKind.Unspecified); break;
                    case 0x28: aDbType = NpgsqlDbType.Date; break;
                    case 0x29: aDbType = NpgsqlDbType.Time; break;
                    case 0x2B: aDbType = NpgsqlDbType.TimestampTz; if (aValue is DateTimeOffset o) aValue = o.ToUniversalTime(); break;
                    case 0x24: aDbType = NpgsqlDbType.Uuid; break;
                    case 0xA5: case 0xAD: case 0x22: aDbType = NpgsqlDbType.Bytea; break;
                    default: aDbType = theUntyped ? NpgsqlDbType.Unknown : NpgsqlDbType.Text; break;
                }
                return new NpgsqlParameter { NpgsqlDbType = aDbType, Value = aValue };
            }

            /// <summary>Runs a command; where PostgreSQL cannot type an untyped text parameter, again with text parameters.</summary>
            private T Run<T>(Func<string> theText, Func<NpgsqlCommand, T> theRun)
            {
                var aCommand = Command(theText);
                try
                {
                    ourSession.ourCommand = aCommand;
                    return theRun(aCommand);
                }
                catch (PostgresException ex) when (ex.SqlState == "42P18" || ex.SqlState == "42725")
                {
                    aCommand = Command(theText, false);
                    ourSession.ourCommand = aCommand;
                    return theRun(aCommand);
                }
                finally
                {
                    ourSession.ourCommand = null;
                    aCommand.Dispose();
                }
            }

            private void Done(ushort theCommand, long theCount)
            {
                ourSession.ourRowCount = theCount;
                bool isCounted = !ourSession.ourNoCount && theCount >= 0;
                ourResponse.Done(ourDoneToken, (ushort)(DoneMore | (isCounted ? DoneCount : 0)), theCommand, Math.Max(theCount, 0));
            }

            private object Scalar(ScalarExpression theExpression) =>
                Run(() => "SELECT " + ourTranslator.Emit(theExpression), c => c.ExecuteScalar() ?? DBNull.Value);

            private bool Test(BooleanExpression thePredicate) =>
                Convert.ToInt32(Run(() => "SELECT CASE WHEN " + ourTranslator.Emit(thePredicate) + " THEN 1 ELSE 0 END", c => c.ExecuteScalar())) == 1;

            private void Assign(string theName, object theValue)
            {
                if (!ourVariables.TryGetValue(theName, out var aVariable)) throw new SqlError(137, "Must declare the scalar variable \"" + theName + "\".", 15);
                aVariable.Value = aVariable.Type.Convert(theValue);
            }

            public void Statement(TSqlStatement theStatement)
            {
                switch (theStatement)
                {
                    case DeclareVariableStatement aDeclare:
                        foreach (var anElement in aDeclare.Declarations)
                        {
                            var (aName, anArg1, anArg2) = Translator.TypeName(anElement.DataType);
                            var aVariable = new Variable { Name = anElement.VariableName.Value, Type = SqlType.FromName(aName, anArg1, anArg2) };
                            ourVariables[aVariable.Name] = aVariable;
                            if (anElement.Value != null) aVariable.Value = aVariable.Type.Convert(Scalar(anElement.Value));
                        }
                        break;
                    case SetVariableStatement aSet:
                        Assign(aSet.Variable.Name, aSet.Expression is VariableReference aReference && ourVariables.TryGetValue(aReference.Name, out var aSource)
                            ? aSource.Value : Scalar(aSet.Expression));
                        break;
                    case SelectStatement aSelect when aSelect.QueryExpression is QuerySpecification aQuery && aQuery.SelectElements.Count > 0 && aQuery.SelectElements[0] is SelectSetVariable:
                    {
                        var aTargets = aQuery.SelectElements.Cast<SelectSetVariable>().Select(e => e.Variable.Name).ToList();
                        long aCount = Run(() => ourTranslator.AssignmentQuery(aQuery), c =>
                        {
                            long n = 0;
                            using var aReader = c.ExecuteReader();
                            while (aReader.Read())
                            {
                                n++;
                                for (int i = 0; i < aTargets.Count; i++) Assign(aTargets[i], aReader.GetValue(i));
                            }
                            return n;
                        });
                        Done(CmdSelect, aCount);
                        break;
                    }
                    case SelectStatement aSelect: Results(aSelect); break;
                    case InsertStatement anInsert: Insert(anInsert); break;
                    case UpdateStatement anUpdate: Done(CmdUpdate, Run(() => ourTranslator.Emit(anUpdate), c => (long)c.ExecuteNonQuery())); break;
                    case DeleteStatement aDelete: Done(CmdDelete, Run(() => ourTranslator.Emit(aDelete), c => (long)c.ExecuteNonQuery())); break;
                    case IfStatement anIf:
                        if (Test(anIf.Predicate)) Statement(anIf.ThenStatement);
                        else if (anIf.ElseStatement != null) Statement(anIf.ElseStatement);
                        break;
                    case WhileStatement aWhile:
                        while (Test(aWhile.Predicate))
                        {
                            try { Statement(aWhile.Statement); }
                            catch (BreakException anExit) { if (anExit.IsBreak) break; }
                        }
                        break;
                    case BreakStatement _: throw new BreakException { IsBreak = true };
                    case ContinueStatement _: throw new BreakException();
                    case BeginEndBlockStatement aBlock:
                        foreach (var aStatement in aBlock.StatementList.Statements) Statement(aStatement);
                        break;
                    case ReturnStatement _: throw new ReturnException();
                    case BeginTransactionStatement _: ourSession.Begin(ourResponse, 0); break;
                    case CommitTransactionStatement _: ourSession.Commit(ourResponse); break;
                    case RollbackTransactionStatement aRollback:
                        if (aRollback.Name != null && ourSession.ourTransactionCount > 0) ourSession.Run("ROLLBACK TO SAVEPOINT " + Translator.Quote(aRollback.Name.Value));
                        else ourSession.Rollback(ourResponse);
                        break;
                    case SaveTransactionStatement aSave: ourSession.Run("SAVEPOINT " + Translator.Quote(aSave.Name.Value)); break;
                    case PredicateSetStatement aPredicateSet:
                        if ((aPredicateSet.Options & SetOptions.NoCount) != 0) ourSession.ourNoCount = aPredicateSet.IsOn;
                        break;
                    case SetTransactionIsolationLevelStatement aLevel:
                        ourSession.Run("SET SESSION CHARACTERISTICS AS TRANSACTION ISOLATION LEVEL " + ourIsolationLevels[Math.Min((int)aLevel.Level, 4) == 0 ? 2 : aLevel.Level == IsolationLevel.Snapshot ? 5 : (int)aLevel.Level]);
                        break;
                    case TSqlStatement anOption when anOption is UseStatement || (anOption.GetType().Name.StartsWith("Set") && !(anOption is SetVariableStatement)):
                        break;  // USE and session options (DATEFORMAT, ROWCOUNT, ANSI_...) that PostgreSQL does not have
                    case PrintStatement aPrint:
                        ourResponse.Message(0xAB, 0, 0, SqlType.Text(Scalar(aPrint.Expression)), "127.0.0.1", 1);
                        break;
                    case RaiseErrorStatement aRaise:
                    {
                        var aSeverity = Convert.ToInt32(Scalar(aRaise.SecondParameter));
                        var aMessage = SqlType.Text(Scalar(aRaise.FirstParameter));
                        // Severity above 10 stops the batch with the class capped at 16, whereas
                        // SQL Server keeps the given severity and, outside TRY, goes on with the
                        // batch; the state and substitution arguments are not used, so the message
                        // goes out unformatted, and a message number is sent as its digits instead
                        // of the text SQL Server would look up.
                        if (aSeverity > 10) throw new SqlError(50000, aMessage, (byte)Math.Min(aSeverity, 16));
                        ourResponse.Message(0xAB, 50000, (byte)aSeverity, aMessage, "127.0.0.1", 1);
                        break;
                    }
                    case ThrowStatement aThrow when aThrow.ErrorNumber != null:
                        throw new SqlError(Convert.ToInt32(Scalar(aThrow.ErrorNumber)), SqlType.Text(Scalar(aThrow.Message)));
                    case CreateTableStatement aCreate:
                        foreach (var aText in ourTranslator.CreateTable(aCreate)) Run(() => aText, c => c.ExecuteNonQuery());
                        Forget();
                        break;
                    case CreateIndexStatement anIndex: Run(() => ourTranslator.CreateIndex(anIndex), c => c.ExecuteNonQuery()); break;
                    case FunctionStatementBody aFunction: Run(() => ourTranslator.CreateFunction(aFunction), c => c.ExecuteNonQuery()); break;
                    default:
                        Run(() => ourTranslator.Emit(theStatement), c => c.ExecuteNonQuery());
                        if (theStatement.GetType().Name.StartsWith("Alter") || theStatement.GetType().Name.StartsWith("Drop")) Forget();
                        break;
                }
            }

            private sealed class BreakException : Exception { public bool IsBreak; }

            private static void Forget()
            {
                ourColumns.Clear();
                ourLoadedTables.Clear();
                ourIdentities.Clear();
            }

            /// <summary>INSERT: with RETURNING of the table's identity column, for SCOPE_IDENTITY().</summary>
            private void Insert(InsertStatement theInsert)
            {
                string anIdentity = null;
                if (theInsert.InsertSpecification.Target is NamedTableReference aTable)
                {
                    string aName = Translator.Name(aTable.SchemaObject);
                    anIdentity = ourIdentities.GetOrAdd(aName, n =>
                    {
                        using var aCommand = new NpgsqlCommand("SELECT attname FROM pg_attribute WHERE attrelid = to_regclass($1) AND attidentity <> ''", ourSession.ourDatabase);
                        aCommand.Parameters.Add(new NpgsqlParameter { Value = n });
                        return aCommand.ExecuteScalar() as string ?? "";
                    });
                }
                if (string.IsNullOrEmpty(anIdentity))
                {
                    Done(CmdInsert, Run(() => ourTranslator.Emit(theInsert), c => (long)c.ExecuteNonQuery()));
                    return;
                }
                long aCount = Run(() => ourTranslator.Emit(theInsert) + " RETURNING " + Translator.Quote(anIdentity), c =>
                {
                    long n = 0;
                    using var aReader = c.ExecuteReader();
                    // Only identity values of the rows this INSERT itself returns are caught, so
                    // identities created by triggers, which SQL Server's @@IDENTITY would show,
                    // are not seen.
                    while (aReader.Read()) { n++; ourSession.ourLastIdentity = Convert.ToDecimal(aReader.GetValue(0)); }
                    return n;
                });
                Done(CmdInsert, aCount);
            }

            /// <summary>A query: its rows, sent with SQL Server column metadata.</summary>
            private void Results(SelectStatement theSelect)
            {
                var aRows = new List<object[]>();
                var aFields = new List<(string Name, string PgType, uint Table, short Column)>();
                Run(() => ourTranslator.Emit(theSelect), c =>
                {
                    using var aReader = c.ExecuteReader();
                    var aSchema = aReader.GetColumnSchema();
                    for (int i = 0; i < aReader.FieldCount; i++)
                        aFields.Add((aReader.GetName(i), aReader.GetDataTypeName(i), aSchema[i].TableOID, aSchema[i].ColumnAttributeNumber ?? 0));
                    while (aReader.Read())
                    {
                        var aRow = new object[aReader.FieldCount];
                        for (int i = 0; i < aRow.Length; i++) aRow[i] = aReader.IsDBNull(i) ? DBNull.Value : aReader.GetValue(i);
                        aRows.Add(aRow);
                    }
                    return 0;
                });
                LoadColumns(aFields.Select(f => f.Table).Where(t => t != 0).Distinct().ToArray());
                var anElements = Elements(theSelect.QueryExpression, aFields.Count);
                var aGivenNames = anElements == null ? SelectNames(theSelect) : null;
                var aColumns = new List<(string, SqlType)>();
                for (int i = 0; i < aFields.Count; i++)
                {
                    var aField = aFields[i];
                    ourColumns.TryGetValue((aField.Table, aField.Column), out var aKnown);
                    var anElement = anElements?[i];
                    string aName = anElement != null ? anElement.ColumnName?.Value ?? (anElement.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value ?? ""
                        : (aKnown.Name != null && aKnown.Name.Equals(aField.Name, StringComparison.OrdinalIgnoreCase) ? aKnown.Name
                        : aGivenNames.TryGetValue(aField.Name, out var aGiven) ? aGiven : aField.Name);
                    // The type comes from the column's comment when its table has one, else from
                    // the declared variable, else from the PostgreSQL type, so a column without a
                    // comment can be reported with another type than SQL Server would give.
                    var aType = aKnown.Type != null ? Parse(aKnown.Type)
                        : anElement?.Expression is VariableReference aVariable && ourVariables.TryGetValue(aVariable.Name, out var aDeclared) ? aDeclared.Type
                        : FromPostgres(aField.PgType, aRows, i);
                    aColumns.Add((aName, aType));
                }
                ourResponse.ColumnMetadata(aColumns);
                foreach (var aRow in aRows) ourResponse.Row(aColumns, aRow);
                Done(CmdSelect, aRows.Count);
            }

            /// <summary>The expressions of the query's select list, where it has no *.</summary>
            private static SelectScalarExpression[] Elements(QueryExpression theQuery, int theCount)
            {
                while (!(theQuery is QuerySpecification))
                    theQuery = theQuery is BinaryQueryExpression aBinary ? aBinary.FirstQueryExpression : ((QueryParenthesisExpression)theQuery).QueryExpression;
                var anElements = ((QuerySpecification)theQuery).SelectElements;
                return anElements.Count != theCount || anElements.Any(e => !(e is SelectScalarExpression)) ? null : anElements.Cast<SelectScalarExpression>().ToArray();
            }

            /// <summary>Aliases and column names of every select list of a statement, by their lower-case form.</summary>
            private static Dictionary<string, string> SelectNames(TSqlFragment theStatement)
            {
                var aFinder = new NameFinder();
                theStatement.Accept(aFinder);
                return aFinder.Names;
            }

            private sealed class NameFinder : TSqlFragmentVisitor
            {
                public readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                public override void Visit(SelectScalarExpression theNode)
                {
                    var aName = theNode.ColumnName?.Value ?? (theNode.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value;
                    if (aName != null) Names.TryAdd(aName, aName);
                }
            }

            /// <summary>Reads the column comments (SQL Server type and name) of tables not read yet.</summary>
            private void LoadColumns(uint[] theTables)
            {
                var aMissing = theTables.Where(t => !ourLoadedTables.ContainsKey(t)).Select(t => (long)t).ToArray();
                if (aMissing.Length == 0) return;
                using var aCommand = new NpgsqlCommand("SELECT objoid::bigint, objsubid, description FROM pg_description WHERE classoid = 'pg_class'::regclass AND objoid::bigint = ANY($1) AND objsubid > 0", ourSession.ourDatabase);
                aCommand.Parameters.Add(new NpgsqlParameter { Value = aMissing });
                using (var aReader = aCommand.ExecuteReader())
                    while (aReader.Read())
                    {
                        var aParts = aReader.GetString(2).Split('|');
                        if (aParts.Length == 2) ourColumns[((uint)aReader.GetInt64(0), (short)aReader.GetInt32(1))] = (aParts[0], aParts[1]);
                    }
                foreach (var aTable in aMissing) ourLoadedTables[(uint)aTable] = true;
            }

            /// <summary>A SqlType from its text, e.g. "varchar(max)", "decimal(19,6)".</summary>
            private static SqlType Parse(string theText)
            {
                int anOpen = theText.IndexOf('(');
                if (anOpen < 0) return SqlType.FromName(theText);
                var anArgs = theText.Substring(anOpen + 1, theText.Length - anOpen - 2).Split(',');
                int Arg(int i) => i >= anArgs.Length ? 0 : anArgs[i].Trim() == "max" ? -1 : int.Parse(anArgs[i]);
                return SqlType.FromName(theText.Substring(0, anOpen), Arg(0), Arg(1));
            }

            /// <summary>The SQL Server type of a computed column, from its PostgreSQL type.</summary>
            private static SqlType FromPostgres(string theType, List<object[]> theRows, int theIndex)
            {
                int anOpen = theType.IndexOf('(');
                string aName = anOpen < 0 ? theType : theType.Substring(0, anOpen);
                var anArgs = anOpen < 0 ? new int[0] : theType.Substring(anOpen + 1, theType.IndexOf(')') - anOpen - 1).Split(',').Select(int.Parse).ToArray();
                switch (aName.Replace(" without time zone", ""))
                {
                    case "smallint": return SqlType.FromName("smallint");
                    case "integer": return SqlType.FromName("int");
                    case "bigint": return SqlType.FromName("bigint");
                    case "boolean": return SqlType.FromName("bit");
                    case "real": return SqlType.FromName("real");
                    case "double precision": return SqlType.FromName("float");
                    case "numeric":
                        if (anArgs.Length == 2) return SqlType.FromName("decimal", anArgs[0], anArgs[1]);
                        // A numeric without declared precision is reported as decimal(38, s), s
                        // being the largest scale in the returned rows: values 1.5 and 2.125 give
                        // decimal(38,3), so the reported type can change between results, which
                        // SQL Server's fixed column types do not.
                        return SqlType.FromName("decimal", 38, theRows.Select(r => r[theIndex]).OfType<decimal>().Select(d => (int)d.Scale).DefaultIfEmpty(0).Max());
                    case "timestamp": return anArgs.Length == 1 && anArgs[0] == 3 ? SqlType.FromName("datetime") : SqlType.FromName("datetime2", 7);
                    case "timestamp with time zone": return SqlType.FromName("datetimeoffset", 7);
                    case "date": return SqlType.FromName("date");
                    case "time": return SqlType.FromName("time", 7);
                    case "uuid": return SqlType.FromName("uniqueidentifier");
                    case "bytea": return SqlType.FromName("varbinary", -1);
                    case "character": return SqlType.FromName("char", anArgs.Length == 1 ? anArgs[0] : 1);
                    case "character varying": return SqlType.FromName("varchar", anArgs.Length == 1 ? anArgs[0] : -1);
                    // Any PostgreSQL type not listed above, such as text or json, is reported as
                    // nvarchar(max).
                    default: return SqlType.FromName("nvarchar", -1);
                }
            }
        }
    }
}
