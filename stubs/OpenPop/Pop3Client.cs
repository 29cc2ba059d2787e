// STAND-IN for OpenPop.NET's POP3 client, which no registry serves. Only the members the suite calls;
// the POP3 protocol work is done by MailKit's Pop3Client. Message numbers are 1-based, as in OpenPop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using MailKit.Security;
using OpenPop.Mime;
using OpenPop.Mime.Header;

namespace OpenPop.Pop3
{
    /// <summary>How the client logs in.</summary>
    public enum AuthenticationMethod
    {
        /// <summary>The best method the server offers, from the user name and password.</summary>
        Auto,
        /// <summary>USER and PASS commands.</summary>
        UsernameAndPassword,
        /// <summary>APOP command.</summary>
        Apop
    }

    /// <summary>One message on the server: its 1-based number and its unique identifier (UIDL).</summary>
    public class MessageInfo
    {
        /// <summary>1-based message number on the server, valid for this session.</summary>
        public int Number { get; private set; }

        /// <summary>Unique identifier the server gives the message (UIDL).</summary>
        public string Identifier { get; private set; }

        /// <summary>Size of the message in bytes.</summary>
        public int Size { get; private set; }

        /// <summary>Builds the information of one message.</summary>
        public MessageInfo(int theNumber, string theIdentifier, int theSize)
        {
            Number = theNumber;
            Identifier = theIdentifier;
            Size = theSize;
        }
    }

    /// <summary>POP3 client: connect, authenticate, read messages, disconnect.</summary>
    public class Pop3Client : IDisposable
    {
        private readonly MailKit.Net.Pop3.Pop3Client ourClient = new MailKit.Net.Pop3.Pop3Client();

        /// <summary>True while connected to a server.</summary>
        public bool Connected
        {
            get { return ourClient.IsConnected; }
        }

        /// <summary>
        /// Connects to the server; with theUseSsl the connection is TLS from the start, and the server certificate is
        /// checked by theCertificateValidator (null: the default check).
        /// </summary>
        public void Connect(string theHostname, int thePort, bool theUseSsl, int theReceiveTimeout, int theSendTimeout, RemoteCertificateValidationCallback theCertificateValidator)
        {
            // MailKit has one timeout for both directions: the longer of the two is taken.
            ourClient.Timeout = Math.Max(theReceiveTimeout, theSendTimeout);
            ourClient.ServerCertificateValidationCallback = theCertificateValidator;
            ourClient.Connect(theHostname, thePort, theUseSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        /// <summary>Logs in with the user name and password by the given method.</summary>
        public void Authenticate(string theUsername, string thePassword, AuthenticationMethod theAuthenticationMethod)
        {
            if (theAuthenticationMethod == AuthenticationMethod.UsernameAndPassword)
            {
                // USER/PASS only: take out the SASL and APOP ways MailKit would try first.
                ourClient.AuthenticationMechanisms.Clear();
                ourClient.Capabilities &= ~MailKit.Net.Pop3.Pop3Capabilities.Apop;
            }
            else if (theAuthenticationMethod == AuthenticationMethod.Apop && (ourClient.Capabilities & MailKit.Net.Pop3.Pop3Capabilities.Apop) == 0)
            {
                throw new NotSupportedException("The server does not support APOP");
            }
            ourClient.Authenticate(theUsername, thePassword);
        }

        /// <summary>Number of messages in the mailbox.</summary>
        public int GetMessageCount()
        {
            return ourClient.Count;
        }

        /// <summary>Number, identifier and size of every message in the mailbox.</summary>
        public List<MessageInfo> GetMessageInfos()
        {
            IList<string> aUids = ourClient.GetMessageUids();
            IList<int> aSizes = ourClient.GetMessageSizes();
            List<MessageInfo> aInfos = new List<MessageInfo>();
            for (int i = 0; i < aUids.Count; i++)
                aInfos.Add(new MessageInfo(i + 1, aUids[i], aSizes[i]));
            return aInfos;
        }

        /// <summary>Headers of the message with the given 1-based number (TOP command).</summary>
        public MessageHeader GetMessageHeaders(int theMessageNumber)
        {
            using (Stream aStream = ourClient.GetStream(theMessageNumber - 1, true))
                return new MessageHeader(MimeKit.HeaderList.Load(aStream));
        }

        /// <summary>The whole message with the given 1-based number (RETR command).</summary>
        public Message GetMessage(int theMessageNumber)
        {
            using (Stream aStream = ourClient.GetStream(theMessageNumber - 1))
            using (MemoryStream aBuffer = new MemoryStream())
            {
                aStream.CopyTo(aBuffer);
                return new Message(aBuffer.ToArray());
            }
        }

        /// <summary>Ends the session (QUIT) and closes the connection.</summary>
        public void Disconnect()
        {
            if (ourClient.IsConnected)
                ourClient.Disconnect(true);
        }

        /// <summary>Disconnects and frees the connection.</summary>
        public void Dispose()
        {
            Disconnect();
            ourClient.Dispose();
        }
    }
}
