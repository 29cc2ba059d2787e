/*
 * A configuration section with two required child elements, the HTTP and HTTPS addresses; the
 * HTTPS element also carries the certificate thumbprint.
 */
using System.Configuration;

using System.Net.Sockets;

namespace Beltevan.SRV.Core
{
    public class ServiceHostConfigurationSection :ConfigurationSection
    {
        /// <summary>
        /// Both children are IsRequired, so a section missing either element fails when it is
        /// loaded.
        /// </summary>
        [ConfigurationProperty("HttpConfiguration", IsRequired = true)]
        public HttpConfiguration HttpConfiguration
        {
            get
            {
                return (HttpConfiguration)base["HttpConfiguration"];
            }
        }


        [ConfigurationProperty("HttpsConfiguration", IsRequired = true)]
        public HttpsConfiguration HttpsConfiguration
        {
            get
            {
                return (HttpsConfiguration)base["HttpsConfiguration"];
            }
        }


    }
}
