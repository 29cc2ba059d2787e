/*
 * Wraps a HierarchicalSOPInstanceReferenceMacro so that a study UID with its list of
 * ReferencedSeriesItem1 entries can stand as one item. Both constructors only build the macro, and
 * ToDataset hands straight through to it.
 */
using D360V4.Core.Data;
using System.Collections.Generic;

namespace D360V4.Service.Modules
{
    public class ReferencedImageEvidenceItem
    {
         HierarchicalSOPInstanceReferenceMacro _HierarchicalSOPInstanceReferenceMacro;
        public HierarchicalSOPInstanceReferenceMacro HierarchicalSOPInstanceReferenceMacro { get {return _HierarchicalSOPInstanceReferenceMacro; } }

        
        public ReferencedImageEvidenceItem(string theStudyInstanceUID, List<ReferencedSeriesItem1> theReferencedSeriesSequence)
        {
            _HierarchicalSOPInstanceReferenceMacro = new HierarchicalSOPInstanceReferenceMacro(theStudyInstanceUID, theReferencedSeriesSequence);
        }

        public ReferencedImageEvidenceItem(Dataset theDataset)
        {
            _HierarchicalSOPInstanceReferenceMacro = new HierarchicalSOPInstanceReferenceMacro(theDataset);
        }
        
        /// <summary>
        /// The flag is forwarded unchanged. This class adds no elements and no checks of its own.
        /// </summary>
        public Dataset ToDataset(bool theOnlyRequiredElements)
        {
            return _HierarchicalSOPInstanceReferenceMacro.ToDataset(theOnlyRequiredElements);
        }
    }
}
