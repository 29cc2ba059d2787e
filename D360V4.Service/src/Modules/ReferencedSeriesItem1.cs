/*
 * Wraps a HierarchicalSeriesReferenceMacro built from a series UID and a list of
 * ReferencedSOPItem, or read from a Dataset. ReferencedImageEvidenceItem takes lists of this type.
 */
using D360V4.Core.Data;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class ReferencedSeriesItem1
    {
         HierarchicalSeriesReferenceMacro _HierarchicalSeriesReferenceMacro;
        public HierarchicalSeriesReferenceMacro HierarchicalSeriesReferenceMacro { get {return _HierarchicalSeriesReferenceMacro; } }

        
        public ReferencedSeriesItem1(string theSeriesInstanceUID, List<ReferencedSOPItem> theReferencedSOPSequence)
        {
            _HierarchicalSeriesReferenceMacro = new HierarchicalSeriesReferenceMacro(theSeriesInstanceUID, theReferencedSOPSequence);
        }

        public ReferencedSeriesItem1(Dataset theDataset)
        {
            _HierarchicalSeriesReferenceMacro = new HierarchicalSeriesReferenceMacro(theDataset);
        }
        
        /// <summary>
        /// The flag is passed unchanged to the macro. Nothing in this class filters or adds
        /// elements.
        /// </summary>
        public Dataset ToDataset(bool theOnlyRequiredElements)
        {
            return _HierarchicalSeriesReferenceMacro.ToDataset(theOnlyRequiredElements);
        }
    }
}
