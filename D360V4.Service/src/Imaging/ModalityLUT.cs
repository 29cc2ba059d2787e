/*
 * Reads a dataset's modality transform once, at construction, and applies it to pixel data each
 * time the pipeline renders. The constructor builds a ModalityLUTModule, and ReadModalityLUT keeps
 * either a rescale (intercept, slope, type) or a single-item lookup table, never both. Render
 * clears the two Current properties, then either passes the data through when bypassed or lets
 * Process use the stored table first, then the rescale, then nothing. Only the rescale changes
 * pixel values; the table path returns the input as it is.
 */
using System;
using System.Globalization;
using D360V4.Service.Modules;
using D360V4.Core.Data.VR;
using D360V4.Core.Data;

namespace D360V4.Service.Imaging
{
    public class ModalityLUTStage : IPipelineStage
    {
        private ModalityLUTModule ourModalityLUTModule;

        private ModalityRescale ourModalityRescale;

        private ModalityLUT ourModalityLUT;

        /// <summary>
        /// Process sets this to the rescale applied in the latest Render, and every Render clears
        /// it first. It stays null after a bypassed render or when the table path was taken.
        /// </summary>
        private ModalityRescale ourCurrentModalityRescale;
        public ModalityRescale CurrentModalityRescale
        {
            get { return ourCurrentModalityRescale; }
        }

        /// <summary>
        /// Same lifecycle as the current rescale: it is non-null only after a Render that took the
        /// lookup-table path.
        /// </summary>
        private ModalityLUT ourCurrentModalityLUT;
        public ModalityLUT CurrentModalityLUT
        {
            get { return ourCurrentModalityLUT; }
        }

        public ModalityLUTStage(Dataset theDataset)
        {
            ourModalityLUTModule = new ModalityLUTModule(theDataset);
            ReadModalityLUT();
        }

        /// <summary>
        /// Rescale attributes win. The sequence is looked at only when there is no intercept, and
        /// only a sequence of exactly one item is used. With zero or several items neither field is
        /// set, and Process passes data through.
        /// </summary>
        private void ReadModalityLUT()
        {
            if (ourModalityLUTModule.ModalityLUTMacro.RescaleIntercept != null)
            {
                // Both values are parsed from their text with the invariant culture, so a decimal
                // point is expected whatever the machine's locale. The slope is read whenever the
                // intercept exists.
                double aRescaleIntercept = Convert.ToDouble(ourModalityLUTModule.ModalityLUTMacro.RescaleIntercept.ToString(), CultureInfo.InvariantCulture);
                double aRescaleSlope = Convert.ToDouble(ourModalityLUTModule.ModalityLUTMacro.RescaleSlope.ToString(), CultureInfo.InvariantCulture);
                string aRescaleType = ourModalityLUTModule.ModalityLUTMacro.RescaleType != null ? ourModalityLUTModule.ModalityLUTMacro.RescaleType.ToString() : null;
                ourModalityRescale = new ModalityRescale(aRescaleIntercept, aRescaleSlope, aRescaleType);
            }
            else if (ourModalityLUTModule.ModalityLUTMacro.ModalityLUTSequence.Count == 1)
            {
                ModalityLUTMacro.ModalityLUTSequenceItem aModalityLUTItem = ourModalityLUTModule.ModalityLUTMacro.ModalityLUTSequence[0];
                ushort[] aLUTDescriptor = US.ToUShortArray(aModalityLUTItem.LUTDescriptor.Value);
                // The descriptor's first value is the entry count, where 0 stands for 65536
                // entries as DICOM defines, because 65536 does not fit in 16 bits.
                int aNumberOfEntires = aLUTDescriptor[0] == 0 ? ushort.MaxValue + 1 : aLUTDescriptor[0];
                ushort aFirstInputValueMapped = aLUTDescriptor[1];
                ushort aEntryBitStored = aLUTDescriptor[2];
                ushort[] aLUTData = US.ToUShortArray(aModalityLUTItem.LUTData.Value);
                string aLUTExplanation = aModalityLUTItem.LUTExplanation != null ? aModalityLUTItem.LUTExplanation.ToString() : null;
                // Enum.Parse throws if the type text matches no member name of the enumeration.
                ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues aModalityLUTType = (ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues)
                    Enum.Parse(typeof(ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues), aModalityLUTItem.ModalityLUTType.ToString());

                // A table whose data length differs from its declared entry count is rejected with
                // NotSupportedException, which escapes the constructor.
                if (aNumberOfEntires != aLUTData.Length) { throw new NotSupportedException(); }
                ourModalityLUT = new ModalityLUT(aNumberOfEntires, aFirstInputValueMapped, aEntryBitStored, aLUTData, aLUTExplanation, aModalityLUTType);
            }
        }

