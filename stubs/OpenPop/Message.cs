// STAND-IN for OpenPop.NET's MIME message reader, which no registry serves. Only the members the suite
// calls; the MIME parsing is done by MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;
using OpenPop.Mime.Header;

namespace OpenPop.Mime
{
    /// <summary>A whole message: its raw bytes, its headers and its body as a tree of parts.</summary>
    public class Message
    {
        /// <summary>The message as it came from the server.</summary>
        public byte[] RawMessage { get; private set; }

        /// <summary>The message headers.</summary>
        public MessageHeader Headers { get; private set; }

        /// <summary>The body: the root part.</summary>
        public MessagePart MessagePart { get; private set; }

        /// <summary>Parses a message from its raw bytes.</summary>
        public Message(byte[] theRawMessage)
        {
            RawMessage = theRawMessage;
            MimeMessage aMessage;
            using (MemoryStream aStream = new MemoryStream(theRawMessage))
                aMessage = MimeMessage.Load(aStream);
            Headers = new MessageHeader(aMessage.Headers);
            MessagePart = new MessagePart(aMessage.Body);
        }

        /// <summary>The first text/plain part that is not an attachment, or null.</summary>
        public MessagePart FindFirstPlainTextVersion()
        {
            return FindFirst(MessagePart, "text/plain");
        }

        /// <summary>The first text/html part that is not an attachment, or null.</summary>
        public MessagePart FindFirstHtmlVersion()
        {
            return FindFirst(MessagePart, "text/html");
        }

        /// <summary>Every attachment of the message, in document order.</summary>
        public List<MessagePart> FindAllAttachments()
        {
            List<MessagePart> aAttachments = new List<MessagePart>();
            CollectAttachments(MessagePart, aAttachments);
            return aAttachments;
        }

        private static MessagePart FindFirst(MessagePart thePart, string theMediaType)
        {
            if (thePart == null)
                return null;
            if (thePart.IsMultiPart)
            {
                foreach (MessagePart aChild in thePart.MessageParts)
                {
                    MessagePart aFound = FindFirst(aChild, theMediaType);
                    if (aFound != null)
                        return aFound;
                }
                return null;
            }
            if (!thePart.IsAttachment && string.Equals(thePart.ContentType.MediaType, theMediaType, StringComparison.OrdinalIgnoreCase))
                return thePart;
            return null;
        }

        private static void CollectAttachments(MessagePart thePart, List<MessagePart> theAttachments)
        {
            if (thePart == null)
                return;
            if (thePart.IsMultiPart)
            {
                foreach (MessagePart aChild in thePart.MessageParts)
                    CollectAttachments(aChild, theAttachments);
            }
            else if (thePart.IsAttachment)
            {
                theAttachments.Add(thePart);
            }
        }
    }

    /// <summary>One part of a message body: a multipart holding other parts, or a leaf with content.</summary>
    public class MessagePart
    {
        private readonly MimeEntity ourEntity;

        /// <summary>The Content-Type of the part.</summary>
        public System.Net.Mime.ContentType ContentType { get; private set; }

        /// <summary>The Content-Disposition of the part, or null when it has none.</summary>
        public System.Net.Mime.ContentDisposition ContentDisposition { get; private set; }

        /// <summary>The parts of a multipart (empty for a leaf).</summary>
        public List<MessagePart> MessageParts { get; private set; }

        /// <summary>The decoded content of a leaf (empty for a multipart).</summary>
        public byte[] Body { get; private set; }

        /// <summary>True when the part holds other parts.</summary>
        public bool IsMultiPart
        {
            get { return ourEntity is Multipart; }
        }

        /// <summary>True when the part is text (text/*) or a message/* part.</summary>
        public bool IsText
        {
            get
            {
                string aMediaType = ContentType.MediaType.ToLowerInvariant();
                return aMediaType.StartsWith("text/") || aMediaType.StartsWith("message/");
            }
        }

        /// <summary>
        /// True for a leaf that is not text, or whose disposition is not inline.
        /// </summary>
        public bool IsAttachment
        {
            get { return !IsMultiPart && (!IsText || (ContentDisposition != null && !ContentDisposition.Inline)); }
        }

        /// <summary>The file name of the part (from its disposition or type), "(no name)" when it has none.</summary>
        public string FileName { get; private set; }

        internal MessagePart(MimeEntity theEntity)
        {
            ourEntity = theEntity;
            ContentType = new System.Net.Mime.ContentType(theEntity.ContentType.MimeType);
            if (theEntity.ContentType.Charset != null)
                ContentType.CharSet = theEntity.ContentType.Charset;
            if (theEntity.ContentDisposition != null)
                ContentDisposition = new System.Net.Mime.ContentDisposition { Inline = theEntity.ContentDisposition.IsAttachment == false };
            MessageParts = new List<MessagePart>();
            Body = new byte[0];
            FileName = "(no name)";

            Multipart aMultipart = theEntity as Multipart;
            if (aMultipart != null)
            {
                foreach (MimeEntity aChild in aMultipart)
                    MessageParts.Add(new MessagePart(aChild));
                return;
            }

            MimePart aPart = theEntity as MimePart;
            if (aPart != null)
            {
                if (aPart.FileName != null)
                    FileName = aPart.FileName;
                if (aPart.Content != null)
                {
                    using (MemoryStream aStream = new MemoryStream())
                    {
                        aPart.Content.DecodeTo(aStream);
                        Body = aStream.ToArray();
                    }
                }
                return;
            }

            MimeKit.MessagePart aRfc822 = theEntity as MimeKit.MessagePart;
            if (aRfc822 != null && aRfc822.Message != null)
            {
                using (MemoryStream aStream = new MemoryStream())
                {
                    aRfc822.Message.WriteTo(aStream);
                    Body = aStream.ToArray();
                }
            }
        }

        /// <summary>The body as text, decoded with the charset of the part (UTF-8 when it names none or an unknown one).</summary>
        public string GetBodyAsText()
        {
            Encoding aEncoding = Encoding.UTF8;
            if (ContentType.CharSet != null)
            {
                try
                {
                    aEncoding = Encoding.GetEncoding(ContentType.CharSet);
                }
                catch (ArgumentException)
                {
                    aEncoding = Encoding.UTF8;
                }
            }
            return aEncoding.GetString(Body);
        }
    }
}
