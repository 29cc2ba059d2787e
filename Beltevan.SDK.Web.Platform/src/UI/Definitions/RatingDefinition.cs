/*
 * Holds a rating's name, subject, context code and target query name, all null until set.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class RatingDefinition
    {
        public string Name { get; set; } = null;
        public string Subject { get; set; } = null;
        public string RatingContextCode { get; set; } = null;
        public string TargetQueryName { get; set; } = null;
    }
}
