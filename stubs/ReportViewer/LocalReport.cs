// STAND-IN for the ReportViewer renderer (Microsoft.Reporting.WinForms), which no registry serves.
// Only the members the suite calls. A report is rendered in the plainest form of the asked format:
// "PDF" a text PDF, "Excel" an XML spreadsheet, "EXCELOPENXML" an .xlsx workbook; each holds the
// parameters ("name: value" rows), then each data source as a table (its name, column names, rows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>A report processed locally from its definition, parameters and data sources.</summary>
    public class LocalReport
    {
        private const int LINES_PER_PAGE = 60;

        private XmlDocument ourDefinition;
        private readonly List<ReportParameter> ourParameters = new List<ReportParameter>();
        private readonly Collection<ReportDataSource> ourDataSources = new Collection<ReportDataSource>();
        private int ourTotalPages;

        /// <summary>Whether the report may show images from outside the definition (kept, not used).</summary>
        public bool EnableExternalImages { get; set; }

        /// <summary>The data sources the report is rendered with.</summary>
        public Collection<ReportDataSource> DataSources
        {
            get { return ourDataSources; }
        }

        /// <summary>Loads the report definition (RDLC XML) from a stream.</summary>
        public void LoadReportDefinition(Stream report)
        {
            XmlDocument aDocument = new XmlDocument();
            aDocument.Load(report);
            ourDefinition = aDocument;
            ourParameters.Clear();
        }

        /// <summary>Sets one parameter; it must be declared by the loaded definition.</summary>
        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        /// <summary>Sets parameters; each must be declared by the loaded definition.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter aParameter in parameters)
            {
                if (!IsDeclared(aParameter.Name))
                {
                    throw new ArgumentException("The report definition does not declare the parameter '" + aParameter.Name + "'.");
                }

                ourParameters.RemoveAll(p => p.Name == aParameter.Name);
                ourParameters.Add(aParameter);
            }
        }

        /// <summary>Pages of the last rendering (0 before any).</summary>
        public int GetTotalPages()
        {
            return ourTotalPages;
        }

        /// <summary>Renders the report in the given format and returns its bytes.</summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            string anExtension;
            byte[] aData = RenderBytes(format, out mimeType, out anExtension);
            encoding = null;
            fileNameExtension = anExtension;
            streams = new string[0];
            warnings = new Warning[0];
            return aData;
        }

        /// <summary>Renders the report in the given format into the stream the callback gives.</summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStreamCallback, out Warning[] warnings)
        {
            string aMimeType;
            string anExtension;
            byte[] aData = RenderBytes(format, out aMimeType, out anExtension);
            Stream aStream = createStreamCallback("Report", anExtension, null, aMimeType, false);
            aStream.Write(aData, 0, aData.Length);
            warnings = new Warning[0];
        }

        private bool IsDeclared(string theName)
        {
            if (ourDefinition == null)
            {
                return false;
            }

            foreach (XmlNode aNode in ourDefinition.GetElementsByTagName("*"))
            {
                if (aNode.LocalName == "ReportParameter" && aNode.Attributes != null && aNode.Attributes["Name"] != null && aNode.Attributes["Name"].Value == theName)
                {
                    return true;
                }
            }

            return false;
        }

        private byte[] RenderBytes(string theFormat, out string theMimeType, out string theExtension)
        {
            if (ourDefinition == null)
            {
                throw new InvalidOperationException("No report definition has been loaded.");
            }

            List<string[]> aRows = GetRows();
            switch ((theFormat ?? "").ToUpperInvariant())
            {
                case "PDF":
                    theMimeType = "application/pdf";
                    theExtension = "pdf";
                    return PdfWriter.Write(aRows, LINES_PER_PAGE, out ourTotalPages);
                case "EXCEL":
                    theMimeType = "application/vnd.ms-excel";
                    theExtension = "xls";
                    ourTotalPages = 1;
                    return SpreadsheetWriter.WriteXmlSpreadsheet(aRows);
                case "EXCELOPENXML":
                    theMimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    theExtension = "xlsx";
                    ourTotalPages = 1;
                    return SpreadsheetWriter.WriteXlsx(aRows);
                default:
                    throw new NotSupportedException("Rendering format '" + theFormat + "' is not supported.");
            }
        }

        /// <summary>The report's content as rows of cells: parameters, then each data source.</summary>
        internal List<string[]> GetRows()
        {
            List<string[]> aRows = new List<string[]>();
            foreach (ReportParameter aParameter in ourParameters)
            {
                aRows.Add(new[] { aParameter.Name + ":", string.Join(", ", aParameter.Values) });
            }

            foreach (ReportDataSource aDataSource in ourDataSources)
            {
                if (aRows.Count > 0)
                {
                    aRows.Add(new string[0]);
                }

                aRows.Add(new[] { aDataSource.Name });
                AddTable(aRows, aDataSource.Value);
            }

            return aRows;
        }

        private static void AddTable(List<string[]> theRows, object theValue)
        {
            DataTable aTable = theValue as DataTable;
            if (aTable == null && theValue is DataView)
            {
                aTable = ((DataView)theValue).ToTable();
            }

            if (aTable != null)
            {
                string[] aHeader = new string[aTable.Columns.Count];
                for (int i = 0; i < aHeader.Length; i++)
                {
                    aHeader[i] = aTable.Columns[i].ColumnName;
                }

                theRows.Add(aHeader);
                foreach (DataRow aRow in aTable.Rows)
                {
                    string[] aCells = new string[aHeader.Length];
                    for (int i = 0; i < aCells.Length; i++)
                    {
                        aCells[i] = aRow.IsNull(i) ? "" : Convert.ToString(aRow[i]);
                    }

                    theRows.Add(aCells);
                }

                return;
            }

            IEnumerable anItems = theValue as IEnumerable;
            if (anItems == null)
            {
                return;
            }

            PropertyInfo[] aProperties = null;
            foreach (object anItem in anItems)
            {
                if (aProperties == null)
                {
                    aProperties = anItem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    theRows.Add(Array.ConvertAll(aProperties, p => p.Name));
                }

                theRows.Add(Array.ConvertAll(aProperties, p => Convert.ToString(p.GetValue(anItem, null))));
            }
        }
    }
}
