/*
 * Wraps a single VOILUTMacro, created empty or from a Dataset, and forwards ToDataset to it. The
 * property has no setter, and the constructors always create a macro.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    public class VOILUTModule
    {
        private VOILUTMacro _VOILUTMacro;

        public VOILUTMacro VOILUTMacro
        {
            get { return _VOILUTMacro; }
        }

        public VOILUTModule()
        {
            _VOILUTMacro = new VOILUTMacro();
        }

        public VOILUTModule(Dataset theDataset)
        {
            _VOILUTMacro = new VOILUTMacro(theDataset);
        }


        public Dataset ToDataset()
        {
            return _VOILUTMacro.ToDataset();
        }
    }
}
