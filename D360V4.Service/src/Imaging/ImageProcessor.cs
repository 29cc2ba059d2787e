/*
 * Chooses a rendering pipeline from a dataset's photometric interpretation, or takes a ready
 * pipeline, and pairs it with a display that turns the pipeline's rendered output into a Bitmap.
 * Each constructor sets up both the pipeline and the display, which DisplayImage then uses
 * together on every call.
 */
using System;
using System.Drawing;
using D360V4.Service.Modules;

namespace D360V4.Service.Imaging
{
    public class ImageProcessor
    {
        private IPipeline ourPipeline;
        public IPipeline Pipeline
        {
            get { return ourPipeline; }
        }

        private ImageDisplay ourDisplay;

        public ImageProcessor(Core.Data.Dataset theDataset)
        {
            PreparePipeline(theDataset);
            PrepareDisplay();
        }

        public ImageProcessor(IPipeline thePipeline)
        {
            ourPipeline = thePipeline;
            PrepareDisplay();
        }

        private void PreparePipeline(Core.Data.Dataset theDataset)
        {
            ImagePixelModule aImagePixelModule = new ImagePixelModule(theDataset, false);

            // Both monochrome variants share the grayscale pipeline. Any other value throws
            // NotSupportedException, so construction fails and no processor exists.
            switch (aImagePixelModule.ImagePixelMacro.PhotometricInterpretation.ToString())
            {
                case "MONOCHROME1":
                case "MONOCHROME2":
                    ourPipeline = new GrayscalePipeline(theDataset);
                    break;
                case "PALETTE COLOR":
                    ourPipeline = new PaletteColorPipeline(theDataset);
                    break;
                case "RGB":
                    ourPipeline = new RGBPipeline(theDataset);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void PrepareDisplay()
        {
            ourDisplay = new ImageDisplay();
        }

        public Bitmap DisplayImage()
        {
            // Rendering runs afresh on each call; nothing is cached between calls.
            return ourDisplay.DisplayImage(ourPipeline.Render());
        }
    }
}
