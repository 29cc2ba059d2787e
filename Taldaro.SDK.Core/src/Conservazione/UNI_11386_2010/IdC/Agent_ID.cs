/*
 * Converts a sincro:Agent_ID element to and from an Agent_ID whose text content is the identifier
 * value, whose scheme attribute names the identification scheme and which may carry otherScheme
 * text. Create parses the element, and CreateNode rebuilds it with the same attribute and text
 * layout. Both return false with an error message instead of throwing.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{

    public class Agent_ID
    {
        private string ourValue;
        private IDSchemeType ourScheme;
        private string ourOtherScheme;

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
        public IDSchemeType Scheme
        {
            get
            {
                return ourScheme;
            }

            set
            {
                ourScheme = value;
            }
        }


        ///<remarks/>
        public string OtherScheme
        {
            get
            {
                return ourOtherScheme;
            }

            set
            {
                ourOtherScheme = value;
            }
        }

        /// <summary>
        /// The member names are the literal scheme attribute values in both directions, so renaming
        /// one changes the XML that is read and written.
        /// </summary>
        public enum IDSchemeType
        {
            NationalHealtCareAuthority,
            TaxCode,
            VATRegistrationNumber,
            OtherScheme
        }


        /// <summary>
        /// The object is created before parsing, but the catch sets the out value to null, so
        /// callers see a populated Agent_ID only on a true result.
        /// </summary>
        internal static bool Create(XmlNode theXmlNode, out Agent_ID theAgent_ID, out string theErrorMessage)
        {
            try
            {
                //create Agent_ID
                theErrorMessage = null;
                theAgent_ID = new Agent_ID();

                //-----------values-------  
                string strValue = theXmlNode.InnerText;

                //------------attributes
                
                ///attribute scheme
                string strScheme = theXmlNode.Attributes["sincro:scheme"].Value;

                ///attribute otherScheme
                string strOtherScheme = null;
                if (theXmlNode.Attributes["sincro:otherScheme"] != null)
                {
                    strOtherScheme = theXmlNode.Attributes["sincro:otherScheme"].Value;
                }

                //All ok, Create Agent_ID
                theAgent_ID.Value = strValue;

                // The scheme attribute is required. If it is absent, reading its Value has already
                // thrown, and an unknown or differently cased name makes Enum.Parse throw; both
                // end in a false result. otherScheme stays null when missing.
                theAgent_ID.Scheme = (IDSchemeType)Enum.Parse(typeof(IDSchemeType), strScheme);
                theAgent_ID.OtherScheme = strOtherScheme;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theAgent_ID = null;

                return false;
            }
        }

        /// <summary>
        /// Produces a detached element in which scheme is always written and otherScheme only when
        /// non-null. Example: Scheme TaxCode with a Value gives a sincro:Agent_ID with
        /// scheme='TaxCode' and that value as its text.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "Agent_ID", "http://www.uni.com/U3011/sincro/");

                //Attribute scheme
                XmlAttribute oAttrScheme = theXmlDocument.CreateAttribute("sincro", "scheme", "http://www.uni.com/U3011/sincro/");
                oAttrScheme.Value = Enum.Format(typeof(IDSchemeType), this.Scheme, "g");

                //Attribute otherScheme
                XmlAttribute oAttrOtherScheme = theXmlDocument.CreateAttribute("sincro", "otherScheme", "http://www.uni.com/U3011/sincro/");
                oAttrOtherScheme.Value = OtherScheme;



                //Append Attributes 
                theXmlNode.Attributes.Append(oAttrScheme);

                if (OtherScheme != null)
                    theXmlNode.Attributes.Append(oAttrOtherScheme);
                
                //Text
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
