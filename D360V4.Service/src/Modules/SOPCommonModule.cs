/*
 * Holds the attributes of a DICOM SOP Common module as typed value objects, each paired with a tag
 * string. One constructor sets only the two UIDs from strings; the other reads all fourteen
 * attributes from a Dataset, and the setters allow later changes. ToDataset writes the non-null
 * attributes into a new Dataset. ValidateModule collects errors when either UID is absent or
 * empty, when most present attributes do not hold exactly one value, and when the two coded
 * attributes don't match their enum names.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    //<summary>
    //   This Class implements the SOP Common Module of a DICOM Information Object Definition.
    //   This class also provides a ValidateModule() method which is responsible for validating the module 
    //   to make  sure it contains all attributes with valid values. 
    //</summary>
    //<remarks>
    //   This class could be used directly to construct instances of Modules contained inside library 
    //   classes.
    //</remarks>
    public class SOPCommonModule
    {  
        #region " Public Constant Fields "

        //  Attribute tags inside this module. 
        public const string TAG_SOPClassUID                                = "0008,0016";
        /// <summary>
        /// Each tag string is passed to new DataElementTag both when reading a dataset and when
        /// writing one. Editing a tag here therefore moves the attribute in both directions at
        /// once.
        /// </summary>
        public const string TAG_SOPInstanceUID                             = "0008,0018";
        public const string TAG_SpecificCharacterSet                       = "0008,0005";
        public const string TAG_InstanceCreationDate                       = "0008,0012";
        public const string TAG_InstanceCreationTime                       = "0008,0013";
        public const string TAG_InstanceCreatorUID                         = "0008,0014";
        public const string TAG_RelatedGeneralSOPClassUID                  = "0008,001A";
        public const string TAG_OriginalSpecializedSOPClassUID             = "0008,001B";
        public const string TAG_TimezoneOffsetFromUTC                      = "0008,0201";
        public const string TAG_InstanceNumber                             = "0020,0013";
        public const string TAG_SOPInstanceStatus                          = "0100,0410";
        public const string TAG_SOPAuthorizationComment                    = "0100,0424";
        public const string TAG_AuthorizationEquipmentCertificationNumber  = "0100,0426";
        public const string TAG_LongitudinalTemporalInformationModified    = "0028,0303";

        #endregion

        #region " Public Enumerations "

        /// <summary>
        /// Only these member names are accepted as SOPInstanceStatus codes. ValidateModule compares
        /// the attribute's ToString() with them using Enum.IsDefined, which is case-sensitive, so
        /// "OR" passes while "or" or "XX" fails. The numeric values play no part.
        /// </summary>
        public enum SOPInstanceStatusValues
        {
            NS = 0,
            OR,
            AO,
            AC
        }

        /// <summary>
        /// These names are the accepted LongitudinalTemporalInformationModified codes, checked by
        /// name as for SOPInstanceStatusValues. Renaming a member changes which values pass
        /// validation.
        /// </summary>
        public enum LongitudinalTemporalInformationModifiedValues
        {
            UNMODIFIED = 0,
            MODIFIED,
            REMOVED
        }

        #endregion
         
        #region " Private Fields "

        /// <summary>
        /// A null field means the attribute is absent. ToDataset leaves it out, and ValidateModule
        /// skips its multiplicity and enum checks; only the two UIDs are reported as missing.
        /// </summary>
        private UI  _SOPClassUID;
        private UI  _SOPInstanceUID;
        
        private CS  _SpecificCharacterSet;
        private DA  _InstanceCreationDate;
        private TM  _InstanceCreationTime;
        private UI  _InstanceCreatorUID;
        private UI  _RelatedGeneralSOPClassUID;
        private UI  _OriginalSpecializedSOPClassUID;
        private SH  _TimezoneOffsetFromUTC;
        private IS  _InstanceNumber; 
        private CS  _SOPInstanceStatus;
        private LT  _SOPAuthorizationComment;
        private LO  _AuthorizationEquipmentCertificationNumber;
        private CS  _LongitudinalTemporalInformationModified;

        #endregion

        #region " Public Properties "

        /// <summary>
        /// None of the setters check their value. A null, empty or multi-valued object is accepted
        /// here and only caught when ValidateModule runs.
        /// </summary>
        public UI SOPClassUID
        {
            get { return _SOPClassUID; }
            set { _SOPClassUID = value; }
        }

        public UI SOPInstanceUID
        {
            get { return _SOPInstanceUID; }
            set { _SOPInstanceUID = value; }
        }

        public  CS SpecificCharacterSet
        {
            get { return _SpecificCharacterSet; }
            set { _SpecificCharacterSet = value; }
        }

        public DA InstanceCreationDate
        {
            get { return _InstanceCreationDate; }
            set { _InstanceCreationDate = value; }
        }

        public TM InstanceCreationTime
        {
            get { return _InstanceCreationTime; }
            set { _InstanceCreationTime = value; }
        }
       
        public UI InstanceCreatorUID
        {
            get { return _InstanceCreatorUID; }
            set { _InstanceCreatorUID = value; }
        }
        
        public UI RelatedGeneralSOPClassUID
        {
            get { return _RelatedGeneralSOPClassUID; }
            set { _RelatedGeneralSOPClassUID = value; }
        }

        public UI OriginalSpecializedSOPClassUID
        {
            get { return _OriginalSpecializedSOPClassUID; }
            set { _OriginalSpecializedSOPClassUID = value; }
        }
        
        public SH TimezoneOffsetFromUTC
        {
            get { return _TimezoneOffsetFromUTC; }
            set { _TimezoneOffsetFromUTC = value; }
        }

        public IS InstanceNumber
        {
            get { return _InstanceNumber; }
            set {_InstanceNumber = value;}
        }

        public CS SOPInstanceStatus 
        {
            get { return _SOPInstanceStatus; }
            set { _SOPInstanceStatus = value; }
        }

        public LT SOPAuthorizationComment 
        {
            get { return _SOPAuthorizationComment; }
            set { _SOPAuthorizationComment = value; }
        }

        public LO AuthorizationEquipmentCertificationNumber 
        {
            get { return _AuthorizationEquipmentCertificationNumber; }
            set { _AuthorizationEquipmentCertificationNumber = value; }
        }

        public CS LongitudinalTemporalInformationModified
        {
            get { return _LongitudinalTemporalInformationModified; }
            set { _LongitudinalTemporalInformationModified = value; }
        }

        #endregion
        #region " Constructors "
        /// <summary>
        /// Sets the SOP Class UID and SOP Instance UID of the module.
        /// </summary>
        public SOPCommonModule(string theSOPClassUID, string theSOPInstanceUID)
        {
            // A null string leaves the UID null, which ValidateModule reports as not set. An empty
            // string still creates a UI object, which is then judged by its IsEmpty flag.
            _SOPClassUID = (theSOPClassUID == null) ? null : new UI(theSOPClassUID);
            _SOPInstanceUID = (theSOPInstanceUID == null) ? null : new UI(theSOPInstanceUID);
            // All other attributes start absent. They must be set through the properties before
            // ToDataset is called if they are to appear in its output.
            _SpecificCharacterSet = null;
            _InstanceCreationDate = null;
            _InstanceCreationTime = null;
            _InstanceCreatorUID = null;
            _RelatedGeneralSOPClassUID = null;
            _OriginalSpecializedSOPClassUID = null;
            _TimezoneOffsetFromUTC = null;
            _InstanceNumber = null;
            _SOPInstanceStatus = null;
            _SOPAuthorizationComment = null;
            _AuthorizationEquipmentCertificationNumber = null;
            _LongitudinalTemporalInformationModified = null;
        }

        #endregion

        #region " Constructors "

        /// <summary>
        /// Takes all fourteen attributes from the dataset and does no checking. Call ValidateModule
        /// afterwards to catch missing UIDs or bad values. A null dataset throws
        /// NullReferenceException on the first getter call.
        /// </summary>
        public SOPCommonModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
       
        #endregion

        #region " Private Methods "

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Each getter is chosen to match the field's declared value type. Changing a field's
            // type therefore means changing its getter here as well.
            _SOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(SOPCommonModule.TAG_SOPClassUID));
            _SOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(SOPCommonModule.TAG_SOPInstanceUID));

            _SpecificCharacterSet = theDataset.GetDataElementCSValue(new DataElementTag(SOPCommonModule.TAG_SpecificCharacterSet));
            _InstanceCreationDate = theDataset.GetDataElementDAValue(new DataElementTag(SOPCommonModule.TAG_InstanceCreationDate));
            _InstanceCreationTime = theDataset.GetDataElementTMValue(new DataElementTag(SOPCommonModule.TAG_InstanceCreationTime));
            _InstanceCreatorUID = theDataset.GetDataElementUIValue(new DataElementTag(SOPCommonModule.TAG_InstanceCreatorUID));
            _RelatedGeneralSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(SOPCommonModule.TAG_RelatedGeneralSOPClassUID));
            _OriginalSpecializedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(SOPCommonModule.TAG_OriginalSpecializedSOPClassUID));
            _TimezoneOffsetFromUTC = theDataset.GetDataElementSHValue(new DataElementTag(SOPCommonModule.TAG_TimezoneOffsetFromUTC));
            _InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(SOPCommonModule.TAG_InstanceNumber));
            _SOPInstanceStatus = theDataset.GetDataElementCSValue(new DataElementTag(SOPCommonModule.TAG_SOPInstanceStatus));
            _SOPAuthorizationComment = theDataset.GetDataElementLTValue(new DataElementTag(SOPCommonModule.TAG_SOPAuthorizationComment));
            _AuthorizationEquipmentCertificationNumber = theDataset.GetDataElementLOValue(new DataElementTag(SOPCommonModule.TAG_AuthorizationEquipmentCertificationNumber));
            _LongitudinalTemporalInformationModified = theDataset.GetDataElementCSValue(new DataElementTag(SOPCommonModule.TAG_LongitudinalTemporalInformationModified));
        }

        /// <summary>
        /// Builds a new Dataset on every call and adds one DataElement for each non-null attribute,
        /// in declaration order starting with the two UIDs. Present but empty values are still
        /// written. A module built from just two UID strings yields a two-element dataset.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset dataset = new Dataset();         
          
            // Add attributtes if they have been set. 
            if(this.SOPClassUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_SOPClassUID), this.SOPClassUID));
            }
            
            if(this.SOPInstanceUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_SOPInstanceUID),this.SOPInstanceUID));
            }

            if(this.SpecificCharacterSet != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_SpecificCharacterSet),this.SpecificCharacterSet));
            }

            if(this.InstanceCreationDate != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_InstanceCreationDate),this.InstanceCreationDate));
            }

            if(this.InstanceCreationTime != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_InstanceCreationTime), this.InstanceCreationTime));
            }

            if(this.InstanceCreatorUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_InstanceCreatorUID),this.InstanceCreatorUID));
            }

            if(this.RelatedGeneralSOPClassUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_RelatedGeneralSOPClassUID),this.RelatedGeneralSOPClassUID));
            }

            if(this.OriginalSpecializedSOPClassUID != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_OriginalSpecializedSOPClassUID), this.OriginalSpecializedSOPClassUID));
            }

            if(this.TimezoneOffsetFromUTC != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_TimezoneOffsetFromUTC), this.TimezoneOffsetFromUTC));
            }

            if(this.InstanceNumber != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_InstanceNumber), this.InstanceNumber));
            }

            if(this.SOPInstanceStatus != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_SOPInstanceStatus), this.SOPInstanceStatus));
            }

            if(this.SOPAuthorizationComment != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_SOPAuthorizationComment), this.SOPAuthorizationComment));
            }

            if(this.AuthorizationEquipmentCertificationNumber != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_AuthorizationEquipmentCertificationNumber),this.AuthorizationEquipmentCertificationNumber));
            }

            if(this.LongitudinalTemporalInformationModified != null)
            {
                dataset.AddDataElement(new DataElement(new DataElementTag(SOPCommonModule.TAG_LongitudinalTemporalInformationModified), this.LongitudinalTemporalInformationModified));
            }

            return dataset;
        }

        #endregion
        
        #region " Public Methods "

        /// <summary>
        ///   Creates a  Dataset  from the data in this Module and return this dataset. 
        /// </summary>
        /// <returns> The created Dataset instance. </returns>
        public Dataset ToDataset()
        {
            // Every call returns a new Dataset. Reassigning a property afterwards affects only
            // datasets built by later calls.
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        ///   Validates the module to make sure all attributes have valid values.
        /// </summary>
        /// <exception>
        ///   The method will throw a ModuleValidationException if a validation
        ///   error is found in the Module.
        /// </exception>
        public void ValidateModule()
        {
            // Runs the list-returning overload and, if any error was collected, throws one
            // ModuleValidationException whose message lists every error.
            List<string> validationErrors = null;

            if(!ValidateModule(out validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }
        
        /// <summary>
        ///   Validates the module to make sure all attributes have valid values.
        /// </summary>
        ///  <param name="theValidationErrors">
        ///   In case of validation errors this list contains a list of errormessages
        ///   describing all the validation errors found. 
        /// </param>
        /// <returns>
        ///   true if valid. false if invalid.
        /// </returns>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            // The list is always non-null on return and is empty when the module is valid. Every
            // check runs, so all problems are reported together rather than only the first.
            theValidationErrors = new List<string>();
                
            // Type 1
            if(this.SOPClassUID == null || this.SOPClassUID.IsEmpty)
            {
                // A null UID and a UI whose IsEmpty is true both count as not set. In the
                // multiplicity checks below, a null UID produces only this message, while a
                // present one can also fail there and yield two messages.
                theValidationErrors.Add("SOPClassUID has not been set");
            }

            // Type 1
            if(this.SOPInstanceUID == null || this.SOPInstanceUID.IsEmpty)
            {
                theValidationErrors.Add("SOPInstanceUID has not been set");
            }

            // Multiplicity is checked only when the attribute is present. A null value never
            // produces a "value multiplicity" message.
            if (this.SOPClassUID != null && this.SOPClassUID.VM != 1)
            {
                theValidationErrors.Add("SOPClassUID value multiplicity shall be equal to 1");
            }

            if (this.SOPInstanceUID != null && this.SOPInstanceUID.VM != 1)
            {
                theValidationErrors.Add("SOPInstanceUID value multiplicity shall be equal to 1");
            }

            // The optional attributes may be absent, but when present they must hold exactly one
            // value. For example, a module with a null SOPClassUID and an InstanceNumber of
            // multiplicity 2 returns false with two messages.
            if (this.InstanceCreationDate != null && this.InstanceCreationDate.VM != 1)
            {
                theValidationErrors.Add("InstanceCreationDate value multiplicity shall be equal to 1");
            }

            if (this.InstanceCreationTime != null && this.InstanceCreationTime.VM != 1)
            {
                theValidationErrors.Add("InstanceCreationTime value multiplicity shall be equal to 1");
            }

            if (this.InstanceCreatorUID != null && this.InstanceCreatorUID.VM != 1)
            {
                theValidationErrors.Add("InstanceCreatorUID value multiplicity shall be equal to 1");
            }

            if (this.OriginalSpecializedSOPClassUID != null && this.OriginalSpecializedSOPClassUID.VM != 1)
            {
                theValidationErrors.Add("OriginalSpecializedSOPClassUID value multiplicity shall be equal to 1");
            }

            if (this.TimezoneOffsetFromUTC != null && this.TimezoneOffsetFromUTC.VM != 1)
            {
                theValidationErrors.Add("TimezoneOffsetFromUTC value multiplicity shall be equal to 1");
            }

            if (this.InstanceNumber != null && this.InstanceNumber.VM != 1)
            {
                theValidationErrors.Add("InstanceNumber value multiplicity shall be equal to 1");
            }

            if (this.SOPInstanceStatus != null && this.SOPInstanceStatus.VM != 1)
            {
                theValidationErrors.Add("SOPInstanceStatus value multiplicity shall be equal to 1");
            }

            if (this.SOPAuthorizationComment != null && this.SOPAuthorizationComment.VM != 1)
            {
                theValidationErrors.Add("SOPAuthorizationComment value multiplicity shall be equal to 1");
            }

            if (this.AuthorizationEquipmentCertificationNumber != null && this.AuthorizationEquipmentCertificationNumber.VM != 1)
            {
                theValidationErrors.Add("AuthorizationEquipmentCertificationNumber value multiplicity shall be equal to 1");
            }

            if (this.LongitudinalTemporalInformationModified != null && this.LongitudinalTemporalInformationModified.VM != 1)
            {
                theValidationErrors.Add("LongitudinalTemporalInformationModified value multiplicity shall be equal to 1");
            }

            //// ConditionalType 1 attributes with enumerated values
            if (this.SOPInstanceStatus != null && !this.SOPInstanceStatus.IsEmpty && !Enum.IsDefined(typeof(SOPCommonModule.SOPInstanceStatusValues), this.SOPInstanceStatus.ToString()))
            {
                // The check applies only to a non-null, non-empty value. Its ToString() must equal
                // a SOPInstanceStatusValues name exactly, so "AO" passes and any other spelling
                // adds this error.
                theValidationErrors.Add("SOPInstanceStatus invalid value");
            }

            if (this.LongitudinalTemporalInformationModified != null && !this.LongitudinalTemporalInformationModified.IsEmpty && !Enum.IsDefined(typeof(SOPCommonModule.LongitudinalTemporalInformationModifiedValues), this.LongitudinalTemporalInformationModified.ToString()))
            {
                // Same name match against LongitudinalTemporalInformationModifiedValues.
                // "MODIFIED" passes, and an empty value is skipped rather than reported.
                theValidationErrors.Add("LongitudinalTemporalInformationModified invalid value");
            }

            // True exactly when no check added a message.
            return (theValidationErrors.Count == 0);
        }

        #endregion
    }
}
