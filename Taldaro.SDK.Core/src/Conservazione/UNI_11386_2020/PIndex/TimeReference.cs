/*
 * Wraps one time value, either a TimeStamp or a TimeInfo held through the ITime interface, and
 * maps it to and from a sincro:TimeReference element of the v2 namespace. Create picks the first
 * recognised child and passes it to that type's Create. CreateNode checks the runtime type of
 * Time, calls the matching CreateNode and appends the result as the single child.
 */
using System;
using System.Xml;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    public class TimeReference
    { 
        /// <summary>
        /// CreateNode writes only TimeStamp and TimeInfo values; any other ITime, or null, gives an
        /// empty element.
        /// </summary>
        private ITime ourTime;

        public ITime Time
        {
            get
            {
                return ourTime;
            }

            set
            {
                ourTime = value;
            }
        }


        public static bool Create(XmlNode theXmlNode, out TimeReference theTimeReference, out string theErrorMessage)
        {
            try
            {
                //create TimeReference
                theErrorMessage = null;
                theTimeReference = new TimeReference();

                //-----------ChildNodes-----    
                XmlNodeList lstNodes = theXmlNode.ChildNodes;

                XmlNode oNodeTimeStamp = null;
                XmlNode oNodeTimeInfo = null;

                // The loop stops at the first TimeStamp or TimeInfo child, so only one is read and
                // any later ones are ignored.
                foreach (XmlNode oNode in lstNodes)
                {
                    if (oNode.Name == "sincro:TimeStamp")
                    {
                        oNodeTimeStamp = oNode;
                        break;
                    } 
                    else if (oNode.Name == "sincro:TimeInfo")
                    {
                        oNodeTimeInfo = oNode;
                        break;
                    }
                }

                ITime Time = null;

                // When neither child is present, Time stays null and the method still returns
                // true.
                if (oNodeTimeStamp != null)
                {
                    TimeStamp TimeStamp = null;
                    if (!TimeStamp.Create(oNodeTimeStamp, out TimeStamp, out theErrorMessage))
                    {
                        theTimeReference = null;
                        return false;
                    }

                    Time = TimeStamp;
                }
                else if (oNodeTimeInfo != null)
                {
                    TimeInfo TimeInfo = null;
                    if (!TimeInfo.Create(oNodeTimeInfo, out TimeInfo, out theErrorMessage))
                    {
                        theTimeReference = null;
                        return false;
                    }

                    Time = TimeInfo;
                }

                theTimeReference.Time = Time;

                return true;
            }
            catch (Exception oEx)
            {
                theErrorMessage = oEx.Message;
                theTimeReference = null;

                return false;
            }
        }


        public bool CreateNode(XmlDocument theXmlDocument, out XmlNode theXmlNode, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theXmlNode = theXmlDocument.CreateElement("sincro", "TimeReference", "http://www.uni.com/U3011/sincro-v2/");

                // Each branch casts Time to its concrete type and appends that type's node as the
                // only child; a failure in the child's CreateNode returns false with its message.
                if (Time is TimeStamp)
                {
                    TimeStamp oTimeStamp = (TimeStamp)Time;

                    XmlNode oNodeTimeStamp = null;
                    if (!oTimeStamp.CreateNode(theXmlDocument, out oNodeTimeStamp, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }

                    theXmlNode.AppendChild(oNodeTimeStamp);
                }
                else if (Time is TimeInfo)
                {
                    TimeInfo oTimeInfo = (TimeInfo)Time;

                    XmlNode oNodeTimeInfo = null;
                    if (!oTimeInfo.CreateNode(theXmlDocument, out oNodeTimeInfo, out theErrorMessage))
                    {
                        theXmlDocument = null;
                        return false;
                    }

                    theXmlNode.AppendChild(oNodeTimeInfo);
                }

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
