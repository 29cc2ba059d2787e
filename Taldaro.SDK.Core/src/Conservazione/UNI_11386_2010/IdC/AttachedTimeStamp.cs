/*
 * Reads and writes a sincro:AttachedTimeStamp element that carries only a normal attribute and no
 * content, as one of the ITime kinds.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class AttachedTimeStamp : ITime
    {
        private string ourNormal;

        ///<remarks/>
        public string Normal
        {
            get
            {
                return ourNormal;
            }

            set
            {
                ourNormal = value;
            }
        }


        /// <summary>
        /// The normal attribute is required: when it is absent the indexer gives null, reading
        /// Value throws, and the method returns false with the exception message and a null out
        /// value.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out AttachedTimeStamp theAttachedTimeStamp, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theAttachedTimeStamp = new AttachedTimeStamp();
                 
                string strNormal = theXmlNode.Attributes["sincro:normal"].Value;

                theAttachedTimeStamp.Normal = strNormal;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theAttachedTimeStamp = null;

                return false;
            }
        }

        /// <summary>
        /// Writes an empty element with just the normal attribute; the caller must append the
        /// returned node.
        /// </summary>
        internal bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "AttachedTimeStamp", "http://www.uni.com/U3011/sincro/");

                XmlAttribute oAttrNormal = theXmlDocument.CreateAttribute("sincro", "normal", "http://www.uni.com/U3011/sincro/");
                oAttrNormal.Value = Normal;
                
                //Append Attribute
                theXmlNode.Attributes.Append(oAttrNormal);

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
