namespace Beltevan.SDK.Core {
    using System;

    /// <summary>
    /// This class represents the ideal companion of <see cref="ErrorMessage"/> class.
    /// An <see cref="ErrorMessageException"/> associates a distilled instance of the current
    ///   .NET Framework exception management with a pregnant error message.
    /// Every time a <see cref="ErrorMessage"/> arises in the middle of a SDK operation,
    ///   it usually determines a failed operation, therefore the shortest logical path
    ///   up to the main method call is terminated immediately by means of an exception.
    /// </summary>
    public class ErrorMessageException : Exception {

        #region CONSTRUCTOR

        /// <summary>
        /// This constructor builds an <see cref="ErrorMessageException" /> object in accordance
        /// with the provided input.
        /// </summary>
        /// <param name="theErrorMessage">The error message object representing the error.
        /// See <see cref = "ErrorMessage" /> for further information about the contents
        /// handled by this class.</param>
        public ErrorMessageException(ErrorMessage theErrorMessage) : base(theErrorMessage.Description) {
            // The base constructor has already read Description, so a null ErrorMessage fails
            // before this line; the Exception message and ErrorMessage.Description start out
            // equal.
            ourErrorMessage = theErrorMessage;
        }// Beltevan.SDK.Core.ErrorMessageException {constructor}

        #endregion


        #region EXTERNAL INTERFACE

        /// <summary>
        /// This property returns the error message that was used to create this
        /// <see cref = "ErrorMessageException" />.
        /// </summary>
        public ErrorMessage ErrorMessage {
            // This gives handlers the category and bound data, which the plain Exception message
            // does not hold.
            get { return ourErrorMessage; }
        }// Beltevan.SDK.Core.ErrorMessageException.ErrorMessage {readonly property}

        #endregion


        #region INSTANCE DATA

        /// <summary>
        /// This container holds the error message that was used to create this
        /// <see cref = "ErrorMessageException" />.
        /// </summary>
        private ErrorMessage ourErrorMessage;

        #endregion


    }// Beltevan.SDK.Core.ErrorMessageException {class}
}// Beltevan.SDK.Core {namespace}
