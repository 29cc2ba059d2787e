/*
 * Holds the film box attributes of a print job in nullable fields, fills them from a Dataset or
 * leaves them for callers to set, and writes them back into a new Dataset. Reading goes through
 * parser helpers that turn each element's text into an enum or a number, and return null when the
 * element is absent or the text does not match. A matching set of parameterless helpers turns the
 * stored values back into the same text for ToDataset. Image display format and the two densities
 * each spread one element over several fields, so those fields must agree; ValidateModule checks
 * this and ToDataset relies on it.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
	#region BasicFilmBoxModule
	public class BasicFilmBoxModule
        {
		#region Constants
		/// <summary>
		/// Tag strings are in group,element hexadecimal form, and every read and write wraps them
		/// in a new DataElementTag. The two referenced SOP tags are used only inside the film
		/// session sequence item.
		/// </summary>
		public const string TAG_ImageDisplayFormat = "2010,0010";
		public const string TAG_ReferencedFilmSessionSequence = "2010,0500";
		public const string TAG_ReferencedImageBoxSequence = "2010,0510";
		public const string TAG_ReferencedSOPClassUID = "0008,1150";
		public const string TAG_ReferencedSOPInstanceUID = "0008,1155";
		public const string TAG_AnnotationDisplayFormatID = "2010,0030";
		public const string TAG_FilmOrientation = "2010,0040";
		public const string TAG_FilmSizeID = "2010,0050";
		public const string TAG_MagnificationType = "2010,0060";
		public const string TAG_SmoothingType = "2010,0080";
		public const string TAG_BorderDensity = "2010,0100";
		public const string TAG_EmptyImageDensity = "2010,0110";
		public const string TAG_MinDensity = "2010,0120";
		public const string TAG_MaxDensity = "2010,0130";
		public const string TAG_Trim = "2010,0140";
		public const string TAG_ConfigurationInformation = "2010,0150";
		public const string TAG_Illumination = "2010,015E";
		public const string TAG_ReflectedAmbientLight = "2010,0160";
		public const string TAG_RequestedResolutionID = "2020,0050";
		public const string TAG_ICCProfile = "0028,2000";
		#endregion
		
		#region Enums
        /// <summary>
        /// CUSTOM carries one number, STANDARD carries a column and row count, and ROW and COL
        /// carry a list of image counts. SLIDE and SUPERSLIDE carry nothing else.
        /// </summary>
        public enum ImageDisplayFormatTypes
            {
            STANDARD,
            ROW,
            COL,
            SLIDE,
            SUPERSLIDE,
            CUSTOM
            }

        public enum FilmOrientationTypes
            {
            PORTRAIT,
            LANDSCAPE
            }

        /// <summary>
        /// Member names put the unit before each number, while the element text puts it after; for
        /// example, IN8_5xIN11 is written as 8_5INX11IN. GetFilmSizeID in both forms pairs them.
        /// </summary>
        public enum FilmSizeIdentificationTypes
            {
            IN8xIN10,
            IN8_5xIN11,
            IN10xIN12,
            IN10xIN14,
            IN11xIN14,
            IN11xIN17,
            IN14xIN14,
            IN14xIN17,
            CM24xCM24,
            CM24xCM30,
            A4,
            A3
            }

        public enum MagnificationTypes
            {
            REPLICATE,
            BILINEAR,
            CUBIC,
            NONE
            }

        /// <summary>
        /// DESIRED stands for a numeric density kept separately in DesiredBorderDensity or
        /// DesiredEmptyImageDensity; BLACK and WHITE have no number.
        /// </summary>
        public enum DensityTypes
            {
            BLACK,
            WHITE,
            DESIRED
            }

        public enum ResolutionTypes
            {
            STANDARD,
            HIGH
            }
		#endregion

		#region Private Data Members
		/// <summary>
		/// ToDataset writes the referenced film session sequence only when both of these UIDs are
		/// non-null.
		/// </summary>
		public string _ReferencedFilmSessionSOPClassUID;
		public string _ReferencedFilmSessionSOPInstanceUID;
		private ImageDisplayFormatTypes? _ImageDisplayFormat = null;
		/// <summary>
		/// _Rows and _Columns belong to STANDARD, _RowImages to ROW, _ColumnImages to COL and
		/// _CustomImageFormat to CUSTOM. ReadModuleAttributes fills all five as out arguments of
		/// the parser, which resets them before parsing.
		/// </summary>
		private int? _Rows = null;
		private int? _Columns = null;
		private int[] _RowImages = null;
		private int[] _ColumnImages = null;
		private int? _CustomImageFormat = null;
		private string _AnnotationDisplayFormatID = null;
		private FilmOrientationTypes? _FilmOrientation = null;
		private FilmSizeIdentificationTypes? _FilmSizeID = null;
		private MagnificationTypes? _MagnificationType = null;
		private string _SmoothingType = null;
		private DensityTypes? _BorderDensity = null;
		/// <summary>
		/// Used only when _BorderDensity is DESIRED; ValidateModule reports it when it is set
		/// alongside BLACK, WHITE or no border density.
		/// </summary>
		private int? _DesiredBorderDensity = null;
		private DensityTypes? _EmptyImageDensity = null;
		/// <summary>
		/// Same pairing as _DesiredBorderDensity, tied to _EmptyImageDensity.
		/// </summary>
		private int? _DesiredEmptyImageDensity = null;
		private ushort? _MinDensity = null;
		private ushort? _MaxDensity = null;
		private bool? _Trim = null;
		private string _ConfigurationInformation = null;
		private ushort? _Illumination = null;
		private ushort? _ReflectedAmbientLight = null;
		private ResolutionTypes? _RequestedResolutionID = null;
		private string _ICCProfile = null;
		#endregion

		#region Public Properties

		#region Public Properties - FilmSession
		public string ReferencedFilmSessionSOPClassUID
			{
			get
				{
				return _ReferencedFilmSessionSOPClassUID;
				}
			set
				{
				_ReferencedFilmSessionSOPClassUID = value;
				}
			}

		public string ReferencedFilmSessionSOPInstanceUID
			{
			get
				{
				return _ReferencedFilmSessionSOPInstanceUID;
				}
			set
				{
				_ReferencedFilmSessionSOPInstanceUID = value;
				}
			}
		#endregion
		
		/// <summary>
		/// Setting this does not touch Rows, Columns, the image arrays or CustomImageFormat, so a
		/// caller building a film box must set the matching companion value as well.
		/// </summary>
		public ImageDisplayFormatTypes? ImageDisplayFormat
			{
			get
				{
				return _ImageDisplayFormat;
				}
			set
				{
				_ImageDisplayFormat = value;
				}
			}

		public int? Rows
			{
			get
				{
				return _Rows;
				}
			set
				{
				_Rows = value;
				}
			}

		public int? Columns
			{
			get
				{
				return _Columns;
				}
			set
				{
				_Columns = value;
				}
			}

		public int[] RowImages
			{
			get
				{
				return _RowImages;
				}
			set
				{
				_RowImages = value;
				}
			}

		public int[] ColumnImages
			{
			get
				{
				return _ColumnImages;
				}
			set
				{
				_ColumnImages = value;
				}
			}

		public int? CustomImageFormat
			{
			get
				{
				return _CustomImageFormat;
				}
			set
				{
				_CustomImageFormat = value;
				}
			}

		public string AnnotationDisplayFormatID
			{
			get
				{
				return _AnnotationDisplayFormatID;
				}
			set
				{
				_AnnotationDisplayFormatID = value;
				}
			}

		public FilmOrientationTypes? FilmOrientation
			{
			get
				{
				return _FilmOrientation;
				}
			set
				{
				_FilmOrientation = value;
				}
			}

		public FilmSizeIdentificationTypes? FilmSizeID
			{
			get
				{
				return _FilmSizeID;
				}
			set
				{
				_FilmSizeID = value;
				}
			}

		public MagnificationTypes? MagnificationType
			{
			get
				{
				return _MagnificationType;
				}
			set
				{
				_MagnificationType = value;
				}
			}

		/// <summary>
		/// Kept as free text; ValidateModule accepts it only when MagnificationType is CUBIC.
		/// </summary>
		public string SmoothingType
			{
			get
				{
				return _SmoothingType;
				}
			set
				{
				_SmoothingType = value;
				}
			}

		public DensityTypes? BorderDensity
			{
			get
				{
				return _BorderDensity;
				}
			set
				{
				_BorderDensity = value;
				}
			}

		public int? DesiredBorderDensity
			{
			get
				{
				return _DesiredBorderDensity;
				}
			set
				{
				_DesiredBorderDensity = value;
				}
			}

		public DensityTypes? EmptyImageDensity
			{
			get
				{
				return _EmptyImageDensity;
				}
			set
				{
				_EmptyImageDensity = value;
				}
			}

		public int? DesiredEmptyImageDensity
			{
			get
				{
				return _DesiredEmptyImageDensity;
				}
			set
				{
				_DesiredEmptyImageDensity = value;
				}
			}

		public ushort? MinDensity
			{
			get
				{
				return _MinDensity;
				}
			set
				{
				_MinDensity = value;
				}
			}

		public ushort? MaxDensity
			{
			get
				{
				return _MaxDensity;
				}
			set
				{
				_MaxDensity = value;
				}
			}

		public bool? Trim
			{
			get
				{
				return _Trim;
				}
			set
				{
				_Trim = value;
				}
			}

		public string ConfigurationInformation
			{
			get
				{
				return _ConfigurationInformation;
				}
			set
				{
				_ConfigurationInformation = value;
				}
			}

		public ushort? Illumination
			{
			get
				{
				return _Illumination;
				}
			set
				{
				_Illumination = value;
				}
			}

		public ushort? ReflectedAmbientLight
			{
			get
				{
				return _ReflectedAmbientLight;
				}
			set
				{
				_ReflectedAmbientLight = value;
				}
			}

		public ResolutionTypes? RequestedResolutionID
			{
			get
				{
				return _RequestedResolutionID;
				}
			set
				{
				_RequestedResolutionID = value;
				}
			}

		public string ICCProfile
			{
			get
				{
				return _ICCProfile;
				}
			set
				{
				_ICCProfile = value;
				}
			}
		#endregion

		#region Constructors
		/// <summary>
		/// Parses every module attribute from the dataset at once. For the enum-backed attributes,
		/// an absent or unrecognised element leaves the property null.
		/// </summary>
		public BasicFilmBoxModule(Dataset theDataset)
            {
			ReadModuleAttributes(theDataset);
			
            }
		
		/// <summary>
		/// Leaves every attribute null, for callers that set properties one by one and then call
		/// ToDataset.
		/// </summary>
		public BasicFilmBoxModule()
            {
			
            }
		#endregion

		#region Private Methods
		/// <summary>
		/// Reads each tag in turn. Enum-backed attributes go through the matching parser on the raw
		/// DataElement, while plain string and US values come straight from GetDataElementValue.
		/// The image display format and density parsers write their companion values into the
		/// backing fields through out arguments.
		/// </summary>
		private void ReadModuleAttributes(Dataset theDataset)
			{
			ImageDisplayFormat = GetImageDisplayFormat(theDataset.GetDataElement(new DataElementTag(TAG_ImageDisplayFormat)), out _Rows, out _Columns, out _RowImages, out _ColumnImages, out _CustomImageFormat);
			AnnotationDisplayFormatID = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_AnnotationDisplayFormatID));
			FilmOrientation = GetFilmOrientation(theDataset.GetDataElement(new DataElementTag(TAG_FilmOrientation)));
			FilmSizeID = GetFilmSizeID(theDataset.GetDataElement(new DataElementTag(TAG_FilmSizeID)));
			MagnificationType = GetMagnificationType(theDataset.GetDataElement(new DataElementTag(TAG_MagnificationType)));
			SmoothingType = theDataset.GetDataElementValue(new DataElementTag(TAG_SmoothingType)).ToString();
			BorderDensity = GetDensity(theDataset.GetDataElement(new DataElementTag(TAG_BorderDensity)), out _DesiredBorderDensity);
			EmptyImageDensity = GetDensity(theDataset.GetDataElement(new DataElementTag(TAG_EmptyImageDensity)), out _DesiredEmptyImageDensity);
			// Unboxing with a (ushort) cast needs the stored value to be a boxed ushort exactly;
			// any other numeric type throws InvalidCastException.
			MinDensity = (ushort)theDataset.GetDataElementValue(new DataElementTag(TAG_MinDensity));
			MaxDensity = (ushort)theDataset.GetDataElementValue(new DataElementTag(TAG_MaxDensity));
			Trim = GetTrim(theDataset.GetDataElement(new DataElementTag(TAG_Trim)));
			ConfigurationInformation = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_ConfigurationInformation));
			Illumination = (ushort)theDataset.GetDataElementValue(new DataElementTag(TAG_Illumination));
			ReflectedAmbientLight = (ushort)theDataset.GetDataElementValue(new DataElementTag(TAG_ReflectedAmbientLight));
			RequestedResolutionID = GetRequestedResolutionID(theDataset.GetDataElement(new DataElementTag(TAG_RequestedResolutionID)));
			ICCProfile = (string)theDataset.GetDataElementValue(new DataElementTag(TAG_ICCProfile));			
			}

		#region Utility Methods
		/// <summary>
		/// Splits the text on the backslash into a keyword and one parameter block, and needs
		/// exactly two parts for STANDARD, ROW, COL and CUSTOM. Every out value is set to null
		/// first, so a failed parse never leaves values from an earlier call. Any number that
		/// cannot be parsed makes the method return null with the related out value left null.
		/// </summary>
		private ImageDisplayFormatTypes? GetImageDisplayFormat(DataElement theDataElement, out int? theRows, out int? theColumns, out int[] theRowImages, out int[] theColumnImages, out int? theCustomImageFormat)
			{
			theRows = null;
			theColumns = null;
			theRowImages = null;
			theColumnImages = null;
			theCustomImageFormat = null;
			
			if (theDataElement == null)
				{
				return null;
				}
			
			string aStrData = VRConverter.ToString(theDataElement);
			// STANDARD\3,4 yields Columns 3 and Rows 4, because the first number is the column
			// count. STANDARD\3 or STANDARD\3,4,5 fails the part-count checks and returns null.
			if (aStrData.StartsWith("STANDARD"))
				{
				if (aStrData.Split(new char[] { '\\' }).Length == 2 && aStrData.Split(new char[] { '\\' })[1].Split(new char[] { ',' }).Length == 2)
					{
					try
						{
						theColumns = Convert.ToInt32(aStrData.Split(new char[] { '\\' })[1].Split(new char[] { ',' })[0]);
						theRows = Convert.ToInt32(aStrData.Split(new char[] { '\\' })[1].Split(new char[] { ',' })[1]);
						}
					catch
						{
						theColumns = null;
						theRows = null;
						return null;
						}
					
					return ImageDisplayFormatTypes.STANDARD;
					}
				else
					{
					return null;
					}
				}
			else if (aStrData.StartsWith("ROW"))
				{
				// ROW\2,3,1 yields RowImages {2, 3, 1}. ROW\ with nothing after it splits into one
				// empty entry, which Convert.ToInt32 rejects, so the result is null.
				if (aStrData.Split(new char[] { '\\' }).Length == 2)
					{
					string[] aArray = aStrData.Split(new char[] { '\\' })[1].Split(new char[] { ',' });
					theRowImages = new int[aArray.Length];
					for (int aC = 0; aC < aArray.Length; aC++)
						{
						try
							{
							theRowImages[aC] = Convert.ToInt32(aArray[aC]);
							}
						catch
							{
							theRowImages = null;
							return null;
							}
						}
					
					return ImageDisplayFormatTypes.ROW;
					}
				else
					{
					return null;
					}
				}
			else if (aStrData.StartsWith("COL"))
				{
				// Same as ROW, but it fills ColumnImages: COL\1,2 yields {1, 2}.
				if (aStrData.Split(new char[] { '\\' }).Length == 2)
					{
					string[] aArray = aStrData.Split(new char[] { '\\' })[1].Split(new char[] { ',' });
					theColumnImages = new int[aArray.Length];
					for (int aC = 0; aC < aArray.Length; aC++)
						{
						try
							{
							theColumnImages[aC] = Convert.ToInt32(aArray[aC]);
							}
						catch
							{
							theColumnImages = null;
							return null;
							}
						}
					
					return ImageDisplayFormatTypes.COL;
					}
				else
					{
					return null;
					}
				}
			else if (aStrData.StartsWith("SLIDE"))
				{
				// SLIDE and SUPERSLIDE take no parameters, so any text after the keyword is
				// ignored. SUPERSLIDE does not start with SLIDE, so the order of these two checks
				// does not change the result.
				return ImageDisplayFormatTypes.SLIDE;
				}
			else if (aStrData.StartsWith("SUPERSLIDE"))
				{
				return ImageDisplayFormatTypes.SUPERSLIDE;
				}
			else if (aStrData.StartsWith("CUSTOM"))
				{
				// CUSTOM\12 yields CustomImageFormat 12, because the parameter block must be one
				// whole number.
				if (aStrData.Split(new char[] { '\\' }).Length == 2)
					{
					try
						{
						theCustomImageFormat = Convert.ToInt32(aStrData.Split(new char[] { '\\' })[1]);
						}
					catch
						{
						return null;
						}

					return ImageDisplayFormatTypes.CUSTOM;
					}
				else
					{
					return null;
					}
				}
			else
				{
				// StartsWith is case-sensitive here, so a keyword in lower case also lands in this
				// branch and returns null.
				return null;
				}
			}

		/// <summary>
		/// Reverses the parser: with Columns 3 and Rows 4, STANDARD becomes STANDARD\3,4. It reads
		/// .Value on the format and on its companion value, so both must be set. ToDataset calls it
		/// only when ImageDisplayFormat is non-null.
		/// </summary>
		private string GetImageDisplayFormat()
			{			
			switch (ImageDisplayFormat.Value)
				{
				case ImageDisplayFormatTypes.STANDARD:
					return "STANDARD\\" + Columns.Value.ToString() + "," + Rows.Value.ToString();
				case ImageDisplayFormatTypes.ROW:
					string aStrData = "";
					// A comma goes only between entries, so {2, 3, 1} becomes 2,3,1 and an empty
					// array gives ROW\ with nothing after it.
					for (int aC = 0; aC < RowImages.Length; aC++)
						{
						aStrData += RowImages[aC].ToString();
						if (aC < RowImages.Length - 1)
							{
							aStrData += ",";
							}
						}
					return "ROW\\" + aStrData;
				case ImageDisplayFormatTypes.COL:
					string aStrData2 = "";
					for (int aC = 0; aC < ColumnImages.Length; aC++)
						{
						aStrData2 += ColumnImages[aC].ToString();
						if (aC < ColumnImages.Length - 1)
							{
							aStrData2 += ",";
							}
						}
					return "COL\\" + aStrData2;
				case ImageDisplayFormatTypes.SLIDE:
					return "SLIDE";
				case ImageDisplayFormatTypes.SUPERSLIDE:
					return "SUPERSLIDE";
				case ImageDisplayFormatTypes.CUSTOM:
					return "CUSTOM\\" + CustomImageFormat.Value.ToString();
				default:
					return null;
				}
			}

		/// <summary>
		/// Only an exact, case-sensitive match on LANDSCAPE or PORTRAIT sets an orientation; any
		/// other text gives null.
		/// </summary>
		private FilmOrientationTypes? GetFilmOrientation(DataElement theDataElement)
			{
			if (theDataElement == null)
				{
				return null;
				}

			string aStrData = VRConverter.ToString(theDataElement);
			switch (aStrData)
				{
				case "LANDSCAPE":
					return FilmOrientationTypes.LANDSCAPE;
				case "PORTRAIT":
					return FilmOrientationTypes.PORTRAIT;
				default:
					return null;
				}
			}
				
		/// <summary>
		/// Like every parameterless writer below, this reads .Value without a guard, so the
		/// property must be non-null. ToDataset checks for that before each call.
		/// </summary>
		private string GetFilmOrientation()
			{
			switch (FilmOrientation.Value)
				{
				case FilmOrientationTypes.PORTRAIT:
					return "PORTRAIT";
				case FilmOrientationTypes.LANDSCAPE:
					return "LANDSCAPE";
				default:
					return null;
				}
			}

		/// <summary>
		/// Maps the element text to the size enum by exact match; text outside the twelve listed
		/// sizes gives null.
		/// </summary>
		private FilmSizeIdentificationTypes? GetFilmSizeID(DataElement theDataElement)
			{
			if (theDataElement == null)
				{
				return null;
				}
			
			string aStrData = VRConverter.ToString(theDataElement); 
			switch (aStrData)
				{
				case "8INX10IN":
					return FilmSizeIdentificationTypes.IN8xIN10;
				case "8_5INX11IN":
					return FilmSizeIdentificationTypes.IN8_5xIN11;
				case "10INX12IN":
					return FilmSizeIdentificationTypes.IN10xIN12;
				case "10INX14IN":
					return FilmSizeIdentificationTypes.IN10xIN14;
				case "11INX14IN":
					return FilmSizeIdentificationTypes.IN11xIN14;
				case "11INX17IN":
					return FilmSizeIdentificationTypes.IN11xIN17;
				case "14INX14IN":
					return FilmSizeIdentificationTypes.IN14xIN14;
				case "14INX17IN":
					return FilmSizeIdentificationTypes.IN14xIN17;
				case "24CMX24CM":
					return FilmSizeIdentificationTypes.CM24xCM24;
				case "24CMX30CM":
					return FilmSizeIdentificationTypes.CM24xCM30;
				case "A4":
					return FilmSizeIdentificationTypes.A4;					
				case "A3":
					return FilmSizeIdentificationTypes.A3;					
				default:
					return null;
				}					
			}
		
		private string GetFilmSizeID()
			{
			switch (FilmSizeID.Value)
				{
				case FilmSizeIdentificationTypes.IN8xIN10:
					return "8INX10IN";
				case FilmSizeIdentificationTypes.IN8_5xIN11:
					return "8_5INX11IN";
				case FilmSizeIdentificationTypes.IN10xIN12:
					return "10INX12IN";
				case FilmSizeIdentificationTypes.IN10xIN14:
					return "10INX14IN";
				case FilmSizeIdentificationTypes.IN11xIN14:
					return "11INX14IN";
				case FilmSizeIdentificationTypes.IN11xIN17:
					return "11INX17IN";
				case FilmSizeIdentificationTypes.IN14xIN14:
					return "14INX14IN";
				case FilmSizeIdentificationTypes.IN14xIN17:
					return "14INX17IN";
				case FilmSizeIdentificationTypes.CM24xCM24:
					return "24CMX24CM";
				case FilmSizeIdentificationTypes.CM24xCM30:
					return "24CMX30CM";
				case FilmSizeIdentificationTypes.A4:
					return "A4";					
				case FilmSizeIdentificationTypes.A3:
					return "A3";					
				default:
					return null;
				}					
			}
		
		/// <summary>
		/// Exact match on the four magnification keywords; any other text leaves MagnificationType
		/// null.
		/// </summary>
		private MagnificationTypes? GetMagnificationType(DataElement theDataElement)
			{
			if (theDataElement == null)
				{
				return null;
				}

			string aStrData = VRConverter.ToString(theDataElement);
			switch (aStrData)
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
		/// Returns BLACK or WHITE for those words and otherwise tries the text as a whole number.
		/// For example, 150 yields DESIRED with theDesiredDensity 150, while text that is neither a
		/// keyword nor a number yields null with no desired density.
		/// </summary>
		private DensityTypes? GetDensity(DataElement theDataElement, out int? theDesiredDensity)
			{
			theDesiredDensity = null;
			
			if (theDataElement == null)
				{
				return null;
				}

			string aStrData = VRConverter.ToString(theDataElement);
			switch (aStrData)
				{
				case "BLACK":
					return DensityTypes.BLACK;
				case "WHITE":
					return DensityTypes.WHITE;
				default:
					try
						{
						theDesiredDensity = Convert.ToInt32(aStrData);
						}
					catch
						{
						return null;
						};
				    break;
				}
			
			return DensityTypes.DESIRED;
			}

		/// <summary>
		/// DESIRED is written back as the bare number, so 150 read in comes out as 150.
		/// DesiredBorderDensity must be set whenever BorderDensity is DESIRED.
		/// </summary>
		private string GetBorderDensity()
			{
			switch (BorderDensity.Value)
				{
				case DensityTypes.BLACK:
					return "BLACK";
				case DensityTypes.WHITE:
					return "WHITE";
				case DensityTypes.DESIRED:
					return DesiredBorderDensity.Value.ToString();
				default:
					return null;
				}
			}
        
        /// <summary>
        /// Same mapping as GetBorderDensity, for the empty image density pair.
        /// </summary>
        private string GetEmptyImageDensity()
			{
			switch (EmptyImageDensity.Value)
				{
				case DensityTypes.BLACK:
					return "BLACK";
				case DensityTypes.WHITE:
					return "WHITE";
				case DensityTypes.DESIRED:
					return DesiredEmptyImageDensity.Value.ToString();
				default:
					return null;
				}
			}
		
		/// <summary>
		/// Only the exact texts YES and NO map to true and false; anything else leaves Trim null.
		/// </summary>
		private bool? GetTrim(DataElement theDataElement)
			{
			if (theDataElement == null)
				{
				return null;
				}
			
			string aStrData = VRConverter.ToString(theDataElement);
			switch (aStrData)
				{
				case "YES":
					return true;
				case "NO":
					return false;
				default:
					return null;
				}
			}

		/// <summary>
		/// Writes true as YES and false as NO, the reverse of the parser above.
		/// </summary>
		private string GetTrim()
			{
			if (Trim.Value)
				{
				return "YES";
				}
			else
				{
				return "NO";
				}
			}
		
		/// <summary>
		/// Exact match on HIGH or STANDARD; any other text leaves RequestedResolutionID null.
		/// </summary>
		private ResolutionTypes? GetRequestedResolutionID(DataElement theDataElement)
			{
			if (theDataElement == null)
				{
				return null;
				}
			
			string aStrData = VRConverter.ToString(theDataElement);
			switch (aStrData)
				{
				case "HIGH":
					return ResolutionTypes.HIGH;
				case "STANDARD":
					return ResolutionTypes.STANDARD;
				default:
					return null;
				}
			}
		
		private string GetRequestedResolutionID()
			{
			switch (RequestedResolutionID.Value)
				{
				case ResolutionTypes.STANDARD:
					return "STANDARD";
				case ResolutionTypes.HIGH:
					return "HIGH";
				default:
					return null;
				}
			}

		/// <summary>
		/// Builds a one-item sequence whose item holds the referenced SOP class and instance UIDs
		/// as UI elements. ToDataset calls it only when both UIDs are non-null.
		/// </summary>
		private List<SequenceItem> GetReferencedFilmSessionSequence()
			{
			List<SequenceItem> aSequence = new List<SequenceItem>();
			
			Dataset aDataset = new Dataset();
			aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPClassUID), ValueRepresentations.UI, Utility.GetBytesFromString(ReferencedFilmSessionSOPClassUID)));
			aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferencedSOPInstanceUID), ValueRepresentations.UI, Utility.GetBytesFromString(ReferencedFilmSessionSOPInstanceUID)));
			
			SequenceItem aItem = new SequenceItem(aDataset);
			
			aSequence.Add(aItem);

			return aSequence;
			}

		#endregion
		#endregion
	
		#region Public Methods
		/// <summary>
		/// Writes only the attributes that are set, so a module read from a dataset with missing
		/// elements gives a smaller dataset. Enum values go through the parameterless helpers to
		/// get their element text. US values are encoded with theDataElementEncoding, while string
		/// values are encoded without it.
		/// </summary>
		public Dataset ToDataset(DataElementEncodings theDataElementEncoding)
			{
			Dataset theDataset = new Dataset();

			if (ImageDisplayFormat != null)
				{
				// The STANDARD, ROW, COL and CUSTOM text needs its companion value set, and
				// calling ValidateModule first reports any that is missing.
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImageDisplayFormat), ValueRepresentations.ST, Utility.GetBytesFromString(GetImageDisplayFormat())));
				}
			if (ReferencedFilmSessionSOPClassUID != null && ReferencedFilmSessionSOPInstanceUID != null)
				{
			DataElement aReferencedFilmSessionSequence = new DataElement(new DataElementTag(TAG_ReferencedFilmSessionSequence), GetReferencedFilmSessionSequence());
			theDataset.AddDataElement(aReferencedFilmSessionSequence);
			}
			
			if (AnnotationDisplayFormatID != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AnnotationDisplayFormatID), ValueRepresentations.CS, Utility.GetBytesFromString(AnnotationDisplayFormatID)));
				}

			if (FilmOrientation != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FilmOrientation), ValueRepresentations.CS, Utility.GetBytesFromString(GetFilmOrientation())));
				}

			if (FilmSizeID != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_FilmSizeID), ValueRepresentations.CS, Utility.GetBytesFromString(GetFilmSizeID())));
				}

			if (MagnificationType != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MagnificationType), ValueRepresentations.CS, Utility.GetBytesFromString(GetMagnificationType())));
				}

			if (SmoothingType != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SmoothingType), ValueRepresentations.CS, Utility.GetBytesFromString(SmoothingType)));
				}

			if (BorderDensity != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_BorderDensity), ValueRepresentations.CS, Utility.GetBytesFromString(GetBorderDensity())));
				}

			if (EmptyImageDensity != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_EmptyImageDensity), ValueRepresentations.CS, Utility.GetBytesFromString(GetEmptyImageDensity())));
				}

			if (MinDensity != null)
				{
				// GetBytesFromUInt16 takes the requested encoding, so these two-byte values follow
				// it.
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MinDensity), ValueRepresentations.US, Utility.GetBytesFromUInt16(MinDensity.Value, theDataElementEncoding)));
				}

			if (MaxDensity != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_MaxDensity), ValueRepresentations.US, Utility.GetBytesFromUInt16(MaxDensity.Value, theDataElementEncoding)));
				}

			if (Trim != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Trim), ValueRepresentations.CS, Utility.GetBytesFromString(GetTrim())));
				}

			if (ConfigurationInformation != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ConfigurationInformation), ValueRepresentations.CS, Utility.GetBytesFromString(ConfigurationInformation)));
				}

			if (Illumination != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Illumination), ValueRepresentations.US, Utility.GetBytesFromUInt16(Illumination.Value, theDataElementEncoding)));
				}

			if (ReflectedAmbientLight != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReflectedAmbientLight), ValueRepresentations.US, Utility.GetBytesFromUInt16(ReflectedAmbientLight.Value, theDataElementEncoding)));
				}

			if (RequestedResolutionID != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedResolutionID), ValueRepresentations.CS, Utility.GetBytesFromString(GetRequestedResolutionID())));
				}

			if (ICCProfile != null)
				{
				theDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ICCProfile), ValueRepresentations.CS, Utility.GetBytesFromString(ICCProfile)));
				}
						
			return theDataset;
			}
		#endregion
		
		#region Validation
		/// <summary>
		/// Throws ModuleValidationException with every collected message when the out overload
		/// reports any error, and returns quietly otherwise.
		/// </summary>
		public void ValidateModule()
			{
			List<string> aErrors = null;

			if (ValidateModule(out aErrors) == false)
				{
				throw new ModuleValidationException(aErrors);
				}
			}

		/// <summary>
		/// Collects every broken rule instead of stopping at the first, and returns true only when
		/// the list stays empty. Each image display format needs its parameter, SmoothingType needs
		/// CUBIC magnification, and each desired density must be set exactly when its density is
		/// DESIRED.
		/// </summary>
		public bool ValidateModule(out List<string> theValidationErrors)
			{
			theValidationErrors = new List<string>();

			// ImageDisplayFormat
			if (ImageDisplayFormat != null)
				{
				// SLIDE and SUPERSLIDE need no parameter, so they fall to the default branch with
				// no check.
				switch (ImageDisplayFormat)
					{
					case ImageDisplayFormatTypes.STANDARD:
						if (Columns == null)
							{
							theValidationErrors.Add("ImageDisplayFormat columns has not been set");
							}
						if (Rows == null)
							{
							theValidationErrors.Add("ImageDisplayFormat rows has not been set");
							}
						break;
					case ImageDisplayFormatTypes.ROW:
						if (RowImages == null)
							{
							theValidationErrors.Add("ImageDisplayFormat rows array has not been set");
							}
						break;
					case ImageDisplayFormatTypes.COL:
						if (ColumnImages == null)
							{
							theValidationErrors.Add("ImageDisplayFormat columns array has not been set");
							}
						break;
					case ImageDisplayFormatTypes.CUSTOM:
						if (CustomImageFormat == null)
							{
							theValidationErrors.Add("ImageDisplayFormat custom format has not been set");
							}
						break;
					default:
					    break;
					}
				}

			// SmoothingType
			if (SmoothingType != null)
				{
				// A SmoothingType with magnification unset, or set to anything other than CUBIC,
				// is an error.
				if (MagnificationType == null || MagnificationType != MagnificationTypes.CUBIC)
					{
					theValidationErrors.Add("SmoothingType cannot be set");
					}
				}

			// BorderDensity
			if (BorderDensity != null)
				{
				// This check and the one below test the pair both ways: DESIRED with no number is
				// an error, and so is a number with BorderDensity unset, BLACK or WHITE.
				if (BorderDensity == DensityTypes.DESIRED)
					{
					if (DesiredBorderDensity == null)
						{
						theValidationErrors.Add("DesiredBorderDensity has not been set");
						}
					}
				}

			// DesiredBorderDensity
			if (DesiredBorderDensity != null)
				{
				if (BorderDensity == null || BorderDensity != DensityTypes.DESIRED)
					{
					theValidationErrors.Add("DesiredBorderDensity cannot be set");
					}
				}

			// EmptyImageDensity
			if (EmptyImageDensity != null)
				{
				if (EmptyImageDensity == DensityTypes.DESIRED)
					{
					if (DesiredEmptyImageDensity == null)
						{
						theValidationErrors.Add("DesiredEmptyImageDensity has not been set");
						}
					}
				}

			// DesiredEmptyImageDensity
			if (DesiredEmptyImageDensity != null)
				{
				// Mirrors the border density checks for the empty image pair, so EmptyImageDensity
				// DESIRED and DesiredEmptyImageDensity must be set together.
				if (EmptyImageDensity == null || EmptyImageDensity != DensityTypes.DESIRED)
					{
					theValidationErrors.Add("DesiredEmptyImageDensity cannot be set");
					}
				}
			
			// An empty list means no rule was broken.
			return theValidationErrors.Count == 0;
			}
		#endregion
		}
	#endregion
}
