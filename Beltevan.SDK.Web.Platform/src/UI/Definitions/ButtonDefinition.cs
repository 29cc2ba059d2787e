/*
 * Describes a form button as stored settings: visibility, flags for needing an existing entity and
 * saving the form first, a confirmation question, forms or an entity id to open, custom data and
 * an optional click handler. The class holds state only; nothing here calls the handler or checks
 * the flags.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class ButtonDefinition
    {
        /// <summary>
        /// The handler reports success as its return value and hands back the button result and any
        /// error through out parameters.
        /// </summary>
        public delegate bool TELNEREXOnButtonClickFunctionHandler(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage);

        private bool ourTELNEREXRequireExistingEntity;
        private bool ourTELNEREXSaveFormBeforeExecution;
        public bool TELNEREXVisible { get; set; } = true;
        public bool TELNEREXRequireExistingEntity { get => ourTELNEREXRequireExistingEntity; set => ourTELNEREXRequireExistingEntity = value; }
        public bool TELNEREXSaveFormBeforeExecution { get => ourTELNEREXSaveFormBeforeExecution; set => ourTELNEREXSaveFormBeforeExecution = value; }
        public string TELNEREXQuestionBeforeExecution { get; set; }
        public string TELNEREXCustomFormToOpen { get; set; }
        public string TELNEREXEntityFormToOpen { get; set; }
        public string TELNEREXEntityIdToOpen { get; set; }
        public string TELNEREXParentField { get; set; }
        public string TELNEREXCustomData { get; set; }
        public TELNEREXOnButtonClickFunctionHandler TELNEREXOnClickFunction { get; set; }
    }
}
