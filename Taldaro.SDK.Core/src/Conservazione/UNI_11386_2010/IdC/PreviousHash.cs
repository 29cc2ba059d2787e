/*
 * Represents the sincro:PreviousHash element: a hash value as element text, with attributes for
 * the hash function, the related IdC and an optional canonicalXML flag. Create parses these into
 * typed properties, turning the flag into a nullable bool. CreateNode writes them back. Both
 * return false with a message on any exception.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class PreviousHash
    {

        private string ourValue;
        /// <summary>
        /// Null means the canonicalXML attribute was absent, or held a value other than exactly
        /// "true" or "false".
        /// </summary>
        private bool? ourCanonicalXML;
        /// <summary>
        /// New instances start with "SHA-1", but Create replaces it with the sincro:function
        /// attribute read from the document.
        /// </summary>
        private String ourFunction = "SHA-1";
        private String ourRelatedIdC;

        public string Value
        {
            get { return ourValue; }
            set { ourValue = value; }
        }

        public bool? CanonicalXML
        {
            get { return ourCanonicalXML; }
            set { ourCanonicalXML = value; }
        }

        public string Function
        {
            get { return ourFunction; }
            set { ourFunction = value; }
        }

        public string RelatedIdC
        {
            get { return ourRelatedIdC; }
            set { ourRelatedIdC = value; }
        }

        public static bool Create(XmlNode theXmlNode, out PreviousHash thePreviousHash, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                thePreviousHash = new PreviousHash();
                String myValue = theXmlNode.InnerText;
                String myCanonicalXML = null;
                if (theXmlNode.Attributes["sincro:canonicalXML"] != null)
                {
                    myCanonicalXML = theXmlNode.Attributes["sincro:canonicalXML"].Value;
                }
                // sincro:function and sincro:relatedIdC are required. When either is missing, the
                // indexer returns null, reading Value throws, and the call returns false.
                String myFunction = theXmlNode.Attributes["sincro:function"].Value;
                String myRelatedIdC = theXmlNode.Attributes["sincro:relatedIdC"].Value;
                thePreviousHash.Value = myValue;
                thePreviousHash.CanonicalXML = null;
                // The match is exact and case-sensitive: "true" gives true, "false" gives false,
                // and "True" or "1" leaves the flag null.
                if (myCanonicalXML == "true")
                {
                    thePreviousHash.CanonicalXML = true;
                }
                if (myCanonicalXML == "false")
                {
                    thePreviousHash.CanonicalXML = false;
                }
                thePreviousHash.Function = myFunction;
                thePreviousHash.RelatedIdC = myRelatedIdC;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                thePreviousHash = null;
                return false;
            }
        }

        /// <summary>
        /// Mirrors Create, so an object read from a document writes back the same attributes and
        /// text.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out String theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "PreviousHash", "http://www.uni.com/U3011/sincro/");
                XmlAttribute myFunction = theXmlDocument.CreateAttribute("sincro", "function", "http://www.uni.com/U3011/sincro/");
                myFunction.Value = this.Function;
                theXmlNode.Attributes.Append(myFunction);
                XmlAttribute myCanonicalXML = theXmlDocument.CreateAttribute("sincro", "canonicalXML", "http://www.uni.com/U3011/sincro/");
                // canonicalXML is written only when the flag has a value, whereas function and
                // relatedIdC are always written.
                if (this.CanonicalXML != null)
                {
                    if(this.CanonicalXML == true)
                    {
                        myCanonicalXML.Value = "true";
                    }
                    else if(this.CanonicalXML == false)
                    {
                        myCanonicalXML.Value = "false";
                    }
                    theXmlNode.Attributes.Append(myCanonicalXML);
                }
                XmlAttribute myRelatedIdC = theXmlDocument.CreateAttribute("sincro", "relatedIdC", "http://www.uni.com/U3011/sincro/");
                myRelatedIdC.Value = this.RelatedIdC;
                theXmlNode.Attributes.Append(myRelatedIdC);
                theXmlNode.InnerText = this.Value;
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
