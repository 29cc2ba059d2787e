/*
 * Defines plain data classes with public properties: ajaxResult, which pairs a resultLevels value
 * with a message and a data object, and the property bags that can go into such data. Those bags
 * describe form fields, buttons, data-list options and columns, files, alerts and workflow data.
 * The workflow classes nest into one another: thread holds a workflowStatus and a list of
 * threadStep, workflowStatus holds its workflowTransition list, workflowFeedback holds
 * workflowGauge items, and the score and rating info classes hold their own gauges. Every List
 * property starts as null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace Beltevan.SDK.Web.Platform.Json
{
    public class ajaxResult
    {
        /// <summary>
        /// Levels rise from success (1) to error (4). Because the aliases share those numbers, a
        /// stored level of 2 is the same value whether it was set as warning or as result_info, and
        /// calling ToString on it may give either name.
        /// </summary>
        public enum resultLevels { success = 1, warning = 2, security = 3, error = 4,
            // Names other callers use, each joined to the level it means.
            result_success = success, result_info = warning, result_fail = error };
        public resultLevels resultLevel { get; set; }
        public string message { get; set; }
        public object data { get; set; }

        /// <summary>
        /// Each value is stored as given. A call with exactly three arguments binds here rather
        /// than to the params constructor, so the data is the bare value and not a one-element
        /// array.
        /// </summary>
        public ajaxResult(resultLevels theResultLevel, string theMessage, object theData)
        {
            message = theMessage;
            resultLevel = theResultLevel;
            data = theData;

        }

        /// <summary>
        /// A reply with no data.
        /// </summary>
        public ajaxResult(resultLevels theResultLevel, string theMessage) : this(theResultLevel, theMessage, (object)null)
        {
        }

        /// <summary>
        /// A reply whose data is the array of the values given, in the positions the scripts read them.
        /// </summary>
        public ajaxResult(resultLevels theResultLevel, string theMessage, object theFirstData, params object[] theOtherData)
        {
            // A lone null after the first value is one null value, not a missing array.
            if (theOtherData == null)
            {
                // For example, new ajaxResult(level, "m", "a", null) passes null as the array
                // itself; after this line the data becomes { "a", null }.
                theOtherData = new object[] { null };
            }

            // The array is one slot longer than the extra values. For a first value "a" and extras
            // { 1, 2 }, it has 3 slots.
            object[] aData = new object[theOtherData.Length + 1];
            aData[0] = theFirstData;
            // CopyTo starting at index 1 keeps the extras in their order after the first value,
            // giving { "a", 1, 2 }; the element references are copied, not the objects they point
            // to.
            theOtherData.CopyTo(aData, 1);

            message = theMessage;
            resultLevel = theResultLevel;
            // The data is the object array, so the receiver reads the values by position from 0.
            data = aData;
        }
    }

    public class dataListBreadCrumb
    {
        public string name { get; set; }
        public string id { get; set; }

    }

    public class alert
    {
        /// <summary>
        /// Status is a plain string, so nothing in this class limits it to these three values.
        /// </summary>
        public const string STATUS_INFO = "info";
        public const string STATUS_WARNING = "warning";
        public const string STATUS_DANGER = "danger";

        public string text { get; set; }
        public string status { get; set; }
        public string name { get; set; }
    }

    public class dataListCheck
    {
        public string checkName { get; set; }
        public string caption { get; set; }
        public bool isChecked { get; set; }
        public bool isFirstOfGroup { get; set; }
    }



    public class dataListButton
    {
        public bool requireExistingParentEntity { get; set; }
        public bool saveParentFormBeforeExecution { get; set; }
        public bool requireSelectedRow { get; set; }
        public bool allowMultipleSelectedRows { get; set; }
        public string icon { get; set; }
        public string color { get; set; }
        public string toolTip { get; set; }
        public string questionBeforeExecution { get; set; }
        public string customFormToOpen { get; set; }
        public string customData { get; set; }
        public string buttonName { get; set; }
    }

    /// <summary>
    /// The @ prefix makes file an ordinary identifier; the type's name is file.
    /// </summary>
    public class @file
    {
        public string name { get; set; }
        public string id { get; set; }
        public string icon { get; set; }
        /// <summary>
        /// The date and size are kept as already-formatted strings, not as DateTime or numeric
        /// values.
        /// </summary>
        public string date { get; set; }
        public string size { get; set; }
    }

    public class threadStep
    {
        public string userFullName { get; set; }
        public string statusName { get; set; }
        public string statusIcon { get; set; }
        public string statusColor { get; set; }
        public string stepNote { get; set; }
        public string stepAlert { get; set; }
        public string stepDate { get; set; }
    }

    public class thread
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// This is the same workflowStatus shape that carries its own transitions list.
        /// </summary>
        public workflowStatus status { get; set; }
        public List<threadStep> steps { get; set; }

    }

    public class workflowFeedback
    {
        public string feedbackId { get; set; }
        public string feedbackName { get; set; }
        public List<workflowGauge> gauges { get; set; }

        
    }
    public class workflowScoreGauge
    {
        public string name { get; set; }
        public decimal score { get; set; }
        public string comment { get; set; }
        public int maxValue { get; set; }
        public int negativeLevel { get; set; }

    }
    public class workflowRatingGauge
    {
        public string name { get; set; }
        public decimal ranking { get; set; }
        public Int32 cases { get; set; }
        public int maxValue { get; set; }
        public int negativeLevel { get; set; }

    }
    public class workflowScoreInfo
    {
        public decimal score { get; set; }
        public int maxValue { get; set; }
        public int negativeLevel { get; set; }
        public string author { get; set; }
        public string date { get; set; }
        public List<workflowScoreGauge> gauges { get; set; }
    }
    public class workflowRatingInfo
    {
        public decimal ranking { get; set; }
        public Int32 cases { get; set; }

        public int maxValue { get; set; }
        public int negativeLevel { get; set; }

        public List<workflowRatingGauge> gauges { get; set; }
    }


    public class workflowGauge
    {
        public string gaugeId { get; set; }
        public string gaugeName { get; set; }
        public string gaugeDescription { get; set; }
        public int gaugeMaxValue { get; set; }
        public int gaugeNegativeLevel { get; set; }
        public bool gaugeRequired { get; set; }
        public bool gaugeNoteRequired { get; set; }
        public bool gaugeNoteRequiredIfNegative { get; set; }
    }

    public class workflowTransition
    {
        public string targetStatusId { get; set; }
        public string transitionName { get; set; }
        public string transitionDescription { get; set; }
        public bool transitionNoteRequired { get; set; }    
        public string transitionAlert { get; set; }
        public string transitionFeedbackId { get; set; }
        public string targetStatusName { get; set; }
        public string targetStatusColor { get; set; }
        public string targetStatusDescription { get; set; }
        public string targetStatusIcon { get; set; }
        public string targetStatusCode { get; set; }
        public bool targetStatusIsTerminal { get; set; }

        
    }
    public class workflowStatus
    {
        public string statusId { get; set; }
        public string statusName { get; set; }
        public string statusDescription { get; set; }   
        public string statusIcon { get; set; }
        public string statusColor { get; set; }
        public string statusDate { get; set; }
        public string statusNote { get; set; }
        public bool statusIsTerminal { get; set; }
        public string statusAlert { get; set; }
        public string userId { get; set; }
        public string userFullName { get; set; }
        public string inChargeName { get; set; }
        public string inChargeType { get; set; }
        public string transitionId { get; set; }

        /// <summary>
        /// This list has no initializer and stays null until it is assigned.
        /// </summary>
        public List<workflowTransition> transitions  { get; set; }
        
    }
    public class buttonResult
    {
        public bool reloadForm { get; set; }
        public string successMessage { get; set; }
        public string warningMessage { get; set; }
    }

    public class button
    {
        /// <summary>
        /// The backing field starts at true, so a new button is visible unless this is set to
        /// false. The auto-properties, such as disabled, start at false.
        /// </summary>
        private bool ourVisible = true;

        /// <summary>
        /// Status is a plain string that these constants fill; nothing in this class checks it
        /// against them.
        /// </summary>
        public const string STATUS_READY = "ready";
        public const string STATUS_RECOMENDED = "recomended";
        public const string STATUS_NEEDED = "needed";



        public string name { get; set; }
        public bool disabled { get; set; }
        public bool saveBefore { get; set; }
        public string question { get; set; }
        public string status { get; set; }
        public string customFormToOpen { get; set; }
        public string customData { get; set; }
        public string entityFormToOpen { get; set; }
        public string entityIdToOpen { get; set; }
        public string parentField { get; set; }
        public string captionOverride { get; set; }

        public bool visible
        {
            get
            {
                return ourVisible;
            }
            set
            {
                ourVisible = value;
            }
        }
    }

    public class serverFieldData
    {
        public string status { get; set; }
        public object data { get; set; }
        public string message { set; get; }
        public string fieldName { set; get; }
    }

    public class dataListOptions
    {
        public bool showAddButton { get; set; }
        public bool showDeleteButton { get; set; }
        public bool showEditButton { get; set; }
        public bool showRefreshButton { get; set; }
        public bool giveFeedBackToParent { get; set; }
        public int pageLength { get; set; }
        public int groupColumn { get; set; }
        public string scrollToElementOnClick { get; set; }
        public bool selectOnlyOneRecord { get; set; }
        public bool selectLastRowAfterInitialize { get; set; }
        public bool selectFirstRowAfterInitialize { get; set; }
        public bool enableChildNavigation { get; set; }
        public bool showBreadCrumb { get; set; }
        public bool showExportButton { get; set; }

        public bool requireSecondConfirmation { get; set; }
    }

    public class dataTablesColumn
    {
        public string title { set; get; }
        public bool visible { set; get; }
        public string width { set; get; }
        public string type { set; get; }
        public string  className { set; get; }
    }

    public class formField
    {
        /// <summary>
        /// The normal status is the empty string, so a status left unset (null) is not equal to
        /// STATUS_NORMAL.
        /// </summary>
        public const string STATUS_NORMAL = "";
        public const string STATUS_SUCCESS = "success";
        public const string STATUS_WARNING = "warning";
        public const string STATUS_DANGER = "danger";

        /// <summary>
        /// As in button, visible starts at true, while editable, required and the other bool
        /// properties start at false.
        /// </summary>
        private bool ourVisible = true;

        public bool editable { get; set; }
        public bool forceReadOnly { get; set; }
        public bool visible
        {
            get
            {
                return ourVisible;
            }
            set
            {
                ourVisible = value;
            }
        }
        public bool required { get; set; }
        public string boundFieldName { get; set; }
        public string captionOverride { get; set; }
        public string toolTip { get; set; }
        public int maxLength { get; set; }
        public string value { get; set; }
        public string align { get; set; }

        /// <summary>
        /// If unset, these bounds are 0 and DateTime.MinValue, the defaults for decimal and
        /// DateTime.
        /// </summary>
        public decimal minValue { get; set; }
        public decimal maxValue { get; set; }
        public DateTime minDate { get; set; }
        public DateTime maxDate { get; set; }
        public bool useTime { get; set; }
        /// <summary>
        /// Each entry pairs an object key with a string, and the list is null until assigned.
        /// </summary>
        public List<KeyValuePair<object, string>> values { get; set; }
        public object defaultValue { get; set; }
        public int precision { get; set; }
        public List<string> parentFields  { get; set; }
        public string status { get; set; }
        public string targetForm { get; set; }
        public string serverEvents { get; set; }

    }
}
