/*
 * Pipeline stage that turns single stored values into RGB triples through the red, green and blue
 * palette color lookup tables of a DICOM dataset. The constructor reads the three table
 * descriptors and decodes the table data into ushort arrays. Render then maps each input value
 * through them, unless Bypass is set, in which case the input passes through untouched. Output is
 * PCS_VALUES with three values per input pixel in R,G,B order and the same image size, the layout
 * ImageDisplay draws as color. Values below or above the range covered by the tables take the
 * first or last entry.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Linq;

namespace D360V4.Service.Imaging
{
    /// <summary>
    /// WARNING IMOPRTANT
    /// PaletteColorLUTStage : Palette color position images do not have a Modality LUT module because the
    /// Presentation LUT is used to map the Stored Values through the Palette Color Lookup Table to real
    /// values.
    /// </summary>
    public class PaletteColorLUTStage : IPipelineStage
    {
        /// <summary>
        /// Only one rendering mode exists; Process and PerformPaletteColorLUTConversion both throw
        /// NotImplementedException for any other value.
        /// </summary>
        public enum RenderingTypes
        {
            /// <summary>
            /// Allow to convert stored values into pixel values, thanks to the default color palette lookup table.
            /// </summary>
            UseDefaultPaletteColorLUT,
        }

        #region Data Storage 
        private D360V4.Service.Modules.ImagePixelModule ourImagePixeModule;
        private ushort ourBitsStored;
        private bool ourSignedData;
        private string ourPhotometricInterpretation;
        ///<summary>Number of entries in Look Up Table Data
        /// SIZE/(bitAllocated/8)
        /// 
        ///</summary>
        private uint ourRedPaletteColorLUTNumberOfEntries;
        /// <summary>
        /// Held as uint rather than ushort because a descriptor count of 0 stands for 65536
        /// entries, which does not fit in 16 bits.
        /// </summary>
        private uint ourGreenPaletteColorLUTNumberOfEntries;
        private uint ourBluePaletteColorLUTNumberOfEntries;
        ///<summary>First input value mapped by the color look up table (lower values are mapped on first position)</summary>
        private ushort ourRedPaletteColorLUTFirstInputValueMapped;
        private ushort ourGreenPaletteColorLUTFirstInputValueMapped;
        private ushort ourBluePaletteColorLUTFirstInputValueMapped;

        ///<summary>Number of bits used on look up table entries 8 or 16 bits</summary>
        private ushort ourRedPaletteColorLUTEntryBitStored;
        private ushort ourGreenPaletteColorLUTEntryBitStored;
        private ushort ourBluePaletteColorLUTEntryBitStored;

        ///<summary>Converting Red Palette blue and green image value to color picture image</summary>
        private ushort[] ourRedPaletteColorLUT;
        /// <summary>
        /// Decoded tables, one ushort per entry; all three are sized by the red entry count in
        /// ReadPaletteColorLUT.
        /// </summary>
        private ushort[] ourGreenPaletteColorLUT;
        private ushort[] ourBluePaletteColorLUT;

        #endregion

        #region Write
        private RenderingTypes ourRenderingType;
        #endregion

        #region Public Properties

        public RenderingTypes RenderingType
        {
            get
            {
                return this.ourRenderingType;
            }

            set
            {
                this.ourRenderingType = value;
            }
        }

        #endregion
        #region Private Fields
        /// <summary>
        /// When true, Render returns its input unchanged; false by default.
        /// </summary>
        private bool ourBypass;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// The order matters: ReadPixelData fills the entry counts and bit widths that
        /// ReadPaletteColorLUT uses to size and decode the tables, and the rendering type is set
        /// last.
        /// </summary>
        public PaletteColorLUTStage(Dataset theDataset)
        {
            this.ourImagePixeModule = new Modules.ImagePixelModule(theDataset, true);
            this.ReadPixelData();
            this.ReadPaletteColorLUT();
            this.SetDefaultParametrization();
        }
        #endregion

        #region Private Methods

        #region Pixels values loading
        /// <summary>
        /// Each descriptor is read as three ushorts: [0] number of entries, with 0 meaning 65536,
        /// [1] first stored value mapped, [2] bits per entry. Example: a descriptor 256, 100, 16
        /// gives 256 entries starting at value 100, stored as 16 bits each.
        /// </summary>
        private void ReadPixelData()
        {
            this.ourRedPaletteColorLUTNumberOfEntries = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableDescriptor.Value)[0] != 0 ? US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableDescriptor.Value)[0] : 65536u; //http://dicom.nema.org/medical/dicom/current/output/chtml/part03/sect_C.8.html#sect_C.8.11.3.1.5 (See-note, When Number of Entries is equal to 0 then the Length in Entries is 65 536)
            this.ourGreenPaletteColorLUTNumberOfEntries = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.GreenPaletteColorLookupTableDescriptor.Value)[0] != 0 ? US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.GreenPaletteColorLookupTableDescriptor.Value)[0] : 65536u;
            this.ourBluePaletteColorLUTNumberOfEntries = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.BluePaletteColorLookupTableDescriptor.Value)[0] != 0 ? US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.BluePaletteColorLookupTableDescriptor.Value)[0] : 65536u;
            this.ourRedPaletteColorLUTFirstInputValueMapped = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableDescriptor.Value)[1];
            this.ourGreenPaletteColorLUTFirstInputValueMapped = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.GreenPaletteColorLookupTableDescriptor.Value)[1];
            this.ourBluePaletteColorLUTFirstInputValueMapped = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.BluePaletteColorLookupTableDescriptor.Value)[1];
            this.ourRedPaletteColorLUTEntryBitStored = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableDescriptor.Value)[2];
            this.ourGreenPaletteColorLUTEntryBitStored = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.GreenPaletteColorLookupTableDescriptor.Value)[2];
            this.ourBluePaletteColorLUTEntryBitStored = US.ToUShortArray(this.ourImagePixeModule.ImagePixelMacro.BluePaletteColorLookupTableDescriptor.Value)[2];
            
            // The red table data length must match the red entry count: 256 entries of 16 bits
            // need 512 bytes, of 8 bits 256 bytes; any other length throws
            // NotImplementedException. Only the red table is checked here.
            if (this.ourRedPaletteColorLUTNumberOfEntries != (this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableData.Value.Length / (this.ourRedPaletteColorLUTEntryBitStored == 16 ? 2 : 1)))
            {
                throw new NotImplementedException();
            }
            this.ourBitsStored = this.ourImagePixeModule.ImagePixelMacro.BitsStored.ToUShort();
            this.ourSignedData = this.ourImagePixeModule.ImagePixelMacro.PixelRepresentation.ToUShort() == (ushort)1;
            this.ourPhotometricInterpretation = this.ourImagePixeModule.ImagePixelMacro.PhotometricInterpretation.ToString();
        }

        /// <summary>
        /// Decodes each entry by index; i stays below 65536, so the cast to ushort for the cell
        /// offset never wraps. Green and blue are read for the red entry count, so their data must
        /// hold at least that many entries.
        /// </summary>
        private void ReadPaletteColorLUT()
        {
            this.ourRedPaletteColorLUT = new ushort[this.ourRedPaletteColorLUTNumberOfEntries];
            this.ourGreenPaletteColorLUT = new ushort[this.ourRedPaletteColorLUTNumberOfEntries];
            this.ourBluePaletteColorLUT = new ushort[this.ourRedPaletteColorLUTNumberOfEntries];

            for (uint i = 0; i < this.ourRedPaletteColorLUTNumberOfEntries; i++)
            {
                this.ourRedPaletteColorLUT[i] = this.GetColorPaletteLUTValue(this.ourImagePixeModule.ImagePixelMacro.RedPaletteColorLookupTableData.Value, this.ourRedPaletteColorLUTEntryBitStored, (ushort)i);
                this.ourGreenPaletteColorLUT[i] = this.GetColorPaletteLUTValue(this.ourImagePixeModule.ImagePixelMacro.GreenPaletteColorLookupTableData.Value, this.ourGreenPaletteColorLUTEntryBitStored, (ushort)i);
                this.ourBluePaletteColorLUT[i] = this.GetColorPaletteLUTValue(this.ourImagePixeModule.ImagePixelMacro.BluePaletteColorLookupTableData.Value, this.ourBluePaletteColorLUTEntryBitStored, (ushort)i);
            }
        }

        /// <summary>
        /// Entries of up to 8 bits take one byte at the entry index; up to 16 bits take two bytes
        /// at index × 2. The result is masked to the low theBitStored bits: 8 gives mask 255, 12
        /// gives 4095. Above 16 bits throws NotImplementedException.
        /// </summary>
        private ushort GetColorPaletteLUTValue(byte[] theLUT, ushort theBitStored, ushort theCellOffset)
        {
            if (theBitStored <= 8)
            {
                return (ushort)(theLUT[theCellOffset] & (ushort)(Math.Pow(2, theBitStored) - 1));
            }
            else if (theBitStored <= 16)
            {
                // BitConverter uses the machine byte order, so on little-endian hardware bytes
                // 0x34, 0x12 give 0x1234, which a 12-bit mask turns into 0x234.
                ushort lUnsignedAndMaskedValue = (ushort)(System.BitConverter.ToInt16(new byte[2] { theLUT[theCellOffset * 2], theLUT[theCellOffset * 2 + 1] }, 0));

                return (ushort)(lUnsignedAndMaskedValue & (ushort)(Math.Pow(2, theBitStored) - 1));
            }
            else
            {
                // 32 bits pixel value storage soup 
                throw new NotImplementedException();
            }
        }
        #endregion

        /// <summary>
        /// The only mode defined, set as the default.
        /// </summary>
        private void SetDefaultParametrization()
        {
            this.RenderingType = RenderingTypes.UseDefaultPaletteColorLUT;
        }

        #endregion

        #region IPipelineStage
        #region Public Properties

        public bool Bypass
        {
            get
            {
                return this.ourBypass;
            }

            set
            {
                this.ourBypass = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// No parameter is checked: the result is always true with an empty message.
        /// </summary>
        public bool ValidateParameters(out string theErrorMessage)
        {
            bool lOutput = false;

            theErrorMessage = "";
            lOutput = true;

            return lOutput;
        }

        /// <summary>
        /// Bypass hands back the input object itself, data type included, so the next consumer
        /// receives stored values rather than color triples.
        /// </summary>
        public PipelineData Render(PipelineData theInputData)
        {
            PipelineData lOutput;

            if (this.ourBypass)
            {
                lOutput = theInputData;
            }
            else
            {
                lOutput = this.Process(theInputData);
            }

            return lOutput;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Wraps the mapped values as PCS_VALUES with the input's size; the output array is three
        /// times the input length, matching the three values per pixel that ImageDisplay reads.
        /// </summary>
        private PipelineData Process(PipelineData theInputData)
        {
            ushort[] lProcessedData = null;

            switch (this.ourRenderingType)
            {
                case RenderingTypes.UseDefaultPaletteColorLUT:
                    lProcessedData = this.PerformPaletteColorLUTConversion(theInputData.Data);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return new PipelineData(PipelineDataTypes.PCS_VALUES, lProcessedData, theInputData.DataSize);
        }
        #endregion
        #endregion

        #region PaletteColorLUTStage

        /// <summary>
        /// Second switch on the same mode; for the one mode defined it forwards to
        /// ApplyPaletteColorLUT.
        /// </summary>
        private ushort[] PerformPaletteColorLUTConversion(ushort[] theInputData)
        {
            ushort[] output;

            switch (this.ourRenderingType)
            {
                case RenderingTypes.UseDefaultPaletteColorLUT:
                    output = this.ApplyPaletteColorLUT(theInputData);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return output;
        }

        /// <summary>
        /// Presentation LUTs: The DICOM Object negotiation mechanism will be used to negotiate the
        /// Presentation LUT used by the storage SCU to provide images to the Visualization SCU. The
        /// Visualization SCU may then invoke the SOP Class of the Presentation LUT and apply that
        /// Presentation LUT during display.
        /// </summary>
        /// <param name="theInputData">PixelValue</param>
        /// <returns>RGB Pixel Color</returns>
        private ushort[] ApplyPaletteColorLUT(ushort[] theInputData)
        {
            // Output holds R, G, B for pixel n at 3n, 3n+1 and 3n+2.
            ushort[] lOutput = new ushort[theInputData.Length * 3];

            //  < first  ?      |    |
            //          0 < x < first 
            //                     |   |  *
            //                         |  |  *
            //                             |  |            *
            //                                | | ***********
            //                                  |       ***     
            //                                   |    ***
            //                                   |  ***
            //                                   |***
            //                                ***|
            //                          ***      |
            //                       ***         |
            //                    ***            |
            //                 ***               |
            //              ***                  |
            //           ***                     |
            //        ***                        |
            //     ***                           |
            //   ***                             |
            // ***                               |
            //*|                                  |

            ushort currentFirst = this.ourRedPaletteColorLUTFirstInputValueMapped;
            // currentSecond is first + entries, clamped to 65535. Only the red table's first value
            // and entry count are used, so all three tables are indexed alike.
            ushort currentSecond = (ushort)(this.ourRedPaletteColorLUTFirstInputValueMapped + this.ourRedPaletteColorLUTNumberOfEntries > ushort.MaxValue ? ushort.MaxValue : this.ourRedPaletteColorLUTFirstInputValueMapped + this.ourRedPaletteColorLUTNumberOfEntries);

            for (int lStoredValueIndex = 0; lStoredValueIndex < theInputData.Length; lStoredValueIndex++)
            {
                ushort lPaletteColorLUTIndex = theInputData[lStoredValueIndex];

                // Three ranges, traced with first 100 and 256 entries (currentSecond 356): input
                // 50 or 100 takes entry 0, 150 takes entry 50, 355 takes entry 255, and 400 also
                // takes entry 255, the last one.
                if (lPaletteColorLUTIndex <= currentFirst)
                {
                    lOutput[lStoredValueIndex * 3] = this.ourRedPaletteColorLUT[0];
                    lOutput[lStoredValueIndex * 3 + 1] = this.ourGreenPaletteColorLUT[0];
                    lOutput[lStoredValueIndex * 3 + 2] = this.ourBluePaletteColorLUT[0];
                }
                else if (lPaletteColorLUTIndex > currentFirst && lPaletteColorLUTIndex <= currentSecond - 1)
                {
                    lOutput[lStoredValueIndex * 3] = this.ourRedPaletteColorLUT[lPaletteColorLUTIndex - currentFirst];
                    lOutput[lStoredValueIndex * 3 + 1] = this.ourGreenPaletteColorLUT[lPaletteColorLUTIndex - currentFirst];
                    lOutput[lStoredValueIndex * 3 + 2] = this.ourBluePaletteColorLUT[lPaletteColorLUTIndex - currentFirst];
                }
                else // (currentSecond <= lPaletteColorLUTIndex)
                {
                    // Values at or above currentSecond take the last entry. With first 0 and 65536
                    // entries, currentSecond clamps to 65535, and input 65535 lands here on entry
                    // 65535, the same entry the middle branch would give.
                    lOutput[lStoredValueIndex * 3] = this.ourRedPaletteColorLUT[this.ourRedPaletteColorLUTNumberOfEntries - 1];
                    lOutput[lStoredValueIndex * 3 + 1] = this.ourGreenPaletteColorLUT[this.ourRedPaletteColorLUTNumberOfEntries - 1];
                    lOutput[lStoredValueIndex * 3 + 2] = this.ourBluePaletteColorLUT[this.ourRedPaletteColorLUTNumberOfEntries - 1];
                }
            }

            return lOutput;
        }
        #endregion
    }
}
