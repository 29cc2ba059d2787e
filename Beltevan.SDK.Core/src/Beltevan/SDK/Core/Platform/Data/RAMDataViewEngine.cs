/*
 * Serves pages of rows from an in-memory DataTable, with two small attributes that only carry
 * strings for other code to read. The engine is built around the table, then Start stores the
 * filter callbacks and sets up columns from the table's schema. Each page or count request
 * rebuilds a row filter from the data-list filter values, selects matching rows, sorts them by the
 * custom or default order clause, and copies the requested slice into a clone of the table.
 * Missing callbacks fall back to empty strings or lists, so filtering simply matches every row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Holds one checksum string, fixed at construction and read back through ChecksumString.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field )]
	public class Checksum : Attribute
	{
		private string ourChecksum;

		public string ChecksumString
		{
			get
			{
				return ourChecksum;
			}
		}

		public Checksum( string theChecksum )
		{
			ourChecksum = theChecksum;
		}
	}

	/// <summary>
	/// Holds a model number, code and name given at construction, and exposes them read-only.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class AreaData : Attribute
	{
		private string ourCode;
		private string ourName;
		private string ourModelNumber;

		public string ModelNumber
		{
			get
			{
				return ourModelNumber;
			}
		}

		public string Name
		{
			get
			{
				return ourName;
			}
		}

		public string Code
		{
			get
			{
				return ourCode;
			}
		}

		public AreaData( string theModelNumber, string theCode, string theName )
		{
			ourModelNumber = theModelNumber;
			ourCode = theCode;
			ourName = theName;
		}
	}

	public class RAMDataViewEngine : DataViewEngineBase
	{
		/// <summary>
		/// A reference to the caller's table, not a copy, so later changes to it show up in the
		/// next page or count.
		/// </summary>
		private DataTable ourBoundDataTable;
		private string ourCustomOrderByClause;
		private bool ourStarted;
		private TELNEREXGetTextFilterHandler ourTELNEREXGetTextFilterHandler;
		private TELNEREXGetAdvancedFilterHandler ourTELNEREXGetAdvancedFilterHandler;
		private TELNEREXGetDataListFilterValuesHandler ourTELNEREXGetDataListFilterValuesHandler;
		private TELNEREXGetDataListFilterParametersHandler ourTELNEREXGetDataListFilterParametersHandler;
		private TELNEREXGetDataListAdvancedFilterParametersHandler ourTELNEREXGetDataListAdvancedFilterParametersHandler;
		/// <summary>
		/// Keyed by parameter name; the SortedList keeps entries in key order, which fixes the
		/// order they are added to a command.
		/// </summary>
		private System.Collections.SortedList ourOffsetParameters = new System.Collections.SortedList();

		public override int RecordCount
		{
			get
			{
				// Runs a full filtered Select on every read, so the count always reflects the
				// current filters.
				return GetRecordCount();
			}
		}

		public override bool IsStarted
		{
			get
			{
				return ourStarted;
			}
		}

		public override string TELNEREXDataDefinitionHash
		{
			get
			{
				string myDefinitions = "";
				foreach( DataColumn myColumn in ourBoundDataTable.Columns )
				{
					// Adds name and caption per column with no separator between columns, e.g.
					// Id/"ID" and Name/"Name" give "Id|IDName|Name".
					myDefinitions += myColumn.ColumnName + "|" + myColumn.Caption;
				}

				return Utility.GetTextHashSHA1( myDefinitions );
			}
		}


		public RAMDataViewEngine( DataTable theDataTable )
		{
			ourBoundDataTable = theDataTable;
		}

		/// <summary>
		/// The two universe handlers are accepted but not kept.
		/// </summary>
		public override void Start( TELNEREXGetTextFilterHandler theTELNEREXGetTextFilterHandler, TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler, TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler, TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler, TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler, TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler, TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler )
		{
			ourTELNEREXGetTextFilterHandler = theTELNEREXGetTextFilterHandler;
			ourTELNEREXGetAdvancedFilterHandler = theTELNEREXGetAdvancedFilterHandler;
			ourTELNEREXGetDataListFilterValuesHandler = theTELNEREXGetDataListFilterValuesHandler;
			ourTELNEREXGetDataListFilterParametersHandler = theTELNEREXGetDataListFilterParametersHandler;
			ourTELNEREXGetDataListAdvancedFilterParametersHandler = theTELNEREXGetDataListAdvancedFilterParametersHandler;
			// Columns are set up before the started flag is raised, so IsStarted is true only once
			// this has returned.
			InitializeColumns();

			ourStarted = true;
		}

		private string GetTextFilter()
		{
			if( ourTELNEREXGetTextFilterHandler == null )
			{
				return "";
			}

			return ourTELNEREXGetTextFilterHandler();
		}

		private string GetAdvancedFilter()
		{
			if( ourTELNEREXGetAdvancedFilterHandler == null )
			{
				return "";
			}

			return ourTELNEREXGetAdvancedFilterHandler();
		}

		List<DataListFilterValue> GetDataListFilterValues()
		{
			if( ourTELNEREXGetDataListFilterValuesHandler == null )
			{
				return new List<DataListFilterValue>();
			}

			return ourTELNEREXGetDataListFilterValuesHandler();
		}

		List<SqlParameter> GetDataListFilterParameters()
		{
			if( ourTELNEREXGetDataListFilterParametersHandler == null )
			{
				return new List<SqlParameter>();
			}

			return ourTELNEREXGetDataListFilterParametersHandler();
		}

		List<SqlParameter> GetDataListAdvancedFilterParameters()
		{
			if( ourTELNEREXGetDataListAdvancedFilterParametersHandler == null )
			{
				return new List<SqlParameter>();
			}

			return ourTELNEREXGetDataListAdvancedFilterParametersHandler();
		}

		private string GetOrderByClause()
		{
			// A non-null custom clause wins even when it is empty; only null falls back to the
			// default.
			if( ourCustomOrderByClause != null )
			{
				return ourCustomOrderByClause;
			}

			return ourDefaultOrderByClause;
		}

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

		private string GetFiltersClause()
		{
			// Starting from an always-true term lets every condition begin with " AND "; with no
			// usable values every row matches.
			string myClause = "1=1";
			foreach( DataListFilterValue myDataListFilterValue in GetDataListFilterValues() )
			{
				if( myDataListFilterValue.Value != null )
				{
					// Values with no value set are skipped, and single quotes are doubled, so
					// O'Brien becomes 'O''Brien'.
					myClause += " AND " + myDataListFilterValue.DistinctExpression + " = '" + myDataListFilterValue.Value.ToString().Replace( "'", "''" ) + "'";
				}
			}

			return myClause;
		}

		public override DataTable GetDataPage( int theStartIndex, int theEndIndex, bool theIncludeLastResultRow, out int theRecordCount )
		{
			// Clone copies the schema only, so imported rows fit and the bound table is left
			// untouched.
			DataTable myDataPage = ourBoundDataTable.Clone();
			// The SQL-style clause is turned into DataTable sort syntax, e.g. "ORDER BY Name DESC"
			// becomes "name desc".
			DataRow[] myMatchingRows = ourBoundDataTable.Select( GetFiltersClause(), GetOrderByClause().ToLower().Replace( "order by ", "" ) );
			// Start is inclusive and zero-based, end is exclusive, and both are clamped to the
			// matches: start 10, end 20 with 15 matches copies indexes 10 to 14.
			for( int myIndex = theStartIndex; myIndex < theEndIndex && myIndex < myMatchingRows.Length; myIndex++ )
			{
				myDataPage.ImportRow( myMatchingRows[myIndex] );
			}

			// With 50 matches and end 20, index 49 is appended after the page; with end 49 or more
			// nothing is appended.
			if( theIncludeLastResultRow && theEndIndex < myMatchingRows.Length - 1 )
			{
				myDataPage.ImportRow( myMatchingRows[myMatchingRows.Length - 1] );
			}

			// Added after importing, so the numbers belong to the page only: start 10 numbers rows
			// 11 onwards, and an appended last row gets the next number, not its true position.
			myDataPage.Columns.Add( "RowNumber", typeof( Int64 ) );
			int myCount = theStartIndex;
			foreach( DataRow myRow in myDataPage.Rows )
			{
				myCount++;
				myRow["RowNumber"] = myCount;
			}
			// Reports the total number of matches, not the number of rows in the page.
			theRecordCount = myMatchingRows.Length;

			return myDataPage;
		}

		private int GetRecordCount()
		{
			return ourBoundDataTable.Select( GetFiltersClause(), "" ).Length;
		}

		public override DataTable GetFilterValues( DataListFilter theDataListFilter )
		{
			return new DataTable();
		}

		private void AddQueryParameters( SqlCommand theSqlCommand )
		{
			try
			{
				bool myAnyTextSearchField = false;
				// The text-search flag can only be set inside this loop, so with no fields
				// @fullTextSearch is never added.
				for( int myIndex = 0; myIndex < ourFields.Count; myIndex++ )
				{
					var myColumnType = ourFields[myIndex].ColumnDataType;
					if( GetTextFilter().Trim() != "" )
					{
						myAnyTextSearchField = true;
					}
				}
				if( myAnyTextSearchField )
				{
					theSqlCommand.Parameters.AddWithValue( "@fullTextSearch", GetTextFilter().Trim() == "" ? (object)DBNull.Value : GetTextFilter().Trim() );
				}
				for( int myIndex = 0; myIndex < ourOffsetParameters.Count; myIndex++ )
				{
					theSqlCommand.Parameters.AddWithValue( ourOffsetParameters.GetKey( myIndex ).ToString(), ourOffsetParameters.GetByIndex( myIndex ) );
				}
				// The output @RecordCount parameter is added last, after the offset parameters and
				// data-list filter parameters.
				theSqlCommand.Parameters.AddRange( GetDataListFilterParameters().ToArray() );
				theSqlCommand.Parameters.Add( "@RecordCount", SqlDbType.Int );
				theSqlCommand.Parameters["@RecordCount"].Direction = ParameterDirection.Output;
			}
			catch( Exception myException )
			{
				throw myException;
			}
		}

		private void AddPageParameters( SqlCommand theSqlCommand, int theStartIndex, int theEndIndex )
		{
			try
			{
				// Converts the zero-based start to one-based while keeping end as is: start 0, end
				// 20 gives @StartIndex 1, @EndIndex 20.
				theSqlCommand.Parameters.AddWithValue( "@StartIndex", theStartIndex + 1 );
				theSqlCommand.Parameters.AddWithValue( "@EndIndex", theEndIndex );
			}
			catch( Exception myException )
			{
				throw myException;
			}
		}

		private void InitializeColumns()
		{
			InitializeColumnsFromDataTable( ourBoundDataTable.Columns );
		}
	}
}
