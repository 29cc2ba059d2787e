/*
 * Tests the in-memory data list RAMDataViewEngine on a small people table, and the PDF rendering
 * of ReportsManager. People supplies four rows, three of them in Roma, with a pipe-separated
 * header for the name column. The engine is started with a filter delegate, pages are read with
 * GetDataPage, and each returned row carries a RowNumber column.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Microsoft.Reporting.WinForms;
using Xunit;

namespace Enterprise.Tests.Platform005
{
    public class DataListTests
    {
        private static DataTable People()
        {
            DataTable aTable = new DataTable();
            aTable.Columns.Add("Nome|0|1|1|0");
            aTable.Columns.Add("CITTA");
            foreach (string[] aRow in new[] { new[] { "Rossi", "Roma" }, new[] { "O'Brien", "Roma" }, new[] { "Bianchi", "Milano" }, new[] { "Verdi", "Roma" } })
            {
                aTable.Rows.Add(aRow[0], aRow[1]);
            }

            return aTable;
        }

        private static string[] Names(DataTable thePage)
        {
            // Formats each row as its first-column value, then #, then its RowNumber, for example
            // O'Brien#1.
            return thePage.Rows.Cast<DataRow>().Select(r => r[0] + "#" + r["RowNumber"]).ToArray();
        }

        [Fact]
        public void FiltersSortAndPageTheRowsInMemory()
        {
            // The name filter has a null value and leaves rows unfiltered, so at first only CITTA
            // = Roma applies.
            List<DataListFilterValue> aFilters = new List<DataListFilterValue>
            {
                new DataListFilterValue { DistinctExpression = "CITTA", Value = "Roma" },
                new DataListFilterValue { DistinctExpression = "[Nome|0|1|1|0]", Value = null }
            };
            RAMDataViewEngine anEngine = new RAMDataViewEngine(People());
            // Filters are read through the delegate, so changing aFilters later affects the next
            // page request.
            anEngine.Start((TELNEREXGetTextFilterHandler)null, () => aFilters, null, null, null, null, null);

            int aCount;
            Assert.Equal(new[] { "O'Brien#1", "Verdi#2" }, Names(anEngine.GetDataPage(0, 1, true, out aCount)));
            // The count covers all three Roma rows, not just the rows on the page.
            Assert.Equal(3, aCount);

            // A value containing an apostrophe still matches exactly one row.
            aFilters[1].Value = "O'Brien";
            Assert.Equal(new[] { "O'Brien#1" }, Names(anEngine.GetDataPage(0, 10, false, out aCount)));
            Assert.Equal(1, anEngine.RecordCount);
        }

        [Fact]
        public void ColumnsWithoutOrderIndexAreAllListed()
        {
            DataTable aTable = new DataTable();
            aTable.Columns.Add("Nome|0|1|-1|0");
            aTable.Columns.Add("Citta|0|1|-1|0");
            RAMDataViewEngine anEngine = new RAMDataViewEngine(aTable);
            anEngine.Start((TELNEREXGetTextFilterHandler)null, null, null, null, null, null, null);

            Assert.Equal(2, anEngine.Fields.Count);
        }

        [Fact]
        public void ReportIsRenderedWithItsParametersAndData()
        {
            string aDefinition = "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition\"><ReportParameters><ReportParameter Name=\"TITOLO\"/></ReportParameters></Report>";
            MemoryStream aStream = new MemoryStream(Encoding.UTF8.GetBytes(aDefinition));

            ErrorMessage anError;
            ReportsManager.ReportRenderer aRenderer = ReportsManager.GetReportRenderer(aStream, new List<ReportParameter> { new ReportParameter("TITOLO", "Elenco") },
                new List<ReportDataSource> { new ReportDataSource("PERSONE", People()) }, ReportsManager.RenderTypes.PDF, out anError);

            Assert.Null(anError);
            // Code page 1252 turns the PDF bytes into text so that its literal strings can be
            // searched.
            string aPdf = Encoding.GetEncoding(1252).GetString(aRenderer.OutputStream.ToArray());
            Assert.StartsWith("%PDF", aPdf);
            Assert.Contains("(TITOLO: | Elenco)", aPdf);
            Assert.Contains("(O'Brien | Roma)", aPdf);

            // A parameter the definition does not declare makes the call return null, with an
            // error naming that parameter.
            Assert.Null(ReportsManager.GetReportRenderer(aStream, new List<ReportParameter> { new ReportParameter("ALTRO", "x") }, null, ReportsManager.RenderTypes.PDF, out anError));
            Assert.Contains("ALTRO", anError.Message);
        }
    }
}
