/*
 * Drives one association through the DICOM upper layer state table. Callers report each protocol
 * event to NotifyEvent, which looks up the action allowed for that event in the current state and
 * runs it through PerformAction. Actions never touch the network or timers themselves. Instead
 * they raise the events declared near the end of the class: send a PDU, issue a primitive to the
 * user, start or stop the ARTIM timer, close the connection or become idle. An owner must attach
 * handlers to these before feeding events in. The current state is the only shared mutable value;
 * transitions happen under a lock, while WaitForIdleStatus polls the state from outside.
 */
using System;
using D360V4.Service.UpperLayer;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;

namespace D360V4.Service.UpperLayer {
    /// <summary>
    /// Holds the state for one side of an association. The requestor flag given at construction
    /// only matters when both sides ask to release at the same time (AR08).
    /// </summary>
    internal class ULStateMachine {
        /// <summary>
        /// STA01_IDLE is the first member, so a new instance starts idle without the constructor
        /// setting it. The remaining members cover opening (STA02 to STA05), the established
        /// association (STA06), release including the collision states (STA07 to STA12), and
        /// waiting for the transport to close (STA13).
        /// </summary>
        internal enum States {
            STA01_IDLE,
            STA02_AWAITING_A_ASSOCIATE_RQ,
            STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE,
            STA04_AWAITING_TRANSPORT_CONNECTION_OPENING,
            STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ,
            STA06_ASSOCIATION_ESTABLISHED,
            STA07_AWAITING_A_RELEASE_RP,
            STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE,
            STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE,
            STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP,
            STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP,
            STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE,
            STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION
        }
        /// <summary>
        /// Each member has its own case in NotifyEvent. That case lists the states in which the
        /// event is legal, and every other state returns TransitionNotAllowed. Events named after a
        /// received PDU are expected to carry that PDU in thePDU, which the chosen action casts to
        /// its concrete type.
        /// </summary>
        internal enum Events {
            A_ASSOCIATE_REQUEST_LOCAL_USER,
            TRANSPORT_CONNECTION_CONFIRM,
            A_ASSOCIATE_AC_PDU_RECEIVED,
            A_ASSOCIATE_RJ_PDU_RECEIVED,
            TRANSPORT_CONNECTION_INDICATION,
            A_ASSOCIATE_RQ_PDU_RECEIVED,
            A_ASSOCIATE_RESPONSE_PRIMITIVE_ACCEPT,
            A_ASSOCIATE_RESPONSE_PRIMITIVE_REJECT,
            P_DATA_REQUEST_PRIMITIVE,
            P_DATA_TF_PDU,
            A_RELEASE_REQUEST_PRIMITIVE,
            A_RELEASE_RQ_PDU,
            A_RELEASE_RP_PDU,
            A_RELEASE_RESPONSE_PRIMITIVE,
            A_ABORT_REQUEST_PRIMITIVE,
            A_ABORT_PDU,
            TRANSPORT_CONNECTION_CLOSED_INDICATION,
            ARTIM_TIMER_EXPIRED,
            UNRECOGNIZED_INVALID_PDU
        }
        /// <summary>
        /// Named like the action codes of the DICOM upper layer state table: AE for association
        /// establishment, DT for data transfer, AR for release and AA for abort. PerformAction has
        /// one case for each of the 28 members.
        /// </summary>
        internal enum Actions {
            AE01, AE02, AE03, AE04, AE05, AE06, AE07, AE08, DT01, DT02,
            AR01, AR02, AR03, AR04, AR05, AR06, AR07, AR08, AR09, AR10,
            AA01, AA02, AA03, AA04, AA05, AA06, AA07, AA08
        }
        /// <summary>
        /// Changed only inside PerformAction, which runs under ourCurrentStateLock. It is set only
        /// on the path where the action's send or step succeeded, so a failed action leaves the
        /// state where it was.
        /// </summary>
        private States ourCurrentState;
        /// <summary>
        /// Held for the whole of NotifyEvent, including the action and every handler it raises.
        /// Monitor locks are re-entrant, so a handler running on the same thread may call
        /// NotifyEvent again. Other threads wait until the outer call returns.
        /// </summary>
        private object ourCurrentStateLock = new object();
        /// <summary>
        /// Picks the collision state in AR08: true goes to STA09 (requestor side) and false goes to
        /// STA10 (acceptor side). Nothing else reads it.
        /// </summary>
        private bool ourActAsRequestor;


        /// <summary>
        /// Sets only the collision side. The state starts at STA01_IDLE through the enum default,
        /// and no handlers are attached yet.
        /// </summary>
        internal ULStateMachine(bool theActAsRequestor) {
            ourActAsRequestor = theActAsRequestor;
        }

