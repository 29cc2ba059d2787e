// STAND-IN for OpenPop.NET's message headers, which no registry serves. Only the members the suite calls;
// header values are decoded by MimeKit. Dates are in UTC, as in OpenPop.
using System;
using System.Collections.Generic;
using System.Net.Mail;
using MimeKit;
using MimeKit.Utils;

namespace OpenPop.Mime.Header
{
    /// <summary>A mail address from a header.</summary>
    public class RfcMailAddress
    {
        /// <summary>The address (user@domain), empty when the header holds none.</summary>
        public string Address { get; private set; }

        /// <summary>The display name, empty when there is none.</summary>
        public string DisplayName { get; private set; }

        /// <summary>Builds the address from its parts.</summary>
        public RfcMailAddress(string theAddress, string theDisplayName)
        {
            Address = theAddress ?? "";
            DisplayName = theDisplayName ?? "";
        }
    }

    /// <summary>One Received header: the date it was stamped.</summary>
    public class Received
    {
        /// <summary>The date after the last ';' of the header, in UTC (DateTime.MinValue when it cannot be read).</summary>
        public DateTime Date { get; private set; }

        /// <summary>The header value as it stands.</summary>
        public string Raw { get; private set; }

        /// <summary>Reads a Received header value.</summary>
        public Received(string theValue)
        {
            Raw = theValue;
            Date = DateTime.MinValue;
            int aSemicolon = theValue.LastIndexOf(';');
            DateTimeOffset aDate;
            if (aSemicolon >= 0 && DateUtils.TryParse(theValue.Substring(aSemicolon + 1).Trim(), out aDate))
                Date = aDate.UtcDateTime;
        }
    }

    /// <summary>The headers of a message.</summary>
    public class MessageHeader
    {
        /// <summary>The decoded Subject, empty when absent.</summary>
        public string Subject { get; private set; }

        /// <summary>The first address of From, null when absent.</summary>
        public RfcMailAddress From { get; private set; }

        /// <summary>The Date header in UTC (DateTime.MinValue when absent or unreadable).</summary>
        public DateTime DateSent { get; private set; }

        /// <summary>The Message-ID without angle brackets, null when absent.</summary>
        public string MessageId { get; private set; }

        /// <summary>From the Importance header, else from X-Priority; Normal when neither says otherwise.</summary>
        public MailPriority Importance { get; private set; }

        /// <summary>The Received headers, topmost (latest hop) first.</summary>
        public List<Received> Received { get; private set; }

        /// <summary>Reads the headers of a message.</summary>
        public MessageHeader(HeaderList theHeaders)
        {
            Subject = theHeaders[HeaderId.Subject] ?? "";

            string aFrom = theHeaders[HeaderId.From];
            InternetAddressList aAddresses;
            if (aFrom != null && InternetAddressList.TryParse(aFrom, out aAddresses))
            {
                foreach (MailboxAddress aMailbox in aAddresses.Mailboxes)
                {
                    From = new RfcMailAddress(aMailbox.Address, aMailbox.Name);
                    break;
                }
            }

            DateSent = DateTime.MinValue;
            DateTimeOffset aDate;
            string aDateValue = theHeaders[HeaderId.Date];
            if (aDateValue != null && DateUtils.TryParse(aDateValue, out aDate))
                DateSent = aDate.UtcDateTime;

            string aMessageId = theHeaders[HeaderId.MessageId];
            if (aMessageId != null)
                MessageId = aMessageId.Trim().TrimStart('<').TrimEnd('>');

            Importance = MailPriority.Normal;
            string aImportance = theHeaders[HeaderId.Importance];
            string aPriority = theHeaders[HeaderId.XPriority];
            if (aImportance != null)
            {
                string aValue = aImportance.Trim().ToLowerInvariant();
                if (aValue == "high")
                    Importance = MailPriority.High;
                else if (aValue == "low")
                    Importance = MailPriority.Low;
            }
            else if (aPriority != null && aPriority.Trim().Length > 0)
            {
                char aLevel = aPriority.Trim()[0];
                if (aLevel == '1' || aLevel == '2')
                    Importance = MailPriority.High;
                else if (aLevel == '4' || aLevel == '5')
                    Importance = MailPriority.Low;
            }

            Received = new List<Received>();
            foreach (MimeKit.Header aHeader in theHeaders)
            {
                if (aHeader.Id == HeaderId.Received)
                    Received.Add(new Received(aHeader.Value));
            }
        }
    }
}
