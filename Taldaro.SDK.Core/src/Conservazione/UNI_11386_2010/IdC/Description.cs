/*
 * Converts a sincro:Description element, whose text is the description and whose optional language
 * attribute gives its language, to and from a Description object; both directions report errors
 * through a false return and a message.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{

    public class Description
    {
        private string ourValue;
        private string ourLanguage;

        ///<remarks/>
        public string Value
        {
            get
            {
                return ourValue;
            }

            set
            {
                ourValue = value;
            }
        }


        ///<remarks/>
        public string Language
        {
            get
            {
                return ourLanguage;
            }

            set
            {
                ourLanguage = value;
            }
        }



        /// <summary>
        /// Takes the element's text as the value, and a missing language attribute leaves Language
        /// null instead of failing. Example: an element with language 'it' and text 'Fattura' gives
        /// Value 'Fattura' and Language 'it'.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out Description theDescription, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDescription = new Description();

                string strValue = theXmlNode.InnerText;
                string strLanguage = null;
                if (theXmlNode.Attributes["sincro:language"] != null)
                {
                    strLanguage = theXmlNode.Attributes["sincro:language"].Value;
                }

                theDescription.Value = strValue;
                theDescription.Language = strLanguage;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theDescription = null;

                return false;
            }
        }

        /// <summary>
        /// The language attribute is created every time but attached only when Language is
        /// non-null, so a parsed element without it does not gain one when written back.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Description", "http://www.uni.com/U3011/sincro/");


                XmlAttribute oAttrLanguage = theXmlDocument.CreateAttribute("sincro", "language", "http://www.uni.com/U3011/sincro/");
                oAttrLanguage.Value = Language;

                if (Language != null)
                    theXmlNode.Attributes.Append(oAttrLanguage);

                theXmlNode.InnerText = Value;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theXmlNode = null;

                return false;
            }
        }

    }

}
