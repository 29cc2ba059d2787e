/*
 * Wraps an ImageSOPInstanceReferenceMacro as one entry of a referenced image list, built from two
 * UID strings or from a Dataset. Conversion back is left wholly to the macro.
 */
using D360V4.Core.Data;

namespace D360V4.Service.Modules
{
    public class ReferencedImageItem
    {
         ImageSOPInstanceReferenceMacro _ImageSOPInstanceReferenceMacro;
        public ImageSOPInstanceReferenceMacro ImageSOPInstanceReferenceMacro { get {return _ImageSOPInstanceReferenceMacro; } }

        
        public ReferencedImageItem(string theReferencedSOPClassUID, string theReferencedSOPInstanceUID)
        {
            _ImageSOPInstanceReferenceMacro = new ImageSOPInstanceReferenceMacro(theReferencedSOPClassUID, theReferencedSOPInstanceUID);
        }

        public ReferencedImageItem(Dataset theDataset)
        {
            _ImageSOPInstanceReferenceMacro = new ImageSOPInstanceReferenceMacro(theDataset);
        }
        
        /// <summary>
        /// ReferencedSeriesItem2 calls this for each list entry and wraps the result in a
        /// SequenceItem.
        /// </summary>
        public Dataset ToDataset()
        {
            return _ImageSOPInstanceReferenceMacro.ToDataset();
        }
    }
}
