/*
 * Holds the configured sites from the config file, builds each entry as an EndpointConfiguration
 * and keys it by HostHeader.
 */
using System;
using System.Configuration;

namespace Beltevan.SRV.Core
{
    [ConfigurationCollection(typeof(EndpointConfiguration), AddItemName = "EndpointConfiguration")]
    public class EndpointConfigurations :
    ConfigurationElementCollection
    {
        /// <summary>
        /// The setter removes any element at that index before inserting the new one there, so
        /// assignment replaces rather than shifts.
        /// </summary>
        public EndpointConfiguration this[int theIndex]
        {
            get
            {
                return BaseGet(theIndex) as EndpointConfiguration;
            }
            set
            {
                if (BaseGet(theIndex) != null)
                {
                    BaseRemoveAt(theIndex);
                }
                this.BaseAdd(theIndex, value);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new EndpointConfiguration();
        }

        /// <summary>
        /// The key is HostHeader, the one required attribute.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement theConfigurationElement)
        {
            return ((EndpointConfiguration)theConfigurationElement).HostHeader;
        }
    }

}
