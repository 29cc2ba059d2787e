// STAND-IN for the mail servers the suite talks to (an SMTP server named in SYS_SMT_SMTP, a POP3 server named in
// SYS_SMT_APOP), which can't be had here: a small SMTP and POP3 server on 127.0.0.1 doing the real exchange of both
// protocols (no TLS, no authentication asked; any user name and password are taken). Every message the SMTP side
// receives is put, as it came, into the mailbox of each recipient; the POP3 side serves the mailbox of the user name
// signed in (UIDL gives each message a fixed id, DELE removes it at QUIT). Run alone:
//     mono MailStandIn.exe [smtp port, 2525] [pop3 port, 2110]
// or in process: new MailStandIn(smtpPort, pop3Port), Mailbox(address), Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MailStandIn
{
    /// <summary>An SMTP and a POP3 listener on 127.0.0.1 sharing one set of mailboxes.</summary>
    public class MailStandIn
    {
        private readonly TcpListener ourSmtp;
        private readonly TcpListener ourPop3;
        private readonly Dictionary<string, List<KeyValuePair<string, byte[]>>> ourMailboxes = new Dictionary<string, List<KeyValuePair<string, byte[]>>>(StringComparer.OrdinalIgnoreCase);
        private int ourNextId;

        public static void Main(string[] theArgs)
        {
            MailStandIn aServer = new MailStandIn(theArgs.Length > 0 ? int.Parse(theArgs[0]) : 2525, theArgs.Length > 1 ? int.Parse(theArgs[1]) : 2110);
            Console.WriteLine("SMTP on 127.0.0.1:" + aServer.SmtpPort + ", POP3 on 127.0.0.1:" + aServer.Pop3Port + "; Ctrl+C stops");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts both listeners (port 0: any free port).</summary>
        public MailStandIn(int theSmtpPort, int thePop3Port)
        {
            ourSmtp = Listen(theSmtpPort, Smtp);
            ourPop3 = Listen(thePop3Port, Pop3);
        }

        public int SmtpPort { get { return ((IPEndPoint)ourSmtp.LocalEndpoint).Port; } }

        public int Pop3Port { get { return ((IPEndPoint)ourPop3.LocalEndpoint).Port; } }

        /// <summary>The messages (raw) now in the mailbox of the address.</summary>
        public List<byte[]> Mailbox(string theAddress)
        {
            lock (ourMailboxes)
            {
                return GetMailbox(theAddress).ConvertAll(m => m.Value);
            }
        }

        /// <summary>Puts a message (raw) into the mailbox of the address.</summary>
        public void Deliver(string theAddress, byte[] theMessage)
        {
            lock (ourMailboxes)
            {
                GetMailbox(theAddress).Add(new KeyValuePair<string, byte[]>("standin-" + (++ourNextId), theMessage));
            }
        }

        public void Stop()
        {
            ourSmtp.Stop();
            ourPop3.Stop();
        }

        private List<KeyValuePair<string, byte[]>> GetMailbox(string theAddress)
        {
            List<KeyValuePair<string, byte[]>> aMailbox;
            if (!ourMailboxes.TryGetValue(theAddress, out aMailbox))
            {
                ourMailboxes[theAddress] = aMailbox = new List<KeyValuePair<string, byte[]>>();
            }
            return aMailbox;
        }

        private static TcpListener Listen(int thePort, Action<StreamReader, StreamWriter> theSession)
        {
            TcpListener aListener = new TcpListener(IPAddress.Loopback, thePort);
            aListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient aClient = aListener.AcceptTcpClient();
                        new Thread(() =>
                        {
                            using (aClient)
                            using (NetworkStream aStream = aClient.GetStream())
                            {
                                // Latin-1 passes every byte through unchanged.
                                StreamReader aReader = new StreamReader(aStream, Encoding.GetEncoding(28591));
                                StreamWriter aWriter = new StreamWriter(aStream, Encoding.GetEncoding(28591)) { NewLine = "\r\n", AutoFlush = true };
                                try { theSession(aReader, aWriter); } catch (IOException) { }
                            }
                        }) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return aListener;
        }

        private void Smtp(StreamReader theReader, StreamWriter theWriter)
        {
            List<string> aRecipients = new List<string>();
            theWriter.WriteLine("220 127.0.0.1 mail stand-in");
            string aLine;
            while ((aLine = theReader.ReadLine()) != null)
            {
                string aVerb = aLine.Split(' ')[0].ToUpperInvariant();
                // EHLO offers only 8BITMIME, with no STARTTLS or AUTH, so a client that insists on
                // either stops here, unlike with a server set up to offer them.
                if (aVerb == "EHLO") { theWriter.WriteLine("250-127.0.0.1"); theWriter.WriteLine("250 8BITMIME"); }
                else if (aVerb == "HELO" || aVerb == "NOOP") theWriter.WriteLine("250 OK");
                else if (aVerb == "MAIL" || aVerb == "RSET") { aRecipients.Clear(); theWriter.WriteLine("250 OK"); }
                else if (aVerb == "RCPT") { aRecipients.Add(Address(aLine)); theWriter.WriteLine("250 OK"); }
                else if (aVerb == "DATA")
                {
                    theWriter.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    StringBuilder aData = new StringBuilder();
                    while ((aLine = theReader.ReadLine()) != null && aLine != ".")
                    {
                        aData.Append(aLine.StartsWith(".") ? aLine.Substring(1) : aLine).Append("\r\n");
                    }
                    foreach (string aRecipient in aRecipients)
                    {
                        Deliver(aRecipient, Encoding.GetEncoding(28591).GetBytes(aData.ToString()));
                    }
                    aRecipients.Clear();
                    theWriter.WriteLine("250 OK queued");
                }
                else if (aVerb == "QUIT") { theWriter.WriteLine("221 Bye"); return; }
                else theWriter.WriteLine("502 Command not implemented");
            }
        }

        /// <summary>The address inside the angle brackets of MAIL FROM / RCPT TO.</summary>
        private static string Address(string theLine)
        {
            int aStart = theLine.IndexOf('<');
            int anEnd = theLine.IndexOf('>');
            return aStart >= 0 && anEnd > aStart ? theLine.Substring(aStart + 1, anEnd - aStart - 1) : theLine.Substring(theLine.IndexOf(':') + 1).Trim();
        }

        private void Pop3(StreamReader theReader, StreamWriter theWriter)
        {
            string aUser = null;
            List<KeyValuePair<string, byte[]>> aMessages = null;
            HashSet<int> aDeleted = new HashSet<int>();
            // The greeting carries no <timestamp>, so a client cannot use APOP, which a real POP3
            // server offering it announces this way; an APOP command gets -ERR sign in first.
            theWriter.WriteLine("+OK mail stand-in ready");
            string aLine;
            while ((aLine = theReader.ReadLine()) != null)
            {
                string[] aWords = aLine.Split(' ');
                string aVerb = aWords[0].ToUpperInvariant();
                int aNumber = aWords.Length > 1 && int.TryParse(aWords[1], out aNumber) ? aNumber : 0;
                bool aValid = aMessages != null && aNumber >= 1 && aNumber <= aMessages.Count && !aDeleted.Contains(aNumber);
                if (aVerb == "CAPA") { theWriter.WriteLine("+OK"); theWriter.WriteLine("USER"); theWriter.WriteLine("UIDL"); theWriter.WriteLine("TOP"); theWriter.WriteLine("."); }
                else if (aVerb == "USER") { aUser = aLine.Substring(5).Trim(); theWriter.WriteLine("+OK"); }
                else if (aVerb == "PASS" && aUser != null)
                {
                    lock (ourMailboxes)
                    {
                        // The mailbox is copied at PASS, so mail delivered during the session is
                        // not seen, and two sessions on one mailbox are not locked against each
                        // other as a server that locks the maildrop would do.
                        aMessages = new List<KeyValuePair<string, byte[]>>(GetMailbox(aUser));
                    }
                    theWriter.WriteLine("+OK " + aMessages.Count + " messages");
                }
                else if (aMessages == null) theWriter.WriteLine(aVerb == "QUIT" ? "+OK Bye" : "-ERR sign in first");
                else if (aVerb == "STAT")
                {
                    int aCount = 0, aSize = 0;
                    for (int i = 1; i <= aMessages.Count; i++) if (!aDeleted.Contains(i)) { aCount++; aSize += aMessages[i - 1].Value.Length; }
                    theWriter.WriteLine("+OK " + aCount + " " + aSize);
                }
                else if ((aVerb == "LIST" || aVerb == "UIDL") && aWords.Length > 1)
                {
                    theWriter.WriteLine(aValid ? "+OK " + aNumber + " " + (aVerb == "LIST" ? aMessages[aNumber - 1].Value.Length.ToString() : aMessages[aNumber - 1].Key) : "-ERR no such message");
                }
                else if (aVerb == "LIST" || aVerb == "UIDL")
                {
                    theWriter.WriteLine("+OK");
                    for (int i = 1; i <= aMessages.Count; i++) if (!aDeleted.Contains(i)) theWriter.WriteLine(i + " " + (aVerb == "LIST" ? aMessages[i - 1].Value.Length.ToString() : aMessages[i - 1].Key));
                    theWriter.WriteLine(".");
                }
                else if ((aVerb == "RETR" || aVerb == "TOP") && aValid)
                {
                    theWriter.WriteLine("+OK");
                    string aText = Encoding.GetEncoding(28591).GetString(aMessages[aNumber - 1].Value);
                    if (aVerb == "TOP")
                    {
                        int anEnd = aText.IndexOf("\r\n\r\n");
                        aText = anEnd < 0 ? aText : aText.Substring(0, anEnd + 2);
                    }
                    foreach (string aTextLine in aText.TrimEnd('\r', '\n').Split(new[] { "\r\n" }, StringSplitOptions.None))
                    {
                        theWriter.WriteLine(aTextLine.StartsWith(".") ? "." + aTextLine : aTextLine);
                    }
                    theWriter.WriteLine(".");
                }
                else if (aVerb == "DELE" && aValid) { aDeleted.Add(aNumber); theWriter.WriteLine("+OK"); }
                else if (aVerb == "NOOP") theWriter.WriteLine("+OK");
                else if (aVerb == "RSET") { aDeleted.Clear(); theWriter.WriteLine("+OK"); }
                else if (aVerb == "QUIT")
                {
                    lock (ourMailboxes)
                    {
                        foreach (int aDeletedNumber in aDeleted) GetMailbox(aUser).Remove(aMessages[aDeletedNumber - 1]);
                    }
                    theWriter.WriteLine("+OK Bye");
                    return;
                }
                else theWriter.WriteLine("-ERR unknown command or message");
            }
        }
    }
}
