/*
 * Lets an ErrorMessage be thrown and cross binary serialization, through a custom GetObjectData
 * and a matching protected constructor. ErrorMessage's exception constructor unwraps this type
 * again.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    #region class ErrorMessageException
    [Serializable]
    public class ErrorMessageException : Exception
    {
        #region Constructors
        /// <summary>
        /// The base Exception is built with no arguments, so Exception.Message is the default text,
        /// not ErrorMessage.Message.
        /// </summary>
        public ErrorMessageException(ErrorMessage theErrorMessage)
        {
            ErrorMessage = theErrorMessage;
        }
        #endregion

        #region Public Properties
        public ErrorMessage ErrorMessage
        {
            get;
            set;
        }
        #endregion

        #region GetObjectData()
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only the type and one payload are written: the text for LogicalViolation, the
            // exception otherwise (one made of the text when there is none, so the text is not lost).
            // These keys must match the reading constructor below.
            info.AddValue("ErrorMessageType", ErrorMessage.ErrorMessageType, typeof(ErrorMessage.ErrorMessageTypes));

            if (this.ErrorMessage.ErrorMessageType == ErrorMessage.ErrorMessageTypes.LogicalViolation)
            {
                info.AddValue("ErrorMessageMessage", ErrorMessage.Message, typeof(String));
            }
            else
            {
                info.AddValue("ErrorMessageException", this.ErrorMessage.Exception ?? new Exception(this.ErrorMessage.Message), typeof(Exception));
            }
        }
        #endregion

        #region Protected Constructors
        /// <summary>
        /// Reads the type key first, then the one payload key written for that type.
        /// </summary>
        protected ErrorMessageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if ((ErrorMessage.ErrorMessageTypes)info.GetValue("ErrorMessageType", typeof(ErrorMessage.ErrorMessageTypes)) == ErrorMessage.ErrorMessageTypes.LogicalViolation)
            {
                // Only the text is restored, through ErrorMessage's single-argument string
                // constructor.
                this.ErrorMessage = new ErrorMessage(info.GetValue("ErrorMessageMessage", typeof(String)).ToString());
            }
            else
            {
                // If the stored exception is itself an ErrorMessageException, that constructor
                // unwraps it again.
                this.ErrorMessage = new ErrorMessage((Exception)info.GetValue("ErrorMessageException", typeof(Exception)));
            }
        }
        #endregion
    }
    #endregion
}
