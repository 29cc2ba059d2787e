/*
 * Pages rows out of a data source, describes the result's columns and exports the current view to
 * an Excel workbook through an RDLC report. A derived engine is expected to call
 * InitializeColumnsFromDataTable with its query's column set. That method parses pipe-delimited
 * column names into the visible Fields, the HiddenFields, the raw name list, four presence flags
 * and a default ORDER BY clause. The virtual Start, GetDataPage, GetFilterValues and ComputeSum
 * members are inert here and return nothing, null, -1 or zero until overridden.
 * TELNEREXGetExcelExportedList depends on both halves: it reads Fields to build report columns,
 * then calls GetDataPage and renames the returned columns to match, so columns must be initialized
 * and GetDataPage overridden before an export can succeed. The class derives from
 * MarshalByRefObject, so instances can be reached across application domain boundaries through a
 * proxy.
 */
using System;
using System.Data;
using System.Xml;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Reporting.WinForms;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;

namespace Beltevan.SDK.Core.Platform.Data
{
    /// <summary>
    /// Permette il recupero dei dati dalla base dati secondo le modalità stabilite nella classe derivata.
    /// </summary>
    public class DataViewEngineBase : MarshalByRefObject, IDataViewEngine
    {
        /// <summary>
        /// Get-only auto-property with no initializer, so the base value is always 0. The export
        /// passes it as the end index to GetDataPage, so a derived engine has to override it to
        /// report the real row count.
        /// </summary>
        public virtual int RecordCount { get; } 
        /// <summary>
        /// Get-only with no initializer, so the base value is always false unless a derived engine
        /// overrides it.
        /// </summary>
        public virtual bool IsStarted { get; }       
        /// <summary>
        /// Returns the live list rather than a copy. The export uses it when no layout table is
        /// given, and callers that modify it change the engine's own columns.
        /// </summary>
        public List<DataListColumn> Fields { get { return ourFields; } }
        /// <summary>
        /// Gated view of the columns marked 'H' during initialization: callers see them only when
        /// permission allows searching on hidden fields.
        /// </summary>
        public List<DataListColumn> HiddenFields 
        {
            get
            {
                // Both conditions must hold: an entity type is bound for validation, and the
                // SEARCH_ON_HIDDEN_FIELDS check on that type's MN value succeeds. The &&
                // short-circuits, so GetModelNumber is never called with a null type.
                if (ourBoundEntityToValidate != null &&
                    SESS.TryValidate(BindingFigures.GetModelNumber(ourBoundEntityToValidate).MN, "SEARCH_ON_HIDDEN_FIELDS"))
                {
                    return ourHiddenFields;
                }
                else
                {
                    // A fresh empty list is built on every denied read, so anything a caller adds
                    // to it is lost.
                    return new List<DataListColumn>();
                }
            }
        }
        /// <summary>
        /// Every column name seen by the last InitializeColumnsFromDataTable call, in source order,
        /// including names that match no recognized format; null until that method runs.
        /// </summary>
        public List<string> RawDataColumns { get { return ourRawDataColumns; } }
        /// <summary>
        /// Get-only with no initializer, so it is null in the base class.
        /// </summary>
        public virtual string TELNEREXDataDefinitionHash { get; }
        /// <summary>
        /// Plain auto-property that nothing in this class reads or writes; it starts as null.
        /// </summary>
        public virtual string TELNEREXCustomOrderByClause { get; set; }

        /// <summary>
        /// Left by InitializeColumnsFromDataTable either as an empty string or as a complete 'ORDER
        /// BY ...' clause built from the column metadata.
        /// </summary>
        protected string ourDefaultOrderByClause;
        private List<string> ourRawDataColumns;
        /// <summary>
        /// These four flags become true when a column named securityid, securityids, delegatedid or
        /// factualownerid, in any letter case, is met during column initialization.
        /// </summary>
        protected bool ourSecurityIdIsPresent;
        protected bool ourSecurityIdsIsPresent;
        protected bool ourDelegatedIdIsPresent;
        protected bool ourFactualOwnerIdIsPresent;
        /// <summary>
        /// Both lists are emptied and refilled in place by each InitializeColumnsFromDataTable
        /// call, so references already handed out through Fields keep pointing at the current
        /// columns.
        /// </summary>
        protected List<DataListColumn> ourFields = new List<DataListColumn>();
        protected List<DataListColumn> ourHiddenFields = new List<DataListColumn>();
        /// <summary>
        /// When set, HiddenFields runs the hidden-field search check against this type before
        /// returning anything.
        /// </summary>
        protected Type ourBoundEntityToValidate;
        /// <summary>
        /// When set, the Excel export decodes WorkflowStatus and WorkflowStatusExt columns through
        /// SALI.GetAlias, using the MN value obtained for this type as the target.
        /// </summary>
        protected Type ourBoundEntityForWorkflow;

        /// <summary>
        /// Empty virtual hook that takes the text filter as a plain string plus the filter
        /// callbacks; it does nothing unless overridden.
        /// </summary>
        public virtual void Start(String theTextFilter, TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler, TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler, TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler, TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler, TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler, TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler)
        {
        }

        /// <summary>
        /// Same empty hook, except that the text filter arrives through a callback instead of a
        /// string.
        /// </summary>
        public virtual void Start(TELNEREXGetTextFilterHandler theTELNEREXGetTextFilterHandler, TELNEREXGetDataListFilterValuesHandler theTELNEREXGetDataListFilterValuesHandler, TELNEREXGetDataListFilterParametersHandler theTELNEREXGetDataListFilterParametersHandler, TELNEREXGetDataListAdvancedFilterParametersHandler theTELNEREXGetDataListAdvancedFilterParametersHandler, TELNEREXGetAdvancedFilterHandler theTELNEREXGetAdvancedFilterHandler, TELNEREXGetUniverseFilterHandler theTELNEREXGetUniverseFilterHandler, TELNEREXGetUniverseFilterParametersHandler theTELNEREXGetUniverseFilterParametersHandler)
        {

        }

