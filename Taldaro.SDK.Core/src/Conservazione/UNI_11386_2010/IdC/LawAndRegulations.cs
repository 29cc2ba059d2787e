/*
 * Maps the sincro:LawAndRegulations element to and from an object. The element is a plain text
 * value with an optional sincro:language attribute. Both directions return false with an error
 * message instead of throwing.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class LawAndRegulations
    {

        private string ourValue;
        private string ourLanguage;

        public string Value
        {
            get { return ourValue; }
            set { ourValue = value; }
        }

        public string Language
        {
            get { return ourLanguage; }
            set { ourLanguage = value; }
        }

        /// <summary>
        /// A missing language attribute never causes a failure. Only an exception, such as from a
        /// null node, makes the call return false.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out LawAndRegulations theLawAndRegulations, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theLawAndRegulations = new LawAndRegulations();
                // The whole inner text is taken, including the text of any nested elements.
                String myValue = theXmlNode.InnerText;
                String myLanguage = null;
                // The language attribute is optional; when it is absent, Language stays null.
                if (theXmlNode.Attributes["sincro:language"] != null)
                {
                    myLanguage = theXmlNode.Attributes["sincro:language"].Value;
                }
                theLawAndRegulations.Value = myValue;
                theLawAndRegulations.Language = myLanguage;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theLawAndRegulations = null;
                return false;
            }
            return true;
        }

        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "LawAndRegulations", "http://www.uni.com/U3011/sincro/");
                XmlAttribute myLanguage = theXmlDocument.CreateAttribute("sincro", "language", "http://www.uni.com/U3011/sincro/");
                myLanguage.Value = this.Language;
                // The attribute is written only for a non-null Language, so null means "no
                // attribute" in both directions. Value then becomes the element's text.
                if (this.Language != null)
                {
                    theXmlNode.Attributes.Append(myLanguage);
                }
                theXmlNode.InnerText = this.ourValue;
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
