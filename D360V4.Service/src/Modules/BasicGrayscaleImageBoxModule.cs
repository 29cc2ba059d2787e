/*
 * Models a DICOM basic grayscale image box as nullable properties: the dataset constructor reads
 * each attribute by tag, and ToDataset writes every set attribute back into a new Dataset. The
 * nested ImageModule does the same for each item of the image sequence. Its banner constructor can
 * also paint the black pixels of a bitmap into its pixel data. Coded string attributes pass
 * through paired helpers: GetX(DataElement) parses text into an enum when reading, and GetX()
 * turns the enum back into text when writing. ValidateModule checks one rule linking SmoothingType
 * to MagnificationType and can be run before output.
 */
using System;

using System.Collections.Generic;

using System.Text;



using System.Drawing;



using D360V4.Core.Data;

using D360V4.Core.Data.VR;



namespace D360V4.Service.Modules

{

    /// <summary>
    /// Any property left null is skipped by ToDataset, so an instance built with the empty
    /// constructor writes only the attributes a caller has set.
    /// </summary>
    public class BasicGrayscaleImageBoxModule

    {

        /* Type 1 */
        private Nullable<UInt16> _ImageBoxPosition;
        /// <summary>
        /// Read with a direct UInt16 cast and written back as a US element in the encoding passed
        /// to ToDataset.
        /// </summary>
        public Nullable<UInt16> ImageBoxPosition { get { return _ImageBoxPosition; } set { _ImageBoxPosition = value; } }

        /* Type 1 */
        private List<ImageModule> _BasicGrayscaleImageSequence = new List<ImageModule>();
        /// <summary>
        /// Starts as an empty list, not null. The dataset constructor appends one ImageModule per
        /// sequence item, and ToDataset writes the sequence whenever this list is non-null.
        /// </summary>
        public List<ImageModule> BasicGrayscaleImageSequence { get { return _BasicGrayscaleImageSequence; } set { _BasicGrayscaleImageSequence = value; } }

        /* Type 2 */
        public enum PolarityTypes
        {
            NORMAL,
            REVERSE
        }

        /// <summary>
        /// Unrecognised polarity text reads as null, so it is dropped when the module is written
        /// out again.
        /// </summary>
        private Nullable<PolarityTypes> _Polarity;
        public Nullable<PolarityTypes> Polarity { get { return _Polarity; } set { _Polarity = value; } }

        /* Type 2C */
        public enum MagnificationTypes
        {
            REPLICATE,
            BILINEAR,
            CUBIC,
            NONE
        }

        /// <summary>
        /// Also gates SmoothingType: ValidateModule reports an error when SmoothingType is set and
        /// this is anything but CUBIC, including null.
        /// </summary>
        private Nullable<MagnificationTypes> _MagnificationType;
        public Nullable<MagnificationTypes> MagnificationType { get { return _MagnificationType; } set { _MagnificationType = value; } }

        /* Type 2C */
        private String _SmoothingType;
        /// <summary>
        /// Kept as raw text and written back as CS; allowed only alongside a CUBIC
        /// MagnificationType.
        /// </summary>
        public String SmoothingType { get { return _SmoothingType; } set { _SmoothingType = value; } }

        /* Type 3 */
        private Nullable<UInt16> _MinDensity;
        /// <summary>
        /// Cast to a nullable so that a null value from the dataset stays null and is skipped on
        /// output.
        /// </summary>
        public Nullable<UInt16> MinDensity { get { return _MinDensity; } set { _MinDensity = value; } }

        /* Type 3 */
        private Nullable<UInt16> _MaxDensity;
        public Nullable<UInt16> MaxDensity { get { return _MaxDensity; } set { _MaxDensity = value; } }

        /* Type 3 */
        private String _ConfigurationInformation;
        public String ConfigurationInformation { get { return _ConfigurationInformation; } set { _ConfigurationInformation = value; } }

        /* Type 3 */
        private Nullable<Decimal> _RequestedImageSize;
        /// <summary>
        /// Carried in the dataset as a DS string but held here as a decimal. It is parsed and
        /// formatted with the invariant culture so that a value such as "1.5" round-trips on any
        /// machine locale.
        /// </summary>
        public Nullable<Decimal> RequestedImageSize { get { return _RequestedImageSize; } set { _RequestedImageSize = value; } }

