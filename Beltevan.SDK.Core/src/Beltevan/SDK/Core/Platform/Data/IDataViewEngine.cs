/*
 * Defines the contract of an engine that pages, filters and sums a data list. Start receives the
 * filter parts: a text filter, data-list filter values and their SQL parameters, advanced filter
 * text and parameters, and a universe filter with its parameters. Afterwards GetDataPage,
 * GetFilterValues and ComputeSum serve the view. ISqlQuery exposes a query's text and a
 * test-parameters query.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace Beltevan.SDK.Core.Platform.Data
{
    /// <summary>
    /// Each delegate returns one filter part: filter text from the string ones, and filter values
    /// or SqlParameter lists from the others.
    /// </summary>
    public delegate string TELNEREXGetTextFilterHandler();

    public delegate List<DataListFilterValue> TELNEREXGetDataListFilterValuesHandler();

    public delegate List<SqlParameter> TELNEREXGetDataListFilterParametersHandler();

    public delegate List<SqlParameter> TELNEREXGetDataListAdvancedFilterParametersHandler();

    public delegate string TELNEREXGetAdvancedFilterHandler();

    public delegate string TELNEREXGetUniverseFilterHandler();

    public delegate List<SqlParameter> TELNEREXGetUniverseFilterParametersHandler();

    public interface IDataViewEngine
    {
        /// <summary>
        /// Colonne grezze lette dalla query di data retrieval
        /// </summary>
        List<string> RawDataColumns { get; }

        /// <summary>
        /// Numero di tuple selezionate dalla query
        /// </summary>
        int RecordCount { get; }

        bool IsStarted { get; }

        List<DataListColumn> Fields { get; }

        List<DataListColumn> HiddenFields { get; }

        string TELNEREXDataDefinitionHash { get; }
        
        /// <summary>
        /// Unlike the other properties this one is settable, so a caller can replace the ordering
        /// clause.
        /// </summary>
        string TELNEREXCustomOrderByClause { get; set; }

        void Start(
            TELNEREXGetTextFilterHandler theTELNEREXGetTextFilterHandler,
            TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler,
            TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler,
            TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler,
            TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler,
            TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler,
            TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler);

        /// <summary>
        /// Same as the overload above, except that the text filter is passed as a fixed string
        /// instead of a callback.
        /// </summary>
        void Start(
            string theTextFilter,
            TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler,
            TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler,
            TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler,
            TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler,
            TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler,
            TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler);

        /// <summary>
        /// Dato l'indice dell'ultima tupla pre-recuperata, restituisce un nuovo blocco di 'theDataPageSize' tuple.
        /// </summary>
        DataTable GetDataPage(int theStartIndex, int theEndIndex, bool theIncludeLastResultRow, out int theRecordCount);

        DataTable GetFilterValues(DataListFilter theDataListFilter);

        /// <summary>
        /// Sums one column; the overload below also takes a filter string.
        /// </summary>
        decimal ComputeSum(string theDataListColumn);
        decimal ComputeSum(string theDataListColumn, string theFilter);
    }

    public interface ISqlQuery
    {
        string QueryText { get; }

        string TestParametersQuery { get; }

    }
}
