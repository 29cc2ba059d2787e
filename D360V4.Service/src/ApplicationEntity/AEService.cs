/*
 * Manages DICOM application-entity associations for one local AE title, sitting between a lower
 * down connector and an outer owner. Inbound associations arrive as MustCreateAEAssociation events
 * from the down connector, and outbound ones are opened through EstablishAssociation. Both kinds
 * become AEAssociation objects that share one AEAssociationConnector and are kept in one pool
 * keyed by association id. Each request an association raises on that connector (store, find,
 * move, get, N-ACTION, N-EVENT-REPORT and address or dataset lookups) is relayed one-to-one to an
 * internal event of this class, which the owner subscribes to. Release, abort and lookup by id
 * work on the pool, and MustCloseAEAssociation removes entries from it.
 */
using Taldaro.Logger.Core;

using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.ApplicationEntity.Implementation;
using D360V4.Service.MediaStorage;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer;
using D360V4.Service.UpperLayer.Parameters;
using static D360V4.Service.ServiceStack;

using System;
using System.Collections.Generic;
using System.IO;

namespace D360V4.Service.ApplicationEntity
{
    /// <summary>
    /// Built only from inside its assembly, since the constructor is internal. Event wiring and the
    /// pool exist from construction on, while Start and Stop only manage a started flag and, on
    /// Stop, empty the pool.
    /// </summary>
    public class AEService
    {

        #region[ AE Service ]
        /// <summary>
        /// Holds every live AEAssociation, inbound and outbound alike, keyed by the association id
        /// that the down connector assigned. Release, abort, lookup and close all find associations
        /// here by that id.
        /// </summary>
        private AssociationPool ourAEAssociationPool;
        /// <summary>
        /// Created once and handed to every AEAssociation as its IAEServiceConnector. The
        /// associations raise their OUT events on it, and those events come back to the handlers in
        /// this class.
        /// </summary>
        private IAEAssociationConnector ourAEAssociationConnector;
        /// <summary>
        /// Lower-layer connector passed to the constructor. It opens outbound upper-layer
        /// connections, hands out the data and association services for an id, and raises
        /// MustCreateAEAssociation and MustCloseAEAssociation.
        /// </summary>
        private IAEDownConnector ourAEDownConnector;

        /// <summary>
        /// Local AE title, used as the own title of every association this service creates in
        /// either role.
        /// </summary>
        private string ourAET;
        /// <summary>
        /// Guarded by ourIsStartedLock in Start and Stop. None of the association handlers check
        /// it.
        /// </summary>
        private bool ourIsStarted;

        /// <summary>
        /// Serializes Start and Stop, so the check of ourIsStarted and its change happen as one
        /// step.
        /// </summary>
        private object ourIsStartedLock = new object();

