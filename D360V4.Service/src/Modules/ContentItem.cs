/*
 * Pairs a relationship type with a DocumentContentMacro that carries the value type and concept
 * name codes, built from strings and a CodeItem list or read from a Dataset. ToDataset validates
 * the relationship type, throwing ModuleValidationException if it is missing or not a
 * RelationshipTypes name. It then writes the type and appends every element of the macro's
 * dataset. This module's validation does not check the macro.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Content item
    /// </summary>
    public class ContentItem
    {
        private CS _RelationshipType;
        private DocumentContentMacro _DocumentContentMacro;


        /// <summary>
        /// Validation turns spaces in the stored text into underscores before matching these names.
        /// So both "HAS PROPERTIES" and "HAS_PROPERTIES" pass, while lowercase forms do not.
        /// </summary>
        public enum RelationshipTypes { CONTAINS, HAS_PROPERTIES, HAS_OBS_CONTEXT , HAS_ACQ_CONTEXT, INFERRED_FROM, SELECTED_FROM, HAS_CONCEPT_MOD };

        public const string TAG_RelationshipType = "0040,A010";

        public CS RelationshipType
        {
            get { return _RelationshipType; }
        }
        public DocumentContentMacro DocumentContentMacro
        {
            get { return _DocumentContentMacro; }
        }

        public ContentItem(string theRelationshipType,
                           string theValueType,
                           List<CodeItem> theConceptNameCodeSequence)
        {
            // A null relationship type leaves the field null. The value type and code list go to
            // the macro unchanged.
            _RelationshipType = theRelationshipType != null ? new CS(theRelationshipType) : null;
            _DocumentContentMacro = new DocumentContentMacro(theValueType, theConceptNameCodeSequence);          
        }

        public ContentItem(Dataset theDataset)
        {
            // The relationship type and the macro are both read from the same flat dataset, and
            // each picks out its own tags.
            ReadModuleAttributesFromDataset(theDataset);
            _DocumentContentMacro = new DocumentContentMacro(theDataset);
        }

        #region Private methods
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _RelationshipType = theDataset.GetDataElementCSValue(new DataElementTag(TAG_RelationshipType));
        }
        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            if (RelationshipType != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RelationshipType), RelationshipType));
            }

            // Both constructors assign a new macro, so it is non-null here. Its elements are added
            // after the relationship type.
            if (DocumentContentMacro != null)
            {
                foreach (DataElement anElement in DocumentContentMacro.ToDataset().DataElements)
                {
                    aDataset.AddDataElement(anElement);
                }
            }
            return aDataset;
        }
        #endregion


        #region Public methods
        public Dataset ToDataset()
        {
            ValidateModule();
            return GetDatasetFromModuleAttributes();
        }

        public void ValidateModule()
        {
            List<string> theValidationErrors = null;
            if (ValidateModule(out theValidationErrors) == false)
            {
                throw new ModuleValidationException(theValidationErrors);
            }
        }

        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            if (RelationshipType == null || RelationshipType.IsEmpty)
            {
                theValidationErrors.Add("RelationshipType has not been set");
            }
            // The null test keeps a missing type to one message. An empty but non-null type is
            // still matched against the names.
            if (RelationshipType != null && !Enum.IsDefined(typeof(ContentItem.RelationshipTypes), RelationshipType.ToString().Replace(" ", "_")))
            {
                theValidationErrors.Add("RelationshipType invalid value");
            }         
            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
