/*
 * Wraps a SOPInstanceReferenceMacro as one entry of a referenced SOP list, built from a class and
 * instance UID or from a Dataset.
 */
using D360V4.Core.Data;

namespace D360V4.Service.Modules
{
    public class ReferencedSOPItem
    {
         SOPInstanceReferenceMacro _SOPInstanceReferenceMacro;
        public SOPInstanceReferenceMacro SOPInstanceReferenceMacro { get {return _SOPInstanceReferenceMacro; } }

        
        public ReferencedSOPItem(string theReferencedSOPClassUID, string theReferencedSOPInstanceUID)
        {
            _SOPInstanceReferenceMacro = new SOPInstanceReferenceMacro(theReferencedSOPClassUID, theReferencedSOPInstanceUID);
        }

        public ReferencedSOPItem(Dataset theDataset)
        {
            _SOPInstanceReferenceMacro = new SOPInstanceReferenceMacro(theDataset);
        }
        
        /// <summary>
        /// This goes through the macro's ToDataset, so a missing class or instance UID throws
        /// ModuleValidationException here.
        /// </summary>
        public Dataset ToDataset()
        {
            return _SOPInstanceReferenceMacro.ToDataset();
        }
    }
}
