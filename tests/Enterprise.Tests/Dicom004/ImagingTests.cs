/*
 * Checks the grayscale rendering pipeline on tiny one-row MONOCHROME2 datasets built in memory.
 * Image writes the pixel attributes and the pixel data. SignedImage and WithLUT add signed storage
 * or a modality or VOI LUT sequence, and Ramp fills the LUT data. Each test builds a
 * GrayscalePipeline, may bypass stages by index (index 1 is the VOI LUT stage) and compares
 * Render().Data with the expected values. Whenever the VOI stage runs, the expected output spans 0
 * to 255.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Imaging;
using Xunit;
using static Enterprise.Tests.Dicom004.MediaStorageTests;

namespace Enterprise.Tests.Dicom004
{
    public class ImagingTests
    {
        public ImagingTests()
        {
            // Italian culture writes decimals with a comma, so the decimal test below fails if DS
            // strings such as "0.5" are parsed with the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>One row of MONOCHROME2 pixels, each written in the bits allocated (8 or 16) as its two's complement.</summary>
        private static Dataset Image(ushort theBitsAllocated, ushort theBitsStored, ushort thePixelRepresentation, params int[] thePixels)
        {
            // Each pixel takes bitsAllocated/8 bytes, so three 16-bit pixels need 6 bytes.
            byte[] aPixelData = new byte[thePixels.Length * theBitsAllocated / 8];
            // The copy keeps the first bytes of the 32-bit value, which on a little-endian machine
            // are its least significant ones. So -1 becomes FF FF at 16 bits, and 100 becomes 64
            // 00.
            for (int i = 0; i < thePixels.Length; i++)
                Array.Copy(BitConverter.GetBytes(thePixels[i]), 0, aPixelData, i * theBitsAllocated / 8, theBitsAllocated / 8);
            Dataset aDataset = new Dataset();
            // The dataset has samples per pixel 1, one row, and columns equal to the pixel count.
            // The high bit is one below bits stored, so the stored bits sit at the bottom of each
            // allocated word.
            aDataset.AddDataElement(Element("0028,0002", new US(1)));
            aDataset.AddDataElement(Element("0028,0004", new CS("MONOCHROME2")));
            aDataset.AddDataElement(Element("0028,0010", new US(1)));
            aDataset.AddDataElement(Element("0028,0011", new US((ushort)thePixels.Length)));
            aDataset.AddDataElement(Element("0028,0100", new US(theBitsAllocated)));
            aDataset.AddDataElement(Element("0028,0101", new US(theBitsStored)));
            aDataset.AddDataElement(Element("0028,0102", new US((ushort)(theBitsStored - 1))));
            aDataset.AddDataElement(Element("0028,0103", new US(thePixelRepresentation)));
            aDataset.AddDataElement(Element("7FE0,0010", new OW(aPixelData)));
            return aDataset;
        }

        /// <summary>Signed pixels, 16 bits allocated and 12 stored.</summary>
        private static Dataset SignedImage(params int[] thePixels)
        {
            return Image(16, 12, 1, thePixels);
        }

        /// <summary>Adds a modality (0028,3000) or VOI (0028,3010) LUT sequence of one item: descriptor (entries, first value mapped, bits per entry) and data.</summary>
        private static Dataset WithLUT(Dataset theImage, string theSequenceTag, ushort[] theDescriptor, ushort[] theData)
        {
            Dataset anItem = new Dataset();
            anItem.AddDataElement(Element("0028,3002", new US(US.FromUShortArray(theDescriptor))));
            anItem.AddDataElement(Element("0028,3004", new LO("US")));
            anItem.AddDataElement(Element("0028,3006", new US(US.FromUShortArray(theData))));
            // The sequence tag decides which stage the LUT feeds; the descriptor and data are
            // written as US values in a single item.
            theImage.AddDataElement(new DataElement(new DataElementTag(theSequenceTag), new List<SequenceItem> { new SequenceItem(anItem) }));
            return theImage;
        }

        /// <summary>The entries 0, 1, 2 ... divided by the given step.</summary>
        private static ushort[] Ramp(int theEntries, int theStep)
        {
            // With integer division, Ramp(4096, 16) holds 0 sixteen times, then 1 sixteen times,
            // and so on up to 255.
            ushort[] aRamp = new ushort[theEntries];
            for (int i = 0; i < theEntries; i++)
                aRamp[i] = (ushort)(i / theStep);
            return aRamp;
        }

        [Fact]
        public void SignedPixelsBelowSixteenStoredBitsKeepTheirSign()
        {
            // With 12 stored bits, bit 11 is the sign. So the 16-bit word 0xFFFF must read as -1,
            // and -2048, the lowest 12-bit value, gives 30720.
            GrayscalePipeline aPipeline = new GrayscalePipeline(SignedImage(-1, 100, -2048));
            // Bypassing every stage exposes the stored values just as the reader decoded them.
            aPipeline.Stages.ForEach(s => s.Bypass = true);
            // Signed values come out offset by 32768.
            Assert.Equal(new ushort[] { 32767, 32868, 30720 }, aPipeline.Render().Data);

            // At 8 bits allocated and stored, -128 gives -128 + 32768 = 32640.
            aPipeline = new GrayscalePipeline(Image(8, 8, 1, -1, 100, -128));
            aPipeline.Stages.ForEach(s => s.Bypass = true);
            Assert.Equal(new ushort[] { 32767, 32868, 32640 }, aPipeline.Render().Data);
        }

        [Fact]
        public void SignedImageIsWindowedByTheDatasetWindow()
        {
            Dataset anImage = SignedImage(-150, -1, 100);
            anImage.AddDataElement(Element("0028,1050", new DS("0")));
            anImage.AddDataElement(Element("0028,1051", new DS("200")));
            // The window has center 0 and width 200. -150 falls below it and clamps to 0, 100
            // reaches its top at 255, and -1, just below the center, lands at 126, just below the
            // middle.
            Assert.Equal(new ushort[] { 0, 126, 255 }, new GrayscalePipeline(anImage).Render().Data);
        }

        [Fact]
        public void SignedImageWithoutWindowIsWindowedOnItsOwnRange()
        {
            // With no window in the dataset, the VOI stage works on the pixel range -150 to 100,
            // whose middle is -25.
            GrayscalePipeline aPipeline = new GrayscalePipeline(SignedImage(-150, -1, 100));
            // -1 lies 149 of the 250 steps above -150, and 149 × 255 / 250 = 151.98, which matches
            // the expected 151 when truncated.
            Assert.Equal(new ushort[] { 0, 151, 255 }, aPipeline.Render().Data);
            Assert.Equal(-25, ((VOILUTStage)aPipeline.Stages[1]).CurrentLinearConversion.WindowCenter);
        }

        [Fact]
        public void FunctionConversionKeepsTheFunctionItIsGiven()
        {
            // A null function name falls back to LINEAR, while a given name is kept as it is.
            Assert.Equal("SIGMOID", new VOILUTStage.FunctionConversion(200, 0, null, "SIGMOID").VOILUTFunction);
            Assert.Equal("LINEAR", new VOILUTStage.FunctionConversion(200, 0, null, null).VOILUTFunction);
        }

        [Fact]
        public void DecimalRescaleAndWindowAreReadWithTheirPoint()
        {
            // Stored pixels 0, 4 and 10 with slope 0.5 and intercept 0 rescale to 0, 2 and 5. That
            // is what comes out while the VOI stage at index 1 is bypassed.
            Dataset anImage = Image(16, 12, 0, 0, 4, 10);
            anImage.AddDataElement(Element("0028,1052", new DS("0")));
            anImage.AddDataElement(Element("0028,1053", new DS("0.5")));
            anImage.AddDataElement(Element("0028,1054", new LO("US")));
            anImage.AddDataElement(Element("0028,1050", new DS("2.5")));
            anImage.AddDataElement(Element("0028,1051", new DS("5.5")));
            GrayscalePipeline aPipeline = new GrayscalePipeline(anImage);
            aPipeline.Stages[1].Bypass = true;
            Assert.Equal(new ushort[] { 0, 2, 5 }, aPipeline.Render().Data);
            aPipeline.Stages[1].Bypass = false;
            Assert.Equal(new ushort[] { 0, 102, 255 }, aPipeline.Render().Data);
        }

        [Fact]
        public void CTImageWithoutRescaleTypeIsRescaled()
        {
            // A CT image in Hounsfield units may leave out the rescale type.
            Dataset anImage = Image(16, 12, 0, 1024, 1064);
            // Intercept -1024 and slope 1 turn 1024 and 1064 into 0 and 40, even though no rescale
            // type (0028,1054) is given.
            anImage.AddDataElement(Element("0028,1052", new DS("-1024")));
            anImage.AddDataElement(Element("0028,1053", new DS("1")));
            GrayscalePipeline aPipeline = new GrayscalePipeline(anImage);
            aPipeline.Stages[1].Bypass = true;
            Assert.Equal(new ushort[] { 0, 40 }, aPipeline.Render().Data);
        }

        [Fact]
        public void LUTsWithZeroEntriesInTheirDescriptorHold65536()
        {
            // Pixel values this high need every one of the 65536 entries the zero descriptor
            // stands for.
            Dataset anImage = Image(16, 16, 0, 0, 32768, 65535);
            // A first descriptor value of 0 stands for 65536 entries, a count too large for a
            // 16-bit field. Both LUTs are identity ramps, so 32768 passes through and is then
            // stretched: 32768 × 255 / 65535 = 127.5, truncated to 127.
            WithLUT(anImage, "0028,3000", new ushort[] { 0, 0, 16 }, Ramp(65536, 1));
            WithLUT(anImage, "0028,3010", new ushort[] { 0, 0, 16 }, Ramp(65536, 1));
            Assert.Equal(new ushort[] { 0, 127, 255 }, new GrayscalePipeline(anImage).Render().Data);
        }

        [Fact]
        public void VOILUTIsStretchedFromItsLowestToItsHighestEntry()
        {
            // Entries 1000, 1051 and 1255 are stretched over their own span of 255, so 1051 maps
            // to 51.
            Dataset anImage = WithLUT(Image(8, 8, 0, 0, 1, 2), "0028,3010", new ushort[] { 3, 0, 16 }, new ushort[] { 1000, 1051, 1255 });
            Assert.Equal(new ushort[] { 0, 51, 255 }, new GrayscalePipeline(anImage).Render().Data);

            // The lowest and highest entries set the stretch, not the first and last: the middle
            // entry 1255 gives 255, and both 1000s give 0.
            anImage = WithLUT(Image(8, 8, 0, 0, 1, 2), "0028,3010", new ushort[] { 3, 0, 16 }, new ushort[] { 1000, 1255, 1000 });
            Assert.Equal(new ushort[] { 0, 255, 0 }, new GrayscalePipeline(anImage).Render().Data);
        }

        [Fact]
        public void VOILUTOfEightBitEntriesCoversTwelveBitPixels()
        {
            // Pixels 0, 2048 and 4095 pick entries 0, 128 and 255. These already span the 8-bit
            // range, so they come out unchanged.
            Dataset anImage = WithLUT(Image(16, 12, 0, 0, 2048, 4095), "0028,3010", new ushort[] { 4096, 0, 8 }, Ramp(4096, 16));
            Assert.Equal(new ushort[] { 0, 128, 255 }, new GrayscalePipeline(anImage).Render().Data);
        }

        [Fact]
        public void SignedImageIsMappedByItsVOILUT()
        {
            // The first value mapped, -1024, is in the descriptor as its 16-bit two's complement.
            Dataset anImage = WithLUT(SignedImage(-1024, 0, 1023), "0028,3010", new ushort[] { 2048, unchecked((ushort)-1024), 16 }, Ramp(2048, 1));
            // Pixel -1024 picks entry 0, 0 picks entry 1024, and 1023 picks entry 2047. Stretched
            // over 0 to 2047, 1024 × 255 / 2047 = 127.56, truncated to 127.
            Assert.Equal(new ushort[] { 0, 127, 255 }, new GrayscalePipeline(anImage).Render().Data);
        }
    }
}