        private bool ourBypass;
        public bool Bypass
        {
            get { return ourBypass; }
            set { ourBypass = value; }
        }

        /// <summary>
        /// Nothing in this stage depends on caller-set parameters, so validation always succeeds.
        /// </summary>
        public bool ValidateParameters(out string theErrorMessage)
        {
            theErrorMessage = "";

            return true;
        }

        public PipelineData Render(PipelineData theInputData)
        {
            // Cleared first so that the Current properties describe only this render.
            ourCurrentModalityLUT = null;
            ourCurrentModalityRescale = null;

            if (ourBypass)
            {
                return theInputData;
            }
            else
            {
                return Process(theInputData);
            }
        }

        private PipelineData Process(PipelineData theInputData)
        {
            if (ourModalityLUT != null)
            {
                ourCurrentModalityLUT = ourModalityLUT;
                return PerformModalityLUTConversion(theInputData);
            }
            else if (ourModalityRescale != null)
            {
                ourCurrentModalityRescale = ourModalityRescale;
                return PerformModalityRescaleConversion(theInputData);
            }
            else
            {
                return theInputData;
            }
        }

        private PipelineData PerformModalityLUTConversion(PipelineData theInputData)
        {
            //We use 16-bit PPixels data so there is no need to perform Modality LUT.
            return theInputData;
        }

        private PipelineData PerformModalityRescaleConversion(PipelineData theInputData)
        {
            ushort[] aOutputData = new ushort[theInputData.Data.Length];

            for (int i = 0; i < aOutputData.Length; i++)
            {                
                // Output is pixel × slope + intercept; negative results become 0, and the cast
                // drops the fractional part. Example: with slope 1 and intercept −1024, pixel 2000
                // gives 976, while pixel 1000 gives −24 and becomes 0.
                double aValue = (theInputData.Data[i] * ourCurrentModalityRescale.RescaleSlope) + ourCurrentModalityRescale.RescaleIntercept;
                aOutputData[i] = (ushort)(aValue < 0 ? 0 : aValue);
            }

            // The result is tagged PIXEL_VALUES and keeps the input's DataSize.
            return new PipelineData(PipelineDataTypes.PIXEL_VALUES, aOutputData, theInputData.DataSize);
        }

        /// <summary>
        /// Holds the rescale values read from the dataset; a missing type becomes an empty string.
        /// </summary>
        public class ModalityRescale
        {
            private double ourRescaleIntercept;

            private double ourRescaleSlope;

            private string ourRescaleType;

            public ModalityRescale(double theRescaleIntercept, double theRescaleSlope, string theRescaleType)
            {
                ourRescaleIntercept = theRescaleIntercept;
                ourRescaleSlope = theRescaleSlope;
                ourRescaleType = theRescaleType == null ? "" : theRescaleType;
            }

            public double RescaleIntercept
            {
                get { return ourRescaleIntercept; }
            }

            public double RescaleSlope
            {
                get { return ourRescaleSlope; }
            }

            public string RescaleType
            {
                get { return ourRescaleType; }
            }
        }

        /// <summary>
        /// Holds one modality lookup table as read from its descriptor and data; a missing
        /// explanation becomes an empty string.
        /// </summary>
        public class ModalityLUT
        {
            private int ourNumberOfEntries;

            private ushort ourFirstInputValueMapped;

            private ushort ourEntryBitStored;

            private ushort[] ourData;

            private string ourExplanation;

            private ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues ourModalityLUTType;

            public ModalityLUT(int theNumberOfEntries, ushort theFirstInputValueMapped, ushort theEntryBitStored, ushort[] theData, string theExplanation, ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues theModalityLUTType)
            {
                ourNumberOfEntries = theNumberOfEntries;
                ourFirstInputValueMapped = theFirstInputValueMapped;
                ourEntryBitStored = theEntryBitStored;
                ourData = theData;
                ourExplanation = theExplanation == null ? "" : theExplanation;
                ourModalityLUTType = theModalityLUTType;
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

            public ModalityLUTMacro.ModalityLUTSequenceItem.ModalityLUTTypeValues ModalityLUTType
            {
                get { return ourModalityLUTType; }
            }
        }
    }
}
