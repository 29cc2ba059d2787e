/*
 * Turns a dataset's raw pixel bytes into one unsigned stored value per pixel, then renders an
 * image by passing a copy of those values through a list of stages. The constructor must read
 * image dimensions and bit layout before unpacking pixels, because unpacking depends on them. The
 * stages, a modality LUT followed by a VOI LUT, run in list order. Each stage's output becomes the
 * next stage's input.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using System;
using System.Collections.Generic;

namespace D360V4.Service.Imaging
{
    public class GrayscalePipeline : IPipeline
    {
        #region Private Fields

        #region Write
        /// <summary>
        /// Holds one value per pixel in row-major order, with Rows × Columns entries. Unsigned data
        /// keeps its masked value. Signed data is shifted up by 32768.
        /// </summary>
        private ushort[] ourStoredValue;
        #endregion

        #region Data Storage 
        private D360V4.Service.Modules.ImagePixelModule ourImagePixeModule;
        private ushort ourBitsStored;
        private ushort ourBitsAllocated;
        private ushort ourRows;
        private ushort ourColumns;
        /// <summary>
        /// True only when PixelRepresentation equals 1.
        /// </summary>
        private bool ourSignedData;
        #endregion

        #region Managment
        private List<IPipelineStage> ourStages = new List<IPipelineStage>();
        #endregion

        #endregion

        #region Public Constructors
        public GrayscalePipeline(Dataset theDataset)
        {
            this.ourImagePixeModule = new Modules.ImagePixelModule(theDataset, false);
            // Must run before PrepareStoredValues, which sizes its array and decodes bytes from
            // the fields this call sets.
            this.ReadPixelData();
            this.PrepareStoredValues(this.ourImagePixeModule.ImagePixelMacro.PixelData.Value);

            this.ConfigurePipeline(theDataset);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the live list, so adding or removing entries changes what later Render calls
        /// apply.
        /// </summary>
        public List<IPipelineStage> Stages
        {
            get
            {
                return this.ourStages;
            }
        }

        #endregion

        #region Private Methods

        private void ConfigurePipeline(Dataset theDataset)
        {
            ourStages.Add(new ModalityLUTStage(theDataset));
            ourStages.Add(new VOILUTStage(theDataset));
        }

        public PipelineData Render()
        {
            // Each call starts from a clone, so a stage that writes into the array it receives
            // cannot alter the stored values seen by later renders.
            PipelineData output = new PipelineData(PipelineDataTypes.PIXEL_VALUES, (ushort[])this.ourStoredValue.Clone(), new System.Drawing.Size(this.ourColumns, this.ourRows));


            foreach (IPipelineStage stage in this.ourStages)
            {
                output = stage.Render(output);
            }

            return output;
        }
        #region Pixels values loading

        #region Configure pipeline

        private void ReadPixelData()
        {
            this.ourRows = this.ourImagePixeModule.ImagePixelMacro.Rows.ToUShort();
            this.ourColumns = this.ourImagePixeModule.ImagePixelMacro.Columns.ToUShort();
            this.ourBitsStored = this.ourImagePixeModule.ImagePixelMacro.BitsStored.ToUShort();
            this.ourBitsAllocated = this.ourImagePixeModule.ImagePixelMacro.BitsAllocated.ToUShort();
            this.ourSignedData = this.ourImagePixeModule.ImagePixelMacro.PixelRepresentation.ToUShort() == (ushort)1;
     
        }
        #endregion

        #region from storeds to Sample values 


        private void PrepareStoredValues(byte[] thePixelData)
        {
            int theCellOffset = 0;
            // The ushort dimensions are promoted to int before multiplying, so a 512 × 512 image
            // gets 262144 entries.
            this.ourStoredValue = new ushort[this.ourColumns * this.ourRows];

            for (int lRowIndex = 0; lRowIndex < this.ourRows; lRowIndex++)
            {
                for (int lColumnIndex = 0; lColumnIndex < ourColumns; lColumnIndex++)
                {
                    // The offset is the pixel index, counted across each row in turn.
                    // GetStoredValue maps that index to a byte position.
                    this.ourStoredValue[theCellOffset] = this.GetStoredValue(thePixelData, theCellOffset);
                    theCellOffset++;
                }
            }
        }

        private ushort GetStoredValue(byte[] thePixelData, int theCellOffset)
        {
            ushort output;

            if (this.ourBitsAllocated <= 8)
            {
                ushort lUnsignedAndMaskedValue = thePixelData[theCellOffset] ;

                // Keeps only the low BitsStored bits. For example, BitsStored 8 gives the mask
                // 255.
                lUnsignedAndMaskedValue = (ushort)(lUnsignedAndMaskedValue & (ushort)(Math.Pow(2, this.ourBitsStored)-1));

          
                if (this.ourSignedData == true)
                {
                    // the masked value is sign-extended from its highest stored bit, then we add the offset, as for 16 bits
                    int lSignedValue = (short)(lUnsignedAndMaskedValue << (16 - this.ourBitsStored)) >> (16 - this.ourBitsStored);
                    // Subtracting Int16.MinValue adds 32768. For BitsStored 8 and byte 0xFF, the
                    // sign extension yields −1, which is stored as 32767.
                    output = (ushort)(lSignedValue - Int16.MinValue);
                }
                else
                {
                    output = lUnsignedAndMaskedValue;
                }
            }
            else if (this.ourBitsAllocated <= 16)
            {
                // Reads two bytes per pixel, at positions 2 × offset and 2 × offset + 1, in the
                // platform's byte order.
                ushort lUnsignedAndMaskedValue = (ushort)(System.BitConverter.ToInt16(new byte[2] { thePixelData[theCellOffset*2], thePixelData[theCellOffset*2 + 1] },0));

                lUnsignedAndMaskedValue = (ushort)(lUnsignedAndMaskedValue & (ushort)(Math.Pow(2, this.ourBitsStored) - 1));


                if (this.ourSignedData == true)
                {
                    // the masked value is sign-extended from its highest stored bit, then we add the offset
                    int lSignedValue = (short)(lUnsignedAndMaskedValue << (16 - this.ourBitsStored)) >> (16 - this.ourBitsStored);
                    // For BitsStored 12 and the masked value 0x0FFF, shifting gives −16 and then
                    // −1, which is stored as 32767. Unsigned data would store 4095 instead.
                    output = (ushort)(lSignedValue - Int16.MinValue);
                }
                else
                {
                    output = lUnsignedAndMaskedValue;
                }
            }
            else
            {
                // 32 bits pixel value storage soup 
                throw new NotImplementedException();
            }

            return output;
        }
        #endregion 


        #endregion

        #endregion
    }
}
