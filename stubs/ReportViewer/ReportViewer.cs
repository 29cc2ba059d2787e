// STAND-IN for the ReportViewer renderer (Microsoft.Reporting.WinForms), which no registry serves.
// Only the members the suite calls. A report is rendered in the plainest form of the asked format:
// its parameters ("name: value" lines), then each data source as a table (column names, then rows).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>How the viewer processes its report.</summary>
    public enum ProcessingMode
    {
        /// <summary>The report is processed here.</summary>
        Local,
        /// <summary>The report is processed by a report server.</summary>
        Remote
    }

    /// <summary>How the viewer lays out its pages.</summary>
    public enum DisplayMode
    {
        /// <summary>As on screen.</summary>
        Normal,
        /// <summary>As printed.</summary>
        PrintLayout
    }

    /// <summary>How the viewer zooms its pages.</summary>
    public enum ZoomMode
    {
        /// <summary>A whole page in view.</summary>
        FullPage,
        /// <summary>The page width in view.</summary>
        PageWidth,
        /// <summary>A given percentage.</summary>
        Percent
    }

    /// <summary>Asks the caller for the stream a rendered part is written to.</summary>
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    /// <summary>A warning raised while rendering.</summary>
    public sealed class Warning
    {
        /// <summary>Creates a warning with the given code and message.</summary>
        public Warning(string code, string message)
        {
            Code = code;
            Message = message;
        }

        /// <summary>The warning's code.</summary>
        public string Code { get; private set; }

        /// <summary>The warning's text.</summary>
        public string Message { get; private set; }
    }

    /// <summary>A report parameter: a name and its values.</summary>
    public class ReportParameter
    {
        /// <summary>Creates a parameter with one value.</summary>
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        /// <summary>The parameter's name.</summary>
        public string Name { get; set; }

        /// <summary>The parameter's values.</summary>
        public List<string> Values { get; private set; }
    }

    /// <summary>A named data source of the report (a DataTable, or any enumerable of rows).</summary>
    public class ReportDataSource
    {
        /// <summary>Creates a data source with its name and value.</summary>
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        /// <summary>The data set name the report binds it to.</summary>
        public string Name { get; set; }

        /// <summary>The data.</summary>
        public object Value { get; set; }
    }

    /// <summary>The viewer: holds a local report.</summary>
    public class ReportViewer : IDisposable
    {
        private readonly LocalReport ourLocalReport = new LocalReport();

        /// <summary>The local report.</summary>
        public LocalReport LocalReport
        {
            get { return ourLocalReport; }
        }

        /// <summary>How the report is processed.</summary>
        public ProcessingMode ProcessingMode { get; set; }

        /// <summary>How pages are zoomed (the stand-in does not display).</summary>
        public ZoomMode ZoomMode { get; set; }

        /// <summary>The page layout shown (the stand-in does not display).</summary>
        public DisplayMode DisplayMode { get; private set; }

        /// <summary>Processes the report again (the stand-in renders only on demand, so nothing is kept).</summary>
        public void RefreshReport()
        {
        }

        /// <summary>Sets the page layout shown.</summary>
        public void SetDisplayMode(DisplayMode theDisplayMode)
        {
            DisplayMode = theDisplayMode;
        }

        /// <summary>Releases the viewer.</summary>
        public void Dispose()
        {
        }
    }
}
