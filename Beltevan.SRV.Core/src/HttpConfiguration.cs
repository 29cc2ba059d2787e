/*
 * A configuration element holding the required Uri attribute for the plain HTTP binding.
 */
using System;
using System.Configuration;

namespace Beltevan.SRV.Core
{
    public class HttpConfiguration : ConfigurationElement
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
    }

}
