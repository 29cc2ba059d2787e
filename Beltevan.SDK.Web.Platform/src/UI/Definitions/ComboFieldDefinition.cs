/*
 * Configures a combo field shaped like CheckListFieldDefinition, except that its own OrderTypes
 * adds Descending and its retrieval handler also returns a default value. Settings are only stored
 * here; the base class supplies status, visibility and the value-change event.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class ComboFieldDefinition : FieldDefinitionBase
    {
        public enum OrderTypes
        {
            None,
            ByValue,
            ByText,
            // By the display text, last first.
            Descending
        }

        /// <summary>
        /// Returns false with theErrorMessage on failure; on success theValues holds value/text
        /// pairs and theDefaultValue is returned alongside them.
        /// </summary>
        public delegate bool TELNEREXOnRetrieveFieldValuesFunctionHandler(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theValues, out object theDefaultValue, out ErrorMessage theErrorMessage);

        public TELNEREXOnRetrieveFieldValuesFunctionHandler TELNEREXOnRetrieveFieldValuesFunction { get; set; }

        private List<string> ourTELNEREXParentHtmlControls = new List<string>();

        public Type TELNEREXBoundEntityType { get; set; } = null;
        public string TELNEREXBoundEntityDisplayFieldName { get; set; } = null;
        public bool TELNEREXBoundEntityUseDisplayFieldAsValue { get; set; } = false;
        /// <summary>
        /// Defaults to None, the first member.
        /// </summary>
        public OrderTypes TELNEREXBoundEntityOrderType { get; set; } = OrderTypes.None;
        public string TELNEREXBoundEntityFilterCondition { get; set; }
        public BoundEntity.ParentReference TELNEREXBoundEntityParentReference { get; set; }
        /// <summary>
        /// Initialized to an empty list so callers can add to it without creating one first.
        /// </summary>
        public List<string> TELNEREXParentHtmlControls { get => ourTELNEREXParentHtmlControls; set => ourTELNEREXParentHtmlControls = value; }

        public ComboFieldDefinition() : base()
        {
            TELNEREXOnRetrieveFieldValuesFunction = null;
        }
    }
}
