/*
 * Exception that carries a right code and an object code. The two codes are written under the
 * names RightCode and ObjectCode during serialization and read back from those names. The base
 * constructor gets no message, so Message is the default one.
 */
using System;
using System.Runtime.Serialization;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class NotAuthorizedException : Exception
    {
        private string ourRightCode;
        private string ourObjectCode;

        public NotAuthorizedException(string theRightCode, string theObjectCode) : base()
        {
            ourRightCode = theRightCode;
            ourObjectCode = theObjectCode;
        }

        public string RightCode
        {
            get 
            {
                return ourRightCode;
            }
        }

        public string ObjectCode
        {
            get
            {
                return ourObjectCode;
            }
        }

        protected NotAuthorizedException(SerializationInfo info, StreamingContext context) : base()
        {
            ourRightCode = info.GetValue("RightCode",typeof(string)).ToString();
            ourObjectCode = info.GetValue("ObjectCode", typeof(string)).ToString();
        }

        /// <summary>
        /// Only the two codes are written. The protected constructor reads them back by the same
        /// names and calls ToString on each value.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RightCode", ourRightCode);
            info.AddValue("ObjectCode", ourObjectCode);
        }
    }
}