        /// <summary>
        /// Default paging stub that reports no data. The export calls it with start 0 and end
        /// RecordCount and then works on the returned table, so it relies on an override.
        /// </summary>
        public virtual DataTable GetDataPage(int theStartIndex, int theEndIndex, bool theIncludeLastResultRow, out int theRecordCount)
        {
            // -1 as the count and a null table are what callers receive from an engine that does
            // not page.
            theRecordCount = -1;
            return null;
        }
        /// <summary>
        /// Ritorna un elenco dei possibili valori da utilizzare come filtro di una lista.
        /// Il valore ritornato è una tabella chiave-valore (ma non solo) che i chiamanti dovranno considerare come una datalist, trasformandola in una combobox o elencando le voci in un datagridview.
        /// </summary>
        public virtual DataTable GetFilterValues(DataListFilter theDataListFilter)
        {
            // No filter values are available in the base class.
            return null;
        }

        /// <summary>
        /// Both ComputeSum overloads return zero until a derived engine supplies the aggregation.
        /// </summary>
        public virtual Decimal ComputeSum(string theDatalistColumn)
        {
            return 0.0m;
        }

        public virtual Decimal ComputeSum(string theDatalistColumn, string theFilter)
        {
            return 0.0m;
        }

        /// <summary>
        /// Carica le colonne della collezione dati fornita.
        /// Le colonne risultanti sono nel formato
        /// NomeColonna|TestoColonna|Larghezza|AllineamentoDatiColonna|TipoDatiColonna|IndiceOrdinamentoColonna|TipoOrdinamentoColonna
        /// es.
        /// Utente|Utente cognome e nome|3|0|1|-1|0
        /// </summary>
        /// <param name="theDataColumns"></param>
        protected void InitializeColumnsFromDataTable(DataColumnCollection theDataColumns)
        {
            // The raw-name list is replaced with a new one each call, while Fields and
            // HiddenFields are emptied in place.
            this.ourRawDataColumns = new List<string>();
            ourFields.Clear();
            ourHiddenFields.Clear();
            ourDefaultOrderByClause = "";
            // Keyed by OrderIndex, so sort columns come out in ascending index order regardless of
            // their position in the source. SortedList.Add throws ArgumentException on a repeated
            // key, so two sort columns sharing an index make the whole initialization throw.
            SortedList lDefaultOderColumns = new SortedList();
            //Crea le colonne del layout
            for (int i = 0; i < theDataColumns.Count; i++)
            {
                // Every DataListColumn built below keeps this full raw string, pipes included, as
                // its Name. The export later looks columns up in the returned data table by this
                // exact name.
                String lColGrezza = theDataColumns[i].ColumnName;
                ourRawDataColumns.Add(lColGrezza);

                //Carica le colonne nel caso in cui il datasource restituisca i metadati.
                if (lColGrezza.Split('|').Length == 7)
                {
                    DataListColumn lColonna = new DataListColumn();
                    lColonna.Name = lColGrezza;
                    lColonna.Caption = lColGrezza.Split('|')[1];
                    lColonna.Width = Convert.ToInt32(lColGrezza.Split('|')[2]);
                    lColonna.Align = (DataListAlignment)Convert.ToInt32(lColGrezza.Split('|')[3]);
                    lColonna.ColumnDataType = (DataListColumnType)Convert.ToInt32(lColGrezza.Split('|')[4]);
                    lColonna.OrderIndex = Convert.ToInt32(lColGrezza.Split('|')[5]);
                    lColonna.SortType = (DataListSortType)Convert.ToInt32(lColGrezza.Split('|')[6]);
                    // In this format only a positive index sorts, so index 0 is ignored here,
                    // unlike the five-part format. A width of 0 keeps the column out of Fields,
                    // yet it can still drive sorting.
                    if (lColonna.OrderIndex > 0) lDefaultOderColumns.Add(lColonna.OrderIndex, lColonna);
                    if (lColonna.Width > 0) ourFields.Add(lColonna);
                }
                else if (lColGrezza.Split('|').Length == 5)
                {
                    DataListColumn lColonna = new DataListColumn();
                    lColonna.Name = lColGrezza;
                    lColonna.Caption = lColGrezza.Split('|')[0];
                    lColonna.Align = (DataListAlignment)Convert.ToInt32(lColGrezza.Split('|')[1]);
                    lColonna.ColumnDataType = (DataListColumnType)Convert.ToInt32(lColGrezza.Split('|')[2]);
                    lColonna.OrderIndex = Convert.ToInt32(lColGrezza.Split('|')[3]);
                    lColonna.SortType = (DataListSortType)Convert.ToInt32(lColGrezza.Split('|')[4]);
                    // Any index of 0 or more joins the default order; only a negative index opts
                    // out.
                    if (lColonna.OrderIndex >= 0) lDefaultOderColumns.Add(lColonna.OrderIndex, lColonna);
                    ourFields.Add(lColonna);
                }
                //Carico le colonne della lista
                else if (lColGrezza.Split('|').Length == 4)
                {
                    // Four parts: Caption|Type|OrderIndex|SortType, with no width or alignment;
                    // the column is always visible.
                    DataListColumn lColonna = new DataListColumn();
                    lColonna.Name = lColGrezza;
                    lColonna.Caption = lColGrezza.Split('|')[0];
                    lColonna.ColumnDataType = (DataListColumnType)Convert.ToInt32(lColGrezza.Split('|')[1]);
                    lColonna.OrderIndex = Convert.ToInt32(lColGrezza.Split('|')[2]);
                    lColonna.SortType = (DataListSortType)Convert.ToInt32(lColGrezza.Split('|')[3]);
                    // Here inclusion depends on the sort type instead of the index: any sort other
                    // than Unsorted adds the column, even with a negative index.
                    if (lColonna.SortType != DataListSortType.Unsorted) lDefaultOderColumns.Add(lColonna.OrderIndex, lColonna);
                    ourFields.Add(lColonna);
                }
                //Carico le colonne della lista 'Nome',
                //'Allineamento' (o 'H' se nascosta), 'TipoDatiColonna'
                //ed imposto l'etichetta della colonna
                else if (lColGrezza.Split('|').Length == 3)
                {
                    // The middle part decides the branch. 'H' in either letter case makes a hidden
                    // column carrying only caption and type. Any other value is parsed as an
                    // alignment number, so a non-numeric value other than H throws.
                    if (lColGrezza.Split('|')[1].ToUpper() == "H")
                    {
                        DataListColumn lColonna = new DataListColumn();
                        lColonna.Name = lColGrezza;
                        lColonna.Caption = lColGrezza.Split('|')[0];
                        lColonna.ColumnDataType = (DataListColumnType)Convert.ToInt32(lColGrezza.Split('|')[2]);
                        ourHiddenFields.Add(lColonna);
                    }
                    else
                    {
                        DataListColumn lColonna = new DataListColumn();
                        lColonna.Name = lColGrezza;
                        lColonna.Caption = lColGrezza.Split('|')[0];
                        lColonna.Align = (DataListAlignment)Convert.ToInt32(lColGrezza.Split('|')[1]);
                        lColonna.ColumnDataType = (DataListColumnType)Convert.ToInt32(lColGrezza.Split('|')[2]);
                        ourFields.Add(lColonna);
                    }
                }
                //Carico le colonne di solo ordinamento
                //'IndiceOrdinamento', 'TipoOrdinamento', che non
                //vengono visualizzate
                else if (lColGrezza.Split('|').Length == 2)
                {
                    // Two parts: OrderIndex|SortType. Such columns only drive sorting: they never
                    // enter Fields and are added to the order list whatever their index or sort
                    // type.
                    DataListColumn lColonna = new DataListColumn();
                    lColonna.Name = lColGrezza;
                    lColonna.OrderIndex = Convert.ToInt32(lColGrezza.Split('|')[0]);
                    lColonna.SortType = (DataListSortType)Convert.ToInt32(lColGrezza.Split('|')[1]);
                    lDefaultOderColumns.Add(lColonna.OrderIndex, lColonna);
                }
                // The flag checks compare the whole raw name, so a pipe-formatted name such as
                // securityid|H|1 sets no flag. A name with 1, 6 or more than 7 parts reaches this
                // point having been added only to RawDataColumns.
                if (lColGrezza.ToLower() == "securityid") ourSecurityIdIsPresent = true;
                if (lColGrezza.ToLower() == "securityids") ourSecurityIdsIsPresent = true;
                if (lColGrezza.ToLower() == "delegatedid") ourDelegatedIdIsPresent = true;
                if (lColGrezza.ToLower() == "factualownerid") ourFactualOwnerIdIsPresent = true;
            }

            // Joins the sort columns in key order as '[Name] DIR'. With an ascending column at
            // index 1 and a descending one at index 2, the result is 'ORDER BY [name1] ASC,[name2]
            // DESC', each name being the full pipe-delimited column name. An Unsorted column gets
            // no direction, just '[Name] '.
            for (int i = 0; i < lDefaultOderColumns.Count; i++)
            {
                DataListColumn lColonna = (DataListColumn)lDefaultOderColumns.GetByIndex(i);
                ourDefaultOrderByClause += "[" + lColonna.Name + "] " + ((lColonna.SortType == DataListSortType.Ascending) ? "ASC" : (lColonna.SortType == DataListSortType.Descending) ? "DESC" : "");
                // A comma with no space follows every entry but the last.
                if (i < lDefaultOderColumns.Count - 1) ourDefaultOrderByClause += ",";
            }
            // When no column qualified, the clause stays empty and gets no ORDER BY prefix.
            if (ourDefaultOrderByClause != "")
                ourDefaultOrderByClause = "ORDER BY " + ourDefaultOrderByClause;
        }

