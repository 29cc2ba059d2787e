/*
 * Error value of two kinds: one backed by an exception, and one carrying plain text for a logical
 * violation. Message returns the exception's text when an exception is present, and the stored
 * text otherwise. Building from an ErrorMessageException unwraps the ErrorMessage inside it, so
 * wrapping and unwrapping yield the same fields.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class ErrorMessage
    {
        // Nested Types
        public enum ErrorMessageTypes
        {
            Exception = 0,
            LogicalViolation = 1
        }

        // Private Data
        private ErrorMessageTypes ourErrorMessageType;
        private Exception ourException;
        private String ourMessage;

        // Constructors
        public ErrorMessage(Exception theException)
        {
            // Copies kind, exception and text from the wrapped message rather than keeping the
            // wrapper.
            if (theException is ErrorMessageException)
            {
                ErrorMessage aMessage = ((ErrorMessageException)theException).ErrorMessage;
                ourErrorMessageType = aMessage.ErrorMessageType;
                ourException = aMessage.Exception;
                ourMessage = aMessage.Message;
            }
            else
            {
                // Any other exception, null included, gives kind Exception with no text, so
                // Message is that exception's message or null.
                ourErrorMessageType = ErrorMessageTypes.Exception;
                ourException = theException;
            }
        }

        public ErrorMessage(String theMessage)
        {
            // Kind Exception but no exception object, so Message falls through to this text.
            ourErrorMessageType = ErrorMessageTypes.Exception;
            ourMessage = theMessage;
        }

        public ErrorMessage(String theMessage, ErrorMessageTypes theErrorMessageType)
        {
            ourErrorMessageType = theErrorMessageType;
            ourMessage = theMessage;
        }

        // Public Properties
        public ErrorMessageTypes ErrorMessageType
        {
            get
            {
                return ourErrorMessageType;
            }
        }

        public Exception Exception
        {
            get
            {
                return ourException;
            }
        }

        public String Message
        {
            get
            {
                // new ErrorMessage("Disk full").Message is "Disk full"; new ErrorMessage(new
                // IOException("x")).Message is "x".
                if (ourErrorMessageType == ErrorMessageTypes.Exception && ourException != null)
                {
                    return ourException.Message;
                }
                else
                {
                    return ourMessage;
                }
            }
        }
    }
}
