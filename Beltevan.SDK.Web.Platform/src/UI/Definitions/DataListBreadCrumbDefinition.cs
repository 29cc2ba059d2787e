/*
 * Holds one breadcrumb entry, a name and an id, kept in plain backing fields.
 */
namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class DataListBreadCrumbDefinition
    {
        private string ourTELNEREXName;
        private string ourTELNEREXId;

        public string TELNEREXName { get => ourTELNEREXName; set => ourTELNEREXName = value; }
        public string TELNEREXId { get => ourTELNEREXId; set => ourTELNEREXId = value; }
    }
}
