/*
 * Reads and writes a sincro:TimeStamp element of the v2 namespace, an ITime kind whose text holds
 * the stamp value and whose normal, encoding and format attributes describe it. Both directions
 * copy raw strings without interpreting them and return false with a message on failure.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class TimeStamp : ITime
    {
        private string ourValue;
        private string ourNormal;
        private string ourEncoding;
        private string ourFormat;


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


        ///<remarks/>
        public string Encoding
        {
            get
            {
                return ourEncoding;
            }

            set
            {
                ourEncoding = value;
            }
        }


        ///<remarks/>
        public string Format
        {
            get
            {
                return ourFormat;
            }

            set
            {
                ourFormat = value;
            }
        }


        /// <summary>
        /// All three attributes are required: a missing one makes its Value read throw, and the
        /// catch nulls theTimeStamp and returns false, so a half-filled object never reaches the
        /// caller.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out TimeStamp theTimeStamp, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTimeStamp = new TimeStamp();

                string strValue = theXmlNode.InnerText;
                string strNormal = theXmlNode.Attributes["sincro:normal"].Value;
                string strEncoding = theXmlNode.Attributes["sincro:encoding"].Value;
                string strFormat = theXmlNode.Attributes["sincro:format"].Value;


                theTimeStamp.Value = strValue;
                theTimeStamp.Normal = strNormal;
                theTimeStamp.Encoding = strEncoding;
                theTimeStamp.Format = strFormat;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theTimeStamp = null;

                return false;
            }
        }


        /// <summary>
        /// Always writes the attributes in normal, encoding, format order in the v2 namespace,
        /// followed by the text, matching what Create reads.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "TimeStamp", "http://www.uni.com/U3011/sincro-v2/");

                XmlAttribute oAttrNormal = theXmlDocument.CreateAttribute("sincro", "normal", "http://www.uni.com/U3011/sincro-v2/");
                oAttrNormal.Value = Normal;

                XmlAttribute oAttrEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro-v2/");
                oAttrEncoding.Value = Encoding;

                XmlAttribute oAttrFormat = theXmlDocument.CreateAttribute("sincro", "format", "http://www.uni.com/U3011/sincro-v2/");
                oAttrFormat.Value = Format;


                theXmlNode.Attributes.Append(oAttrNormal);
                theXmlNode.Attributes.Append(oAttrEncoding);
                theXmlNode.Attributes.Append(oAttrFormat);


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
