/*
 * Parses SdI notification messages into RicevutaConsegna and MancataConsegna, and checks that a
 * delivery receipt with no recipient is refused with its exact message. Load builds each message
 * from the shared Head fields plus a per-test body, under the root name it is given.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Taldaro.SDK.Core.Fattura_PA.V_1_2;
using Xunit;

namespace Enterprise.Tests.SDK002
{
    public class SdiNotificationTests
    {
        /// <summary>
        /// The fields that every notification here shares; each test appends only the elements
        /// specific to its message type.
        /// </summary>
        const string Head = "<IdentificativoSdI>4711</IdentificativoSdI><NomeFile>IT01234567890_00001.xml</NomeFile><Hash>ab12</Hash><DataOraRicezione>2024-03-15T10:00:00</DataOraRicezione>";

        static XmlDocument Load(string theRoot, string theBody)
        {
            var aXml = new XmlDocument();
            // The root carries the ns3 prefix bound to the messages namespace, while the
            // unprefixed child elements have no namespace. The parsers are therefore fed a
            // qualified root with plain children.
            aXml.LoadXml("<ns3:" + theRoot + " xmlns:ns3=\"http://www.fatturapa.gov.it/sdi/messaggi/v1.0\" versione=\"1.0\">" + Head + theBody + "</ns3:" + theRoot + ">");
            return aXml;
        }

        public SdiNotificationTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        [Fact]
        public void DeliveryReceiptIsParsed()
        {
            var aReceipt = new RicevutaConsegna();
            Assert.True(aReceipt.GetRicevutaConsegnaFromXml(Load("RicevutaConsegna", "<DataOraConsegna>2024-03-15T10:05:00</DataOraConsegna><Destinatario><Codice>ABC1234</Codice><Descrizione>Rossi</Descrizione></Destinatario><MessageId>99</MessageId>"), out string anError), anError);
            Assert.Equal(("4711", "IT01234567890_00001.xml", "ABC1234", "Rossi", "99"), (aReceipt.IdentificativoSdI, aReceipt.NomeFile, aReceipt.DestinatarioCodice, aReceipt.DestinatarioDescrizione, aReceipt.MessageId));
            Assert.Equal(new DateTime(2024, 3, 15, 10, 5, 0), aReceipt.DataOraConsegna);
        }

        [Fact]
        public void FailedDeliveryNoticeIsParsed()
        {
            var aNotice = new MancataConsegna();
            Assert.True(aNotice.GetMancataConsegnaFromXml(Load("NotificaMancataConsegna", "<DataMessaADisposizione>2024-03-17T09:00:00</DataMessaADisposizione><Descrizione>Casella piena</Descrizione><MessageId>100</MessageId><Note>n</Note>"), out string anError), anError);
            Assert.Equal(("4711", "Casella piena", "100", "n"), (aNotice.IdentificativoSdI, aNotice.Descrizione, aNotice.MessageId, aNotice.Note));
            Assert.Equal(new DateTime(2024, 3, 17, 9, 0, 0), aNotice.DataMessaADisposizione);
        }

        [Fact]
        public void ReceiptWithoutRecipientIsRefused()
        {
            // The body lacks Destinatario, so the recipient code is missing. The error is compared
            // in full, so any change to its wording fails this test.
            Assert.False(new RicevutaConsegna().GetRicevutaConsegnaFromXml(Load("RicevutaConsegna", "<DataOraConsegna>2024-03-15T10:05:00</DataOraConsegna><MessageId>99</MessageId>"), out string anError));
            Assert.Equal("Valore 'Codice Destinatario' mancante (Dopo checkpoint 6)", anError);
        }
    }
}
