/*
 * Provides two JSON actions for searching across controllers, driven by GlobalSearchProfiles.xml
 * at the site root. FindingTypeLookup lists the finding types a profile offers. GlobalSearch asks
 * each matching controller that implements ISearchableController for its findings and merges them.
 * It resolves the profile, turns requested type codes into controller paths, loads each controller
 * by reflection, orders the merged findings by date and id, applies maxRows, and pages either the
 * whole list or each finding type separately. The nested classes are the request and reply shapes
 * serialized with Json.NET, and a finding can also be filled from a data row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Web.Platform.Json.Portal.API;
using Beltevan.SRV.Core;
using Microsoft.CSharp;
using Newtonsoft.Json;


namespace Beltevan.SDK.Web.Platform.MVC.Portal.API
{
    public class ControllerSearchBase : ControllerBase
    {
        // -----------------------------------------------------------------------------
        // ============================= PUBLIC API ====================================
        // -----------------------------------------------------------------------------

        public void GlobalSearch()
        {
            // Every failure below, from bad JSON to one controller's own error, ends in
            // ManageException, so the caller gets a single result JSON with a status.
            try
            {

                // Gets input parameters for TELNEREXSearch actions

                globalSearchInputParams theInputParams = (globalSearchInputParams)JsonConvert.DeserializeObject(GetInputText(), typeof(globalSearchInputParams));

                // Local variables used for all iterations of SDKSearch dynamic assembly call

                ErrorMessage theErrorMessage = null;

                // Defines the output array

                globalSearchOutput theOutput = new globalSearchOutput();
                // This list receives the findings that survive ordering and maxRows; the raw
                // merged findings are gathered separately in theFindings.
                theOutput.findings = new List<finding>();

                // ----------------------------------------------------------------------------------------
                // Obtains the profile to use for finding types selection
                // ----------------------------------------------------------------------------------------

                XmlDocument theConfiguration = GetGlobalSearchProfiles(HttpContext.Server.MapPath("/"));

                // Validates the search profile

                if (theInputParams.profile == null || theInputParams.profile == "")
                    throw new Exception("Profilo di ricerca non specificato");

                // Profile codes match exactly and case-sensitively, and the first Profile element
                // with that code wins.
                XmlNode theProfile = FindNodeByCode(theConfiguration, "//Profile", theInputParams.profile);
                if (theProfile == null)
                    throw new Exception("Profilo di ricerca specificato non valido");

                // ----------------------------------------------------------------------------------------
                // Iterates the profile to level two only
                // ----------------------------------------------------------------------------------------

                List<string> theControllerPaths = new List<string>();

                // With no type filter, every Controller at any depth under the profile is
                // searched. With a filter, each code must name a Type somewhere under the profile
                // or the whole search fails, and the path attribute of that Type's parent element
                // is used. Codes under the same parent add its path once, so each controller is
                // called once and receives the full input, type list included.
                if (theInputParams.findingTypes == null || theInputParams.findingTypes.Count == 0)
                {
                    // All configured controllers in the profile

                    foreach (XmlNode theControllerNode in theProfile.SelectNodes(".//Controller"))
                    {
                        theControllerPaths.Add(theControllerNode.Attributes["path"].Value);
                    }
                }
                else
                {
                    // Only requested finding types configured in the profile

                    foreach (string theFindingType in theInputParams.findingTypes)
                    {
                        XmlNode theFindingTypeNode = FindNodeByCode(theProfile, ".//Type", theFindingType);
                        if (theFindingTypeNode == null)
                            throw new Exception("Tipologia specificata non valida [" + theFindingType + "]");

                        string theControllerPath = theFindingTypeNode.ParentNode.Attributes["path"].Value;
                        if (!theControllerPaths.Contains(theControllerPath))
                            theControllerPaths.Add(theControllerPath);
                    }
                }

                // ----------------------------------------------------------------------------------------
                // Executes search on all controllers
                // ----------------------------------------------------------------------------------------

                // Prepares result structure
                List<finding> theFindings = new List<finding>();

                // For each controller

                foreach (string theControllerPath in theControllerPaths)
                {
                    // Gets the first current assembly (try one only as 07/01/2020)

                    Assembly theAssembly = null;
                    // The number of slash-separated segments picks the assembly. Two segments,
                    // such as "Portal/News", search the assembly of the running controller's type.
                    // Three search the endpoint's current custom API assembly. Any other count
                    // fails.
                    if (theControllerPath.Split(new char[] {'/'}).Length == 2)
                        theAssembly = GetType().Assembly;
                    else if (theControllerPath.Split(new char[] {'/'}).Length == 3)
                        theAssembly = Endpoints.GetBoundApplication(HostHeaderManager.GetEndPointName(Request)).GetCurrent().CustomAPIAssembly;

                    if (theAssembly == null)
                        throw new Exception("Controller configurato non valido");

                    // For each customer API assembly

                    Type[] theAssemblyTypes = theAssembly.GetTypes();
                    // A type qualifies when it implements an interface named ISearchableController
                    // and its full name ends with the path in dotted form plus "Controller":
                    // "Portal/News" matches a type whose full name ends in
                    // "Portal.NewsController". More than one type can qualify, and each one is
                    // searched.
                    foreach (Type theAssemblyType in theAssemblyTypes)
                    {
                        // For each type see if it is ISearchableController; if yes

                        if (theAssemblyType.GetInterface("ISearchableController") != null &&
                            theAssemblyType.FullName.EndsWith(theControllerPath.Replace("/", ".") + "Controller"))
                        {
                            // Needs a public parameterless constructor; a new instance is created
                            // for each qualifying type on every call.
                            ISearchableController theInstance = (ISearchableController)Activator.CreateInstance(theAssemblyType);

                            // Calls all TELNEREXSearch methods (returns accumulated search result)

                            List<finding> theTypeFindings = null;
                            // A false return aborts the whole search with that controller's error.
                            // On true, the out list must not be null, because AddRange rejects
                            // null.
                            if (!theInstance.TELNEREXSearch(Request, APIRequestContext, theInputParams, out theTypeFindings, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // Appends data to the output structure

                            theFindings.AddRange(theTypeFindings);
                        }
                    }
                }

                // ----------------------------------------------------------------------------------------
                // Sorts and filters results according to configured accept rules
                // ----------------------------------------------------------------------------------------

                // Sorts collected data by date

                SortedList theOrder = new SortedList();
                // The key is the date as yyyyMMddHHmmss followed by the id, so findings sort by
                // time and then by id. An undated finding is keyed by its id alone and falls
                // wherever that string compares among the dated keys. A later finding with an
                // existing key, such as the same id and date from two controllers, is dropped.
                foreach (finding theFinding in theFindings)
                {
                    string theSortKey = theFinding.id;
                    if (theFinding.date != null)
                        theSortKey = ((DateTime)theFinding.date).ToString("yyyyMMddHHmmss") + theSortKey;

                    if (!theOrder.ContainsKey(theSortKey))
                        theOrder.Add(theSortKey, theFinding);
                }

                // Filters sorted results according to max rows and paging rules
                
                if (theInputParams.orderDirection == null || theInputParams.orderDirection == "" || theInputParams.orderDirection.ToLower() == "desc")
                {
                    // Descending is used for a null, empty or "desc" direction and walks the keys
                    // from the end. maxRows 0 means no limit, a positive value stops at that many
                    // findings, and a negative value adds none. Any direction other than these and
                    // "asc" leaves the list empty.
                    for (int i = theOrder.Count - 1; i >= 0 && (theInputParams.maxRows == 0 || (theInputParams.maxRows > 0 && theOutput.findings.Count < theInputParams.maxRows)); i--)
                        theOutput.findings.Add((finding)theOrder.GetByIndex(i));
                }
                else if (theInputParams.orderDirection != null && theInputParams.orderDirection.ToLower() == "asc")
                {
                    // Ascending walks from the first key and uses the loop index as the row limit,
                    // which equals the number added because each step adds one finding.
                    for (int i = 0; i < theOrder.Count && (theInputParams.maxRows == 0 || (theInputParams.maxRows > 0 && i < theInputParams.maxRows)); i++)
                        theOutput.findings.Add((finding)theOrder.GetByIndex(i));
                }

                // ----------------------------------------------------------------------------------------
                // Filters out pages results
                // ----------------------------------------------------------------------------------------

                // Filters output by overall paging rules

                if (!theInputParams.applyPagingToFindingTypes)
                {
                    // Counts findings after the maxRows cut and before paging.
                    theOutput.totalRows = theOutput.findings.Count;
                    // Pages are counted only when pageSize and pageStart are both positive,
                    // rounding up: 23 rows with pageSize 10 give 2 + 1 = 3 pages. Otherwise the
                    // reply says 1 page.
                    theOutput.totalPages = (theInputParams.pageSize > 0 && theInputParams.pageStart > 0) ? theOutput.totalRows / theInputParams.pageSize + (theOutput.totalRows % theInputParams.pageSize != 0 ? 1 : 0) : 1;

                    if (theInputParams.pageSize > 0 && theInputParams.pageStart > 0)
                    {
                        // pageStart acts as a 1-based row number, not a page number. The loop
                        // drops pageStart - 1 rows from the front, so pageStart 11 with pageSize
                        // 10 keeps rows 11 to 20, and the next loop trims the rest to pageSize.
                        for (int i = 1; i < theInputParams.pageStart && theOutput.findings.Count > 0; i++)
                            theOutput.findings.RemoveAt(0);

                        while (theOutput.findings.Count > theInputParams.pageSize)
                            theOutput.findings.RemoveAt(theOutput.findings.Count - 1);
                    }
                }
                else
                {
                    // Filters output by finding type paging rules

                    // Counts results by type
                    SortedList theTypesCount = new SortedList();
                    // Here totalRows is the full count across all types; the paging below applies
                    // to each type's own run of rows.
                    theOutput.totalRows = theOutput.findings.Count;

                    if (theInputParams.pageSize > 0 && theInputParams.pageStart > 0)
                    {
                        // Numbers each finding within its type code in list order and keeps it
                        // only when that number lies in [pageStart, pageStart + pageSize). With
                        // pageStart 1 and pageSize 5, the first five findings of each type
                        // survive. The index steps back after a removal so the finding that shifts
                        // into slot i is not skipped. Every finding must have a findingType.
                        for (int i = 0; i < theOutput.findings.Count; i++)
                        {
                            finding theFinding = theOutput.findings[i];
                            int theTypeRowCount = 1;
                            if (!theTypesCount.Contains(theFinding.findingType.code))
                                theTypesCount.Add(theFinding.findingType.code, theTypeRowCount);
                            else
                            {
                                theTypeRowCount = ((int)theTypesCount[theFinding.findingType.code]) + 1;
                                theTypesCount[theFinding.findingType.code] = theTypeRowCount;
                            }

                            // Removes rows not in matched paging range

                            if (theTypeRowCount < theInputParams.pageStart || theTypeRowCount >= theInputParams.pageStart + theInputParams.pageSize)
                            {
                                theOutput.findings.RemoveAt(i);
                                i--;
                            }
                        }
                    }

                    // Calculates number of pages for the finding type with the most rows found (while applying page size and start)

                    int theBiggerRowCount = 0;
                    // Every finding is counted before the range check, so these are full per-type
                    // counts, and the largest one drives totalPages. When paging is off nothing is
                    // counted, and totalPages is 1.
                    for (int i = 0; i < theTypesCount.Count; i++)
                    {
                        int theTypeRowCount = (int)theTypesCount.GetByIndex(i);
                        if (theTypeRowCount > theBiggerRowCount)
                            theBiggerRowCount = theTypeRowCount;
                    }

                    theOutput.totalPages = (theInputParams.pageSize > 0 && theInputParams.pageStart > 0) ? theBiggerRowCount / theInputParams.pageSize + (theBiggerRowCount % theInputParams.pageSize != 0 ? 1 : 0) : 1;
                }

                // Populates result and sends output

                ManageResult(new result() { status = "OK", data = theOutput });
            }
            catch (Exception theException)
            {
                ManageException(theException);
            }
        }

        /// <summary>
        /// Lists the code and name of each Type element directly under a Controller child of the
        /// profile. The type filter in GlobalSearch accepts Type elements at any depth, but deeper
        /// ones are not listed here. The sub-type lists in the reply stay null.
        /// </summary>
        public void FindingTypeLookup()
        {
            try
            {

                // Gets input parameters

                findingTypeLookupInputParams theInputParams = (findingTypeLookupInputParams) JsonConvert.DeserializeObject(GetInputText(), typeof(findingTypeLookupInputParams));

                // Obtains the profile to use for finding types selection

                XmlDocument theConfiguration = GetGlobalSearchProfiles(HttpContext.Server.MapPath("/"));

                // Validates the search profile

                if (theInputParams.profile == null || theInputParams.profile == "")
                    throw new Exception("Profilo di ricerca non specificato");

                XmlNode theProfile = FindNodeByCode(theConfiguration, "//Profile", theInputParams.profile);
                if (theProfile == null)
                    throw new Exception("Profilo di ricerca specificato non valido");

                // Defines result

                findingTypeLookupOutput theOutput = new findingTypeLookupOutput();
                theOutput.findingTypes = new List<findingType>();

                // Obtains first level (where finding types are concentrated)

                foreach (XmlNode theTypeNode in theProfile.SelectNodes("Controller/Type"))
                {
                    findingType theType = new findingType();
                    // Both attributes are required; if one is missing, the call ends with an error
                    // reply.
                    theType.code = theTypeNode.Attributes["code"].Value;
                    theType.name = theTypeNode.Attributes["name"].Value;

                    theOutput.findingTypes.Add(theType);
                }

                // Populates result and sends output

                ManageResult(new result() { status = "OK", data = theOutput });

            }
            catch (Exception theException)
            {
                ManageException(theException);
            }
        }

        // -----------------------------------------------------------------------------
        // ============================= PUBLIC STRUCTURES =============================
        // -----------------------------------------------------------------------------

        [Serializable]
        public class globalSearchInputParams
        {
            public string profile { get; set; }
            /// <summary>
            /// filter, startDate and endDate are not read in this class; each searchable controller
            /// receives the whole object.
            /// </summary>
            public string filter { get; set; }
            public DateTime? startDate { get; set; }
            public DateTime? endDate { get; set; }
            /// <summary>
            /// Null or empty searches every controller of the profile; otherwise each code must
            /// exist in the profile.
            /// </summary>
            public List<string> findingTypes { get; set; }

            /// <summary>
            /// 1-based starting row, counted over the whole list or within each finding type
            /// depending on applyPagingToFindingTypes. Paging applies only when this and pageSize
            /// are both positive.
            /// </summary>
            public int pageStart { get; set; }
            public int pageSize { get; set; }
            /// <summary>
            /// 0 means no limit; applied before paging.
            /// </summary>
            public int maxRows { get; set; }
            /// <summary>
            /// Null, empty or "desc" in any case gives descending order, and "asc" gives ascending.
            /// </summary>
            public string orderDirection { get; set; }
            /// <summary>
            /// When true, paging applies to each finding type's rows separately instead of to the
            /// whole list.
            /// </summary>
            public bool applyPagingToFindingTypes { get; set; }
        }

        [Serializable]
        public class globalSearchOutput
        {
            public List<finding> findings { get; set; }
            /// <summary>
            /// Number of findings after maxRows and before paging, in both paging modes.
            /// </summary>
            public int totalRows { get; set; }
            /// <summary>
            /// Rounded-up page count of the whole list, or of the finding type with the most rows;
            /// 1 when paging is off.
            /// </summary>
            public int totalPages { get; set; }
        }

        [Serializable]
        public class findingTypeLookupInputParams
        {
            public string profile { get; set; }
        }

        [Serializable]
        public class findingTypeLookupOutput
        {
            public List<findingType> findingTypes { get; set; }
        }

        [Serializable]
        public class findingType
        {
            public string code { get; set; }
            public string name { get; set; }
            /// <summary>
            /// Neither action in this class sets these lists.
            /// </summary>
            public List<findingType> subTypes1 { get; set; }
            public List<findingType> subTypes2 { get; set; }
        }

        [Serializable]
        public class finding
        {
            public string id { get; set; }
            public string subject { get; set; }
            public findingType findingType { get; set; }
            public findingType findingSubType1 { get; set; }
            public findingType findingSubType2 { get; set; }
            public DateTime? date { get; set; }
            public string description { get; set; }
            public FPTR.filePointer imageFilePointer { get; set; }

            public finding() { }

            /// <summary>
            /// The row must carry ID, DATE, SUBJECT, DESCRIPTION, TYPECODE, TYPENAME and the five
            /// IMAGEFILE columns. A DBNull DATE gives an undated finding. Each sub-type group is
            /// filled only when its code column exists and is not null. The image pointer is always
            /// created, and IMAGEFILESIZE and IMAGEFILEINDEX go through Convert.ToInt64, so they
            /// must hold numbers.
            /// </summary>
            public finding(DataRow theDataRow)
            {
                id = theDataRow["ID"].ToString();
                date = theDataRow["DATE"] != DBNull.Value ? (DateTime)theDataRow["DATE"] : (DateTime?)null;
                subject = theDataRow["SUBJECT"].ToString();
                description = theDataRow["DESCRIPTION"].ToString();
                findingType = new findingType();
                findingType.code = theDataRow["TYPECODE"].ToString();
                findingType.name = theDataRow["TYPENAME"].ToString();
                if (theDataRow.Table.Columns.Contains("SUBTYPECODE1") && theDataRow["SUBTYPECODE1"] != DBNull.Value)
                {
                    findingSubType1 = new findingType();
                    findingSubType1.code = theDataRow["SUBTYPECODE1"].ToString();
                    findingSubType1.name = theDataRow["SUBTYPENAME1"].ToString();
                }
                if (theDataRow.Table.Columns.Contains("SUBTYPECODE2") && theDataRow["SUBTYPECODE2"] != DBNull.Value)
                {
                    findingSubType2 = new findingType();
                    findingSubType2.code = theDataRow["SUBTYPECODE2"].ToString();
                    findingSubType2.name = theDataRow["SUBTYPENAME2"].ToString();
                }

                imageFilePointer = new FPTR.filePointer();
                imageFilePointer.file = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE.file();
                imageFilePointer.id = theDataRow["IMAGEFILEID"].ToString();
                imageFilePointer.file.name = theDataRow["IMAGEFILENAME"].ToString();
                imageFilePointer.file.size = Convert.ToInt64(theDataRow["IMAGEFILESIZE"]);
                imageFilePointer.description = theDataRow["IMAGEFILEDESCRIPTION"].ToString();
                imageFilePointer.index = Convert.ToInt64(theDataRow["IMAGEFILEINDEX"]);
            }
        }

        // -----------------------------------------------------------------------------
        // ============================= INTERFACE =============================
        // -----------------------------------------------------------------------------

        public interface ISearchableController
        {
            /// <summary>
            /// Implemented by controllers that GlobalSearch finds by reflection. The implementer
            /// receives the raw request, the stateless request context and the whole input. It
            /// returns true with a non-null findings list, or false with an ErrorMessage that
            /// aborts the search.
            /// </summary>
            bool TELNEREXSearch(HttpRequestBase theRequest, APIRequestContext theAPIRequestContext, globalSearchInputParams theGlobalSearchInputParams, out List<finding> theFindings, out ErrorMessage theErrorMessage);
        }

        // -----------------------------------------------------------------------------
        // ============================= SHARED PROCEDURES =============================
        // -----------------------------------------------------------------------------

        protected override bool TELNEREXOnActionAllowCaching(string theActionName)
        {
            // Compares the action name case-insensitively. Keeping both search actions out of the
            // cache means neither the lookup before the action nor the store in ManageResult
            // happens for them, while other actions of a derived controller keep the default.
            switch (theActionName.ToLower())
            {
                case "globalsearch":
                case "findingtypelookup":
                    return false;
                default:
                    return true;
            }
        }

        // -----------------------------------------------------------------------------
        // ============================= SHARED FUNCTIONS ==============================
        // -----------------------------------------------------------------------------

        public static XmlDocument GetGlobalSearchProfiles(string theServerRootPath)
        {
            // Obtains the document containing global search definitions
            string theProfilePath = Path.Combine(theServerRootPath, "GlobalSearchProfiles.xml");
            // The file is loaded from disk on every call, so edits take effect on the next
            // request; a missing file makes the action return an error reply.
            if (!System.IO.File.Exists(theProfilePath))
                throw new Exception("Profili di ricerca non configurati");

            XmlDocument theConfiguration = new XmlDocument();
            theConfiguration.Load(theProfilePath);

            return theConfiguration;
        }

        /// <summary>
        /// A filter wrapped in double quotes becomes one keyword with every quote removed, so "red
        /// car" with its quotes gives red car. Otherwise the filter splits on single spaces and
        /// keeps trimmed words of at least three characters, so a red car gives red and car.
        /// </summary>
        public static List<string> GetKeywordsFromFilterString(string theFilter)
        {
            List<string> theKeywords = new List<string>();
            if (theFilter.StartsWith("\"") && theFilter.EndsWith("\""))
            {
                theKeywords.Add(theFilter.Replace("\"", ""));
            }
            else
            {
                foreach (string theWord in theFilter.Split(' '))
                    if (theWord.Trim().Length >= 3)
                        theKeywords.Add(theWord.Trim());
            }

            return theKeywords;
        }

        /// <summary>
        /// Returns the first node in document order whose code attribute equals theCode exactly and
        /// case-sensitively. Nodes without a code attribute are skipped, and no match returns null,
        /// which callers turn into an error.
        /// </summary>
        private static XmlNode FindNodeByCode(XmlNode theParentNode, string theXPath, string theCode)
        {
            // Matches the code attribute without building it into the query
            foreach (XmlNode theNode in theParentNode.SelectNodes(theXPath))
            {
                if (theNode.Attributes != null && theNode.Attributes["code"] != null && theNode.Attributes["code"].Value == theCode)
                    return theNode;
            }

            return null;
        }
    }
}
