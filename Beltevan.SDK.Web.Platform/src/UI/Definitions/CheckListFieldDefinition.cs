/*
 * Configures a check-list field with two kinds of item settings: a retrieval handler, and
 * bound-entity settings (entity type, display field, ordering, filter and parent reference). The
 * class only stores these and inherits status, visibility and the value-change event from
 * FieldDefinitionBase.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Collections;
using System.Collections.Generic;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class CheckListFieldDefinition : FieldDefinitionBase
    {
        public enum OrderTypes
        {
            None,
            ByValue,
            ByText
        }

        /// <summary>
        /// Each returned pair holds an item's value and its display text; theParentKeys is a
        /// SortedList of keys supplied by the caller, and a false return signals failure through
        /// theErrorMessage.
        /// </summary>
        public delegate bool TELNEREXOnRetrieveFieldItemsFunctionHandler(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theValues, out ErrorMessage theErrorMessage);

        public TELNEREXOnRetrieveFieldItemsFunctionHandler TELNEREXOnRetrieveFieldItemsFunction { get; set; }

        private List<string> ourTELNEREXParentHtmlControls = new List<string>();

        public System.Type TELNEREXBoundEntityType { get; set; } = null;
        public string TELNEREXBoundEntityDisplayFieldName { get; set; } = null;
        public bool TELNEREXBoundEntityUseDisplayFieldAsValue { get; set; } = false;
        public OrderTypes TELNEREXBoundEntityOrderType { get; set; } = OrderTypes.None;
        public string TELNEREXBoundEntityFilterCondition { get; set; }
        public BoundEntity.ParentReference TELNEREXBoundEntityParentReference { get; set; }
        /// <summary>
        /// Starts as an empty list; the setter accepts any list, null included.
        /// </summary>
        public List<string> TELNEREXParentHtmlControls { get => ourTELNEREXParentHtmlControls; set => ourTELNEREXParentHtmlControls = value; }




        public CheckListFieldDefinition() : base()
        {
            TELNEREXOnRetrieveFieldItemsFunction = null;
        }
    }
}
