/*
 * Reads and writes PDUs over one TCP/IP network stream and turns each incoming PDU into a typed
 * event. The constructor wraps the same stream in a PDUReader and a PDUWriter and creates, without
 * starting, a reader thread. Start runs PDUReaderLoop on that thread, which reads one PDU at a
 * time and hands it to ManagePDU for dispatch by PDUType. The loop raises StreamEnd when the
 * reader returns null or the stop flag is seen. WritePDU sends on the caller's thread, and
 * failures are reported through UnexpectedError with a string naming the catch block.
 */
using D360V4.Service.UpperLayer.PDU;
using System;
using System.Threading;
using System.Net.Sockets;
using D360V4.Service;
using D360V4.Service.TCPIP;
namespace D360V4.Service.UpperLayer {
  internal class ULPDUExchanger {
    /// <summary>
    /// The string is a fixed identifier of the catch block that reported the exception, letting
    /// handlers tell failure points apart.
    /// </summary>
    internal delegate void UnexpectedErrorEventHandler(Exception theException, string theCallPointID);
    internal delegate void ReceivedAAssociateRQPDUEventHandler(AAssociateRQ theAAssociateRQ);
    internal delegate void ReceivedAAssociateACPDUEventHandler(AAssociateAC theAAssociateAC);
    internal delegate void ReceivedAAssociateRJPDUEventHandler(AAssociateRJ theAAssociateRJ);
    internal delegate void ReceivedPDataTFPDUEventHandler(PDataTF thePDataTF);
    internal delegate void ReceivedAReleaseRQPDUEventHandler(AReleaseRQ theAReleaseRQ);
    internal delegate void ReceivedAReleaseRPPDUEventHandler(AReleaseRP theAReleaseRP);
    internal delegate void ReceivedAAbortRQPDUEventHandler(AAbortRQ theAAbortRQ);
    internal delegate void ReceivedUnrecognizedPDUEventHandler();
    internal delegate void StreamEndEventHandler();
    internal event ReceivedAAbortRQPDUEventHandler ReceivedAAbortRQPDU;
    internal event ReceivedAAssociateACPDUEventHandler ReceivedAAssociateACPDU;
    internal event ReceivedAAssociateRJPDUEventHandler ReceivedAAssociateRJPDU;
    internal event ReceivedAAssociateRQPDUEventHandler ReceivedAAssociateRQPDU;
    internal event ReceivedAReleaseRPPDUEventHandler ReceivedAReleaseRPPDU;
    internal event ReceivedAReleaseRQPDUEventHandler ReceivedAReleaseRQPDU;
    internal event ReceivedPDataTFPDUEventHandler ReceivedPDataTFPDU;
    internal event ReceivedUnrecognizedPDUEventHandler ReceivedUnrecognizedPDU;
    internal event StreamEndEventHandler StreamEnd;
    internal event UnexpectedErrorEventHandler UnexpectedError;
    void RaiseUnexpectedError(Exception theException, string theCallPointID) {
      if (this.UnexpectedError != null) {
        this.UnexpectedError(theException, theCallPointID);
      }
    }
    /// <summary>
    /// Unlike RaiseUnexpectedError and RaiseStreamEnd, this and the other PDU Raise methods invoke
    /// the event without a null check. A handler must therefore be attached before Start. If none
    /// is, the resulting NullReferenceException is caught in ManagePDU and reported through
    /// UnexpectedError.
    /// </summary>
    void RaiseReceivedAAssociateRQPDU(AAssociateRQ theAAssociateRQ) {
      this.ReceivedAAssociateRQPDU(theAAssociateRQ);
    }
    void RaiseReceivedAAssociateACPDU(AAssociateAC theAAssociateAC) {
      this.ReceivedAAssociateACPDU(theAAssociateAC);
    }
    void RaiseReceivedAAssociateRJPDU(AAssociateRJ theAAssociateRJ) {
      this.ReceivedAAssociateRJPDU(theAAssociateRJ);
    }
    void RaiseReceivedPDataTFPDU(PDataTF thePDataTF) {
      this.ReceivedPDataTFPDU(thePDataTF);
    }
    void RaiseReceivedAReleaseRQPDU(AReleaseRQ theAReleaseRQ) {
      this.ReceivedAReleaseRQPDU(theAReleaseRQ);
    }
    void RaiseReceivedAReleaseRPPDU(AReleaseRP theAReleaseRP) {
      this.ReceivedAReleaseRPPDU(theAReleaseRP);
    }
    void RaiseReceivedAAbortRQPDU(AAbortRQ theAAbortRQ) {
      this.ReceivedAAbortRQPDU(theAAbortRQ);
    }
    void RaiseReceivedUnrecognizedPDU() {
      this.ReceivedUnrecognizedPDU();
    }
    void RaiseStreamEnd() {
      if (this.StreamEnd != null) {
        this.StreamEnd();
      }
    }
    private PDUReader ourPDUReader;
    private PDUWriter ourPDUWriter;		
    private Thread ourReaderThread;
    /// <summary>
    /// PDUReaderLoop sets this to false when the thread begins. Stop sets it to true, which ends
    /// the loop only after the current ReadPDU returns.
    /// </summary>
    private bool ourStopReading = true;
    internal ULPDUExchanger(TCPIPNetworkStream theStream) {
      this.ourPDUReader = new PDUReader(theStream);
      this.ourPDUWriter = new PDUWriter(theStream);
      // The thread is created only here. A second Start call makes Thread.Start throw, which is
      // then reported as an unexpected error.
      this.ourReaderThread = new Thread(this.PDUReaderLoop);
    }
    internal void Start() {
      try {
        this.ourReaderThread.Start();
      }
      catch (Exception e) {
        this.RaiseUnexpectedError(e, "{CD0A73A5-4B9F-4f33-9152-1969D6C0470D}");
        return;
      }
    }
    /// <summary>
    /// Only sets the flag; it neither interrupts a ReadPDU blocked on the stream nor waits for the
    /// thread to end.
    /// </summary>
    internal void Stop() {
      try {
        this.ourStopReading = true;
      }
      catch (Exception e) {
        this.RaiseUnexpectedError(e, "{BA266303-E2BA-41e0-B239-87BA7E2DE024}");
        return;
      }
    }
    /// <summary>
    /// Returns the writer's result, or false after reporting an exception thrown while writing.
    /// </summary>
    internal bool WritePDU(IPDU thePDU) {
      try {
        return this.ourPDUWriter.WritePDU(thePDU);
      }
      catch (Exception e) {
        this.RaiseUnexpectedError(e, "{28F658E5-55B6-4010-A7D1-81D509760271}");
        return false;
      }
    }
    /// <summary>
    /// A null PDU or the stop flag ends the loop normally and raises StreamEnd. An exception from
    /// ReadPDU skips StreamEnd, is reported through UnexpectedError, and ends the thread.
    /// </summary>
    private void PDUReaderLoop() {
      try {
        this.ourStopReading = false;
        while (this.ourStopReading == false) {
          IPDU myPDU = null;
          try {
            myPDU = this.ourPDUReader.ReadPDU();
          }
          catch (Exception e) {
            throw e;
          }
          if (myPDU == null) {
            break;
          }
          this.ManagePDU(myPDU);
        }
        this.RaiseStreamEnd();
      }
      catch (Exception e) {
        this.RaiseUnexpectedError(e, "{08FE58C7-AD7C-43b8-A068-AE74DB3286B6}");
        return;
      }
    }
    /// <summary>
    /// Casts to the class matching PDUType, so each PDU class must report its own type; A_ABORT is
    /// delivered as AAbortRQ. Handlers run on the reader thread before the next PDU is read. A
    /// handler exception is reported here, and the loop keeps reading.
    /// </summary>
    private void ManagePDU(IPDU thePDU) {
      try {
        switch (thePDU.PDUType) {
          case PDUTypes.A_ASSOCIATE_RQ: {
            this.RaiseReceivedAAssociateRQPDU((AAssociateRQ)thePDU);
            break;
          }
          case PDUTypes.A_ASSOCIATE_AC: {
            this.RaiseReceivedAAssociateACPDU((AAssociateAC)thePDU);
            break;
          }
          case PDUTypes.A_ASSOCIATE_RJ: {
            this.RaiseReceivedAAssociateRJPDU((AAssociateRJ)thePDU);
            break;
          }
          case PDUTypes.P_DATA_TF: {
            this.RaiseReceivedPDataTFPDU((PDataTF)thePDU);
            break;
          }
          case PDUTypes.A_RELEASE_RQ: {
            this.RaiseReceivedAReleaseRQPDU((AReleaseRQ)thePDU);
            break;
          }
          case PDUTypes.A_RELEASE_RP: {
            this.RaiseReceivedAReleaseRPPDU((AReleaseRP)thePDU);
            break;
          }
          case PDUTypes.A_ABORT: {
            this.RaiseReceivedAAbortRQPDU((AAbortRQ)thePDU);
            break;
          }
          case PDUTypes.UNRECOGNIZED: {
            this.RaiseReceivedUnrecognizedPDU();
            break;
          }
        }
      }
      catch (Exception e) {
        this.RaiseUnexpectedError(e, "{96C2ECAE-08A9-4ed1-BFEB-3D6547180DA3}");
        return;
      }
    }
	}
}
