/*
 * Holds a score's name, subject and rating context code, each null until set.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform.UI.Definitions
{
    public class ScoreDefinition
    {
        public string Name { get; set; } = null;
        public string Subject { get; set; } = null;
        public string RatingContextCode { get; set; } = null;
    }
}
