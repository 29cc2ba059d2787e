// STAND-IN for the ReportViewer renderer (Microsoft.Reporting.WinForms), which no registry serves.
// The plainest working forms of the formats asked for: a text PDF and two spreadsheet forms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>Writes rows of cells as a PDF of text lines (Helvetica, A4), cells separated by " | ".</summary>
    internal static class PdfWriter
    {
        internal static byte[] Write(List<string[]> theRows, int theLinesPerPage, out int thePageCount)
        {
            Encoding anEncoding = Encoding.GetEncoding(1252);
            List<string> aLines = new List<string>();
            foreach (string[] aRow in theRows)
            {
                aLines.Add(string.Join(" | ", aRow));
            }

            // Unlike ReportViewer, which paginates by the page size and layout of the report
            // definition, this stub splits plain text lines into pages of a fixed count and
            // ignores the layout: for example 61 lines at 60 per page give (61 + 59) / 60 = 2
            // pages, and no lines still give one empty page.
            thePageCount = Math.Max(1, (aLines.Count + theLinesPerPage - 1) / theLinesPerPage);

            // Objects: 1 catalog, 2 pages, 3 font, then a page and its content per page.
            List<byte[]> anObjects = new List<byte[]>();
            StringBuilder aKids = new StringBuilder();
            for (int p = 0; p < thePageCount; p++)
            {
                aKids.Append((4 + 2 * p) + " 0 R ");
            }

            anObjects.Add(anEncoding.GetBytes("<< /Type /Catalog /Pages 2 0 R >>"));
            anObjects.Add(anEncoding.GetBytes("<< /Type /Pages /Kids [" + aKids.ToString().Trim() + "] /Count " + thePageCount + " >>"));
            anObjects.Add(anEncoding.GetBytes("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            for (int p = 0; p < thePageCount; p++)
            {
                StringBuilder aContent = new StringBuilder("BT /F1 9 Tf 12 TL 40 800 Td\n");
                for (int i = p * theLinesPerPage; i < Math.Min(aLines.Count, (p + 1) * theLinesPerPage); i++)
                {
                    aContent.Append("(" + aLines[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", " ").Replace("\n", " ") + ") Tj T*\n");
                }

                aContent.Append("ET");
                byte[] aStream = anEncoding.GetBytes(aContent.ToString());
                anObjects.Add(anEncoding.GetBytes("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>"));
                MemoryStream aStreamObject = new MemoryStream();
                byte[] aHead = anEncoding.GetBytes("<< /Length " + aStream.Length + " >>\nstream\n");
                aStreamObject.Write(aHead, 0, aHead.Length);
                aStreamObject.Write(aStream, 0, aStream.Length);
                byte[] aTail = anEncoding.GetBytes("\nendstream");
                aStreamObject.Write(aTail, 0, aTail.Length);
                anObjects.Add(aStreamObject.ToArray());
            }

            MemoryStream anOutput = new MemoryStream();
            List<long> anOffsets = new List<long>();
            WriteText(anOutput, "%PDF-1.4\n");
            for (int i = 0; i < anObjects.Count; i++)
            {
                anOffsets.Add(anOutput.Position);
                WriteText(anOutput, (i + 1) + " 0 obj\n");
                anOutput.Write(anObjects[i], 0, anObjects[i].Length);
                WriteText(anOutput, "\nendobj\n");
            }

            long anXref = anOutput.Position;
            StringBuilder aTrailer = new StringBuilder("xref\n0 " + (anObjects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long anOffset in anOffsets)
            {
                aTrailer.Append(anOffset.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
            }

            aTrailer.Append("trailer\n<< /Size " + (anObjects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + anXref + "\n%%EOF\n");
            WriteText(anOutput, aTrailer.ToString());
            return anOutput.ToArray();
        }

        private static void WriteText(Stream theStream, string theText)
        {
            byte[] aBytes = Encoding.ASCII.GetBytes(theText);
            theStream.Write(aBytes, 0, aBytes.Length);
        }
    }

    /// <summary>Writes rows of cells as one worksheet of text cells.</summary>
    internal static class SpreadsheetWriter
    {
        /// <summary>XML Spreadsheet 2003, which Excel opens as a workbook.</summary>
        internal static byte[] WriteXmlSpreadsheet(List<string[]> theRows)
        {
            // The real "Excel" format of ReportViewer is a binary Excel 97-2003 workbook; this
            // stub writes XML Spreadsheet 2003 text instead, which keeps the .xls extension but
            // not that file format.
            StringBuilder aXml = new StringBuilder();
            aXml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n");
            aXml.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n<Worksheet ss:Name=\"Report\">\n<Table>\n");
            foreach (string[] aRow in theRows)
            {
                aXml.Append("<Row>");
                foreach (string aCell in aRow)
                {
                    aXml.Append("<Cell><Data ss:Type=\"String\">" + SecurityElement.Escape(aCell ?? "") + "</Data></Cell>");
                }

                aXml.Append("</Row>\n");
            }

            aXml.Append("</Table>\n</Worksheet>\n</Workbook>\n");
            return new UTF8Encoding(false).GetBytes(aXml.ToString());
        }

        /// <summary>Office Open XML workbook (.xlsx) with one sheet of inline strings.</summary>
        internal static byte[] WriteXlsx(List<string[]> theRows)
        {
            // Unlike the real EXCELOPENXML renderer, which lays out the report's items with their
            // formatting and cell types, this stub writes one unformatted sheet where every cell,
            // numbers included, is an inline string.
            StringBuilder aSheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < theRows.Count; r++)
            {
                aSheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < theRows[r].Length; c++)
                {
                    aSheet.Append("<c r=\"" + ColumnName(c) + (r + 1) + "\" t=\"inlineStr\"><is><t xml:space=\"preserve\">" + SecurityElement.Escape(theRows[r][c] ?? "") + "</t></is></c>");
                }

                aSheet.Append("</row>");
            }

            aSheet.Append("</sheetData></worksheet>");
            MemoryStream anOutput = new MemoryStream();
            using (ZipArchive aZip = new ZipArchive(anOutput, ZipArchiveMode.Create, true))
            {
                AddEntry(aZip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                AddEntry(aZip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                AddEntry(aZip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Report\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                AddEntry(aZip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                AddEntry(aZip, "xl/worksheets/sheet1.xml", aSheet.ToString());
            }

            return anOutput.ToArray();
        }

        private static string ColumnName(int theIndex)
        {
            string aName = "";
            for (int n = theIndex + 1; n > 0; n = (n - 1) / 26)
            {
                aName = (char)('A' + (n - 1) % 26) + aName;
            }

            return aName;
        }

        private static void AddEntry(ZipArchive theZip, string theName, string theText)
        {
            using (Stream aStream = theZip.CreateEntry(theName).Open())
            {
                byte[] aBytes = new UTF8Encoding(false).GetBytes(theText);
                aStream.Write(aBytes, 0, aBytes.Length);
            }
        }
    }
}
