/*
 * Configures a link field: a title, parameters, target form name, parent controls and an optional
 * handler that supplies SQL parameters before browsing. It owns a DatalistDefinition preset for
 * picking a single record.
 */
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class LinkFieldDefinition : FieldDefinitionBase
    {
        /// <summary>
        /// The handler gets the owner and entity ids and returns the SqlParameter list, or false
        /// with theErrorMessage.
        /// </summary>
        public delegate bool TELNEREXOnRetrieveParametersBeforeBrowseFunctionHandler(string theOwnerEntityId, string theEntityId, out List<SqlParameter> theParameters, out ErrorMessage theErrorMessage);
        public TELNEREXOnRetrieveParametersBeforeBrowseFunctionHandler TELNEREXOnRetrieveParametersBeforeBrowseFunction { get; set; }

        public string TELNEREXTitle { get; set; }
        public SortedList TELNEREXParameters { get; set; }

        /// <summary>
        /// Preset to select one record with Add, Edit and Delete hidden; the property has no
        /// setter, so callers adjust this instance rather than replace it.
        /// </summary>
        private DatalistDefinition ourTELNEREXDatalistDefinition = new DatalistDefinition { TELNEREXSelectOnlyOneRecord = true, TELNEREXShowDeleteButton = false, TELNEREXShowEditButton=false, TELNEREXShowAddButton = false };
        public DatalistDefinition TELNEREXDatalistDefinition { get => ourTELNEREXDatalistDefinition; }

        // Target Form definition
        public string TELNEREXTargetFormName { get; set; }

        private List<string> ourTELNEREXParentHtmlControls = new List<string>();
        public List<string> TELNEREXParentHtmlControls { get => ourTELNEREXParentHtmlControls; set => ourTELNEREXParentHtmlControls = value; }

        public LinkFieldDefinition() : base()
        {
            TELNEREXOnRetrieveParametersBeforeBrowseFunction = null;
        }

    }
}
