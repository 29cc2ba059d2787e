/*
 * Round-trips a PIndex through XML. Written fills one index in every section it uses: self
 * description, a volume with its group, one file group holding one file with hash, previous hash
 * and embedded metadata, and the submitter, holder, authorized signer and time reference. It then
 * serialises the index with ToXml into a MemoryStream rewound to 0. The tests validate that
 * stream, read it back with PIndex.Create and compare fields. The last test removes a required
 * attribute and expects Create to fail with a null result.
 */
using System.Globalization;
using MemoryStream = System.IO.MemoryStream;
using System.Threading;
using System.Xml;
using Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex;
using Xunit;

namespace Enterprise.Tests.SDK002
{
    public class PIndexTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test runs with the it-IT thread
        /// culture.
        /// </summary>
        public PIndexTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        /// <summary>
        /// theSecondLanguage is left null unless a test passes one, so only the second-language
        /// test sets it.
        /// </summary>
        static MemoryStream Written(string theSecondLanguage = null)
        {
            var anIndex = new PIndex { SecondLanguage = theSecondLanguage };
            anIndex.SelfDescription.ID = new Identifier { ID = "lotto-1" };
            anIndex.SelfDescription.CreatingApplication = new CreatingApplication { Name = "App", Version = "1.0", Producer = "Prod" };
            anIndex.PVolume.ID = new Identifier { ID = "vol-1" };
            anIndex.PVolume.Description = "Volume";
            anIndex.PVolume.PVolumeGroup = new PVolumeGroup { Label = "G000001", Description = "Pacchetto", Identifier = new Identifier { ID = "grp-1" } };
            var aFile = new File { ID = new Identifier { ID = "file-1" }, Path = "file:///Files/a.pdf", Format = "application/pdf", Hash = new Hash { Value = "abcd", HashFunction = "SHA-256" } };
            aFile.PreviousHash = new PreviousHash { Value = "beef", Function = "SHA-256", RelatedPIndex = "lotto-0" };
            // The metadata is embedded as a raw XML string, and the first test checks its inner
            // element after reading it back.
            aFile.MoreInfo = new MoreInfo { XMLSchema = "file:///Supporto/Info.xsd", MetaData = new EmbeddedMetadata { EmbeddedMetadataInfo = "<Info><Nome>a</Nome></Info>" } };
            var aGroup = new FileGroup { ID = new Identifier { ID = "Documenti" }, Description = "Documenti" };
            aGroup.Files.Add(aFile);
            anIndex.FileGroups.Add(aGroup);
            anIndex.Process.Submitter = new Submitter { AgentType = "legal person", AgentName = new AgentName { Name = new FormalName { Value = "Alfa Srl" } } };
            anIndex.Process.Submitter.AgentIDs.Add(new AgentID { Value = "VATIT-01234567890", NameRegistrationAuthority = "Agenzia delle Entrate" });
            anIndex.Process.Submitter.RelevantDocuments.Add(new RelevantDocument { Value = "Manuale.pdf", DocHash = "cafe", HashFunction = "SHA-256" });
            var aHolder = new Holder { AgentType = "legal person", HolderRole = "PreservationManager", AgentName = new AgentName { Name = new FormalName { Value = "Alfa Srl" } } };
            aHolder.AgentIDs.Add(new AgentID { Value = "VATIT-01234567890" });
            aHolder.RelevantDocuments.Add(new RelevantDocument { Value = "Contratto.pdf" });
            anIndex.Process.Holders.Add(aHolder);
            var aSigner = new AuthorizedSigner { AgentType = "natural person", AgentName = new AgentName { Name = new NameAndSurname { FirstName = "Mario", LastName = "Rossi" } } };
            aSigner.AgentIDs.Add(new AgentID { Value = "TINIT-RSSMRA80A01F205X" });
            anIndex.Process.AuthorizedSigners.Add(aSigner);
            anIndex.Process.TimeReference = new TimeReference { Time = new TimeStamp { Value = "MIIB", Normal = "2024-03-15T10:00:00", Encoding = "base64", Format = "RFC3161" } };

            // ToXml reports failure through its return value, and anError becomes the assertion
            // message.
            Assert.True(anIndex.ToXml(out XmlDocument aXml, out string anError), anError);
            var aStream = new MemoryStream();
            aXml.Save(aStream);
            // The stream is rewound so that readers start from the first byte.
            aStream.Position = 0;
            return aStream;
        }

        [Fact]
        public void IndexIsWrittenValidatedAndReadBack()
        {
            MemoryStream aStream = Written();
            // The first flag says that validation ran; aValid says whether the document conforms,
            // with aValidationError as the reason.
            Assert.True(PIndex.ValidateXML(aStream, out bool aValid, out string aValidationError, out string anError), anError);
            Assert.True(aValid, aValidationError);

            // Validation has read the stream, so it is rewound before Create reads it again.
            aStream.Position = 0;
            Assert.True(PIndex.Create(aStream, out PIndex aRead, out anError), anError);
            // Comparing tuples checks several read-back values in one assertion and shows them all
            // on failure.
            Assert.Equal(("lotto-1", "vol-1", "Volume", "grp-1"), (aRead.SelfDescription.ID.ID, aRead.PVolume.ID.ID, aRead.PVolume.Description, aRead.PVolume.PVolumeGroup.Identifier.ID));
            File aFile = aRead.FileGroups[0].Files[0];
            Assert.Equal(("file:///Files/a.pdf", "application/pdf", "abcd", "SHA-256", "lotto-0"), (aFile.Path, aFile.Format, aFile.Hash.Value, aFile.Hash.HashFunction, aFile.PreviousHash.RelatedPIndex));
            // MetaData must come back as EmbeddedMetadata, so the cast fails if another kind is
            // read.
            Assert.Contains("<Nome>a</Nome>", ((EmbeddedMetadata)aFile.MoreInfo.MetaData).EmbeddedMetadataInfo);
            Assert.Equal("Alfa Srl", ((FormalName)aRead.Process.Submitter.AgentName.Name).Value);
            Assert.Equal("VATIT-01234567890", aRead.Process.Submitter.AgentIDs[0].Value);
            Assert.Equal("2024-03-15T10:00:00", ((TimeStamp)aRead.Process.TimeReference.Time).Normal);
        }

        [Fact]
        public void SecondLanguageIsWrittenAndReadBack()
        {
            // Written("en") is the only index that carries a second language.
            Assert.True(PIndex.Create(Written("en"), out PIndex aRead, out string anError), anError);
            Assert.Equal("en", aRead.SecondLanguage);
        }

        [Fact]
        public void IndexWithoutRequiredAttributeIsRefused()
        {
            var aXml = new XmlDocument();
            aXml.Load(Written());
            // local-name() matches File and Hash whatever prefix the serialiser gave them.
            var aHash = (XmlElement)aXml.SelectSingleNode("//*[local-name()='File']/*[local-name()='Hash']");
            // The attribute is removed by local name and the given namespace URI; a missing match
            // would leave the document valid and the test would fail.
            aHash.RemoveAttribute("hashFunction", "http://www.uni.com/U3011/sincro-v2/");
            var aStream = new MemoryStream();
            aXml.Save(aStream);
            aStream.Position = 0;

            // Create must fail, return a null index and name the missing hashFunction in its
            // error.
            Assert.False(PIndex.Create(aStream, out PIndex aRead, out string anError));
            Assert.Null(aRead);
            Assert.Contains("hashFunction", anError);
        }
    }
}
