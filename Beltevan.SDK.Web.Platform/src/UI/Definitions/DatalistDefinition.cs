/*
 * Gathers the settings of a data list: its name and view, which standard buttons show, paging,
 * selection and navigation flags, icon and hidden columns, bound forms and child lists, custom
 * buttons, check groups and breadcrumbs, offset filtering, and handlers for row formatting and
 * second confirmation. The class only stores state; defaults come from field initializers, so Add,
 * Edit, Delete and Refresh show and the page length is 10 unless changed.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class DatalistDefinition
    {

        /// <summary>
        /// The handler gets the definition, the source DataRow and the row's values by ref, so it
        /// can edit those values or replace the list entirely.
        /// </summary>
        public delegate void TELNEREXOnFormattingRowFunctionHandler(DatalistDefinition theDatalistDefinition, DataRow myDataRow, ref List<object> theRow);
        /// <summary>
        /// Given a record id, the handler returns the confirmation text for it through an out
        /// parameter.
        /// </summary>
        public delegate void TELNEREXOnPrepareSecondConfirmationHandler(DatalistDefinition theDatalistDefinition, string theRecordId, out string theConfirmationText);

        /// <summary>
        /// These flags have no initializer, so they start false.
        /// </summary>
        private bool ourTELNEREXSelectOnlyOneRecord;
        private bool ourTELNEREXGiveFeedBackToParent;
        private bool ourTELNEREXAllowMultiSelect;
        private bool ourTELNEREXEnableChildNavigation;
        private bool ourTELNEREXShowBreadCrumb;
        private bool ourTELNEREXShowExportButton;
        private bool ourTELNEREXRequireSecondConfirmation;
   
        public string TELNEREXName { get; set; }
        public string MSTDBViewName { get; set; }

        private bool ourTELNEREXShowAddButton = true;
        public bool TELNEREXShowAddButton { get => ourTELNEREXShowAddButton; set => ourTELNEREXShowAddButton = value; }

        private bool ourTELNEREXShowEditButton = true;
        /// <summary>
        /// Fields and properties are interleaved out of order here, but each property reads its own
        /// matching field: ShowDeleteButton uses ourTELNEREXShowDeleteButton and ShowEditButton
        /// uses ourTELNEREXShowEditButton.
        /// </summary>
        public bool TELNEREXShowDeleteButton { get => ourTELNEREXShowDeleteButton; set => ourTELNEREXShowDeleteButton = value; }

        private bool ourTELNEREXShowDeleteButton = true;
        public bool TELNEREXShowEditButton { get => ourTELNEREXShowEditButton; set => ourTELNEREXShowEditButton = value; }

        private bool ourTELNEREXShowRefreshButton = true;
        public bool TELNEREXShowRefreshButton { get => ourTELNEREXShowRefreshButton; set => ourTELNEREXShowRefreshButton = value; }

        public bool TELNEREXSelectOnlyOneRecord { get => ourTELNEREXSelectOnlyOneRecord; set => ourTELNEREXSelectOnlyOneRecord = value; }

        public bool TELNEREXGiveFeedBackToParent { get => ourTELNEREXGiveFeedBackToParent; set => ourTELNEREXGiveFeedBackToParent = value; }

        /// <summary>
        /// Defaults to 10; the setter takes any int without checking it.
        /// </summary>
        private int ourTELNEREXPageLength = 10;
        public int TELNEREXPageLength { get => ourTELNEREXPageLength; set => ourTELNEREXPageLength = value; }
        public bool TELNEREXAllowMultiSelect { get => ourTELNEREXAllowMultiSelect; set => ourTELNEREXAllowMultiSelect = value; }

        /// <summary>
        /// Collection fields start as empty instances so items can be added straight away; their
        /// setters accept a replacement, null included.
        /// </summary>
        private SortedList ourTELNEREXIconColumns = new SortedList();
        public SortedList TELNEREXIconColumns { get => ourTELNEREXIconColumns; set => ourTELNEREXIconColumns = value; }
        
        private List<string> ourTELNEREXBoundForms = new List<string>();
        public List<string> TELNEREXBoundForms { get => ourTELNEREXBoundForms; set => ourTELNEREXBoundForms = value; }

        private List<string> ourTELNEREXChildDataLists = new List<string>();
        public List<string> TELNEREXChildDataLists { get => ourTELNEREXChildDataLists; set => ourTELNEREXChildDataLists = value; }

        private List<DatalistButtonDefinition> ourTELNEREXDatalistButtons = new List<DatalistButtonDefinition>();

        /// <summary>
        /// Buttons, check groups and breadcrumbs are held by reference, so changing an item after
        /// adding it changes what this list holds.
        /// </summary>
        public List<DatalistButtonDefinition> TELNEREXDatalistButtons { get => ourTELNEREXDatalistButtons; set => ourTELNEREXDatalistButtons = value; }

        private List<DatalistCheckGroupDefinition> ourTELNEREXDatalistCheckGroups = new List<DatalistCheckGroupDefinition>();
        public List<DatalistCheckGroupDefinition> TELNEREXDatalistCheckGroups { get => ourTELNEREXDatalistCheckGroups; set => ourTELNEREXDatalistCheckGroups = value; }


        private List<DataListBreadCrumbDefinition> ourTELNEREXDataListBreadCrumbDefinitions = new List<DataListBreadCrumbDefinition>();
        public List<DataListBreadCrumbDefinition> TELNEREXDataListBreadCrumbDefinitions { get => ourTELNEREXDataListBreadCrumbDefinitions; set => ourTELNEREXDataListBreadCrumbDefinitions = value; }





        private List<int> ourTELNEREXHiddenColumns = new List<int>();
        public List<int> TELNEREXHiddenColumns { get => ourTELNEREXHiddenColumns; set => ourTELNEREXHiddenColumns = value; }


        public string TELNEREXParentRecordIdParameterName { get; set; }

        public string TELNEREXOffsetParentRecordId { get; set; }
        public string TELNEREXScrollToElementOnClick { get; set; }
        public string TELNEREXOffsetWhereClause { get; set; }
        /// <summary>
        /// Has no initializer, so this starts null, unlike the collections above.
        /// </summary>
        public SortedList TELNEREXOffsetWhereClauseParameters { get; set; }

        public TELNEREXOnFormattingRowFunctionHandler TELNEREXOnFormattingRowFunction { get; set; }
        
        public TELNEREXOnPrepareSecondConfirmationHandler TELNEREXOnPrepareSecondConfirmation { get; set; }

        public string TELNEREXTargetFormName { get; set; }
        public string TELNEREXTargetFormParentFieldName { get; set; }

        public string TELNEREXCustomData { get; set; }

        /// <summary>
        /// Both entity type properties start null.
        /// </summary>
        public Type TELNEREXBoundEntityToValidate { get; set; }

        public Type TELNEREXBoundEntityForWorkflow { get; set; }

        /// <summary>
        /// Both auto-select flags start false, and nothing here stops both from being set at once.
        /// </summary>
        public bool TELNEREXSelectLastRowAfterInitialize { get; set; }

        public bool TELNEREXSelectFirstRowAfterInitialize { get; set; }

        public bool TELNEREXEnableChildNavigation { get => ourTELNEREXEnableChildNavigation; set => ourTELNEREXEnableChildNavigation = value; }

        public bool TELNEREXShowBreadCrumb { get => ourTELNEREXShowBreadCrumb; set => ourTELNEREXShowBreadCrumb = value; }
        public bool TELNEREXRequireSecondConfirmation { get => ourTELNEREXRequireSecondConfirmation; set => ourTELNEREXRequireSecondConfirmation = value; }
        public bool TELNEREXShowExportButton { get => ourTELNEREXShowExportButton; set => ourTELNEREXShowExportButton = value; }

        /// <summary>
        /// Starts at 0 when not set.
        /// </summary>
        public int TELNEREXGroupColumn { get; set; }

        public string TELNEREXAlert { get; set; }
    }
}
