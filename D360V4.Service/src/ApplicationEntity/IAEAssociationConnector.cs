/*
 * Defines the callback contract between the application-entity layer and the code that serves it.
 * Each request is keyed by an int association id, and answers come back through out parameters
 * next to a bool return. IAEAssociationConnector publishes OUT events, and IAEServiceConnector
 * declares IN methods with the same parameter lists for most of them. Storage runs in two steps:
 * InitiateStore takes file meta information and yields a Stream. FinalizeStore then receives a
 * Stream together with the affected SOP class and instance UIDs and yields an ICStoreStatus.
 */
using D360V4.Core.Data;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.ApplicationEntity.Implementation;
using D360V4.Service.MediaStorage;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.Parameters;
using System.Collections.Generic;
using System.IO;

namespace D360V4.Service.ApplicationEntity
{
	/// <summary>
	/// Fourteen outgoing events, one per delegate below; the calling AE title check is the one with
	/// no IN counterpart in IAEServiceConnector.
	/// </summary>
	internal interface IAEAssociationConnector
	{
		event OUTGetEstablishedAssociationEventHandler OUTGetEstablishedAssociation;

		event OUTInitiateStoreEventHandler OUTInitiateStore;
		event OUTFinalizeStoreEventHandler OUTFinalizeStore;
		event OUTExecuteCMoveQueryEventHandler OUTExecuteCMoveQuery;
		event OUTExecuteCGetQueryEventHandler OUTExecuteCGetQuery;
		event OUTExecuteCFindQueryEventHandler OUTExecuteCFindQuery;
		event OUTGetPresentationAddressEventHandler OUTGetPresentationAddress;
		event OUTGetRemoteIPAddressEventHandler OUTGetRemoteIPAddress;
		event OUTGetDatasetFromLocalResourceEventHandler OUTGetDatasetFromLocalResource;
		event OUTNotifyCMOVEProgressionEventHandler OUTNotifyCMOVEProgression;
		event OUTNotifyCGetProgressionEventHandler OUTNotifyCGetProgression;
		event OUTEvaluateCallingAETEventHandler OUTEvaluateCallingAET;
		event OUTExecuteNActionEventHandler OUTExecuteNAction;
		event OUTNotifyNEventReportEventHandler OUTNotifyNEventReport;
	}

	/// <summary>
	/// Hands the handler the file meta information for an incoming object; the Stream it returns is
	/// where the object's bytes can be written before finalizing.
	/// </summary>
	internal delegate bool OUTInitiateStoreEventHandler(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream);

	/// <summary>
	/// Takes a Stream, the same type InitiateStore produces, plus the object's class and instance
	/// UIDs, and returns the storage outcome as an ICStoreStatus.
	/// </summary>
	internal delegate bool OUTFinalizeStoreEventHandler(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theCStoreStatus);

	/// <summary>
	/// Carries two separate booleans: the call's return value, and the verdict on the calling AE
	/// title in theAcceptance; C# requires every handler to assign theAcceptance before returning,
	/// even when the call itself reports false.
	/// </summary>
	internal delegate bool OUTEvaluateCallingAETEventHandler(int theAssociationId, string theAET, out bool theAcceptance);

	/// <summary>
	/// C-MOVE and C-GET queries take the identifier Dataset and return a list of AEResource, while
	/// C-FIND below returns matching Datasets directly and also receives the affected SOP class
	/// UID.
	/// </summary>
	internal delegate bool OUTExecuteCMoveQueryEventHandler(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources);

	internal delegate bool OUTExecuteCGetQueryEventHandler(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources);

	internal delegate bool OUTExecuteCFindQueryEventHandler(int theAssociationId, string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult);

	/// <summary>
	/// The only delegate not keyed by an association id; it looks up an association from the remote
	/// address, remote AE title and the presentation contexts to propose.
	/// </summary>
	internal delegate bool OUTGetEstablishedAssociationEventHandler(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation);

	internal delegate bool OUTGetRemoteIPAddressEventHandler(int theAssociationId, out string theRemoteIPAddress);

	/// <summary>
	/// Resolves a move destination AE title, in the context of one association, to the
	/// PresentationAddress to connect to.
	/// </summary>
	internal delegate bool OUTGetPresentationAddressEventHandler(int theAssociationId, string theMoveDestinationAET, out PresentationAddress theTargetAddress);

	internal delegate bool OUTGetDatasetFromLocalResourceEventHandler(int theAssociationId, string theDatasetId, out Dataset theDataset);

	/// <summary>
	/// C-MOVE and C-GET progress share identical parameter lists; the four counts are ushort, so
	/// each is capped at 65535.
	/// </summary>
	internal delegate bool OUTNotifyCMOVEProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);

	internal delegate bool OUTNotifyCGetProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);

	/// <summary>
	/// N-ACTION and N-EVENT-REPORT both take a request Dataset and return a reply Dataset; the
	/// event report adds a ushort event type and uses affected rather than requested UIDs.
	/// </summary>
	internal delegate bool OUTExecuteNActionEventHandler(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);

	internal delegate bool OUTNotifyNEventReportEventHandler(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);

	/// <summary>
	/// Service-side counterpart: a component exposing these methods can be wired to the matching
	/// OUT events.
	/// </summary>
	internal interface IAEServiceConnector
	{
		bool INInitiateStore(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream);
		bool INFinalizeStore(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theCStoreStatus);
		bool INGetEstablishedAssociation(PresentationAddress theRemoteIAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation);
		bool INExecuteCMoveQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources);
		bool INExecuteCGetQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources);
		bool INExecuteCFindQuery(int theAssociationId, string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult);
		bool INGetRemoteIPAddress(int theAssociationId, out string theRemoteIPAddress);
		bool INGetPresentationAddress(int theAssociationId, string theMoveDestinationAET, out PresentationAddress theTargetAddress);
		bool INGetDatasetFromLocalResource(int theAssociationId, string theDatasetId, out Dataset theDataset);
		bool INNotifyCMOVEProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
		bool INNotifyCGetProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
		bool INExecuteNAction(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);
		bool INNotifyNEventReport(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);
	}




}
