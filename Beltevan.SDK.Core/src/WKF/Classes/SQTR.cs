/*
 * Defines a bound entity on table SYS_WKF_SQTR, where each row holds one named, positioned value
 * with a maximum, a negative threshold and a context code, and belongs to an SREC row through
 * IDSREC_UID. Its two methods build and fill a report object: RatingInfo averages values over
 * every record returned by a named custom query, and ScoreInfo reads the SREC with the highest
 * ID_______IDE for a single record. Both report classes run a summary query and then a per-name
 * detail query, turning each detail row into a nested GaugeInfo. Only rows with VALORE___ING above
 * zero for the requested CODAMBIT_TXC count. Results are read through read-only properties after
 * Read returns true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
#pragma warning disable CS1711, CS1574, IDE1006, RCS1163

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
  [TableBinding("SYS_WKF_SQTR", false, true, false), ModelNumber("MSTSYS-PRJ-ERP-WKF-SQTR")]
  public class SQTR : BoundEntity
  {
	// Id Stato del Record
	[FieldBinding("IDSREC___UID", null, false, false, "Id Stato del Record"), FieldRuleString("UID", true), ParentBinding(typeof(SREC)), PartNumber("UN0386XD")]
	public string IDSREC_UID;

    // Posizione
    [FieldBinding("POSIZ____ING", null, true, false, "Posizione"), FieldRuleNumeric("ING", 0), PartNumber("UN1386XD")]
    public Int64 POSIZ_ING;

    // Nome
    [FieldBinding("NOME_____TXG", null, true, false, "Nome"), FieldRuleString("TXG", true), PartNumber("UN2386XD")]
    public string NOME_TXG;

    // Descrizione
    [FieldBinding("DESCRIZ__TXX", null, true, false, "Descrizione"), FieldRuleString("TXX", false), PartNumber("UN3386XD")]
    public string DESCRIZ_TXX;

    // Nota
    [FieldBinding("NOTA_____TXX", null, true, false, "Nota"), FieldRuleString("TXX", false), PartNumber("UN4386XD")]
    public string NOTA_TXX;

    // Valore massimo
    [FieldBinding("VALMAX___ING", null, true, false, "Valore massimo"), FieldRuleNumeric("ING", 0), PartNumber("UN5386XD")]
    public Int64 VALMAX_ING;

    // Soglia negativa
    [FieldBinding("SOGLNEG__ING", null, true, false, "Soglia negativa"), FieldRuleNumeric("ING", 0), PartNumber("UN6386XD")]
    public Int64 SOGLNEG_ING;

    // Valore
    [FieldBinding("VALORE___ING", null, true, false, "Valore"), FieldRuleNumeric("ING", 0), PartNumber("UN7386XD")]
    public Int64 VALORE_ING;

	// Codice Ambito applicativo
	[FieldBinding("CODAMBIT_TXC", null, true, false, "Codice Ambito applicativo"), FieldRuleString(0, 50, null, false, null), PartNumber("JN4386YD")]
	public string CODAMBIT_TXC;

//##SECTION BEGIN [Type: WKF::SQTR - CustomMethods]

	public bool GetRatingInfo(string theRecordId, string theQueryName, string theRatingContextCode, out RatingInfo theRatingInfo, out ErrorMessage theErrorMessage)
    {
	    // A new RatingInfo is built on each call; on failure theRatingInfo is null and
	    // theErrorMessage carries the cause. A partly filled object is never returned.
	    try
	    {
		    theRatingInfo = new RatingInfo();

		    if (!theRatingInfo.Read(theRecordId, theQueryName, theRatingContextCode, out theErrorMessage))
			    throw new ErrorMessageException(theErrorMessage);

		    return true;
	    }
	    catch (Exception exception)
	    {
		    theErrorMessage = new ErrorMessage(exception);

		    theRatingInfo = null;

		    return false;
	    }
	}

	public bool GetScoreInfo(string theRecordId, string theRatingContextCode, out ScoreInfo theScoreInfo, out ErrorMessage theErrorMessage)
	{
		// Same wrapper pattern as GetRatingInfo, but for the single-record ScoreInfo report.
		try
		{
			theScoreInfo = new ScoreInfo();

			if (!theScoreInfo.Read(theRecordId, theRatingContextCode, out theErrorMessage))
				throw new ErrorMessageException(theErrorMessage);

			return true;
		}
		catch (Exception exception)
		{
			theErrorMessage = new ErrorMessage(exception);

			theScoreInfo = null;

			return false;
		}
	}

//##SECTION END [Type: WKF::SQTR - CustomMethods]


	[Serializable]
	public class RatingInfo
	{
		/// <summary>
		/// These fields are filled only by Read; when no qualifying rows exist they keep their
		/// defaults of zero and an empty gauge list.
		/// </summary>
		private decimal ourRanking;
		private int ourCases;
		private int ourMaxValue;
		private int ourNegativeLevel;
		private List<GaugeInfo> ourGaugesInfo = new List<GaugeInfo>();

		public bool Read(string theId, string theQueryName, string theRatingContextCode, out ErrorMessage theErrorMessage)
		{
			try
			{
				bool customStatement;

				// The named custom statement is pasted into both queries as a subquery. It must
				// return a single column named ID_______RGD, because one query joins on that name
				// and the other uses it in an IN list. It may use @ID, which is always supplied.
				var SQLQuery = SqlServerDriver.GetCustomStatement(theQueryName, out customStatement);

				// The inner query averages each record's positive values and the outer one
				// averages those per-record results. CASES counts the records. Example: record A
				// with 4 and 1 gives 2.5, record B with 5 gives 5, so RANKING is 3.75 and CASES is
				// 2. The decimal conversion keeps the .5, which an integer AVG in SQL Server would
				// drop.
				var SQLStatement =
@"" + "SELECT" +
@" " + " AVG(RANKING) AS RANKING," +
@" " + " COUNT(1) AS CASES," +
@" " + " AVG(MAXVALUE) AS MAXVALUE," +
@" " + " AVG(NEGATIVELEVEL) AS NEGATIVELEVEL" +
@" " + " FROM (" +
@" " + "  SELECT" +
@" " + "   AVG(CONVERT(decimal, SYS_WKF_SQTR.VALORE___ING)) AS RANKING," +
@" " + "   AVG(SYS_WKF_SQTR.VALMAX___ING) AS MAXVALUE," +
@" " + "   AVG(SYS_WKF_SQTR.SOGLNEG__ING) AS NEGATIVELEVEL," +
@" " + "   SUB1.ID_______RGD" +
@" " + "  FROM" +
@" " + "   SYS_WKF_SQTR" +
@" " + "   INNER JOIN" +
@" " + "   SYS_WKF_SREC ON SYS_WKF_SQTR.IDSREC___UID = SYS_WKF_SREC.ID_______RGD" +
@" " + "   INNER JOIN (" +
@" " +	SQLQuery +
@" " + "   ) AS SUB1 ON SUB1.ID_______RGD = SYS_WKF_SREC.IDRECO___UID" +
@" " + "  WHERE" +
@" " + "   SYS_WKF_SQTR.CODAMBIT_TXC = @RATINGCONTEXT" +
@" " + "   AND" +
@" " + "   SYS_WKF_SQTR.VALORE___ING > 0" +
@" " + "  GROUP BY" +
@" " + "   SUB1.ID_______RGD" +
@" " + " ) AS SUB1";

			    // The same parameter list serves both queries below, since both need @ID and
			    // @RATINGCONTEXT.
			    var SQLParams = new List<SqlParameter>
				{
					new SqlParameter("@ID", theId),
					new SqlParameter("@RATINGCONTEXT", theRatingContextCode)
				};

				var dataTable = new DataTable();

				if (!SqlServerDriver.ReadCustomTable(SQLStatement, SQLParams, out dataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				// An aggregate query without GROUP BY always returns one row, even with no input
				// rows; then RANKING is NULL and CASES is 0, so this check leaves every field at
				// zero.
				if (dataTable.Rows.Count == 1 && dataTable.Rows[0]["RANKING"] != DBNull.Value)
				{
					ourRanking = Convert.ToDecimal(dataTable.Rows[0]["RANKING"]);
					ourCases = Convert.ToInt32(dataTable.Rows[0]["CASES"]);
					ourMaxValue = Convert.ToInt32(dataTable.Rows[0]["MAXVALUE"]);
					ourNegativeLevel = Convert.ToInt32(dataTable.Rows[0]["NEGATIVELEVEL"]);
				}
				
				// This query is not averaged per record: each gauge name averages all of its
				// qualifying rows directly, so a record with more rows weighs more. The names are
				// ordered by the lowest POSIZ____ING seen for each.
				var SQLStatement2 =
@"" + "SELECT" +
@" " + " SYS_WKF_SQTR.NOME_____TXG AS NAME," +
@" " + " AVG(CONVERT(decimal, SYS_WKF_SQTR.VALORE___ING)) AS RANKING," +
@" " + " COUNT(1) AS CASES," +
@" " + " AVG(SYS_WKF_SQTR.VALMAX___ING) AS MAXVALUE," +
@" " + " AVG(SYS_WKF_SQTR.SOGLNEG__ING) AS NEGATIVELEVEL" +
@" " + " FROM" +
@" " + "  SYS_WKF_SQTR" +
@" " + "  INNER JOIN" +
@" " + "  SYS_WKF_SREC ON SYS_WKF_SQTR.IDSREC___UID = SYS_WKF_SREC.ID_______RGD" +
@" " + " WHERE" +
@" " + "  SYS_WKF_SQTR.CODAMBIT_TXC = @RATINGCONTEXT" +
@" " + "  AND" +
@" " + "  SYS_WKF_SQTR.VALORE___ING > 0" +
@" " + "  AND" +
@" " + "  SYS_WKF_SREC.IDRECO___UID IN (" +
@" " +		SQLQuery +
@" " + "  )" +
@" " + " GROUP BY" +
@" " + "  SYS_WKF_SQTR.NOME_____TXG" +
@" " + " ORDER BY" +
@" " + "  MIN(SYS_WKF_SQTR.POSIZ____ING)";

				dataTable = new DataTable();

				if (!SqlServerDriver.ReadCustomTable(SQLStatement2, SQLParams, out dataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Each row becomes one gauge in query order. A row that cannot be converted stops
				// the loop and makes Read return false, with the gauges added so far kept.
				foreach (DataRow dataRow in dataTable.Rows)
				{
					var gaugeInfo = new GaugeInfo();

					if (!gaugeInfo.Read(dataRow, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					ourGaugesInfo.Add(gaugeInfo);
				}

				theErrorMessage = null;
				
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				
				return false;
			}
		}

		public decimal Ranking
        {
            get { return ourRanking; }
        }
		
		public int Cases
        {
            get { return ourCases; }
        }

		public int MaxValue
        {
            get { return ourMaxValue; }
        }
		
		public int NegativeLevel
        {
            get { return ourNegativeLevel; }
        }

        public List<GaugeInfo> GaugesInfo
        {
            get { return ourGaugesInfo; }
        }


		/// <summary>
		/// Holds one name's aggregated figures from the detail query, filled only through Read.
		/// </summary>
		[Serializable]
		public class GaugeInfo
		{
			private string ourName;
			private decimal ourRanking;
			private int ourCases;
			private int ourMaxValue;
			private int ourNegativeLevel;

			/// <summary>
			/// Convert.ToDecimal and Convert.ToInt32 throw on DBNull, so a NULL aggregate in the
			/// row ends up as a false result with the error message.
			/// </summary>
			public bool Read(DataRow theDataRow, out ErrorMessage theErrorMessage)
			{
				try
				{
					ourName = theDataRow["NAME"].ToString();
					ourRanking = Convert.ToDecimal(theDataRow["RANKING"]);
					ourCases = Convert.ToInt32(theDataRow["CASES"]);
					ourMaxValue = Convert.ToInt32(theDataRow["MAXVALUE"]);
					ourNegativeLevel = Convert.ToInt32(theDataRow["NEGATIVELEVEL"]);

					theErrorMessage = null;
				
					return true;
				}
				catch (Exception exception)
				{
					theErrorMessage = new ErrorMessage(exception);
				
					return false;
				}
			}

			public string Name
            {
            	get { return ourName; }
            }

			public decimal Ranking
            {
            	get { return ourRanking; }
            }

			public int Cases
            {
            	get { return ourCases; }
            }

			public int MaxValue
            {
                get { return ourMaxValue; }
            }

			public int NegativeLevel
            {
            	get { return ourNegativeLevel; }
            }
		}
	}


	/// <summary>
	/// Describes the scoring of a single record. Its values come from the SREC row with the highest
	/// ID_______IDE among those that have qualifying values, and include that row's owner name and
	/// registration date.
	/// </summary>
	[Serializable]
	public class ScoreInfo
	{
		private decimal ourScore;
		private string ourAuthor;
		private DateTime ourDate;
		private int ourMaxValue;
		private int ourNegativeLevel;
		private List<GaugeInfo> ourGaugesInfo = new List<GaugeInfo>();

		public bool Read(string theRecordId, string theRatingContextCode, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Rows are grouped per SREC, since ID_______IDE is among the grouping columns.
				// Ordering by ID_______IDE descending puts the highest one first, and only that
				// first row is used. The inner join to SYS_SEC_USER drops SREC rows whose owner
				// has no user row.
				var SQLStatement =
@"" + "SELECT" +
@" " + " AVG(CONVERT(decimal, SYS_WKF_SQTR.VALORE___ING)) AS SCORE," +
@" " + " AVG(SYS_WKF_SQTR.VALMAX___ING) AS MAXVALUE," +
@" " + " AVG(SYS_WKF_SQTR.SOGLNEG__ING) AS NEGATIVELEVEL," +
@" " + " SYS_SEC_USER.FULLNAME_TXG AS AUTHOR," +
@" " + " SYS_WKF_SREC.REGDATA__DTR AS DATE," +
@" " + " SYS_WKF_SREC.ID_______IDE AS IDE_SREC" +
@" " + " FROM" +
@" " + "  SYS_WKF_SQTR" +
@" " + "  INNER JOIN" +
@" " + "  SYS_WKF_SREC ON SYS_WKF_SQTR.IDSREC___UID = SYS_WKF_SREC.ID_______RGD" +
@" " + "  INNER JOIN" +
@" " + "  SYS_SEC_USER ON SYS_WKF_SREC.OWNER____OWN = SYS_SEC_USER.ID_______RGD" +
@" " + " WHERE" +
@" " + "  SYS_WKF_SREC.IDRECO___UID = @ID" +
@" " + "  AND" +
@" " + "  SYS_WKF_SQTR.CODAMBIT_TXC = @RATINGCONTEXT" +
@" " + "  AND" +
@" " + "  SYS_WKF_SQTR.VALORE___ING > 0" +
@" " + " GROUP BY" +
@" " + "  SYS_SEC_USER.FULLNAME_TXG," +
@" " + "  SYS_WKF_SREC.REGDATA__DTR," +
@" " + "  SYS_WKF_SREC.ID_______IDE" +
@" " + " ORDER BY" +
@" " + "  SYS_WKF_SREC.ID_______IDE DESC";

			    var SQLParams = new List<SqlParameter>
				{
					new SqlParameter("@ID", theRecordId),
					new SqlParameter("@RATINGCONTEXT", theRatingContextCode)
				};

				var dataTable = new DataTable();

				if (!SqlServerDriver.ReadCustomTable(SQLStatement, SQLParams, out dataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				// With no matching rows every field keeps its default: Score 0, Date
				// DateTime.MinValue, Author null and an empty gauge list. Read still returns true.
				if (dataTable.Rows.Count > 0)
				{
					ourScore = Convert.ToDecimal(dataTable.Rows[0]["SCORE"]);
					ourDate = Convert.ToDateTime(dataTable.Rows[0]["DATE"]);
					ourMaxValue = Convert.ToInt32(dataTable.Rows[0]["MAXVALUE"]);
					ourNegativeLevel = Convert.ToInt32(dataTable.Rows[0]["NEGATIVELEVEL"]);
					ourAuthor = dataTable.Rows[0]["AUTHOR"] != DBNull.Value ? dataTable.Rows[0]["AUTHOR"].ToString() : null;

					// The chosen SREC's ID_______IDE is added as @IDE_SREC so that the detail
					// query reads only that one SREC.
					var IDE_SREC = Convert.ToInt32(dataTable.Rows[0]["IDE_SREC"]);

					SQLParams.Add(new SqlParameter("@IDE_SREC", IDE_SREC));

					// Unlike the RatingInfo detail, each row here is one stored value, not an
					// average. Its raw VALORE___ING comes back as SCORE, together with its note as
					// COMMENT, ordered by position.
					var SQLStatement2 =
@"" + "SELECT" +
@" " + " SYS_WKF_SQTR.NOME_____TXG AS NAME," +
@" " + " SYS_WKF_SQTR.VALORE___ING AS SCORE," +
@" " + " SYS_WKF_SQTR.VALMAX___ING AS MAXVALUE," +
@" " + " SYS_WKF_SQTR.SOGLNEG__ING AS NEGATIVELEVEL," +
@" " + " SYS_WKF_SQTR.NOTA_____TXX AS COMMENT" +
@" " + " FROM" +
@" " + "  SYS_WKF_SQTR" +
@" " + "  INNER JOIN" +
@" " + "  SYS_WKF_SREC ON SYS_WKF_SQTR.IDSREC___UID = SYS_WKF_SREC.ID_______RGD" +
@" " + " WHERE" +
@" " + "  SYS_WKF_SREC.ID_______IDE = @IDE_SREC" +
@" " + "  AND" +
@" " + "  SYS_WKF_SQTR.CODAMBIT_TXC = @RATINGCONTEXT" +
@" " + "  AND" +
@" " + "  SYS_WKF_SQTR.VALORE___ING > 0" +
@" " + " ORDER BY" +
@" " + "  SYS_WKF_SQTR.POSIZ____ING";

					dataTable = new DataTable();

					if (!SqlServerDriver.ReadCustomTable(SQLStatement2, SQLParams, out dataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow dataRow in dataTable.Rows)
					{
						var gaugeInfo = new GaugeInfo();

						if (!gaugeInfo.Read(dataRow, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						ourGaugesInfo.Add(gaugeInfo);
					}
				}

				theErrorMessage = null;
				
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				
				return false;
			}
		}

		public decimal Score
        {
            get { return ourScore; }
        }

		public int MaxValue
        {
            get { return ourMaxValue; }
        }
		
		public int NegativeLevel
        {
            get { return ourNegativeLevel; }
        }

		public string Author
        {
            get { return ourAuthor; }
        }

		public DateTime Date
        {
            get { return ourDate; }
        }

        public List<GaugeInfo> GaugesInfo
        {
            get { return ourGaugesInfo; }
        }


		[Serializable]
		public class GaugeInfo
		{
			private string ourName;
			private decimal ourScore;
			private string ourComment;
			private int ourMaxValue;
			private int ourNegativeLevel;

			/// <summary>
			/// COMMENT may be NULL and is kept as null, while a NULL in any numeric column throws
			/// and makes Read return false.
			/// </summary>
			public bool Read(DataRow theDataRow, out ErrorMessage theErrorMessage)
			{
				try
				{
					ourName = theDataRow["NAME"].ToString();
					ourScore = Convert.ToDecimal(theDataRow["SCORE"]);
					ourComment = theDataRow["COMMENT"] != DBNull.Value ? theDataRow["COMMENT"].ToString() : null;
					ourMaxValue = Convert.ToInt32(theDataRow["MAXVALUE"]);
					ourNegativeLevel = Convert.ToInt32(theDataRow["NEGATIVELEVEL"]);

					theErrorMessage = null;
				
					return true;
				}
				catch (Exception exception)
				{
					theErrorMessage = new ErrorMessage(exception);
				
					return false;
				}
			}

			public string Name
            {
            	get { return ourName; }
            }

			public decimal Score
            {
            	get { return ourScore; }
            }
			
			public string Comment
            {
            	get { return ourComment; }
            }

			public int MaxValue
            {
                get { return ourMaxValue; }
            }

			public int NegativeLevel
            {
            	get { return ourNegativeLevel; }
            }
		}
	}
  }
}
