/*
 * Wraps a CodeSequenceMacro so that one coded entry can be used as a sequence item. Both
 * constructors and ToDataset hand all the work to the macro, which builds, reads and validates the
 * code value, scheme designator and meaning.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Code item to be used in sequences 
    /// </summary>
    public class CodeItem
    {
        private CodeSequenceMacro _CodeSequenceMacro;
        public CodeSequenceMacro CodeSequenceMacro
        {
            get { return _CodeSequenceMacro; }
        }

        public CodeItem(string theCodeValue,
                        string theCodingSchemeDesignator,
                        string theCodeMeaning)
        {
            _CodeSequenceMacro = new CodeSequenceMacro(theCodeValue, theCodingSchemeDesignator, theCodeMeaning);
        }

        public CodeItem(Dataset theDataset)
        {
            _CodeSequenceMacro = new CodeSequenceMacro(theDataset);
        }

        #region Public methods
        public Dataset ToDataset()
        {
            return _CodeSequenceMacro.ToDataset();
        }
        #endregion
    }
}
