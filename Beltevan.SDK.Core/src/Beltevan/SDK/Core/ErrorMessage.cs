namespace Beltevan.SDK.Core {
    using Platform.Data;
    using System;

    /// <summary>
    /// This class encapsulates a flexible, convenient and standard way to indicate
    ///   an error or an exegetic (logically incorrect) operation. Many methods of
    ///   the SDK use instances of this class to describe erroneous situations.
    /// The types and usage of this class reflect the usual categories of errors in
    ///   typical applications that communicate to peers that in turn leverage such
    ///   a middleware.
    /// </summary>
    [Serializable]
    public sealed class ErrorMessage
    {

        #region CONSTRUCTOR

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theExceptionMessage">The Exception object that raised the error.</param>
        /// <param name="theErrorMessageType">The message category for this error message.</param>
        /// <param name="theBoundData">Any opaque piece of data that could be needed by the
        /// component that handles the error message.</param>
        public ErrorMessage(Exception theExceptionMessage, ErrorMessageTypes theErrorMessageType, object theBoundData) {
            // Only the exception's Message text is kept; its type, stack trace and inner
            // exceptions are not carried over. A null exception makes this line throw
            // NullReferenceException.
            ourDescription = theExceptionMessage.Message;
            ourErrorType = theErrorMessageType;
            ourBoundData = theBoundData;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theDescription">The readable description for this error message.</param>
        /// <param name="theErrorMessageType">The message category for this error message.</param>
        public ErrorMessage(string theDescription, ErrorMessageTypes theErrorMessageType) {
            // The description is stored as given, so null or empty text is kept and returned by
            // Description.
            ourDescription = theDescription;
            ourErrorType = theErrorMessageType;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theDescription">The readable description for this error message.</param>
        public ErrorMessage(string theDescription) {
            ourDescription = theDescription;
            // With no category given the message is filed as Unknown; the ErrorType setter can
            // reclassify it later.
            ourErrorType = ErrorMessageTypes.Unknown;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theExceptionMessage">The Exception object that raised the error.</param>
        /// <param name="theErrorMessageType">The message category for this error message.</param>
        public ErrorMessage(Exception theExceptionMessage, ErrorMessageTypes theErrorMessageType) {
            // Only the Message text of the exception is kept, and BoundData stays null for this
            // overload.
            ourDescription = theExceptionMessage.Message;
            ourErrorType = theErrorMessageType;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theExceptionMessage">The Exception object that raised the error.</param>
        public ErrorMessage(Exception theExceptionMessage) {
            // This overload assigns the Unknown category and leaves BoundData null; a null
            // exception throws here.
            ourDescription = theExceptionMessage.Message;
            ourErrorType = ErrorMessageTypes.Unknown;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theBoundEntityActionResult">The result of a Bound Entity action.</param>
        public ErrorMessage(BoundEntity.UpdateResult theBoundEntityActionResult) {
            // The result value is not inspected: every UpdateResult, Success included, yields the
            // same fixed text and the ValidationError category.
            ourDescription = "DB Record or Document not saved";
            ourErrorType = ErrorMessageTypes.ValidationError;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessage"/> object in accordance with
        /// the provided input.
        /// </summary>
        /// <param name="theBoundEntityActionResult">The result of a Bound Entity action.</param>
        public ErrorMessage(BoundEntity.CreateResult theBoundEntityActionResult) {
            // As with the UpdateResult overload, the CreateResult value is ignored and the text
            // and category are always the same.
            ourDescription = "DB Record or Document not saved";
            ourErrorType = ErrorMessageTypes.ValidationError;
        }// Beltevan.SDK.Core.ErrorMessage {constructor}

        #endregion


        #region EXTERNAL INTERFACE

        /// <summary>
        /// This property returns the readable description for
        /// the error.
        /// </summary>
        public string Description {
            get { return ourDescription; }
        }// Beltevan.SDK.Core.ErrorMessage.Description {readonly property}

        /// <summary>
        /// This property returns or sets the category for the error message.
        /// </summary>
        public ErrorMessageTypes ErrorType {
            get { return ourErrorType; }
            // The category is the only mutable member, so a handler can reclassify a message after
            // it is built while the description stays fixed.
            set { ourErrorType = value; }
        }// Beltevan.SDK.Core.ErrorMessage.ErrorType {property}

        /// <summary>
        /// This property returns an opaque piece of data that can be useful
        /// to the component that will handle the error message.
        /// </summary>
        public object BoundData {
            // Only the constructor taking bound data sets this; every other overload leaves it
            // null, so callers must allow for null.
            get { return ourBoundData; }
        }// Beltevan.SDK.Core.ErrorMessage.BoundData {readonly property}

        #endregion


        #region INSTANCE DATA

        /// <summary>
        /// This container holds the readable description for the
        /// underlying error.
        /// </summary>
        private string ourDescription;

        /// <summary>
        /// This container holds the category of the error message.
        /// </summary>
        private ErrorMessageTypes ourErrorType;

        /// <summary>
        /// This container holds an opaque piece of data that can be
        /// useful to the component that will handle the error message.
        /// </summary>
        private object ourBoundData = null;

        #endregion


        #region EMBEDDED TYPES

        /// <summary>
        /// This enumeration shows the spectrum of possible error categories.
        /// </summary>
        public enum ErrorMessageTypes {
            /// <summary>
            /// Unknown is the first member and so the default value of the enum; the constructors
            /// without a category use it explicitly.
            /// </summary>
            Unknown,
            TechnicalError,
            LogicalViolation,
            NotAuthorizedError,
            ValidationError,
            /// <summary>
            /// Members carry implicit values from 0 up, so adding or reordering members changes the
            /// numbers any stored or serialized values depend on.
            /// </summary>
            BusinessError
        }// Beltevan.SDK.Core.ErrorMessage.ErrorMessageTypes {embedded type}

        #endregion

    }// Beltevan.SDK.Core.ErrorMessage {class}
}// Beltevan.SDK.Core {namespace}
