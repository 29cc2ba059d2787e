/*
 * Builds and runs SQL Server queries over one named view so that a paged data list can show rows,
 * count them, sum a column and list distinct values for filter choices. The view text is loaded
 * once, from an embedded .sql resource or else the view name itself. It is then split into an
 * optional leading WITH part and a body, and every query wraps the body as SUBView. The count,
 * page, sum and distinct queries add largely the same WHERE parts: text search over string
 * columns, an offset clause, data-list filters, the advanced filter, the universe filter, and a
 * cached record-security filter joined through SYS_SEC_RECO. Start must run first, because it
 * stores the filter callbacks and reads the column set; until then GetDataPage returns an empty
 * table. Parameters for every query come from AddQueryParameters, so parameter names written into
 * the SQL text must match the ones it adds.
 */
using Beltevan.SDK.Core.Platform.Tracing;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text;

namespace Beltevan.SDK.Core.Platform.Data
{
   /// <summary>
   /// SQL Server implementation of DataViewEngineBase. One instance serves one view name and caches
   /// that view's text and its security clause for the rest of its life.
   /// </summary>
   public class SqlDataViewEngine : DataViewEngineBase
   {
      public override int RecordCount
      {
         get
         {
            // Runs a fresh count query with a new connection on every read, so the value follows
            // the current filters but costs one database round trip each time.
            return GetRecordCount();
         }
      }

      public override decimal ComputeSum(string theColumnName)
      {
         // Sums the column over the currently filtered rows with no extra condition.
         return ComputeSum(theColumnName, null);
      }

      public override decimal ComputeSum(string theColumnName, string theFilter)
      {
         // The total is not returned as rows. GetSumQuery assigns it to the @SumValue output
         // parameter, which is read back once the command has run.
         decimal vResult = 0;
         SqlConnection vConnection = new SqlConnection(Data.SqlServerDriver.GetConnectionString());
         try
         {
            vConnection.Open();
            SqlCommand vCommand = new SqlCommand(GetSumQuery(theColumnName, theFilter), vConnection);
            // AddQueryParameters declares @SumValue as an output parameter; without it, the
            // assignment in the query text would refer to an undeclared variable.
            AddQueryParameters(vCommand);
            Data.SqlServerDriver.CommandExecution(vCommand, true, OperationTypes.ComputeSum, ourBoundViewName);
            // @SumValue is declared decimal(18,5), so the total comes back with five decimal
            // places.
            vResult = Convert.ToDecimal(vCommand.Parameters["@SumValue"].Value);
         }
         catch (Exception e)
         {
            throw e;
         }
         finally
         {
            // Closing in finally releases the connection whether the query succeeded or threw.
            if (vConnection != null && vConnection.State == ConnectionState.Open)
               vConnection.Close();
         }
         return vResult;
      }

      public override bool IsStarted
      {
         get
         {
            return ourStarted;
         }
      }

      /// <summary>
      /// Fixed parameters bound to every query next to the offset where clauses; each key is a
      /// parameter name and each value is its value. The constructor guarantees this is never null.
      /// </summary>
      SortedList ourOffsetParameters = new SortedList();
      string ourBoundViewName = "";
      /// <summary>
      /// Fixed condition used in place of ourOffsetWhereClause while an advanced filter is active;
      /// when this is blank, the plain clause is used instead.
      /// </summary>
      string ourOffsetWhereClauseWithAdvancedFilter = "";
      /// <summary>
      /// Fixed condition added when no advanced filter is active, and used as the fallback
      /// otherwise. An empty string means no condition.
      /// </summary>
      string ourOffsetWhereClause = "";

      /// <summary>
      /// Order set by callers. It is used only if every field in it names a known column; otherwise
      /// the default order applies.
      /// </summary>
      private string ourCustomOrderByClause = null;
      /// <summary>
      /// Both fields are filled lazily by SplitViewWithText: the view body, and its leading WITH
      /// part (an empty string when there is none). A null value means the view has not been loaded
      /// yet.
      /// </summary>
      private string ourViewText = null;
      private string ourViewWithText = null;
      private SortedList ourListViewCache = new SortedList();
      /// <summary>
      /// Set by Start. GetDataPage returns an empty table until it is true.
      /// </summary>
      private bool ourStarted = false;
      /// <summary>
      /// Cached result of GetSecurityFilter. Null means not yet computed, empty means no
      /// restriction, and "1=0" means no row is visible. It is computed once per instance, so
      /// rights that change later are not seen by this engine.
      /// </summary>
      private string ourSecurityFilterClause = null;

      /// <summary>
      /// Callbacks supplied by Start and called again each time a query is built. Any callback left
      /// null is treated as empty by the Get wrappers below.
      /// </summary>
      TELNEREXGetTextFilterHandler ourTELNEREXGetTextFilterHandler;
      TELNEREXGetAdvancedFilterHandler ourTELNEREXGetAdvancedFilterHandler;
      TELNEREXGetDataListFilterValuesHandler ourTELNEREXGetDataListFilterValuesHandler;
      TELNEREXGetDataListFilterParametersHandler ourTELNEREXGetDataListFilterParametersHandler;
      TELNEREXGetDataListAdvancedFilterParametersHandler ourTELNEREXGetDataListAdvancedFilterParametersHandler;
      TELNEREXGetUniverseFilterHandler ourTELNEREXGetUniverseFilterHandler;
      TELNEREXGetUniverseFilterParametersHandler ourTELNEREXGetUniverseFilterParametersHandler;

