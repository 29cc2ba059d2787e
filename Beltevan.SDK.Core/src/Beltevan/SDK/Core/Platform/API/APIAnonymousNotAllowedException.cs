/*
 * Exception signalling that an API call is not allowed for anonymous callers; it is serializable
 * and adds no message or data.
 */
using System;
using System.Runtime.Serialization;

namespace Beltevan.SDK.Core.Platform.API {
    [Serializable]
    public class APIAnonymousNotAllowedException : APIExceptionBase {

        public APIAnonymousNotAllowedException() {
        }

        protected APIAnonymousNotAllowedException(SerializationInfo info, StreamingContext context) {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        }

    }
}
