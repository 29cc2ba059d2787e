/*
 * Exception signalling that an API caller is not authorized; it is serializable and carries
 * nothing beyond its base exception type.
 */
using System;
using System.Runtime.Serialization;

namespace Beltevan.SDK.Core.Platform.API {
    [Serializable]
    public class APINotAuthorizedException : APIExceptionBase {

        public APINotAuthorizedException() {
        }

        protected APINotAuthorizedException(SerializationInfo info, StreamingContext context) {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        }

    }
}