      public SqlDataViewEngine(string theDBViewName, SortedList theOffsetParameters, string theOffsetWhereClause, string theOffsetWhereClauseWithAdvancedFilter,System.Type theBoundEntityToValidate, System.Type theBoundEntityForWorkflow)
      {
         ourBoundViewName = theDBViewName;
         // Null clauses become empty strings and null parameters become an empty list, so later
         // code can call Trim and Count without null checks. A null theBoundEntityToValidate turns
         // off the security filter and the hidden-field search.
         ourOffsetWhereClause = theOffsetWhereClause != null ? theOffsetWhereClause : "";
         ourOffsetWhereClauseWithAdvancedFilter = theOffsetWhereClauseWithAdvancedFilter != null ? theOffsetWhereClauseWithAdvancedFilter : "";
         ourOffsetParameters = theOffsetParameters != null ? theOffsetParameters : new SortedList();
         ourBoundEntityToValidate = theBoundEntityToValidate;
         ourBoundEntityForWorkflow = theBoundEntityForWorkflow;
      }

      public override void Start(string theTextFilter, TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler, TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler, TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler, TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler, TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler, TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler)
      {
         // Wraps the fixed text in a lambda so both overloads share one path; the search text then
         // stays constant for the life of the engine.
         Start(() => theTextFilter, theTELNEREXGetDataListFilterValuesHandler, theTELNEREXGetDataListFilterParametersHandler, theTELNEREXGetDataListAdvancedFilterParametersHandler, theTELNEREXGetAdvancedFilterHandler, theTELNEREXGetUniverseFilterHandler, theTELNEREXGetUniverseFilterParametersHandler);
      }

      public override void Start(TELNEREXGetTextFilterHandler theTELNEREXGetTextFilterHandler, TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler, TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler, TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler,TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler, TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler, TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler)
      {
         // The handlers are stored before InitializeColumns runs, because that call already uses
         // the data-list filter parameters callback. ourStarted is set only if reading the columns
         // succeeds.
         ourTELNEREXGetTextFilterHandler = theTELNEREXGetTextFilterHandler;
         ourTELNEREXGetAdvancedFilterHandler = theTELNEREXGetAdvancedFilterHandler;
         ourTELNEREXGetDataListFilterValuesHandler = theTELNEREXGetDataListFilterValuesHandler;
         ourTELNEREXGetDataListFilterParametersHandler = theTELNEREXGetDataListFilterParametersHandler;
         ourTELNEREXGetDataListAdvancedFilterParametersHandler=theTELNEREXGetDataListAdvancedFilterParametersHandler;
         ourTELNEREXGetUniverseFilterHandler = theTELNEREXGetUniverseFilterHandler;
         ourTELNEREXGetUniverseFilterParametersHandler = theTELNEREXGetUniverseFilterParametersHandler;
         InitializeColumns();
         ourStarted = true;
      }

      public override string TELNEREXDataDefinitionHash
      {
         get
         {
            // Hash of the view body only, without the WITH part. Reading it loads the view text if
            // that has not happened yet.
            return Platform.Utility.GetTextHashSHA1(ViewText);
         }
      }

      private string GetTextFilter()
      {
         // The callback is invoked on every call rather than cached, so the search text can change
         // between queries.
         if (ourTELNEREXGetTextFilterHandler == null) return "";
         else return ourTELNEREXGetTextFilterHandler();
      }

      private string GetAdvancedFilter()
      {
         if (ourTELNEREXGetAdvancedFilterHandler == null) return "";
         else return ourTELNEREXGetAdvancedFilterHandler();
      }

      private List<DataListFilterValue> GetDataListFilterValues()
      {
         if (ourTELNEREXGetDataListFilterValuesHandler == null) return new List<DataListFilterValue>();
         else return ourTELNEREXGetDataListFilterValuesHandler();
      }

      private List<SqlParameter> GetDataListFilterParameters()
      {
         if (ourTELNEREXGetDataListFilterParametersHandler == null) return new List<SqlParameter>();
         else return ourTELNEREXGetDataListFilterParametersHandler();
      }

      private List<SqlParameter> GetDataListAdvancedFilterParameters()
      {
         if (ourTELNEREXGetDataListAdvancedFilterParametersHandler == null) return new List<SqlParameter>();
         else return ourTELNEREXGetDataListAdvancedFilterParametersHandler();
      }

      private string GetUniverseFilter()
      {
         if (ourTELNEREXGetUniverseFilterHandler == null) return "";
         else return ourTELNEREXGetUniverseFilterHandler();
      }

      private List<SqlParameter> GetUniverseFilterParameters()
      {
         if (ourTELNEREXGetUniverseFilterParametersHandler == null) return new List<SqlParameter>();
         else return ourTELNEREXGetUniverseFilterParametersHandler();
      }

      //Ordinamento
      private string GetOrderByClause()
      {
         // Falls back to the default order when no custom order is set or any field in it fails
         // validation. The result is placed straight after "ROW_NUMBER() OVER(", so it has to
         // carry its own ORDER BY.
         if (ourCustomOrderByClause != null && ValidateCustomOrderByClause())
            return ourCustomOrderByClause;
         else
            return ourDefaultOrderByClause;
      }

