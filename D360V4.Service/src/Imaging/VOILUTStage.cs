/*
 * Turns the stored pixel values of a grayscale image into 8-bit display values. The constructor
 * reads bits stored, signedness, photometric interpretation, window center/width pairs and VOI LUT
 * items from the dataset, then picks a default rendering mode. Each Render clears the previous
 * result and builds a byte table indexed by pixel value, from the chosen window or LUT. It then
 * looks up every pixel in that table and inverts the result for MONOCHROME1. Callers may change
 * RenderingType, the indices and the custom conversions between renders; ValidateParameters checks
 * them, but Render does not call it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using D360V4.Service.Modules;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Imaging
{
    /// <summary>
    /// Each instance is bound to one dataset: pixel attributes and the available windows and LUTs
    /// are read once in the constructor and not read again.
    /// </summary>
    public class VOILUTStage : IPipelineStage
    {       
        /// <summary>
        /// Source of bits stored, pixel representation and photometric interpretation, which
        /// ReadPixelData copies into fields during construction.
        /// </summary>
        private ImagePixelModule ourImagePixeModule;

        /// <summary>
        /// Source of the window centers and widths, their explanations, the shared VOI LUT function
        /// and the VOI LUT sequence, all read during construction.
        /// </summary>
        private VOILUTModule ourVOILUTModule;

        /// <summary>
        /// Windows read from the dataset, one per window center; DefaultFunctionConversionIndex
        /// selects from this list. The getter returns the list itself, so changes made through it
        /// are seen by later renders.
        /// </summary>
        private List<FunctionConversion> ourFunctionConversions = new List<FunctionConversion>();
        public List<FunctionConversion> FunctionConversions
        {
            get { return ourFunctionConversions; }
        }

        /// <summary>
        /// LUTs read from the dataset sequence, in sequence order; DefaultVOILUTIndex selects from
        /// this list, which is exposed as it stands, like FunctionConversions.
        /// </summary>
        private List<VOILUT> ourVOILUTs = new List<VOILUT>();
        public List<VOILUT> VOILUTs
        {
            get { return ourVOILUTs; }
        }

        /// <summary>
        /// Sets the table size for unsigned data: 2^BitsStored entries, e.g. 12 bits gives 4096.
        /// </summary>
        private ushort ourBitsStored;

        /// <summary>
        /// True when PixelRepresentation is 1. Signed data gets a 65536-entry table, and window
        /// centers and first mapped LUT values are shifted by 32768.
        /// </summary>
        private bool ourSignedData;

        /// <summary>
        /// Only the value MONOCHROME1 changes the output, by inverting it after the lookup.
        /// </summary>
        private string ourPhotometricInterpretation;

        /// <summary>
        /// Default, auto and custom function conversions all go through PerformFunctionConversion;
        /// the two VOILUT values go through PerformVOILUTConversion.
        /// </summary>
        public enum RenderingTypes
        {
            UseDefaultVOILUT = 0, //use the VOILUT specified by DefaultVOILUT
            UseDefaultFunctionConversion = 1, //use the window linear conversion specified by DefaultFunctionConversion
            UseAutoFunctionConversion = 2, //use a window linear conversion that based on the minimum and maximum pixel values of the image 
            UseCustomVOILUT = 3, //use the VOILUT specified by CustomVOILUT
            UseCustomFunctionConversion = 4 //use the linear conversion specified by CustomFunctionConversion
        }
        /// <summary>
        /// The constructor overwrites this value through SetDefaultParametrization, which sets the
        /// mode on each of its paths.
        /// </summary>
        private RenderingTypes ourRenderingType = RenderingTypes.UseAutoFunctionConversion;
        public RenderingTypes RenderingType
        {
            get { return ourRenderingType; }
            set { ourRenderingType = value; }
        }

        /// <summary>
        /// -1 means unset, which ValidateParameters reports as not specified; the constructor sets
        /// 0 only when the dataset holds at least one window.
        /// </summary>
        private int ourDefaultFunctionConversionIndex = -1;
        public int DefaultFunctionConversionIndex
        {
            get { return ourDefaultFunctionConversionIndex; }
            set { ourDefaultFunctionConversionIndex = value; }
        }

        /// <summary>
        /// -1 means unset; the constructor sets 0 only when no dataset window exists and at least
        /// one dataset LUT does.
        /// </summary>
        private int ourDefaultVOILUTIndex = -1;
        public int DefaultVOILUTIndex
        {
            get { return ourDefaultVOILUTIndex; }
            set { ourDefaultVOILUTIndex = value; }
        }

        /// <summary>
        /// Used by Process only when RenderingType is UseCustomFunctionConversion, but a non-null
        /// value in any mode also keeps Render from passing the input through.
        /// </summary>
        private FunctionConversion ourCustomFunctionConversion;
        public FunctionConversion CustomFunctionConversion
        {
            get { return ourCustomFunctionConversion; }
            set { ourCustomFunctionConversion = value; }
        }

        /// <summary>
        /// Used by Process only in UseCustomVOILUT mode; a non-null value also counts for Render's
        /// pass-through check.
        /// </summary>
        private VOILUT ourCustomVOILUT;
        public VOILUT CustomVOILUT
        {
            get { return ourCustomVOILUT; }
            set { ourCustomVOILUT = value; }
        }

        /// <summary>
        /// Window used by the last Render: cleared at its start, then set by
        /// PerformFunctionConversion. In auto mode it holds the computed window labelled AUTO. It
        /// stays null after a pass-through or a LUT render.
        /// </summary>
        private FunctionConversion ourCurrentFunctionConversion;
        public FunctionConversion CurrentLinearConversion
        {
            get { return ourCurrentFunctionConversion; }
        }

        /// <summary>
        /// LUT used by the last Render; null after a pass-through or a function conversion render.
        /// </summary>
        private VOILUT ourCurrentVOILUT;
        public VOILUT CurrentVOILUT
        {
            get { return ourCurrentVOILUT; }
        }

        /// <summary>
        /// Display values 0-255 indexed by stored pixel value, rebuilt on each Render that does not
        /// pass through.
        /// </summary>
        private byte[] ourCurrentConversionLUT;

        /// <summary>
        /// The three reads must come before SetDefaultParametrization, which chooses its mode from
        /// how many windows and LUTs were found.
        /// </summary>
        public VOILUTStage(Core.Data.Dataset theDataset)
        {
            ourImagePixeModule = new ImagePixelModule(theDataset, true);
            ourVOILUTModule = new VOILUTModule(theDataset);

            ReadPixelData();
            ReadAvailableLinearConversions();
            ReadAvailableVOILUTs();

            SetDefaultParametrization();
        }

        /// <summary>
        /// Stores in fields the three pixel attributes that the table builders and the MONOCHROME1
        /// check use.
        /// </summary>
        private void ReadPixelData()
        {
            ourBitsStored = ourImagePixeModule.ImagePixelMacro.BitsStored.ToUShort();
            ourSignedData = ourImagePixeModule.ImagePixelMacro.PixelRepresentation.ToUShort() == 1;
            ourPhotometricInterpretation = ourImagePixeModule.ImagePixelMacro.PhotometricInterpretation.ToString();
        }

        /// <summary>
        /// Builds one FunctionConversion per window center, pairing it with the width and
        /// explanation at the same position. Nothing is added unless both center and width are
        /// present. All windows share the single VOILUTFunction value; when it is absent,
        /// FunctionConversion falls back to LINEAR.
        /// </summary>
        private void ReadAvailableLinearConversions()
        {
            if (ourVOILUTModule.VOILUTMacro.WindowCenter != null && ourVOILUTModule.VOILUTMacro.WindowWidth != null)
            {
                string[] aWindowCenters = DS.ToStringArray(ourVOILUTModule.VOILUTMacro.WindowCenter.Value);
                string[] aWindowWidths = DS.ToStringArray(ourVOILUTModule.VOILUTMacro.WindowWidth.Value);
                string[] aWindowCenterAndWidthExplanations = new string[0];
                string aVOILUTFunction = null; //This is an optional value.

                if (ourVOILUTModule.VOILUTMacro.WindowCenterAndWidthExplanation != null)
                {
                    aWindowCenterAndWidthExplanations = LO.ToStringArray(ourVOILUTModule.VOILUTMacro.WindowCenterAndWidthExplanation.Value);
                }

                if (ourVOILUTModule.VOILUTMacro.VOILUTFunction != null)
                {
                    aVOILUTFunction = ourVOILUTModule.VOILUTMacro.VOILUTFunction.ToString();
                }

                for (int i = 0; i < aWindowCenters.Length; i++)
                {
                    // The invariant culture makes the parse independent of the machine locale,
                    // e.g. "40.5" always gives 40.5.
                    double aWindowCenter = Convert.ToDouble(aWindowCenters[i], CultureInfo.InvariantCulture);
                    double aWindowWidth = Convert.ToDouble(aWindowWidths[i], CultureInfo.InvariantCulture);

                    string aExplanation = "";
                    // Explanations may be fewer than windows; missing ones become an empty string,
                    // which ToString shows as Unspecified.
                    if (i <= aWindowCenterAndWidthExplanations.Length - 1) { aExplanation = aWindowCenterAndWidthExplanations[i]; }

                    ourFunctionConversions.Add(new FunctionConversion(aWindowWidth, aWindowCenter, aExplanation, aVOILUTFunction));
                }
            }            
        }

        /// <summary>
        /// Turns each sequence item into a VOILUT from its three-value descriptor (entry count,
        /// first input value mapped, bits per entry) and its entries.
        /// </summary>
        private void ReadAvailableVOILUTs()
        {
            foreach (VOILUTMacro.VOILUTSequenceItem aVOILUT in ourVOILUTModule.VOILUTMacro.VOILUTSequence)
            {
                ushort[] aLUTDescriptor = US.ToUShortArray(aVOILUT.LUTDescriptor.Value);
                // A count of 0 means 65536 entries, a number a 16-bit value cannot hold; e.g.
                // descriptor {0, 0, 16} gives 65536 entries starting at input 0.
                int aNumberOfEntires = aLUTDescriptor[0] == 0 ? ushort.MaxValue + 1 : aLUTDescriptor[0];
                ushort aFirstInputValueMapped = aLUTDescriptor[1];
                ushort aEntryBitStored = aLUTDescriptor[2];
                ushort[] aLUTData = US.ToUShortArray(aVOILUT.LUTData.Value);
                string aLUTExplanation = aVOILUT.LUTExplanation != null ? aVOILUT.LUTExplanation.ToString() : null;

                // The entry count must match the data length, because PrepareVOILUT indexes Data
                // by position up to NumberOfEntries.
                if (aNumberOfEntires != aLUTData.Length) { throw new NotSupportedException(); }

                ourVOILUTs.Add(new VOILUT(aNumberOfEntires, aFirstInputValueMapped, aEntryBitStored, aLUTData, aLUTExplanation));
            }
        }

        /// <summary>
        /// Prefers the first dataset window, then the first dataset LUT, and otherwise falls back
        /// to a window computed from each image's own pixel range.
        /// </summary>
        private void SetDefaultParametrization()
        {
            if (FunctionConversions.Count > 0)
            {
                RenderingType = RenderingTypes.UseDefaultFunctionConversion;
                DefaultFunctionConversionIndex = 0;
                return;
            }

            if (VOILUTs.Count > 0)
            {
                RenderingType = RenderingTypes.UseDefaultVOILUT;
                DefaultVOILUTIndex = 0;
                return;
            }

            RenderingType = RenderingTypes.UseAutoFunctionConversion;
        }

        /// <summary>
        /// When true, Render returns its input object unchanged and leaves the Current properties
        /// null.
        /// </summary>
        private bool ourBypass;
        public bool Bypass
        {
            get { return ourBypass; }
            set { ourBypass = value; }
        }

        /// <summary>
        /// Checks that the chosen mode has what Process will index or dereference. Auto mode needs
        /// nothing and always passes, and a successful check returns an empty message. Render does
        /// not call this method, so an out-of-range default index instead surfaces there as an
        /// ArgumentOutOfRangeException from the list indexer.
        /// </summary>
        public bool ValidateParameters(out string theErrorMessage)
        {
            switch (ourRenderingType)
            {
                case RenderingTypes.UseCustomFunctionConversion:
                    if (ourCustomFunctionConversion == null)
                    {
                        theErrorMessage = "CustomFunctionConversion has not been specified.";
                        return false;
                    }
                    break;
                case RenderingTypes.UseCustomVOILUT:
                    if (ourCustomVOILUT == null)
                    {
                        theErrorMessage = "CustomVOILUT has not been specified.";
                        return false;
                    }
                    break;
                case RenderingTypes.UseDefaultFunctionConversion:
                    if (ourDefaultFunctionConversionIndex < 0)
                    {
                        theErrorMessage = "DefaultFunctionConversionIndex has not been specified.";
                        return false;
                    }
                    if (ourDefaultFunctionConversionIndex >= ourFunctionConversions.Count)
                    {
                        theErrorMessage = "DefaultFunctionConversionIndex out of range.";
                        return false;
                    }
                    break;
                case RenderingTypes.UseDefaultVOILUT:
                    if (ourDefaultVOILUTIndex < 0)
                    {
                        theErrorMessage = "DefaultVOILUTIndex has not been specified.";
                        return false;
                    }
                    if (ourDefaultVOILUTIndex >= ourVOILUTs.Count)
                    {
                        theErrorMessage = "DefaultVOILUTIndex out of range.";
                        return false;
                    }
                    break;
            }

            theErrorMessage = "";
            return true;
        }

        /// <summary>
        /// Clears the last render's table and selection first, so after a pass-through the Current
        /// properties are null.
        /// </summary>
        public PipelineData Render(PipelineData theInputData)
        {
            ourCurrentConversionLUT = null;
            ourCurrentFunctionConversion = null;
            ourCurrentVOILUT = null;

            // Passes the input through when Bypass is set, or when a non-auto mode has no dataset
            // window, no dataset LUT and no custom conversion to draw from. Auto mode always
            // renders unless bypassed, because it needs only the pixels.
            if (ourBypass ||
                (ourRenderingType != RenderingTypes.UseAutoFunctionConversion && ourFunctionConversions.Count == 0 && ourVOILUTs.Count == 0 && CustomFunctionConversion == null && CustomVOILUT == null)
               )
            {
                return theInputData;
            }
            else
            {
                return Process(theInputData);
            }
        }

        /// <summary>
        /// Either branch fills ourCurrentConversionLUT and looks up every pixel in it. The result
        /// is then inverted if needed and wrapped as P_VALUES data with the input's size.
        /// </summary>
        private PipelineData Process(PipelineData theInputData)
        {
            ushort[] aOutputData = null;

            switch (ourRenderingType)
            {
                case RenderingTypes.UseDefaultFunctionConversion:
                case RenderingTypes.UseAutoFunctionConversion:
                case RenderingTypes.UseCustomFunctionConversion:
                    aOutputData = PerformFunctionConversion(theInputData.Data);
                    break;
                case RenderingTypes.UseDefaultVOILUT:
                case RenderingTypes.UseCustomVOILUT:
                    aOutputData = PerformVOILUTConversion(theInputData.Data);
                    break;
                default:
                    throw new NotSupportedException();
            }

            return new PipelineData(PipelineDataTypes.P_VALUES, PerformPhotometricInterpretation(aOutputData), theInputData.DataSize);
        }

        /// <summary>
        /// Selects the window for the mode, builds the table for its function, then applies it.
        /// </summary>
        private ushort[] PerformFunctionConversion(ushort[] theInputData)
        {
            switch (ourRenderingType)
            {
                case RenderingTypes.UseAutoFunctionConversion:
                    ourCurrentFunctionConversion = GetAutoLinearConversion(theInputData);
                    break;
                case RenderingTypes.UseCustomFunctionConversion:
                    ourCurrentFunctionConversion = ourCustomFunctionConversion;
                    break;
                case RenderingTypes.UseDefaultFunctionConversion:
                    ourCurrentFunctionConversion = ourFunctionConversions[ourDefaultFunctionConversionIndex];
                    break;
                default:
                    throw new NotSupportedException();
            }

            // Only LINEAR and SIGMOID are handled; any other function name throws
            // NotSupportedException.
            switch (ourCurrentFunctionConversion.VOILUTFunction)
            {
                case "LINEAR":
                    PrepareLinearConversionLUT();
                    break;
                case "SIGMOID":
                    PrepareSigmoidConversionLUT();
                    break;
                default:
                    throw new NotSupportedException();
            }
            return ApplyConversionLUT(theInputData);
        }

        /// <summary>
        /// Selects the dataset or custom LUT, turns it into a byte table over all pixel values,
        /// then applies it.
        /// </summary>
        private ushort[] PerformVOILUTConversion(ushort[] theInputData)
        {
            switch (ourRenderingType)
            {
                case RenderingTypes.UseDefaultVOILUT:
                    ourCurrentVOILUT = ourVOILUTs[ourDefaultVOILUTIndex];
                    break;
                case RenderingTypes.UseCustomVOILUT:
                    ourCurrentVOILUT = ourCustomVOILUT;
                    break;
                default:
                    throw new NotSupportedException();

            }
            PrepareVOILUT();
            return ApplyConversionLUT(theInputData);
        }

        /// <summary>
        /// MONOCHROME1 is inverted within 0-255, e.g. 0 becomes 255 and 200 becomes 55; for any
        /// other interpretation the same array is returned.
        /// </summary>
        private ushort[] PerformPhotometricInterpretation(ushort[] theInputData)
        {
            if (ourPhotometricInterpretation == "MONOCHROME1") //The pixel data are intended to be displayed with minimal value as white and the maximum value as black.
            {
                ushort[] anOutputData = new ushort[theInputData.Length];

                for (int i = 0; i < anOutputData.Length; i++)
                {
                    anOutputData[i] = (ushort)(255 - theInputData[i]);
                }

                return anOutputData;
            }
            else //The pixel data are intended to be displayed with minimal value as black and the maximum value as white.
            {
                return theInputData;
            }
        }

        /// <summary>
        /// Builds a window that spans the image's own pixel range. For unsigned values from 100 to
        /// 900 this gives width 800 and center 100 + 800/2 = 500, so the linear table maps 100 to
        /// black and 900 to white. Integer division drops a half, e.g. width 801 still gives center
        /// min + 400. An empty image gives width -65535, which FunctionConversion raises to 1.
        /// </summary>
        private FunctionConversion GetAutoLinearConversion(ushort[] theInputData)
        {
            ushort aMax = 0;
            ushort aMin = ushort.MaxValue;
            foreach (ushort aPixelValue in theInputData)
            {
                if (aPixelValue > aMax) { aMax = aPixelValue; }
                if (aPixelValue < aMin) { aMin = aPixelValue; }
            }
            int aWindowWidth = aMax - aMin;
            // e.g. signed stored values from 32668 to 33668 give width 1000 and center 33168 -
            // 32768 = 400.
            int aWindowCenter = aMin + aWindowWidth / 2 + (ourSignedData ? -32768 : 0); //Signed pixel values come offset by 32768; the window is given without it, as in the dataset.

            return new FunctionConversion(aWindowWidth, aWindowCenter, "AUTO", "LINEAR");
        }

        /// <summary>
        /// Builds a clipped linear ramp over the window. For unsigned 12-bit data, center 40 and
        /// width 400, the table has 4096 entries, Limit = 40 + 200 = 240, LowerLimit = 240 - 400 =
        /// -160 and the ratio is 255/400 = 0.6375. Entry 0 gets (0 + 160) * 0.6375 = 102, entry 239
        /// gets 399 * 0.6375 = 254, and every entry from 240 up gets 255.
        /// </summary>
        private void PrepareLinearConversionLUT()
        {           
            int aLUTSize = GetLUTSize(ourSignedData ? (ushort)16 : ourBitsStored); //Signed pixel values come offset by 32768, so they span the whole 16-bit range.
            ourCurrentConversionLUT = new byte[aLUTSize];

            // For signed data, adding 32768 moves the center back into the stored range; the (int)
            // casts truncate toward zero, so fractional window edges lose their fraction.
            int aLimit = (int)(ourCurrentFunctionConversion.WindowCenter - (ourSignedData ? -32768 : 0) + (0.5 * ourCurrentFunctionConversion.WindowWidth));
            int aLowerLimit = (int)(aLimit - ourCurrentFunctionConversion.WindowWidth);
            int aAcceptableDynamics = aLimit - aLowerLimit;
            if (aAcceptableDynamics < 1) { aAcceptableDynamics = 1; } //To avoid zero division error.
            double aReferenceRatio = 255.0 / aAcceptableDynamics; //Grayscale dynamics are 0-255 so we need to match WindowWidth with this value to fit data in range.

            for (int i = 0; i < aLUTSize; i++)
            {
                if (i <= aLowerLimit)
                {
                    //Set all pixel lower than "LowerLimit" treshold to minimum (black)
                    ourCurrentConversionLUT[i] = 0;
                }
                else if (i >= aLimit)
                {
                    //Set all pixel higher than "Limit" treshold to maximum (white)
                    ourCurrentConversionLUT[i] = 255;
                }
                else
                {
                    //linearly convert value with matching acceptable dynamics and grayscale dynmaics.
                    ourCurrentConversionLUT[i] = (byte)((i - aLowerLimit) * aReferenceRatio);
                }
            }
        }

        /// <summary>
        /// Used when the window's function is SIGMOID. Table size, window edges and the per-entry
        /// mapping are computed exactly as in PrepareLinearConversionLUT, so one window yields the
        /// same table either way.
        /// </summary>
        private void PrepareSigmoidConversionLUT()
        {
            int aLUTSize = GetLUTSize(ourSignedData ? (ushort)16 : ourBitsStored); //Signed pixel values come offset by 32768, so they span the whole 16-bit range.
            ourCurrentConversionLUT = new byte[aLUTSize];

            int aLimit = (int)(ourCurrentFunctionConversion.WindowCenter - (ourSignedData ? -32768 : 0) + (0.5 * ourCurrentFunctionConversion.WindowWidth));
            int aLowerLimit = (int)(aLimit - ourCurrentFunctionConversion.WindowWidth);
            int aAcceptableDynamics = aLimit - aLowerLimit;
            if (aAcceptableDynamics < 1) { aAcceptableDynamics = 1; } //To avoid zero division error.
            double aReferenceRatio = 255.0 / aAcceptableDynamics; //Grayscale dynamics are 0-255 so we need to match WindowWidth with this value to fit data in range.

            for (int i = 0; i < aLUTSize; i++)
            {
                if (i <= aLowerLimit)
                {
                    //Set all pixel lower than "LowerLimit" treshold to minimum (black)
                    ourCurrentConversionLUT[i] = 0;
                }
                else if (i >= aLimit)
                {
                    //Set all pixel higher than "Limit" treshold to maximum (white)
                    ourCurrentConversionLUT[i] = 255;
                }
                else
                {
                    //linearly convert value with matching acceptable dynamics and grayscale dynmaics.
                    ourCurrentConversionLUT[i] = (byte)((i - aLowerLimit) * aReferenceRatio);
                }
            }
        }

        /// <summary>
        /// Scales the chosen LUT's entries to 0-255 by their own minimum and maximum, then spreads
        /// them over every possible pixel value. Values below the first mapped input take the first
        /// entry, and values past the last take the final entry. NumberOfEntries must not exceed
        /// Data.Length, and Data must not be empty, since Enumerable.Min throws on an empty array.
        /// </summary>
        private void PrepareVOILUT()
        {
            int aLUTSize = GetLUTSize(ourSignedData ? (ushort)16 : ourBitsStored); //Indexed by pixel value, so sized by the pixel values' range, not by the entries' bits; signed pixel values come offset by 32768, so they span the whole 16-bit range.
            ourCurrentConversionLUT = new byte[aLUTSize];

            // The ushort cast wraps modulo 65536, which also handles a negative first value held
            // in 16 bits: -1024 reads as 64512, plus 32768 is 97280, which wraps to 31744 = -1024
            // + 32768.
            ushort aFirstMappedValue = (ushort)(ourCurrentVOILUT.FirstInputValueMapped + (ourSignedData ? 32768 : 0)); //Signed pixel values come offset by 32768; the first value mapped is given without it, as in the dataset.
            // Exclusive end, e.g. first value 100 with 4096 entries covers pixels 100 to 4195.
            int aLastMappedValue = aFirstMappedValue + ourCurrentVOILUT.NumberOfEntries;
            int aDataMinimum = ourCurrentVOILUT.Data.Min();
            // e.g. entries from 0 to 4095 give a ratio of 255/4095, so entry 2048 becomes 127;
            // when all entries are equal the dynamic becomes 1 and every pixel maps to 0.
            int aDataDynamic = ourCurrentVOILUT.Data.Max() - aDataMinimum;
            if (aDataDynamic < 1) { aDataDynamic = 1; } //To avoid zero division error.
            double aReferenceRatio = 255.0 / aDataDynamic; //Grayscale dynamics are 0-255 so we need to match WindowWidth with this value to fit data in range.

            for (int i = 0; i < aLUTSize; i++)
            {
                if (i < aFirstMappedValue)
                {
                    ourCurrentConversionLUT[i] = (byte)((ourCurrentVOILUT.Data[0] - aDataMinimum) * aReferenceRatio);
                }
                else if (i >= aFirstMappedValue && i <= aLastMappedValue - 1)
                {
                    ourCurrentConversionLUT[i] = (byte)((ourCurrentVOILUT.Data[i-aFirstMappedValue] - aDataMinimum) * aReferenceRatio);
                }
                else
                {
                    ourCurrentConversionLUT[i] = (byte)((ourCurrentVOILUT.Data[ourCurrentVOILUT.Data.Length - 1] - aDataMinimum) * aReferenceRatio);
                }
            }
        }

        /// <summary>
        /// Table size for a bit depth: 1 &lt;&lt; bits, e.g. 12 gives 4096, capped at 65536 for 16
        /// bits or more; 0 bits gives a single entry.
        /// </summary>
        private static int GetLUTSize(ushort theBits)
        {
            //Pixel values are 16-bit, so no LUT needs more than 2^16 entries.
            return theBits >= 16 ? ushort.MaxValue + 1 : 1 << theBits;
        }

        /// <summary>
        /// Looks up each pixel. Values beyond the table, such as stored values above the BitsStored
        /// range, are clamped to the last entry, e.g. 5000 in a 4096-entry table reads entry 4095.
        /// Outputs stay within 0-255, although they are stored as ushort.
        /// </summary>
        private ushort[] ApplyConversionLUT(ushort[] theInputData)
        {
            ushort[] anOutputData = new ushort[theInputData.Length];
            int aLastIndex = ourCurrentConversionLUT.Length - 1;

            for (int i = 0; i < anOutputData.Length; i++)
            {
                anOutputData[i] = ourCurrentConversionLUT[theInputData[i] > aLastIndex ? aLastIndex : theInputData[i]];
            }

            return anOutputData;
        }

        /// <summary>
        /// Window with width, center, label and VOI LUT function name; it has no setters, so its
        /// values are fixed once built.
        /// </summary>
        public class FunctionConversion
        {
            private double ourWindowWidth;

            private double ourWindowCenter;

            private string ourExplanation;

            private string ourVOILUTFunction;

            public FunctionConversion(double theWindowWidth, double theWindowCenter, string theExplanation, string theVOILUTFunction)
            {   
                // A width below 1 is raised to 1, so the table builders' upper and lower window
                // edges always differ by at least one.
                ourWindowWidth = theWindowWidth < 1 ? 1 : theWindowWidth;
                ourWindowCenter = theWindowCenter;
                ourExplanation = theExplanation == null ? "" : theExplanation;
                ourVOILUTFunction = theVOILUTFunction == null ? "LINEAR" : theVOILUTFunction; // LINEAR is the default function of DICOM LUT.
            }

            public double WindowWidth
            {
                get { return ourWindowWidth; }
            }

            public double WindowCenter
            {
                get { return ourWindowCenter; }
            }

            public string Explanation
            {
                get { return ourExplanation; }
            }

            public string VOILUTFunction
            {
                get { return ourVOILUTFunction; }
            }

            /// <summary>
            /// Display label, e.g. no explanation, width 400 and center 40 give "Unspecified
            /// (W=400,L=40)"; the numbers use the current culture's format.
            /// </summary>
            public override string ToString()
            {
                return (Explanation == "" ? "Unspecified" : Explanation) + " (W=" + WindowWidth.ToString() + ",L=" + WindowCenter.ToString() + ")";
            }
        }

        /// <summary>
        /// Holds one LUT's descriptor values and entries; the entries array is kept as passed, not
        /// copied.
        /// </summary>
        public class VOILUT
        {
            private int ourNumberOfEntries;

            private ushort ourFirstInputValueMapped;

            private ushort ourEntryBitStored;

            private ushort[] ourData;

            private string ourExplanation;

            public VOILUT(int theNumberOfEntries, ushort theFirstInputValueMapped, ushort theEntryBitStored, ushort[] theData, string theExplanation)
            {
                ourNumberOfEntries = theNumberOfEntries;
                ourFirstInputValueMapped = theFirstInputValueMapped;
                ourEntryBitStored = theEntryBitStored;
                ourData = theData;
                // A null explanation becomes an empty string, so ToString does not return null.
                ourExplanation = theExplanation == null ? "" : theExplanation;
            }

            public int NumberOfEntries
            {
                get { return ourNumberOfEntries; }
            }

            public ushort FirstInputValueMapped
            {
                get { return ourFirstInputValueMapped; }
            }

            public ushort EntryBitStored
            {
                get { return ourEntryBitStored; }
            }

            public ushort[] Data
            {
                get { return ourData; }
            }

            public string Explanation
            {
                get { return ourExplanation; }
            }

            /// <summary>
            /// Returns the explanation, which is an empty string when the item had none.
            /// </summary>
            public override string ToString()
            {
                return Explanation;
            }
        }
    }
}