        /* Type 3C */
        public enum DecimateCropTypes
        {
            DECIMATE,
            CROP,
            FAIL
        }

        private Nullable<DecimateCropTypes> _RequestedDecimateCropBehavior;
        /// <summary>
        /// Parsed from and written back as CS text through the GetRequestedDecimateCropBehavior
        /// pair.
        /// </summary>
        public Nullable<DecimateCropTypes> RequestedDecimateCropBehavior { get { return _RequestedDecimateCropBehavior; } set { _RequestedDecimateCropBehavior = value; } }

        /// <summary>
        /// One item of the image sequence. Its properties have no setters, so values come only from
        /// the dataset read in the constructor, and the only later change is the banner painted
        /// into PixelData.
        /// </summary>
        public class ImageModule
        {
            /// <summary>
            /// Tags are "group,element" strings turned into DataElementTag objects at each lookup.
            /// </summary>
            public const String TAG_SamplesPerPixel = "0028,0002";
            private Nullable<UInt16> _SamplesPerPixel;
            public Nullable<UInt16> SamplesPerPixel { get { return _SamplesPerPixel; } }

            public const string TAG_PhotometricInterpretation = "0028,0004";
            private string _PhotometricInterpretation;
            public string PhotometricInterpretation { get { return _PhotometricInterpretation; } }

            public const String TAG_Rows = "0028,0010";
            private Nullable<UInt16> _Rows;
            public Nullable<UInt16> Rows { get { return _Rows; } }

            public const String TAG_Columns = "0028,0011";
            private Nullable<UInt16> _Columns;
            public Nullable<UInt16> Columns { get { return _Columns; } }

            public const string TAG_PixelAspectRatio = "0028,0034";
            private String _PixelAspectRatio;
            public String PixelAspectRatio{ get { return _PixelAspectRatio; } }
            public const String TAG_BitAllocated = "0028,0100";
            private Nullable<UInt16> _BitAllocated;
            public Nullable<UInt16> BitAllocated { get { return _BitAllocated; } }

            public const String TAG_BitStored = "0028,0101";
            private Nullable<UInt16> _BitStored;
            public Nullable<UInt16> BitStored { get { return _BitStored; } }

            public const String TAG_HighBit = "0028,0102";
            private Nullable<UInt16> _HighBit;
            public Nullable<UInt16> HighBit { get { return _HighBit; } }

            public const String TAG_PixelRepresentation = "0028,0103";
            private Nullable<UInt16> _PixelRepresentation;
            public Nullable<UInt16> PixelRepresentation { get { return _PixelRepresentation; } }

            public const String TAG_PixelData = "7FE0,0010";
            private Byte[] _PixelData;
            /// <summary>
            /// Raw pixel bytes; ApplyBanner overwrites entries of this same array in place rather
            /// than building a copy.
            /// </summary>
            public Byte[] PixelData { get { return _PixelData; } }

            public ImageModule(Dataset theDataset)
            {
                ReadModuleAttributes(theDataset);
            }

            /// <summary>
            /// The attributes must be read first, because ApplyBanner needs Rows, Columns,
            /// BitStored, BitAllocated and PixelData to place and size the banner.
            /// </summary>
            public ImageModule(Dataset theDataset, Bitmap theBanner, Point theBannerLocation)
            {
                ReadModuleAttributes(theDataset);
                ApplyBanner(theBanner, theBannerLocation);
            }

