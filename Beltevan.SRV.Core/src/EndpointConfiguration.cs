/*
 * Describes one hosted site as a configuration element whose attribute values are stored in and
 * read back from the base element's property bag under the same names. Endpoints.Start reads one
 * of these per site to pick a startup path and to build that site's private appSettings file. It
 * copies the Start* flags only when false, and ClientTracingBufferSize only when it differs from
 * the default. So a site's settings file carries just the values that differ from the defaults.
 */
using System.Configuration;

namespace Beltevan.SRV.Core
{
    /// <summary>
    /// HostHeader is the only required attribute and serves as the collection key, the app domain
    /// name and part of the generated settings file name.
    /// </summary>
    public class EndpointConfiguration : ConfigurationElement
    {
        /// <summary>
        /// Shared by the DefaultValue of ClientTracingBufferSize and by the check in
        /// Endpoints.Start that decides whether to write the key, so both stay in step when this
        /// value changes.
        /// </summary>
        public const int ClientTracingDefaultBufferSize = 1000;

        /// <summary>
        /// Endpoints lowercases this value for its domain table and for every lookup, so requests
        /// match whatever case it is written in here.
        /// </summary>
        [ConfigurationProperty("HostHeader", IsRequired = true)]
        public string HostHeader
        {
            get
            {
                return (string)base["HostHeader"];
            }
            set
            {
                base["HostHeader"] = value;
            }
        }

        /// <summary>
        /// Passed with BeltevanPassword to the provisioning-server login when Server is set, or to
        /// SESS.InstanceLogin when it is not.
        /// </summary>
        [ConfigurationProperty("BeltevanUsername", IsRequired = false)]
        public string BeltevanUsername
        {
            get
            {
                return (string)base["BeltevanUsername"];
            }
            set
            {
                base["BeltevanUsername"] = value;
            }
        }

        [ConfigurationProperty("BeltevanPassword", IsRequired = false)]
        public string BeltevanPassword
        {
            get
            {
                return (string)base["BeltevanPassword"];
            }
            set
            {
                base["BeltevanPassword"] = value;
            }
        }

        /// <summary>
        /// In the branch without a Server this key is always written to the site's settings, while
        /// the other string settings are written only when non-empty.
        /// </summary>
        [ConfigurationProperty("ConnectionString", IsRequired = false)]
        public string ConnectionString
        {
            get
            {
                return (string)base["ConnectionString"];
            }
            set
            {
                base["ConnectionString"] = value;
            }
        }

        /// <summary>
        /// Besides being copied to the site's settings, a non-empty value makes Endpoints.Start
        /// pass true for profiling to BoundApplication.Start.
        /// </summary>
        [ConfigurationProperty("ProfilingConnectionString", IsRequired = false)]
        public string ProfilingConnectionString
        {
            get
            {
                return (string)base["ProfilingConnectionString"];
            }
            set
            {
                base["ProfilingConnectionString"] = value;
            }
        }

        [ConfigurationProperty("TrustedConnectionString", IsRequired = false)]
        public string TrustedConnectionString
        {
            get
            {
                return (string)base["TrustedConnectionString"];
            }
            set
            {
                base["TrustedConnectionString"] = value;
            }
        }

        /// <summary>
        /// Copied as the DMSInputFolder appSetting only when non-empty.
        /// </summary>
        [ConfigurationProperty("DMSInputFolder", IsRequired = false)]
        public string DMSInputFolder
        {
            get
            {
                return (string)base["DMSInputFolder"];
            }
            set
            {
                base["DMSInputFolder"] = value;
            }
        }

        /// <summary>
        /// Copied into the site's appSettings only when non-empty, escaped like the other values.
        /// </summary>
        [ConfigurationProperty("SymmetricKey", IsRequired = false)]
        public string SymmetricKey
        {
            get
            {
                return (string)base["SymmetricKey"];
            }
            set
            {
                base["SymmetricKey"] = value;
            }
        }

        /// <summary>
        /// Copied into the site's appSettings only when non-empty.
        /// </summary>
        [ConfigurationProperty("InitializationVector", IsRequired = false)]
        public string InitializationVector
        {
            get
            {
                return (string)base["InitializationVector"];
            }
            set
            {
                base["InitializationVector"] = value;
            }
        }

        /// <summary>
        /// Chooses the startup path: a non-empty value selects the provisioning-server sequence,
        /// and null or "" selects the local path built from the connection strings below.
        /// </summary>
        [ConfigurationProperty("Server", IsRequired = false)]
        public string Server
        {
            get
            {
                return (string)base["Server"];
            }
            set
            {
                base["Server"] = value;
            }
        }

