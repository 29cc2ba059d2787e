/*
 * Exposes the list of site entries as the EndpointConfigurations element; Endpoints loads this
 * section by the name "EndpointConfigurationsSection".
 */
using System.Configuration;

namespace Beltevan.SRV.Core
{
    public class EndpointConfigurationsSection : ConfigurationSection
    {
        /// <summary>
        /// Each child element is added with the tag name "EndpointConfiguration".
        /// </summary>
        [ConfigurationProperty("EndpointConfigurations")]
        [ConfigurationCollection(typeof(EndpointConfigurations),
            AddItemName = "EndpointConfiguration")]
        public EndpointConfigurations EndpointConfigurations
        {
            get
            {
                return (EndpointConfigurations)base["EndpointConfigurations"];
            }
        }
    }
}
