/*
 * Holds the implant assembly template name, manufacturer and procedure type codes, and converts
 * them to and from a Dataset. One constructor takes plain strings and a CodeItem list. The other
 * pulls the three attributes out of an existing Dataset by tag. ToDataset runs ValidateModule
 * first, so a module missing the name, the manufacturer or at least one procedure code throws
 * ModuleValidationException instead of producing a partial Dataset. The overload that returns the
 * error list runs the same checks without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
namespace D360V4.Service.Modules
{
    /// <summary>
    /// Implant Assembly Template Module
    /// </summary>
    /// <remarks>
    /// Module describing the DICOM implant assembly elements
    /// </remarks>
    public class ImplantAssemblyTemplateModule
    {
        #region Constants    
        public const String TAG_ImplantAssemblyTemplateName = "0076,0001";
        public const String TAG_Manufacturer = "0008,0070";
        public const String TAG_ProcedureTypeCodeSequence = "0076,0020";
        #endregion        
        #region Public Properties    
        public LO ImplantAssemblyTemplateName
        {
            get { return _ImplantAssemblyTemplateName; }
        }

        public LO Manufacturer
        {
            get { return _Manufacturer; }
        }

        public List<CodeItem> ProcedureTypeCodeSequence
        {
            get { return _ProcedureTypeCodeSequence; }
        }

        #endregion

        #region Private Variables

        private LO _ImplantAssemblyTemplateName;
        private LO _Manufacturer;
        private List<CodeItem> _ProcedureTypeCodeSequence;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for a new Implant Assembly Template Module
        /// </summary>
        public ImplantAssemblyTemplateModule(String theImplantAssemblyTemplateName, String theManufacturer, List<CodeItem> theProcedureTypeCodeSequence)
        {
            // Null strings stay null rather than becoming empty LO values, so validation reports
            // them as not set and the writer skips them.
            _Manufacturer = theManufacturer != null ? new LO(theManufacturer) : null;
            _ImplantAssemblyTemplateName = theImplantAssemblyTemplateName != null ? new LO(theImplantAssemblyTemplateName) : null;
            // The caller's list is kept by reference, not copied. Items added to it afterwards, or
            // through the ProcedureTypeCodeSequence property, change what ToDataset writes and
            // what validation sees.
            _ProcedureTypeCodeSequence = theProcedureTypeCodeSequence;
        }

        /// <summary>
        ///  Constructor for a new Implant Assembly Template Module to be read from Dataset
        /// </summary>
        /// <param name="theDataset">Dataset</param>
        public ImplantAssemblyTemplateModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private Methods

        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _Manufacturer = theDataset.GetDataElementLOValue(new DataElementTag(TAG_Manufacturer));
            _ImplantAssemblyTemplateName = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ImplantAssemblyTemplateName));

            // The sequence is fetched as a whole element so its items can be walked. Each item's
            // nested Dataset becomes one CodeItem, in item order.
            DataElement aProcedureTypeCodeSequenceSequence = theDataset.GetDataElement(new DataElementTag(TAG_ProcedureTypeCodeSequence));
            // When the tag is absent the field stays null; when it is present with no items it
            // becomes an empty list. In both cases ValidateModule later reports the missing
            // procedure code.
            if (aProcedureTypeCodeSequenceSequence != null)
            {
                _ProcedureTypeCodeSequence = new List<CodeItem>();
                foreach (SequenceItem aSequenceItem in aProcedureTypeCodeSequenceSequence.ItemSequenceField)
                {
                    _ProcedureTypeCodeSequence.Add(new CodeItem(aSequenceItem.Dataset));
                }
            }
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();
            if (Manufacturer != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Manufacturer), Manufacturer));
            }
            if (ImplantAssemblyTemplateName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ImplantAssemblyTemplateName), ImplantAssemblyTemplateName));
            }
            // Each CodeItem is turned into its own Dataset and wrapped as one SequenceItem,
            // keeping list order, so the Dataset constructor can rebuild one CodeItem per item.
            if (ProcedureTypeCodeSequence != null)
            {
                List<SequenceItem> aSequenceItems = new List<SequenceItem>();
                foreach (CodeItem aCodeItem in ProcedureTypeCodeSequence)
                {
                    aSequenceItems.Add(new SequenceItem(aCodeItem.ToDataset()));
                }
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ProcedureTypeCodeSequence), aSequenceItems));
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
            // Validation runs before any element is built, so an invalid module throws and no
            // Dataset is returned.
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

            // IsEmpty catches a non-null value with no content, so both a null name and an empty
            // name are reported as not set.
            if (ImplantAssemblyTemplateName == null || ImplantAssemblyTemplateName.IsEmpty)
            {
                theValidationErrors.Add("ImplantAssemblyTemplateName has not been set");
            }
            if (Manufacturer == null || Manufacturer.IsEmpty)
            {
                theValidationErrors.Add("Manufacturer has not been set");;
            }
            
            // The three checks run independently, so a module missing everything returns three
            // messages, not just the first. For example, a module read from a Dataset holding only
            // the manufacturer yields two errors.
            if (ProcedureTypeCodeSequence == null || ProcedureTypeCodeSequence.Count == 0)
            {
                theValidationErrors.Add("ConceptNameCodeSequence has not been set with at least on Item");;
            }
            return theValidationErrors.Count == 0;
        }
        #endregion
    }
}
