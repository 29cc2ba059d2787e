/*
 * Serializable holder for a user's id, username and full name, which
 * ProfilingClient.TELNEREXLogSqlCall fills from the active user and sends with a logged SQL call.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class ProfilingUserInfo
    {
        public string Id { get { return ourId; } set { ourId = value; } }
        public string Username { get { return ourUsername; } set { ourUsername = value; } }
        public string UserFullName { get { return ourUserFullName; } set { ourUserFullName = value; } }

        private string ourId;
        private string ourUsername;
        private string ourUserFullName;
    }
}
