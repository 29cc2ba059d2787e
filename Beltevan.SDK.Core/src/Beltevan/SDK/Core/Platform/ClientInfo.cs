/*
 * Takes a snapshot of the running client once, at construction: the entry assembly's name and
 * version and the machine's DNS host name. The values are serializable and read-only.
 */
using System;
using system = global::System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class ClientInfo
    {
        // Private Data
        private String ourName;
        private String ourHostName;
        private String ourVersion;

        // Constructors
        public ClientInfo()
        {
            ourName = null;
            ourVersion = null;

            // With no entry assembly, GetEntryAssembly returns null, and Name and Version stay
            // null.
            if (system.Reflection.Assembly.GetEntryAssembly() != null)
            {
                ourVersion = system.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                ourName = system.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            }

            // Taken whether or not there is an entry assembly.
            ourHostName = system.Net.Dns.GetHostName();
        }

        // Public Properties
        public String Name
        {
            get
            {
                return ourName;
            }
        }

        public String HostName
        {
            get
            {
                return ourHostName;
            }
        }

        public String Version
        {
            get
            {
                return ourVersion;
            }
        }
    }
}
