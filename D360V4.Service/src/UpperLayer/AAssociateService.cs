/*
 * Holds one side of an A-ASSOCIATE exchange and answers questions about what was agreed. The
 * constructor creates either an acceptor or a requestor part, and the role-dependent lookups
 * branch on ActASAcceptor to read that side's stored data. Each presentation context lookup walks
 * the proposed contexts first, then looks for the result item with the same Id in the evaluated
 * list. The evaluated list is only available once an acceptance response or confirmation is
 * stored. The SOP class and presentation context queries catch every exception, log it and return
 * false, 0 or null instead of throwing.
 */
using System;
using System.Collections.Generic;

using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;

namespace D360V4.Service.UpperLayer {
	
	public class AAssociateService { // Implements A-ASSOCIATE primitives.
		/// <summary>
		/// Diagnostic bytes for rejections. Values repeat (1 and 2 each appear under more than one
		/// name), so a Diagnostic byte read back does not by itself tell which name was used.
		/// </summary>
		public const byte TEMPORARY_CONGESTION							= 1;
		public const byte APPLICATION_CONTEXT_NAME_NOT_SUPPORTED		= 2;
		public const byte PROTOCOL_VERSION_NOT_SUPPORTED				= 2;
		public const byte CALLING_AE_TITLE_NOT_RECOGNIZED				= 3;
		public const byte CALLED_AE_TITLE_NOT_RECOGNIZED				= 7;
		public const byte NO_REASON_GIVEN								= 1;
		public const byte LOCAL_LIMIT_EXCEED							= 2;

		/// <summary>
		/// PrepareAAssociateResponse starts from ACCEPTED and uses REJECTED_PERMANENT for every
		/// refusal it makes; REJECTED_TRANSIENT is not produced there.
		/// </summary>
		public enum ResultTypes {
			ACCEPTED								= 0,
			REJECTED_PERMANENT						= 1,
			REJECTED_TRANSIENT						= 2,
		}

		public enum SourceTypes {
			DICOM_UL_SERVICE_USER					= 1,
			DICOM_UL_SERVICE_PROVIDER_ACSE			= 2,
			DICOM_UL_SERVICE_PROVIDER_PRESENTATION	= 3,
		}

		/// <summary>
		/// Only one of ourRequestor and ourAcceptor is created, chosen by the constructor argument;
		/// the other stays null for the object's lifetime.
		/// </summary>
		private AAssociateRequestor ourRequestor;
		public AAssociateRequestor Requestor {
			get {
     			return this.ourRequestor;
			}
		}

		private AAssociateAcceptor ourAcceptor;
		public AAssociateAcceptor Acceptor {
			get {
     			return this.ourAcceptor;
			}
		}

		/// <summary>
		/// Fixed at construction; RemoteMaxPDUSize and both presentation context getters branch on
		/// it.
		/// </summary>
		private bool ourActASAcceptor;
		public bool ActASAcceptor {
			get {
     			return this.ourActASAcceptor;
			}
		}
		

		// Input from
		// <- ULAssociationService at construction.
		internal AAssociateService(bool theActAsAcceptor) {
			this.ourActASAcceptor			= theActAsAcceptor;
			if (theActAsAcceptor) {
				ourAcceptor = new AAssociateAcceptor();
			} else {
				ourRequestor = new AAssociateRequestor();
			}
		}

		/// <summary>
		/// As acceptor this reads the peer's Indication. As requestor it reads the peer's
		/// ConfirmationAC. Before either exists, the property throws. It returns 0 when no
		/// MaximumLengthSubItem is present.
		/// </summary>
		public UInt32 RemoteMaxPDUSize {
			get {
				List<IPDUAItem> theUserInfo=null;
				if (this.ActASAcceptor) {
					theUserInfo = this.Acceptor.Indication.UserInfo;
				} else {
					theUserInfo = this.Requestor.ConfirmationAC.UserInfo;
				}
				// Returns the first MaximumLengthSubItem in list order; any later ones are
				// ignored.
				foreach(IPDUAItem theUserInfoItem in theUserInfo) {
					if (theUserInfoItem is MaximumLengthSubItem) {
						MaximumLengthSubItem thePDUMaximumLengthSubItem = (MaximumLengthSubItem)theUserInfoItem;
						return(thePDUMaximumLengthSubItem.MaximumLengthReceived);
					}
				}
				return(0);
			}																	
		}
		
