using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Implant Template Group Module
    /// </summary>
    /// <remarks>
    /// Module describing the DICOM implant template group elements
    /// </remarks>
    public class ImplantTemplateGroupModule
    {
        #region Constants    
        public const string TAG_ImplantTemplateGroupName = "0078,0001";
        public const string TAG_ImplantTemplateGroupDescription = "0078,0010";
        public const string TAG_ImplantTemplateGroupIssuer = "0078,0020";
        #endregion        
        #region Public Properties    
        public LO ImplantTemplateGroupName
        {
            get { return _ImplantTemplateGroupName; }
        }

        public ST ImplantTemplateGroupDescription
        {
            get { return _ImplantTemplateGroupDescription; }
        }

        public LO ImplantTemplateGroupIssuer
        {
            get { return _ImplantTemplateGroupIssuer; }
        }

        #endregion

        #region Private Variables

        private LO _ImplantTemplateGroupName;
        private ST _ImplantTemplateGroupDescription;
        private LO _ImplantTemplateGroupIssuer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a new Implant Template Group Module
        /// </summary>
        public ImplantTemplateGroupModule(string theImplantTemplateGroupName, string theImplantTemplateGroupIssuer)
        {
            // A null name or issuer stays null and is later reported as not set.
            _ImplantTemplateGroupName = theImplantTemplateGroupName != null ? new LO(theImplantTemplateGroupName) : null;
            // The description can only come from a dataset. When built here it is left unset and
            // is omitted from the output.
            _ImplantTemplateGroupDescription = null;
            _ImplantTemplateGroupIssuer = theImplantTemplateGroupIssuer != null ? new LO(theImplantTemplateGroupIssuer) : null;
        }

        /// <summary>
        ///  Constructor for a new Implant Template Group Module to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public ImplantTemplateGroupModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private Methods

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _ImplantTemplateGroupName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantTemplateGroupName));
            // The description is read whenever it is present, but it is never validated.
            _ImplantTemplateGroupDescription = theDataset.GetDataElementSTValue(new DataElementTag(TAG_ImplantTemplateGroupDescription));
            _ImplantTemplateGroupIssuer = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantTemplateGroupIssuer));
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            if (ImplantTemplateGroupName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantTemplateGroupName), ImplantTemplateGroupName));
            }
            // Each element is written only when non-null, so absent values leave no element.
            if (ImplantTemplateGroupDescription != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantTemplateGroupDescription), ImplantTemplateGroupDescription));
            }
            if (ImplantTemplateGroupIssuer != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantTemplateGroupIssuer), ImplantTemplateGroupIssuer));
            }

            return aDataset;
        }

        #endregion

        #region Public Interface
        /// <summary>
        /// Get the <see cref="Dataset"/> from the module
        /// </summary>
        /// <returns>The <see cref="Dataset"/></returns>
        public Dataset ToDataset()
        {
            // An invalid module throws ModuleValidationException before any element is built.
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }


        /// <summary>
        /// Validates the module
        /// </summary>
        /// <exception cref="ModuleValidationException">Thrown if the module is not valid</exception>
        /// <remarks>If the module is not valid the exception's ValidationErrors property holds a list of descriptions of the validation failures.</remarks>
        public void ValidateModule()
        {
            List<String> aValidationErrors;
            if (!ValidateModule(out aValidationErrors)) { var ex = new ModuleValidationException(aValidationErrors); throw ex; }
        }

        /// <summary>
        /// Validate the module
        /// </summary>
        /// <param name="theValidationErrors">List of descriptions of validation failures</param>
        /// <returns>Result</returns>
        public Boolean ValidateModule(out List<String> theValidationErrors)
        {
            theValidationErrors = new List<String>();

            // The name and issuer must each be non-null and non-empty. Both failures are reported
            // together.
            if (ImplantTemplateGroupName == null || ImplantTemplateGroupName.IsEmpty)
            {
                theValidationErrors.Add("ImplantTemplateGroupName has not been set");
            }
            if (ImplantTemplateGroupIssuer == null || ImplantTemplateGroupIssuer.IsEmpty)
            {
                theValidationErrors.Add("ImplantTemplateGroupIssuer has not been set");;
            }

            return theValidationErrors.Count == 0;
        }

        #endregion
    }
}