        /// <summary>
        /// Informazioni da passare per la clonazione dello skin del Layout.
        /// </summary>
        [Serializable]
        public class TELNEREXExcelExportSkin
        {
            /// <summary>
            /// Each color is written into the report as #RRGGBB from its R, G and B bytes, so the
            /// alpha channel is dropped. The three header colors style the header cells; the
            /// even-row and odd-row colors feed the alternating row-background expression.
            /// </summary>
            public System.Drawing.Color LIST_HEADER_FORECOLOR { get; set; }
            public System.Drawing.Color LIST_HEADER_BORDERCOLOR { get; set; }
            public System.Drawing.Color LIST_HEADER_BACKGROUNDCOLOR { get; set; }
            public System.Drawing.Color LIST_EVENROW_BACKGROUNDCOLOR { get; set; }
            public System.Drawing.Color LIST_ODDROW_BACKGROUNDCOLOR { get; set; }
        }


        /// <summary>
        /// Esporta in Excel la lista con il layout passato in input, o con tutte le colonne se il layout è assente.
        /// </summary>
        public bool TELNEREXGetExcelExportedList(TELNEREXExcelExportSkin theSkin, System.Data.DataTable theLayoutDataTable, out byte[] theData, out ErrorMessage theErrorMessage)
        {               
            // Builds the report by editing the embedded RDLC template in memory. It restyles the
            // template's existing textboxes and appends one field, one header cell, one data cell,
            // one column and one member per exported column. It then renames the data table's
            // columns to the generated field names and renders to Excel through ReportsManager.
            // Any exception, including the failures ReportsManager reports, is caught below and
            // turned into a false result.
            try
            {
                // Carico il modello di reportistica Excel
                XmlDocument lXmlDocumentTemplate = new XmlDocument();
                // The template is an embedded resource named after the executing assembly. If it
                // is absent, GetManifestResourceStream returns null and the Load call throws
                // inside the try.
                System.IO.Stream lXmlStreamTemplate = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Platform.Data.DataViewExport.rdlc");
                lXmlDocumentTemplate.Load(lXmlStreamTemplate);

                XmlNamespaceManager lXmlNamespaceManager = new XmlNamespaceManager(lXmlDocumentTemplate.NameTable);
                // Every XPath below uses the RP prefix, so this URI must match the template's
                // namespace. New elements are instead created with the document element's own
                // namespace URI.
                lXmlNamespaceManager.AddNamespace("RP", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");

                // Sono i nodi delle colonne
                XmlNode lXmlNodeFields = lXmlDocumentTemplate.SelectSingleNode("//RP:Fields", lXmlNamespaceManager);

                // Questi due sono i nodi della riga di intestazione e delle righe dati
                XmlNodeList lXmlNodeListTablixCells = lXmlDocumentTemplate.SelectNodes("//RP:TablixCells", lXmlNamespaceManager);
                // Relies on the template's order: the first TablixCells holds the header row and
                // the second the data row.
                XmlNode lXmlNodeTablixCellsHeader = lXmlNodeListTablixCells[0];
                XmlNode lXmlNodeTablixCellsRows = lXmlNodeListTablixCells[1];

                // Questi due sono i nodi delle colonne e di tutti i campi
                XmlNode lXmlNodeTablixColumn = lXmlDocumentTemplate.SelectSingleNode("//RP:TablixColumns", lXmlNamespaceManager);
                XmlNode lXmlNodeTablixMember = lXmlDocumentTemplate.SelectSingleNode("//RP:TablixMembers", lXmlNamespaceManager);

                // Modifico lo skin del report in funzione di quello del layout del form per avere l'effetto sosia                       
                XmlNode lXmlNodeHeaderColor = lXmlDocumentTemplate.SelectSingleNode("//RP:Textbox[@Name='textbox1']/RP:Paragraphs/RP:Paragraph/RP:TextRuns/RP:TextRun/RP:Style/RP:Color", lXmlNamespaceManager);
                // Hex conversion example: R=255, G=10, B=200 gives #FF0AC8 as the text color of
                // the template's textbox1.
                lXmlNodeHeaderColor.InnerText = "#" + theSkin.LIST_HEADER_FORECOLOR.R.ToString("X2") + theSkin.LIST_HEADER_FORECOLOR.G.ToString("X2") + theSkin.LIST_HEADER_FORECOLOR.B.ToString("X2");
                XmlNode lXmlNodeHeaderBackgroundColor = lXmlDocumentTemplate.SelectSingleNode("//RP:Textbox[@Name='textbox1']/RP:Style/RP:BackgroundColor", lXmlNamespaceManager);
                lXmlNodeHeaderBackgroundColor.InnerText = "#" + theSkin.LIST_HEADER_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_HEADER_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_HEADER_BACKGROUNDCOLOR.B.ToString("X2");
                XmlNode lXmlNodeRowBackgroundColor = lXmlDocumentTemplate.SelectSingleNode("//RP:Textbox[@Name='textbox0']/RP:Style/RP:BackgroundColor", lXmlNamespaceManager);
                // RowNumber is 1-based, so Mod 2 is nonzero on the first, third and other
                // odd-numbered rows, which take LIST_EVENROW_BACKGROUNDCOLOR; the remaining rows
                // take LIST_ODDROW_BACKGROUNDCOLOR.
                lXmlNodeRowBackgroundColor.InnerText = "=IIF(RowNumber(Nothing) Mod 2, \"#" + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.B.ToString("X2") + "\", \"#" + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.B.ToString("X2") + "\")";

                List<DataListColumn> lDataListColumns = new List<DataListColumn>();
                // With a layout table, the export follows the user's choice and order of columns.
                // Without one, every entry in Fields is exported in initialization order.
                if (theLayoutDataTable != null)
                {
                    //Mi costruisco l'elenco delle colonne da esportare a seconda del layout scelto dall'utente, alcune colonne potrebbero essere state spostate di posizione o rimosse totalmente.
                    foreach (DataRow lDataRowColumn in theLayoutDataTable.Select("[Visibile|2|0]=1", "[1|0]"))
                    {
                        // Select keeps the layout rows whose 'Visibile|2|0' column equals 1 and
                        // sorts them by the '1|0' column. Each row's Nome value is matched against
                        // Field names, and a name with no match is skipped, so only columns the
                        // engine knows are exported.
                        foreach (DataListColumn lDataListColumn in this.Fields)
                        {
                            if (lDataRowColumn["Nome"].ToString() == lDataListColumn.Name)
                            {
                                lDataListColumns.Add(lDataListColumn);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Shares the engine's own Fields list rather than copying it; the code below
                    // only reads it.
                    lDataListColumns = this.Fields;
                }

                // Gestione e preparazione dei campi
                int lColumnsIndex = 1;
                // lColumnsIndex starts at 1 and is incremented before use, so generated textboxes
                // are numbered from 2 and stay clear of the template's textbox0 and textbox1. i
                // stays zero-based and names the report fields. For the third exported column, i
                // is 2 and lColumnsIndex is 4.
                for (int i = 0; i < lDataListColumns.Count; ++i)
                {
                    DataListColumn lDataListColumn = lDataListColumns[i];

                    //Mi costruisco il modello di report Excel per costruire le righe di esportazione con le colonne visibili nel layout
                    lColumnsIndex++;

                    // Creo l'entry per il campo
                    XmlElement lXmlElementField = lXmlDocumentTemplate.CreateElement("Field", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlAttribute lXmlAttributeField = lXmlDocumentTemplate.CreateAttribute("Name");
                    // Field Name and DataField both become CAMPO_i. The data table columns are
                    // renamed to the same strings further down, which is what ties values to
                    // cells.
                    lXmlAttributeField.Value = "CAMPO_" + i.ToString();
                    lXmlElementField.Attributes.Append(lXmlAttributeField);

                    XmlElement lXmlElementFieldDataField = lXmlDocumentTemplate.CreateElement("DataField", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    lXmlElementFieldDataField.InnerText = "CAMPO_" + i.ToString();
                    lXmlElementField.AppendChild(lXmlElementFieldDataField);

                    XmlElement lXmlElementFieldTypeName = lXmlDocumentTemplate.CreateElement("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                    // Every field is declared as System.String, whatever the column's list type.
                    lXmlElementFieldTypeName.InnerText = "System.String";
                    lXmlElementField.AppendChild(lXmlElementFieldTypeName);

                    lXmlNodeFields.AppendChild(lXmlElementField);

                    // rd:DefaultName lives in the report designer namespace, unlike the
                    // report-definition elements around it.
                    XmlElement lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultName = lXmlDocumentTemplate.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

                    XmlElement lXmlElementTablixCellHeader = lXmlDocumentTemplate.CreateElement("TablixCell", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementCellContentsHeader = lXmlDocumentTemplate.CreateElement("CellContents", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextboxHeader = lXmlDocumentTemplate.CreateElement("Textbox", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementCanGrowHeader = lXmlDocumentTemplate.CreateElement("CanGrow", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementParagraphsHeader = lXmlDocumentTemplate.CreateElement("Paragraphs", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementParagraphHeader = lXmlDocumentTemplate.CreateElement("Paragraph", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextRunsHeader = lXmlDocumentTemplate.CreateElement("TextRuns", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextRunHeader = lXmlDocumentTemplate.CreateElement("TextRun", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementValueHeader = lXmlDocumentTemplate.CreateElement("Value", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleHeader = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementFontFamilyHeader = lXmlDocumentTemplate.CreateElement("FontFamily", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementFontSizeHeader = lXmlDocumentTemplate.CreateElement("FontSize", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementColorHeader = lXmlDocumentTemplate.CreateElement("Color", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleStyleHeader = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingLeftHeader = lXmlDocumentTemplate.CreateElement("PaddingLeft", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingRightHeader = lXmlDocumentTemplate.CreateElement("PaddingRight", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingTopHeader = lXmlDocumentTemplate.CreateElement("PaddingTop", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingBottomHeader = lXmlDocumentTemplate.CreateElement("PaddingBottom", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementBackgroundColorStyleHeader = lXmlDocumentTemplate.CreateElement("BackgroundColor", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementBorderStyleHeader = lXmlDocumentTemplate.CreateElement("Border", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementColorBorderStyleHeader = lXmlDocumentTemplate.CreateElement("Color", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleBorderStyleHeader = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlAttribute lXmlAttributeTextboxHeader = lXmlDocumentTemplate.CreateAttribute("Name");

                    // Header textboxes are named textbox plus lColumnsIndex, so n exported columns
                    // produce textbox2 through textbox(n+1).
                    lXmlAttributeTextboxHeader.Value = "textbox" + lColumnsIndex.ToString();
                    lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultName.InnerText = "textbox" + lColumnsIndex.ToString();
                    lXmlElementCanGrowHeader.InnerText = "true";
                    // The header shows the column caption in Segoe UI 12pt, with the skin's header
                    // text, border and background colors and 2pt padding on every side.
                    lXmlElementValueHeader.InnerText = lDataListColumn.Caption;
                    lXmlElementFontFamilyHeader.InnerText = "Segoe UI";
                    lXmlElementFontSizeHeader.InnerText = "12pt";
                    lXmlElementColorHeader.InnerText = "#" + theSkin.LIST_HEADER_FORECOLOR.R.ToString("X2") + theSkin.LIST_HEADER_FORECOLOR.G.ToString("X2") + theSkin.LIST_HEADER_FORECOLOR.B.ToString("X2");
                    lXmlElementColorBorderStyleHeader.InnerText = "#" + theSkin.LIST_HEADER_BORDERCOLOR.R.ToString("X2") + theSkin.LIST_HEADER_BORDERCOLOR.G.ToString("X2") + theSkin.LIST_HEADER_BORDERCOLOR.B.ToString("X2");
                    lXmlElementStyleBorderStyleHeader.InnerText = "Solid";
                    lXmlElementBackgroundColorStyleHeader.InnerText = "#" + theSkin.LIST_HEADER_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_HEADER_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_HEADER_BACKGROUNDCOLOR.B.ToString("X2");
                    lXmlElementPaddingLeftHeader.InnerText = "2pt";
                    lXmlElementPaddingRightHeader.InnerText = "2pt";
                    lXmlElementPaddingTopHeader.InnerText = "2pt";
                    lXmlElementPaddingBottomHeader.InnerText = "2pt";

                    // The cell is attached to the tree before its children, which XmlDocument
                    // allows. Append order fixes child order in the saved XML: inside Textbox it
                    // is CanGrow, Paragraphs, rd:DefaultName, Style.
                    lXmlNodeTablixCellsHeader.AppendChild(lXmlElementTablixCellHeader);
                    lXmlElementTablixCellHeader.AppendChild(lXmlElementCellContentsHeader);
                    lXmlElementCellContentsHeader.AppendChild(lXmlElementTextboxHeader);
                    lXmlElementTextboxHeader.Attributes.Append(lXmlAttributeTextboxHeader);
                    lXmlElementTextboxHeader.AppendChild(lXmlElementCanGrowHeader);
                    lXmlElementTextboxHeader.AppendChild(lXmlElementParagraphsHeader);
                    lXmlElementTextboxHeader.AppendChild(lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultName);
                    lXmlElementTextboxHeader.AppendChild(lXmlElementStyleStyleHeader);
                    lXmlElementParagraphsHeader.AppendChild(lXmlElementParagraphHeader);
                    lXmlElementParagraphHeader.AppendChild(lXmlElementTextRunsHeader);
                    lXmlElementTextRunsHeader.AppendChild(lXmlElementTextRunHeader);
                    lXmlElementTextRunHeader.AppendChild(lXmlElementValueHeader);
                    lXmlElementTextRunHeader.AppendChild(lXmlElementStyleHeader);
                    lXmlElementStyleHeader.AppendChild(lXmlElementFontFamilyHeader);
                    lXmlElementStyleHeader.AppendChild(lXmlElementFontSizeHeader);
                    lXmlElementStyleHeader.AppendChild(lXmlElementColorHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementBorderStyleHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementBackgroundColorStyleHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementPaddingLeftHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementPaddingRightHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementPaddingTopHeader);
                    lXmlElementStyleStyleHeader.AppendChild(lXmlElementPaddingBottomHeader);
                    lXmlElementBorderStyleHeader.AppendChild(lXmlElementColorBorderStyleHeader);
                    lXmlElementBorderStyleHeader.AppendChild(lXmlElementStyleBorderStyleHeader);

                    XmlElement lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultNameCaptionRow = lXmlDocumentTemplate.CreateElement("rd", "DefaultName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

                    XmlElement lXmlElementTablixCellCaptionRow = lXmlDocumentTemplate.CreateElement("TablixCell", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementCellContentsCaptionRow = lXmlDocumentTemplate.CreateElement("CellContents", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextboxCaptionRow = lXmlDocumentTemplate.CreateElement("Textbox", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementCanGrowCaptionRow = lXmlDocumentTemplate.CreateElement("CanGrow", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementParagraphsCaptionRow = lXmlDocumentTemplate.CreateElement("Paragraphs", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementParagraphCaptionRow = lXmlDocumentTemplate.CreateElement("Paragraph", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextRunsCaptionRow = lXmlDocumentTemplate.CreateElement("TextRuns", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextRunCaptionRow = lXmlDocumentTemplate.CreateElement("TextRun", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementValueCaptionRow = lXmlDocumentTemplate.CreateElement("Value", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleCaptionRow = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementFontFamilyCaptionRow = lXmlDocumentTemplate.CreateElement("FontFamily", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementFormatCaptionRow = lXmlDocumentTemplate.CreateElement("Format", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleStyleCaptionRow = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingLeftCaptionRow = lXmlDocumentTemplate.CreateElement("PaddingLeft", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingRightCaptionRow = lXmlDocumentTemplate.CreateElement("PaddingRight", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingTopCaptionRow = lXmlDocumentTemplate.CreateElement("PaddingTop", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementPaddingBottomCaptionRow = lXmlDocumentTemplate.CreateElement("PaddingBottom", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementBackgroundColorStyleCaptionRow = lXmlDocumentTemplate.CreateElement("BackgroundColor", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementBorderStyleCaptionRow = lXmlDocumentTemplate.CreateElement("Border", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementColorBorderStyleCaptionRow = lXmlDocumentTemplate.CreateElement("Color", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementStyleBorderStyleCaptionRow = lXmlDocumentTemplate.CreateElement("Style", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementTextAlignCaptionRow = lXmlDocumentTemplate.CreateElement("TextAlign", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlAttribute lXmlAttributeTextboxCaptionRow = lXmlDocumentTemplate.CreateAttribute("Name");

                    // The data textbox is named CAMPO_ plus lColumnsIndex, while its value reads
                    // Fields!CAMPO_ plus i. For the first column, the textbox is CAMPO_2 but shows
                    // field CAMPO_0.
                    lXmlAttributeTextboxCaptionRow.Value = "CAMPO_" + lColumnsIndex.ToString();
                    lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultNameCaptionRow.InnerText = "CAMPO_" + lColumnsIndex.ToString();
                    // In the value expression that follows, a Boolean column prints Si only when
                    // the field text is exactly True and an empty string otherwise. Other types
                    // print the field value as is.
                    lXmlElementCanGrowCaptionRow.InnerText = "true";

                    // La colonna è di tipo 0 (booleana), quindi gestisco in maniera tale da ritornare Si o stringa vuota
                    if (lDataListColumns[i].ColumnDataType == DataListColumnType.Boolean)
                        lXmlElementValueCaptionRow.InnerText = "=IIF(Fields!" + lXmlElementFieldDataField.InnerText + ".Value = \"True\", \"Si\", \"\")";
                    else
                        lXmlElementValueCaptionRow.InnerText = "=Fields!" + lXmlElementFieldDataField.InnerText + ".Value";

                    lXmlElementFontFamilyCaptionRow.InnerText = "Segoe UI";
                    // Data cells use a fixed Gainsboro border rather than a skin color. They share
                    // the alternating background expression given to the template's textbox0.
                    lXmlElementColorBorderStyleCaptionRow.InnerText = "Gainsboro";
                    lXmlElementStyleBorderStyleCaptionRow.InnerText = "Solid";
                    lXmlElementBackgroundColorStyleCaptionRow.InnerText = "=IIF(RowNumber(Nothing) Mod 2, \"#" + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_EVENROW_BACKGROUNDCOLOR.B.ToString("X2") + "\", \"#" + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.R.ToString("X2") + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.G.ToString("X2") + theSkin.LIST_ODDROW_BACKGROUNDCOLOR.B.ToString("X2") + "\")";
                    lXmlElementPaddingLeftCaptionRow.InnerText = "2pt";
                    lXmlElementPaddingRightCaptionRow.InnerText = "2pt";
                    lXmlElementPaddingTopCaptionRow.InnerText = "2pt";
                    lXmlElementPaddingBottomCaptionRow.InnerText = "2pt";

                    // Gestione relativa all'allineamento
                    switch (lDataListColumns[i].Align)
                    {
                        // Only Right, Left and Center map to a value; any other alignment leaves
                        // an empty TextAlign element in the cell style.
                        case DataListAlignment.Right: lXmlElementTextAlignCaptionRow.InnerText = "Right"; break;
                        case DataListAlignment.Left: lXmlElementTextAlignCaptionRow.InnerText = "Left"; break;
                        case DataListAlignment.Center: lXmlElementTextAlignCaptionRow.InnerText = "Center"; break;
                    }

                    // Gestione relativa al formato a seconda del tipo di colonna ottenuta dalla lista
                    switch (lDataListColumns[i].ColumnDataType)
                    {
                        // Formats are chosen by list type. Types not listed here, Boolean among
                        // them, leave the Format element empty.
                        case DataListColumnType.Amount: lXmlElementFormatCaptionRow.InnerText = "#,##0.00"; break;
                        case DataListColumnType.Date: lXmlElementFormatCaptionRow.InnerText = "dd/MM/yyyy"; break;
                        case DataListColumnType.DateTime: lXmlElementFormatCaptionRow.InnerText = "dd/MM/yyyy HH:mm:ss"; break;
                        case DataListColumnType.Double: lXmlElementFormatCaptionRow.InnerText = "#,##0.#####"; break;
                        case DataListColumnType.Int: lXmlElementFormatCaptionRow.InnerText = "#,##0"; break;
                        case DataListColumnType.Quota: lXmlElementFormatCaptionRow.InnerText = "##0.000"; break;
                    }

                    lXmlNodeTablixCellsRows.AppendChild(lXmlElementTablixCellCaptionRow);
                    lXmlElementTablixCellCaptionRow.AppendChild(lXmlElementCellContentsCaptionRow);
                    lXmlElementCellContentsCaptionRow.AppendChild(lXmlElementTextboxCaptionRow);
                    lXmlElementTextboxCaptionRow.Attributes.Append(lXmlAttributeTextboxCaptionRow);
                    lXmlElementTextboxCaptionRow.AppendChild(lXmlElementCanGrowCaptionRow);
                    lXmlElementTextboxCaptionRow.AppendChild(lXmlElementParagraphsCaptionRow);
                    lXmlElementTextboxCaptionRow.AppendChild(lXmlElementCaptionRowTablixCellsRowsRowNumberRdDefaultNameCaptionRow);
                    lXmlElementTextboxCaptionRow.AppendChild(lXmlElementStyleStyleCaptionRow);
                    lXmlElementParagraphsCaptionRow.AppendChild(lXmlElementParagraphCaptionRow);
                    lXmlElementParagraphCaptionRow.AppendChild(lXmlElementTextRunsCaptionRow);
                    lXmlElementTextRunsCaptionRow.AppendChild(lXmlElementTextRunCaptionRow);
                    lXmlElementTextRunCaptionRow.AppendChild(lXmlElementValueCaptionRow);
                    lXmlElementTextRunCaptionRow.AppendChild(lXmlElementStyleCaptionRow);
                    lXmlElementStyleCaptionRow.AppendChild(lXmlElementFontFamilyCaptionRow);
                    lXmlElementStyleCaptionRow.AppendChild(lXmlElementFormatCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementBorderStyleCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementBackgroundColorStyleCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementPaddingLeftCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementPaddingRightCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementPaddingTopCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementPaddingBottomCaptionRow);
                    lXmlElementStyleStyleCaptionRow.AppendChild(lXmlElementTextAlignCaptionRow);
                    lXmlElementBorderStyleCaptionRow.AppendChild(lXmlElementColorBorderStyleCaptionRow);
                    lXmlElementBorderStyleCaptionRow.AppendChild(lXmlElementStyleBorderStyleCaptionRow);

                    XmlElement lXmlElementTablixColumnField = lXmlDocumentTemplate.CreateElement("TablixColumn", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    XmlElement lXmlElementWidthField = lXmlDocumentTemplate.CreateElement("Width", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    // Every column gets the same fixed 6cm width; the Width parsed from the column
                    // metadata is not used here.
                    lXmlElementWidthField.InnerText = "6cm";
                    lXmlElementTablixColumnField.AppendChild(lXmlElementWidthField);
                    lXmlNodeTablixColumn.AppendChild(lXmlElementTablixColumnField);

                    XmlElement lXmlElementTablixMemberField = lXmlDocumentTemplate.CreateElement("TablixMember", lXmlDocumentTemplate.DocumentElement.NamespaceURI);
                    // One empty TablixMember is added per column, alongside its TablixColumn and
                    // the two cells appended above.
                    lXmlNodeTablixMember.AppendChild(lXmlElementTablixMemberField);
                }

                // Recupero dei dati da esportare
                int lRecordCount = 0;
                // Requests rows 0 through RecordCount with theIncludeLastResultRow false. The
                // whole export depends on the derived engine's RecordCount and GetDataPage
                // overrides.
                DataTable lDataQueryTable = this.GetDataPage(0, this.RecordCount, false, out lRecordCount);

                // Renames each exported column from its full raw name to CAMPO_i so the dataset
                // matches the fields declared in the template. A name missing from the table makes
                // Columns[...] return null, the assignment throws, and the export returns false.
                // Columns that are not exported keep their raw names.
                for (int i = 0; i < lDataListColumns.Count; ++i)
                {
                    DataListColumn lDataListColumn = lDataListColumns[i];

                    // Rinomino la colonna corrente, gestendo a parte gli status di un workflow
                    if (ourBoundEntityForWorkflow != null)
                    {
                        // A workflow status column keeps its raw value under CAMPO_i_GUID and gets
                        // a new empty string column CAMPO_i, filled in the next pass. Column 1,
                        // for example, becomes CAMPO_1_GUID plus a new CAMPO_1.
                        if (lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatus || lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatusExt)
                        {
                            // Rinomina la colonna originale e ne aggiunge una nuova con il nome del campo, che conterrà lo status decodificato
                            lDataQueryTable.Columns[lDataListColumn.Name].ColumnName = "CAMPO_" + i.ToString() + "_GUID";
                            lDataQueryTable.Columns.Add("CAMPO_" + i.ToString(), typeof(string));
                        }
                        else
                        {
                            // Rinomino la colonna unendo il valore precedente con il nuovo indice
                            lDataQueryTable.Columns[lDataListColumn.Name].ColumnName = "CAMPO_" + i.ToString();
                        }
                    }
                    else
                    {
                        // Rinomino la colonna unendo il valore precedente con il nuovo indice
                        lDataQueryTable.Columns[lDataListColumn.Name].ColumnName = "CAMPO_" + i.ToString();
                    }
                }

                // Second pass, run only when a workflow entity is bound; it needs the renamed and
                // added columns from the loop above.
                if (ourBoundEntityForWorkflow != null)
                {
                    // Computed once and passed as the target of every alias lookup below.
                    string Target = BindingFigures.GetModelNumber(ourBoundEntityForWorkflow).MN;

                    for (int i = 0; i < lDataListColumns.Count; ++i)
                    {
                        DataListColumn lDataListColumn = lDataListColumns[i];

                        if (lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatus || lDataListColumn.ColumnDataType == DataListColumnType.WorkflowStatusExt)
                        {
                            // Valorizza la nuova colonna con la decodifica dello status della colonna originale
                            foreach (DataRow lDataRow in lDataQueryTable.Rows)
                            {
                                // Each raw cell is turned into text with ToString and replaced in
                                // the visible column by what SALI.GetAlias returns for it.
                                if (lDataRow["CAMPO_" + i.ToString() + "_GUID"] != null)
                                {
                                    // Ricavo il valore tradotto e lo inserisco nella cella corrente
                                    string lCellValueGuid = SALI.GetAlias(lDataRow["CAMPO_" + i.ToString() + "_GUID"].ToString(), Target);
                                    lDataRow["CAMPO_" + i.ToString()] = lCellValueGuid;
                                }
                            }

                            // Dropping the _GUID column once its rows are filled leaves only
                            // CAMPO_i, so the raw status value never reaches the report.
                            lDataQueryTable.Columns.Remove("CAMPO_" + i.ToString() + "_GUID");
                        }
                    }
                }

                ErrorMessage lErrorMessage = null;
                System.IO.Stream lXmlStream = new System.IO.MemoryStream();
                // The edited template is serialized into a memory stream for the report viewer;
                // the changes live only in this in-memory document.
                lXmlDocumentTemplate.Save(lXmlStream);        
                List<ReportDataSource> lDataSourceList = new List<ReportDataSource>();
                // ReportViewer binds data sources by name, so this name must match the dataset
                // declared in the embedded template.
                lDataSourceList.Add(new ReportDataSource("DataViewExport_DataTable_Righe", lDataQueryTable));
                ReportViewer lReportViewer = null;
                // Both ReportsManager failures are rethrown as ErrorMessageException, so the
                // single catch below builds the error result, wrapping that exception in a new
                // ErrorMessage.
                if (!ReportsManager.PrepareReportViewer(lXmlStream, null, lDataSourceList, ref lReportViewer, out lErrorMessage))
                {
                    throw new ErrorMessageException(lErrorMessage);
                }
                else if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.Excel, lReportViewer, out theData, out lErrorMessage))
                {
                    throw new ErrorMessageException(lErrorMessage);
                }
                else
                {
                    // On success, theData holds the Excel bytes produced by
                    // GetDocumentFromReportViewer, and no error is reported.
                    theErrorMessage = null;
                    return true;
                }
            }
            catch (Exception lEx)
            {
                // Every failure path ends here. The exception is wrapped in an ErrorMessage,
                // theData is reset to null even if rendering had already filled it, and false is
                // returned.
                theErrorMessage = new ErrorMessage(lEx);
                theData = null;
                return false;
            }      
        }
    }
}
