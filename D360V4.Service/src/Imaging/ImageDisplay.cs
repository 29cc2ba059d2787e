/*
 * Turns pipeline output into a GDI+ Bitmap for display. DisplayImage first makes sure the cached
 * bitmap matches the data type and size, then writes the samples straight into its locked pixel
 * memory. P_VALUES become an 8-bit indexed image with a gray palette. PCS_VALUES become a 24-bit
 * color image whose values are stretched to 0..255 by their own minimum and maximum. The same
 * Bitmap instance is kept in a field and returned by every call until the type or size changes, so
 * a caller holding an earlier result sees it overwritten by the next call; PIXEL_VALUES input
 * raises InvalidOperationException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace D360V4.Service.Imaging
{
    /// <summary>
    /// Allows to display an image from pipeline data.
    ///</summary>
    public class ImageDisplay
    {
        /// <summary>
        /// Cached output bitmap; null until the first call that builds one, and rebuilt only when
        /// its pixel format or size no longer matches the input.
        /// </summary>
        private Bitmap ourBitmap;
        /// <summary>
        /// Preparation must come before drawing because drawing locks and fills whatever bitmap the
        /// field holds; for a data type outside the switch cases with no bitmap yet, nothing is
        /// built or drawn and null is returned.
        /// </summary>
        public Bitmap DisplayImage(PipelineData theInputData)
        {
            this.PrepareBitmap(theInputData);
            this.DrawBitmap(theInputData);

            return ourBitmap;
        }
        /// <summary>
        /// The null test is evaluated first, so GetPixelFormat is only called once a bitmap exists;
        /// for a data type it does not know, that call throws before the switch is reached.
        /// </summary>
        private void PrepareBitmap(PipelineData theInputData)
        {
            // Recreate de Bitmap if forced or required by change in parameters
            if ((ourBitmap == null) || (ourBitmap.PixelFormat != GetPixelFormat(theInputData.DataType)) || (ourBitmap.Size != theInputData.DataSize))
            {
                switch (theInputData.DataType)
                {
                    case PipelineDataTypes.P_VALUES:
                        this.PrepareGrayscaleBitmap(theInputData);
                        break;
                    case PipelineDataTypes.PCS_VALUES:
                        this.PrepareColorBitmap(theInputData);
                        break;
                    case PipelineDataTypes.PIXEL_VALUES:
                        throw new InvalidOperationException();
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// An 8bpp indexed bitmap carries a 256-entry palette; entry n is set to gray (n, n, n), so
        /// each byte written by DrawGrayscaleImage is shown as that gray level.
        /// </summary>
        private void PrepareGrayscaleBitmap(PipelineData theInputData)
        {
            ourBitmap = new Bitmap(theInputData.DataSize.Width, theInputData.DataSize.Height, GetPixelFormat(theInputData.DataType));

            // Palette returns a copy, so the edited entries take effect only when the palette is
            // assigned back below.
            ColorPalette lColorPalette = ourBitmap.Palette;
            for (int lColorLevel = 0; lColorLevel < lColorPalette.Entries.Length; lColorLevel++)
            {
                lColorPalette.Entries[lColorLevel] = Color.FromArgb(lColorLevel, lColorLevel, lColorLevel);
            }
            ourBitmap.Palette = lColorPalette;
        }

        /// <summary>
        /// The 24-bit bitmap needs no palette; its pixels are written directly by DrawColorImage.
        /// </summary>
        private void PrepareColorBitmap(PipelineData theInputData)
        {
            ourBitmap = new Bitmap(theInputData.DataSize.Width, theInputData.DataSize.Height, GetPixelFormat(theInputData.DataType));
        }

        /// <summary>
        /// Dispatch mirrors PrepareBitmap, so the drawing routine matches the pixel format chosen
        /// there.
        /// </summary>
        private void DrawBitmap(PipelineData theInputData)
        {
            switch (theInputData.DataType)
            {
                case PipelineDataTypes.P_VALUES:
                    this.DrawGrayscaleImage(theInputData.Data);
                    break;
                case PipelineDataTypes.PCS_VALUES:
                    this.DrawColorImage(theInputData.Data);
                    break;
                case PipelineDataTypes.PIXEL_VALUES:
                    throw new InvalidOperationException();
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies one value per pixel into the locked 8-bit buffer. Source rows are width values
        /// apart while bitmap rows are Stride bytes apart, since GDI+ pads each row to a multiple
        /// of 4 bytes, so each row start is recomputed from both. thePValues must hold at least
        /// width × height values in row-major order.
        /// </summary>
        private unsafe void DrawGrayscaleImage(ushort[] thePValues)
        {
            BitmapData lBitmapData = ourBitmap.LockBits(new Rectangle(new Point(0, 0), ourBitmap.Size), ImageLockMode.WriteOnly, ourBitmap.PixelFormat);
            try
            {
                int lPitch = lBitmapData.Stride;
                int lBitmapIndex = 0;

                byte* lPointerToFirstPixel = (byte*)lBitmapData.Scan0.ToPointer();
                int lPValuesIndex = 0;

                // Each row is copied in unrolled groups of 10 pixels, then the remainder loop
                // copies what is left. Example: width 25 gives 2 groups (20 pixels) then 5 single
                // pixels; with Stride 28, row 1 starts at byte 28 but at value 25.
                int lSubBlockSize = 10;
                int lSubBlocksCount = ourBitmap.Width / lSubBlockSize;

                for (int lLineIndex = 0; lLineIndex < ourBitmap.Height; lLineIndex++)
                {
                    lBitmapIndex = lPitch * lLineIndex;
                    lPValuesIndex = ourBitmap.Width * lLineIndex;

                    for (int lSubBlockIndex = 0; lSubBlockIndex < lSubBlocksCount; lSubBlockIndex++)
                    {
                        // The byte cast keeps only the low 8 bits of each value in the default
                        // unchecked context, so a value of 300 is written as 44.
                        lPointerToFirstPixel[lBitmapIndex] = (byte)thePValues[lPValuesIndex];
                        lPointerToFirstPixel[lBitmapIndex + 1] = (byte)thePValues[lPValuesIndex + 1];
                        lPointerToFirstPixel[lBitmapIndex + 2] = (byte)thePValues[lPValuesIndex + 2];
                        lPointerToFirstPixel[lBitmapIndex + 3] = (byte)thePValues[lPValuesIndex + 3];
                        lPointerToFirstPixel[lBitmapIndex + 4] = (byte)thePValues[lPValuesIndex + 4];
                        lPointerToFirstPixel[lBitmapIndex + 5] = (byte)thePValues[lPValuesIndex + 5];
                        lPointerToFirstPixel[lBitmapIndex + 6] = (byte)thePValues[lPValuesIndex + 6];
                        lPointerToFirstPixel[lBitmapIndex + 7] = (byte)thePValues[lPValuesIndex + 7];
                        lPointerToFirstPixel[lBitmapIndex + 8] = (byte)thePValues[lPValuesIndex + 8];
                        lPointerToFirstPixel[lBitmapIndex + 9] = (byte)thePValues[lPValuesIndex + 9];
                        lBitmapIndex += lSubBlockSize;
                        lPValuesIndex += lSubBlockSize;
                    }
                    for (int lSubLastBlockIndex = 0; lSubLastBlockIndex < (ourBitmap.Width - (lSubBlockSize * lSubBlocksCount)); lSubLastBlockIndex++)
                    {
                        lPointerToFirstPixel[lBitmapIndex + lSubLastBlockIndex] = (byte)thePValues[lPValuesIndex + lSubLastBlockIndex];
                    }
                }
            }
            finally
            {
                // Unlocking in finally releases the bitmap memory even when writing throws.
                ourBitmap.UnlockBits(lBitmapData);
            }
        }

        /// <summary>
        /// Writes interleaved R,G,B triples as 24-bit pixels after a linear stretch: the smallest
        /// value in the whole array maps to 0 and the largest to 255. Example: min 100 and max 1100
        /// give scaleFactor 0.255, so a value of 600 becomes (600 − 100) × 0.255 = 127.5, cast to
        /// 127.
        /// </summary>
        private unsafe void DrawColorImage(ushort[] thePCSValues)
        {
            BitmapData bitmapData = ourBitmap.LockBits(new Rectangle(new Point(0, 0), ourBitmap.Size), ImageLockMode.WriteOnly, ourBitmap.PixelFormat);
            try
            {
                // calcul max et mini 
                ushort max = 0;
                ushort min = ushort.MaxValue;

                // Min and max are taken over every value of all three channels together, so the
                // channels share one scale.
                foreach (var value in thePCSValues)
                {
                    if (value > max)
                        max = value;

                    if (value < min)
                        min = value;
                }

                int range = max - min;
                double scaleFactor = (double)255 / range;

                byte* lPointerToFirstPixel = (byte*)bitmapData.Scan0.ToPointer();

                // stride is the byte length of a scanned line rounded to 4 bytes.
                int lBitmapIndex = 0;
                int lPCSIndex = 0;
                // Stride is negative for bottom-up bitmaps; its absolute value is the byte
                // distance between rows.
                int lPitch = Math.Abs(bitmapData.Stride);
                // Pixels are written two per iteration (6 bytes); an odd width leaves one pixel,
                // written after the loop. Example: width 5 gives 2 iterations plus the single last
                // pixel.
                int l16RefoundedWidth = ourBitmap.Width / 2;
                bool lIsWidthOdd = (ourBitmap.Width % 2) > 0;

                // 2 pixels x 3 octets per iteration
                for (int y = 0; y < ourBitmap.Height; y++)
                {
                    // Row begin image bit index
                    lBitmapIndex = lPitch * y;
                    // Each source row holds width × 3 values with no padding, unlike the bitmap
                    // row.
                    lPCSIndex = (ourBitmap.Width * 3 * y);

                    // Format24bppRgb stores each pixel in memory as blue, green, red, so the
                    // source triple R,G,B at offsets 0,1,2 is written in reverse order.
                    for (int lPixelIndex = 0; lPixelIndex < l16RefoundedWidth; lPixelIndex++)
                    {
                        // B => R 
                        lPointerToFirstPixel[lBitmapIndex] = (byte)((thePCSValues[lPCSIndex + 2] - min) * scaleFactor); // B 1
                        lPointerToFirstPixel[lBitmapIndex + 1] = (byte)((thePCSValues[lPCSIndex + 1] - min) * scaleFactor); // G 1
                        lPointerToFirstPixel[lBitmapIndex + 2] = (byte)((thePCSValues[lPCSIndex] - min) * scaleFactor); // R 1
                        lPointerToFirstPixel[lBitmapIndex + 3] = (byte)((thePCSValues[lPCSIndex + 5] - min) * scaleFactor); // B 2
                        lPointerToFirstPixel[lBitmapIndex + 4] = (byte)((thePCSValues[lPCSIndex + 4] - min) * scaleFactor); // G 2
                        lPointerToFirstPixel[lBitmapIndex + 5] = (byte)((thePCSValues[lPCSIndex + 3] - min) * scaleFactor); // R 2

                        lPCSIndex += 6;
                        lBitmapIndex += 6;
                    }

                    // Set last pixel
                    if (lIsWidthOdd)
                    {
                        // Same reversed copy for the single pixel left when the width is odd.
                        lPointerToFirstPixel[lBitmapIndex] = (byte)((thePCSValues[lPCSIndex + 2] - min) * scaleFactor);
                        lPointerToFirstPixel[lBitmapIndex + 1] = (byte)((thePCSValues[lPCSIndex + 1] - min) * scaleFactor);
                        lPointerToFirstPixel[lBitmapIndex + 2] = (byte)((thePCSValues[lPCSIndex] - min) * scaleFactor);
                    }
                }
            }
            finally
            {
                ourBitmap.UnlockBits(bitmapData);
            }
        }

        /// <summary>
        /// Gives the format that PrepareBitmap compares against and creates; any other data type,
        /// including PIXEL_VALUES, throws InvalidOperationException.
        /// </summary>
        private PixelFormat GetPixelFormat(PipelineDataTypes theInputDataType)
        {
            switch (theInputDataType)
            {
                case PipelineDataTypes.P_VALUES:
                    return PixelFormat.Format8bppIndexed;
                case PipelineDataTypes.PCS_VALUES:
                    return PixelFormat.Format24bppRgb;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
