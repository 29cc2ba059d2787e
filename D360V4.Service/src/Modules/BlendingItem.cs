/*
 * Holds a blending item's position, study instance UID and presentation state relationship macro,
 * built from strings or read from a Dataset, and written back with ToDataset. ToDataset first runs
 * ValidateModule, which throws ModuleValidationException if the position or UID is missing, or if
 * the position is not a BlendingPositions name. It then writes this item's two elements and
 * appends every element of the macro's own dataset. Reading and writing use the same tag
 * constants, so a dataset that is read in is written out under the same tags.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// Blending item
    /// </summary>
    public class BlendingItem
    {
        private CS _BlendingPosition;
        private UI _StudyInstanceUID;
        private PresentationStateRelationshipMacro _PresentationStateRelationshipMacro;

        public const string TAG_BlendingPosition = "0070,0405";
        public const string TAG_StudyInstanceUID = "0020,000D";
        public const string TAG_ReferencedImageSequence = "0008,1140";

        /// <summary>
        /// Validation matches the position text against these member names exactly, so
        /// "SUPERIMPOSED" passes while "superimposed" or "BLENDED" fails.
        /// </summary>
        public enum BlendingPositions { SUPERIMPOSED , UNDERLYING };

        public CS BlendingPosition
        {
            get { return _BlendingPosition; }
        }
        public UI StudyInstanceUID
        {
            get { return _StudyInstanceUID; }
        }
        public PresentationStateRelationshipMacro PresentationStateRelationshipMacro
        {
            get { return _PresentationStateRelationshipMacro; }
        }

        /// <summary>
        /// A null string leaves the matching field null rather than wrapping it, and ValidateModule
        /// then reports that field as not set. The macro is stored as given and validation does not
        /// check it, so ToDataset needs it to be non-null.
        /// </summary>
        public BlendingItem(string theBlendingPosition,
                            string theStudyInstanceUID,
                            PresentationStateRelationshipMacro thePresentationStateRelationshipMacro)
        {          
            _BlendingPosition = theBlendingPosition != null ? new CS(theBlendingPosition) : null;
            _StudyInstanceUID = theStudyInstanceUID != null ? new UI(theStudyInstanceUID) : null;
            _PresentationStateRelationshipMacro = thePresentationStateRelationshipMacro;
        }

        public BlendingItem(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #region Private methods
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _BlendingPosition = theDataset.GetDataElementCSValue(new DataElementTag(TAG_BlendingPosition));
            _StudyInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_StudyInstanceUID));
            // The macro reads its own attributes from the same dataset, so one flat dataset
            // supplies both this item's elements and the macro's.
            _PresentationStateRelationshipMacro = new PresentationStateRelationshipMacro(theDataset);
        }

        private Dataset GetDatasetFromModuleAttributes()
        {
            Dataset aDataset = new Dataset();

            // Null fields are skipped so that only set attributes are written. When reached
            // through ToDataset, validation has already made both fields non-null.
            if (BlendingPosition != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_BlendingPosition), BlendingPosition));
            }
            if (StudyInstanceUID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_StudyInstanceUID), StudyInstanceUID));
            }
            return aDataset;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Calling GetDatasetFromModuleAttributes directly would write whatever happens to be set.
        /// This method puts validation in front of it.
        /// </summary>
        public Dataset ToDataset()
        {
            ValidateModule();

            Dataset aDataset = GetDatasetFromModuleAttributes();

            // The macro's elements are added after this item's two elements, which flattens both
            // into one dataset.
            foreach (DataElement anElement in _PresentationStateRelationshipMacro.ToDataset().DataElements)
            {
                aDataset.AddDataElement(anElement);
            }

            return aDataset;            
        }

        public void ValidateModule()
        {
            List<string> theValidationErrors = null;
            if (ValidateModule(out theValidationErrors) == false)
            {
                throw new ModuleValidationException(theValidationErrors);
            }
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so callers get the full list.
        /// It returns true only when the list is empty.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();

            if (BlendingPosition == null || BlendingPosition.IsEmpty)
            {
                theValidationErrors.Add("BlendingPosition has not been set");
            }
            if (StudyInstanceUID == null || StudyInstanceUID.IsEmpty)
            {
                theValidationErrors.Add("StudyInstanceUID has not been set");
            }

            // This check is skipped for null, so a missing position yields one message, not two.
            // An empty but non-null position is still matched against the enum names.
            if (BlendingPosition != null && !Enum.IsDefined(typeof(BlendingItem.BlendingPositions), BlendingPosition.ToString()))
            {
                theValidationErrors.Add("BlendingPosition invalid value");
            }
           
            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
