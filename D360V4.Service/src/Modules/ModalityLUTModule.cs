using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Modality LUT Module
    /// </summary>
    /// <remarks>
    /// Module describing the modality LUT elements
    /// </remarks>
    public class ModalityLUTModule
    {
        #region Public Properties    
        public ModalityLUTMacro ModalityLUTMacro
        {
            get { return _ModalityLUTMacro; }
        }
        #endregion
        #region Private Variables
        private ModalityLUTMacro _ModalityLUTMacro;
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor for a new Modality LUT Module
        /// </summary>
        public ModalityLUTModule()
        {
            _ModalityLUTMacro = new ModalityLUTMacro();
        }

        /// <summary>
        ///  Constructor for a new Modality LUT Module to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public ModalityLUTModule(Dataset theDataset)
        {
            _ModalityLUTMacro = new ModalityLUTMacro(theDataset);
        }
        #endregion
        #region Public Interface
        /// <summary>
        /// Get the <see cref="Dataset"/> from the module
        /// </summary>
        /// <returns>The <see cref="Dataset"/></returns>
        public Dataset ToDataset()
        {
            // The call is delegated unchanged. No validation runs at this level.
            return _ModalityLUTMacro.ToDataset();
        }

        #endregion
    }
}
