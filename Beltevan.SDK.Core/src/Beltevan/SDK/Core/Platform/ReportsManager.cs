/*
 * Loads RDLC report definitions, renders them through the WinForms ReportViewer's LocalReport, and
 * builds RDL XML fragments for reports generated from DataTables. GetReportStream finds a
 * definition either as a file beside the entry assembly or as an embedded resource. That stream
 * then goes either to PrepareReportViewer and GetDocumentFromReportViewer, which yield one byte
 * array, or to GetReportRenderer, whose ReportRenderer collects the output in memory streams. The
 * static loading and rendering methods report failure through an out ErrorMessage instead of
 * throwing. The XML helpers clone prototype nodes of an existing report and derive matching
 * DATASET_ and DATATABLE_ names from one table id, while a shared ref counter numbers the
 * generated textboxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Beltevan.SDK.Core.Platform.Data;
using Microsoft.Reporting.WinForms;

namespace Beltevan.SDK.Core.Platform
{
    //************List of Render types which we need to provide in ENUM for parsing************//
    public class ReportsManager
    {

        /// <summary>
        /// Names of the formats passed to LocalReport.Render. The member name itself is sent
        /// through ToString, so each member must spell a rendering extension name exactly,
        /// including its case.
        /// </summary>
        public enum RenderTypes
        {
            EXCELOPENXML,
            Excel,
            PDF
        }

        #region QUESTO METODO SERVE PER AVERE I DATI PER IL REPORT VIEWER
        /// <summary>
        /// Boolean wrapper over the stream-returning overload. It returns true exactly when that
        /// overload leaves no error message, and the stream is passed out in theReportStream. On an
        /// exception both outs are still set, so the caller always gets defined values.
        /// </summary>
        public static bool GetReportStream(string theReportName, out Stream theReportStream, out ErrorMessage theErrorMessage)
        {
            try
            {
                theReportStream = ReportsManager.GetReportStream(theReportName, out theErrorMessage);

                if (theErrorMessage != null)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                // The exception is wrapped so that callers only ever inspect the returned flag and
                // the message, never a thrown error.
                theErrorMessage = new ErrorMessage(ex);
                theReportStream = null;
                return false;
            }
        }

        /// <summary>
        /// Configures a viewer for local processing from an RDLC stream. The viewer is passed by
        /// ref so that a null viewer is replaced by a new one the caller receives back. An existing
        /// viewer is reused and reconfigured in place.
        /// </summary>
        public static bool PrepareReportViewer(Stream theReportStream, List<ReportParameter> theReportParameters, List<ReportDataSource> theReportDataSources, ref ReportViewer theReportViewer, out ErrorMessage theErrorMessage)
        {
            try
            {

                if (theReportViewer == null)
                {
                    theReportViewer = new ReportViewer();
                }

                // The stream is rewound because it may already have been read, for example by an
                // earlier call on the same stream. Loading from a later position would miss the
                // start of the definition.
                theReportStream.Position = 0;

                theReportViewer.LocalReport.LoadReportDefinition(theReportStream);

                // Allows image items in the definition to point at external images, which
                // LocalReport does not load by default.
                theReportViewer.LocalReport.EnableExternalImages = true;

                // Parameters are set only after the definition is loaded, since each must match a
                // parameter the definition declares. A null list leaves the definition's own
                // defaults in place.
                if (theReportParameters != null)
                {
                    foreach (ReportParameter theReportParameter in theReportParameters)
                    {
                        theReportViewer.LocalReport.SetParameters(theReportParameter);
                    }
                }

                // Clearing first matters when a viewer is reused. Otherwise data sources from a
                // previous report would stay attached next to the new ones.
                theReportViewer.LocalReport.DataSources.Clear();

                if (theReportDataSources != null)
                {
                    foreach (ReportDataSource theReportDataSource in theReportDataSources)
                    {
                        theReportViewer.LocalReport.DataSources.Add(theReportDataSource);
                    }
                }

                // Local mode makes the viewer process the loaded definition and the supplied data
                // itself, rather than asking a report server.
                theReportViewer.ProcessingMode = ProcessingMode.Local;

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading, setting parameters or adding sources ends here. The
                // viewer may then be partly configured.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }

        /// <summary>
        /// Renders the report already loaded in the viewer, normally by PrepareReportViewer, into
        /// one in-memory document. The format is the enum member's name, and a null device info
        /// uses that format's defaults. The MIME type, extension, stream ids and warnings are
        /// received but not handed back.
        /// </summary>
        public static bool GetDocumentFromReportViewer(RenderTypes theRenderTypes, ReportViewer theReportViewer, out byte[] theDocumentData, out ErrorMessage theErrorMessage)
        {
            try
            {
                int theTotalPagesCount = theReportViewer.LocalReport.GetTotalPages();

                string theMimeType = string.Empty;
                string theEncoding = string.Empty;
                string theFileNameExtension = string.Empty;
                string[] theStreamIds;
                Warning[] theWarningsList;

                theDocumentData = null;
                // The whole document comes back as one byte array, for example the bytes of a PDF
                // file when theRenderTypes is PDF.
                theDocumentData = theReportViewer.LocalReport.Render(theRenderTypes.ToString(), null, out theMimeType, out theEncoding, out theFileNameExtension, out theStreamIds, out theWarningsList);

                theErrorMessage = null;
                return true;


            }
            catch (Exception e)
            {
                // The data is reset to null so that a failed render never hands back partial
                // bytes.
                theDocumentData = null;
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        #endregion

        #region QUESTO METODO SERVE PER AVERE IL REPORT E RESTITUIRE IL MEMORY STREAM
        /// <summary>
        /// Finds the RDLC definition for theReportName. It tries a CustomReport folder next to the
        /// entry assembly, then embedded resources in the custom core assembly, this assembly and
        /// the custom windows assembly, and the first hit wins. A miss returns null with a "Report
        /// not found" message. An exception also returns null, with the exception wrapped in the
        /// message.
        /// </summary>
        public static Stream GetReportStream(string theReportName, out ErrorMessage theErrorMessage)
        {
            try
            {
                Stream theReportStream = null;

                // GetEntryAssembly can be null, for example when the process was started from
                // unmanaged code, and then the file lookup is skipped.
                if (Assembly.GetEntryAssembly() != null)
                {
                    // Example: an entry assembly in folder X and the name "ABC_Invoice" give
                    // X\CustomReport\ABC_Invoice.rdlc.
                    string path = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "CustomReport"), theReportName + ".rdlc");

                    if (path != null && File.Exists(path))
                    {
                        // The file is copied whole into a memory stream, so the file handle closes
                        // at once and the returned stream can be rewound freely. FileShare.Read
                        // lets other readers open the file at the same time.
                        theReportStream = new MemoryStream();
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (BinaryReader reader = new BinaryReader(fs))
                            {
                                // The file is read in one call, and the int cast bounds the copy
                                // to files below 2 GB. The position is reset so the caller reads
                                // from the first byte.
                                theReportStream.Write(reader.ReadBytes((int)fs.Length), 0, (int)fs.Length);
                                theReportStream.Position = 0;
                            }
                        }
                    }
                }

                // Embedded resources are searched only when no file copy was made, so a file in
                // CustomReport overrides an embedded report of the same name.
                if (theReportStream == null)
                {
                    // The custom core assembly is tried before this assembly, so it can replace a
                    // report that this assembly embeds under the same module and report name.
                    if (BoundApplication.Current != null && ((BoundApplication)BoundApplication.Current).CustomCoreAssembly != null)
                    {
                        // The first three characters name the module, and everything after the
                        // fourth character names the report. Example: "ABC_Invoice" in an assembly
                        // named MyCore gives MyCore.Modules.ABC.Reports.Invoice.rdlc. The fourth
                        // character is dropped whatever it is. A name shorter than four characters
                        // throws, and the catch turns that into an error message.
                        string theReportPath = ((BoundApplication)BoundApplication.Current).CustomCoreAssembly.GetName().Name + ".Modules." + theReportName.Substring(0, 3) + ".Reports." + theReportName.Remove(0, 4) + ".rdlc";
                        // GetManifestResourceStream returns null rather than throwing when no
                        // resource has that name. This is what lets each step fall through to the
                        // next one.
                        theReportStream = ((BoundApplication)BoundApplication.Current).CustomCoreAssembly.GetManifestResourceStream(theReportPath);
                    }

                    if (theReportStream == null)
                    {
                        // Second resource lookup: the same derived name, under this SDK assembly's
                        // own name.
                        string theReportPath = Assembly.GetExecutingAssembly().GetName().Name + ".Modules." + theReportName.Substring(0, 3) + ".Reports." + theReportName.Remove(0, 4) + ".rdlc";
                        theReportStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(theReportPath);
                    }

                    // The custom windows assembly is tried last, and only when neither earlier
                    // assembly had the resource.
                    if (theReportStream == null && ((BoundApplication)BoundApplication.Current).CustomWindowsAssembly != null)
                    {
                        string theReportPath = ((BoundApplication)BoundApplication.Current).CustomWindowsAssembly.GetName().Name + ".Modules." + theReportName.Substring(0, 3) + ".Reports." + theReportName.Remove(0, 4) + ".rdlc";
                        theReportStream = ((BoundApplication)BoundApplication.Current).CustomWindowsAssembly.GetManifestResourceStream(theReportPath);
                    }

                    if (theReportStream != null)
                    {
                        theErrorMessage = null;
                        return theReportStream;
                    }
                    else
                    {
                        theErrorMessage = new ErrorMessage("Report not found");
                        return null;
                    }
                }
                else
                {
                    theErrorMessage = null;
                    return theReportStream;
                }


            }
            catch (Exception exc)
            {
                // Errors from file access, name slicing or resource lookup all end here with a
                // null stream.
                theErrorMessage = new ErrorMessage(exc);
                return null;
            }
        }

        /// <summary>
        /// Does the same setup as PrepareReportViewer, but on a new viewer, and then renders at
        /// once. The returned ReportRenderer owns that viewer and the output streams. The caller
        /// reads OutputStream and then disposes the renderer. On failure it returns null with the
        /// error.
        /// </summary>
        public static ReportRenderer GetReportRenderer(Stream theReportStream, List<ReportParameter> theReportParameters, List<ReportDataSource> theReportDataSources, RenderTypes theRenderTypes, out ErrorMessage theErrorMessage)
        {
            try
            {
                ReportViewer theReportViewer = new ReportViewer();

                theReportStream.Position = 0;

                theReportViewer.LocalReport.LoadReportDefinition(theReportStream);

                theReportViewer.LocalReport.EnableExternalImages = true;

                if (theReportParameters != null)
                {
                    foreach (ReportParameter theReportParameter in theReportParameters)
                    {
                        theReportViewer.LocalReport.SetParameters(theReportParameter);
                    }
                }

                theReportViewer.LocalReport.DataSources.Clear();

                if (theReportDataSources != null)
                {
                    foreach (ReportDataSource theReportDataSource in theReportDataSources)
                    {
                        theReportViewer.LocalReport.DataSources.Add(theReportDataSource);
                    }
                }

                theReportViewer.ProcessingMode = ProcessingMode.Local;

                // The renderer takes over the viewer, which is disposed along with the renderer.
                ReportRenderer theReportRenderer = new ReportRenderer(theReportViewer);

                // Rendering happens here, before the renderer is returned, so OutputStream is
                // already filled when the caller gets it.
                theReportRenderer.Render(theRenderTypes.ToString());

                theErrorMessage = null;
                return theReportRenderer;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return null;
            }
        }
        #endregion

        #region METODI PER GESTIONE RDLC PDF
        /// <summary>
        /// Collects the output of one LocalReport render in memory streams handed out through the
        /// render callback. The order of use is: construct it with a configured viewer, call
        /// Render, read OutputStream, then Dispose, which releases both the streams and the viewer.
        /// </summary>
        public class ReportRenderer : IDisposable
        {
            /// <summary>
            /// The viewer whose LocalReport is rendered. It is owned by this object and disposed
            /// with it.
            /// </summary>
            private ReportViewer ourReportViewer;
            /// <summary>
            /// Every stream handed to the rendering engine, in the order requested. Dispose sets it
            /// to null.
            /// </summary>
            private List<MemoryStream> ourMemoryStreams = new List<MemoryStream>();

            public ReportRenderer(ReportViewer theReportViewer)
            {
                this.ourReportViewer = theReportViewer;
            }

            /// <summary>
            /// Uses the callback overload of LocalReport.Render: instead of returning bytes, the
            /// engine calls CreateStream for each output stream it needs and writes into it. The
            /// warnings are received and not kept.
            /// </summary>
            public void Render(string theRenderType)
            {
                int theTotalPagesCount = ourReportViewer.LocalReport.GetTotalPages();

                ourReportViewer.LocalReport.Render(format: theRenderType, deviceInfo: null, createStreamCallback: CreateStream, warnings: out Warning[] theWarningsList);
            }

            /// <summary>
            /// Stream factory for the rendering engine. Every request gets a new MemoryStream that
            /// is also recorded, so the written data is still reachable after Render returns. The
            /// name, extension, encoding, MIME type and seek flag are not used.
            /// </summary>
            private Stream CreateStream(string theName, string theFileNameExtension, Encoding theEncoding, string theMimeType, bool theWillSeek)
            {
                MemoryStream theOutputStream = new MemoryStream();

                this.ourMemoryStreams.Add(theOutputStream);

                return theOutputStream;
            }

            /// <summary>
            /// Returns the rendered output only when exactly one stream was created, as with a
            /// single-file format such as PDF. With zero streams or several it returns null. The
            /// stream is rewound on each read so readers start at its first byte. It stays owned by
            /// this renderer and is closed by Dispose.
            /// </summary>
            public MemoryStream OutputStream
            {
                get
                {
                    if (this.ourMemoryStreams.Count == 1)
                    {
                        this.ourMemoryStreams[0].Position = 0;
                        return this.ourMemoryStreams[0];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            public void Dispose()
            {
                // The list is set to null below, so a second Dispose skips the stream loop.
                if (this.ourMemoryStreams != null)
                {
                    foreach (MemoryStream theMemoryStream in this.ourMemoryStreams)
                    {
                        // Closing releases each buffer, so an OutputStream obtained earlier
                        // becomes unusable after Dispose.
                        theMemoryStream.Close();
                    }

                    this.ourMemoryStreams = null;
                }

                if (this.ourReportViewer != null)
                {
                    // The viewer is disposed too, so nobody, including whoever supplied it, may
                    // use it after the renderer is disposed.
                    this.ourReportViewer.Dispose();
                }
            }
        }
        #endregion

        #region METODI PER LA GESTIONE DELL'INTERVENTO DA PARTE DEL CLIENTE
        /// <summary>
        /// Builds a DataSet element for a DataTable by deep-cloning a prototype DataSet node from
        /// the same report document. The clone is returned detached, and the caller inserts it. The
        /// table id gives both names: "ab-12" becomes DATASET_AB_12 and DATATABLE_AB_12, the same
        /// names GetTablixNodeFromDataTable derives from that id. The prototype must carry a Name
        /// attribute.
        /// </summary>
        public static XmlNode GetDatasetNodeFromDataTable(System.Xml.XmlNode thePrototypeNode, string theTableId, DataTable theDataTable)
        {
            XmlDocument theNewReport = thePrototypeNode.OwnerDocument;

            XmlNode theNewDatasetNode = thePrototypeNode.Clone();

            string theDatasetName = "DATASET_" + theTableId.Replace("-", "_").ToUpper();
            string theDataTableName = "DATATABLE_" + theTableId.Replace("-", "_").ToUpper();

            theNewDatasetNode.Attributes["Name"].Value = theDatasetName;

            XmlNode theDatesetNameNode = null;
            XmlNode theTableNameNode = null;
            XmlNode theFieldsNode = null;
            // Only direct children of the clone are searched: rd:DataSetInfo for its DataSetName
            // and TableName entries, and Fields. Matching uses the qualified name, so the
            // prototype must use exactly the rd prefix.
            foreach (XmlNode theNewReportNode in theNewDatasetNode.ChildNodes)
            {
                if (theNewReportNode.Name == "rd:DataSetInfo")
                {
                    foreach (XmlNode theNewDataSetInfoNode in theNewReportNode.ChildNodes)
                    {
                        if (theNewDataSetInfoNode.Name == "rd:DataSetName")
                        {
                            theDatesetNameNode = theNewDataSetInfoNode;
                        }

                        if (theNewDataSetInfoNode.Name == "rd:TableName")
                        {
                            theTableNameNode = theNewDataSetInfoNode;
                        }
                    }
                }
                else if (theNewReportNode.Name == "Fields")
                {
                    theFieldsNode = theNewReportNode;
                }
            }

            // Info elements missing from the prototype are left absent rather than created.
            if (theDatesetNameNode != null)
            {
                theDatesetNameNode.InnerText = theDatasetName;
            }

            if (theTableNameNode != null)
            {
                theTableNameNode.InnerText = theDataTableName;
            }

            if (theFieldsNode != null)
            {
                // Adds one field per column, starting at index 1, so column 0 gets no field.
                // Example: a table with columns 0 to 3 adds COLUMN_1, COLUMN_2 and COLUMN_3. The
                // names use the position rather than the DataTable's column names, so the bound
                // data must expose columns named that way. The new fields follow any fields
                // already in the prototype.
                for (int theColumnIndex = 1; theColumnIndex < theDataTable.Columns.Count; theColumnIndex++)
                {
                    // Creating the element in the document element's namespace puts it in the
                    // report's RDL namespace instead of in no namespace.
                    XmlElement theFieldElement = theNewReport.CreateElement("Field", theNewReport.DocumentElement.NamespaceURI);

                    XmlAttribute theFieldAttribute = theNewReport.CreateAttribute("Name");
                    theFieldAttribute.Value = "COLUMN_" + theColumnIndex.ToString();
                    theFieldElement.Attributes.Append(theFieldAttribute);

                    XmlElement theDataFieldElement = theNewReport.CreateElement("DataField", theNewReport.DocumentElement.NamespaceURI);
                    theDataFieldElement.InnerText = "COLUMN_" + theColumnIndex.ToString();
                    theFieldElement.AppendChild(theDataFieldElement);

                    // TypeName lives in the report designer namespace under the rd prefix. Every
                    // field is declared as System.String, whatever the column's type.
                    XmlElement theDataFieldTypeElement = theNewReport.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    theDataFieldTypeElement.InnerText = "System.String";
                    theFieldElement.AppendChild(theDataFieldTypeElement);

                    theFieldsNode.AppendChild(theFieldElement);
                }
            }

            return theNewDatasetNode;
        }

        /// <summary>
        /// Builds a tablix from a prototype with a header row and a record row. For each column
        /// from index 1 it adds one header cell and one record cell, matching the fields made by
        /// GetDatasetNodeFromDataTable. theTopTabella is the top position in whole centimetres.
        /// theProgressivoTextbox carries the last number used in textbox names across calls and
        /// only grows. The namespace manager must map RP to the report namespace, and the clone is
        /// returned detached.
        /// </summary>
        public static XmlNode GetTablixNodeFromDataTable(XmlNode thePrototypeNode, string theTableId, string thePageName, int theTopTabella, ref int theProgressivoTextbox, XmlNamespaceManager theXmlNamespaceManager, DataTable theDataTable)
        {
            XmlDocument theNewReport = thePrototypeNode.OwnerDocument;
            string theDatasetName = "DATASET_" + theTableId.Replace("-", "_").ToUpper();
            string theDataTableName = "DATATABLE_" + theTableId.Replace("-", "_").ToUpper();

            XmlNode theNewTablixNode = thePrototypeNode.Clone();

            // The tablix name and its DataSetName come from the same table id, so the tablix reads
            // the dataset built for that id.
            theNewTablixNode.Attributes["Name"].Value = theDataTableName;

            theNewTablixNode.SelectSingleNode("//RP:DataSetName", theXmlNamespaceManager).InnerText = theDatasetName;

            //CREO TOP TABELLA

            XmlNode theTablix_TopNode = theNewTablixNode.SelectSingleNode("//RP:Top", theXmlNamespaceManager);

            // A Top element is added when the prototype has none, and overwritten otherwise. An
            // int prints without a decimal separator, so 3 becomes "3cm" in any culture.
            if (theTablix_TopNode == null)
            {
                XmlElement theTablix_NewTopNode = theNewReport.CreateElement("Top", theNewReport.DocumentElement.NamespaceURI);
                theTablix_NewTopNode.InnerText = theTopTabella.ToString() + "cm";
                theNewTablixNode.AppendChild(theTablix_NewTopNode);
            }
            else
            {
                theTablix_TopNode.InnerText = theTopTabella.ToString() + "cm";
            }

            //CREO COLONNE DELLA TABELLA
            XmlNode theColumns_Tablix_Node = theNewTablixNode.SelectSingleNode("//RP:TablixBody/RP:TablixColumns", theXmlNamespaceManager);
            XmlNode theColumnHierachy_Node = theNewTablixNode.SelectSingleNode("//RP:TablixColumnHierarchy/RP:TablixMembers", theXmlNamespaceManager);

            XmlNodeList theRowsList = theNewTablixNode.SelectNodes("//RP:TablixBody/RP:TablixRows/RP:TablixRow", theXmlNamespaceManager);

            // The first two rows are taken as the header row and the record row. Indexing an
            // XmlNodeList past its end yields null, so a prototype with fewer rows skips the
            // renaming.
            XmlNode theExistingIntestationRow = theRowsList[0];
            XmlNode theExistingRecordRow = theRowsList[1];
            // Existing textboxes are renamed because the clone still carries the prototype's
            // names. Trace: with the counter at 10 and one textbox in each row, this step gives 11
            // and the header textbox becomes TextBox_12. The step before the record row then gives
            // 13, and the record textbox becomes TextBox_14.
            theProgressivoTextbox = theProgressivoTextbox + 1;

            if (theExistingIntestationRow != null)
            {
                // Walks TablixCells, TablixCell, CellContents down to each Textbox. Names are
                // compared without a prefix, since the RDL elements use the default namespace.
                foreach (XmlNode theRowData in theExistingIntestationRow)
                {
                    if (theRowData.Name == "TablixCells")
                    {
                        foreach (XmlNode theCellData in theRowData)
                        {
                            if (theCellData.Name == "TablixCell")
                            {
                                foreach (XmlNode theContentData in theCellData)
                                {
                                    if (theContentData.Name == "CellContents")
                                    {
                                        foreach (XmlNode theContentCellData in theContentData)
                                        {
                                            if (theContentCellData.Name == "Textbox")
                                            {
                                                theProgressivoTextbox = theProgressivoTextbox + 1;
                                                var theTextBox = theContentCellData.Attributes["Name"].Value;
                                                theContentCellData.Attributes["Name"].Value = "TextBox_" + theProgressivoTextbox.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            theProgressivoTextbox = theProgressivoTextbox + 1;

            if (theExistingRecordRow != null)
            {
                foreach (XmlNode theRowData in theExistingRecordRow)
                {
                    if (theRowData.Name == "TablixCells")
                    {
                        foreach (XmlNode theCellData in theRowData)
                        {
                            if (theCellData.Name == "TablixCell")
                            {
                                foreach (XmlNode theContentData in theCellData)
                                {
                                    if (theContentData.Name == "CellContents")
                                    {
                                        foreach (XmlNode theContentCellData in theContentData)
                                        {
                                            if (theContentCellData.Name == "Textbox")
                                            {
                                                theProgressivoTextbox = theProgressivoTextbox + 1;
                                                var theTextBox = theContentCellData.Attributes["Name"].Value;
                                                theContentCellData.Attributes["Name"].Value = "TextBox_" + theProgressivoTextbox.ToString();

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // For each column from index 1, a 6cm TablixColumn and an empty column TablixMember
            // are added together, which keeps the column definitions and the column hierarchy
            // members equal in number. Then one header cell and one record cell follow.
            for (int theColumnIndex = 1; theColumnIndex < theDataTable.Columns.Count; theColumnIndex++)
            {
                if (theColumns_Tablix_Node != null)
                {
                    XmlElement theTablixColumnElement = (XmlElement)theNewReport.CreateElement("TablixColumn", theNewReport.DocumentElement.NamespaceURI);

                    XmlElement theTablixColumnWidthElement = (XmlElement)theNewReport.CreateElement("Width", theNewReport.DocumentElement.NamespaceURI);
                    theTablixColumnWidthElement.InnerText = "6cm";

                    theTablixColumnElement.AppendChild(theTablixColumnWidthElement);

                    theColumns_Tablix_Node.AppendChild(theTablixColumnElement);

                    XmlElement theTablixMemberElement = (XmlElement)theNewReport.CreateElement("TablixMember", theNewReport.DocumentElement.NamespaceURI);

                    theColumnHierachy_Node.AppendChild(theTablixMemberElement);

                }

                // The counter moves on for every child of the header row, not only for
                // TablixCells. With Height before TablixCells, each column uses two numbers here
                // and names its cell with the second.
                foreach (XmlNode theRowData in theExistingIntestationRow)
                {
                    theProgressivoTextbox = theProgressivoTextbox + 1;
                    // Header cell: dark #303249 background, white normal-weight text, 2pt padding,
                    // and the column index as its literal value, so column 3 shows "3".
                    if (theRowData.Name == "TablixCells" && theRowData != null)
                    {
                        XmlElement theTablix_TextBox_DefaultNameElement = (XmlElement)theNewReport.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                        XmlElement theTablix_CellElement = (XmlElement)theNewReport.CreateElement("TablixCell", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_CellContentsElement = (XmlElement)theNewReport.CreateElement("CellContents", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBoxElement = (XmlElement)theNewReport.CreateElement("Textbox", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_CanGrowElement = (XmlElement)theNewReport.CreateElement("CanGrow", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StileSfondoElement = (XmlElement)theNewReport.CreateElement("PaddingLeft", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StileSfondoColoreElement = (XmlElement)theNewReport.CreateElement("BackgroundColor", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingRightElement = (XmlElement)theNewReport.CreateElement("PaddingRight", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingTopElement = (XmlElement)theNewReport.CreateElement("PaddingTop", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingBottomElement = (XmlElement)theNewReport.CreateElement("PaddingBottom", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_ParagraphsElement = (XmlElement)theNewReport.CreateElement("Paragraphs", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_ParagraphElement = (XmlElement)theNewReport.CreateElement("Paragraph", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRunsElement = (XmlElement)theNewReport.CreateElement("TextRuns", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRunElement = (XmlElement)theNewReport.CreateElement("TextRun", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextValueElement = (XmlElement)theNewReport.CreateElement("Value", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_BoldElement = (XmlElement)theNewReport.CreateElement("FontWeight", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_ColoreElement = (XmlElement)theNewReport.CreateElement("Color", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_Paragraph_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_Paragraph_StileAlignElement = (XmlElement)theNewReport.CreateElement("TextAlign", theNewReport.DocumentElement.NamespaceURI);

                        theTablix_TextBox_StilePaddingRightElement.InnerText = "2pt";
                        theTablix_TextBox_StilePaddingTopElement.InnerText = "2pt";
                        theTablix_TextBox_StilePaddingBottomElement.InnerText = "2pt";
                        theTablix_TextBox_TextRuns_BoldElement.InnerText = "Normal";
                        theTablix_TextBox_TextRuns_ColoreElement.InnerText = "White";
                        theTablix_TextBox_StileSfondoColoreElement.InnerText = "#303249";
                        theTablix_TextBox_StileSfondoElement.InnerText = "2pt";

                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StileSfondoColoreElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StileSfondoElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingRightElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingTopElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingBottomElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_Paragraph_StileAlignElement);

                        theTablix_TextBox_Paragraph_StileAlignElement.InnerText = "Center";

                        // Appending moves the TextAlign element out of the textbox Style it was
                        // added to earlier, so it ends up only in the paragraph Style.
                        theTablix_TextBox_Paragraph_StileElement.AppendChild(theTablix_TextBox_Paragraph_StileAlignElement);

                        XmlAttribute theTablix_TextBoxAttribute = theNewReport.CreateAttribute("Name");
                        theTablix_TextBoxAttribute.Value = "TextBox_" + theProgressivoTextbox.ToString();

                        // The rd:DefaultName repeats the Name attribute given to the textbox.
                        theTablix_TextBox_DefaultNameElement.InnerText = "TextBox_" + theProgressivoTextbox.ToString();

                        theTablix_TextBox_CanGrowElement.InnerText = "true";

                        theTablix_TextBox_TextValueElement.InnerText = theColumnIndex.ToString();

                        theTablix_TextBoxElement.Attributes.Append(theTablix_TextBoxAttribute);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_DefaultNameElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_StileElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_CanGrowElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_ParagraphsElement);
                        theTablix_TextBox_ParagraphsElement.AppendChild(theTablix_TextBox_ParagraphElement);
                        theTablix_TextBox_ParagraphElement.AppendChild(theTablix_TextBox_TextRunsElement);
                        theTablix_TextBox_TextRunsElement.AppendChild(theTablix_TextBox_TextRunElement);
                        theTablix_TextBox_TextRunElement.AppendChild(theTablix_TextBox_TextValueElement);
                        theTablix_TextBox_ParagraphElement.AppendChild(theTablix_TextBox_Paragraph_StileElement);
                        theTablix_TextBox_TextRunElement.AppendChild(theTablix_TextBox_TextRuns_StileElement);
                        theTablix_TextBox_TextRuns_StileElement.AppendChild(theTablix_TextBox_TextRuns_BoldElement);
                        theTablix_TextBox_TextRuns_StileElement.AppendChild(theTablix_TextBox_TextRuns_ColoreElement);

                        theTablix_CellContentsElement.AppendChild(theTablix_TextBoxElement);

                        theTablix_CellElement.AppendChild(theTablix_CellContentsElement);

                        // The new cell goes at the end of the row's TablixCells, so the new
                        // columns follow any columns the prototype already has.
                        theRowData.AppendChild(theTablix_CellElement);
                    }
                }

                // Record cell: numbered the same way as the header cell, but its value, background
                // and alignment are expressions over Fields!COLUMN_n that are evaluated for each
                // data row at render time.
                foreach (XmlNode theRowData in theExistingRecordRow)
                {
                    theProgressivoTextbox = theProgressivoTextbox + 1;
                    if (theRowData.Name == "TablixCells" && theRowData != null)
                    {
                        XmlElement theTablix_TextBox_DefaultNameElement = (XmlElement)theNewReport.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                        XmlElement theTablix_CellElement = (XmlElement)theNewReport.CreateElement("TablixCell", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_CellContentsElement = (XmlElement)theNewReport.CreateElement("CellContents", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBoxElement = (XmlElement)theNewReport.CreateElement("Textbox", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_CanGrowElement = (XmlElement)theNewReport.CreateElement("CanGrow", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StileSfondoColoreElement = (XmlElement)theNewReport.CreateElement("BackgroundColor", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingLeftElement = (XmlElement)theNewReport.CreateElement("PaddingLeft", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingRightElement = (XmlElement)theNewReport.CreateElement("PaddingRight", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingTopElement = (XmlElement)theNewReport.CreateElement("PaddingTop", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_StilePaddingBottomElement = (XmlElement)theNewReport.CreateElement("PaddingBottom", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_ParagraphsElement = (XmlElement)theNewReport.CreateElement("Paragraphs", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_ParagraphElement = (XmlElement)theNewReport.CreateElement("Paragraph", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRunsElement = (XmlElement)theNewReport.CreateElement("TextRuns", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRunElement = (XmlElement)theNewReport.CreateElement("TextRun", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextValueElement = (XmlElement)theNewReport.CreateElement("Value", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_BoldElement = (XmlElement)theNewReport.CreateElement("FontWeight", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_BorderElement = (XmlElement)theNewReport.CreateElement("Border", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_TextRuns_BorderStyleElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_Paragraph_StileElement = (XmlElement)theNewReport.CreateElement("Style", theNewReport.DocumentElement.NamespaceURI);
                        XmlElement theTablix_TextBox_Paragraph_StileAlignElement = (XmlElement)theNewReport.CreateElement("TextAlign", theNewReport.DocumentElement.NamespaceURI);

                        // A value containing "[TELNEREX-HEADER]" or "[TELNEREX-READONLY]" gets the #95B3D7
                        // background. Any other value, or a null value, stays white.
                        theTablix_TextBox_StileSfondoColoreElement.InnerText = "=IIF(Not IsNothing(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value) And Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-HEADER]\"), \"#95B3D7\" , IIF(Not IsNothing(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value) And Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-READONLY]\"), \"#95B3D7\" , \"White\"))";
                        // Every record cell gets the same 2pt padding on all sides and a solid
                        // border.
                        theTablix_TextBox_StilePaddingLeftElement.InnerText = "2pt";
                        theTablix_TextBox_StilePaddingRightElement.InnerText = "2pt";
                        theTablix_TextBox_StilePaddingTopElement.InnerText = "2pt";
                        theTablix_TextBox_StilePaddingBottomElement.InnerText = "2pt";
                        theTablix_TextBox_TextRuns_BoldElement.InnerText = "Normal";
                        theTablix_TextBox_TextRuns_BorderStyleElement.InnerText = "Solid";

                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StileSfondoColoreElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingLeftElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingRightElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingTopElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_StilePaddingBottomElement);
                        theTablix_TextBox_StileElement.AppendChild(theTablix_TextBox_TextRuns_BorderElement);
                        theTablix_TextBox_TextRuns_BorderElement.AppendChild(theTablix_TextBox_TextRuns_BorderStyleElement);

                        // A value containing "[TELNEREX-RIGHT]" is right-aligned, and everything else
                        // is left-aligned.
                        theTablix_TextBox_Paragraph_StileAlignElement.InnerText = "=IIF(Not IsNothing(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value) And Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-RIGHT]\"), \"Right\" , \"Left\")";

                        theTablix_TextBox_Paragraph_StileElement.AppendChild(theTablix_TextBox_Paragraph_StileAlignElement);

                        XmlAttribute theTablix_TextBoxAttribute = theNewReport.CreateAttribute("Name");
                        theTablix_TextBoxAttribute.Value = "TextBox_" + theProgressivoTextbox.ToString();

                        theTablix_TextBox_DefaultNameElement.InnerText = "TextBox_" + theProgressivoTextbox.ToString();

                        theTablix_TextBox_CanGrowElement.InnerText = "true";

                        // When a value carries any of the three markers, the markers are removed
                        // before display, and unmarked values are shown unchanged. Example:
                        // "[TELNEREX-RIGHT]12.50" shows as "12.50", right-aligned. The markers can be
                        // combined, and all of them are stripped.
                        theTablix_TextBox_TextValueElement.InnerText = "=IIF(Not IsNothing(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value) And (Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-HEADER]\") Or Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-READONLY]\") Or Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Contains(\"[TELNEREX-RIGHT]\")), Convert.ToString(Fields!COLUMN_" + theColumnIndex.ToString() + ".Value).Replace(\"[TELNEREX-HEADER]\", \"\").Replace(\"[TELNEREX-READONLY]\", \"\").Replace(\"[TELNEREX-RIGHT]\", \"\"), Fields!COLUMN_" + theColumnIndex.ToString() + ".Value)";

                        // The record textbox is assembled in the same shape as the header textbox,
                        // but its text run style holds only FontWeight, so the text color is left
                        // at the default.
                        theTablix_TextBoxElement.Attributes.Append(theTablix_TextBoxAttribute);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_DefaultNameElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_StileElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_CanGrowElement);
                        theTablix_TextBoxElement.AppendChild(theTablix_TextBox_ParagraphsElement);
                        theTablix_TextBox_ParagraphsElement.AppendChild(theTablix_TextBox_ParagraphElement);
                        theTablix_TextBox_ParagraphElement.AppendChild(theTablix_TextBox_TextRunsElement);
                        theTablix_TextBox_TextRunsElement.AppendChild(theTablix_TextBox_TextRunElement);
                        theTablix_TextBox_TextRunElement.AppendChild(theTablix_TextBox_TextValueElement);
                        theTablix_TextBox_ParagraphElement.AppendChild(theTablix_TextBox_Paragraph_StileElement);
                        theTablix_TextBox_TextRunElement.AppendChild(theTablix_TextBox_TextRuns_StileElement);
                        theTablix_TextBox_TextRuns_StileElement.AppendChild(theTablix_TextBox_TextRuns_BoldElement);

                        theTablix_CellContentsElement.AppendChild(theTablix_TextBoxElement);

                        theTablix_CellElement.AppendChild(theTablix_CellContentsElement);

                        theRowData.AppendChild(theTablix_CellElement);
                    }
                }
            }

            // The row group names are rewritten to Group_ plus the tablix name, because the clone
            // would otherwise repeat the prototype's group names. Example: table id ab-12 gives
            // Group_DATATABLE_AB_12. Groups are looked for only directly under each TablixMember,
            // and the prototype must have a TablixRowHierarchy.
            var theTablix_RowHierarchy_Node = theNewTablixNode.SelectSingleNode("//RP:TablixRowHierarchy/RP:TablixMembers", theXmlNamespaceManager);

            var theTablix_Pagename_Node = theNewTablixNode.SelectSingleNode("//RP:PageName", theXmlNamespaceManager);

            var theTablix_RowHierarchy_Date_Group_Name = theNewTablixNode.Attributes["Name"].Value;

            foreach (XmlNode theRow in theTablix_RowHierarchy_Node.ChildNodes)
            {
                if (theRow.Name == "TablixMember")
                {
                    foreach (XmlNode theGroup in theRow)
                    {
                        if (theGroup.Name == "Group")
                        {
                            theGroup.Attributes["Name"].Value = "Group_" + theTablix_RowHierarchy_Date_Group_Name;
                        }
                    }
                }
            }

            // An existing PageName is overwritten, and otherwise one is appended as the tablix's
            // last child.
            if (theTablix_Pagename_Node != null)
            {
                theTablix_Pagename_Node.InnerText = thePageName;
            }
            else
            {
                if (theNewTablixNode != null)
                {
                    XmlElement theTablix_NewPagenameNode = theNewReport.CreateElement("PageName", theNewReport.DocumentElement.NamespaceURI);
                    theTablix_NewPagenameNode.InnerText = thePageName;
                    theNewTablixNode.AppendChild(theTablix_NewPagenameNode);
                }
            }

            return theNewTablixNode;
        }

        /// <summary>
        /// Clones a prototype textbox and names it Textbox plus the next counter value, written
        /// without the underscore used for tablix cells. It then sets theText as the value and sets
        /// the top position. The counter is advanced before use, so sharing it with
        /// GetTablixNodeFromDataTable keeps the numbers rising. The clone is returned detached.
        /// </summary>
        public static XmlNode GetTextBoxNode(XmlNode thePrototypeNode, decimal theTopTextBox, ref int theProgressivoTextbox, XmlNamespaceManager theXmlNamespaceManager, string theText)
        {
            XmlDocument theNewReport = thePrototypeNode.OwnerDocument;

            theProgressivoTextbox = theProgressivoTextbox + 1;

            XmlNode theTextBoxNode = thePrototypeNode.Clone();

            theTextBoxNode.Attributes["Name"].Value = "Textbox" + theProgressivoTextbox.ToString();

            // theText goes in unchanged as the Value text, so a string that starts with = is read
            // by the report engine as an expression.
            theTextBoxNode.SelectSingleNode("//RP:Paragraphs/RP:Paragraph/RP:TextRuns/RP:TextRun/RP:Value", theXmlNamespaceManager).InnerText = theText;

            //QUI INSERISCO IL TOP 

            XmlNode TextBox_TopNode = theTextBoxNode.SelectSingleNode("//RP:Top", theXmlNamespaceManager);

            if (TextBox_TopNode == null)
            {
                XmlElement theTextBox_NewTopNode = theNewReport.CreateElement("Top", theNewReport.DocumentElement.NamespaceURI);
                // decimal.ToString follows the current culture, so 1.5 prints as "1,5" where the
                // comma is the decimal separator. Replacing the comma gives "1.5cm", the form RDL
                // sizes use.
                theTextBox_NewTopNode.InnerText = theTopTextBox.ToString().Replace(",", ".") + "cm";
                theTextBoxNode.AppendChild(theTextBox_NewTopNode);
            }
            else
            {
                TextBox_TopNode.InnerText = theTopTextBox.ToString().Replace(",", ".") + "cm";
            }

            return theTextBoxNode;
        }
        #endregion
    }
}
