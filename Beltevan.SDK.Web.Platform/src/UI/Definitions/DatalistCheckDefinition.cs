/*
 * Holds one datalist check: caption, name, checked state and an SQL where condition kept as text.
 */
namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class DatalistCheckDefinition
    {
        public string TELNEREXCaption { get; set; }

        public string TELNEREXCheckName { get; set; }

        public bool TELNEREXIsChecked { get; set; }

        public string TELNEREXSqlWhereCondition { get; set; }
    }
}
