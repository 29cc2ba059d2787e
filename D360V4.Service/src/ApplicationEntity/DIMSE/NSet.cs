namespace D360V4.Service.ApplicationEntity.DIMSE
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Taldaro.Logger.Core;
  using D360V4.Core;
  using D360V4.Core.Data;
  using D360V4.Core.Data.IO;
  using D360V4.Service.UpperLayer.PDU.Items;

  /// <summary>
  ///   Supports the DIMSE N-Set service.
  /// </summary>
  internal partial class NSet : DIMSEServiceBase2
  {
    /// <summary>
    ///   Holds the stored N-Set indication primitive at the side of the acceptor SCU.
    /// </summary>
    private NSetRequest ourAcceptorIndication;

    /// <summary>
    ///   Holds the stored N-Set response primitive at the side of the acceptor SCU.
    /// </summary>
    private NSetResponse ourAcceptorResponse;

    /// <summary>
    ///   Holds the stored N-Set request primitive at the side of the requestor SCU.
    /// </summary>
    private NSetRequest ourRequestorRequest;

    /// <summary>
    ///   Holds the stored N-Set confirmation primitive at the side of the requestor SCU.
    /// </summary>
    private NSetResponse ourRequestorConfirmation;


    // Internal components

    /// <summary>
    ///   Gets the N-Set indication primitive that has been received from the requestor peer DIMSE
    ///   SCU.
    /// </summary>
    internal NSetRequest AcceptorIndication
    {
      get
      {
        return this.ourAcceptorIndication;
      }
    }

    /// <summary>
    ///   Gets the N-Set response primitive that has to be sent to the requestor peer DIMSE
    ///   SCU.
    /// </summary>
    internal NSetResponse AcceptorResponse
    {
      get
      {
        return this.ourAcceptorResponse;
      }
    }

    /// <summary>
    ///   Gets the N-Set request primitive that has to be sent to the acceptor peer DIMSE
    ///   SCU.
    /// </summary>
    internal NSetRequest RequestorRequest
    {
      get
      {
        return this.ourRequestorRequest;
      }
    }

    /// <summary>
    ///   Gets the N-Set confirmation primitive that has been received from the acceptor peer DIMSE
    ///   SCU.
    /// </summary>
    internal NSetResponse RequestorConfirmation
    {
      get
      {
        return this.ourRequestorConfirmation;
      }
    }

    internal NSet(AEDIMSEExchanger.Roles theRole)
      : base(theRole)
    {
    }

    /// <summary>
    /// The exchange counts as complete only once the confirmation from the acceptor peer has been
    /// stored and, when it announced a data set, once that data set has followed; an acceptor-side
    /// indication alone never completes it.
    /// </summary>
    internal override bool TaskCompleted()
    {
      // Is last SCU
      if (this.ourRequestorConfirmation != null && (this.ourRequestorConfirmation.Data != null || !this.ourRequestorConfirmation.DataSetFollows))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// The acceptor indication wins over the requestor request when both are set. With neither set
    /// there is no SOP class to report, so the call throws.
    /// </summary>
    internal override String AffectedSOPClassUID()
    {
      if (this.ourAcceptorIndication != null)
      {
        return this.ourAcceptorIndication.RequestedSOPClassUID.ToString();
      }
      else if (this.ourRequestorRequest != null)
      {
        return this.ourRequestorRequest.RequestedSOPClassUID.ToString();
      }

      throw new InvalidOperationException();
    }

    /// <summary>
    ///   Resets the requestor state.
    /// </summary>
    private void ResetRequestorState()
    {
      try
      {
        Logger.LogEvent(
          LogLevels.DebugInfo,
          "{E53C2CD4-5E93-43e4-8F0A-AF945E2F33B2}",
          LogCodes.METHOD_DESCRIPTION,
          LogModules.N_SET,
          "Resetting Requestor State");

        this.ourRequestorRequest = null;
        this.ourRequestorConfirmation = null;
      }
      catch (Exception theExc)
      {
        Logger.LogEvent(
          LogLevels.SysError,
          "{F0B11E9E-F53F-464e-A462-7C9CAADDFA06}",
          LogCodes.UNEXPECTED_METHOD_EXCEPTION,
          LogModules.N_SET,
          theExc.Message);
      }
    }

    /// <summary>
    /// Sends the N-Set command, then the modification dataset if the request carries one. Returns
    /// false on a failed command or data send or on any exception, which is logged rather than rethrown.
    /// </summary>
    internal bool IssueRequestPrimitive(NSetRequest theNSetRequest)
    {
      try
      {
        Logger.LogEvent(
          LogLevels.DebugInfo,
          "{B3D071C6-136B-4b2f-9BAE-26CF4C1C4D99}",
          LogCodes.METHOD_DESCRIPTION,
          LogModules.N_SET,
          "...");

        // Clears any earlier request and confirmation first, so a stale confirmation cannot make
        // TaskCompleted report the new exchange as done.
        ResetRequestorState();
        this.ourRequestorRequest = theNSetRequest;

        // The command set is encoded from the request itself; the modification data follows as
        // separate PDVs.
        MessageCommand2 aCmd = new MessageCommand2(
          true,
          theNSetRequest.ToDataset());

        List<PresentationDataValueItem> aListPDV = new List<PresentationDataValueItem>();

        // Presentation Context Id
        byte aPCId =
          this.RaiseRetrievePresentationContextId(
            theNSetRequest.RequestedSOPClassUID.ToString(),
            null // it is ok to use preferred transfer syntax
          );

        aListPDV.Add(new PresentationDataValueItem(aPCId, aCmd));

        // Data is sent only if the command PDV went out, so a dataset never follows a failed
        // command. A false from the command send is returned as false.
        if (!this.RaisePDataRequest(aListPDV)) return false;
        if (this.ourRequestorRequest.Data != null)
        {
          MemoryStream aMemStream = new MemoryStream();
          GenericStream aGenStream = new GenericStream(aMemStream);
          // The dataset must be encoded with the transfer syntax negotiated for this presentation
          // context, or the peer will misread it.
          string aTransferSyntaxName = this.RaiseRetrieveTransferSyntaxName(aPCId);
          DatasetWriter aWriter = new DatasetWriter(
            aGenStream,
            TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxName),
            TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxName));
          aWriter.WriteDataset(this.ourRequestorRequest.Data);
          // Rewinds the stream so SendPDUs reads the dataset from the start instead of from the
          // end of the written data.
          aMemStream.Position = 0;

          // Send PDUs
          if (!this.SendPDUs(aMemStream, null))
          {
            return false;
          }
        }

        return true;
      }
      catch (Exception theExc)
      {
        Logger.LogEvent(
          LogLevels.SysError,
          "{02E260B8-7EBE-4d2c-A369-A74615F981C8}",
          LogCodes.UNEXPECTED_METHOD_EXCEPTION,
          LogModules.N_SET,
          theExc.Message);
        return false;
      }
    }

    /// <summary>
    /// Stores the peer's confirmation and signals the waiting side. An exception is logged and
    /// swallowed, so the caller gets no failure back.
    /// </summary>
    internal void ManageConfirmationPrimitive(NSetResponse theNSetResponse)
    {
      try
      {
        Logger.LogEvent(
          LogLevels.DebugInfo,
          "{30B3E8AA-AC08-4380-A45A-76B4B601C180}",
          LogCodes.METHOD_DESCRIPTION,
          LogModules.N_SET,
          "...");

        this.ourRequestorConfirmation = theNSetResponse;
        this.RegisterSignalFromRemote();
      }
      catch (Exception theExc)
      {
        Logger.LogEvent(
          LogLevels.SysError,
          "{9098EA03-0474-4d30-9462-C86E0D57E710}",
          LogCodes.UNEXPECTED_METHOD_EXCEPTION,
          LogModules.N_SET,
          theExc.Message);
      }
    }

    /// <summary>
    /// Requires a stored confirmation; it is called only after that check in ManageDataIndication.
    /// </summary>
    private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId)
    {
      this.ourRequestorConfirmation.Data = this.GetDatasetFromMessageData(
        theMessageData,
        thePresentationContextId);
    }

    private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId)
    {
      this.ourAcceptorIndication.Data = this.GetDatasetFromMessageData(
        theMessageData,
        thePresentationContextId);
    }

    /// <summary>
    /// Routes an incoming dataset to the requestor confirmation or the acceptor indication. Data
    /// that arrives before either primitive exists throws and is only logged.
    /// </summary>
    internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId)
    {
      try
      {
        Logger.LogEvent(
          LogLevels.DebugInfo,
          "{F61B3EBD-B33F-4ab6-AA54-D9073B2D0DCD}",
          LogCodes.METHOD_DESCRIPTION,
          LogModules.N_SET,
          "...");

        // Confirmation data is accepted only after its command has arrived, because the data
        // attaches to the stored confirmation object.
        if (this.ourRequestorRequest != null && this.ourRequestorConfirmation != null)
        {
          this.ManageConfirmationData(theData, thePresentationContextId);
        }
        else if (this.ourAcceptorIndication != null)
        {
          this.ManageIndicationData(theData, thePresentationContextId);
        }
        else
        {
          throw new InvalidOperationException();
        }

        // The remote signal is raised only after the data has been stored, so a waiter never sees
        // a confirmation without its data.
        this.RegisterSignalFromRemote();
      }
      catch (Exception theExc)
      {
        Logger.LogEvent(
          LogLevels.SysError,
          "{09BFF95E-D635-4468-B699-0F91C4BA09D9}",
          LogCodes.UNEXPECTED_METHOD_EXCEPTION,
          LogModules.N_SET,
          theExc.Message);
      }
    }
  }
}