        /// <summary>
        /// Subscribes to all down-connector and association-connector events right away. Nothing
        /// here waits for Start, so an inbound association raised by the down connector is handled
        /// even before Start is called.
        /// </summary>
        internal AEService(IAEDownConnector theAEDownConnector, string theAET)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{826873EE-E7B8-4a4b-BA00-E573FAFC0D3A}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Initializing AEService", new string[] { string.Concat("theAET=", theAET) });
                this.ourAEDownConnector = theAEDownConnector;
                this.ourAET = theAET;
                this.ourAEAssociationPool = new AssociationPool(LogModules.SERVICE_AE_APPPOOL);
                this.ourAEAssociationConnector = new AEAssociationConnector();
                // The two Must* events drive the pool: create adds and starts an acceptor
                // association, and close removes one.
                this.ourAEDownConnector.MustCreateAEAssociation += new MustCreateAEAssociationEventHandler(this.ourAEDownConnector_MustCreateAEAssociation);
                this.ourAEDownConnector.MustCloseAEAssociation += new MustCloseAEAssociationEventHandler(this.ourAEDownConnector_MustCloseAEAssociation);
                // Each OUT event is forwarded by a handler below to the matching internal event at
                // the end of the class. The outer subscriber therefore answers requests that come
                // from any association in the pool.
                this.ourAEAssociationConnector.OUTFinalizeStore += new OUTFinalizeStoreEventHandler(this.ourAEAssociationConnector_OUTFinalizeStore);
                this.ourAEAssociationConnector.OUTInitiateStore += new OUTInitiateStoreEventHandler(this.ourAEAssociationConnector_OUTInitiateStore);
                this.ourAEAssociationConnector.OUTGetEstablishedAssociation += new OUTGetEstablishedAssociationEventHandler(this.ourAEAssociationConnector_OUTGetEstablishedAssociation);
                this.ourAEAssociationConnector.OUTExecuteCFindQuery += new OUTExecuteCFindQueryEventHandler(this.ourAEAssociationConnector_OUTExecuteCFindQuery);
                this.ourAEAssociationConnector.OUTExecuteCMoveQuery += new OUTExecuteCMoveQueryEventHandler(this.ourAEAssociationConnector_OUTExecuteCMoveQuery);
                this.ourAEAssociationConnector.OUTExecuteCGetQuery += new OUTExecuteCGetQueryEventHandler(this.ourAEAssociationConnector_OUTExecuteCGetQuery);
                this.ourAEAssociationConnector.OUTGetPresentationAddress += new OUTGetPresentationAddressEventHandler(this.ourAEAssociationConnector_OUTGetPresentationAddress);
                this.ourAEAssociationConnector.OUTGetRemoteIPAddress += new OUTGetRemoteIPAddressEventHandler(this.ourAEAssociationConnector_OUTGetRemoteIPAddress);
                this.ourAEAssociationConnector.OUTGetDatasetFromLocalResource += new OUTGetDatasetFromLocalResourceEventHandler(this.ourAEAssociationConnector_OUTGetDatasetFromLocalResource);
                this.ourAEAssociationConnector.OUTNotifyCMOVEProgression += new OUTNotifyCMOVEProgressionEventHandler(this.ourAEAssociationConnector_OUTNotifyCMOVEProgression);
                this.ourAEAssociationConnector.OUTNotifyCGetProgression += new OUTNotifyCGetProgressionEventHandler(this.ourAEAssociationConnector_OUTNotifyCGetProgression);
                this.ourAEAssociationConnector.OUTEvaluateCallingAET += new OUTEvaluateCallingAETEventHandler(this.ourAEAssociationConnector_OUTEvaluateCallingAET);
                this.ourAEAssociationConnector.OUTExecuteNAction += new OUTExecuteNActionEventHandler(this.ourAEAssociationConnector_OUTExecuteNAction);
                this.ourAEAssociationConnector.OUTNotifyNEventReport += new OUTNotifyNEventReportEventHandler(this.ourAEAssociationConnector_OUTNotifyNEventReport);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{00434748-506B-4ba4-AFE5-CC2537834559}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                // A failure during wiring is logged and then passed on to the caller, so no
                // half-built service is returned.
                throw exception;
            }
        }

        /// <summary>
        /// Returns false instead of throwing, with a message in theErrorMessage. A second Start
        /// without a Stop in between yields "already started". Success leaves theErrorMessage
        /// empty.
        /// </summary>
        internal bool Start(out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{DF26D846-B68E-4864-AD01-01A692F1E0EC}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Starting AEService", null);
                lock (this.ourIsStartedLock)
                {
                    if (this.ourIsStarted)
                    {
                        theErrorMessage = "AE service has been already started.";
                        return false;
                    }
                    // Sets only the flag. No listener or connection is opened here.
                    this.ourIsStarted = true;
                    theErrorMessage = "";
                    Logger.LogEvent(LogLevels.Info, "{A33F121E-1799-4594-918B-0B3996F71A03}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "AEService has been started", null);
                    return true;
                }
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{17820A4A-2AE7-4097-86FA-95400A43A0C5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                theErrorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Clears the pool and the flag under the lock. Any exception, including the one for a
        /// service that was never started, is caught and logged, so the caller gets no failure
        /// signal.
        /// </summary>
        internal void Stop()
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{ED7D6CA3-CF47-4b6f-8734-F296FC1BA7AF}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Stopping AEService", null);
                lock (this.ourIsStartedLock)
                {
                    if (!this.ourIsStarted)
                    {
                        // Caught by the outer catch just below, so stopping a service that is not
                        // started only writes an error log entry and returns normally.
                        throw new InvalidOperationException("AE Service has not been started.");
                    }
                    // The pool is emptied while the lock is still held. A concurrent Start
                    // therefore cannot mark the service started before the old associations are
                    // gone.
                    this.ourAEAssociationPool.RemoveAll();
                    this.ourIsStarted = false;
                }
                Logger.LogEvent(LogLevels.Info, "{8B340254-FCB3-4ada-BE7C-CE24F194C0B1}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "AEService has been stopped", null);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{9FA78F50-2D24-4003-8D57-FF07754521FF}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
            }
        }

        /// <summary>
        /// Read without taking ourIsStartedLock. It can briefly differ from the outcome of a Start
        /// or Stop that is running on another thread.
        /// </summary>
        internal bool IsStarted
        {
            get
            {
                return this.ourIsStarted;
            }
        }

        internal string AET
        {
            get
            {
                return this.ourAET;
            }
        }

        /// <summary>
        /// Asks the down connector to open an outbound upper-layer connection to theRemoteAddress.
        /// The success flag, the new association id and the error message are passed back
        /// unchanged. Exceptions are logged and rethrown.
        /// </summary>
        private bool ourAEDownConnector_CreateULAssociation(PresentationAddress theRemoteAddress, out int theAssociationId, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{923BB4C2-BAEA-4c31-A1D8-A3E72EB4B6CD}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Creating ULAssociation on AEDownConnector", new string[] { string.Concat("theRemoteAddress=", theRemoteAddress.IPAddress, ":", theRemoteAddress.Port.ToString()) });
                return this.ourAEDownConnector.CreateULOutboundAssociation(theRemoteAddress, out theAssociationId, out theErrorMessage);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{9DC9259C-7D89-42d1-A6B5-8FB0CF94892C}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the data service that the down connector holds for the given association id.
        /// This and the association-service lookup are called as a pair before an AEAssociation is
        /// built.
        /// </summary>
        private void ourAEDownConnector_GetDataService(int theAssociationId, out ULDataService theULDataService)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{311DB664-5A6D-4cc8-A22B-51A1FF8AACDF}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving Data Service from AEDownConnector", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                this.ourAEDownConnector.GetDataService(theAssociationId, out theULDataService);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{573C3148-91F5-4221-88CC-046497F4F2FA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the association service for the id. Its AssociateService is read by the inbound
        /// handler to obtain the calling AE title.
        /// </summary>
        private void ourAEDownConnector_GetAssociationService(int theAssociationId, out ULAssociationService theULAssociationService)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{A1BFC64E-4503-4477-8205-E22F874DCA89}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving Association Service from AEDownConnector", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                this.ourAEDownConnector.GetAssociationService(theAssociationId, out theULAssociationService);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{E25D3412-A6E4-42ea-ADB0-3F4A2E6CE2BD}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Handles an inbound association that the down connector has already accepted at its
        /// level. It wraps the id's services in an AEAssociation acting as Acceptor, registers it
        /// in the pool and starts it.
        /// </summary>
        private void ourAEDownConnector_MustCreateAEAssociation(int theAssociationId)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{614F6F03-B492-4c49-A5EF-2E2FBFA248E8}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Creating AEAssociation", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                ULDataService uLDataService = null;
                ULAssociationService uLAssociationService = null;
                this.ourAEDownConnector_GetDataService(theAssociationId, out uLDataService);
                this.ourAEDownConnector_GetAssociationService(theAssociationId, out uLAssociationService);
                // The remote title comes from the calling AET of the received A-ASSOCIATE
                // indication. The local title is always ourAET.
                AEAssociation aEAssociation = new AEAssociation(AssociationRoles.Acceptor, (IAEServiceConnector)this.ourAEAssociationConnector, uLAssociationService, uLDataService, this.ourAET, uLAssociationService.AssociateService.Acceptor.Indication.CallingAET);
                // Added to the pool before Start, so the association is already findable under
                // theAssociationId once it begins running.
                this.ourAEAssociationPool.Add(aEAssociation, theAssociationId);
                aEAssociation.Start();
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{BA62A3D2-E903-4bf5-A206-B634E942AC1D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                // Rethrown so that the down connector that raised the event sees the failure.
                throw exception;
            }
        }

        /// <summary>
        /// Looks up the association for the id and removes it from the pool. ReleaseAssociation
        /// polls the pool for exactly this removal.
        /// </summary>
        private void ourAEDownConnector_MustCloseAEAssociation(int theAssociationId)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{DF35DA1B-35D6-41fb-AD68-175C0C81F341}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Closing AEAssociation", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                AEAssociation association = (AEAssociation)this.ourAEAssociationPool.GetAssociation(theAssociationId);
                this.ourAEAssociationPool.Remove(association);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{3EDE5337-773E-47c8-9AD8-3A5FB8FF18CE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        #endregion


        #region[ ourAEAssociationConnector events ]
        /// <summary>
        /// Lets an association ask for a new outbound association to another AE. The request is
        /// opened through EstablishAssociation, and the pooled object for the new id is returned.
        /// The establishing result and error message are discarded, so the requester sees only true
        /// or false and a null association on failure.
        /// </summary>
        private bool ourAEAssociationConnector_OUTGetEstablishedAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{5C1B8E54-5C15-4378-88F6-B4D60904E36B}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Establishing AEAssociation", new string[] { string.Concat("theRemoteAddress=", theRemoteAddress.IPAddress, ":", theRemoteAddress.Port.ToString()), string.Concat("theRemoteAET=", theRemoteAET) });
                EstablishingResult establishingResult;
                int associationId = 0;
                string errorMessage = "";
                theAssociation = null;
                if (this.EstablishAssociation(theRemoteAddress, theRemoteAET, thePresentationContext, out establishingResult, out associationId, out errorMessage))
                {
                    // EstablishAssociation has already added the new association to the pool under
                    // associationId, so it can be fetched back from there.
                    theAssociation = (AEAssociation)this.ourAEAssociationPool.GetAssociation(associationId);
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{25FB1C13-D58D-441c-91DC-56E2D4CC22E1}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// First half of an incoming C-STORE. The outer StoringDicomFile subscriber receives the
        /// file meta information and supplies the stream that the incoming object is written to.
        /// </summary>
        private bool ourAEAssociationConnector_OUTInitiateStore(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{F105A71A-1FDC-4dbc-8C0D-65EE5300F596}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Initiating store", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.StoringDicomFile(theAssociationId, theFileMetaInformation, out theTargetStream);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{7094BA08-2B6C-4fed-9C93-C52E34DBEE6F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Second half of a C-STORE. The same stream is handed back with the affected SOP class and
        /// instance UIDs, and the subscriber returns the C-STORE status sent to the peer.
        /// </summary>
        private bool ourAEAssociationConnector_OUTFinalizeStore(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theCStoreStatus)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{25EFA627-D569-4606-BA63-9A364A7F0302}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Terminating store", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theAffectedSOPClassUID=", theAffectedSOPClassUID), string.Concat("theAffectedSOPInstanceUID=", theAffectedSOPInstanceUID) });
                return this.StoredDicomFile(theAssociationId, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{7094BA08-2B6C-4fed-9C93-C52E34DBEE6F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// C-GET queries use the same FindingResources event as C-MOVE. A subscriber cannot tell
        /// the two apart by the event alone, only by the association id.
        /// </summary>
        private bool ourAEAssociationConnector_OUTExecuteCGetQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{AC143D25-B08D-469d-BF2A-416B42F0CEAE}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Executing CGet Query on local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.FindingResources(theAssociationId, theDataset, out theAEResources);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{FC23EE67-F784-4696-B81F-99E5BECB9726}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Resolves the resources that a C-MOVE request names by its identifier dataset, using the
        /// same path as C-GET above.
        /// </summary>
        private bool ourAEAssociationConnector_OUTExecuteCMoveQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{2DD9A0E9-E408-4658-98C0-9BAC88E5184B}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Executing CMove Query on local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.FindingResources(theAssociationId, theDataset, out theAEResources);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{99B95175-8655-4091-A2DC-8A1D2304C567}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// C-FIND is relayed with its affected SOP class UID and identifier dataset. The subscriber
        /// returns one dataset for each match.
        /// </summary>
        private bool ourAEAssociationConnector_OUTExecuteCFindQuery(int theAssociationId, string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{33940AC7-4B43-44f7-AEB2-696FECED45D5}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Executing CFind Query on local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.Finding(theAssociationId, theAffectedSOPClassUID, theDataSet, out theResult);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{3B1BE584-40EC-4cf1-B083-48578EFADD54}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Maps the C-MOVE destination AE title to a network address through the
        /// RetrievingPresentationAddress subscriber, so that a connection to that destination can
        /// be opened.
        /// </summary>
        private bool ourAEAssociationConnector_OUTGetPresentationAddress(int theAssociationId, string theMoveDestinationAET, out PresentationAddress theTargetAddress)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{D75EF5E4-13D0-4241-9351-E8FC8453AE04}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving target presentation address from local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theMoveDestinationAET=", theMoveDestinationAET) });
                return this.RetrievingPresentationAddress(theAssociationId, theMoveDestinationAET, out theTargetAddress);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{C0241248-7298-4924-90E1-430896BD61A5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Asks the GetRemoteIPAddress subscriber for the peer IP address of the given association.
        /// </summary>
        private bool ourAEAssociationConnector_OUTGetRemoteIPAddress(int theAssociationId, out string theRemoteIPAddress)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{405BE306-5CC8-4244-A6B5-1AB328EE0CEE}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving target presentation address from local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.GetRemoteIPAddress(theAssociationId, out theRemoteIPAddress);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{A3B78554-3ADD-42ed-BF25-F9F4C8E83B81}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Loads a locally held dataset by its id through RetrievingDataset. The id is one the
        /// subscriber itself produced, for example in an AEResource.
        /// </summary>
        private bool ourAEAssociationConnector_OUTGetDatasetFromLocalResource(int theAssociationId, string theDatasetId, out Dataset theDataset)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{D1E5676F-F6A3-4b67-B67D-C177AF100810}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving dataset from local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theDatasetId=", theDatasetId) });
                return this.RetrievingDataset(theAssociationId, theDatasetId, out theDataset);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{68E88FFA-CA0B-4b0e-9DDA-C90CEE0636B5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Relays C-MOVE sub-operation counts (remaining, completed, failed, warning) to the owner.
        /// Each count is a ushort, so it ranges from 0 to 65535.
        /// </summary>
        private bool ourAEAssociationConnector_OUTNotifyCMOVEProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{C8356F27-1E1D-4981-9700-EC20C8EB23E8}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Notifying CMOVE progression to local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theRemainingSubOperations=", theRemainingSubOperations.ToString()), string.Concat("theCompletedSubOperations=", theCompletedSubOperations.ToString()), string.Concat("theFailedSubOperations=", theFailedSubOperations.ToString()), string.Concat("theWarningSubOperations=", theWarningSubOperations.ToString()) });
                return this.NotifyCMOVEProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{88A05346-4F0E-4e5f-B60D-1093F9448B89}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Same counters as the C-MOVE notification, but for C-GET and raised through
        /// NotifyCGetProgression.
        /// </summary>
        private bool ourAEAssociationConnector_OUTNotifyCGetProgression(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{DF5A6975-AF3D-48f4-810C-88DE9D861AC2}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Notifying CGET progression to local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theRemainingSubOperations=", theRemainingSubOperations.ToString()), string.Concat("theCompletedSubOperations=", theCompletedSubOperations.ToString()), string.Concat("theFailedSubOperations=", theFailedSubOperations.ToString()), string.Concat("theWarningSubOperations=", theWarningSubOperations.ToString()) });
                return this.NotifyCGetProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{A8813D4C-5E2A-4341-BF96-FD72D81153A6}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Lets the owner accept or reject the calling AE title. The return value reports whether
        /// the evaluation ran, while theAcceptance carries the decision.
        /// </summary>
        private bool ourAEAssociationConnector_OUTEvaluateCallingAET(int theAssociationId, string theAET, out bool theAcceptance)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{2FEFE3CD-EC15-4905-81AD-DD97B62466E5}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Requesting to evaluate the calling AET to local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()), string.Concat("theAET=", theAET) });
                return this.EvaluateCallingAET(theAssociationId, theAET, out theAcceptance);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{B523FC9E-C119-461F-AD89-54C895FF42C0}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Relays an N-ACTION request with its requested SOP class, instance and action dataset.
        /// The subscriber fills theResult with the reply dataset.
        /// </summary>
        private bool ourAEAssociationConnector_OUTExecuteNAction(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{AE52370C-AC99-4869-9B7D-ACDE7F45EEF5}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Executing NAction on local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.ExecuteNAction(theAssociationId, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataSet, out theResult);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{68CF8C0C-566F-4744-983E-8FC6DA8B4F72}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }

        /// <summary>
        /// Relays an N-EVENT-REPORT with its event type and affected SOP class and instance. The
        /// subscriber returns a reply dataset.
        /// </summary>
        private bool ourAEAssociationConnector_OUTNotifyNEventReport(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.Trace, "{7CF90CED-D4D4-492F-8155-CE95B6717412}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Notifying NEventReport on local AE", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return this.NotifyNEventReport(theAssociationId, theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataSet, out theResult);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{277C09FE-E4AB-4274-AED3-3ACBF62CD65A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }
        #endregion


        #region[ Enable AE Service functions ]
        /// <summary>
        /// Opens an outbound association. The down connector first creates the upper-layer
        /// connection and assigns an id. The service then wraps that connection in an AEAssociation
        /// acting as Requestor, pools and starts it, and finally negotiates it with Establish.
        /// Unlike the relay handlers, this method never throws: failures come back as false with a
        /// result and a message.
        /// </summary>
        internal bool EstablishAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out EstablishingResult theEstablishingResult, out int theAssociationId, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.Debug, "{ABD47C32-3823-4b21-8C2C-156698A5626E}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Establishing Association", new string[] { string.Concat("theRemoteAET=", theRemoteAET), string.Concat("theRemoteAddress=", theRemoteAddress.IPAddress, ":", theRemoteAddress.Port.ToString()) });
                // When the lower layer cannot open the connection, the error message from
                // CreateULOutboundAssociation is kept, the result is RequestFailure and the id is
                // 0.
                if (this.ourAEDownConnector_CreateULAssociation(theRemoteAddress, out theAssociationId, out theErrorMessage))
                {
                    ULDataService uLDataService = null;
                    ULAssociationService uLAssociationService = null;
                    this.ourAEDownConnector_GetDataService(theAssociationId, out uLDataService);
                    this.ourAEDownConnector_GetAssociationService(theAssociationId, out uLAssociationService);
                    // Requestor role, with the caller's theRemoteAET as the peer title and ourAET
                    // as the local title.
                    AEAssociation aEAssociation = new AEAssociation(AssociationRoles.Requestor, (IAEServiceConnector)this.ourAEAssociationConnector, uLAssociationService, uLDataService, this.ourAET, theRemoteAET);
                    this.ourAEAssociationPool.Add(aEAssociation, theAssociationId);
                    // Start runs before Establish, so the association is running and pooled when
                    // negotiation begins.
                    aEAssociation.Start();
                    // Negotiates the presentation contexts with the peer. A failed negotiation
                    // returns false with the establishing result and message that Establish
                    // produced.
                    if (!aEAssociation.Establish(theRemoteAET, theRemoteAddress, thePresentationContext, out theEstablishingResult, out theErrorMessage))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    theEstablishingResult = EstablishingResult.RequestFailure;
                    theAssociationId = 0;
                    return false;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including those rethrown by the helper methods, becomes a false
                // return with RequestFailure, id 0 and the exception message.
                Logger.LogEvent(LogLevels.Error, "{0913C800-1E1C-44ef-B42E-68DBC4BD3FF6}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                theEstablishingResult = EstablishingResult.RequestFailure;
                theAssociationId = 0;
                theErrorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Requests a graceful release and then waits up to theTimeout seconds for the association
        /// to leave the pool. Success means the entry is gone, not just that Release returned true.
        /// </summary>
        internal bool ReleaseAssociation(int theAssociationId, int theTimeout, out ReleasingResult theReleasingResult, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.Debug, "{7C411CDA-EF07-4f11-977B-009F064F23CF}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Releasing Association", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                try
                {
                    AEAssociation association = (AEAssociation)this.ourAEAssociationPool.GetAssociation(theAssociationId);
                    // A missing id is reported as RequestFailure with "Association not found.",
                    // without an exception.
                    if (association == null)
                    {
                        theReleasingResult = ReleasingResult.RequestFailure;
                        theErrorMessage = "Association not found.";
                        return false;
                    }
                    // If Release itself fails, its own result and message are returned and no
                    // waiting is done.
                    if (!association.Release(out theReleasingResult, out theErrorMessage))
                    {
                        return false;
                    }
                    // Polls every 10 ms, with i counting elapsed milliseconds. For theTimeout = 2,
                    // i runs 0, 10, …, 1990, which is 200 checks and about 2 seconds. For
                    // theTimeout of 0 or less the loop never runs and the method reports Timeout
                    // at once.
                    for (int i = 0; i < theTimeout * 1000; i += 10)
                    {
                        // The entry disappears when the down connector raises
                        // MustCloseAEAssociation and the handler above removes it.
                        if (this.ourAEAssociationPool.GetAssociation(theAssociationId) == null)
                        {
                            theReleasingResult = ReleasingResult.Success;
                            return true;
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                    // The association is still pooled after the wait. theErrorMessage keeps
                    // whatever Release set.
                    theReleasingResult = ReleasingResult.Timeout;
                    return false;
                }
                catch (ObjectDisposedException)
                {
                    theReleasingResult = ReleasingResult.RequestFailure;
                    theErrorMessage = "Association not found.";
                    return false;
                }
                catch (Exception exception)
                {
                    // Other exceptions go to the outer catch, which logs them with the association
                    // id and turns them into RequestFailure.
                    throw exception;
                }
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{FB89B446-D67D-444a-8C10-9D913BB651D9}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                theReleasingResult = ReleasingResult.RequestFailure;
                theErrorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Aborts the association and returns as soon as Abort returns. Unlike ReleaseAssociation,
        /// it does not wait for the entry to leave the pool.
        /// </summary>
        internal bool AbortAssociation(int theAssociationId, out AbortingResult theAbortingResult, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.Debug, "{B2607EB2-3D1F-4a85-A165-E0015EBCCBDB}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Releasing Association", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                try
                {
                    // A null result from the pool or an ObjectDisposedException is reported as
                    // RequestFailure with "Association not found.".
                    AEAssociation association = (AEAssociation)this.ourAEAssociationPool.GetAssociation(theAssociationId);
                    if (association == null)
                    {
                        theAbortingResult = AbortingResult.RequestFailure;
                        theErrorMessage = "Association not found.";
                        return false;
                    }
                    if (!association.Abort(out theAbortingResult, out theErrorMessage))
                    {
                        return false;
                    }
                    return true;
                }
                catch (ObjectDisposedException)
                {
                    theAbortingResult = AbortingResult.RequestFailure;
                    theErrorMessage = "Association not found.";
                    return false;
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{5F490903-90EB-4362-8590-86B6625C0D04}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                theAbortingResult = AbortingResult.RequestFailure;
                theErrorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns whatever the pool holds for the id, cast to AEAssociation. Other methods here
        /// treat a null result as "not found", so callers should check for null. Exceptions are
        /// logged and rethrown.
        /// </summary>
        internal AEAssociation GetAssociation(int theAssociationId)
        {
            try
            {
                Logger.LogEvent(LogLevels.Debug, "{0394C6ED-57F5-45df-9B7D-FA5013CF8147}", LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_AE, "Retrieving Association", new string[] { string.Concat("theAssociationId=", theAssociationId.ToString()) });
                return (AEAssociation)this.ourAEAssociationPool.GetAssociation(theAssociationId);
            }
            catch (Exception exception)
            {
                Logger.LogEvent(LogLevels.Error, "{26E4A6B8-D70A-4386-A5FE-70B6F83558DC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_AE, exception.Message, null);
                throw exception;
            }
        }
        #endregion


        #region[ AE Service Interface definition ]
        /// <summary>
        /// The delegates and events below are the upward interface to the owner. Each returns true
        /// on success and passes its results through out parameters. The OUT handlers above call
        /// them directly, so the owner must subscribe before associations start sending requests.
        /// </summary>
        internal delegate bool StoringDicomFileEventHandler(int theAssociationId, FileMetaInformation theFileMetaInformation, out Stream theTargetStream);
        /// <summary>
        /// Raised when a C-STORE begins. The subscriber decides where the object goes by returning
        /// a writable stream.
        /// </summary>
        internal event StoringDicomFileEventHandler StoringDicomFile;

        /// <summary>
        /// Raised after the object has been written to the stream returned by StoringDicomFile. The
        /// subscriber returns the C-STORE status.
        /// </summary>
        internal delegate bool StoredDicomFileEventHandler(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theStatus);
        internal event StoredDicomFileEventHandler StoredDicomFile;

        /// <summary>
        /// C-FIND matching: given the SOP class and key fields, the subscriber returns one dataset
        /// per match.
        /// </summary>
        internal delegate bool FindingEventHandler(int theAssociationId, string theAffectedSOPClassUID, Dataset theKeyFields, out List<Dataset> theResults);
        internal event FindingEventHandler Finding;

        /// <summary>
        /// Shared by C-MOVE and C-GET. The subscriber returns the resources that match the key
        /// fields.
        /// </summary>
        internal delegate bool FindingResourcesEventHandler(int theAssociationId, Dataset theKeyFields, out List<AEResource> theResults);
        internal event FindingResourcesEventHandler FindingResources;

        /// <summary>
        /// Resolves an AE title to the presentation address used to reach it.
        /// </summary>
        internal delegate bool RetrievingPresentationAddressEventHandler(int theAssociationId, string theAET, out PresentationAddress thePresentationAddress);
        internal event RetrievingPresentationAddressEventHandler RetrievingPresentationAddress;

        /// <summary>
        /// Returns the dataset stored under theDatasetId.
        /// </summary>
        internal delegate bool RetrievingDatasetEventHandler(int theAssociationId, string theDatasetId, out Dataset theDataset);
        internal event RetrievingDatasetEventHandler RetrievingDataset;

        /// <summary>
        /// Receives C-MOVE sub-operation counters for an association.
        /// </summary>
        internal delegate bool NotifyCMOVEProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        internal event NotifyCMOVEProgressionEventHandler NotifyCMOVEProgression;

        /// <summary>
        /// Receives C-GET sub-operation counters, with the same meaning as for C-MOVE.
        /// </summary>
        internal delegate bool NotifyCGetProgressionEventHandler(int theAssociationId, ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        internal event NotifyCGetProgressionEventHandler NotifyCGetProgression;

        /// <summary>
        /// Supplies the peer IP address for an association id as a string.
        /// </summary>
        internal delegate bool GetRemoteIPAddressEventHandler(int theAssociationId, out string theRemoteIPAddress);
        internal event GetRemoteIPAddressEventHandler GetRemoteIPAddress;

        /// <summary>
        /// Decides whether a calling AE title is accepted, separate from whether the call
        /// succeeded.
        /// </summary>
        internal delegate bool EvaluateCallingAETEventHandler(int theAssociationId, string theAET, out bool theAcceptance);
        internal event EvaluateCallingAETEventHandler EvaluateCallingAET;

        /// <summary>
        /// Performs an N-ACTION on the requested SOP instance and returns the reply dataset.
        /// </summary>
        internal delegate bool ExecuteNActionEventHandler(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theRequest, out Dataset theResult);
        internal event ExecuteNActionEventHandler ExecuteNAction;

        /// <summary>
        /// Handles an N-EVENT-REPORT of the given event type and returns the reply dataset.
        /// </summary>
        internal delegate bool NotifyNEventReportEventHandler(int theAssociationId, ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theRequest, out Dataset theResult);
        internal event NotifyNEventReportEventHandler NotifyNEventReport;
        #endregion
    }
}
