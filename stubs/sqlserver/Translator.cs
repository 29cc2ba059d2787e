// Stand-in for SQL Server (not the real server): writes one parsed T-SQL fragment as PostgreSQL SQL.
// Token by token, with rewrites for the constructs PostgreSQL spells otherwise (types, CONVERT, TOP,
// DELETE ... FROM ... JOIN, date functions, table hints, WITH RECURSIVE, HASHBYTES, XML Base64); variables become
// positional parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>Translates T-SQL fragments of one script into PostgreSQL SQL.</summary>
    public sealed class Translator
    {
        private readonly IList<TSqlParserToken> ourTokens;
        private readonly Dictionary<int, List<TSqlFragment>> ourSpecials = new Dictionary<int, List<TSqlFragment>>();
        private Func<string, int> ourParameter;

        private static readonly Dictionary<string, string> ourFunctionNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["ISNULL"] = "coalesce", ["DATALENGTH"] = "octet_length", ["REPLICATE"] = "repeat", ["CHAR"] = "chr",
            ["NEWID"] = "gen_random_uuid", ["COUNT_BIG"] = "count", ["CEILING"] = "ceil", ["LOG"] = "ln", ["SQUARE"] = "tsql_square",
        };

        private static readonly Dictionary<string, string> ourDateFormats = new Dictionary<string, string>
        {
            ["103"] = "DD/MM/YYYY", ["104"] = "DD.MM.YYYY", ["105"] = "DD-MM-YYYY", ["108"] = "HH24:MI:SS", ["112"] = "YYYYMMDD",
            ["120"] = "YYYY-MM-DD HH24:MI:SS", ["121"] = "YYYY-MM-DD HH24:MI:SS.MS", ["126"] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS", ["23"] = "YYYY-MM-DD",
        };

        /// <param name="theScript">the parsed script (its token stream is shared by every fragment)</param>
        /// <param name="theParameter">gives the positional parameter number of a variable (@x, @@IDENTITY...)</param>
        public Translator(TSqlFragment theScript, Func<string, int> theParameter)
        {
            ourTokens = theScript.ScriptTokenStream;
            ourParameter = theParameter;
            theScript.Accept(new Collector(this));
        }

        private sealed class Collector : TSqlFragmentVisitor
        {
            private readonly Translator ourOwner;
            public Collector(Translator theOwner) { ourOwner = theOwner; }
            public override void Visit(TSqlFragment theNode)
            {
                if (theNode is FunctionCall || theNode is ConvertCall || theNode is TryConvertCall || theNode is SqlDataTypeReference || theNode is QuerySpecification
                    || theNode is NamedTableReference || theNode is DeleteSpecification || theNode is InsertSpecification || theNode is IIfCall || theNode is Literal
                    || theNode is UpdateSpecification || theNode is ParameterlessCall || theNode is WithCtesAndXmlNamespaces || theNode is SelectScalarExpression || (theNode is BooleanIsNullExpression anIsNull && anIsNull.Expression is VariableReference) || (theNode is LikePredicate aLike && aLike.EscapeExpression == null) || (theNode is StatementWithCtesAndXmlNamespaces aStatement && aStatement.OptimizerHints.Count > 0))
                {
                    if (!ourOwner.ourSpecials.TryGetValue(theNode.FirstTokenIndex, out var aList))
                        ourOwner.ourSpecials[theNode.FirstTokenIndex] = aList = new List<TSqlFragment>();
                    aList.Add(theNode);
                }
            }
        }

        /// <summary>The PostgreSQL text of a fragment.</summary>
        public string Emit(TSqlFragment theFragment)
        {
            if (theFragment == null) return "";
            // ScriptDom starts a predicate that opens with EXISTS (IF EXISTS (...) [OR ...]) at the subquery: take EXISTS back
            int aFirst = theFragment.FirstTokenIndex, aBefore = aFirst - 1;
            while (aBefore >= 0 && ourTokens[aBefore].TokenType == TSqlTokenType.WhiteSpace) aBefore--;
            if (theFragment is BooleanExpression && aBefore >= 0 && ourTokens[aBefore].TokenType == TSqlTokenType.Exists) aFirst = aBefore;
            return EmitRange(aFirst, theFragment.LastTokenIndex, null).Trim();
        }

        private string EmitRange(int theFirst, int theLast, TSqlFragment theSelf)
        {
            var aText = new StringBuilder();
            for (int i = theFirst; i <= theLast; i++)
            {
                TSqlFragment aSpecial = null;
                string aSpecialText = null;
                if (ourSpecials.TryGetValue(i, out var aList))
                    foreach (var aCandidate in aList.Where(f => f != theSelf && f.LastTokenIndex <= theLast).OrderByDescending(f => f.LastTokenIndex))
                        if ((aSpecialText = Special(aCandidate)) != null) { aSpecial = aCandidate; break; }
                if (aSpecialText != null)
                {
                    aText.Append(aSpecialText);
                    i = aSpecial.LastTokenIndex;
                }
                else
                {
                    aText.Append(Token(i));
                }
            }
            return aText.ToString();
        }

        private string Inner(TSqlFragment theFragment) => EmitRange(theFragment.FirstTokenIndex, theFragment.LastTokenIndex, theFragment);

        private string Token(int theIndex)
        {
            var aToken = ourTokens[theIndex];
            switch (aToken.TokenType)
            {
                case TSqlTokenType.SingleLineComment: case TSqlTokenType.MultilineComment: return " ";
                case TSqlTokenType.Semicolon: return "";
                case TSqlTokenType.Variable: return "$" + ourParameter(aToken.Text);
                case TSqlTokenType.UnicodeStringLiteral: return aToken.Text.Substring(1);
                // LIKE becomes ILIKE, so matching here always ignores case, whereas SQL Server's
                // LIKE follows the collation of its operands and is case-sensitive under a
                // case-sensitive collation.
                case TSqlTokenType.Like: return "ILIKE";
                case TSqlTokenType.Clustered: case TSqlTokenType.NonClustered: return "";
                case TSqlTokenType.Identifier: case TSqlTokenType.QuotedIdentifier:
                {
                    string aName = Identifier.DecodeIdentifier(aToken.Text, out _);
                    int aNext = theIndex + 1;
                    while (aNext < ourTokens.Count && ourTokens[aNext].TokenType == TSqlTokenType.WhiteSpace) aNext++;
                    if (aNext < ourTokens.Count && ourTokens[aNext].TokenType == TSqlTokenType.LeftParenthesis && aToken.TokenType == TSqlTokenType.Identifier)
                        return ourFunctionNames.TryGetValue(aName, out var aFunction) ? aFunction : aName.ToLowerInvariant();
                    if (aName.StartsWith("@@")) return "$" + ourParameter(aName);
                    // OVER (PARTITION BY ...): PARTITION is no reserved word in T-SQL, so it comes as an identifier
                    if (aNext < ourTokens.Count && ourTokens[aNext].TokenType == TSqlTokenType.By && aToken.TokenType == TSqlTokenType.Identifier
                        && aName.Equals("PARTITION", StringComparison.OrdinalIgnoreCase)) return "PARTITION";
                    return Quote(aName);
                }
                default:
                    if (aToken.Text.StartsWith("@@")) return "$" + ourParameter(aToken.Text);
                    return aToken.Text;
            }
        }

        /// <summary>An identifier as PostgreSQL folds an unquoted one (lower case), quoted.</summary>
        public static string Quote(string theName) => "\"" + theName.ToLowerInvariant().Replace("\"", "\"\"") + "\"";

        private string Special(TSqlFragment theFragment)
        {
            switch (theFragment)
            {
                case SqlDataTypeReference aType: return PgType(aType);
                case Literal aLiteral when aLiteral.LiteralType == LiteralType.Binary:
                    return "'\\x" + aLiteral.Value.Substring(2) + "'::bytea";
                case Literal aLiteral when aLiteral.LiteralType == LiteralType.Money:
                    return aLiteral.Value.TrimStart('$');
                case ParameterlessCall aCall when aCall.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp:
                    return "CAST(LOCALTIMESTAMP AS timestamp(3))";
                case ParameterlessCall aCall when aCall.ParameterlessCallType == ParameterlessCallType.SystemUser:
                    return "$" + ourParameter("SYSTEM_USER");
                case WithCtesAndXmlNamespaces aWith when aWith.CommonTableExpressions.Count > 0:
                    // PostgreSQL names a CTE that refers to itself only under WITH RECURSIVE (which takes plain CTEs too)
                    return "WITH RECURSIVE " + EmitRange(aWith.FirstTokenIndex + 1, aWith.LastTokenIndex, aWith);
                case NamedTableReference aTable:
                    return Name(aTable.SchemaObject) + (aTable.Alias == null ? "" : " AS " + Quote(aTable.Alias.Value)) + " ";
                case ConvertCall aConvert: return Convert(aConvert);
                case TryConvertCall aTry when PgType(aTry.DataType) == "uuid":
                    // TRY_CONVERT(uniqueidentifier, x): NULL where x is no GUID
                    return "tsql_try_uuid(CAST(" + Emit(aTry.Parameter) + " AS text))";
                case StatementWithCtesAndXmlNamespaces aStatement:
                {
                    // OPTION (...) query hints: PostgreSQL has none
                    int anOption = aStatement.OptimizerHints[0].FirstTokenIndex;
                    while (ourTokens[anOption].TokenType != TSqlTokenType.Option) anOption--;
                    return EmitRange(aStatement.FirstTokenIndex, anOption - 1, aStatement);
                }
                case BooleanIsNullExpression anIsNull:
                    // @v IS NULL: PostgreSQL cannot type a parameter that is only tested for NULL
                    return "CAST(" + Emit(anIsNull.Expression) + " AS text) IS " + (anIsNull.IsNot ? "NOT " : "") + "NULL";
                case LikePredicate aLike:
                    // T-SQL's LIKE has no escape character unless one is named; PostgreSQL's takes the backslash
                    return Inner(aLike) + " ESCAPE ''";
                case IIfCall anIif:
                    return "CASE WHEN " + Emit(anIif.Predicate) + " THEN " + Emit(anIif.ThenExpression) + " ELSE " + Emit(anIif.ElseExpression) + " END";
                case FunctionCall aCall: return Function(aCall);
                case SelectScalarExpression aColumn when aColumn.ColumnName != null && aColumn.ColumnName.LastTokenIndex < aColumn.Expression.FirstTokenIndex:
                    // SELECT name = x: x AS name
                    return Emit(aColumn.Expression) + " AS " + Quote(aColumn.ColumnName.Value);
                case QuerySpecification aQuery when aQuery.TopRowFilter != null:
                    return EmitRange(aQuery.FirstTokenIndex, aQuery.TopRowFilter.FirstTokenIndex - 1, aQuery)
                        + EmitRange(aQuery.TopRowFilter.LastTokenIndex + 1, aQuery.LastTokenIndex, aQuery)
                        + " LIMIT (" + Emit(aQuery.TopRowFilter.Expression) + ")";
                case DeleteSpecification aDelete:
                {
                    if (aDelete.FromClause == null) return "DELETE FROM " + Emit(aDelete.Target) + " " + Emit(aDelete.WhereClause);
                    // DELETE t FROM t INNER JOIN ... WHERE ...: the rows of t that the joined query finds
                    string anAlias = Target(aDelete.Target, aDelete.FromClause, out var aTable);
                    return "DELETE FROM " + aTable + " WHERE ctid IN (SELECT " + anAlias + ".ctid " + Emit(aDelete.FromClause) + " " + Emit(aDelete.WhereClause) + ")";
                }
                case InsertSpecification anInsert:
                    return "INSERT INTO " + Emit(anInsert.Target) + (anInsert.Columns.Count == 0 ? " "
                        : " (" + string.Join(", ", anInsert.Columns.Select(c => Quote(c.MultiPartIdentifier.Identifiers.Last().Value))) + ") ") + (anInsert.InsertSource == null ? "DEFAULT VALUES" : Emit(anInsert.InsertSource));
                case UpdateSpecification anUpdate:
                {
                    // PostgreSQL names SET targets without their table
                    var aSets = anUpdate.SetClauses.Cast<AssignmentSetClause>().ToList();
                    string Column(int i) => Quote(aSets[i].Column.MultiPartIdentifier.Identifiers.Last().Value);
                    if (anUpdate.FromClause == null)
                        return "UPDATE " + Emit(anUpdate.Target) + " SET " + string.Join(", ", aSets.Select((a, i) => Column(i) + " = " + Emit(a.NewValue))) + " " + Emit(anUpdate.WhereClause);
                    // UPDATE t SET ... FROM t JOIN ...: the new values computed by the joined query, row by row of t
                    string anAlias = Target(anUpdate.Target, anUpdate.FromClause, out var aTable);
                    return "UPDATE " + aTable + " AS tsql_target SET " + string.Join(", ", aSets.Select((a, i) => Column(i) + " = tsql_source.tsql_v" + i))
                        + " FROM (SELECT " + anAlias + ".ctid AS tsql_ctid" + string.Concat(aSets.Select((a, i) => ", " + Emit(a.NewValue) + " AS tsql_v" + i))
                        + " " + Emit(anUpdate.FromClause) + " " + Emit(anUpdate.WhereClause) + ") AS tsql_source WHERE tsql_target.ctid = tsql_source.tsql_ctid";
                }
                default: return null;
            }
        }

        /// <summary>SELECT @a = x, @b = y FROM ...: the query that gives x and y.</summary>
        public string AssignmentQuery(QuerySpecification theQuery)
        {
            var anElements = theQuery.SelectElements;
            return "SELECT " + (theQuery.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "")
                + string.Join(", ", anElements.Select(e => Emit(((SelectSetVariable)e).Expression)))
                + EmitRange(anElements[anElements.Count - 1].LastTokenIndex + 1, theQuery.LastTokenIndex, theQuery)
                + (theQuery.TopRowFilter == null ? "" : " LIMIT (" + Emit(theQuery.TopRowFilter.Expression) + ")");
        }

        /// <summary>CREATE TABLE in PostgreSQL types, then one comment a column keeping its SQL Server type and name.</summary>
        public List<string> CreateTable(CreateTableStatement theStatement)
        {
            string aTable = Name(theStatement.SchemaObjectName);
            var aParts = new List<string>();
            var aStatements = new List<string>();
            foreach (var aColumn in theStatement.Definition.ColumnDefinitions)
            {
                string aName = aColumn.ColumnIdentifier.Value;
                // A computed column (one given only as an expression, with no data type) is
                // refused here with error 156, whereas SQL Server accepts it in CREATE TABLE.
                if (aColumn.DataType == null) throw new SqlError(156, "The stand-in does not translate computed column " + aName + ".");
                var aText = new StringBuilder(Quote(aName) + " " + PgType(aColumn.DataType));
                var anIdentity = aColumn.IdentityOptions;
                if (anIdentity != null)
                    aText.Append(" GENERATED BY DEFAULT AS IDENTITY" + (anIdentity.IdentitySeed == null ? ""
                        : " (START WITH " + Emit(anIdentity.IdentitySeed) + " INCREMENT BY " + Emit(anIdentity.IdentityIncrement) + ")"));
                if (aColumn.DefaultConstraint != null) aText.Append(" " + Constraint(aColumn.DefaultConstraint));
                foreach (var aConstraint in aColumn.Constraints) aText.Append(" " + Constraint(aConstraint));
                aParts.Add(aText.ToString());
                aStatements.Add("COMMENT ON COLUMN " + aTable + "." + Quote(aName) + " IS '" + (SqlTypeText(aColumn.DataType) + "|" + aName).Replace("'", "''") + "'");
            }
            aParts.AddRange(theStatement.Definition.TableConstraints.Select(Constraint));
            // A name starting with ## also becomes a PostgreSQL TEMPORARY table, seen only by the
            // session that made it, while SQL Server shares a ## table with all sessions.
            bool isTemporary = theStatement.SchemaObjectName.BaseIdentifier.Value.StartsWith("#");
            aStatements.Insert(0, "CREATE " + (isTemporary ? "TEMPORARY " : "") + "TABLE " + aTable + " (" + string.Join(", ", aParts) + ")");
            return aStatements;
        }

        private string Constraint(ConstraintDefinition theConstraint)
        {
            string aName = theConstraint.ConstraintIdentifier == null ? "" : "CONSTRAINT " + Quote(theConstraint.ConstraintIdentifier.Value) + " ";
            switch (theConstraint)
            {
                case UniqueConstraintDefinition aUnique:
                    return aName + (aUnique.IsPrimaryKey ? "PRIMARY KEY" : "UNIQUE") + (aUnique.Columns.Count == 0 ? ""
                        : " (" + string.Join(", ", aUnique.Columns.Select(c => Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value))) + ")");
                case DefaultConstraintDefinition aDefault: return aName + "DEFAULT " + Emit(aDefault.Expression);
                default: return Emit(theConstraint);
            }
        }

        /// <summary>CREATE [OR ALTER] FUNCTION of one RETURN (a scalar function): a PostgreSQL SQL function, its parameters $1, $2...</summary>
        public string CreateFunction(FunctionStatementBody theStatement)
        {
            var aBody = theStatement.StatementList?.Statements;
            if (aBody?.Count == 1 && aBody[0] is BeginEndBlockStatement aBlock) aBody = aBlock.StatementList.Statements;
            // SQL Server accepts a scalar function body of many statements inside BEGIN ... END;
            // this stub translates only a body that is one RETURN, bare or alone in one BEGIN ...
            // END block, and raises error 156 for any other.
            if (!(aBody?.Count == 1 && aBody[0] is ReturnStatement aReturn))
                throw new SqlError(156, "The stand-in translates only a function of one RETURN statement.");
            var aNames = theStatement.Parameters.Select(p => p.VariableName.Value.ToUpperInvariant()).ToList();
            var aCaller = ourParameter;
            ourParameter = n => aNames.IndexOf(n.ToUpperInvariant()) + 1;
            try
            {
                // ALTER FUNCTION, like CREATE OR ALTER, is written as CREATE OR REPLACE here, so
                // it also creates a function that does not yet exist, whereas SQL Server's ALTER
                // FUNCTION fails on a function that does not exist.
                return (theStatement is CreateFunctionStatement ? "CREATE" : "CREATE OR REPLACE") + " FUNCTION " + Name(theStatement.Name)
                    + "(" + string.Join(", ", theStatement.Parameters.Select(p => PgType(p.DataType))) + ") RETURNS "
                    + PgType(((ScalarFunctionReturnType)theStatement.ReturnType).DataType) + " AS $$SELECT " + Emit(aReturn.Expression) + "$$ LANGUAGE sql";
            }
            finally { ourParameter = aCaller; }
        }

        /// <summary>CREATE [UNIQUE] INDEX without SQL Server's storage options.</summary>
        public string CreateIndex(CreateIndexStatement theStatement) =>
            "CREATE " + (theStatement.Unique ? "UNIQUE " : "") + "INDEX " + Quote(theStatement.Name.Value) + " ON " + Name(theStatement.OnName)
            + " (" + string.Join(", ", theStatement.Columns.Select(c => Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value) + (c.SortOrder == SortOrder.Descending ? " DESC" : ""))) + ")"
            + (theStatement.IncludeColumns.Count == 0 ? "" : " INCLUDE (" + string.Join(", ", theStatement.IncludeColumns.Select(c => Quote(c.MultiPartIdentifier.Identifiers.Last().Value))) + ")")
            + (theStatement.FilterPredicate == null ? "" : " WHERE " + Emit(theStatement.FilterPredicate));

        /// <summary>The table a DELETE/UPDATE ... FROM names as its target: its alias in the FROM clause and its name.</summary>
        private string Target(TableReference theTarget, FromClause theFrom, out string theTable)
        {
            string aTarget = ((NamedTableReference)theTarget).SchemaObject.BaseIdentifier.Value;
            var aFinder = new TableFinder();
            theFrom.Accept(aFinder);
            var aMatch = aFinder.Tables.FirstOrDefault(t => string.Equals(t.Alias?.Value, aTarget, StringComparison.OrdinalIgnoreCase))
                ?? aFinder.Tables.First(t => t.Alias == null && string.Equals(t.SchemaObject.BaseIdentifier.Value, aTarget, StringComparison.OrdinalIgnoreCase));
            theTable = Name(aMatch.SchemaObject);
            return aMatch.Alias == null ? theTable : Quote(aMatch.Alias.Value);
        }

        private sealed class TableFinder : TSqlFragmentVisitor
        {
            public readonly List<NamedTableReference> Tables = new List<NamedTableReference>();
            public override void Visit(NamedTableReference theNode) => Tables.Add(theNode);
        }

        /// <summary>A table or view name: schema (dbo, sys...) and name; server and database parts are dropped.</summary>
        public static string Name(SchemaObjectName theName) =>
            (theName.SchemaIdentifier == null ? "" : Quote(theName.SchemaIdentifier.Value) + ".") + Quote(theName.BaseIdentifier.Value);

        private string Function(FunctionCall theCall)
        {
            string aName = theCall.FunctionName.Value.ToUpperInvariant();
            var anArguments = theCall.Parameters;
            switch (aName)
            {
                case "GETDATE": return "CAST(LOCALTIMESTAMP AS timestamp(3))";
                case "SYSDATETIME": return "LOCALTIMESTAMP";
                case "GETUTCDATE": return "CAST(now() AT TIME ZONE 'UTC' AS timestamp(3))";
                // Both become the one positional parameter given for @@IDENTITY; in SQL Server
                // SCOPE_IDENTITY keeps to the current scope, and IDENT_CURRENT takes a table name
                // and gives that table's last identity value from any session, an argument this
                // stub ignores.
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": return "$" + ourParameter("@@IDENTITY");
                case "COUNT": return "CAST(" + Inner(theCall) + " AS integer)";
                case "ISNULL" when anArguments.Count == 2 && anArguments[0] is ColumnReferenceExpression && anArguments[1] is IntegerLiteral aDefault:
                    // ISNULL(bit column, 0): a quoted number takes the column's type (PostgreSQL matches no boolean with an integer)
                    return "coalesce(" + Emit(anArguments[0]) + ", '" + aDefault.Value + "')";
                case "HASHBYTES" when anArguments[0] is StringLiteral anAlgorithm && (anAlgorithm.Value.ToUpperInvariant() == "SHA2_256" || anAlgorithm.Value.ToUpperInvariant() == "SHA2_512"):
                {
                    // SQL Server hashes an nvarchar/nchar value's UTF-16 bytes, a varchar value's own bytes
                    var aValue = anArguments[1];
                    var aType = (aValue as ConvertCall)?.DataType ?? (aValue as CastCall)?.DataType;
                    bool isUnicode = (aValue is StringLiteral aText && aText.IsNational) || (aType != null && TypeName(aType).Name.StartsWith("n"));
                    return (anAlgorithm.Value.ToUpperInvariant() == "SHA2_256" ? "sha256(" : "sha512(")
                        + (isUnicode ? "tsql_utf16le(" + Emit(aValue) + ")" : "convert_to(" + Emit(aValue) + ", 'UTF8')") + ")";
                }
                case "VALUE" when theCall.CallTarget is ExpressionCallTarget && anArguments[0] is StringLiteral aPath
                    && System.Text.RegularExpressions.Regex.IsMatch(aPath.Value, "^xs:base64Binary\\(sql:variable\\(\"@\\w+\"\\)\\)$"):
                    // CAST(N'' AS XML).value('xs:base64Binary(sql:variable("@v"))', ...): the Base64 text of varbinary @v
                    return "translate(encode($" + ourParameter(aPath.Value.Split('"')[1]) + ", 'base64'), E'\\n', '')";
                case "YEAR": case "MONTH": case "DAY":
                    return "CAST(date_part('" + aName.ToLowerInvariant() + "', " + Emit(anArguments[0]) + ") AS integer)";
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                {
                    string aPart = (anArguments[0] is ColumnReferenceExpression aColumn ? aColumn.MultiPartIdentifier.Identifiers[0].Value : ((Literal)anArguments[0]).Value).ToLowerInvariant();
                    string aCall = (aName == "DATENAME" ? "datepart" : aName.ToLowerInvariant()) + "('" + aPart + "', " + string.Join(", ", anArguments.Skip(1).Select(Emit)) + ")";
                    return aName == "DATENAME" ? "CAST(" + aCall + " AS text)" : aCall;
                }
                default: return null;
            }
        }

        private string Convert(ConvertCall theCall)
        {
            string aType = PgType((SqlDataTypeReference)theCall.DataType);
            string aValue = Emit(theCall.Parameter);
            if (theCall.Style is Literal aStyle && ourDateFormats.TryGetValue(aStyle.Value, out var aFormat))
            {
                if (aType.StartsWith("varchar") || aType.StartsWith("char") || aType == "text")
                    return "CAST(to_char(" + aValue + ", '" + aFormat + "') AS " + aType + ")";
                if (aType.StartsWith("timestamp") || aType == "date")
                    return "CAST(to_timestamp(" + aValue + ", '" + aFormat + "') AS " + aType + ")";
            }
            return "CAST(" + aValue + " AS " + aType + ")";
        }

        /// <summary>The T-SQL name and arguments of a data type (length max as -1).</summary>
        public static (string Name, int Arg1, int Arg2) TypeName(DataTypeReference theType)
        {
            var aParameters = (theType as ParameterizedDataTypeReference)?.Parameters;
            int Arg(int i) => aParameters == null || aParameters.Count <= i ? 0 : aParameters[i] is MaxLiteral ? -1 : int.Parse(aParameters[i].Value);
            return (theType.Name.BaseIdentifier.Value.ToLowerInvariant(), Arg(0), Arg(1));
        }

        /// <summary>The PostgreSQL type that stores a T-SQL type.</summary>
        public static string PgType(DataTypeReference theType)
        {
            var (aName, anArg1, anArg2) = TypeName(theType);
            switch (aName)
            {
                // tinyint maps to smallint, so a column here takes negative values and values
                // above 255 that SQL Server's tinyint, limited to 0 to 255, rejects.
                case "tinyint": case "smallint": return "smallint";
                case "int": return "integer";
                case "bigint": return "bigint";
                case "bit": return "boolean";
                case "decimal": case "numeric": return anArg1 == 0 ? "numeric(18,0)" : "numeric(" + anArg1 + "," + anArg2 + ")";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "float": return anArg1 > 0 && anArg1 <= 24 ? "real" : "double precision";
                case "real": return "real";
                case "datetime": return "timestamp(3)";
                case "smalldatetime": return "timestamp(0)";
                // SQL Server's datetime2 takes up to 7 fractional digits (100 ns); PostgreSQL
                // timestamps stop at 6, so datetime2(7) becomes timestamp(6) here and the seventh
                // digit is lost.
                case "datetime2": return anArg1 == 0 ? "timestamp(6)" : "timestamp(" + Math.Min(anArg1, 6) + ")";
                case "date": return "date";
                case "time": return "time";
                case "datetimeoffset": return "timestamptz";
                case "char": case "nchar": return anArg1 == 0 ? "char(1)" : "char(" + anArg1 + ")";
                case "varchar": case "nvarchar": return anArg1 <= 0 ? "text" : "varchar(" + anArg1 + ")";
                case "sysname": return "varchar(128)";
                case "text": case "ntext": case "xml": return "text";
                // timestamp and rowversion become plain bytea here, a column that stays NULL
                // unless written, whereas SQL Server fills a rowversion column itself on every
                // insert and update.
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return "bytea";
                case "uniqueidentifier": return "uuid";
                // Any type name outside this list, such as sql_variant, hierarchyid or a
                // user-defined alias type, raises error 2715 here, though SQL Server knows such
                // types.
                default: throw new SqlError(2715, "Column, parameter, or variable: cannot find data type " + aName + ".");
            }
        }

        /// <summary>The SQL Server name of a type as written, e.g. "varchar(max)", "decimal(19,6)".</summary>
        public static string SqlTypeText(DataTypeReference theType)
        {
            var (aName, anArg1, anArg2) = TypeName(theType);
            if (anArg1 == 0) return aName;
            return aName + "(" + (anArg1 == -1 ? "max" : anArg1.ToString()) + (anArg2 != 0 || aName == "decimal" || aName == "numeric" ? "," + anArg2 : "") + ")";
        }
    }
}