      private bool ValidateCustomOrderByClause()
      {
         // Lowercases the clause, drops "order by" and splits on commas. Each item has its
         // brackets and a trailing asc or desc removed, and must then equal a column name in
         // ourFields, ignoring case. Example: "ORDER BY [Name] DESC, Code" yields "name" and
         // "code", and both must be columns. Expressions or functions make it fail.
         string[] vFields = ourCustomOrderByClause.ToLower().Replace("order by", "").Split(',');
         foreach (string vField in vFields)
         {
            string vValidateField = vField.Replace("[", "").Replace("]", "").Trim();
            vValidateField = (vValidateField.EndsWith("asc") ? vValidateField.Remove(vValidateField.Length - 3, 3) : vValidateField).Trim();
            vValidateField = (vValidateField.EndsWith("desc") ? vValidateField.Remove(vValidateField.Length - 4, 4) : vValidateField).Trim();

            bool vFound = false;
            foreach (DataListColumn vColumn in ourFields)
            {
               if (vColumn.Name.ToLower() == vValidateField.ToLower())
               {
                  vFound = true;
                  break;
               }
            }
            if (!vFound)
               return false;
         }
         return true;
      }

      /// <summary>
      /// Stored as given and checked only when a query is built, so an invalid value silently gives
      /// way to the default order.
      /// </summary>
      public override string TELNEREXCustomOrderByClause
      {
         get
         {
            return ourCustomOrderByClause;
         }
         set
         {
            ourCustomOrderByClause = value;
         }
      }

      //Filtri
      private string GetFiltersClause()
      {
         // Starts from 1=1 so that each filter value can be appended with AND, and filters whose
         // Value is null are skipped. Each condition compares the filter's DistinctExpression with
         // a parameter named "@" plus FilterId; for example, FilterId F1 gives " AND expr = @F1".
         // The data-list filter parameters callback must supply @F1. The result is never empty.
         string vResult = "1=1";
         foreach (DataListFilterValue vFilterValue in GetDataListFilterValues())
         {
            if (vFilterValue.Value != null)
            {
               vResult += " AND " + vFilterValue.DistinctExpression + " = @" + vFilterValue.FilterId;
            }
         }
         return vResult;
      }

      //Paginazione
      public override System.Data.DataTable GetDataPage(int theStartIndex, int theEndIndex, bool theIncludeLastResultRow, out int theRecordCount)
      {
         // Runs the count query and the page query as one batch: the first statement sets
         // @RecordCount and the second returns the rows. theRecordCount receives the total number
         // of filtered rows, not the page size.
         DataTable vTable = new DataTable();
         theRecordCount = 0;
         if (!ourStarted)
            return vTable; //Se non e' stato inizializzato ritorna una tabella vuota
         // Retries the whole open, query and read cycle when SQL Server reports error 1205. It
         // allows up to five retries with a one-second pause between them, six attempts in all.
         // Any other error, or a sixth failure, is rethrown.
         int vRetryCount = 0;
         while (vRetryCount <= 5)
         {
            try
            {
               SqlConnection vConnection = new SqlConnection(Data.SqlServerDriver.GetConnectionString());
               try
               {
                  vConnection.Open();
                  // The count statement runs first in the batch, so @RecordCount is already set
                  // when the page query's "RowNumber = @RecordCount" test is evaluated.
                  string query = GetCountQuery() + ";" + Environment.NewLine + GetDataQuery(theIncludeLastResultRow);
                  // CommandTimeout is in seconds, giving each attempt one minute.
                  SqlCommand vCommand = new SqlCommand()
                  {
                     CommandTimeout = 60,
                     CommandText = query,
                     Connection = vConnection
                  };

                  AddQueryParameters(vCommand);
                  // Page parameters are added after the common ones, because only the page query
                  // uses @StartIndex and @EndIndex.
                  AddPageParameters(vCommand, theStartIndex, theEndIndex);
                  DateTime vTimeSpanStart = DateTime.Now;
                  try
                  {
                     SqlDataReader vReader = (SqlDataReader)Data.SqlServerDriver.CommandExecution(vCommand, false, OperationTypes.Undefined, null);
                     vTable.Load(vReader);
                     // @RecordCount is read only after the rows are loaded, because SQL Server
                     // delivers output parameter values after the result rows.
                     theRecordCount = Convert.ToInt32(vCommand.Parameters["@RecordCount"].Value);
                  }
                  catch (Exception e)
                  {
                     throw e;
                  }
                  finally
                  {
                     // Timing is traced in finally, so failed attempts are traced as well, with
                     // theRecordCount still 0 when the read did not complete.
                     DateTime vTimeSpanStop = DateTime.Now;
                     TraceManager.TELNEREXTrace(OperationTypes.List, (int)vTimeSpanStop.Subtract(vTimeSpanStart).TotalMilliseconds, ourBoundViewName, theRecordCount);
                  }
                  // Leaves the retry loop after a successful attempt.
                  break;
               }
               catch (Exception e)
               {
                  throw e;
               }
               finally
               {
                  // This runs before the outer SqlException handler, so each attempt's connection
                  // is closed before the pause and retry.
                  if (vConnection != null && vConnection.State == ConnectionState.Open)
                     vConnection.Close();
               }
            }
            catch (SqlException e)
            {
               if (e.Number == 1205) //Transaction (Process ID 81) was deadlocked
               {
                  if (vRetryCount < 5)
                  {
                     Thread.Sleep(1000);
                     vRetryCount = vRetryCount + 1;
                  }
                  else
                     throw e;
               }
               else
                  throw e;
            }
         }
         return vTable;
      }

