/*
 * Base for field definitions: a status, a visibility flag defaulting to true, and an
 * after-value-change event that code in the same assembly can test for and raise. Raising goes
 * through RaiseTELNEREXAfterValueChange, which forwards the bound entity, parent record id, custom
 * data, new value and client data to subscribers.
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class FieldDefinitionBase
    {
        public enum Statuses
        {
            Normal,
            Success,
            Warning,
            Danger
        }


        public delegate bool TELNEREXAfterValueChangeEventHandler(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage);
        public event TELNEREXAfterValueChangeEventHandler TELNEREXAfterValueChange;
        /// <summary>
        /// Tells internal code whether any handler is subscribed.
        /// </summary>
        internal bool TELNEREXAfterValueChangeIsManaged() { return (TELNEREXAfterValueChange != null); }
        internal bool RaiseTELNEREXAfterValueChange(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            if (TELNEREXAfterValueChange != null)
            {
                return TELNEREXAfterValueChange(theBoundEntity, theParentRecordId, theCustomData, theValue, theClientData, out theServerFieldData, out theErrorMessage);
            }
            else
            {
                // With no subscriber the change is accepted: success with null outputs.
                theServerFieldData = null;
                theErrorMessage = null;
                return true;
            }
        }

        /// <summary>
        /// Not set explicitly, so it starts as Normal, the first enum member.
        /// </summary>
        public Statuses Status { get; set; }

        private bool ourVisible = true;
        public bool Visible { get => ourVisible; set => ourVisible = value; }


    }
}