        [ConfigurationProperty("CustomAssembly", IsRequired = false)]
        public string CustomAssembly
        {
            get
            {
                return (string)base["CustomAssembly"];
            }
            set
            {
                base["CustomAssembly"] = value;
            }
        }

        [ConfigurationProperty("CustomWebAssembly", IsRequired = false)]
        public string CustomWebAssembly
        {
            get
            {
                return (string)base["CustomWebAssembly"];
            }
            set
            {
                base["CustomWebAssembly"] = value;
            }
        }

        [ConfigurationProperty("FBWebHookToken", IsRequired = false)]
        public string FBWebHookToken
        {
            get
            {
                return (string)base["FBWebHookToken"];
            }
            set
            {
                base["FBWebHookToken"] = value;
            }
        }

        /// <summary>
        /// Defaults to true. Endpoints.Start writes this key only when it is false (as "False"), so
        /// the site sees no key for the default.
        /// </summary>
        [ConfigurationProperty("StartFileServer", IsRequired = false, DefaultValue = true)]
        public bool StartFileServer
        {
            get
            {
                return (bool)base["StartFileServer"];
            }
            set
            {
                base["StartFileServer"] = value;
            }
        }

        /// <summary>
        /// Same rule as StartFileServer: only a false value reaches the site's settings.
        /// </summary>
        [ConfigurationProperty("StartDMSServer", IsRequired = false, DefaultValue = true)]
        public bool StartDMSServer
        {
            get
            {
                return (bool)base["StartDMSServer"];
            }
            set
            {
                base["StartDMSServer"] = value;
            }
        }

        /// <summary>
        /// Only a false value is written to the site's settings.
        /// </summary>
        [ConfigurationProperty("StartMailServer", IsRequired = false, DefaultValue = true)]
        public bool StartMailServer
        {
            get
            {
                return (bool)base["StartMailServer"];
            }
            set
            {
                base["StartMailServer"] = value;
            }
        }

        /// <summary>
        /// Only a false value is written to the site's settings.
        /// </summary>
        [ConfigurationProperty("StartMaintenanceServer", IsRequired = false, DefaultValue = true)]
        public bool StartMaintenanceServer
        {
            get
            {
                return (bool)base["StartMaintenanceServer"];
            }
            set
            {
                base["StartMaintenanceServer"] = value;
            }
        }

        /// <summary>
        /// Only a false value is written to the site's settings.
        /// </summary>
        [ConfigurationProperty("StartWorkspaceServer", IsRequired = false, DefaultValue = true)]
        public bool StartWorkspaceServer
        {
            get
            {
                return (bool)base["StartWorkspaceServer"];
            }
            set
            {
                base["StartWorkspaceServer"] = value;
            }
        }

        /// <summary>
        /// Only a false value is written to the site's settings.
        /// </summary>
        [ConfigurationProperty("StartDicomServer", IsRequired = false, DefaultValue = true)]
        public bool StartDicomServer
        {
            get
            {
                return (bool)base["StartDicomServer"];
            }
            set
            {
                base["StartDicomServer"] = value;
            }
        }

        /// <summary>
        /// Only a false value is written to the site's settings.
        /// </summary>
        [ConfigurationProperty("StartQueueServer", IsRequired = false, DefaultValue = true)]
        public bool StartQueueServer
        {
            get
            {
                return (bool)base["StartQueueServer"];
            }
            set
            {
                base["StartQueueServer"] = value;
            }
        }

        /// <summary>
        /// Besides being written to the settings when false, this value is also passed directly to
        /// BoundApplication.Start on the local path.
        /// </summary>
        [ConfigurationProperty("ActivateClientTracing", IsRequired = false, DefaultValue = true)]
        public bool ActivateClientTracing
        {
            get
            {
                return (bool)base["ActivateClientTracing"];
            }
            set
            {
                base["ActivateClientTracing"] = value;
            }
        }

        /// <summary>
        /// Written to the site's settings only when it differs from the constant: 500 gives
        /// value="500", 1000 writes nothing. It is also passed to BoundApplication.Start.
        /// </summary>
        [ConfigurationProperty("ClientTracingBufferSize", IsRequired = false, DefaultValue = ClientTracingDefaultBufferSize)]
        public int ClientTracingBufferSize
        {
            get
            {
                return (int)base["ClientTracingBufferSize"];
            }
            set
            {
                base["ClientTracingBufferSize"] = value;
            }
        }
    }

}
