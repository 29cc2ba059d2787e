/*
 * A configuration element for the HTTPS binding holding two required attributes, the Uri and the
 * server certificate thumbprint.
 */
using System;
using System.Configuration;

namespace Beltevan.SRV.Core
{


    public class HttpsConfiguration : ConfigurationElement
    {
        [ConfigurationProperty("Uri", IsRequired = true)]
        public string Uri
        {
            get
            {
                return (string)base["Uri"];
            }
            set
            {
                base["Uri"] = value;
            }
        }


        /// <summary>
        /// Required: the section fails to load if this attribute is missing.
        /// </summary>
        [ConfigurationProperty("CertificateThumbprint", IsRequired = true)]
        public string CertificateThumbprint
        {
            get
            {
                return (string)base["CertificateThumbprint"];
            }
            set
            {
                base["CertificateThumbprint"] = value;
            }
        }
    }
}
