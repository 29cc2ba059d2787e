/*
 * Reads and writes a sincro:TimeInfo element of the v2 namespace, an ITime kind whose text is a
 * time value and whose attachedTimeStamp attribute maps to a bool.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class TimeInfo : ITime
    {
        /// <summary>
        /// True only when the attachedTimeStamp attribute read by Create was exactly 'true'.
        /// </summary>
        private bool ourAttachedTimeStamp;
        private string ourValue;

        public bool AttachedTimeStamp
        {
            get
            {
                return ourAttachedTimeStamp;
            }

            set
            {
                ourAttachedTimeStamp = value;
            }
        }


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


        /// <summary>
        /// The attachedTimeStamp attribute is required; when it is missing, reading Value throws
        /// and the method returns false with a null out value.
        /// </summary>
        public static bool Create(XmlNode theXmlNode, out TimeInfo theTimeInfo, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTimeInfo = new TimeInfo();

                string strValue = theXmlNode.InnerText;
                string strAttachedTimeStamp = theXmlNode.Attributes["sincro:attachedTimeStamp"].Value;


                theTimeInfo.Value = strValue;

                // Any text other than exactly 'true' maps to false, so 'True', '1' and an empty
                // string all read as false.
                theTimeInfo.AttachedTimeStamp = false;
                if (strAttachedTimeStamp == "true")
                {
                    theTimeInfo.AttachedTimeStamp = true;
                }

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theTimeInfo = null;

                return false;
            }
        }


        /// <summary>
        /// Always writes attachedTimeStamp as the lowercase literal 'true' or 'false', which Create
        /// reads back to the same bool.
        /// </summary>
        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "TimeInfo", "http://www.uni.com/U3011/sincro-v2/");

                XmlAttribute oAttrAttachedTimeStamp = theXmlDocument.CreateAttribute("sincro", "attachedTimeStamp", "http://www.uni.com/U3011/sincro-v2/");

                if (AttachedTimeStamp)
                {
                    oAttrAttachedTimeStamp.Value = "true";
                }
                else if (!AttachedTimeStamp)
                {
                    oAttrAttachedTimeStamp.Value = "false";
                }
                theXmlNode.Attributes.Append(oAttrAttachedTimeStamp);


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
