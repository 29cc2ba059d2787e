/*
 * Holds the image-pixel attributes of a DICOM dataset (sample layout, dimensions, bit depth, pixel
 * data, palette tables and ICC profile) as typed value objects, and moves them between a Dataset
 * and this object in both directions. The dataset constructor copies every attribute out through
 * the matching typed getter; ToDataset goes the other way and writes back only the attributes that
 * are non-null. ValidateModule checks the held values in four passes: required presence,
 * conditional presence, value multiplicity and allowed values. It either returns the error
 * messages or throws them as one ModuleValidationException.
 */
namespace D360V4.Service.Modules
{
    using System.Collections.Generic;
    using D360V4.Core.Data;
    using D360V4.Core.Data.VR;

    /// <summary>
    /// Fields are set only by the constructors and exposed through getters alone, so the class
    /// offers no way to change which value an attribute refers to once it is built.
    /// </summary>
    public class ImagePixelMacro
    {
        #region Attribute Tags

        /// <summary>
        /// Each tag is a "group,element" hex string that is wrapped in a new DataElementTag
        /// wherever it is used. The same constant serves the read, the write and the validation
        /// paths, so changing one here changes all three.
        /// </summary>
        public const string TAG_SamplesPerPixel = "0028,0002";
        public const string TAG_PhotometricInterpretation = "0028,0004";
        public const string TAG_Rows = "0028,0010";
        public const string TAG_Columns = "0028,0011";
        public const string TAG_BitsAllocated = "0028,0100";
        public const string TAG_BitsStored = "0028,0101";
        public const string TAG_HighBit = "0028,0102";
        public const string TAG_PixelRepresentation = "0028,0103";
        /// <summary>
        /// Pixel data is the only attribute here outside group 0028, and the only one whose reading
        /// can be skipped by the constructor flag.
        /// </summary>
        public const string TAG_PixelData = "7FE0,0010";
        public const string TAG_PlanarConfiguration = "0028,0006";
        public const string TAG_PixelAspectRatio = "0028,0034";
        public const string TAG_SmallestImagePixelValue = "0028,0106";
        public const string TAG_LargestImagePixelValue = "0028,0107";
        public const string TAG_RedPaletteColorLookupTableDescriptor = "0028,1101";
        public const string TAG_GreenPaletteColorLookupTableDescriptor = "0028,1102";
        public const string TAG_BluePaletteColorLookupTableDescriptor = "0028,1103";
        public const string TAG_RedPaletteColorLookupTableData = "0028,1201";
        public const string TAG_GreenPaletteColorLookupTableData = "0028,1202";
        public const string TAG_BluePaletteColorLookupTableData = "0028,1203";
        public const string TAG_ICCProfile = "0028,2000";
        #endregion

        #region Module Attributes

        /// <summary>
        /// A null field means the attribute was never set or read, and ToDataset leaves it out. A
        /// non-null field may still hold no value, which the Type 1 checks catch through IsEmpty.
        /// </summary>
        private US _SamplesPerPixel; 
        private CS _PhotometricInterpretation;
        private US _Rows;
        private US _Columns;
        private US _BitsAllocated;
        private US _BitsStored;
        private US _HighBit;
        private US _PixelRepresentation;
        /// <summary>
        /// Holds an empty OW rather than null when the dataset constructor is told to exclude pixel
        /// data.
        /// </summary>
        private OW _PixelData;
        private US _PlanarConfiguration;
        /// <summary>
        /// Read as an IS value; validation expects exactly two values in it.
        /// </summary>
        private IS _PixelAspectRatio;
        private US _SmallestImagePixelValue;
        private US _LargestImagePixelValue;
        /// <summary>
        /// The three palette descriptors are each expected to carry three US values, while the
        /// three palette data fields below are expected to carry one OW value.
        /// </summary>
        private US _RedPaletteColorLookupTableDescriptor;
        private US _GreenPaletteColorLookupTableDescriptor;
        private US _BluePaletteColorLookupTableDescriptor;
        private OW _RedPaletteColorLookupTableData;
        private OW _GreenPaletteColorLookupTableData;
        private OW _BluePaletteColorLookupTableData;
        private OB _ICCProfile;