      private int GetRecordCount()
      {
         // Runs only the count query and reads the result from the @RecordCount output parameter.
         // Unlike GetDataPage, it does not check ourStarted and does not retry on error 1205.
         int vRecordCount = 0;
         SqlConnection vConnection = new SqlConnection(Data.SqlServerDriver.GetConnectionString());

         try
         {
            vConnection.Open();
            SqlCommand vCommand = new SqlCommand(GetCountQuery(), vConnection);
            AddQueryParameters(vCommand);
            Data.SqlServerDriver.CommandExecution(vCommand, true, OperationTypes.Undefined, null);
            vRecordCount = Convert.ToInt32(vCommand.Parameters["@RecordCount"].Value);
         }
         catch (Exception e)
         {
            throw e;
         }
         finally
         {
            if (vConnection != null && vConnection.State == ConnectionState.Open)
               vConnection.Close();
         }
         return vRecordCount;
      }

      //Paginazione
      private string GetDataQuery(bool theIncludeLastResultRow)
      {
         // Builds the page query. The WITH part comes first, then an outer SELECT over a subquery
         // that numbers the filtered rows with ROW_NUMBER in the chosen order. Shape: SELECT *
         // FROM (SELECT *, ROW_NUMBER() OVER(order) AS RowNumber FROM (view) AS SUBView [join]
         // WHERE 1=1 AND ...) AS SUB1 WHERE RowNumber BETWEEN @StartIndex AND @EndIndex ORDER BY
         // RowNumber.
         string vResult = "";
         try
         {
            vResult += ViewWithText;

            //Colonne escluse dal risultato
            if (ourHiddenFields.Count > 0)
            {
               {
                  // When some fields are hidden, the raw columns are listed by name in brackets,
                  // leaving out names that split on "|" into exactly three parts with a middle
                  // part of H in any case. Example: "Notes|h|x" is dropped, while "Code" and "A|B"
                  // are kept. Dropped columns still exist in SUBView, so the WHERE parts below can
                  // still search them.
                  string vRows = "";
                  for (int i = 0; i < RawDataColumns.Count; i++)
                  {
                     string name = RawDataColumns[i];
                     string[] vSplitName = name.Split('|');
                     if (vSplitName.Length != 3 || vSplitName[1].ToUpper() != "H")
                        vRows = vRows + (vRows == "" ? "" : ",") + " [" + name + "]";
                  }
                  vResult += "SELECT * FROM (SELECT " + vRows;
               }
            }
            else
               vResult += "SELECT * FROM (SELECT *";

            // WHERE is applied before the window function, so RowNumber runs from 1 up to the
            // filtered count. This is why "RowNumber = @RecordCount" picks the last filtered row.
            vResult += ", ROW_NUMBER() OVER(";
            vResult += GetOrderByClause();
            vResult += ") AS RowNumber";
            vResult += " FROM (" + ViewText + ") AS SUBView";

            //Clausola sicurezza
            string vSecurityFilter = GetSecurityFilter();
            // The join is added only when a security filter applies, because that filter may refer
            // to SYS_SEC_RECO columns.
            if (vSecurityFilter != "")
            {
               vResult += GetSecurityJoin();
            }

            //Ricerca
            string vOrRows = "";
            // Text search ORs a LIKE test over each string column. COALESCE makes NULL columns
            // compare as empty strings, so they cannot turn the whole OR unknown.
            if (GetTextFilter().Trim() != "")
            {
               for (int i = 0; i < ourFields.Count; i++)
               {
                  DataListColumn vField = ourFields[i];
                  if (vField.ColumnDataType == DataListColumnType.String)
                     vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%' ";
               }

               // Hidden string fields join the search only when a bound entity is set and
               // SESS.TryValidate returns true for SEARCH_ON_HIDDEN_FIELDS on its model number.
               if (ourHiddenFields.Count > 0 && ourBoundEntityToValidate != null 
                  && SESS.TryValidate(BindingFigures.GetModelNumber(ourBoundEntityToValidate).MN, "SEARCH_ON_HIDDEN_FIELDS"))
               {
                  for (int i = 0; i < ourHiddenFields.Count; i++)
                  {
                     DataListColumn vField = ourHiddenFields[i];
                     if (vField.ColumnDataType == DataListColumnType.String)
                        vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%' ";
                  }
               }
            }

            // "WHERE 1=1" lets every later condition start with AND.
            vResult += " WHERE 1=1 ";

            if (vOrRows.Trim() != "")
            {
               // 1<>1 is always false, so the group is true only when at least one OR term
               // matches.
               vResult += " AND (1<>1 " + vOrRows + ")";
            }

            //Clausole
            string vAdvancedFilter = GetAdvancedFilter();
            // Exactly one offset clause is added, or none. With an advanced filter, the advanced
            // variant wins and falls back to the plain clause when blank; without one, only the
            // plain clause is considered.
            if (vAdvancedFilter != "")
            {
               if (ourOffsetWhereClauseWithAdvancedFilter.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClauseWithAdvancedFilter + ")";
               else if (ourOffsetWhereClause.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClause + ")";
            } else if (ourOffsetWhereClause.Trim() != "")
               vResult += " AND (" + ourOffsetWhereClause + ")";

            // GetFiltersClause never returns empty, so this part is always added, as "(1=1 ...)".
            string vFiltersClause = GetFiltersClause();
            if (vFiltersClause != "")
            {
               vResult += " AND (" + vFiltersClause + ")";
            }

            if (vAdvancedFilter != "")
            {
               vResult += " AND (" + vAdvancedFilter + ")";
            }

            // The parameters of the universe filter are bound separately, from their own callback
            // in AddQueryParameters.
            string vUniverseFilter = GetUniverseFilter();
            if (vUniverseFilter != "")
            {
               vResult += " AND (" + vUniverseFilter + ")";
            }

            if (vSecurityFilter != "")
            {
               vResult += " AND (" + vSecurityFilter + ")";
            }

            // With theIncludeLastResultRow, the last filtered row is returned along with the page
            // even when it lies outside the range; for example, a request for rows 1 to 20 out of
            // 137 returns rows 1 to 20 plus row 137.
            if (theIncludeLastResultRow)
               vResult += ") AS SUB1 WHERE (RowNumber BETWEEN @StartIndex AND @EndIndex OR RowNumber = @RecordCount) ORDER BY RowNumber";
            else
               vResult += ") AS SUB1 WHERE RowNumber BETWEEN @StartIndex AND @EndIndex ORDER BY RowNumber";
            // OPTIMIZE FOR UNKNOWN makes SQL Server build the plan without using the current
            // parameter values.
            vResult += Environment.NewLine + "OPTION (OPTIMIZE FOR UNKNOWN)";
         }
         catch (Exception e)
         {
            throw e;
         }
         return vResult;
      }

      // The join that ties each row of the view to its record security: by SECURITYIDS when the
      // view lists several ids, else by SECURITYID, else by the row's own ID.
      private string GetSecurityJoin()
      {
         if (ourSecurityIdsIsPresent)
            return " INNER JOIN SYS_SEC_RECO ON SUBView.SECURITYIDS LIKE '%' + CONVERT(VARCHAR(255), SYS_SEC_RECO.ID_______RGD) + '%'";
         return " INNER JOIN SYS_SEC_RECO ON SUBView." + (ourSecurityIdIsPresent ? "SECURITYID" : "ID") + " = SYS_SEC_RECO.ID_______RGD";
      }

      private string GetSecurityFilter()
      {
         // The clause is computed once and then cached. No bound entity, a bypass, or a granted
         // LIST right each mean no restriction. Otherwise rows are limited to the owners returned
         // by SESS.GetRelatedUserByRightOnObject, and to rows delegated to the current user when
         // LIST_DELEGATED is granted and the view has a delegated id. When neither applies, "1=0"
         // hides every row.
         if (ourSecurityFilterClause == null)
         {
            if (ourBoundEntityToValidate == null)
               ourSecurityFilterClause = "";
            else
            {
               string vModelNumber = BindingFigures.GetModelNumber(ourBoundEntityToValidate).MN;

               // Each early return stores an empty clause first, so later calls skip these session
               // checks.
               if (SESS.CanBypassValidate(null, vModelNumber))
               {
                  ourSecurityFilterClause = "";
                  return ourSecurityFilterClause;
               }               
               if (SESS.TryValidate(vModelNumber, "LIST"))
               {
                  ourSecurityFilterClause = "";
                  return ourSecurityFilterClause;
               }
               List<string> vOwners = SESS.GetRelatedUserByRightOnObject(null, "LIST", vModelNumber);
               // The delegated branch needs both a delegated id column in the view and the
               // LIST_DELEGATED right.
               bool vCanListDelegated = ourDelegatedIdIsPresent && SESS.TryValidate(vModelNumber, "LIST_DELEGATED");

               if (vOwners.Count == 0 && !vCanListDelegated)
               {
                  ourSecurityFilterClause = "1=0";
                  return ourSecurityFilterClause;
               }

               ourSecurityFilterClause = "";
               if (vOwners.Count > 0)
               {
                  string vOwnersString = "";
                  foreach (string vOwnerID in vOwners)
                  {
                     // Each owner id becomes a SQL string literal with its single quotes doubled,
                     // and a null id becomes ''. For example, a'b becomes 'a''b'.
                     vOwnersString += (vOwnersString == "" ? "" : ",") + "'" + (vOwnerID ?? "").Replace("'", "''") + "'";
                  }
                  ourSecurityFilterClause = "(SYS_SEC_RECO.OWNER____OWN IN (" + vOwnersString + ")";
                  // When the view has a factual owner id, a row is also visible if that column
                  // matches one of the owners, even when the record's owner does not.
                  if (ourFactualOwnerIdIsPresent)
                  {
                     ourSecurityFilterClause += " OR SUBView.factualownerid IN (" + vOwnersString + ")";
                  }
                  ourSecurityFilterClause += ")";
               }

               // Example with owners u1 and u2, a factual owner column and delegation:
               // ((SYS_SEC_RECO.OWNER____OWN IN ('u1','u2') OR SUBView.factualownerid IN
               // ('u1','u2')) OR SUBView.delegatedid = @CurrentUser).
               if (vCanListDelegated)
               {
                  // @CurrentUser is added to every command by AddQueryParameters, taken from
                  // SESS.ActiveSession.IDUSER_UID.
                  string vDelegatedClause = "SUBView.delegatedid = @CurrentUser";
                  if (ourSecurityFilterClause != "")
                     ourSecurityFilterClause = "(" + ourSecurityFilterClause + " OR " + vDelegatedClause + ")";
                  else
                     ourSecurityFilterClause = vDelegatedClause;
               }
            }
         }
         return ourSecurityFilterClause;
      }

      //Conteggio
      private string GetCountQuery()
      {
         // Uses the same FROM, join and WHERE parts as GetDataQuery but assigns COUNT(1) to
         // @RecordCount instead of returning rows. The two queries must stay in step, or the total
         // and the row numbers will disagree.
         string vResult = "";
         try
         {
            vResult += ViewWithText + (ViewWithText == "" ? "" : Environment.NewLine);
            vResult += "SELECT @RecordCount = COUNT(1) FROM (" + ViewText + ") AS SUBView";

            //Clausola sicurezza
            string vSecurityFilter = GetSecurityFilter();
            if (vSecurityFilter != "")
            {
               vResult += GetSecurityJoin();
            }
            vResult += " WHERE 1=1 ";

            //Ricerca
            string vOrRows = "";
            // Uses the same search rules as the page query, hidden fields included.
            if (GetTextFilter().Trim() != "")
            {

               for (int i = 0; i < ourFields.Count; i++)
               {
                  DataListColumn vField = ourFields[i];
                  if (vField.ColumnDataType == DataListColumnType.String)
                     vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%'";
               }

               if (ourHiddenFields.Count > 0 && ourBoundEntityToValidate != null 
                  && SESS.TryValidate(BindingFigures.GetModelNumber(ourBoundEntityToValidate).MN, "SEARCH_ON_HIDDEN_FIELDS"))
               {
                  for (int i = 0; i < ourHiddenFields.Count; i++)
                  {
                     DataListColumn vField = ourHiddenFields[i];
                     if (vField.ColumnDataType == DataListColumnType.String)
                        vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%' ";
                  }
               }
            }

            if (vOrRows.Trim() != "")
            {
               vResult += " AND (1<>1 " + vOrRows + ")";
            }

            //Clausole
            string vAdvancedFilter = GetAdvancedFilter();
            if (vAdvancedFilter != "")
            {
               if (ourOffsetWhereClauseWithAdvancedFilter.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClauseWithAdvancedFilter + ")";
               else if (ourOffsetWhereClause.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClause + ")";
            } else if (ourOffsetWhereClause.Trim() != "")
               vResult += " AND (" + ourOffsetWhereClause + ")";

            string vFiltersClause = GetFiltersClause();
            if (vFiltersClause != "")
            {
               vResult += " AND (" + vFiltersClause + ")";
            }

            if (vAdvancedFilter != "")
            {
               vResult += " AND (" + vAdvancedFilter + ")";
            }

            string vUniverseFilter = GetUniverseFilter();
            if (vUniverseFilter != "")
            {
               vResult += " AND (" + vUniverseFilter + ")";
            }

            if (vSecurityFilter != "")
            {
               vResult += " AND (" + vSecurityFilter + ")";
            }

            vResult += Environment.NewLine + "OPTION (OPTIMIZE FOR UNKNOWN)";
         }
         catch (Exception e)
         {
            throw e;
         }
         return vResult;
      }

      private string GetSumQuery(string theColumnName, string theFilter)
      {
         // Assigns to @SumValue the total of theColumnName over the filtered rows, with theFilter
         // added last when it is given. The column name is placed inside brackets as given. Text
         // search here covers only the visible fields.
         string vResult = "";
         try
         {
            // A non-empty WITH part is prefixed with a semicolon, because a WITH clause must begin
            // its own statement in a batch.
            vResult += (ViewWithText == "" ? "" : ";") + ViewWithText;
            // The inner COALESCE counts NULL values as 0. The outer one returns 0 when no row
            // passes the filters, because SUM over an empty set is NULL.
            vResult += "SELECT @SumValue = COALESCE(SUM(COALESCE([" + theColumnName + "], 0)),0) FROM (" + ViewText + ") AS SUBView";

            //Clausola sicurezza
            string vSecurityFilter = GetSecurityFilter();
            if (vSecurityFilter != "")
            {
               vResult += GetSecurityJoin();
            }

            vResult += " WHERE 1=1 ";

            //Ricerca
            string vOrRows = "";
            for (int i = 0; i < ourFields.Count; i++)
            {
               DataListColumn vField = ourFields[i];
               if (GetTextFilter().Trim() != "" && vField.ColumnDataType == DataListColumnType.String)
                  vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%'";
            }

            if (vOrRows.Trim() != "")
            {
               vResult += " AND (1<>1 " + vOrRows + ")";
            }

            //Clausole
            string vAdvancedFilter = GetAdvancedFilter();
            if (vAdvancedFilter != "")
            {
               if (ourOffsetWhereClauseWithAdvancedFilter.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClauseWithAdvancedFilter + ")";
               else if (ourOffsetWhereClause.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClause + ")";
            } else if (ourOffsetWhereClause.Trim() != "")
               vResult += " AND (" + ourOffsetWhereClause + ")";

            string vFiltersClause = GetFiltersClause();
            if (vFiltersClause != "")
            {
               vResult += " AND (" + vFiltersClause + ")";
            }

            if (vAdvancedFilter != "")
            {
               vResult += " AND (" + vAdvancedFilter + ")";
            }

            string vUniverseFilter = GetUniverseFilter();
            if (vUniverseFilter != "")
            {
               vResult += " AND (" + vUniverseFilter + ")";
            }

            if (vSecurityFilter != "")
            {
               vResult += " AND (" + vSecurityFilter + ")";
            }

            // theFilter is appended as raw SQL; null or empty adds nothing.
            if (theFilter != "" && theFilter != null)
            {
               vResult += " AND (" + theFilter + ")";
            }

            vResult += Environment.NewLine + "OPTION (OPTIMIZE FOR UNKNOWN)";
         }
         catch (Exception e)
         {
            throw e;
         }
         return vResult;
      }

      public string GetDistinctQuery(string theDistinctExpression)
      {
         // Builds SELECT DISTINCT of the given expression over the filtered view. Search, offset,
         // advanced, universe and security filters are applied, but GetFiltersClause and the
         // OPTION line are not. Without the OPTION line, the caller can append ORDER BY directly.
         string vResult = "";
         try
         {
            vResult += ViewWithText;
            vResult += "SELECT DISTINCT " + theDistinctExpression + " FROM (" + ViewText + ") AS SUBView";

            //Clausola sicurezza
            string vSecurityFilter = GetSecurityFilter();
            if (vSecurityFilter != "")
            {
               vResult += GetSecurityJoin();
            }
            vResult += " WHERE 1=1 ";

            //Ricerca
            string vOrRows = "";
            if (GetTextFilter().Trim() != "")
            {
               for (int i = 0; i < ourFields.Count; i++)
               {
                  DataListColumn vField = ourFields[i];
                  if (vField.ColumnDataType == DataListColumnType.String)
                     vOrRows = vOrRows + " OR COALESCE([" + vField.Name + "], '') LIKE '%' + @fullTextSearch + '%'";
               }
            }

            if (vOrRows.Trim() != "")
            {
               vResult += " AND (1<>1 " + vOrRows + ")";
            }

            //Clausole
            string vAdvancedFilter = GetAdvancedFilter();
            if (vAdvancedFilter != "")
            {
               if (ourOffsetWhereClauseWithAdvancedFilter.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClauseWithAdvancedFilter + ")";
               else if (ourOffsetWhereClause.Trim() != "")
                  vResult += " AND (" + ourOffsetWhereClause + ")";
            } else if (ourOffsetWhereClause.Trim() != "")
               vResult += " AND (" + ourOffsetWhereClause + ")";

            if (vAdvancedFilter != "")
            {
               vResult += " AND (" + vAdvancedFilter + ")";
            }

            string vUniverseFilter = GetUniverseFilter();
            if (vUniverseFilter != "")
            {
               vResult += " AND (" + vUniverseFilter + ")";
            }

            if (vSecurityFilter != "")
            {
               vResult += " AND (" + vSecurityFilter + ")";
            }
         }
         catch (Exception e)
         {
            throw e;
         }
         return vResult;
      }

      public override DataTable GetFilterValues(DataListFilter theDataListFilter)
      {
         SqlConnection vConnection = new SqlConnection(Data.SqlServerDriver.GetConnectionString());
         DataTable vTable = new DataTable();
         try
         {
            vConnection.Open();
            SqlCommand vCommand = new SqlCommand();
            // ORDER BY repeats the distinct expression, because SQL Server requires ORDER BY items
            // to appear in a SELECT DISTINCT list. The direction text is taken from the filter as
            // it stands.
            vCommand.CommandText = GetDistinctQuery(theDataListFilter.TELNEREXDistinctExpression) + " ORDER BY "+ theDataListFilter.TELNEREXDistinctExpression+" "+theDataListFilter.TELNEREXOrderByDirection;
            AddQueryParameters(vCommand);
            vCommand.Connection = vConnection;
            SqlDataReader vReader = (SqlDataReader)Data.SqlServerDriver.CommandExecution(vCommand, false, OperationTypes.GetLookup, ourBoundViewName);
            vTable.Load(vReader);
            // The return inside try still runs the finally block, which closes the connection
            // after the rows have been loaded.
            return vTable;
         }
         catch (Exception e)
         {
            throw e;
         }
         finally
         {
            if (vConnection != null && vConnection.State == ConnectionState.Open)
               vConnection.Close();
         }
      }

      private void AddQueryParameters(SqlCommand theSqlCommand)
      {
         try
         {
            // Every query gets the same full parameter set, whether or not its text uses each
            // parameter. A blank search becomes DBNull, which matches the search block being left
            // out of the text in that case.
            theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter("@fullTextSearch", GetTextFilter().Trim() == "" ? (object)DBNull.Value : GetTextFilter().Trim()));
            for (int i = 0; i < ourOffsetParameters.Count; i++)
            {
               theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter(ourOffsetParameters.GetKey(i).ToString(),
                  ourOffsetParameters.GetByIndex(i)));
            }
            // A data-list filter parameter with the same name as an offset parameter replaces it,
            // so the filter value takes effect.
            List<SqlParameter> vDataListFilterParameters = GetDataListFilterParameters();
            foreach (SqlParameter vSqlParameter in vDataListFilterParameters)
            {
               if (theSqlCommand.Parameters.Contains(vSqlParameter.ParameterName))
               {
                  theSqlCommand.Parameters.Remove(theSqlCommand.Parameters[vSqlParameter.ParameterName]);
               }
            }

            foreach (SqlParameter vParameter in vDataListFilterParameters.ToArray())
            {
               // Copies are made through GetTypedParameter instead of adding the callback's
               // SqlParameter objects, because an SqlParameter can belong to only one command's
               // parameter collection at a time.
               theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter(vParameter.ParameterName,
                  vParameter.Value));
            }

            foreach (SqlParameter vParameter in GetDataListAdvancedFilterParameters().ToArray())
            {
               theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter(vParameter.ParameterName,
                  vParameter.Value));
            }

            foreach (SqlParameter vParameter in GetUniverseFilterParameters().ToArray())
            {
               theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter(vParameter.ParameterName,
                  vParameter.Value));
            }

            // Both output parameters are added to every command, so one parameter set fits the
            // count, page and sum queries alike.
            theSqlCommand.Parameters.Add("@RecordCount", SqlDbType.Int);
            theSqlCommand.Parameters["@RecordCount"].Direction = ParameterDirection.Output;

            theSqlCommand.Parameters.Add("@SumValue", SqlDbType.Decimal);
            theSqlCommand.Parameters["@SumValue"].Precision = 18;
            theSqlCommand.Parameters["@SumValue"].Scale = 5;
            theSqlCommand.Parameters["@SumValue"].Direction = ParameterDirection.Output;

            theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter("@CurrentUser", SESS.ActiveSession.IDUSER_UID));
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      private void AddPageParameters(SqlCommand theSqlCommand, int theStartIndex, int theEndIndex)
      {
         try
         {
            // Turns the zero-based start into a one-based RowNumber and keeps the end as given.
            // For example, theStartIndex 20 and theEndIndex 40 select RowNumber 21 to 40, which
            // are the 21st to 40th rows.
            theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter("@StartIndex", theStartIndex + 1));
            theSqlCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter("@EndIndex", theEndIndex));
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      private string ViewText
      {
         get
         {
            // Reading either property loads and splits the view on first use, filling both fields
            // at once.
            if (ourViewText == null)
               SplitViewWithText();
            return ourViewText;
         }
      }

      private string ViewWithText
      {
         get
         {
            if (ourViewWithText == null)
               SplitViewWithText();
            return ourViewWithText;
         }
      }

      /// <summary>
      /// The query with with statement can be returned by driven functions
      /// </summary>
      private void SplitViewWithText()
      {
         // Text that starts with "with " (ignoring case and leading spaces) is split at a
         // --ENDWITH marker. Text before the marker becomes the WITH part, followed by a newline;
         // text after it becomes the body placed inside FROM (...). Example: "WITH x AS (...)
         // --ENDWITH SELECT * FROM x" gives "WITH x AS (...) " plus a newline, and "SELECT * FROM
         // x".
         string rawView = GetView();
         if (rawView.Trim().ToLower().StartsWith("with "))
         {
            int endWithIdx = rawView.IndexOf("--ENDWITH");
            ourViewText = rawView.Remove(0, endWithIdx + "--ENDWITH".Length).Trim();
            ourViewWithText = rawView.Remove(endWithIdx) + Environment.NewLine;
         }
         else
         {
            ourViewText = rawView;
            ourViewWithText = "";
         }
      }

      private string GetView()
      {
         // Looks for an embedded resource named <assembly name>.Modules.<first three characters of
         // the view name>.Views.<view name from the fifth character>.sql. It searches the custom
         // core assembly first when one is set, then the assembly of this instance's runtime type.
         // Example: ABC_ORDERS looks for ...Modules.ABC.Views.ORDERS.sql. The view name must be at
         // least four characters long.
         Stream vStream = null;
         if (BoundApplication.Current != null && BoundApplication.Current.CustomCoreAssembly != null)
            vStream = BoundApplication.Current.CustomCoreAssembly.GetManifestResourceStream(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + ourBoundViewName.Substring(0, 3) + ".Views." +  ourBoundViewName.Remove(0, 4) + ".sql");
            if (vStream == null)
                vStream =
                    GetType()
                        .Assembly.GetManifestResourceStream(GetType().Assembly.GetName().Name +
                                                            ".Modules." + ourBoundViewName.Substring(0, 3) + ".Views." +
                                                            ourBoundViewName.Remove(0, 4) + ".sql");

            // When neither assembly has the resource, the view name itself is returned as the view
            // text.
            if (vStream == null) return ourBoundViewName;
            // Without a byte order mark, the resource is read as UTF-16 little-endian; a byte
            // order mark, when present, decides the encoding instead.
            StreamReader vTextStreamReader = new StreamReader(vStream, Encoding.Unicode);
         string vResult = vTextStreamReader.ReadToEnd();
         vTextStreamReader.Close();
         vStream.Close();
         return vResult;
      }


      private void InitializeColumns()
      {
         // Runs the view with WHERE 1=0 to get its column schema without any rows. Only offset and
         // data-list filter parameters are bound, so any other parameter the view text refers to
         // would be undeclared here.
         SqlConnection vConnection = new SqlConnection(Data.SqlServerDriver.GetConnectionString());
         DataTable vTable = new DataTable();
         try
         {
            vConnection.Open();
            SqlCommand vCommand = new SqlCommand();
            // ViewWithText is either empty or ends with a newline, so it can be joined directly in
            // front of the SELECT.
            vCommand.CommandText = ViewWithText + "SELECT * FROM (" + ViewText + ") AS SUBView where 1=0";
            for (int i = 0; i < ourOffsetParameters.Count; i++)
            {
               vCommand.Parameters.Add(Data.SqlServerDriver.GetTypedParameter(ourOffsetParameters.GetKey(i).ToString(), 
                  ourOffsetParameters.GetByIndex(i)));
            }
            List<SqlParameter> vDataListFilterParameters = GetDataListFilterParameters();
            foreach (SqlParameter vSqlParameter in vDataListFilterParameters)
            {
                if (vCommand.Parameters.Contains(vSqlParameter.ParameterName))
                {
                    vCommand.Parameters.Remove(vCommand.Parameters[vSqlParameter.ParameterName]);
                }
            }
            vCommand.Parameters.AddRange(vDataListFilterParameters.ToArray());
            vCommand.Connection = vConnection;
            SqlDataReader vReader = vCommand.ExecuteReader();
            vTable.Load(vReader);
         }
         catch (Exception e)
         {
            throw e;
         }
         finally
         {
            if (vConnection != null && vConnection.State == ConnectionState.Open)
               vConnection.Close();
         }
         // Runs after the connection has been closed and works only on the loaded column set.
         InitializeColumnsFromDataTable(vTable.Columns);
      }
   }
}
