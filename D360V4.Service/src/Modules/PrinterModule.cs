/*
 * Builds a printer description from a Dataset as soon as it is constructed: the two status
 * elements are mapped to enums, five text elements are cast straight to strings, and the
 * calibration date and time are merged into one nullable DateTime. After construction the
 * properties can be changed freely, and the two ValidateModule overloads check whatever values
 * they hold at that moment, not the Dataset. The throwing overload delegates to the list-returning
 * one, so both enforce the same rules.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;


namespace D360V4.Service.Modules
{
    public class PrinterModule
    {
        /// <summary>
        /// Only the exact upper-case texts FAILURE, NORMAL and WARNING map to these members;
        /// GetPrinterStatus turns any other text into null rather than a member.
        /// </summary>
        public enum PrinterStatusTypes
        {
            NORMAL,
            WARNING,
            FAILURE
        }
        /// <summary>
        /// GetPrinterStatusInfo parses by member name, so adding a member makes the matching text
        /// parse at once. Enum.TryParse also accepts numeric text, which maps by position, so
        /// reordering members changes the result: "3" currently yields CALIBRATING. UNKNOWN is the
        /// fallback for unmatched text, but the same name sent as text also parses to it.
        /// </summary>
        public enum PrinterStatusInfoTypes
        {
            NORMAL,
            BAD_RECEIVE_MGZ,
            BAD_SUPPLY_MGZ,
            CALIBRATING,
            CALIBRATION_ERR,
            CHECK_CHEMISTRY,
            CHECK_SORTER,
            CHEMICALS_EMPTY,
            CHEMICALS_LOW,
            COVER_OPEN,
            ELEC_CONFIG_ERR,
            ELEC_DOWN,
            ELEC_SW_ERROR,
            EMPTY_8X10,
            EMPTY_8X10_BLUE,
            EMPTY_8X10_CLR,
            EMPTY_8X10_PAPR,
            EMPTY_10X12,
            EMPTY_10X12_BLUE,
            EMPTY_10X12_CLR,
            EMPTY_10X12_PAPR,
            EMPTY_10X14,
            EMPTY_10X14_BLUE,
            EMPTY_10X14_CLR,
            EMPTY_10X14_PAPR,
            EMPTY_11X14,
            EMPTY_11X14_BLUE,
            EMPTY_11X14_CLR,
            EMPTY_11X14_PAPR,
            EMPTY_14X14,
            EMPTY_14X14_BLUE,
            EMPTY_14X14_CLR,
            EMPTY_14X14_PAPR,
            EMPTY_14X17,
            EMPTY_14X17_BLUE,
            EMPTY_14X17_CLR,
            EMPTY_14X17_PAPR,
            EMPTY_24X24,
            EMPTY_24X24_BLUE,
            EMPTY_24X24_CLR,
            EMPTY_24X24_PAPR,
            EMPTY_24X30,
            EMPTY_24X30_BLUE,
            EMPTY_24X30_CLR,
            EMPTY_24X30_PAPR,
            EMPTY_A4_PAPR,
            EMPTY_A4_TRANS,
            EXPOSURE_FAILURE,
            FILM_JAM,
            FILM_TRANSP_ERR,
            FINISHER_EMPTY,
            FINISHER_ERROR,
            FINISHER_LOW,
            LOW_8X10,
            LOW_8X10_BLUE,
            LOW_8X10_CLR,
            LOW_8X10_PAPR,
            LOW_10X12,
            LOW_10X12_BLUE,
            LOW_10X12_CLR,
            LOW_10X12_PAPR,
            LOW_10X14,
            LOW_10X14_BLUE,
            LOW_10X14_CLR,
            LOW_10X14_PAPR,
            LOW_11X14,
            LOW_11X14_BLUE,
            LOW_11X14_CLR,
            LOW_11X14_PAPR,
            LOW_14X14,
            LOW_14X14_BLUE,
            LOW_14X14_CLR,
            LOW_14X14_PAPR,
            LOW_14X17,
            LOW_14X17_BLUE,
            LOW_14X17_CLR,
            LOW_14X17_PAPR,
            LOW_24X24,
            LOW_24X24_BLUE,
            LOW_24X24_CLR,
            LOW_24X24_PAPR,
            LOW_24X30,
            LOW_24X30_BLUE,
            LOW_24X30_CLR,
            LOW_24X30_PAPR,
            LOW_A4_PAPR,
            LOW_A4_TRANS,
            NO_RECEIVE_MGZ,
            NO_RIBBON,
            NO_SUPPLY_MGZ,
            CHECK_PRINTER,
            CHECK_PROC,
            PRINTER_DOWN,
            PRINTER_BUSY,
            PRINT_BUFF_FULL,
            PRINTER_INIT,
            PRINTER_OFFLINE,
            PROC_DOWN,
            PROC_INIT,
            PROC_OVERFLOW_FL,
            PROC_OVERFLOW_HI,
            QUEUED,
            RECEIVER_FULL,
            REQ_MED_NOT_INST,
            REQ_MED_NOT_AVAI,
            RIBBON_ERROR,
            SUPPLY_EMPTY,
            SUPPLY_LOW,
            UNKNOWN
        }

        /// <summary>
        /// Each tag is a "group,element" string handed to the DataElementTag constructor when the
        /// module is read.
        /// </summary>
        public const string TAG_PrinterStatus = "2110,0010";
        public const string TAG_PrinterStatusInfo = "2110,0020";
        public const string TAG_PrinterName = "2110,0030";
        public const string TAG_Manufacturer = "0008,0070";
        public const string TAG_ManufacturerModelName = "0008,1090";
        public const string TAG_DeviceSerialNumber = "0018,1000";
        public const string TAG_SoftwareVersions = "0018,1020";
        public const string TAG_DateOfLastCalibration = "0018,1200";
        public const string TAG_TimeOfLastCalibration = "0018,1201";

        /// <summary>
        /// For the two status fields, null means the element was absent. For PrinterStatus it also
        /// means the text was not one of the three accepted values.
        /// </summary>
        private PrinterStatusTypes? _PrinterStatus;
        private PrinterStatusInfoTypes? _PrinterStatusInfo;
        private string _PrinterName;
        private string _Manufacturer;
        private string _ManufacturerModelName;
        private string _DeviceSerialNumber;
        private string _SoftwareVersions;
        /// <summary>
        /// Holds both tags 0018,1200 and 0018,1201, combined into one value by the last two reads.
        /// </summary>
        private DateTime? _DateTimeOfLastCalibration;

        public PrinterStatusTypes? PrinterStatus
        {
            get
            {
                return _PrinterStatus;
            }
            set
            {
                _PrinterStatus = value;
            }
        }
        public PrinterStatusInfoTypes? PrinterStatusInfo
        {
            get
            {
                return _PrinterStatusInfo;
            }
            set
            {
                _PrinterStatusInfo = value;
            }
        }
        public string PrinterName
        {
            get
            {
                return _PrinterName;
            }
            set
            {
                _PrinterName = value;
            }
        }
        public string Manufacturer
        {
            get
            {
                return _Manufacturer;
            }
            set
            {
                _Manufacturer = value;
            }
        }
        public string ManufacturerModelName
        {
            get
            {
                return _ManufacturerModelName;
            }
            set
            {
                _ManufacturerModelName = value;
            }
        }
        public string DeviceSerialNumber
        {
            get
            {
                return _DeviceSerialNumber;
            }
            set
            {
                _DeviceSerialNumber = value;
            }
        }
        public string SoftwareVersions
        {
            get
            {
                return _SoftwareVersions;
            }
            set
            {
                _SoftwareVersions = value;
            }
        }
        public DateTime? DateTimeOfLastCalibration
        {
            get
            {
                return _DateTimeOfLastCalibration;
            }
            set
            {
                _DateTimeOfLastCalibration = value;
            }
        }
        /// <summary>
        /// All attributes are read here. A Dataset with none of the elements still constructs, and
        /// with both statuses null it passes validation.
        /// </summary>
        public PrinterModule(Dataset theDataset)
        {
            ReadModuleAttributes(theDataset);
        }

        private void ReadModuleAttributes(Dataset theDataset)
        {
            // The status elements are fetched as DataElement objects rather than values, because
            // the helpers below handle a null element and do their own text conversion.
            _PrinterStatus = GetPrinterStatus(theDataset.GetDataElement(new DataElementTag(TAG_PrinterStatus)));
            _PrinterStatusInfo = GetPrinterStatusInfo(theDataset.GetDataElement(new DataElementTag(TAG_PrinterStatusInfo)));
            // The explicit cast lets null through but throws InvalidCastException if the stored
            // value is not a string.
            _PrinterName = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_PrinterName));
            _Manufacturer = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_Manufacturer));
            _ManufacturerModelName = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_ManufacturerModelName));
            _DeviceSerialNumber = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_DeviceSerialNumber));
            _SoftwareVersions = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_SoftwareVersions));
            // The date must be read first. The next line passes it in and overwrites the field
            // with the combined result, so swapping the two lines would lose the date.
            _DateTimeOfLastCalibration = VRConverter.ToNullableDate(theDataset.GetDataElement(new DataElementTag(TAG_DateOfLastCalibration)));
            _DateTimeOfLastCalibration = VRConverter.ToNullableTime(theDataset.GetDataElement(new DataElementTag(TAG_TimeOfLastCalibration)), _DateTimeOfLastCalibration);
        }

        /// <summary>
        /// Returns null both for a missing element and for unrecognised text, so callers cannot
        /// tell the two cases apart.
        /// </summary>
        private PrinterStatusTypes? GetPrinterStatus(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }
            else
            {
                // The match is case-sensitive and has no trimming: "Normal" or "NORMAL " falls to
                // default and gives null.
                switch (VRConverter.ToString(theDataElement))
                {
                    case "FAILURE":
                        return PrinterStatusTypes.FAILURE;
                    case "NORMAL":
                        return PrinterStatusTypes.NORMAL;
                    case "WARNING":
                        return PrinterStatusTypes.WARNING;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Unlike GetPrinterStatus, an unknown value is not turned into null but into UNKNOWN,
        /// and the lookup ignores case. For example "COVER OPEN" becomes
        /// "COVER_OPEN" and parses.
        /// </summary>
        private PrinterStatusInfoTypes? GetPrinterStatusInfo(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }
            else
            {
                string _val = VRConverter.ToString(theDataElement);
                PrinterStatusInfoTypes _info;
                // The second argument, true, makes the name lookup ignore case, so "cover open"
                // becomes "cover_open" and still parses to COVER_OPEN.
                if (Enum.TryParse<PrinterStatusInfoTypes>(_val.Replace(" ", "_"), true, out _info))
                {
                    return _info;
                }
                return PrinterStatusInfoTypes.UNKNOWN;
            }
        }
        /// <summary>
        /// Runs the full check and reports every broken rule at once in ModuleValidationException,
        /// not only the first.
        /// </summary>
        public void ValidateModule()
        {
            List<string> _errors = null;
            if (ValidateModule(out _errors) == false)
            {
                throw new ModuleValidationException(_errors);
            }
        }
        /// <summary>
        /// The rules are that the two statuses are both set or both null, and that a NORMAL status
        /// needs NORMAL info. WARNING or FAILURE accept any info value. The list is always created,
        /// so it is empty rather than null when the method returns true.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            // The two checks make a lone status or lone info an error. For example, status null
            // and info COVER_OPEN adds only "PrinterStatus has not been set".
            if (PrinterStatus == null && PrinterStatusInfo != null)
            {
                theValidationErrors.Add("PrinterStatus has not been set");
            }
            if (PrinterStatusInfo == null && PrinterStatus != null)
            {
                theValidationErrors.Add("PrinterStatusInfo has not been set");
            }
            // The nullable comparison counts a null info as not NORMAL. So status NORMAL with info
            // null adds both "PrinterStatusInfo has not been set" and "PrinterStatusInfo must be
            // NORMAL", giving two errors. Status NORMAL with info UNKNOWN adds only this one.
            if (PrinterStatus == PrinterStatusTypes.NORMAL && PrinterStatusInfo != PrinterStatusInfoTypes.NORMAL)
            {
                theValidationErrors.Add("PrinterStatusInfo must be NORMAL");
            }
            // Success is decided by counting the collected messages, so any new rule only has to
            // add a message to the list.
            return theValidationErrors.Count == 0;
        }

    }
}