        /// <summary>
        /// Uses a nested switch to find the action for theEvent in the current state, runs it and
        /// reports the outcome. thePDU and theData are passed unchanged to the action, which casts
        /// them as it needs. Returns TransitionNotAllowed with a null ActionResult when the pair
        /// has no entry, and Success or ActionFailure after an action runs. Returns null when an
        /// exception escapes or no action was picked, so callers must check for null. Example:
        /// TRANSPORT_CONNECTION_CONFIRM in STA04 picks AE02; if the send handler returns true, the
        /// result is Success with STA04 before and STA05 after.
        /// </summary>
        internal NotifyEventResult NotifyEvent(Events theEvent, IPDU thePDU, object theData) {
            try {
                lock (ourCurrentStateLock) {
                    // Captured before any action runs so the result can show the transition. For a
                    // rejected event, the previous and current state are the same.
                    States aPreviousState = ourCurrentState;
                    // Stays null only if theEvent matches no case, for example an integer cast to
                    // Events outside the declared members. In that case the method returns null.
                    Actions? anAction = null;
                    switch (theEvent) {
                        case Events.A_ASSOCIATE_REQUEST_LOCAL_USER: {
                            // Only an idle machine may start an association. AE01 expects theData
                            // to hold the remote PresentationAddress.
                            switch (ourCurrentState) {
                                case States.STA01_IDLE: anAction = Actions.AE01; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.TRANSPORT_CONNECTION_CONFIRM: {
                            // Legal only while awaiting transport opening. AE02 sends the
                            // AAssociateRQ passed as thePDU.
                            switch (ourCurrentState) {
                                case States.STA04_AWAITING_TRANSPORT_CONNECTION_OPENING: anAction = Actions.AE02; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ASSOCIATE_AC_PDU_RECEIVED: {
                            // An A-ASSOCIATE-AC is handled normally only in STA05 (AE03). In
                            // STA02, where an RQ is expected, AA01 aborts. In STA13, AA06 drops
                            // it. Every other listed state aborts as provider through AA08. STA01
                            // and STA04 fall to the default.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AE03; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA08; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA06; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ASSOCIATE_RJ_PDU_RECEIVED: {
                            // Laid out like the AC case, except that STA05 runs AE04, which
                            // reports the rejection, closes and goes idle.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AE04; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA08; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA06; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.TRANSPORT_CONNECTION_INDICATION: {
                            // Only an idle machine accepts an incoming transport connection. AE05
                            // starts the ARTIM timer and waits in STA02 for the peer's
                            // A-ASSOCIATE-RQ.
                            switch (ourCurrentState) {
                                case States.STA01_IDLE: anAction = Actions.AE05; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ASSOCIATE_RQ_PDU_RECEIVED: {
                            // STA02 runs AE06 to judge the request. In STA13 this case uses AA07,
                            // which sends an A-ABORT without restarting the timer, whereas the AC
                            // and RJ cases use AA06 to ignore the PDU there.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AE06; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA08; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA08; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA07; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ASSOCIATE_RESPONSE_PRIMITIVE_ACCEPT: {
                            // The local user's answer to the indication raised by AE06. thePDU
                            // must be the AAssociateAC to send.
                            switch (ourCurrentState) {
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AE07; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ASSOCIATE_RESPONSE_PRIMITIVE_REJECT: {
                            // thePDU must be the AAssociateRJ to send. AE08 then waits in STA13
                            // for the peer to close.
                            switch (ourCurrentState) {
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AE08; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.P_DATA_REQUEST_PRIMITIVE: {
                            // Data may be sent while the association is established (DT01). It may
                            // also be sent in STA08, after the peer asked to release but before
                            // the local user answered (AR07). Both actions keep the current state.
                            switch (ourCurrentState) {
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.DT01; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AR07; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.P_DATA_TF_PDU: {
                            // Incoming data is delivered in STA06 (DT02). It is still delivered in
                            // STA07 (AR06), where the local side has asked to release but the
                            // peer's reply has not yet come.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA08; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.DT02; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AR06; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA06; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_RELEASE_REQUEST_PRIMITIVE: {
                            // A release may only be requested from STA06. AR01 sends thePDU, which
                            // must be an AReleaseRQ.
                            switch (ourCurrentState) {
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AR01; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_RELEASE_RQ_PDU: {
                            // STA06 runs AR02. In STA07 both sides have sent a release request, so
                            // AR08 enters a collision state chosen by ourActAsRequestor.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA08; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AR02; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AR08; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA06; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_RELEASE_RP_PDU: {
                            // The reply is expected in STA07 and STA11, where AR03 ends the
                            // association. It is also expected in STA10, where AR10 confirms and
                            // then waits for the local response.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA08; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA08; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AR03; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AR10; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AR03; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA06; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_RELEASE_RESPONSE_PRIMITIVE: {
                            // The local release response is taken in STA08 and STA12, where AR04
                            // sends it and waits for the close. In STA09, AR09 sends it and still
                            // waits for the peer's reply in STA11.
                            switch (ourCurrentState) {
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AR04; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AR09; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AR04; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ABORT_REQUEST_PRIMITIVE: {
                            // STA04 runs AA02, which closes without sending anything. The other
                            // listed states send an A-ABORT through AA01, using thePDU when it is
                            // an AAbortRQ. STA01, STA02 and STA13 fall to the default.
                            switch (ourCurrentState) {
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA01; break;
                                case States.STA04_AWAITING_TRANSPORT_CONNECTION_OPENING: anAction = Actions.AA02; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA01; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA01; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA01; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA01; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA01; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA01; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA01; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA01; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.A_ABORT_PDU: {
                            // A received abort ends the association at once. The association and
                            // release states use AA03. STA02 and STA13 use AA02, which also stops
                            // the ARTIM timer. AA03 casts thePDU to AAbortRQ, so that PDU must
                            // come with the event.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA02; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA03; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA03; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA03; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA03; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA03; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA03; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA03; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA03; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA03; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA02; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.TRANSPORT_CONNECTION_CLOSED_INDICATION: {
                            // Every state except STA01 handles a closed transport. STA13 is the
                            // expected close and runs AR05. STA02 runs AA05, which stops the timer
                            // without indicating an abort. The others run AA04, which reports an
                            // A-P-ABORT to the user.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA05; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA04; break;
                                case States.STA04_AWAITING_TRANSPORT_CONNECTION_OPENING: anAction = Actions.AA04; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA04; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA04; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA04; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA04; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA04; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA04; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA04; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA04; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AR05; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.ARTIM_TIMER_EXPIRED: {
                            // The timer matters only while waiting for an A-ASSOCIATE-RQ (STA02)
                            // or for the close (STA13). Both close the connection and go idle
                            // through AA02.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA02; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA02; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                        case Events.UNRECOGNIZED_INVALID_PDU: {
                            // Mirrors the A_ASSOCIATE_RQ_PDU_RECEIVED case, except STA02 aborts
                            // with AA01 instead of judging a request.
                            switch (ourCurrentState) {
                                case States.STA02_AWAITING_A_ASSOCIATE_RQ: anAction = Actions.AA01; break;
                                case States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ: anAction = Actions.AA08; break;
                                case States.STA06_ASSOCIATION_ESTABLISHED: anAction = Actions.AA08; break;
                                case States.STA07_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP: anAction = Actions.AA08; break;
                                case States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE: anAction = Actions.AA08; break;
                                case States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION: anAction = Actions.AA07; break;
                                default: return new NotifyEventResult(NotifyEventResult.ResultTypes.TransitionNotAllowed, aPreviousState, ourCurrentState, null);
                            }
                            break;
                        }
                    }
                    // The state read for the result is the one left after the action. This
                    // includes any change made by a handler that called back into NotifyEvent on
                    // the same thread.
                    if (anAction != null) {
                        PerformActionResult aPerformActionResult = PerformAction(anAction.Value, thePDU, theData);
                        // The action's own result is passed on in both branches, so callers can
                        // read which action ran and its error message.
                        switch (aPerformActionResult.ResulType) {
                            case PerformActionResult.ResultTypes.Success: return new NotifyEventResult(NotifyEventResult.ResultTypes.Success, aPreviousState, ourCurrentState, aPerformActionResult);
                            default: return new NotifyEventResult(NotifyEventResult.ResultTypes.ActionFailure, aPreviousState, ourCurrentState, aPerformActionResult);
                        }
                    }
                    else {
                        return null;
                    }                    
                }
            } 
            catch (Exception e) {
                // The string identifies this catch site to the UnexpectedError handler. The lock
                // has already been released when the handler runs, and the caller gets null.
                RaiseUnexpectedError(e, "{588B8CAE-1157-47fe-A6FC-DAE6E772677C}");
                return null;
            }
        }

        /// <summary>
        /// Runs one action from the state table and sets the next state. An action that calls a
        /// bool-returning handler sets the next state only when the handler returns true; otherwise
        /// it reports Fail and the state stays. Any exception is reported through UnexpectedError
        /// and returned as Fail with the exception message. Examples are thePDU or theData not
        /// being the type an action casts to, or an event raised with no handler attached.
        /// </summary>
        private PerformActionResult PerformAction(Actions theAction, IPDU thePDU, object theData) {
            try {
                PerformActionResult.ResultTypes aResultType = PerformActionResult.ResultTypes.Success;
                // Filled only by AE01 from the connect handler's out parameter. Every result
                // carries it.
                string anErrorMessage = "";
                switch (theAction) {
                    case Actions.AE01: {
                        // theData must be a PresentationAddress. The state moves to STA04 only
                        // when the connect handler reports success, and the handler's message is
                        // kept for the result either way.
                        PresentationAddress aRemoteAddress = (PresentationAddress)theData;
                        if (RaiseIssueTransportConnectRequestPrimitive(aRemoteAddress, out anErrorMessage)) {
                            ourCurrentState = States.STA04_AWAITING_TRANSPORT_CONNECTION_OPENING;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AE02: {
                        // Sends the AAssociateRQ that came with the connection-confirm event;
                        // STA05 then waits for the peer's AC or RJ.
                        if (RaiseSendAASSOCIATERQPDU((AAssociateRQ)thePDU)) {                            
                            ourCurrentState = States.STA05_AWAITING_A_ASSOCIATE_AC_OR_RJ;                            
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AE03: {
                        // The state is set before the confirmation is raised. A handler that calls
                        // NotifyEvent again on this thread, for example with
                        // P_DATA_REQUEST_PRIMITIVE, therefore already finds STA06.
                        ourCurrentState = States.STA06_ASSOCIATION_ESTABLISHED;
                        RaiseIssueAASSOCIATEACConfirmationPrimitive((AAssociateAC)thePDU);
                        break;
                    }
                    case Actions.AE04: {
                        // The rejection is passed to the user before the connection is closed. No
                        // timer is stopped, since the requesting path through AE01 and AE02 starts
                        // none.
                        RaiseIssueAASSOCIATERJConfirmationPrimitive((AAssociateRJ)thePDU);
                        RaiseCloseConnection();
                        // Idle is set before BecomeIdle is raised, so its handlers and
                        // WaitForIdleStatus see STA01. Every path to idle follows this order.
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AE05: {
                        // The ARTIM timer bounds the wait for the peer's A-ASSOCIATE-RQ. AE06,
                        // AA02 and AA05 stop it again.
                        RaiseStartARTIMTimer();
                        ourCurrentState = States.STA02_AWAITING_A_ASSOCIATE_RQ;
                        break;
                    }
                    case Actions.AE06: {
                        // The RQ has arrived, so the timer started by AE05 is stopped before the
                        // request is judged.
                        RaiseStopARTIMTimer();
                        AAssociateService.SourceTypes? anUnacceptableSource = null;
                        byte anUnacceptableReason;
                        // When acceptable, the state moves to STA03 before the indication is
                        // raised, so a handler that answers at once with an accept or reject
                        // primitive finds STA03. Otherwise a permanent rejection is built from the
                        // reported source and reason and sent, and the timer guards the wait for
                        // the close in STA13.
                        if (IsAAssociateRQIsAcceptable((AAssociateRQ)thePDU, out anUnacceptableSource, out anUnacceptableReason)) {
                            // Set before the indication for the same reason as in AE03: a
                            // synchronous answer from the handler must find STA03.
                            ourCurrentState = States.STA03_AWAITING_A_ASSOCIATE_RESPONSE_PRIMITIVE;
                            RaiseIssueAASSOCIATEIndicationPrimitive((AAssociateRQ)thePDU);
                        }
                        else {
                            AAssociateRJ anAssociateRJ = new AAssociateRJ(AAssociateService.ResultTypes.REJECTED_PERMANENT, anUnacceptableSource.Value, anUnacceptableReason);
                            if (RaiseSendAASSOCIATERJPDU(anAssociateRJ)) {
                                RaiseStartARTIMTimer();
                                ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                            }
                            else {
                                aResultType = PerformActionResult.ResultTypes.Fail;
                            }
                        }
                        break;
                    }
                    case Actions.AE07: {
                        // thePDU is the AAssociateAC from the local user's accept. On success the
                        // association is established.
                        if (RaiseSendAASSOCIATEACPDU((AAssociateAC)thePDU)) {                              
                            ourCurrentState = States.STA06_ASSOCIATION_ESTABLISHED;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AE08: {
                        // After sending the rejection, this side waits in STA13 for the peer to
                        // close, with the ARTIM timer running.
                        if (RaiseSendAASSOCIATERJPDU((AAssociateRJ)thePDU)) {
                            RaiseStartARTIMTimer();
                            ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AR01: {
                        // Sent only from STA06. On success the state moves to STA07 to wait for
                        // the reply.
                        if (RaiseSendARELEASERQPDU((AReleaseRQ)thePDU)) {                            
                            ourCurrentState = States.STA07_AWAITING_A_RELEASE_RP;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AR02: {
                        // STA08 is set before the indication, so a release response given from
                        // inside the handler finds STA08.
                        ourCurrentState = States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE;
                        RaiseIssueARELEASEIndicationPrimitive();
                        break;
                    }
                    case Actions.AR03: {
                        // The release is complete: the user is told, the transport is closed and
                        // the machine goes idle.
                        RaiseIssueARELEASEConfirmationPrimitive();
                        RaiseCloseConnection();
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AR04: {
                        // Used in both STA08 and STA12. After the reply, the timer guards the wait
                        // for the peer to close, which AR05 handles.
                        if (RaiseSendARELEASERPPDU((AReleaseRP)thePDU)) {
                            RaiseStartARTIMTimer();
                            ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AR05: {
                        // The expected close in STA13. The timer started on entering STA13 is
                        // stopped and the machine goes idle without raising CloseConnection
                        // itself.
                        RaiseStopARTIMTimer();
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AR06: {
                        // Data that still arrives after the local release request is delivered,
                        // and the state stays STA07.
                        RaiseIssuePDATAIndicationPrimitive((PDataTF)thePDU);
                        ourCurrentState = States.STA07_AWAITING_A_RELEASE_RP;
                        break;
                    }
                    case Actions.AR07: {
                        // Local data sent after the peer's release request; the state stays STA08.
                        if (RaiseSendPDATAPDU((PDataTF)thePDU)) {
                            ourCurrentState = States.STA08_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AR08: {
                        // Both sides requested release. Requestor path: STA07 to STA09 here, AR09
                        // on the local response to STA11, then AR03 on the peer's reply to STA01.
                        // Acceptor path: STA07 to STA10 here, AR10 on the peer's reply to STA12,
                        // AR04 on the local response to STA13, then AR05 on the close to STA01.
                        RaiseIssueARELEASEIndicationPrimitive();
                        if (ourActAsRequestor) {
                            ourCurrentState = States.STA09_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE;                            
                        }
                        else {
                            ourCurrentState = States.STA10_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RP;
                        }
                        break;
                    }
                    case Actions.AR09: {
                        // Requestor side of a collision. The reply is sent, then the peer's reply
                        // is awaited in STA11, where AR03 finishes.
                        if (RaiseSendARELEASERPPDU((AReleaseRP)thePDU)) {
                            ourCurrentState = States.STA11_REL_COLLISION_REQ_SIDE_AWAITING_A_RELEASE_RP;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AR10: {
                        // Acceptor side of a collision. The peer's reply confirms the local
                        // request, then the machine waits in STA12 for the user's response, which
                        // AR04 sends.
                        RaiseIssueARELEASEConfirmationPrimitive();
                        ourCurrentState = States.STA12_REL_COLLISION_ACP_SIDE_AWAITING_A_RELEASE_RESPONSE_PRIMITIVE;
                        break;
                    }
                    case Actions.AA01: {
                        // An AAbortRQ built by the caller and passed as thePDU is sent as is. Any
                        // other PDU, such as an unexpected one received in STA02, or null is
                        // replaced by a default abort with reason not specified and the user as
                        // source.
                        AAbortRQ anAbortRQ = thePDU is AAbortRQ ? (AAbortRQ)thePDU : new AAbortRQ(AAbortService.ReasonTypes.REASON_NOT_SPECIFIED, AAbortService.SourceTypes.DICOM_UL_SERVICE_USER);
                        if (RaiseSendAABORTRQPDU(anAbortRQ)) {
                            RaiseStartARTIMTimer();
                            // Entering STA13 with the timer running means either the peer's close
                            // (AR05) or the timer's expiry (AA02) will bring the machine back to
                            // idle.
                            ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AA02: {
                        // Used when nothing is to be sent: ARTIM expiry, an abort received in
                        // STA02 or STA13, or a local abort in STA04.
                        RaiseStopARTIMTimer();
                        RaiseCloseConnection();
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AA03: {
                        // The abort's source picks the primitive. A user-sourced abort gives an
                        // A-ABORT indication with the source. Any other source gives an A-P-ABORT
                        // indication with the reason.
                        if (((AAbortRQ)thePDU).SourceType == AAbortService.SourceTypes.DICOM_UL_SERVICE_USER) {
                            RaiseIssueAABORTIndicationPrimitive(((AAbortRQ)thePDU).SourceType);
                        }
                        else {
                            RaiseIssueAPABORTIndicationPrimitive(((AAbortRQ)thePDU).ReasonType);
                        }
                        RaiseCloseConnection();
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AA04: {
                        // theData may carry an AAbortService.ReasonTypes for the indication; null
                        // gives reason not specified, and any other type makes the cast throw and
                        // the action fail. The connection is not closed here, because the event
                        // that leads to this action reports the transport already closed.
                        AAbortService.ReasonTypes aReasonType = theData == null ? AAbortService.ReasonTypes.REASON_NOT_SPECIFIED : (AAbortService.ReasonTypes)theData;
                        RaiseIssueAPABORTIndicationPrimitive(aReasonType);
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AA05: {
                        // The transport closed before an A-ASSOCIATE-RQ arrived. The timer is
                        // stopped and no abort is indicated, since AE05 raised nothing to the
                        // user.
                        RaiseStopARTIMTimer();
                        ourCurrentState = States.STA01_IDLE;
                        RaiseBecomeIdle();
                        break;
                    }
                    case Actions.AA06: {
                        // Clearing the parameter only drops the local reference. The PDU is
                        // discarded and the machine stays in STA13, the only state that selects
                        // AA06.
                        thePDU = null; //Ignore PDU
                        ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        break;
                    }
                    case Actions.AA07: {
                        // Chosen only in STA13, where every path into that state has already
                        // started the ARTIM timer, so it is not started again. The abort names the
                        // user as source with reason unexpected PDU.
                        if (RaiseSendAABORTRQPDU(new AAbortRQ(AAbortService.ReasonTypes.UNEXPECTED_PDU, AAbortService.SourceTypes.DICOM_UL_SERVICE_USER))) {
                            ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.AA08: {
                        // The abort is sent with the provider as source and reason unexpected PDU.
                        // The A-P-ABORT raised to the user takes its reason from theData, and null
                        // gives reason not specified. The indication and the timer follow only a
                        // successful send.
                        if (RaiseSendAABORTRQPDU(new AAbortRQ(AAbortService.ReasonTypes.UNEXPECTED_PDU, AAbortService.SourceTypes.DICOM_UL_SERVICE_PROVIDER))) {
                            RaiseIssueAPABORTIndicationPrimitive(theData == null ? AAbortService.ReasonTypes.REASON_NOT_SPECIFIED : (AAbortService.ReasonTypes)theData);                            
                            RaiseStartARTIMTimer();
                            ourCurrentState = States.STA13_AWAITING_TRANSPORT_CONNECTION_CLOSE_INDICATION;
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.DT01: {
                        // Sending data keeps STA06. A false return from the handler reports Fail.
                        if (RaiseSendPDATAPDU((PDataTF)thePDU)) {
                            ourCurrentState = States.STA06_ASSOCIATION_ESTABLISHED;                            
                        }
                        else {
                            aResultType = PerformActionResult.ResultTypes.Fail;
                        }
                        break;
                    }
                    case Actions.DT02: {
                        // Received data is handed to the user and the state stays STA06.
                        RaiseIssuePDATAIndicationPrimitive((PDataTF)thePDU);
                        ourCurrentState = States.STA06_ASSOCIATION_ESTABLISHED;
                        break;
                    }
                }
                // Every action returns a result. Outside the catch, Fail comes only from a
                // bool-returning handler that returned false.
                return new PerformActionResult(aResultType, theAction, anErrorMessage);
            }
            catch (Exception e) {
                RaiseUnexpectedError(e, "{555E8175-C5C4-49c3-9CA5-0B8C5692BA37}");
                // The catch sits outside the switch, so a throw partway through an action keeps
                // any state change and raised events that came before it.
                return new PerformActionResult(PerformActionResult.ResultTypes.Fail, theAction, e.Message);
            }
        }

        /// <summary>
        /// C# requires both out values to be assigned on every return; they describe the rejection
        /// only when the method returns false.
        /// </summary>
        private bool IsAAssociateRQIsAcceptable(AAssociateRQ theAAssociateRQ, out AAssociateService.SourceTypes? theUnAcceptableSource, out byte theUnAcceptableReason) {
            theUnAcceptableSource = null;
            theUnAcceptableReason = 0;
            try {
                return true;
            }
            catch (Exception e) {
                RaiseUnexpectedError(e, "{B39153D4-0D06-4834-8A06-C95650653955}");
                return false;
            }
        }

        /// <summary>
        /// Polls the state every 100 ms until it is STA01_IDLE or the counted wait exceeds
        /// theTimeout. The count adds 100 per sleep and ignores other time spent, so the real wait
        /// can be longer. Example: with 250 ms, checks fall at 0, 100, 200 and 300; at 300 the
        /// limit is passed and it returns false unless idle was seen earlier. A zero timeout still
        /// sleeps once if the state is not idle. A negative timeout returns false without looking
        /// at the state.
        /// </summary>
        internal bool WaitForIdleStatus(TimeSpan theTimeout) {
            try {
                int aMillisecondWater = 0;
                while (true) {
                    if (aMillisecondWater > theTimeout.TotalMilliseconds) return false;
                    // Reads the state without taking ourCurrentStateLock, so the poll does not
                    // wait behind a running NotifyEvent.
                    if (ourCurrentState == States.STA01_IDLE) break;
                    System.Threading.Thread.Sleep(100);
                    aMillisecondWater += 100;
                }
                return true;
            }
            catch (Exception e) {
                RaiseUnexpectedError(e, "{C07AA327-655F-44a6-9904-168C6A2FBF43}}");
                return false;
            }
        }

        /// <summary>
        /// Receives exceptions caught in this class together with a fixed string naming the catch
        /// site. It is the only event checked for a subscriber before being raised.
        /// </summary>
        internal delegate void UnexpectedErrorEventHandler(Exception theException, string theCallPointID);
        internal event UnexpectedErrorEventHandler UnexpectedError;
        /// <summary>
        /// Send handlers return whether the PDU went out. A false return makes the calling action
        /// fail and keeps the current state.
        /// </summary>
        internal delegate bool SendAASSOCIATERQPDUEventHandler(AAssociateRQ theAAssociateRQ);
        internal event SendAASSOCIATERQPDUEventHandler SendAASSOCIATERQPDU;
        internal delegate bool SendARELEASERPPDUEventHandler(AReleaseRP theAReleaseRP);
        internal event SendARELEASERPPDUEventHandler SendARELEASERPPDU;
        internal delegate bool SendAABORTRQPDUEventHandler(AAbortRQ theAAbortRQ);
        internal event SendAABORTRQPDUEventHandler SendAABORTRQPDU;
        internal delegate bool SendPDATAPDUEventHandler(PDataTF thePDataTF);
        internal event SendPDATAPDUEventHandler SendPDATAPDU;
        internal delegate bool SendAASSOCIATERJPDUEventHandler(AAssociateRJ theAAssociateRJ);
        internal event SendAASSOCIATERJPDUEventHandler SendAASSOCIATERJPDU;
        internal delegate bool SendAASSOCIATEACPDUEventHandler(AAssociateAC theAAssociateAC);
        internal event SendAASSOCIATEACPDUEventHandler SendAASSOCIATEACPDU;
        internal delegate bool SendARELEASERQPDUEventHandler(AReleaseRQ theAReleaseRQ);
        internal event SendARELEASERQPDUEventHandler SendARELEASERQPDU;
        /// <summary>
        /// Issue handlers hand primitives to the local user and return nothing. They run inside the
        /// lock on the thread that called NotifyEvent.
        /// </summary>
        internal delegate void IssueAASSOCIATERQIndicationPrimitiveEventHandler(AAssociateRQ theAAssociateRQ);
        internal event IssueAASSOCIATERQIndicationPrimitiveEventHandler IssueAASSOCIATEIndicationPrimitive;
        internal delegate void IssueAASSOCIATEACConfirmationPrimitiveEventHandler(AAssociateAC theAAssociateAC);
        internal event IssueAASSOCIATEACConfirmationPrimitiveEventHandler IssueAASSOCIATEACConfirmationPrimitive;
        internal delegate void IssueAASSOCIATERJConfirmationPrimitiveEventHandler(AAssociateRJ theAAssociateRJ);
        internal event IssueAASSOCIATERJConfirmationPrimitiveEventHandler IssueAASSOCIATERJConfirmationPrimitive;
        internal delegate void IssueARELEASEIndicationPrimitiveEventHandler();
        internal event IssueARELEASEIndicationPrimitiveEventHandler IssueARELEASEIndicationPrimitive;
        internal delegate void IssueARELEASEConfirmationPrimitiveEventHandler();
        internal event IssueARELEASEConfirmationPrimitiveEventHandler IssueARELEASEConfirmationPrimitive;
        internal delegate void IssueAABORTIndicationPrimitiveEventHandler(AAbortService.SourceTypes theSourceType);
        internal event IssueAABORTIndicationPrimitiveEventHandler IssueAABORTIndicationPrimitive;
        internal delegate void IssueAPABORTIndicationPrimitiveEventHandler(AAbortService.ReasonTypes theReasonType);
        internal event IssueAPABORTIndicationPrimitiveEventHandler IssueAPABORTIndicationPrimitive;
        internal delegate void IssuePDATAIndicationPrimitiveEventHandler(PDataTF thePDataTF);
        internal event IssuePDATAIndicationPrimitiveEventHandler IssuePDATAIndicationPrimitive;
        /// <summary>
        /// Returns whether the connect was issued and gives a message through the out parameter.
        /// AE01 stores that message in its PerformActionResult.
        /// </summary>
        internal delegate bool IssueTransportConnectRequestPrimitiveEventHandler(PresentationAddress theRemoteAddress, out string theErrorMessage);
        internal event IssueTransportConnectRequestPrimitiveEventHandler IssueTransportConnectRequestPrimitive;
        /// <summary>
        /// CloseConnection, the ARTIM timer pair and BecomeIdle carry no data. BecomeIdle is raised
        /// right after the state becomes STA01 on every path to idle.
        /// </summary>
        internal delegate void CloseConnectionEventHandler();
        internal event CloseConnectionEventHandler CloseConnection;
        internal delegate void StartARTIMTimerEventHandler();
        internal event StartARTIMTimerEventHandler StartARTIMTimer;
        internal delegate void StopARTIMTimerEventHandler();
        internal event StopARTIMTimerEventHandler StopARTIMTimer;
        internal delegate void BecomeIdleEventHandler();
        internal event BecomeIdleEventHandler BecomeIdle;

        /// <summary>
        /// Does nothing when no handler is attached. The handler runs on the thread that caught the
        /// exception.
        /// </summary>
        private void RaiseUnexpectedError(Exception theException, string theCallPointID) {
            if (UnexpectedError != null) {
                UnexpectedError(theException, theCallPointID);
            }
        }

        /// <summary>
        /// Like the other Raise wrappers below, it invokes the event directly. With no handler
        /// attached the call throws NullReferenceException, which PerformAction's catch turns into
        /// a Fail result. With several handlers attached, the bool of the last one is returned.
        /// </summary>
        private bool RaiseSendAASSOCIATERQPDU(AAssociateRQ theAAssociateRQ) {
            return SendAASSOCIATERQPDU(theAAssociateRQ);
        }

        private bool RaiseSendARELEASERPPDU(AReleaseRP theAReleaseRP) {
            return SendARELEASERPPDU(theAReleaseRP);
        }

        private bool RaiseSendAABORTRQPDU(AAbortRQ theAAbortRQ) {
            return SendAABORTRQPDU(theAAbortRQ);
        }

        private bool RaiseSendPDATAPDU(PDataTF thePDataTF) {
            return SendPDATAPDU(thePDataTF);
        }

        private bool RaiseSendAASSOCIATERJPDU(AAssociateRJ theAAssociateRJ) {
            return SendAASSOCIATERJPDU(theAAssociateRJ);
        }
  
        private bool RaiseSendAASSOCIATEACPDU(AAssociateAC theAAssociateAC) {
            return SendAASSOCIATEACPDU(theAAssociateAC);
        }

        private bool RaiseSendARELEASERQPDU(AReleaseRQ theAReleaseRQ) {
            return SendARELEASERQPDU(theAReleaseRQ);
        }

        /// <summary>
        /// Raised only by AE06 while the lock is held, so the handler may re-enter NotifyEvent on
        /// the same thread to answer with an accept or reject primitive.
        /// </summary>
        private void RaiseIssueAASSOCIATEIndicationPrimitive(AAssociateRQ theAAssociateRQ) {
            IssueAASSOCIATEIndicationPrimitive(theAAssociateRQ);
        }

        private void RaiseIssueAASSOCIATEACConfirmationPrimitive(AAssociateAC theAAssociateAC) {
            IssueAASSOCIATEACConfirmationPrimitive(theAAssociateAC);
        }

        private void RaiseIssueAASSOCIATERJConfirmationPrimitive(AAssociateRJ theAAssociateRJ) {
            IssueAASSOCIATERJConfirmationPrimitive(theAAssociateRJ);
        }

        /// <summary>
        /// Raised by AR02 and AR08 with no arguments. The user answers through
        /// A_RELEASE_RESPONSE_PRIMITIVE.
        /// </summary>
        private void RaiseIssueARELEASEIndicationPrimitive() {
            IssueARELEASEIndicationPrimitive();
        }

        /// <summary>
        /// Raised by AR03 when the association ends, and by AR10 in the acceptor-side collision
        /// before the local response.
        /// </summary>
        private void RaiseIssueARELEASEConfirmationPrimitive() {
            IssueARELEASEConfirmationPrimitive();
        }

     
        /// <summary>
        /// Raised only by AA03, for an abort from the peer whose source is the service user.
        /// </summary>
        private void RaiseIssueAABORTIndicationPrimitive(AAbortService.SourceTypes theSourceType) {
            IssueAABORTIndicationPrimitive(theSourceType);
        }

        /// <summary>
        /// Raised by AA03, AA04 and AA08. The reason comes from the received PDU in AA03 and from
        /// theData in the other two.
        /// </summary>
        private void RaiseIssueAPABORTIndicationPrimitive(AAbortService.ReasonTypes theReasonType) {
            IssueAPABORTIndicationPrimitive(theReasonType);
        }

        /// <summary>
        /// Raised by DT02 in STA06 and by AR06 in STA07.
        /// </summary>
        private void RaiseIssuePDATAIndicationPrimitive(PDataTF thePDataTF) {
            IssuePDATAIndicationPrimitive(thePDataTF);
        }

        /// <summary>
        /// Only AE01 calls it. The out message flows into that action's result.
        /// </summary>
        private bool RaiseIssueTransportConnectRequestPrimitive(PresentationAddress theRemoteAddress, out string theErrorMessage) {
            return IssueTransportConnectRequestPrimitive(theRemoteAddress, out theErrorMessage);
        }

        /// <summary>
        /// Raised by AE04, AR03, AA02 and AA03.
        /// </summary>
        private void RaiseCloseConnection() {
            CloseConnection();
        }

        /// <summary>
        /// Raised on entering STA02 (AE05) and on every transition into STA13 from another state.
        /// </summary>
        private void RaiseStartARTIMTimer() {
            StartARTIMTimer();
        }

        /// <summary>
        /// Raised by AE06, AR05, AA02 and AA05.
        /// </summary>
        private void RaiseStopARTIMTimer() {
            StopARTIMTimer();
        }

        private void RaiseBecomeIdle() {
            BecomeIdle();
        }

        /// <summary>
        /// Immutable record of one action: whether it succeeded, which action ran and the message
        /// passed in. PerformAction fills the message from the connect handler or from a caught
        /// exception.
        /// </summary>
        internal class PerformActionResult {
            private PerformActionResult.ResultTypes ourResultType;
            private Actions ourRequestedAction;
            private string ourErrorMessage;
            /// <summary>
            /// The property is spelled ResulType, and NotifyEvent reads it under that name.
            /// </summary>
            public PerformActionResult.ResultTypes ResulType {
                get { return ourResultType; }
            }
            public ULStateMachine.Actions RequestedAction {
                get { return ourRequestedAction; }
            }
            public string ErrorMessage {
                get { return ourErrorMessage; }
            }
            internal PerformActionResult(PerformActionResult.ResultTypes theResultType, Actions theRequestedAction, string theErrorMessage) {
                ourResultType = theResultType;
                ourRequestedAction = theRequestedAction;
                ourErrorMessage = theErrorMessage;
            }
            /// <summary>
            /// Fail covers both a handler returning false and an exception caught in PerformAction.
            /// </summary>
            internal enum ResultTypes {
                Success, Fail
            }
        }

        /// <summary>
        /// Returned by NotifyEvent: the kind of outcome, the state before and after, and the action
        /// result, which is null for TransitionNotAllowed.
        /// </summary>
        internal class NotifyEventResult {
            private ResultTypes ourResultType;
            private States ourPreviousState;
            /// <summary>
            /// A copy of the enum value taken when NotifyEvent returned; it does not follow later
            /// transitions.
            /// </summary>
            private States ourCurrentState;
            private PerformActionResult ourActionResult;
            internal ResultTypes ResultType {
                get { return ourResultType; }
            }
            internal States PreviousState {
                get { return ourPreviousState; }
            }
            internal States CurrentState {
                get { return ourCurrentState; }
            }
            internal PerformActionResult ActionResult {
                get { return ourActionResult; }
            }
            internal NotifyEventResult(ResultTypes theResultType, States thePreviousState, States theCurrentState, PerformActionResult theActionResult) {
                ourResultType = theResultType;
                ourPreviousState = thePreviousState;
                ourCurrentState = theCurrentState;
                ourActionResult = theActionResult;
            }
            /// <summary>
            /// ActionFailure means an action ran but reported Fail, usually leaving the state
            /// unchanged. TransitionNotAllowed means no action ran and the state did not change.
            /// </summary>
            internal enum ResultTypes {
                Success,
                ActionFailure,
                TransitionNotAllowed                
            }
        }
    }    
}
