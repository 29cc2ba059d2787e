/*
 * Builds a three-layer DICOM service out of a TCPIPService, a ULService and an AEService, linked
 * by two connector objects. One connector is shared by the TCP/IP and upper layers, the other by
 * the upper and AE layers. Callers start and stop the layers as a unit, and establish, release,
 * abort and inspect associations. Each association is known by one integer id that both the AE and
 * TCP/IP layers look up. AEService callbacks are re-raised as this class's public events so the
 * application supplies results, datasets, streams and decisions; only the remote IP query is
 * answered here, from the TCP/IP layer.
 */
using D360V4.Service.ApplicationEntity.Implementation;
using Taldaro.Licence.Core;

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;

using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer;
using D360V4.Service.UpperLayer.Parameters;
using D360V4.Service.TCPIP;
using D360V4.Service.MediaStorage;
using D360V4.Service.ApplicationEntity;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace D360V4.Service
{
    public class ServiceStack
    {
        /// <summary>
        /// The three layers are created once in the constructor, and Start and Stop act on these
        /// same instances rather than creating new ones.
        /// </summary>
        private TCPIPService ourTCPIPService;
        private ULService ourULService;
        private AEService ourAEService;

        // Notifications
        public delegate void AEFindingEventHandler(int theAssociationId, string theAffectedSOPClassUID, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Core.Data.Dataset> theResults);
        /// <summary>
        /// These delegates mirror AEService's callbacks but return void. Their out parameters carry
        /// a subscriber's answer back through the Raise methods. When several handlers subscribe,
        /// each one runs, and the out value that remains is the one the last handler assigned.
        /// </summary>
        public delegate void AEFindingResourcesEventHandler(int theAssociationId, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Service.ApplicationEntity.Implementation.AEResource> theResults);
        public delegate void AENotifyCMOVEProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        public delegate void AENotifyCGetProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        public delegate void AERetrievingDatasetEventHandler(int theAssociationId, string theDatasetId, out D360V4.Core.Data.Dataset theDataset);
        public delegate void AERetrievingPresentationAddressEventHandler(int theAssociationId, string theAET, out PresentationAddress thePresentationAddress);
        public delegate void AEStoringDicomFileEventHandler(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream);
        public delegate void AEStoredDicomFileEventHandler(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theStatus);
        public delegate void AEEvaluateCallingAETEventHandler(int theAssociationId, string theAET, out bool theAcceptance);
        public delegate void AEExecuteNActionEventHandler(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult);
        public delegate void AENotifyNEventReportEventHandler(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult);

        /// <summary>
        /// Every event is optional. With no subscriber, the matching Raise method returns false to
        /// AEService and hands it a null or false out value.
        /// </summary>
        public event AEFindingEventHandler AEFinding;
        public event AEFindingResourcesEventHandler AEFindingResources;
        public event AERetrievingDatasetEventHandler AERetrievingDataset;
        public event AERetrievingPresentationAddressEventHandler AERetrievingPresentationAddress;
        public event AEStoringDicomFileEventHandler AEStoringDicomFile;
        public event AEStoredDicomFileEventHandler AEStoredDicomFile;
        public event AENotifyCMOVEProgressionEventHandler AENotifyCMOVEProgression;
        public event AENotifyCGetProgressionEventHandler AENotifyCGetProgression;
        public event AEEvaluateCallingAETEventHandler AEEvaluateCallingAET;
        public event AEExecuteNActionEventHandler AEExecuteNAction;
        public event AENotifyNEventReportEventHandler AENotifyNEventReport;

        // Constructor
        public ServiceStack(PresentationAddress theLocalAddress, string theAET, int theARTIMTimeout, UInt32 theMaxPDUSize)
        {
            // Each connector must be the same instance on both sides: the TCPIP-UL connector goes
            // to TCPIPService and ULService, the UL-AE connector to ULService and AEService. Calls
            // made on one side of a connector then reach the handler subscribed on the other, as
            // TCPIPULConnector's forwarding methods show.
            TCPIPULConnector myTCPIPULConnector = new TCPIPULConnector();
            ULAEConnector myULAEConnector = new ULAEConnector();

            ourTCPIPService = new TCPIPService(myTCPIPULConnector, theLocalAddress);
            ourULService = new ULService(myTCPIPULConnector, myULAEConnector, theARTIMTimeout, theMaxPDUSize);
            ourAEService = new AEService(myULAEConnector, theAET);

            // Subscribing in the constructor puts every forwarder in place before Start can be
            // called.
            ourAEService.Finding += new AEService.FindingEventHandler(ourAEService_AEFinding);
            ourAEService.FindingResources += new AEService.FindingResourcesEventHandler(ourAEService_AEFindingResources);
            ourAEService.RetrievingDataset += new AEService.RetrievingDatasetEventHandler(ourAEService_AERetrievingDataset);
            ourAEService.RetrievingPresentationAddress += new AEService.RetrievingPresentationAddressEventHandler(ourAEService_AERetrievingPresentationAddress);
            ourAEService.StoringDicomFile += new AEService.StoringDicomFileEventHandler(ourAEService_AEStoringDicomFile);
            ourAEService.StoredDicomFile += new AEService.StoredDicomFileEventHandler(ourAEService_AEStoredDicomFile);
            ourAEService.NotifyCMOVEProgression += new AEService.NotifyCMOVEProgressionEventHandler(ourAEService_NotifyCMOVEProgression);
            ourAEService.NotifyCGetProgression += new AEService.NotifyCGetProgressionEventHandler(ourAEService_NotifyCGetProgression);
            ourAEService.GetRemoteIPAddress += new AEService.GetRemoteIPAddressEventHandler(ourAEService_GetRemoteIPAddress);
            ourAEService.EvaluateCallingAET += new AEService.EvaluateCallingAETEventHandler(ourAEService_EvaluateCallingAET);
            ourAEService.ExecuteNAction += new AEService.ExecuteNActionEventHandler(ourAEService_ExecuteNAction);
            ourAEService.NotifyNEventReport += new AEService.NotifyNEventReportEventHandler(ourAEService_NotifyNEventReport);
        }

        // Public enums
        public enum EstablishingResult { RequestFailure, Timeout, Rejected, Success };
        public enum ReleasingResult { RequestFailure, Timeout, Success };
        /// <summary>
        /// ReleaseAssociation and AbortAssociation report through these enums alongside their bool
        /// result. AbortAllAssociations counts only RequestFailure as a failed abort.
        /// </summary>
        public enum AbortingResult { RequestFailure, Success };

        // The service stack
        public bool IsStarted
        {
            get
            {
                return ourIsStarted;
            }
        }

        public bool Start(out string theErrorMessage)
        {
            // Layers start bottom-up: TCP/IP, then upper layer, then AE. On a failure, the layers
            // already started are stopped before false is returned. Each Start overwrites
            // theErrorMessage, so on failure it holds the message of the layer that failed.
            if (!ourTCPIPService.Start(out theErrorMessage))
            {
                return false;
            }

            if (!ourULService.Start(out theErrorMessage))
            {
                ourTCPIPService.Stop();
                return false;
            }

            // When the AE layer fails, the TCP/IP and upper-layer services are stopped, but
            // AEService.Stop is not called.
            if (!ourAEService.Start(out theErrorMessage))
            {
                ourTCPIPService.Stop();
                ourULService.Stop();
                return false;
            }

            // The flag is set only after all three layers have started, so IsStarted stays false
            // after any partial start.
            ourIsStarted = true;
            return true;
        }

        public bool Stop(out string theErrorMessage)
        {
            // Clearing the flag first makes IsStarted report false for the whole shutdown, even if
            // a later step fails.
            ourIsStarted = false;

            // The order is: halt TCP/IP traffic, abort every accepted association, then stop the
            // TCP/IP, upper-layer and AE services. The returned bool and message come from the
            // abort step alone; the Stop calls do not affect the result.
            ourTCPIPService.StopTCPIPTraffic();

            bool myStatus = AbortAllAssociations(out theErrorMessage);
            ourTCPIPService.Stop();
            ourULService.Stop();
            ourAEService.Stop();

            return myStatus;
        }

        // Associations
        public bool EstablishAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out EstablishingResult theEstablishingResult, out int theAssociationId, out string theErrorMessage)
        {
            // A list from one of the Conformance generators fits thePresentationContext. The id
            // returned through theAssociationId is the key that every other association method
            // here expects.
            return ourAEService.EstablishAssociation(theRemoteAddress, theRemoteAET, thePresentationContext, out theEstablishingResult, out theAssociationId, out theErrorMessage);
        }

        public bool ReleaseAssociation(int theAssociationId, out ReleasingResult theReleasingResult, out string theErrorMessage)
        {
            // Passes a timeout of 10, in whatever units the AE layer's ReleaseAssociation uses;
            // call the other overload to choose a different value.
            return ReleaseAssociation(theAssociationId, 10, out theReleasingResult, out theErrorMessage); 
        }
        public bool ReleaseAssociation(int theAssociationId, int theTimeout, out ReleasingResult theReleasingResult, out string theErrorMessage)
        {
            return ourAEService.ReleaseAssociation(theAssociationId, theTimeout, out theReleasingResult, out theErrorMessage);
        }

        public bool AbortAssociation(int theAssociationId, out AbortingResult theAbortingResult, out string theErrorMessage)
        {
            return ourAEService.AbortAssociation(theAssociationId, out theAbortingResult, out theErrorMessage);
        }

        public AEAssociation GetAssociation(int theAssociationId)
        {
            // Returns the AE-layer view only. Unlike GetAssociationInfo, it neither checks the
            // TCP/IP layer nor catches ObjectDisposedException.
            return ourAEService.GetAssociation(theAssociationId);
        }

        public AssociationInfo GetAssociationInfo(int theAssociationId)
        {
            // Combines AE and TCP/IP details for one id. The result is null when either layer has
            // no association under that id, or when the catch below swallows an exception. An
            // association known to only one layer is therefore reported as absent.
            try
            {
                AEAssociation myAssoc = ourAEService.GetAssociation(theAssociationId);
                if (myAssoc != null)
                {
                    AEAssociationInfo myAeInfo = myAssoc.GetAssociationInfo();
                    TCPIPAssociation myTCPIPAssoc = ourTCPIPService.GetAssociation(theAssociationId);
                    if (myTCPIPAssoc != null)
                    {
                        TCPIPAssociationInfo myTCPIPInfo = myTCPIPAssoc.GetAssociationInfo();
                        return new AssociationInfo(myAeInfo, myTCPIPInfo);
                    }
                }
            }
            catch (ObjectDisposedException)// Object disposed exception caught if module is stopped when association is requested
            {
            }
            return null;
        }

        public List<AssociationInfo> GetAssociations()
        {
            List<AssociationInfo> myAssociationInfos = new List<AssociationInfo>();

            // Walks the ids from PoolSynchronizer.GetAssociations() and keeps only those found in
            // both the AE and TCP/IP layers, so the list can be shorter than the id list. A
            // disposed layer skips just that id, and the loop goes on. With no ids the result is
            // an empty list, not null.
            foreach (int myConnectionId in PoolSynchronizer.GetAssociations())
            {
                try
                {
                    AEAssociation myAssoc = ourAEService.GetAssociation(myConnectionId);
                    if (myAssoc != null)
                    {
                        AEAssociationInfo myAeInfo = myAssoc.GetAssociationInfo();
                        TCPIPAssociation myTCPIPAssoc = ourTCPIPService.GetAssociation(myConnectionId);
                        if (myTCPIPAssoc != null)
                        {
                            TCPIPAssociationInfo myTCPIPInfo = myTCPIPAssoc.GetAssociationInfo();
                            myAssociationInfos.Add(new AssociationInfo(myAeInfo, myTCPIPInfo));
                        }
                    }
                }
                catch (ObjectDisposedException)// Object disposed exception caught if module is stopped when association is requested
                {
                }
            }
            return myAssociationInfos;
        }

        public bool AssociationExists(int theAssociationId)
        {
            // Consults only the PoolSynchronizer id list. It can therefore return true for an id
            // that GetAssociationInfo reports as null because one layer lacks it.
            return PoolSynchronizer.GetAssociations().Contains(theAssociationId);
        }

        // Private methods
        private bool AbortAllAssociations(out string theErrorMessage)
        {
            // The method starts from success and an empty message, so with no associations it
            // returns true and "".
            theErrorMessage = "";
            bool myRet = true;

            foreach (int myConnectionId in PoolSynchronizer.GetAssociations())
            {
                try
                {
                    AEAssociation myAssoc = ourAEService.GetAssociation(myConnectionId);
                    if (myAssoc != null)
                    {
                        // Only associations whose status is Accepted get an abort; all others are
                        // left as they are.
                        if (myAssoc.Status == AEAssociation.AssociationStatuses.Accepted)
                        {
                            AbortingResult myAbortStatus;
                            string myAbortMessage = "";
                            // A failed abort does not stop the loop: every accepted association
                            // gets an attempt. The method returns false if any one of them reports
                            // RequestFailure.
                            myAssoc.Abort(out myAbortStatus, out myAbortMessage);
                            if (myAbortStatus == AbortingResult.RequestFailure)
                            {
                                myRet = false;
                                // Messages are joined with ". ", so failures reporting "A" and
                                // then "B" give "A. B".
                                theErrorMessage += (theErrorMessage != "" ? ". " : "") + myAbortMessage;
                            }
                        }
                    }
                }
                catch (ObjectDisposedException)// Object disposed exception caught if module is stopped when association is requested
                {
                }
            }
            return myRet;
        }

        // Properties
        public PresentationAddress LocalAddress
        {
            // These read-only properties read straight from the layer that was given each value.
            // AET, ARTIMTimeout and MaxPDUSize therefore report what the AE and upper-layer
            // services hold; nothing is cached here.
            get
            {
                return ourTCPIPService.LocalAddress;
            }
        }

        public string AET
        {
            get
            {
                return ourAEService.AET;
            }
        }

        public int ARTIMTimeout
        {
            get
            {
                return ourULService.ARTIMTimeout;
            }
        }

        public UInt32 MaxPDUSize
        {
            get
            {
                return ourULService.MaxPDUSize;
            }
        }

        /// <summary>
        /// Set by Start once all three layers succeed, and cleared at the top of Stop. It defaults
        /// to false, so a new stack reports not started.
        /// </summary>
        private bool ourIsStarted;


        // AEService events
        private bool ourAEService_AEStoredDicomFile(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theStatus)
        {
            // Each ourAEService_ handler passes its arguments unchanged to the matching Raise
            // method and returns its bool. That bool tells AEService whether any subscriber ran.
            return RaiseAEStoredDicomFile(theAssociationId, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theStatus);
        }

        private bool ourAEService_AEStoringDicomFile(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            return RaiseAEStoringDicomFile(theAssociationId, theFileMetaInformation, out theTargetStream);
        }

        private bool ourAEService_AERetrievingPresentationAddress(int theAssociationId, string theAET, out PresentationAddress thePresentationAddress)
        {
            return RaiseAERetrievingPresentationAddress(theAssociationId, theAET, out thePresentationAddress);
        }

        private bool ourAEService_AERetrievingDataset(int theAssociationId, string theDatasetId, out D360V4.Core.Data.Dataset theDataset)
        {
            return RaiseAERetrievingDataset(theAssociationId, theDatasetId, out theDataset);
        }

        private bool ourAEService_AEFindingResources(int theAssociationId, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Service.ApplicationEntity.Implementation.AEResource> theResults)
        {
            return RaiseAEFindingResources(theAssociationId, theKeyFields, out theResults);
        }

        private bool ourAEService_AEFinding(int theAssociationId, string theAffectedSOPClassUID, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Core.Data.Dataset> theResult)
        {
            return RaiseAEFinding(theAssociationId, theAffectedSOPClassUID, theKeyFields, out theResult);
        }

        private bool ourAEService_NotifyCMOVEProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            return RaiseAENotifyCMOVEProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }

        private bool ourAEService_NotifyCGetProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            return RaiseAENotifyCGetProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }

        private bool ourAEService_GetRemoteIPAddress(int theAssociationId, out string theRemoteIPAddress)
        {
            // This is the one callback answered here rather than forwarded. The remote IP comes
            // from the TCP/IP association that has the same id as the AE-layer association.
            try
            {
                TCPIPAssociation myTCPIPAssoc = ourTCPIPService.GetAssociation(theAssociationId);

                if (myTCPIPAssoc != null)
                {
                    TCPIPAssociationInfo myTCPIPInfo = myTCPIPAssoc.GetAssociationInfo();
                    theRemoteIPAddress = myTCPIPInfo.RemoteAddress.IPAddress;
                    return true;
                }
            }
            catch (ObjectDisposedException)// Object disposed exception caught if module is stopped when association is requested
            {
            }

            // Reached when the TCP/IP layer has no association for the id, or when the lookup
            // threw. AEService then receives false and a null address.
            theRemoteIPAddress = null;
            return false;
        }

        private bool ourAEService_EvaluateCallingAET(int theAssociationId, string theAET, out bool theAcceptance)
        {
            return RaiseAEEvaluateCallingAET(theAssociationId, theAET, out theAcceptance);
        }

        private bool ourAEService_ExecuteNAction(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult)
        {
            return RaiseAEExecuteNAction(theAssociationId, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theRequest, out theResult);
        }

        private bool ourAEService_NotifyNEventReport(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult)
        {
            return RaiseAENotifyNEventReport(theAssociationId, theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theRequest, out theResult);
        }

        // Event raising methods
        private bool RaiseAEFinding(int theAssociationId, string theAffectedSOPClassUID, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Core.Data.Dataset> theResults)
        {
            // Because the out value must be assigned, true means only that a handler ran, not that
            // it found any results. With no subscriber, the result list is null and the method
            // returns false.
            if (AEFinding != null)
            {
                AEFinding(theAssociationId, theAffectedSOPClassUID, theKeyFields, out theResults);
                return true;
            }
            theResults = null;
            return false;
        }

        private bool RaiseAEFindingResources(int theAssociationId, D360V4.Core.Data.Dataset theKeyFields, out List<D360V4.Service.ApplicationEntity.Implementation.AEResource> theResults)
        {
            if (AEFindingResources != null)
            {
                AEFindingResources(theAssociationId, theKeyFields, out theResults);
                return true;
            }
            theResults = null;
            return false;
        }

        private bool RaiseAERetrievingDataset(int theAssociationId, string theDatasetId, out D360V4.Core.Data.Dataset theDataset)
        {
            if (AERetrievingDataset != null)
            {
                AERetrievingDataset(theAssociationId, theDatasetId, out theDataset);
                return true;
            }

            theDataset = null;
            return false;
        }

        private bool RaiseAERetrievingPresentationAddress(int theAssociationId, string theAET, out PresentationAddress thePresentationAddress)
        {
            if (AERetrievingPresentationAddress != null)
            {
                AERetrievingPresentationAddress(theAssociationId, theAET, out thePresentationAddress);
                return true;
            }
            thePresentationAddress = null;
            return false;
        }

        private bool RaiseAEStoringDicomFile(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            // With no subscriber, AEService receives a null target stream and false, so no stream
            // is available to write the incoming file to.
            if (AEStoringDicomFile != null)
            {
                AEStoringDicomFile(theAssociationId, theFileMetaInformation, out theTargetStream);
                return true;
            }
            theTargetStream = null;
            return false;
        }

        private bool RaiseAEStoredDicomFile(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theStatus)
        {
            // theStatus is null when unhandled; otherwise it is the ICStoreStatus that the last
            // handler assigned.
            if (AEStoredDicomFile != null)
            {
                AEStoredDicomFile(theAssociationId, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theStatus);
                return true;
            }
            theStatus = null;
            return false;
        }

        /// <summary>
        /// Progress notifications carry no out value, so the bool says only whether a subscriber
        /// was present.
        /// </summary>
        private bool RaiseAENotifyCMOVEProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            if (AENotifyCMOVEProgression != null)
            {
                AENotifyCMOVEProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
                return true;
            }
            return false;
        }

        private bool RaiseAENotifyCGetProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            if (AENotifyCGetProgression != null)
            {
                AENotifyCGetProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
                return true;
            }
            return false;
        }

        private bool RaiseAEEvaluateCallingAET(int theAssociationId, string theAET, out bool theAcceptance)
        {
            // With no subscriber, the calling AET is marked not accepted and the method returns
            // false. The return value thus separates a handler that decided false from having no
            // handler at all.
            if (AEEvaluateCallingAET != null)
            {
                AEEvaluateCallingAET(theAssociationId, theAET, out theAcceptance);
                return true;
            }
            theAcceptance = false;
            return false;
        }

        private bool RaiseAEExecuteNAction(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult)
        {
            if (AEExecuteNAction != null)
            {
                AEExecuteNAction(theAssociationId, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theRequest, out theResult);
                return true;
            }
            theResult = null;
            return false;
        }

        private bool RaiseAENotifyNEventReport(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, D360V4.Core.Data.Dataset theRequest, out D360V4.Core.Data.Dataset theResult)
        {
            if (AENotifyNEventReport != null)
            {
                AENotifyNEventReport(theAssociationId, theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theRequest, out theResult);
                return true;
            }
            theResult = null;
            return false;
        }
    }
}
