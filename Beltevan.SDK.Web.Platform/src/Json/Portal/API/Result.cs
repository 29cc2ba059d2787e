/*
 * Carries a portal API reply as a status string, an error message and a data object, with the
 * status values it uses kept as string constants.
 */
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.SDK.Web.Platform.Json.Portal.API
{
    public class result
    {
        public const string STATUS_OK = "OK";
        public const string STATUS_NOTFOUND = "NOTFOUND";
        public const string STATUS_ERROR = "ERROR";
        public const string STATUS_AUTHREQ = "AUTHREQ";
        public const string STATUS_FORBIDDEN = "FORBIDDEN";

        public string status { get; set; }
        public string errorMessage { get; set; }
        public object data { get; set; }
      

        
    
    }
}
