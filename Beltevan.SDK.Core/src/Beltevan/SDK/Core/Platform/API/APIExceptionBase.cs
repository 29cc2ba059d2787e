/*
 * Serializable common base for the API exception types shown here.
 */
using System;

namespace Beltevan.SDK.Core.Platform.API {
    [Serializable]
    public class APIExceptionBase : Exception {
        public APIExceptionBase() {
        }
    }
}
