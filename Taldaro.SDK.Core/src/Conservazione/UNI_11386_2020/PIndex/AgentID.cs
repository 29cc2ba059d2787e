/*
 * Maps one AgentID XML element to and from an object holding a text value and two optional
 * attributes in the sincro namespace. Create reads an existing node into a new instance, and
 * CreateNode builds a fresh element in the given document from the current properties. Both report
 * failure through a false return and an error message instead of throwing, and set the out object
 * to null on failure.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento AgentID:<br/>
    /// - Container.PreservationDescriptionInformation.Agents.Agent.AgentID<br/>
    /// - Container.PreservationDescriptionInformation.Agents.ResponsibleIdentity.AgentID<br/>
    /// - Container.PreservationDescriptionInformation.Agents.RelatedAgent.AgentID<br/>
    /// - Container.PreservationDescriptionInformation.Agents.AuthorizedSigner.AgentID<br/>
    /// </summary>
    public class AgentID
    {
        private string ourValue;
        private string ourExpan;
        private string ourNameRegistrationAuthority;

        /// <summary>
        /// Obbligatorio
        /// <list type="bullet">
        /// <item>Se l'elemento Agent/@agentType == 'person', il valore deve essere un codice fiscale</item>
        /// <item>Se l'elemento Agent/@agentType == 'organization', il valore deve essere una partita IVA e <br/>
        /// l'attributo sincro:nameRegistrationAuthority deve essere valorizzato a 'IT'</item>
        /// </list>
        /// </summary>
        public string Value { get { return ourValue; } set { ourValue = value; } }
        public string Expan { get { return ourExpan; } set { ourExpan = value; } }
        public string NameRegistrationAuthority { get { return ourNameRegistrationAuthority; } set { ourNameRegistrationAuthority = value; } }

        /// <summary>
        /// Reads the element's text as Value and reads each attribute only when it is present, so a
        /// missing attribute leaves its property null. Attributes are looked up by their prefixed
        /// name, so they are found only when the source uses the sincro prefix. Any exception, such
        /// as one from a null node, becomes a false result carrying the exception message.
        /// </summary>
        internal static bool Create(
            XmlNode theXmlNode,
            out AgentID theAgentID,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                string aValue = theXmlNode.InnerText;
                string anExpan = null;
                if (theXmlNode.Attributes[@"sincro:expan"] != null)
                {
                    anExpan = theXmlNode.Attributes[@"sincro:expan"].Value;
                }
                string aNameRegistrationAuthority = null;
                if (theXmlNode.Attributes[@"sincro:nameRegistrationAuthority"] != null)
                {
                    aNameRegistrationAuthority = theXmlNode.Attributes[@"sincro:nameRegistrationAuthority"].Value;
                }
                theAgentID = new AgentID();
                theAgentID.Value = aValue;
                theAgentID.Expan = anExpan;
                theAgentID.NameRegistrationAuthority = aNameRegistrationAuthority;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theAgentID = null;
                return false;
            }

        }

        /// <summary>
        /// The element is created by the given document but not attached to it; the caller must
        /// append the returned node where it belongs.
        /// </summary>
        internal bool CreateNode(
            XmlDocument theXmlDocument,
            out XmlNode theXmlNode,
            out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement(
                "sincro",
                "AgentID",
                "http://www.uni.com/U3011/sincro-v2/");
                // Both attribute objects are always created, but each is appended below only when
                // its value is non-null.
                XmlAttribute anAttrExpan = theXmlDocument.CreateAttribute(
                "sincro",
                "expan",
                "http://www.uni.com/U3011/sincro-v2/");
                // An attribute is written only for a non-null property, so running Create on the
                // output gives back null for that same property.
                if (Expan != null)
                {
                    anAttrExpan.Value = Expan;
                    theXmlNode.Attributes.Append(anAttrExpan);
                }
                XmlAttribute anAttrNameRegistrationAuthority = theXmlDocument.CreateAttribute(
                "sincro",
                "nameRegistrationAuthority",
                "http://www.uni.com/U3011/sincro-v2/");
                if (NameRegistrationAuthority != null)
                {
                    anAttrNameRegistrationAuthority.Value = NameRegistrationAuthority;
                    theXmlNode.Attributes.Append(anAttrNameRegistrationAuthority);
                }
                theXmlNode.InnerText = Value;

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theXmlNode = null;
                return false;
            }
        }

   }
}
