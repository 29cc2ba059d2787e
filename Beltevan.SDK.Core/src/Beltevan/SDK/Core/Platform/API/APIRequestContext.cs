/*
 * Serializable holder for one request's site, session, account and role values, each a settable
 * string with no checks.
 */
using System;

namespace Beltevan.SDK.Core.Platform.API {
    [Serializable]
    public class APIRequestContext {

        public APIRequestContext() {
        }

        public string siteId { get; set; }

        public string sessionId { get; set; }

        public string accountId { get; set; }

        public string roleCodes { get; set; }

        public string roleIds { get; set; }

    }
}
