/*
 * Holds the equipment attributes of a dataset as typed values and moves them in both directions.
 * The Dataset constructor fills every field through the dataset's typed getters. ToDataset builds
 * a fresh Dataset holding only the attributes that are not null. ValidateModule checks the current
 * values without changing them, either returning the error messages through an out list or
 * throwing ModuleValidationException. No call order is enforced: neither constructor nor ToDataset
 * runs validation, so an instance can be exported while invalid.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Mutable container: every property has a public getter and setter, so callers may replace any
    /// attribute, including with null, between reading and exporting.
    /// </summary>
    public class EquipmentModule

    {
       #region Attribute Tags

        /// <summary>
        /// Each tag string is a group,element pair; the same constant is used for reading in
        /// ReadModuleAttributesFromDataset and for writing in GetDatasetFromModuleAttributes, so
        /// changing one here changes both directions.
        /// </summary>
        public const string TAG_Manufacturer = "0008,0070";
        public const string TAG_InstitutionName = "0008,0080";
        public const string TAG_InstitutionAddress = "0008,0081";
        public const string TAG_StationName = "0008,1010";
        public const string TAG_InstitutionalDepartmentName = "0008,1040";
        public const string TAG_ManufacturersModelName = "0008,1090";
        public const string TAG_DeviceSerialNumber = "0018,1000";
        public const string TAG_SoftwareVersion = "0018,1020";
        public const string TAG_GantryID = "0018,1008";
        public const string TAG_SpatialResolution = "0018,1050";
        public const string TAG_DateOfLastCalibration = "0018,1200";
        public const string TAG_TimeOfLastCalibration = "0018,1201";
        public const string TAG_PixelPaddingValue = "0028,0120";

        #endregion

       #region Module Attributes

        /// <summary>
        /// Backing fields are assigned only by the constructors and the setters; null means the
        /// attribute is absent, and that is what keeps it out of ToDataset's output.
        /// </summary>
        private LO _Manufacturer;
        public LO Manufacturer
        {
            get { return(_Manufacturer);}
            set { _Manufacturer = value;}
        }
        private LO _InstitutionName;
        public LO InstitutionName
        {
            get { return(_InstitutionName);}
            set { _InstitutionName = value;}
        }
        private ST _InstitutionAddress;
        public ST InstitutionAddress
        {
            get { return(_InstitutionAddress);}
            set { _InstitutionAddress = value;}
        }
        private SH _StationName;
        public SH StationName
        {
            get { return(_StationName);}
            set { _StationName = value;}
        }
        private LO _InstitutionalDepartmentName;
        public LO InstitutionalDepartmentName
        {
            get { return(_InstitutionalDepartmentName);}
            set { _InstitutionalDepartmentName = value;}
        }
        private LO _ManufacturersModelName;
        public LO ManufacturersModelName
        {
            get { return(_ManufacturersModelName);}
            set { _ManufacturersModelName = value;}
        }
        private LO _DeviceSerialNumber;
        public LO DeviceSerialNumber
        {
            get { return(_DeviceSerialNumber);}
            set { _DeviceSerialNumber = value;}
        }
        private LO _SoftwareVersion;
        public LO SoftwareVersion
        {
            get { return(_SoftwareVersion);}
            set { _SoftwareVersion = value;}
        }
        private LO _GantryID;
        public LO GantryID
        {
            get { return(_GantryID);}
            set { _GantryID = value;}
        }
        private LO _SpatialResolution;
        public LO SpatialResolution
        {
            get { return(_SpatialResolution);}
            set { _SpatialResolution = value;}
        }
        private DA _DateOfLastCalibration;
        public DA DateOfLastCalibration
        {
            get { return(_DateOfLastCalibration);}
            set { _DateOfLastCalibration = value;}
        }
        private TM _TimeOfLastCalibration;
        public TM TimeOfLastCalibration
        {
            get { return(_TimeOfLastCalibration);}
            set { _TimeOfLastCalibration = value;}
        }
        private SS _PixelPaddingValue;
        public SS PixelPaddingValue
        {
            get { return(_PixelPaddingValue);}
            set { _PixelPaddingValue = value;}
        }

       #endregion


       #region Constructors

        /// <summary>
        /// Leaves every attribute null, so ToDataset on a fresh instance returns an empty Dataset
        /// and ValidateModule(out) returns false with the single error that Manufacturer is
        /// required.
        /// </summary>
        public EquipmentModule()
        {
            _Manufacturer = null;
            _InstitutionName= null;
            _InstitutionAddress= null;
            _StationName= null;
            _InstitutionalDepartmentName= null;
            _ManufacturersModelName= null;
            _DeviceSerialNumber= null;
            _SoftwareVersion= null;
            _GantryID= null;
            _SpatialResolution= null;
            _DateOfLastCalibration= null;
            _TimeOfLastCalibration= null;
            _PixelPaddingValue= null;
        }

        /// <summary>
        /// Populates the module from an existing dataset without validating it; call ValidateModule
        /// afterwards if the values must be checked.
        /// </summary>
        public EquipmentModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Assigns all thirteen fields in tag order, each through the getter matching the
        /// property's type, so a type change on a property must be mirrored in the getter used here
        /// for the tag constant paired with it.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _Manufacturer = theDataset.GetDataElementLOValue(new DataElementTag(TAG_Manufacturer));
            _InstitutionName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_InstitutionName));
            _InstitutionAddress = theDataset.GetDataElementSTValue(new DataElementTag(TAG_InstitutionAddress));
            _StationName = theDataset.GetDataElementSHValue(new DataElementTag(TAG_StationName));
            _InstitutionalDepartmentName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_InstitutionalDepartmentName));
            _ManufacturersModelName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ManufacturersModelName));
            _DeviceSerialNumber = theDataset.GetDataElementLOValue(new DataElementTag(TAG_DeviceSerialNumber));
            _SoftwareVersion = theDataset.GetDataElementLOValue(new DataElementTag(TAG_SoftwareVersion));
            _GantryID = theDataset.GetDataElementLOValue(new DataElementTag(TAG_GantryID));
            _SpatialResolution = theDataset.GetDataElementLOValue(new DataElementTag(TAG_SpatialResolution));
            _DateOfLastCalibration = theDataset.GetDataElementDAValue(new DataElementTag(TAG_DateOfLastCalibration));
            _TimeOfLastCalibration = theDataset.GetDataElementTMValue(new DataElementTag(TAG_TimeOfLastCalibration));
            _PixelPaddingValue = theDataset.GetDataElementSSValue(new DataElementTag(TAG_PixelPaddingValue));
        }

        /// <summary>
        /// Builds a new Dataset on every call, reading through the public properties and adding one
        /// DataElement per non-null attribute in the same order as the tag constants. Null
        /// attributes are omitted rather than written empty; for example, with only Manufacturer
        /// and StationName set the result holds exactly two elements.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            if(Manufacturer != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Manufacturer), Manufacturer));
			}
            if(InstitutionName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstitutionName), InstitutionName));
			}
            if(InstitutionAddress != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstitutionAddress), InstitutionAddress));
			}
            if(StationName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_StationName), StationName));
			}
            if(InstitutionalDepartmentName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_InstitutionalDepartmentName), InstitutionalDepartmentName));
			}
            if(ManufacturersModelName != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ManufacturersModelName), ManufacturersModelName));
			}
            if(DeviceSerialNumber != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DeviceSerialNumber), DeviceSerialNumber));
			}
            if(SoftwareVersion != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SoftwareVersion), SoftwareVersion));
			}
            if(GantryID != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_GantryID), GantryID));
			}
            if(SpatialResolution != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SpatialResolution), SpatialResolution));
			}
            if(DateOfLastCalibration != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_DateOfLastCalibration), DateOfLastCalibration));
			}
            if(TimeOfLastCalibration != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_TimeOfLastCalibration), TimeOfLastCalibration));
			}
            if(PixelPaddingValue != null) 
			{
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PixelPaddingValue), PixelPaddingValue));
			}
            return(aDataset);
        }

       #endregion

       #region Public Methods

        /// <summary>
        /// Public entry point for export; it does not validate first, so run ValidateModule before
        /// it when the output must satisfy the module's rules.
        /// </summary>
        public Dataset ToDataset()
        {
            return(GetDatasetFromModuleAttributes());
        }

        /// <summary>
        /// Throwing variant: delegates to ValidateModule(out) and, when that reports failure, wraps
        /// the full error list in ModuleValidationException; returns normally when the list is
        /// empty.
        /// </summary>
        public void ValidateModule()
        {
            List<string> anErrorList = null;
            if(ValidateModule(out anErrorList) == false)
                throw new ModuleValidationException(anErrorList);
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so the list can hold several
        /// messages and the return value is true exactly when it is empty. A fresh list is created
        /// on each call, so messages never accumulate across calls.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

			// Manufacturer is the only attribute checked for presence here, and only against null;
			// its multiplicity check below is skipped when it is null, so a missing Manufacturer
			// yields just this one message.
			if(Manufacturer == null)
				theValidationErrors.Add("Manufacturer is required");
			
            // Multiplicity checks run only on attributes that are set. SoftwareVersion,
            // DateOfLastCalibration and TimeOfLastCalibration are not checked, so any VM passes
            // for them. Example: Manufacturer with VM 1 and StationName with VM 2 give one
            // message, and the method returns false.
            if(Manufacturer != null && Manufacturer.VM != 1)
                theValidationErrors.Add("Manufacturer value multiplicity shall be equal to 1");
            if(InstitutionName != null && InstitutionName.VM != 1)
                theValidationErrors.Add("InstitutionName value multiplicity shall be equal to 1");
            if(InstitutionAddress != null && InstitutionAddress.VM != 1)
                theValidationErrors.Add("InstitutionAddress value multiplicity shall be equal to 1");
            if(StationName != null && StationName.VM != 1)
                theValidationErrors.Add("StationName value multiplicity shall be equal to 1");
            if(InstitutionalDepartmentName != null && InstitutionalDepartmentName.VM != 1)
                theValidationErrors.Add("InstitutionalDepartmentName value multiplicity shall be equal to 1");
            if(ManufacturersModelName != null && ManufacturersModelName.VM != 1)
                theValidationErrors.Add("ManufacturersModelName value multiplicity shall be equal to 1");
            if(DeviceSerialNumber != null && DeviceSerialNumber.VM != 1)
                theValidationErrors.Add("DeviceSerialNumber value multiplicity shall be equal to 1");
            if(GantryID != null && GantryID.VM != 1)
                theValidationErrors.Add("GantryID value multiplicity shall be equal to 1");
            if(SpatialResolution != null && SpatialResolution.VM != 1)
                theValidationErrors.Add("SpatialResolution value multiplicity shall be equal to 1");
            if(PixelPaddingValue != null && PixelPaddingValue.VM != 1)
                theValidationErrors.Add("PixelPaddingValue value multiplicity shall be equal to 1");

			
            return(theValidationErrors.Count == 0);
        }

       #endregion
    }
}
