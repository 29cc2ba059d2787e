/*
 * Exception signalling that a requested API item was not found; it is serializable and adds no
 * data to its base type.
 */
using System;
using System.Runtime.Serialization;

namespace Beltevan.SDK.Core.Platform.API {
    [Serializable]
    public class APINotFoundException : APIExceptionBase {

        public APINotFoundException() {
        }

        protected APINotFoundException(SerializationInfo info, StreamingContext context) {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
        }

    }
}
