using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
 
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Interfice object for AttributesModuleTemplate aka (Generic Implant template).
    /// </summary>
    public class GenericImplantTemplateModule
    {   
        /// <summary>
        /// Element tag for Manufacturer (LO).
        /// </summary>
        public const string TAG_Manufacturer = "0008,0070";

        /// <summary>
        /// Element tag for ImplantName (LO).
        /// </summary>
        public const string TAG_ImplantName = "0022,1095";

        /// <summary>
        /// Element tag for ImplantSize (LO).
        /// </summary>
        public const string TAG_ImplantSize = "0068,6210";

        /// <summary>
        /// Element tag for ImplantPartNumber (LO).
        /// </summary>
        public const string TAG_ImplantPartNumber = "0022,1097";

        private LO _Manufacturer;
        private LO _ImplantName;
        private LO _ImplantSize;
        private LO _ImplantPartNumber;

        /// <summary>
        /// Gets the IVR object for ManufacturerField.
        /// </summary>
        public LO Manufacturer => _Manufacturer as LO;

        /// <summary>
        /// Gets the IVR object for ImplantNameField.
        /// </summary>
        public LO ImplantName => _ImplantName as LO;

        /// <summary>
        /// Gets the IVR object for ImplantSizeField.
        /// </summary>
        public LO ImplantSize => _ImplantSize as LO;

        /// <summary>
        /// Gets the IVR object for ImplantPartNumberField.
        /// </summary>
        public LO ImplantPartNumber => _ImplantPartNumber as LO;

        /// <summary>
        /// Constructor which sets all fields.
        /// </summary>		
        /// 
        /// <param name="theManufacturer">When supplied sets the Manufacturer, otherwise null</param>
        /// 
        /// <param name="theImplantName">When supplied sets the ImplantName, otherwise null</param>
        /// 
        /// <param name="theImplantPartNumber">When supplied sets the ImplantPartNumber, otherwise null</param>
        public GenericImplantTemplateModule(
            string theManufacturer, 
            string theImplantName, 
            string theImplantPartNumber)
        { 
 			// A null argument leaves the field null, so the element is left out of the dataset and
 			// validation reports it. An empty string still builds an LO, which validation then
 			// rejects through IsEmpty.
 			_Manufacturer = theManufacturer != null ? new LO(theManufacturer) : null;
            _ImplantName = theImplantName != null ? new LO(theImplantName) : null;
            // ImplantSize has no constructor parameter. It only gets a value when the module is
            // read from a dataset.
            _ImplantSize = null;
            _ImplantPartNumber = theImplantPartNumber != null ? new LO(theImplantPartNumber) : null;
        }
     
        /// <summary>
        /// Constructor which takes a Dataset to load values from.
        /// </summary>
        /// <param name="theDataset">A Dataset to load element values from.</param>
        /// 
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// 
        /// <exception cref="Core.Exceptions.InvalidVRStateException">Thrown if one of the instantiated VR objects does (not) have the correct state.</exception>
        public GenericImplantTemplateModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }
        
        /// <summary>
        /// Reads values from an Dataset into this object.
        /// <exception cref="Core.Exceptions.TagNotFoundException">Thrown if an Element expected is not found in the Dataset.</exception>
        /// </summary>
        /// <param name="theDataset">The Dataset to load values from</param>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // Each field is replaced with whatever the lookup returns. Per the lookup's contract,
            // a missing tag throws TagNotFoundException, so loading fails instead of leaving that
            // field null.
            _Manufacturer = theDataset.GetDataElementLOValue(new DataElementTag(TAG_Manufacturer));
            _ImplantName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantName));
            _ImplantSize = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantSize));
            _ImplantPartNumber = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantPartNumber));
        }

        /// <summary>
        /// Gets a Dataset of all contained field values.
        /// </summary>
        /// <returns>Dataset of content values in this object.</returns>
        private Dataset GetDatasetFromModuleAttributes()
        {
            // Null fields are skipped, so the output holds only values that were set. A non-null
            // value that is empty is still written.
            var ds = new Dataset();
            if (Manufacturer != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_Manufacturer), Manufacturer as IVR));
            }
            
            if (ImplantName != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantName), ImplantName as IVR));
            }
            
            if (ImplantSize != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantSize), ImplantSize as IVR));
            }
            
            if (ImplantPartNumber != null)
            {
                ds.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantPartNumber), ImplantPartNumber as IVR));
            }

            return ds;
        }

        /// <summary>
        /// Gets a Dataset of contained elements asserted with the module being valid first.
        /// </summary>
        /// <returns>Dataset of contained field values in this object</returns>
        /// 
        /// <exception cref="ModuleValidationException">Thrown if the validation for the module fails.
        /// </exception>
        public Dataset ToDataset()
        {
            // Validation runs first, so a module missing a required value throws instead of
            // producing a partial dataset.
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Validates the Module upon call.
        /// </summary>
        /// <exception cref="ModuleValidationException">Thrown if the validation for the module fails</exception>
        public void ValidateModule()
        {
            // All collected messages travel in the single exception, not just the first one found.
            if (! ValidateModule(out List<string> validationErrors))
            {
                throw new ModuleValidationException(validationErrors);
            }
        }
        
        /// <summary>
        /// Validates the internal representation of the Dataset.
        /// </summary>
        /// <param name="theValidationErrors">When returning false, this parameter will hold the validation messages.
        ///
        /// </param>
        /// <returns>True if the validation succeeds, False otherwise.</returns>
		public bool ValidateModule(out List<string> theValidationErrors)
        {
            // Every check runs before returning, so the caller sees all missing values at once.
            // ImplantSize is not checked, so a module without it passes.
            theValidationErrors = new List<string>();
            
            
            // Null and empty both count as not set.
            if (Manufacturer == null || Manufacturer.IsEmpty)
            {
                theValidationErrors.Add("Manufacturer has not been set");
            }
            
            
            if (ImplantName == null || ImplantName.IsEmpty)
            {
                theValidationErrors.Add("ImplantName has not been set");
            }
                       
            if (ImplantPartNumber == null || ImplantPartNumber.IsEmpty)
            {
                theValidationErrors.Add("ImplantPartNumber has not been set");
            }

            // A fresh list is created on each call. An empty list is what makes the result true.
            return theValidationErrors.Count == 0;
        }
    }
}
