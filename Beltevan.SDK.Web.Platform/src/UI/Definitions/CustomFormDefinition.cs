/*
 * Configures a custom form: handlers for the title, for formatting a button and for the step
 * before OK, plus the host table id, OK caption, success redirect and lists of button and alert
 * declarations. Nothing here invokes the handlers; it only stores them.
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class CustomFormDefinition
    {
        /// <summary>
        /// theButton is passed by ref, so the handler can change the button or swap in another
        /// instance.
        /// </summary>
        public delegate void TELNEREXOnFormattingButtonFunctionHandler(string theCustomData, ref button theButton);

        public delegate string TELNEREXOnRetrieveCustomFormTitleFunctionHandler(string theCustomData, BoundEntity theBoundEntity, string theRecordId);

        public delegate void TELNEREXOnBeforeOkFunctionHandler(string theCustomData);

        public TELNEREXOnRetrieveCustomFormTitleFunctionHandler TELNEREXOnRetrieveCustomFormTitleFunction { get; set; }

        public TELNEREXOnBeforeOkFunctionHandler TELNEREXOnBeforeOkFunction { get; set; }

        /// <summary>
        /// Both declaration lists start empty rather than null.
        /// </summary>
        private List<string> ourTELNEREXButtonDeclarations = new List<string>();
        private List<string> ourTELNEREXAlertDeclarations = new List<string>();

        public TELNEREXOnFormattingButtonFunctionHandler TELNEREXOnFormattingButtonFunction { get; set; }
        public string TELNEREXParentHtmlTableId { get; set; }
        public string TELNEREXOkButtonCaption { get; set; }
        public string TELNEREXSuccessRedirectUrl { get; set; }
        public List<string> TELNEREXAlertDeclarations { get => ourTELNEREXAlertDeclarations; set => ourTELNEREXAlertDeclarations = value; }
        public List<string> TELNEREXButtonDeclarations { get => ourTELNEREXButtonDeclarations; set => ourTELNEREXButtonDeclarations = value; }
    }
}
