/*
 * Maps the film-session attributes of a DICOM dataset to typed, nullable properties and back
 * again. The dataset constructor reads each tag listed in the constants through
 * ReadModuleAttributes. Along the way, enumerated strings become the nested enums, and a BIN
 * destination is split into the destination and a separate bin number. The parameterless
 * constructor leaves every property null for callers to set. ToDataset writes back only the
 * properties that hold a value, and ValidateModule checks that the destination and bin number
 * agree with each other.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class BasicFilmSessionModule
    {
        /// <summary>
        /// Tags are in group,element hex form and are passed to DataElementTag for both reading and
        /// writing. There is no tag for the bin number; it travels inside the Film Destination
        /// value.
        /// </summary>
        public const string TAG_SpecificCharacterSet = "0008,0005";
        public const string TAG_NumberOfCopies = "2000,0010";
        public const string TAG_PrintPriority = "2000,0020";
        public const string TAG_MediumType = "2000,0030";
        public const string TAG_FilmDestination = "2000,0040";
        public const string TAG_FilmSessionLabel = "2000,0050";
        public const string TAG_MemoryAllocation = "2000,0060";
        public const string TAG_OwnerID = "2100,0160";

        private string _SpecificCharacterSet;
        private int? _NumberOfCopies;
        private PrintPriorityTypes? _PrintPriority;
        private MediumTypes? _MediumType;
        private FilmDestinationTypes? _FilmDestination;
        /// <summary>
        /// Filled by GetFilmDestination's out parameter during reading, and meaningful only when
        /// FilmDestination is BIN. ValidateModule reports either one set without the other.
        /// </summary>
        private int? _DestinationBinNumber;
        private string _FilmSessionLabel;
        private int? _MemoryAllocation;
        private string _OwnerID;

        public string SpecificCharacterSet
        {
            get { return _SpecificCharacterSet; }
            set { _SpecificCharacterSet = value; }
        }

        public int? NumberOfCopies
        {
            get { return _NumberOfCopies; }
            set { _NumberOfCopies = value; }
        }

        public PrintPriorityTypes? PrintPriority
        {
            get { return _PrintPriority; }
            set { _PrintPriority = value; }
        }

        public MediumTypes? MediumType
        {
            get { return _MediumType; }
            set { _MediumType = value; }
        }

        public FilmDestinationTypes? FilmDestination
        {
            get { return _FilmDestination; }
            set { _FilmDestination = value; }
        }

        public int? DestinationBinNumber
        {
            get { return _DestinationBinNumber; }
            set { _DestinationBinNumber = value; }
        }

        public string FilmSessionLabel
        {
            get { return _FilmSessionLabel; }
            set { _FilmSessionLabel = value; }
        }

        public int? MemoryAllocation
        {
            get { return _MemoryAllocation; }
            set { _MemoryAllocation = value; }
        }

        public string OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        /// <summary>
        /// Populates every property from the dataset in one pass. Enumerated properties whose
        /// element is missing or unrecognised stay null.
        /// </summary>
        public BasicFilmSessionModule(Dataset theDataset)
        {
            ReadModuleAttributes(theDataset);
        }

        public BasicFilmSessionModule()
        {
        }
        /// <summary>
        /// FilmDestination is read with out _DestinationBinNumber, which writes the field directly.
        /// This sets the bin number in the same step as the destination it belongs to, and clears
        /// it when the destination is not a parsable BIN value.
        /// </summary>
        private void ReadModuleAttributes(Dataset theDataset)
        {
            SpecificCharacterSet = (string)theDataset.GetDataElementValue(new DataElementTag(BasicFilmSessionModule.TAG_SpecificCharacterSet));
            NumberOfCopies = VRConverter.ToNullableInt(theDataset.GetDataElement(new DataElementTag(BasicFilmSessionModule.TAG_NumberOfCopies)));
            PrintPriority = GetPrintPriority(theDataset.GetDataElement(new DataElementTag(BasicFilmSessionModule.TAG_PrintPriority)));
            MediumType = GetMediumType(theDataset.GetDataElement(new DataElementTag(BasicFilmSessionModule.TAG_MediumType)));
            FilmDestination = GetFilmDestination(theDataset.GetDataElement(new DataElementTag(BasicFilmSessionModule.TAG_FilmDestination)), out _DestinationBinNumber);
            FilmSessionLabel = (string)theDataset.GetDataElementValue(new DataElementTag(BasicFilmSessionModule.TAG_FilmSessionLabel));
            MemoryAllocation = VRConverter.ToNullableInt(theDataset.GetDataElement(new DataElementTag(BasicFilmSessionModule.TAG_MemoryAllocation)));
            OwnerID = (string)theDataset.GetDataElementValue(new DataElementTag(BasicFilmSessionModule.TAG_OwnerID));
        }

        /// <summary>
        /// Returns null both when the element is absent and when its text is not one of the three
        /// listed values, so a caller cannot tell these two cases apart.
        /// </summary>
        private PrintPriorityTypes? GetPrintPriority(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            switch (VRConverter.ToString(theDataElement))
            {
                case "HIGH":
                    return PrintPriorityTypes.HIGH;
                case "LOW":
                    return PrintPriorityTypes.LOW;
                case "MED":
                    return PrintPriorityTypes.MED;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Matches exactly and case-sensitively against space-separated strings. Any other text,
        /// including a name written with underscores, maps to null.
        /// </summary>
        private MediumTypes? GetMediumType(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            switch (VRConverter.ToString(theDataElement))
            {
                case "BLUE FILM":
                    return MediumTypes.BLUE_FILM;
                case "CLEAR FILM":
                    return MediumTypes.CLEAR_FILM;
                case "MAMMO BLUE FILM":
                    return MediumTypes.MAMMO_BLUE_FILM;
                case "MAMMO CLEAR FILM":
                    return MediumTypes.MAMMO_CLEAR_FILM;
                case "PAPER":
                    return MediumTypes.PAPER;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The out value is cleared first, so every early return and every failed parse leaves the
        /// bin number null.
        /// </summary>
        private FilmDestinationTypes? GetFilmDestination(DataElement theDataElement, out int? DestinationBinNumber)
        {
            DestinationBinNumber = null;

            if (theDataElement == null)
            {
                return null;
            }

            string anEnumeratedString = VRConverter.ToString(theDataElement);

            switch (anEnumeratedString)
            {
                case "MAGAZINE":
                    return FilmDestinationTypes.MAGAZINE;
                case "PROCESSOR":
                    return FilmDestinationTypes.PROCESSOR;
                default:
                    // Anything starting with BIN has its first four characters dropped and the
                    // rest parsed, so "BIN_12" gives 12 and BIN. A bare "BIN" is too short for
                    // Remove, and "BIN_X" fails Convert; both exceptions are caught and return
                    // null, with the bin number still null.
                    if (anEnumeratedString.StartsWith("BIN"))
                    {
                        try
                        {
                            DestinationBinNumber = Convert.ToInt32(anEnumeratedString.Remove(0, 4));
                            return FilmDestinationTypes.BIN;
                        }
                        catch
                        {
                            return null;
                        }
                    }
                    // Strings that are neither listed nor start with BIN leave the switch and
                    // reach the final null.
                    break;
            }
            return null;
        }

        /// <summary>
        /// Inverse of the parser: BIN becomes "BIN_" plus the number, so bin 3 gives "BIN_3", which
        /// the parser reads back as 3. BIN without a number yields null, so ToDataset omits the
        /// element.
        /// </summary>
        private string GetFilmDestination()
        {   
            if (FilmDestination.HasValue)
            {
                switch (FilmDestination.Value)
                {
                    case FilmDestinationTypes.PROCESSOR:
                        return "PROCESSOR";
                    case FilmDestinationTypes.MAGAZINE:
                        return "MAGAZINE";
                    case FilmDestinationTypes.BIN:
                        if (DestinationBinNumber.HasValue)
                        {
                            return "BIN_" + DestinationBinNumber.Value;
                        }
                        else
                        {
                            return null;
                        }
                    default:
                        return null;
                }
            }
            return null;
        }        

        /// <summary>
        /// Builds a new dataset on each call and adds an element only for properties that are
        /// non-null. A module from the parameterless constructor that was never set therefore
        /// produces an empty dataset. Integers are written as their decimal text with IS, and enums
        /// are written as their member names.
        /// </summary>
        public Dataset ToDataset(DataElementEncodings theDataElementEncodings)
        {
            Dataset aDataset = new Dataset();

            if (SpecificCharacterSet != null)
            {//CS VR
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_SpecificCharacterSet), ValueRepresentations.CS, Utility.GetBytesFromString(SpecificCharacterSet)));
            }            
            if (NumberOfCopies.HasValue)
            {//IS VR
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_NumberOfCopies), ValueRepresentations.IS, Utility.GetBytesFromString(NumberOfCopies.Value.ToString())));
            }
            if (PrintPriority.HasValue)
            {//CS VR
                // The enum names HIGH, MED and LOW are the same strings that GetPrintPriority
                // accepts when reading.
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_PrintPriority), ValueRepresentations.CS, Utility.GetBytesFromEnumeratedString(PrintPriority.Value.ToString())));
            }
            if (MediumType.HasValue)
            {//CS VR
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_MediumType), ValueRepresentations.CS, Utility.GetBytesFromEnumeratedString(MediumType.Value.ToString())));
            }
            // Destination and bin number are combined into one string here, so a BIN destination
            // without a number is dropped entirely rather than written as a bare BIN.
            string aFilmDestination = GetFilmDestination();
            if (aFilmDestination != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_FilmDestination), ValueRepresentations.CS, Utility.GetBytesFromEnumeratedString(aFilmDestination)));
            }            
            if (FilmSessionLabel != null)
            {//LO VR                        
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_FilmSessionLabel), ValueRepresentations.LO, Utility.GetBytesFromString(FilmSessionLabel)));
            }
            if (MemoryAllocation.HasValue)
            {//IS VR
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_MemoryAllocation), ValueRepresentations.IS, Utility.GetBytesFromString(MemoryAllocation.Value.ToString())));
            }
            if (OwnerID != null)
            {//SH VR                                        
                aDataset.AddDataElement(new DataElement(new DataElementTag(BasicFilmSessionModule.TAG_OwnerID), ValueRepresentations.SH, Utility.GetBytesFromString(OwnerID)));
            }
            return aDataset;
        }

        /// <summary>
        /// Throwing variant: it collects errors through the out overload and wraps them in
        /// ModuleValidationException when any were found.
        /// </summary>
        public void ValidateModule()
        {
            List<string> aValidationErrors = null;

            if (!this.ValidateModule(out aValidationErrors))
            {
                throw new ModuleValidationException(aValidationErrors);
            }
        }
        /// <summary>
        /// Checks only the destination and bin pairing, in both directions; every other property is
        /// accepted as is. A list is always created, so the caller gets an empty list, never null,
        /// together with true when nothing is wrong.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            if (DestinationBinNumber != null)
            {
                if (FilmDestination == null || this.FilmDestination.Value != FilmDestinationTypes.BIN)
                {
                    theValidationErrors.Add("FilmDestination has not been set to BIN");
                }
            }
            if (FilmDestination != null)
            {
                if (FilmDestination.Value == FilmDestinationTypes.BIN)
                {
                    if (DestinationBinNumber == null)
                    {
                        theValidationErrors.Add("DestinationBinNumber has not been set");
                    }
                }
            }
            return (theValidationErrors.Count == 0);
        }

        /// <summary>
        /// Member names use underscores where the strings read from the dataset use spaces;
        /// GetMediumType holds that mapping.
        /// </summary>
        public enum MediumTypes
        {
            PAPER,
            CLEAR_FILM,
            BLUE_FILM,
            MAMMO_CLEAR_FILM,
            MAMMO_BLUE_FILM
        }
        public enum PrintPriorityTypes
        {
            HIGH,
            MED,
            LOW
        }
        public enum FilmDestinationTypes
        {
            MAGAZINE,
            PROCESSOR,
            BIN
        }
    }
}