		/// <summary>
		/// Returns true only if a proposed context names this SOP class, directly or through a meta
		/// SOP class that contains it, and the result item with the same Id was accepted with
		/// exactly this transfer syntax. Example: proposed Id 1 for class X and result Id 1
		/// accepted with syntax Y gives true for (X, Y) and false for (X, Z).
		/// </summary>
		public bool SOPClassIsSupported(string theAffectedSOPClassUID, string theTransferSyntaxUID) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{5D8D4929-0571-472e-9009-8C45EDA42A0A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE, "Checking if SOP Class is supported",
					new string[] {
						"theAffectedSOPClassUID="+theAffectedSOPClassUID,
						"theTransferSyntaxUID="+theTransferSyntaxUID
					});
				List<PresentationContextDefinitionListItem> theProposedPresentationContext = this.GetProposedPresentationContext();
				// Proposed contexts are checked in list order, and the first one that qualifies
				// ends the search.
				foreach(PresentationContextDefinitionListItem theProposedPresentationContextDefinitionListItem in theProposedPresentationContext) {
					if(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName == theAffectedSOPClassUID || DICOM.MetaSOPClassContainsSOPClass(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName, theAffectedSOPClassUID)) {
						// Reached only after a proposed match; before a response or confirmation
						// is stored it throws InvalidOperationException, which the catch below
						// turns into false.
						List<PresentationContextDefinitionResultListItem> theEvaluatedPresentationContext = this.GetEvaluatedPresentationContext();
						foreach(PresentationContextDefinitionResultListItem theEvaluatedPresentationContextDefinitionResultListItem in theEvaluatedPresentationContext) {
							if(theEvaluatedPresentationContextDefinitionResultListItem.Id == theProposedPresentationContextDefinitionListItem.Id 
								&& theEvaluatedPresentationContextDefinitionResultListItem.TransferSyntaxName == theTransferSyntaxUID 
								&& theEvaluatedPresentationContextDefinitionResultListItem.ResultType == PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE) {
									return true;
								}
							}
						}
				}
				return false;
			} catch (Exception theException) {
				Logger.LogEvent(LogLevels.logFAILED, "{A1068F75-8D15-4b2a-ACFF-857EC67CFB3A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ASSSERVICE, theException.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Same search without the transfer syntax test: any accepted context for the SOP class is
		/// enough.
		/// </summary>
		public bool SOPClassIsSupported(string theAffectedSOPClassUID) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{2E028453-5A15-410D-89CD-1B597B0C40C6}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE, "Checking if SOP Class is supported",
					new string[] {
						"theAffectedSOPClassUID="+theAffectedSOPClassUID
					});
				List<PresentationContextDefinitionListItem> theProposedPresentationContext = this.GetProposedPresentationContext();
				foreach(PresentationContextDefinitionListItem theProposedPresentationContextDefinitionListItem in theProposedPresentationContext) {
					if(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName == theAffectedSOPClassUID || DICOM.MetaSOPClassContainsSOPClass(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName, theAffectedSOPClassUID)) {
						List<PresentationContextDefinitionResultListItem> theEvaluatedPresentationContext = this.GetEvaluatedPresentationContext();
						foreach(PresentationContextDefinitionResultListItem theEvaluatedPresentationContextDefinitionResultListItem in theEvaluatedPresentationContext) {
							if(theEvaluatedPresentationContextDefinitionResultListItem.Id == theProposedPresentationContextDefinitionListItem.Id 
								&& theEvaluatedPresentationContextDefinitionResultListItem.ResultType == PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE) {
									return true;
								}
							}
						}
				}
				return false;
			} catch (Exception theException) {
				Logger.LogEvent(LogLevels.logFAILED, "{A1068F75-8D15-4b2a-ACFF-857EC67CFB3A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ASSSERVICE, theException.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Picks the Id of an accepted context for the SOP class. A null preferred syntax returns
		/// the first accepted match; otherwise a context accepted with the preferred syntax wins
		/// and the first accepted one is kept as fallback. Example: Id 1 accepted with A and Id 3
		/// with B; preferring B returns 3, preferring C returns 1.
		/// </summary>
		public byte GetPresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID) {
			try {
				// 0 means no fallback has been found yet, so a context whose Id is 0 can never
				// become the fallback.
				byte thePresentationContextId = 0;
				Logger.LogEvent(LogLevels.logDEBUG, "{CB4207A7-9F10-4ae0-A34F-8F7C2EBA2C4F}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE, "Getting accepted Presentation Context Id for given SOP Class",
					new string[] {
						"theAffectedSOPClassUID="+theAffectedSOPClassUID
					});
				List<PresentationContextDefinitionListItem> theProposedPresentationContext = this.GetProposedPresentationContext();
				foreach(PresentationContextDefinitionListItem theProposedPresentationContextDefinitionListItem in theProposedPresentationContext) {
					if(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName == theAffectedSOPClassUID || DICOM.MetaSOPClassContainsSOPClass(theProposedPresentationContextDefinitionListItem.AbstractSyntaxName, theAffectedSOPClassUID)) {
						List<PresentationContextDefinitionResultListItem> theEvaluatedPresentationContext = this.GetEvaluatedPresentationContext();
						foreach(PresentationContextDefinitionResultListItem theEvaluatedPresentationContextDefinitionResultListItem in theEvaluatedPresentationContext) {
							if(theEvaluatedPresentationContextDefinitionResultListItem.Id == theProposedPresentationContextDefinitionListItem.Id 
								&& theEvaluatedPresentationContextDefinitionResultListItem.ResultType == PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE) {
									if (thePreferredTransferSyntaxUID == null) {
										return theProposedPresentationContextDefinitionListItem.Id;
									} else if (thePreferredTransferSyntaxUID == theEvaluatedPresentationContextDefinitionResultListItem.TransferSyntaxName) {
										return theProposedPresentationContextDefinitionListItem.Id;
									} else if (thePresentationContextId == 0) {
										thePresentationContextId = theProposedPresentationContextDefinitionListItem.Id;
									}
								}
							}
						}
				}
				if (thePresentationContextId > 0) {
					return thePresentationContextId;
				}
				// Nothing accepted: the exception is caught just below, logged, and 0 is returned,
				// so callers must treat 0 as not found.
				throw new NotSupportedAbstractSyntaxException();
			} catch (Exception theException) {
				Logger.LogEvent(LogLevels.logFAILED, "{A951CD56-B16B-4a40-989A-23692EA10DB0}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ASSSERVICE, theException.Message);
				return 0;
			}
		}
		
		/// <summary>
		/// Finds the proposed context with this Id and returns the transfer syntax of its accepted
		/// result; an unknown Id, a context that was not accepted or any exception gives null.
		/// </summary>
		public string GetTransferSyntaxName(byte thePresentationContextID) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{A25EE1FC-0E26-4868-8B16-538B31E1BFE1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE, "Getting accepted Transfer Syntax Name for given Presentation Context ID",
					new string[] {
						"thePresentationContextID="+thePresentationContextID.ToString()
					});
				List<PresentationContextDefinitionListItem> theProposedPresentationContext = this.GetProposedPresentationContext();
				foreach(PresentationContextDefinitionListItem theProposedPresentationContextDefinitionListItem in theProposedPresentationContext) {
					if(theProposedPresentationContextDefinitionListItem.Id == thePresentationContextID) {
						List<PresentationContextDefinitionResultListItem> theEvaluatedPresentationContext = this.GetEvaluatedPresentationContext();
						foreach(PresentationContextDefinitionResultListItem theEvaluatedPresentationContextDefinitionResultListItem in theEvaluatedPresentationContext) {
							if (theEvaluatedPresentationContextDefinitionResultListItem.Id == theProposedPresentationContextDefinitionListItem.Id 
								&& theEvaluatedPresentationContextDefinitionResultListItem.ResultType == PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE) {
								return theEvaluatedPresentationContextDefinitionResultListItem.TransferSyntaxName;
							}
						}
					}
				}
				throw new NotSupportedAbstractSyntaxException();
			} catch (Exception theException) {
				Logger.LogEvent(LogLevels.logFAILED, "{C900669E-5495-4f2a-BCE3-E39147BB8EEC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ASSSERVICE, theException.Message);
				return null;
			}
		}
		
		/// <summary>
		/// As acceptor this is what the peer proposed in the stored Indication; as requestor it is
		/// what we proposed in our own stored Request.
		/// </summary>
		public List<PresentationContextDefinitionListItem> GetProposedPresentationContext() {
			if (this.ourActASAcceptor) {
				return this.ourAcceptor.Indication.PresentationContextDefinitionList;
			}
			return this.ourRequestor.Request.PresentationContextDefinitionList;
		}

		/// <summary>
		/// Results come from our own ResponseAC as acceptor or from the peer's ConfirmationAC as
		/// requestor; until that object is set, it throws InvalidOperationException.
		/// </summary>
		public List<PresentationContextDefinitionResultListItem> GetEvaluatedPresentationContext() {
			if (this.ourActASAcceptor && this.ourAcceptor.ResponseAC != null) {
				return this.ourAcceptor.ResponseAC.PresentationContextDefinitionResultList;
			} else if (!this.ourActASAcceptor && this.ourRequestor.ConfirmationAC != null) {
				return this.ourRequestor.ConfirmationAC.PresentationContextDefinitionResultList;
			}
			throw new InvalidOperationException();
		}

	}

}