            /// <summary>
            /// Each attribute is fetched by its tag and cast to the field type; numeric values go
            /// through a UInt16 cast.
            /// </summary>
            private void ReadModuleAttributes(Dataset theDataset)
            {
                _SamplesPerPixel = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_SamplesPerPixel));
                _PhotometricInterpretation = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_PhotometricInterpretation));
                _Rows = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_Rows));
                _Columns = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_Columns));
                _PixelAspectRatio = (String)theDataset.GetDataElementValue(new DataElementTag(TAG_PixelAspectRatio));
                _BitAllocated = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_BitAllocated));
                _BitStored = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_BitStored));
                _HighBit = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_HighBit));
                _PixelRepresentation = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_PixelRepresentation));
                _PixelData = (Byte[])theDataset.GetDataElementValue(new DataElementTag(TAG_PixelData));
            }

            /// <summary>
            /// US values are encoded with the given encoding, while strings and pixel data are
            /// written as bytes without it. Pixel data goes out as OB.
            /// </summary>
            public Dataset ToDataset(DataElementEncodings theDataElementEncoding)
            {
                Dataset _Dataset = new Dataset();

                if (SamplesPerPixel.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_SamplesPerPixel), ValueRepresentations.US, Utility.GetBytesFromUInt16(SamplesPerPixel.Value, theDataElementEncoding)));
                if (PhotometricInterpretation != null) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_PhotometricInterpretation), ValueRepresentations.CS, Utility.GetBytesFromString(PhotometricInterpretation)));
                if (Rows.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_Rows), ValueRepresentations.US, Utility.GetBytesFromUInt16(Rows.Value, theDataElementEncoding)));
                if (Columns.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_Columns), ValueRepresentations.US, Utility.GetBytesFromUInt16(Columns.Value, theDataElementEncoding)));
                if (PixelAspectRatio != null) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_PixelAspectRatio), ValueRepresentations.IS, Utility.GetBytesFromString(PixelAspectRatio)));
                if (BitAllocated.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_BitAllocated), ValueRepresentations.US, Utility.GetBytesFromUInt16(BitAllocated.Value, theDataElementEncoding)));
                if (BitStored.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_BitStored), ValueRepresentations.US, Utility.GetBytesFromUInt16(BitStored.Value, theDataElementEncoding)));
                if (HighBit.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_HighBit), ValueRepresentations.US, Utility.GetBytesFromUInt16(HighBit.Value, theDataElementEncoding)));
                if (PixelRepresentation.HasValue) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_PixelRepresentation), ValueRepresentations.US, Utility.GetBytesFromUInt16(PixelRepresentation.Value, theDataElementEncoding)));
                if (PixelData != null) _Dataset.AddDataElement(new DataElement(new DataElementTag(ImageModule.TAG_PixelData), ValueRepresentations.OB, PixelData));

                return _Dataset;
            }

            /// <summary>
            /// Paints the black pixels of the bitmap onto the image, with the bitmap's top-left
            /// corner at theLocation. Each position gets one stored value, sized by BitAllocated.
            /// </summary>
            private void ApplyBanner(System.Drawing.Bitmap theBitmap, Point theLocation)
            {
                // Calculate bitmap rectangle overlapping target image boundaries
                int x = 0;
                int y = 0;
                // Clips the copied area so it stops at the image's right and bottom edges.
                // Example: Columns 512, location X 500 and bitmap width 40 give 512 < 540, so the
                // width is 512 - 500 = 12; a bitmap that fits keeps its full size. The rectangle
                // is in bitmap coordinates starting at 0,0.
                Rectangle _Rectangle = new Rectangle(x, y, (Columns.Value < theLocation.X + theBitmap.Width) ? Columns.Value - theLocation.X : theBitmap.Width, (Rows.Value < theLocation.Y + theBitmap.Height) ? Rows.Value - theLocation.Y : theBitmap.Height);

                // Apply bitmap overlapping the target image region
                for (int row = 0; row < _Rectangle.Height; row++)
                {
                    // row and column index the bitmap; the target image position is found by
                    // adding the location below.
                    for (int column = 0; column < _Rectangle.Width; column++)
                    {
                        Color _Color = theBitmap.GetPixel(column, row);
                        UInt16 _PixelByte = 0;

                        // If the color is black then apply the banner (otherwise leave the pixel as-is)
                        if (_Color.R == 0 && _Color.G == 0 && _Color.B == 0)
                        {
                            // Black banner pixels become the largest value BitStored bits can
                            // hold. For example, BitStored 12 gives 2^12 - 1 = 4095. Any other
                            // banner colour skips the pixel, so only the black parts of the
                            // banner overwrite the image.
                            _PixelByte = (UInt16)(Math.Pow(2, (double)BitStored) - 1); //Apply maximum luminance
                        }
                        else
                        {
                            continue;
                        }

                        // Shifts from bitmap coordinates to image coordinates.
                        int targetRow = row + theLocation.Y;
                        int targetColumn = column + theLocation.X;
                        // The rectangle clips only the right and bottom edges, so this check drops
                        // pixels that fall above or left of the image when the location is
                        // negative.
                        if (targetRow < 0 || targetColumn < 0 || targetRow >= Rows.Value || targetColumn >= Columns.Value)
                        {
                            continue;
                        }

                        // Row-major pixel index: Columns 512, targetRow 3 and targetColumn 10 give
                        // 512 * 3 + 10 = 1546. It is computed as a long so that large images do
                        // not overflow int.
                        long offset = (long)Columns.Value * targetRow + targetColumn;
                        // One byte per pixel. The value is cast to byte, so BitStored 8 writes
                        // 255.
                        if (BitAllocated <= 8)
                        {
                            if (offset >= _PixelData.LongLength)
                            {
                                continue;
                            }
                            _PixelData[offset] = (byte)_PixelByte;
                        }
                        else if (BitAllocated <= 16)
                        {
                            // Two bytes per pixel: pixel 1546 occupies bytes 3092 and 3093. The
                            // bounds check tests the higher byte so that both writes fit.
                            if (offset * 2 + 1 >= _PixelData.LongLength)
                            {
                                continue;
                            }
                            // BitConverter.GetBytes follows the machine's byte order, so on
                            // little-endian hardware index 0 is the low byte and lands at the
                            // lower address.
                            _PixelData[offset * 2] = BitConverter.GetBytes(_PixelByte)[0];
                            _PixelData[offset * 2 + 1] = BitConverter.GetBytes(_PixelByte)[1];
                        }
                        else
                        {
                            // Reached when more than 16 bits are allocated. A null BitAllocated
                            // makes both lifted comparisons false, so it ends here too.
                            throw new NotSupportedException();
                        }
                    }
                }
            }
        }

        /* Constructors */
        public BasicGrayscaleImageBoxModule(Dataset theDataset)
        {
            /* Read module attributes from dataset */
            ReadModuleAttributes(theDataset);
        }

        /// <summary>
        /// Leaves every attribute null and the image sequence empty, for callers that fill the
        /// properties themselves before ToDataset.
        /// </summary>
        public BasicGrayscaleImageBoxModule()
        {
            /* Empty constructor to populate module attributes manually */
        }

        /* ReadModuleAttributes Method */
        private void ReadModuleAttributes(Dataset theDataset)
        {
            /* ImageBoxPosition (Type 1) */
            ImageBoxPosition = (UInt16)theDataset.GetDataElementValue(new DataElementTag(TAG_ImageBoxPosition));

            /* BasicGrayscaleImageSequence (Type 1) */
            DataElement _BasicGrayscaleImageSequenceElement = theDataset.GetDataElement(new DataElementTag(TAG_BasicGrayscaleImageSequence));
            // When the sequence element is absent, the list stays empty.
            if (_BasicGrayscaleImageSequenceElement != null)
            {
                // Each item's nested dataset becomes an ImageModule built without a banner.
                foreach (SequenceItem _SequenceItem in _BasicGrayscaleImageSequenceElement.ItemSequenceField)
                {
                    BasicGrayscaleImageSequence.Add(new ImageModule(_SequenceItem.Dataset));
                }
            }

            /* Polarity (Type 2) */
            Polarity = GetPolarity(theDataset.GetDataElement(new DataElementTag(TAG_Polarity)));

            /* MagnificationType (Type 2C) */
            MagnificationType = GetMagnificationType(theDataset.GetDataElement(new DataElementTag(TAG_MagnificationType)));

            /* SmoothingType (Type 2C) */
            SmoothingType = (String)theDataset.GetDataElementValue(new DataElementTag(TAG_SmoothingType));

            /* MinDensity (Type 3) */
            MinDensity = (Nullable<UInt16>)theDataset.GetDataElementValue(new DataElementTag(TAG_MinDensity));

            /* MaxDensity (Type 3) */
            MaxDensity = (Nullable<UInt16>)theDataset.GetDataElementValue(new DataElementTag(TAG_MaxDensity));

            /* ConfigurationInformation (Type 3) */
            ConfigurationInformation = (String)theDataset.GetDataElementValue(new DataElementTag(TAG_ConfigurationInformation));

            /* RequestedImageSize (Type 3), a decimal string (DS) */
            String _RequestedImageSize = (String)theDataset.GetDataElementValue(new DataElementTag(TAG_RequestedImageSize));
            // A null string leaves the property null. NumberStyles.Float accepts a sign, a decimal
            // point and an exponent, so "1.5E1" parses to 15.
            RequestedImageSize = _RequestedImageSize != null ? Decimal.Parse(_RequestedImageSize, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) : (Nullable<Decimal>)null;

            /* RequestedDecimateCropBehavior (Type 3C) */
            RequestedDecimateCropBehavior = GetRequestedDecimateCropBehavior(theDataset.GetDataElement(new DataElementTag(TAG_RequestedDecimateCropBehavior)));
        }

        /* TAGS */
        public const String TAG_ImageBoxPosition = "2020,0010";
        /// <summary>
        /// Image box attributes use group 2020, while magnification, smoothing, density and
        /// configuration use group 2010.
        /// </summary>
        public const String TAG_BasicGrayscaleImageSequence = "2020,0110";
        public const String TAG_Polarity = "2020,0020";
        public const String TAG_MagnificationType = "2010,0060";
        public const String TAG_SmoothingType = "2010,0080";
        public const String TAG_MinDensity = "2010,0120";
        public const String TAG_MaxDensity = "2010,0130";
        public const String TAG_ConfigurationInformation = "2010,0150";
        public const String TAG_RequestedImageSize = "2020,0030";
        public const String TAG_RequestedDecimateCropBehavior = "2020,0040";

        /// <summary>
        /// The element's text, as returned by VRConverter.ToString, must match a case label
        /// exactly. A missing element and unrecognised text both give null.
        /// </summary>
        private Nullable<PolarityTypes> GetPolarity(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            switch (VRConverter.ToString(theDataElement))
            {
                case "NORMAL":
                    return PolarityTypes.NORMAL;
                case "REVERSE":
                    return PolarityTypes.REVERSE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads Polarity.Value, so it may only be called when Polarity has a value; ToDataset
        /// calls it only after HasValue is true.
        /// </summary>
        private string GetPolarity()
        {
            switch (Polarity.Value)
            {
                case PolarityTypes.NORMAL:
                    return "NORMAL";
                case PolarityTypes.REVERSE:
                    return "REVERSE";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same scheme as GetPolarity: an exact text match gives an enum value, and anything else,
        /// including a missing element, gives null.
        /// </summary>
        private Nullable<MagnificationTypes> GetMagnificationType(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            switch (VRConverter.ToString(theDataElement))
            {
                case "BILINEAR":
                    return MagnificationTypes.BILINEAR;
                case "CUBIC":
                    return MagnificationTypes.CUBIC;
                case "REPLICATE":
                    return MagnificationTypes.REPLICATE;
                case "NONE":
                    return MagnificationTypes.NONE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverse mapping used when writing; like GetPolarity(), it must only be called when
        /// MagnificationType has a value.
        /// </summary>
        private string GetMagnificationType()
        {
            switch (MagnificationType.Value)
            {
                case MagnificationTypes.BILINEAR:
                    return "BILINEAR";
                case MagnificationTypes.CUBIC:
                    return "CUBIC";
                case MagnificationTypes.REPLICATE:
                    return "REPLICATE";
                case MagnificationTypes.NONE:
                    return "NONE";
                default:
                    return null;
            }
        }


        /// <summary>
        /// Maps CROP, DECIMATE and FAIL text to the enum; anything else gives null.
        /// </summary>
        private Nullable<DecimateCropTypes> GetRequestedDecimateCropBehavior(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            switch (VRConverter.ToString(theDataElement))
            {
                case "CROP":
                    return DecimateCropTypes.CROP;
                case "DECIMATE":
                    return DecimateCropTypes.DECIMATE;
                case "FAIL":
                    return DecimateCropTypes.FAIL;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverse mapping for output; it needs RequestedDecimateCropBehavior to have a value.
        /// </summary>
        private string GetRequestedDecimateCropBehavior()
        {
            switch (RequestedDecimateCropBehavior.Value)
            {
                case DecimateCropTypes.CROP:
                    return "CROP";
                case DecimateCropTypes.DECIMATE:
                    return "DECIMATE";
                case DecimateCropTypes.FAIL:
                    return "FAIL";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a new Dataset from the current properties and leaves this object unchanged. Each
        /// attribute is added only when set, and enum values are turned back to their CS text by
        /// the parameterless helpers.
        /// </summary>
        public Dataset ToDataset(DataElementEncodings theDataElementEncoding)
        {
            Dataset _Dataset = new Dataset();

            if (ImageBoxPosition.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImageBoxPosition), ValueRepresentations.US, Utility.GetBytesFromUInt16(ImageBoxPosition.Value, theDataElementEncoding)));
            }

            // An empty list still produces a sequence element, with zero items.
            if (BasicGrayscaleImageSequence != null)
            {
                // The encoding is passed down so that the US values inside each image item match
                // the outer dataset.
                _Dataset.AddDataElement(new DataElement(new DataElementTag(BasicGrayscaleImageBoxModule.TAG_BasicGrayscaleImageSequence), GetBasicGrayscaleImageSequence(theDataElementEncoding)));
            }

            if (Polarity.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_Polarity), ValueRepresentations.CS, Utility.GetBytesFromString(GetPolarity())));
            }

            if (MagnificationType.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_MagnificationType), ValueRepresentations.CS, Utility.GetBytesFromString(GetMagnificationType())));
            }

            if (SmoothingType != null)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_SmoothingType), ValueRepresentations.CS, Utility.GetBytesFromString(SmoothingType)));
            }

            if (MinDensity.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_MinDensity), ValueRepresentations.US, Utility.GetBytesFromUInt16(MinDensity.Value, theDataElementEncoding)));
            }

            if (MaxDensity.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_MaxDensity), ValueRepresentations.US, Utility.GetBytesFromUInt16(MaxDensity.Value, theDataElementEncoding)));
            }

            if (ConfigurationInformation != null)
            {
                // Written as CS text, exactly as read.
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ConfigurationInformation), ValueRepresentations.CS, Utility.GetBytesFromString(ConfigurationInformation)));
            }

            if (RequestedImageSize.HasValue)
            {
                // Formatted with the invariant culture, so 1.5 becomes "1.5" and never uses a
                // comma decimal separator.
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedImageSize), ValueRepresentations.DS, Utility.GetBytesFromString(RequestedImageSize.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))));
            }

            if (RequestedDecimateCropBehavior.HasValue)
            {
                _Dataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedDecimateCropBehavior), ValueRepresentations.CS, Utility.GetBytesFromString(GetRequestedDecimateCropBehavior())));
            }

            return _Dataset;
        }

        /// <summary>
        /// Builds one SequenceItem per image module, in list order, each wrapping that module's own
        /// ToDataset result.
        /// </summary>
        private List<SequenceItem> GetBasicGrayscaleImageSequence(D360V4.Core.Data.DataElementEncodings theDataElementEncoding)
        {
            List<SequenceItem> _BasicGrayscaleImageSequenceItems = new List<SequenceItem>();
            foreach (ImageModule _ImageModule in BasicGrayscaleImageSequence)
            {
                SequenceItem _SequenceItem = new SequenceItem(_ImageModule.ToDataset(theDataElementEncoding));
                _BasicGrayscaleImageSequenceItems.Add(_SequenceItem);
            }

            return _BasicGrayscaleImageSequenceItems;
        }

        /// <summary>
        /// Throwing form of the check: it gathers errors through the overload below and raises
        /// ModuleValidationException carrying them.
        /// </summary>
        public void ValidateModule()
        {
            List<String> _ValidationErrors;

            // Perform the validation
            if (!ValidateModule(out _ValidationErrors))
            {
                // Throw exception if validation failed
                throw new ModuleValidationException(_ValidationErrors);
            }
        }

        /// <summary>
        /// Returns true only when no rule has added an error; the list is created fresh on every
        /// call, so it is never null.
        /// </summary>
        public Boolean ValidateModule(out List<String> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            // Example: SmoothingType set together with a BILINEAR or null MagnificationType adds
            // this error; with CUBIC it passes.
            if (SmoothingType != null && (!MagnificationType.HasValue || MagnificationType.Value != MagnificationTypes.CUBIC))
            {
                theValidationErrors.Add("SmoothingType cannot be set");
            }

            // Success means an empty error list, so any rules added above this point also count.
            if (theValidationErrors.Count == 0)
            {
                return true;
            }

            return false;
        }

    }

}