        /// <summary>
        /// Getter-only properties; the validation and write methods read the attributes through
        /// these rather than through the fields.
        /// </summary>
        public US SamplesPerPixel
        {
            get { return _SamplesPerPixel; }
        }

        public CS PhotometricInterpretation
        {
            get { return _PhotometricInterpretation; }
        }

        public US Rows
        {
            get { return _Rows; }
        }

        public US Columns
        {
            get { return _Columns; }
        }

        public US BitsAllocated
        {
            get { return _BitsAllocated; }
        }

        public US BitsStored
        {
            get { return _BitsStored; }
        }

        public US HighBit
        {
            get { return _HighBit; }
        }

        public US PixelRepresentation
        {
            get { return _PixelRepresentation; }
        }

        public OW PixelData
        {
            get { return _PixelData; }
        }

        public US PlanarConfiguration
        {
            get { return _PlanarConfiguration; }
        }

        public IS PixelAspectRatio
        {
            get { return _PixelAspectRatio; }
        }

        public US SmallestImagePixelValue
        {
            get { return _SmallestImagePixelValue; }
        }

        public US LargestImagePixelValue
        {
            get { return _LargestImagePixelValue; }
        }

        public US RedPaletteColorLookupTableDescriptor
        {
            get { return _RedPaletteColorLookupTableDescriptor; }
        }

        public US GreenPaletteColorLookupTableDescriptor
        {
            get { return _GreenPaletteColorLookupTableDescriptor; }
        }

        public US BluePaletteColorLookupTableDescriptor
        {
            get { return _BluePaletteColorLookupTableDescriptor; }
        }

        public OW RedPaletteColorLookupTableData
        {
            get { return _RedPaletteColorLookupTableData; }
        }

        public OW GreenPaletteColorLookupTableData
        {
            get { return _GreenPaletteColorLookupTableData; }
        }

        public OW BluePaletteColorLookupTableData
        {
            get { return _BluePaletteColorLookupTableData; }
        }

        public OB ICCProfile
        {
            get { return _ICCProfile; }
        }


        /// <summary>
        /// Leaves every attribute null. For such an instance ToDataset returns a dataset with no
        /// elements, and ValidateModule(out) reports exactly eight errors, one per Type 1
        /// attribute. The conditional, multiplicity and enumerated checks all need a non-null value
        /// first, so none of them fire.
        /// </summary>
        public ImagePixelMacro()
        {

            _SamplesPerPixel = null;
            _PhotometricInterpretation = null;
            _Rows = null;
            _Columns = null;
            _BitsAllocated = null;
            _BitsStored = null;
            _HighBit = null;
            _PixelRepresentation = null;
            _PixelData = null;
            _PlanarConfiguration = null;
            _PixelAspectRatio = null;
            _SmallestImagePixelValue = null;
            _LargestImagePixelValue = null;
            _RedPaletteColorLookupTableDescriptor = null;
            _GreenPaletteColorLookupTableDescriptor = null;
            _BluePaletteColorLookupTableDescriptor = null;
            _RedPaletteColorLookupTableData = null;
            _GreenPaletteColorLookupTableData = null;
            _BluePaletteColorLookupTableData = null;
            _ICCProfile = null;
        }

        /// <summary>
        /// Fills the instance from the given dataset. Pass true for theExcludePixelData to skip
        /// reading the pixel data element.
        /// </summary>
        public ImagePixelMacro(Dataset theDataset, bool theExcludePixelData)
        {
            ReadModuleAttributesFromDataset(theDataset, theExcludePixelData);
        }

