/*
 * Groups datalist checks under a name; the group starts open and with an empty check list, while
 * the name stays null until set.
 */
using System.Collections.Generic;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class DatalistCheckGroupDefinition
    {
        public string TELNEREXCheckGroupName { get; set; }

        private bool ourTELNEREXChecksOpen = true;

        public bool TELNEREXChecksOpen { get => ourTELNEREXChecksOpen; set => ourTELNEREXChecksOpen = value; }

        private List<DatalistCheckDefinition> ourTELNEREXDatalistChecks = new List<DatalistCheckDefinition>();

        public List<DatalistCheckDefinition> TELNEREXDatalistChecks { get => ourTELNEREXDatalistChecks; set => ourTELNEREXDatalistChecks = value; }
    }
}
