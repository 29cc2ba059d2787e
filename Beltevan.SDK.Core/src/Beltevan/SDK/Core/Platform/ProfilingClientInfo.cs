/*
 * Serializable set of strings describing the calling client: host name, IP, client type, and the
 * core and custom version strings. ProfilingClient.TELNEREXLogSqlCall fills them from the active
 * workstation and the bound application.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class ProfilingClientInfo
    {
        public string HostName { get { return ourHostName; } set { ourHostName = value; } }
        public string IP { get { return ourIP; } set { ourIP = value; } }
        public string Type { get { return ourType; } set { ourType = value; } }
        public string CoreVersion { get { return ourCoreVersion; } set { ourCoreVersion = value; } }
        public string CustomVersion { get { return ourCustomVersion; } set { ourCustomVersion = value; } }

        private string ourHostName;
        private string ourIP;
        private string ourType;
        private string ourCoreVersion;
        private string ourCustomVersion;
    }
}
