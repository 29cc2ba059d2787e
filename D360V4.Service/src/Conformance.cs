/*
 * Answers whether a UID is in the DICOM class's service-storage, media-storage or transfer-syntax
 * collections. It also builds the presentation-context lists that
 * ServiceStack.EstablishAssociation takes, one generator per SCU role. Every generated item pairs
 * an odd context id with one UID and the same three UID strings, in the same order. The array
 * overloads number their contexts by array index, so the order of the caller's array decides which
 * id each UID gets. Each call returns a new list, and no state is kept between calls.
 */
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.UpperLayer.Parameters;

using System;
using System.Collections.Generic;
using System.Linq;

using D360V4.Core;

namespace D360V4.Service
{
    public class Conformance
    {
        // Contants
        public const ushort MAXIMUM_PDU_LENGTH = 65534;

        // Supported SOP Classes
        public static bool AbstractSyntaxIsSupported(string theUID)
        {
            // The service-storage set is checked first, then the media-storage set, and the first
            // hit returns true. A UID found in either set is accepted, so this test is wider than
            // MediaStorageSOPClassIsSupported, which consults only the second set.
            if (DICOM.ServiceStorageSOPClasses.Contains(theUID))
            {
                return true;
            }
            if (DICOM.MediaStorageSOPClasses.Contains(theUID))
            {
                return true;
            }
            return false;
        }

        public static bool MediaStorageSOPClassIsSupported(string theUID)
        {
            return DICOM.MediaStorageSOPClasses.Contains(theUID);
        }

        public static bool TransferSynyaxIsSupported(string theUID)
        {
            return DICOM.TransferSyntaxes.Contains(theUID);
        }

        /// <summary>
        /// Builds a new array on every read by copying the keys of DICOM.MediaStorageSOPClasses in
        /// index order as strings. Service-storage classes accepted by AbstractSyntaxIsSupported
        /// are not included, and changing the returned array leaves the collection untouched.
        /// </summary>
        public static string[] SupportedStorageSOPClasses
        {
            get
            {
                string[] myRet = new string[DICOM.MediaStorageSOPClasses.Count];
                for (int i = 0; i < DICOM.MediaStorageSOPClasses.Count; i++)
                {
                    myRet[i] = DICOM.MediaStorageSOPClasses.GetKey(i).ToString();
                }
                return myRet;
            }
        }

        // Profile generators for the different services.
        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForEchoSCU()
        {
            // A single context with id 1. The Find, Move, Modality Worklist and Storage Commitment
            // generators use the same shape and differ only in the second argument.
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.1.1",
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }

        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForFindSCU()
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.5.1.4.1.2.2.1",
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }

        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForMoveSCU()
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.5.1.4.1.2.2.2",
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }

        /// <summary>
        /// Context 1 carries the fixed UID, and each affected UID follows with id i * 2 + 3, so
        /// every id stays odd and never repeats 1. For {A, B} the ids are 1, 3 (A) and 5 (B). An
        /// empty array yields context 1 alone, and a null array throws at the Length read. The byte
        /// cast wraps values above 255, so ids stay distinct for at most 127 affected UIDs, the
        /// last one being 255.
        /// </summary>
        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForGetSCU(string[] theAffectedSOPClassUIDs)
        {
            List<PresentationContextDefinitionListItem> myRet = new List<PresentationContextDefinitionListItem>();
            myRet.Add(new PresentationContextDefinitionListItem(1, "1.2.840.10008.5.1.4.1.2.2.3",
                new List<string> { "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2" }));
            for (int i = 0; i < theAffectedSOPClassUIDs.Length; i++)
            {
                myRet.Add(new PresentationContextDefinitionListItem((byte)(i * 2 + 3), theAffectedSOPClassUIDs[i],
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"}));
            }
            return myRet;
        }

        /// <summary>
        /// Offers exactly one context, id 1, for the given UID. The UID is passed through as given,
        /// without any AbstractSyntaxIsSupported check.
        /// </summary>
        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForStoreSCU(string theAffectedSOPClassUID)
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(
                    1, 
                    theAffectedSOPClassUID,
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }

        /// <summary>
        /// Ids run 1, 3, 5, … by index (i * 2 + 1), so {A, B, C} gets 1, 3 and 5. An empty array
        /// gives an empty list, and a null array throws on Length. Duplicate UIDs produce separate
        /// contexts carrying the same UID. The byte cast keeps ids distinct for up to 128 UIDs, the
        /// last id being 255.
        /// </summary>
        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForStoreSCU(string[] theAffectedSOPClassUIDs)
        {
            List<PresentationContextDefinitionListItem> myRet = new List<PresentationContextDefinitionListItem>();
            for (int i = 0; i < theAffectedSOPClassUIDs.Length; i++)
            {
                myRet.Add(new PresentationContextDefinitionListItem((byte)(i * 2 + 1), theAffectedSOPClassUIDs[i],
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", 
                        "1.2.840.10008.1.2", 
                        "1.2.840.10008.1.2.2" }));
            }
            return myRet;
        }

        /// <summary>
        /// Two contexts with ids 1 and 3, keeping the odd numbering of the other generators. The
        /// trailing comma in the initializer is legal and adds no item.
        /// </summary>
        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForPrintSCU()
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.5.1.1.9",
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"}),
                new PresentationContextDefinitionListItem(3, "1.2.840.10008.5.1.1.18",
                    new List<string> { "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"}),
            };
        }

        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForModalityWorklistFindSCU()
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.5.1.4.31",
                    new List<string> 
                    { 
                        "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }

        public static List<PresentationContextDefinitionListItem> GetPresentationContextsForStorageCommitmentSCU()
        {
            return new List<PresentationContextDefinitionListItem>
            {
                new PresentationContextDefinitionListItem(1, "1.2.840.10008.1.20.1",
                                                          new List<string> { "1.2.840.10008.1.2.1", "1.2.840.10008.1.2", "1.2.840.10008.1.2.2"})
            };
        }
    }
}
