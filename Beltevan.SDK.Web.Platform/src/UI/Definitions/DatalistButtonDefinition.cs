/*
 * Describes a datalist button: requirements such as an existing parent entity or selected rows,
 * appearance strings, and a click event. Callers raise the click through
 * TELNEREXRaiseDatalistButtonClick, which passes the bound entity, custom data and selected rows
 * to subscribers and returns their success flag together with the button result and error.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class DatalistButtonDefinition
    {
        /// <summary>
        /// Handlers receive the selected rows as a string array; returning false reports failure
        /// through theErrorMessage.
        /// </summary>
        public delegate bool TELNEREXDatalistButtonClickEventHandler(BoundEntity theBoundEntity, string theCustomData, string[] theSelectedRows, out buttonResult theButtonResult, out ErrorMessage theErrorMessage);
        public event TELNEREXDatalistButtonClickEventHandler TELNEREXDatalistButtonClick;

        private bool ourTELNEREXRequireExistingParentEntity;
        private bool ourTELNEREXSaveParentFormBeforeExecution;
        private bool ourTELNEREXRequireSelectedRow;
        private bool ourTELNEREXAllowMultipleSelectedRows;

        /// <summary>
        /// Invokes the subscribed click handlers and returns their result and outputs; with none
        /// subscribed there is nothing to do, and it succeeds with no result.
        /// </summary>
        public bool TELNEREXRaiseDatalistButtonClick(BoundEntity theBoundEntity, string theCustomData, string[] theSelectedRows, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            // Copying the event to a local means the null check and the call use the same delegate
            // even if a subscriber is removed in between.
            TELNEREXDatalistButtonClickEventHandler aHandler = TELNEREXDatalistButtonClick;
            if (aHandler == null)
            {
                theButtonResult = default(buttonResult);
                theErrorMessage = default(ErrorMessage);
                return true;
            }
            // With several subscribers, the multicast call runs them all in order, and the last
            // one's return value and out values are what come back.
            return aHandler(theBoundEntity, theCustomData, theSelectedRows, out theButtonResult, out theErrorMessage);
        }

        public bool TELNEREXRequireExistingParentEntity { get => ourTELNEREXRequireExistingParentEntity; set => ourTELNEREXRequireExistingParentEntity = value; }
        public bool TELNEREXSaveParentFormBeforeExecution { get => ourTELNEREXSaveParentFormBeforeExecution; set => ourTELNEREXSaveParentFormBeforeExecution = value; }
        public bool TELNEREXRequireSelectedRow { get => ourTELNEREXRequireSelectedRow; set => ourTELNEREXRequireSelectedRow = value; }
        public bool TELNEREXAllowMultipleSelectedRows { get => ourTELNEREXAllowMultipleSelectedRows; set => ourTELNEREXAllowMultipleSelectedRows = value; }
        public string TELNEREXIcon { get; set; }
        public string TELNEREXColor { get; set; }
        public string TELNEREXToolTip { get; set; }
        public string TELNEREXQuestionBeforeExecution { get; set; }
        public string TELNEREXCustomFormToOpen { get; set; }
        public string TELNEREXCustomData { get; set; }
        public string TELNEREXButtonName { get; set; }
    }
}
