/*
 * Holds the settings for one form bound to an entity type: the entity type, the parent HTML table
 * id, button and alert declarations, a record-id field name and optional callbacks. Each callback
 * receives the BoundEntity being shown and can supply the title, add computed fields, change bound
 * fields or buttons, or load data when the form starts. Callbacks left unset stay null.
 */
using Beltevan.SDK.Web.Platform.Json;
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class FormDefinition
    {
        public delegate string TELNEREXOnRetrieveFormTitleFunctionHandler(BoundEntity theBoundEntity);
        public delegate List<formField> TELNEREXOnRetrieveComputedFieldsFunctionHandler(BoundEntity theBoundEntity);

        /// <summary>
        /// Returns false to report failure through theErrorMessage; on success it fills
        /// theServerFieldData.
        /// </summary>
        public delegate bool TELNEREXOnRetrieveDataOnFormInitializationFunctionHandler(BoundEntity theBoundEntity, out serverFieldData theServerFieldData, out Core.Platform.ErrorMessage theErrorMessage);

        /// <summary>
        /// The list is passed by ref, so the handler may edit it in place or swap in a new list.
        /// </summary>
        public delegate void TELNEREXOnFormattingBoundFieldsFunctionHandler(BoundEntity theBoundEntity, ref List<formField> theFormFields);
        /// <summary>
        /// The full field list is passed alongside the button, and the button is passed by ref so
        /// the handler can replace it.
        /// </summary>
        public delegate void TELNEREXOnFormattingButtonFunctionHandler(BoundEntity theBoundEntity, List<formField> theFormFields, ref button theButton);

        public Type TELNEREXEntityType { get; set; }
        public string TELNEREXParentHtmlTableId { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check unless the setter
        /// assigns null.
        /// </summary>
        private List<string> ourTELNEREXButtonDeclarations = new List<string>();
        public List<string> TELNEREXButtonDeclarations
        {
            get { return ourTELNEREXButtonDeclarations; }
            set { ourTELNEREXButtonDeclarations = value; }
        }
        private List<string> ourTELNEREXAlertDeclarations = new List<string>();
        public List<string> TELNEREXAlertDeclarations
        {
            get { return ourTELNEREXAlertDeclarations; }
            set { ourTELNEREXAlertDeclarations = value; }
        }
        public string TELNEREXRerouteRecordIdFieldName { get; set; }
        public TELNEREXOnRetrieveFormTitleFunctionHandler TELNEREXOnRetrieveFormTitleFunction { get; set; }
        public TELNEREXOnRetrieveComputedFieldsFunctionHandler TELNEREXOnRetrieveComputedFieldsFunction { get; set; }
        public TELNEREXOnFormattingBoundFieldsFunctionHandler TELNEREXOnFormattingBoundFieldsFunction { get; set; }
        public TELNEREXOnFormattingButtonFunctionHandler TELNEREXOnFormattingButtonFunction { get; set; }
        public TELNEREXOnRetrieveDataOnFormInitializationFunctionHandler TELNEREXOnRetrieveDataOnFormInitializationFunction { get; set; }
    }
}
