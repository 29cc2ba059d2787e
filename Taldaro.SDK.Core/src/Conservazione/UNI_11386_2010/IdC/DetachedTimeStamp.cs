/*
 * Reads and writes a sincro:DetachedTimeStamp element, one of the ITime kinds. Its text holds the
 * time stamp value, and its normal, encoding and format attributes describe it. Create copies the
 * text and the three attributes into string properties without interpreting them, and CreateNode
 * writes them back in the same shape.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    public class DetachedTimeStamp : ITime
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
        /// All three attributes are required: a missing one makes its Value read throw, so the
        /// method returns false and no partly filled object escapes. Values are stored as raw
        /// strings with no date or encoding check.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out DetachedTimeStamp theDetachedTimeStamp, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDetachedTimeStamp = new DetachedTimeStamp();

                string strValue = theXmlNode.InnerText;
                string strNormal = theXmlNode.Attributes["sincro:normal"].Value;
                string strEncoding = theXmlNode.Attributes["sincro:encoding"].Value;
                string strFormat = theXmlNode.Attributes["sincro:format"].Value;


                theDetachedTimeStamp.Value = strValue;
                theDetachedTimeStamp.Normal = strNormal;
                theDetachedTimeStamp.Encoding = strEncoding;
                theDetachedTimeStamp.Format = strFormat;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theDetachedTimeStamp = null;

                return false;
            }
        }


        /// <summary>
        /// Always appends normal, encoding and format in that order and then sets the text, giving
        /// the layout that Create expects.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "DetachedTimeStamp", "http://www.uni.com/U3011/sincro/");

                XmlAttribute oAttrNormal = theXmlDocument.CreateAttribute("sincro", "normal", "http://www.uni.com/U3011/sincro/");
                oAttrNormal.Value = Normal;

                XmlAttribute oAttrEncoding = theXmlDocument.CreateAttribute("sincro", "encoding", "http://www.uni.com/U3011/sincro/");
                oAttrEncoding.Value = Encoding;

                XmlAttribute oAttrFormat = theXmlDocument.CreateAttribute("sincro", "format", "http://www.uni.com/U3011/sincro/");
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
