namespace Beltevan.SDK.Web.Platform.UI.Definitions
{

    /// <summary>
    /// Alert shown on a page; TELNEREXStatus selects its styling.
    /// </summary>
    public class AlertDefinition
    {
        public string TELNEREXName { get; set; }
        public string TELNEREXText { get; set; }
        public string TELNEREXStatus { get; set; }
    }
}
