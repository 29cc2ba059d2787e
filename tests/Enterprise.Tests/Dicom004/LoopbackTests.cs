/*
 * Runs DIMSE services against a listener on the loopback interface and checks how licence checks
 * at both ends refuse them. ListenerFixture starts one ServiceStack on a free port, associates
 * that same stack with its own address and records which listener events fire. Every test in
 * LoopbackTests shares that one fixture and its Raised list. Tests first show that an
 * association's Perform method throws LicenceException, then reach past it through the private
 * DIMSE exchanger, read by reflection, so the request travels to the listener and comes back
 * refused with status A700. Other tests drive single CStore, NGet, NCreate, NSet and NAction
 * services with delegates in place of an association.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Conformance = D360V4.Service.Conformance;
using DICOM = D360V4.Core.DICOM;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service;
using D360V4.Service.ApplicationEntity;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.ApplicationEntity.Implementation;
using D360V4.Service.MediaStorage;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.Parameters;
using D360V4.Service.UpperLayer.PDU.Items;
using Taldaro.Licence.Core;
using Xunit;

namespace Enterprise.Tests.Dicom004
{
    /// <summary>One listener on 127.0.0.1 for the loopback tests; it records which events were raised.</summary>
    public class ListenerFixture : IDisposable
    {
        public readonly ServiceStack Stack;
        public readonly PresentationAddress Address;
        /// <summary>
        /// This list is shared by every test of the class and only grows. The checks that an event
        /// is absent hold only while no test in the class raises that event.
        /// </summary>
        public readonly List<string> Raised = new List<string>();

        public ListenerFixture()
        {
            // Binding port 0 lets the system pick a free port. The probe is then stopped so the
            // stack can bind that port itself.
            TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
            aProbe.Start();
            int aPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
            aProbe.Stop();
            Address = new PresentationAddress("127.0.0.1", aPort);
            // The stack's own AE title D360SCP is also the called title in Associate, so requests
            // loop back into this same stack.
            Stack = new ServiceStack(Address, "D360SCP", 10, 16384);
            // Each handler that the licence checks must keep from running adds a name to Raised.
            // The store handler also hands out a MemoryStream, so a stored file would have
            // somewhere to go.
            Stack.AEStoringDicomFile += (int theId, FileMetaInformation theMeta, out Stream theStream) => { Raised.Add("store"); theStream = new MemoryStream(); };
            Stack.AEStoredDicomFile += (int theId, string theClass, string theInstance, Stream theStream, out ICStoreStatus theStatus) => theStatus = new StatusSuccess();
            Stack.AEFinding += (int theId, string theClass, Dataset theKeys, out List<Dataset> theResults) => { Raised.Add("find"); theResults = new List<Dataset>(); };
            Stack.AEFindingResources += (int theId, Dataset theKeys, out List<AEResource> theResults) => { Raised.Add("resources"); theResults = new List<AEResource>(); };
            string anError;
            // A failed start fails the fixture, and with it every test of the class, with the
            // stack's error as the message.
            Assert.True(Stack.Start(out anError), anError);
        }

        /// <summary>Opens an association to the listener with the given proposals.</summary>
        public int Associate(List<PresentationContextDefinitionListItem> theProposals)
        {
            ServiceStack.EstablishingResult aResult;
            int anId;
            string anError;
            // Both the call and the association result must succeed. The returned id is the key
            // for GetAssociation, ReleaseAssociation and AbortAssociation.
            Assert.True(Stack.EstablishAssociation(Address, "D360SCP", theProposals, out aResult, out anId, out anError), anError);
            Assert.Equal(ServiceStack.EstablishingResult.Success, aResult);
            return anId;
        }

        /// <summary>The DIMSE exchanger the association's Perform methods hand over to once their licence check passes.</summary>
        internal AEDIMSEExchanger Exchanger(int theId)
        {
            // Calling this exchanger directly skips the requestor-side licence check, so the
            // request reaches the listener and only the listener's check applies.
            return Field<AEDIMSEExchanger>(Stack.GetAssociation(theId), "ourDIMSEExchanger");
        }

        internal static T Field<T>(object theOwner, string theName)
        {
            // Only fields the runtime type can see are found; a private field declared on a base
            // class is not. When nothing matches, GetField returns null and the GetValue call
            // throws NullReferenceException.
            return (T)theOwner.GetType().GetField(theName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(theOwner);
        }

        public void Dispose()
        {
            string anError;
            // The error from Stop is ignored; xUnit disposes the fixture once, after the last test
            // of the class.
            Stack.Stop(out anError);
        }
    }

    public class LoopbackTests : IClassFixture<ListenerFixture>
    {
        /// <summary>
        /// Passed as the timeout of every DIMSE request below.
        /// </summary>
        private static readonly TimeSpan ourTimeout = TimeSpan.FromSeconds(10);
        private readonly ListenerFixture ourListener;

        public LoopbackTests(ListenerFixture theListener)
        {
            // xUnit builds a new instance for each test, so every test runs under Italian culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourListener = theListener;
        }

        [Fact]
        public void AssociationIsEstablishedAndReleased()
        {
            // The echo presentation contexts are enough to get an accepted association.
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForEchoSCU());
            Assert.True(ourListener.Stack.AssociationExists(anId));
            Assert.Equal(AEAssociation.AssociationStatuses.Accepted, ourListener.Stack.GetAssociation(anId).Status);

            ServiceStack.ReleasingResult aResult;
            string anError;
            Assert.True(ourListener.Stack.ReleaseAssociation(anId, out aResult, out anError), anError);
            Assert.Equal(ServiceStack.ReleasingResult.Success, aResult);
            // Release removes the association from the stack, so the id no longer resolves.
            Assert.False(ourListener.Stack.AssociationExists(anId));
        }

        [Fact]
        public void AssociationIsAborted()
        {
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForEchoSCU());
            ServiceStack.AbortingResult aResult;
            string anError;
            Assert.True(ourListener.Stack.AbortAssociation(anId, out aResult, out anError), anError);
            Assert.Equal(ServiceStack.AbortingResult.Success, aResult);
            // An abort removes the association just as a release does.
            Assert.False(ourListener.Stack.AssociationExists(anId));
        }

        [Fact]
        public void CEchoIsRefusedByTheLicenceAndAnsweredByTheListener()
        {
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForEchoSCU());
            DIMSERequestResult aResult;
            // The association's own Perform method throws before the echo reaches the listener.
            Assert.Throws<LicenceException>(() => ourListener.Stack.GetAssociation(anId).PerformCEcho(ourTimeout, out aResult));

            // Through the exchanger, the echo does reach the listener, which answers with status 0
            // rather than a licence refusal.
            Assert.True(ourListener.Exchanger(anId).PerformCEcho(ourTimeout, out aResult));
            Assert.Equal(DIMSERequestResultTypes.Success, aResult.ResultType);
            Assert.Equal(0, aResult.Status.Status.ToUShort());
        }
        /// <summary>
        /// Takes tags and values in turn, each value as UI. An odd number of arguments makes
        /// theTagValuePairs[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        private static Dataset Keys(params string[] theTagValuePairs)
        {
            Dataset aDataset = new Dataset();
            for (int i = 0; i < theTagValuePairs.Length; i += 2)
                aDataset.AddDataElement(new DataElement(new DataElementTag(theTagValuePairs[i]), new UI(theTagValuePairs[i + 1])));
            return aDataset;
        }

        /// <summary>The listener answered a request with its licence refusal (A700 and the comment) and raised no event.</summary>
        private void AssertRefusedByListener(DIMSERequestResult theResult, string theComment, string theEvent)
        {
            Assert.Equal(DIMSERequestResultTypes.Failed, theResult.ResultType);
            // A700 is the DICOM "Refused: Out of Resources" status, which is why the status is
            // cast to StatusRefusedOutOfResources to read its comment. Trim drops any padding
            // around the comment string.
            Assert.Equal(0xA700, theResult.Status.Status.ToUShort());
            Assert.Equal(theComment, ((StatusRefusedOutOfResources)theResult.Status).ErrorComment.ToString().Trim());
            // An absent event name shows that the listener refused before calling its handler.
            Assert.DoesNotContain(theEvent, ourListener.Raised);
        }

        [Fact]
        public void CStoreIsRefusedByBothLicenceChecks()
        {
            // The DICOM Secondary Capture Image Storage SOP class.
            const string SC = "1.2.840.10008.5.1.4.1.1.7";
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForStoreSCU(SC));
            // The SOP class and SOP instance UIDs (0008,0016 and 0008,0018) name the instance for
            // the request.
            Dataset anImage = Keys("0008,0016", SC, "0008,0018", "1.2.3.4.5");
            DIMSERequestResult aResult;
            Assert.Throws<LicenceException>(() => ourListener.Stack.GetAssociation(anId).PerformCStore(anImage, ourTimeout, null, out aResult));

            // The return value is not checked here; the refusal is read from the result.
            ourListener.Exchanger(anId).PerformCStore(anImage, ourTimeout, null, null, null, out aResult);
            AssertRefusedByListener(aResult, "Storage licence not found.", "store");
        }

        /// <summary>A stream that hands out at most three bytes a read, as network and decompressing streams may.</summary>
        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] theBytes) : base(theBytes) { }
            /// <summary>
            /// Caps each read at three bytes, so the 10 bytes below arrive in reads of 3, 3, 3 and
            /// 1.
            /// </summary>
            public override int Read(byte[] theBuffer, int theOffset, int theCount) { return base.Read(theBuffer, theOffset, Math.Min(theCount, 3)); }
        }

        [Fact]
        public void CStoreSendsAStreamReadInPiecesWholeAndReportsARefusedCommand()
        {
            const string SC = "1.2.840.10008.5.1.4.1.1.7";
            List<PresentationDataValueItem> aSent = new List<PresentationDataValueItem>();
            bool anAccepted = true;
            // The service runs with no association. The delegates give it a PDU size, presentation
            // context 1 and a sink for the items it sends, and the sink's return value decides
            // whether sending is accepted.
            CStore aStore = new CStore(AEDIMSEExchanger.Roles.SCU);
            aStore.RetrieveMaxPDUSize += () => 16384;
            aStore.RetrievePresentationContextId += (theClass, theSyntax) => 1;
            aStore.PDataRequest += theItems => { aSent.AddRange(theItems); return anAccepted; };
            byte[] aData = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

            Assert.True(aStore.IssueRequestPrimitive(1, SC, "1.2.3.4.5", MessageCommand.PriorityTypes.MEDIUM, null, null, new TrickleStream(aData), null));
            // Two items are expected, the command and then the data. So the four short reads must
            // still yield all 10 bytes in one data item, marked as last.
            Assert.Equal(2, aSent.Count);
            Assert.Equal(aData, ((MessageData)aSent[1].PresentationDataValue).Data);
            Assert.True(aSent[1].PresentationDataValue.IsLast);

            anAccepted = false;
            // Once PDataRequest refuses the items, the request reports false.
            Assert.False(aStore.IssueRequestPrimitive(2, SC, "1.2.3.4.6", MessageCommand.PriorityTypes.MEDIUM, null, null, new TrickleStream(aData), null));
        }

        [Fact]
        public void NEventReportResponseKeepsTheNoSuchObjectInstanceStatus()
        {
            Dataset aCommand = Keys("0000,1000", "1.2.3");
            // 0x0112 is the DICOM "No Such Object Instance" status. The response must map it to
            // its own status type and write the same code back into 0000,0900.
            aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0900"), new US(0x0112)));
            NEventReportResponse aResponse = new NEventReportResponse(aCommand);
            Assert.IsType<StatusNoSuchObjectInstance>(aResponse.NEventReportStatus);
            Assert.Equal(0x0112, aResponse.ToDataset().GetDataElementUSValue(new DataElementTag("0000,0900")).ToUShort());
        }

        [Fact]
        public void NGetIsCompletedOnlyOnceTheAnnouncedAttributesFollow()
        {
            NGet aGet = new NGet(AEDIMSEExchanger.Roles.SCU);
            aGet.RetrievePresentationContextId += (theClass, theSyntax) => 1;
            // This is the Explicit VR Little Endian transfer syntax, which is the encoding the
            // attribute bytes below are written in.
            aGet.RetrieveTransferSyntaxName += theId => "1.2.840.10008.1.2.1";
            aGet.PDataRequest += theItems => true;
            Assert.True(aGet.IssueRequestPrimitive(new NGetRequest("1.2.840.10008.5.1.1.16", "1.2.3", 1, null)));

            Dataset aCommand = Keys("0000,1000", "1.2.3");
            // A command data set type of 0x0000 (anything but 0x0101) announces that a data set
            // follows, so the confirmation alone must not complete the task.
            aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0800"), new US(0x0000)));
            aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0900"), new US(0x0000)));
            aGet.ManageConfirmationPrimitive(new NGetResponse(aCommand));
            Assert.False(aGet.TaskCompleted());

            MemoryStream anAttributes = new MemoryStream();
            new DatasetWriter(new GenericStream(anAttributes), DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).WriteDataset(Keys("2110,0030", "1.2.3.4"));
            // The data arrives flagged as last on presentation context 1, the context the request
            // was sent on.
            aGet.ManageDataIndication(new MessageData(true, anAttributes.ToArray()), 1);
            Assert.True(aGet.TaskCompleted());
            Assert.Equal("1.2.3.4", aGet.RequestorConfirmation.Data.GetDataElementUIValue(new DataElementTag("2110,0030")).ToString().TrimEnd('\0'));
        }

        [Fact]
        public void NCreateNSetNActionAreCompletedOnlyOnceTheAnnouncedDataFollows()
        {
            NCreate aCreate = new NCreate(AEDIMSEExchanger.Roles.SCU);
            NSet aSet = new NSet(AEDIMSEExchanger.Roles.SCU);
            NAction anAction = new NAction(AEDIMSEExchanger.Roles.SCU);
            // The three services share the DIMSEServiceBase2 base, so one loop wires the same
            // delegates into each.
            foreach (DIMSEServiceBase2 aService in new DIMSEServiceBase2[] { aCreate, aSet, anAction })
            {
                aService.RetrievePresentationContextId += (theClass, theSyntax) => 1;
                aService.RetrieveTransferSyntaxName += theId => "1.2.840.10008.1.2.1";
                aService.PDataRequest += theItems => true;
            }
            Assert.True(aCreate.IssueRequestPrimitive(new NCreateRequest("1.2.840.10008.5.1.1.1", "1.2.3", 1, null)));
            Assert.True(aSet.IssueRequestPrimitive(new NSetRequest("1.2.840.10008.5.1.1.1", "1.2.3", 2, null)));
            Assert.True(anAction.IssueRequestPrimitive(new NActionRequest("1.2.840.10008.5.1.1.1", 3, "1.2.3", 1, null)));

            // One command data set, again announcing that a data set follows, serves as the
            // confirmation for all three services.
            Dataset aCommand = Keys("0000,1000", "1.2.3");
            aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0800"), new US(0x0000)));
            aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0900"), new US(0x0000)));
            aCreate.ManageConfirmationPrimitive(new NCreateResponse(aCommand));
            aSet.ManageConfirmationPrimitive(new NSetResponse(aCommand));
            anAction.ManageConfirmationPrimitive(new NActionResponse(aCommand));

            MemoryStream aReply = new MemoryStream();
            new DatasetWriter(new GenericStream(aReply), DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).WriteDataset(Keys("2130,0040", "1.2.3.4"));
            // The same reply bytes are fed to each service in turn. Each service must stay
            // incomplete until its own data arrives.
            foreach (DIMSEServiceBase2 aService in new DIMSEServiceBase2[] { aCreate, aSet, anAction })
            {
                Assert.False(aService.TaskCompleted());
                aService.ManageDataIndication(new MessageData(true, aReply.ToArray()), 1);
                Assert.True(aService.TaskCompleted());
            }
            foreach (Dataset aData in new Dataset[] { aCreate.RequestorConfirmation.Data, aSet.RequestorConfirmation.Data, anAction.RequestorConfirmation.Data })
                Assert.Equal("1.2.3.4", aData.GetDataElementUIValue(new DataElementTag("2130,0040")).ToString().TrimEnd('\0'));
        }

        [Fact]
        public void CFindIsRefusedByBothLicenceChecks()
        {
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForFindSCU());
            List<Dataset> aMatches;
            DIMSERequestResult aResult;
            Assert.Throws<LicenceException>(() => ourListener.Stack.GetAssociation(anId).PerformCFindStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", ""), ourTimeout, out aMatches, out aResult));

            // This time the call returns false. The listener's comment names the QueryRetrieve
            // licence, and the find handler never runs.
            Assert.False(ourListener.Exchanger(anId).PerformCFindStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", ""), ourTimeout, out aMatches, out aResult));
            AssertRefusedByListener(aResult, "QueryRetrieve licence not found.", "find");
        }

        [Fact]
        public void CMoveIsRefusedByBothLicenceChecks()
        {
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForMoveSCU());
            Dataset anIdentifier;
            DIMSERequestResult aResult;
            Assert.Throws<LicenceException>(() => ourListener.Stack.GetAssociation(anId).PerformCMoveStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", "1.2.3"), ourTimeout, "D360SCP", out anIdentifier, out aResult));

            AEDIMSEExchanger anExchanger = ourListener.Exchanger(anId);
            Assert.False(anExchanger.PerformCMoveStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", "1.2.3"), ourTimeout, "D360SCP", out anIdentifier, out aResult));
            // The listener refuses with A700, which the requestor does not list among the C-MOVE statuses.
            Assert.Equal(DIMSERequestResultTypes.UnexpectedStatus, aResult.ResultType);
            // The raw status is read from the private C-MOVE service, because the result only
            // reports that the status was unexpected.
            Assert.Equal(0xA700, ListenerFixture.Field<CMove>(anExchanger, "ourCMoveService").RequestorConfirmation.Status.ToUShort());
            // The listener refused before raising any resources event.
            Assert.DoesNotContain("resources", ourListener.Raised);
        }

        [Fact]
        public void CGetIsRefusedByBothLicenceChecks()
        {
            // The proposals for C-GET are built with the Secondary Capture storage class in the
            // list.
            int anId = ourListener.Associate(Conformance.GetPresentationContextsForGetSCU(new[] { "1.2.840.10008.5.1.4.1.1.7" }));
            Dataset anIdentifier;
            DIMSERequestResult aResult;
            Assert.Throws<LicenceException>(() => ourListener.Stack.GetAssociation(anId).PerformCGetStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", "1.2.3"), ourTimeout, out anIdentifier, out aResult));

            AEDIMSEExchanger anExchanger = ourListener.Exchanger(anId);
            Assert.False(anExchanger.PerformCGetStudyRootQuery(DICOM.QueryRetrieveLevel.STUDY, Keys("0020,000D", "1.2.3"), ourTimeout, out anIdentifier, out aResult));
            // As with C-MOVE, the requestor does not expect A700 for C-GET, so the result is
            // UnexpectedStatus and the code is read from the private service.
            Assert.Equal(DIMSERequestResultTypes.UnexpectedStatus, aResult.ResultType);
            Assert.Equal(0xA700, ListenerFixture.Field<CGet>(anExchanger, "ourCGetService").RequestorConfirmation.Status.ToUShort());
            Assert.DoesNotContain("resources", ourListener.Raised);
        }
    }
}
