namespace Beltevan.SDK.Core {
    using System;

    /// <summary>
    /// Signals an avoidable error condition in which a method is supposed to lift
    ///   a protection-related error.
    /// This exception is very specialized because it's designed to be seamlessly
    ///   processed by the SDK Web Service, in order to produce a business error as
    ///   opposed to a technical one.
    /// The second case means that something's not working as expected, while the
    ///   first, the former one, is always physilogical, because striving to provide
    ///   effective support for paranoiac protection strategies is at the heart of
    ///   Beltevan ERP Platform.
    /// </summary>
    /// <seealso cref="ErrorMessageException" />
    public class NotAuthorizedException : Exception {

        #region CONSTRUCTOR

        /// <summary>
        /// This constructor builds an <see cref="NotAuthorizedException" /> object
        ///   for the requested operation and object.
        /// </summary>
        /// <param name="theOperationCode">The code for the challenged operation.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </param>
        /// <param name="theObjectCode">The code for the involved object.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </param>
        public NotAuthorizedException(string theOperationCode, string theObjectCode) : base(ourCreateMessage(theOperationCode, theObjectCode)) {
            // The codes are stored in private fields with no public accessor shown, so outside
            // this class they can be read only through the message text built by ourCreateMessage.
            ourOperationCode = theOperationCode;
            ourObjectCode = theObjectCode;
        }// Beltevan.SDK.Core.NotAuthorizedException {constructor}


        /// <summary>
        /// This constructor builds an <see cref="NotAuthorizedException" /> object
        ///   that specifies a textual reason for the error, that's an alternative way
        ///   to represent an authorization-related failure that doesn't involve any
        ///   Privileges and Users around.
        /// </summary>
        /// <param name="theErrorText">The reason for the error
        ///   error details.</param>
        public NotAuthorizedException(string theErrorText) : base(theErrorText) {
            // N/A marks an authorization failure given as free text rather than tied to an
            // operation and object code pair.
            ourOperationCode = "N/A";
            ourObjectCode = "N/A";
        }// Beltevan.SDK.Core.NotAuthorizedException {constructor}

        #endregion


        #region DELEGATES

        /// <summary>
        /// This method is an helper that's used internally to build a readable representation
        ///   of the true cause of this error.
        /// </summary>
        /// <param name="theOperationCode">The code for the challenged operation.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </param>
        /// <param name="theObjectCode">The code for the involved object.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </param>
        /// <returns>
        /// A readable representation of the true cause of this error.
        /// </returns>
        private static string ourCreateMessage(string theOperationCode, string theObjectCode) {
            // Example: operation "READ" and object "MSTSYS-PRJ-ERP-SEC-SESS" give
            // "NotAuthorizedException [O:READ; B:MSTSYS-PRJ-ERP-SEC-SESS]". A null code is
            // concatenated as an empty string.
            string eMessage = "NotAuthorizedException [O:" + theOperationCode + "; B:" + theObjectCode + "]";
            return eMessage;
        }// Beltevan.SDK.Core.NotAuthorizedException.ourCreateMessage {delegate}

        #endregion


        #region INSTANCE DATA

        /// <summary>
        /// This container holds the code for the challenged operation.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </summary>
        private string ourOperationCode;

        /// <summary>
        /// This container holds the code for the involved object.
        /// <para>Since this operation failed due to the active Security Context,
        ///   please refer to <see cref="SESS.Validate(String, String)" /> and
        ///   <see cref="SESS.ActiveSession" /> for further details about code
        ///   resolution.</para>
        /// </summary>
        private string ourObjectCode;

        #endregion

    }// Beltevan.SDK.Core.NotAuthorizedException {class}
}// Beltevan.SDK.Core {namespace}