        /// <summary>
        /// Copies each attribute with the typed getter that matches its value representation: US,
        /// CS, IS, OW or OB. Whatever a getter returns for a missing tag is stored as is. Every
        /// attribute except pixel data is read regardless of the flag.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset, bool theExcludePixelData)
        {
            _SamplesPerPixel = theDataset.GetDataElementUSValue(new DataElementTag(TAG_SamplesPerPixel));
            _PhotometricInterpretation = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PhotometricInterpretation));
            _Rows = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Rows));
            _Columns = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Columns));
            _BitsAllocated = theDataset.GetDataElementUSValue(new DataElementTag(TAG_BitsAllocated));
            _BitsStored = theDataset.GetDataElementUSValue(new DataElementTag(TAG_BitsStored));
            _HighBit = theDataset.GetDataElementUSValue(new DataElementTag(TAG_HighBit));
            _PixelRepresentation = theDataset.GetDataElementUSValue(new DataElementTag(TAG_PixelRepresentation));
            _PlanarConfiguration = theDataset.GetDataElementUSValue(new DataElementTag(TAG_PlanarConfiguration));
            _PixelAspectRatio = theDataset.GetDataElementISValue(new DataElementTag(TAG_PixelAspectRatio));
            _SmallestImagePixelValue = theDataset.GetDataElementUSValue(new DataElementTag(TAG_SmallestImagePixelValue));
            _LargestImagePixelValue = theDataset.GetDataElementUSValue(new DataElementTag(TAG_LargestImagePixelValue));
            _RedPaletteColorLookupTableDescriptor = theDataset.GetDataElementUSValue(new DataElementTag(TAG_RedPaletteColorLookupTableDescriptor));
            _GreenPaletteColorLookupTableDescriptor = theDataset.GetDataElementUSValue(new DataElementTag(TAG_GreenPaletteColorLookupTableDescriptor));
            _BluePaletteColorLookupTableDescriptor = theDataset.GetDataElementUSValue(new DataElementTag(TAG_BluePaletteColorLookupTableDescriptor));
            _RedPaletteColorLookupTableData = theDataset.GetDataElementOWValue(new DataElementTag(TAG_RedPaletteColorLookupTableData));
            _GreenPaletteColorLookupTableData = theDataset.GetDataElementOWValue(new DataElementTag(TAG_GreenPaletteColorLookupTableData));
            _BluePaletteColorLookupTableData = theDataset.GetDataElementOWValue(new DataElementTag(TAG_BluePaletteColorLookupTableData));
            _ICCProfile = theDataset.GetDataElementOBValue(new DataElementTag(TAG_ICCProfile));
            // The pixel data is read only when it is not excluded.
            if (!theExcludePixelData)
            {
                _PixelData = theDataset.GetDataElementOWValue(new DataElementTag(TAG_PixelData));
            }
            else
            {
                // An empty OW is stored instead of null, so the field is non-null. ToDataset will
                // therefore still write a pixel data element holding that empty value, and the
                // PixelData multiplicity check will run on it.
                _PixelData = new OW();
            }
        }

        /// <summary>
        /// Builds a new Dataset on each call and adds one DataElement per non-null attribute,
        /// pairing the tag constant with the held value object. Null attributes are left out rather
        /// than written empty.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aResult = new Dataset();
            if (SamplesPerPixel != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_SamplesPerPixel), SamplesPerPixel));
            }
            if (PhotometricInterpretation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_PhotometricInterpretation), PhotometricInterpretation));
            }
            if (Rows != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_Rows), Rows));
            }
            if (Columns != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_Columns), Columns));
            }
            if (BitsAllocated != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_BitsAllocated), BitsAllocated));
            }
            if (BitsStored != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_BitsStored), BitsStored));
            }
            if (HighBit != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_HighBit), HighBit));
            }
            if (PixelRepresentation != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_PixelRepresentation), PixelRepresentation));
            }
            // After a read that excluded pixel data, this branch is still taken because the field
            // holds an empty OW, not null.
            if (PixelData != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_PixelData), PixelData));
            }
            if (PlanarConfiguration != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_PlanarConfiguration), PlanarConfiguration));
            }
            if (PixelAspectRatio != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_PixelAspectRatio), PixelAspectRatio));
            }
            if (SmallestImagePixelValue != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_SmallestImagePixelValue), SmallestImagePixelValue));
            }
            if (LargestImagePixelValue != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_LargestImagePixelValue), LargestImagePixelValue));
            }
            if (RedPaletteColorLookupTableDescriptor != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_RedPaletteColorLookupTableDescriptor), RedPaletteColorLookupTableDescriptor));
            }
            if (GreenPaletteColorLookupTableDescriptor != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_GreenPaletteColorLookupTableDescriptor), GreenPaletteColorLookupTableDescriptor));
            }
            if (BluePaletteColorLookupTableDescriptor != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_BluePaletteColorLookupTableDescriptor), BluePaletteColorLookupTableDescriptor));
            }
            if (RedPaletteColorLookupTableData != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_RedPaletteColorLookupTableData), RedPaletteColorLookupTableData));
            }
            if (GreenPaletteColorLookupTableData != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_GreenPaletteColorLookupTableData), GreenPaletteColorLookupTableData));
            }
            if (BluePaletteColorLookupTableData != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_BluePaletteColorLookupTableData), BluePaletteColorLookupTableData));
            }
            if (ICCProfile != null)
            {
                aResult.AddDataElement(new DataElement(new DataElementTag(TAG_ICCProfile), ICCProfile));
            }
            return aResult;
        }

        /// <summary>
        /// Public entry point for the write path. It returns a freshly built Dataset each time, so
        /// callers do not share one result between calls.
        /// </summary>
        public Dataset ToDataset()
        {
            return GetDatasetFromModuleAttributes();
        }
        #endregion

        #region Module Validation

        /// <summary>
        /// Throwing form of validation: it collects every error through the out overload and raises
        /// them all together in one ModuleValidationException. The list it passes is never null,
        /// because the other overload always allocates it.
        /// </summary>
        public void ValidateModule()
        {
            List<string> aErrorList = null;
            if (!ValidateModule(out aErrorList))
            {
                throw new ModuleValidationException(aErrorList);
            }
        }

        /// <summary>
        /// Returns true only when no check added a message. All four passes always run, so one call
        /// reports every problem found rather than stopping at the first. The out list is a new
        /// instance on each call.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            #region Type 1 Validation

            // Type 1 attributes must be present and hold a value, so both null and IsEmpty count
            // as not set.
            if (SamplesPerPixel == null || SamplesPerPixel.IsEmpty)
            {
                theValidationErrors.Add("SamplesPerPixel has not been set");
            }
            if (PhotometricInterpretation == null || PhotometricInterpretation.IsEmpty)
            {
                theValidationErrors.Add("PhotometricInterpretation has not been set");
            }
            if (Rows == null || Rows.IsEmpty)
            {
                theValidationErrors.Add("Rows has not been set");
            }
            if (Columns == null || Columns.IsEmpty)
            {
                theValidationErrors.Add("Columns has not been set");
            }
            if (BitsAllocated == null || BitsAllocated.IsEmpty)
            {
                theValidationErrors.Add("BitsAllocated has not been set");
            }
            if (BitsStored == null || BitsStored.IsEmpty)
            {
                theValidationErrors.Add("BitsStored has not been set");
            }
            if (HighBit == null || HighBit.IsEmpty)
            {
                theValidationErrors.Add("HighBit has not been set");
            }
            if (PixelRepresentation == null || PixelRepresentation.IsEmpty)
            {
                theValidationErrors.Add("PixelRepresentation has not been set");
            }
            #endregion

            #region Type 1C Validation

            // Only a null PlanarConfiguration is reported here. Example: with SamplesPerPixel 3
            // and no PlanarConfiguration, this error is added. With SamplesPerPixel 1, or with
            // SamplesPerPixel null, nothing is added here.
            if (PlanarConfiguration == null && SamplesPerPixel != null && SamplesPerPixel.ToUShort() > 1)
            {
                theValidationErrors.Add("PlanarConfiguration must be set if SamplesPerPixel has value greater than 1");
            }
            // The six palette checks below use the same condition: the attribute is null and
            // PhotometricInterpretation's string equals "PALETTE COLOR". C# string equality is
            // exact and case-sensitive, so a value such as "palette color" does not trigger them.
            if (RedPaletteColorLookupTableDescriptor == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("RedPaletteColorLookupTableDescriptor must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            if (GreenPaletteColorLookupTableDescriptor == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("GreenPaletteColorLookupTableDescriptor must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            if (BluePaletteColorLookupTableDescriptor == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("BluePaletteColorLookupTableDescriptor must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            if (RedPaletteColorLookupTableData == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("RedPaletteColorLookupTableData must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            if (GreenPaletteColorLookupTableData == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("GreenPaletteColorLookupTableData must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            if (BluePaletteColorLookupTableData == null && PhotometricInterpretation != null && PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR)
            {
                theValidationErrors.Add("BluePaletteColorLookupTableData must be set if PhotometricInterpretation has value PALETTE COLOR");
            }
            #endregion

            #region VM Validation

            // The multiplicity checks run only on non-null attributes. A missing attribute is
            // reported, if at all, by the presence passes above and not again here.
            if (SamplesPerPixel != null && SamplesPerPixel.VM != 1)
            {
                theValidationErrors.Add("SamplesPerPixel value multiplicity shall be equal to 1");
            }
            if (PhotometricInterpretation != null && PhotometricInterpretation.VM != 1)
            {
                theValidationErrors.Add("PhotometricInterpretation value multiplicity shall be equal to 1");
            }
            if (Rows != null && Rows.VM != 1)
            {
                theValidationErrors.Add("Rows value multiplicity shall be equal to 1");
            }
            if (Columns != null && Columns.VM != 1)
            {
                theValidationErrors.Add("Columns value multiplicity shall be equal to 1");
            }
            if (BitsAllocated != null && BitsAllocated.VM != 1)
            {
                theValidationErrors.Add("BitsAllocated value multiplicity shall be equal to 1");
            }
            if (BitsStored != null && BitsStored.VM != 1)
            {
                theValidationErrors.Add("BitsStored value multiplicity shall be equal to 1");
            }
            if (HighBit != null && HighBit.VM != 1)
            {
                theValidationErrors.Add("HighBit value multiplicity shall be equal to 1");
            }
            if (PixelRepresentation != null && PixelRepresentation.VM != 1)
            {
                theValidationErrors.Add("PixelRepresentation value multiplicity shall be equal to 1");
            }
            if (PixelData != null && PixelData.VM != 1)
            {
                theValidationErrors.Add("PixelData value multiplicity shall be equal to 1");
            }
            if (PlanarConfiguration != null && PlanarConfiguration.VM != 1)
            {
                theValidationErrors.Add("PlanarConfiguration value multiplicity shall be equal to 1");
            }
            // PixelAspectRatio is the only attribute here expected to carry two values.
            if (PixelAspectRatio != null && PixelAspectRatio.VM != 2)
            {
                theValidationErrors.Add("PixelAspectRatio value multiplicity shall be equal to 2");
            }
            if (SmallestImagePixelValue != null && SmallestImagePixelValue.VM != 1)
            {
                theValidationErrors.Add("SmallestImagePixelValue value multiplicity shall be equal to 1");
            }
            if (LargestImagePixelValue != null && LargestImagePixelValue.VM != 1)
            {
                theValidationErrors.Add("LargestImagePixelValue value multiplicity shall be equal to 1");
            }
            // Each palette descriptor must carry three values. Example: a descriptor that holds
            // two values adds this error even when PhotometricInterpretation is not PALETTE COLOR.
            if (RedPaletteColorLookupTableDescriptor != null && RedPaletteColorLookupTableDescriptor.VM != 3)
            {
                theValidationErrors.Add("RedPaletteColorLookupTableDescriptor value multiplicity shall be equal to 3");
            }
            if (GreenPaletteColorLookupTableDescriptor != null && GreenPaletteColorLookupTableDescriptor.VM != 3)
            {
                theValidationErrors.Add("GreenPaletteColorLookupTableDescriptor value multiplicity shall be equal to 3");
            }
            if (BluePaletteColorLookupTableDescriptor != null && BluePaletteColorLookupTableDescriptor.VM != 3)
            {
                theValidationErrors.Add("BluePaletteColorLookupTableDescriptor value multiplicity shall be equal to 3");
            }
            if (RedPaletteColorLookupTableData != null && RedPaletteColorLookupTableData.VM != 1)
            {
                theValidationErrors.Add("RedPaletteColorLookupTableData value multiplicity shall be equal to 1");
            }
            if (GreenPaletteColorLookupTableData != null && GreenPaletteColorLookupTableData.VM != 1)
            {
                theValidationErrors.Add("GreenPaletteColorLookupTableData value multiplicity shall be equal to 1");
            }
            if (BluePaletteColorLookupTableData != null && BluePaletteColorLookupTableData.VM != 1)
            {
                theValidationErrors.Add("BluePaletteColorLookupTableData value multiplicity shall be equal to 1");
            }
            if (ICCProfile != null && ICCProfile.VM != 1)
            {
                theValidationErrors.Add("ICCProfile value multiplicity shall be equal to 1");
            }

            #endregion

            #region Enumerated Value Validation

            // The ushort value is cast to int before Enum.IsDefined. That method requires the
            // value to have the enum's underlying type (int here) and throws for a ushort.
            // Example: 0 and 1 pass; 2 adds "PixelRepresentation invalid value".
            if (PixelRepresentation != null && !System.Enum.IsDefined(typeof(PixelRepresentationValues), (int)PixelRepresentation.ToUShort()))
            {
                theValidationErrors.Add("PixelRepresentation invalid value");
            }
            if (PhotometricInterpretation != null)
            {
                // The value is accepted only if its string exactly equals one of the ten
                // PHOTOMETRIC_INTERPRETATION constants below. A value that matches none of them
                // adds one error.
                if (!(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_MONOCHROME1) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_MONOCHROME2) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_PALETTECOLOR) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_RGB) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRFULL) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRFULL422) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRPARTIAL422) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRPARTIAL420) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRICT) &&
                !(PhotometricInterpretation.ToString() == PHOTOMETRIC_INTERPRETATION_YBRRCT))
                {
                    theValidationErrors.Add("PhotometricInterpretation invalid value");
                }
            }
            // Uses the same int-cast Enum.IsDefined test as PixelRepresentation, so only 0 and 1
            // are accepted.
            if (PlanarConfiguration != null && ! System.Enum.IsDefined(typeof(PlanarConfigurationValues), (int)PlanarConfiguration.ToUShort()))
            {
                theValidationErrors.Add("PlanarConfiguration invalid value");
            }

            #endregion

            // An empty list means every check passed.
            return theValidationErrors.Count == 0;
        }

        #endregion
        #region Enumerated Values

        /// <summary>
        /// Allowed PixelRepresentation values, used only by the Enum.IsDefined check. Adding a
        /// member here widens what validation accepts.
        /// </summary>
        public enum PixelRepresentationValues
        {
            UnsingnedInteger = 0,
            TwoComplement = 1
        }

        /// <summary>
        /// The complete list of PhotometricInterpretation strings that validation accepts. The
        /// PALETTE COLOR value also switches on the conditional palette checks.
        /// </summary>
        public const string PHOTOMETRIC_INTERPRETATION_MONOCHROME1 = "MONOCHROME1";
        public const string PHOTOMETRIC_INTERPRETATION_MONOCHROME2 = "MONOCHROME2";
        public const string PHOTOMETRIC_INTERPRETATION_PALETTECOLOR = "PALETTE COLOR";
        public const string PHOTOMETRIC_INTERPRETATION_RGB = "RGB";
        public const string PHOTOMETRIC_INTERPRETATION_YBRFULL = "YBR_FULL";
        public const string PHOTOMETRIC_INTERPRETATION_YBRFULL422 = "YBR_FULL_422";
        public const string PHOTOMETRIC_INTERPRETATION_YBRPARTIAL422 = "YBR_PARTIAL_422";
        public const string PHOTOMETRIC_INTERPRETATION_YBRPARTIAL420 = "YBR_PARTIAL_420";
        public const string PHOTOMETRIC_INTERPRETATION_YBRICT = "YBR_ICT";
        public const string PHOTOMETRIC_INTERPRETATION_YBRRCT = "YBR_RCT";
    
    
        /// <summary>
        /// Allowed PlanarConfiguration values, used only by the Enum.IsDefined check in
        /// ValidateModule.
        /// </summary>
        public enum PlanarConfigurationValues
        { 
            ColorByPixel = 0,
            ColorByPlane = 1
        }
        #endregion
    }
}
