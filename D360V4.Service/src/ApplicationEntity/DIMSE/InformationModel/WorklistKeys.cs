/*
 * Carries the keys of a worklist query or response, from patient identity and physician names to a
 * scheduled procedure step sequence, and converts them to and from a Dataset. Every property has a
 * public setter, so values can be changed after construction and are only checked when ToDataset
 * calls ValidateModule. Validation requires a name, an ID and exactly one scheduled procedure step
 * item. The writer then emits each non-null attribute and wraps that single item, through its own
 * ToDataset, in a one-item sequence element.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.ApplicationEntity.DIMSE.InformationModel
{
    public class WorklistKeys
    {
        #region Public member variables

        /// <summary>
        /// Tag strings are passed to DataElementTag for reading and writing.
        /// TAG_SpecificCharacterSet is used only when writing in this class.
        /// </summary>
        public const string TAG_SpecificCharacterSet = "0008,0005";
        public const string TAG_AccessionNumber = "0008,0050";
        public const string TAG_PatientsName = "0010,0010";
        public const string TAG_PatientsID = "0010,0020";
        public const string TAG_PatientsBirthDate = "0010,0030";
        public const string TAG_PatientsSex = "0010,0040";
        public const string TAG_ReferringPhysicianName = "0008,0090";
        public const string TAG_AdmissionID = "0038,0010";
        public const string TAG_RequestingPhysician = "0032,1032";
        public const string TAG_RequestedProcedureID = "0040,1001";
        public const string TAG_RequestedProcedurePriority = "0040,1003";
        public const string TAG_ScheduledProcedureStepSequence = "0040,0100";

        #endregion

        #region Private member variables

        private CS _SpecificCharacterSet;
        private SH _AccessionNumber;
        private PN _PatientsName;
        private LO _PatientsID;
        private DA _PatientsBirthDate;
        private CS _PatientsSex;
        private PN _ReferringPhysicianName;
        private LO _AdmissionID;
        private PN _RequestingPhysician;
        private SH _RequestedProcedureID;
        private SH _RequestedProcedurePriority;
        /// <summary>
        /// Kept as a list so that a dataset with several items can be read back, although
        /// ValidateModule accepts only a list of exactly one item.
        /// </summary>
        private List<ScheduledProcedureStepItem> _ScheduledProcedureStepSequence;

        #endregion

        #region Public properties

        /// <summary>
        /// Setters store the reference as given, with no checks. Validation is deferred to
        /// ValidateModule.
        /// </summary>
        public CS SpecificCharacterSet { get { return _SpecificCharacterSet; } set { _SpecificCharacterSet = value; } }
        public SH AccessionNumber { get { return _AccessionNumber; } set { _AccessionNumber = value; } }
        public PN PatientsName { get { return _PatientsName; } set { _PatientsName = value; } }
        public LO PatientsID { get { return _PatientsID; } set { _PatientsID = value; } }
        public DA PatientsBirthDate { get { return _PatientsBirthDate; } set { _PatientsBirthDate = value; } }
        public CS PatientsSex { get { return _PatientsSex; } set { _PatientsSex = value; } }
        public PN ReferringPhysicianName { get { return _ReferringPhysicianName; } set { _ReferringPhysicianName = value; } }
        public LO AdmissionID { get { return _AdmissionID; } set { _AdmissionID = value; } }
        public PN RequestingPhysician { get { return _RequestingPhysician; } set { _RequestingPhysician = value; } }
        public SH RequestedProcedureID { get { return _RequestedProcedureID; } set { _RequestedProcedureID = value; } }
        public SH RequestedProcedurePriority { get { return _RequestedProcedurePriority; } set { _RequestedProcedurePriority = value; } }
        public List<ScheduledProcedureStepItem> ScheduledProcedureStepSequence { get { return _ScheduledProcedureStepSequence; } set { _ScheduledProcedureStepSequence = value; } }

        #endregion

        #region Constructors

        /// <summary>
        /// The encoding string is used twice: it is stored as the SpecificCharacterSet value and
        /// passed to the PN and LO constructors for the name and ID. A null encoding leaves
        /// SpecificCharacterSet null, so no character set element is written, while the name and ID
        /// are still built with that null passed through. The step item is placed in a new
        /// one-element list.
        /// </summary>
        public WorklistKeys(string thePatientsName, string thePatientId,
            ScheduledProcedureStepItem theScheduledProcedureStep, string theEncoding)
        {
            _SpecificCharacterSet = (theEncoding != null ? new CS(theEncoding) : null);
            _PatientsName = (thePatientsName != null ? new PN(thePatientsName, theEncoding) : null);
            _PatientsID = (thePatientId != null ? new LO(thePatientId, theEncoding) : null);
            _ScheduledProcedureStepSequence = new List<ScheduledProcedureStepItem>{theScheduledProcedureStep};
        }

        /// <summary>
        /// Works like the four-argument constructor but without an encoding. SpecificCharacterSet
        /// and all other attributes stay null, and the name and ID are built with their
        /// single-argument constructors.
        /// </summary>
        public WorklistKeys(string thePatientsName, string thePatientId, ScheduledProcedureStepItem theScheduledProcedureStep)
        {
            _PatientsName = (thePatientsName != null ? new PN(thePatientsName) : null);
            _PatientsID = (thePatientId != null ? new LO(thePatientId) : null);
            _ScheduledProcedureStepSequence = new List<ScheduledProcedureStepItem> { theScheduledProcedureStep };
        }

        /// <summary>
        /// Fills the fields from an existing dataset without validating. theDataset must not be
        /// null.
        /// </summary>
        public WorklistKeys(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each attribute below is read with the getter that matches its value representation.
        /// SpecificCharacterSet is not read here, so it stays null for instances built from a
        /// dataset until a caller sets it.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _AccessionNumber = theDataset.GetDataElementSHValue(
                new DataElementTag(TAG_AccessionNumber));
            _PatientsName = theDataset.GetDataElementPNValue(
                new DataElementTag(TAG_PatientsName));
            _PatientsID= theDataset.GetDataElementLOValue(
                new DataElementTag(TAG_PatientsID));
            _PatientsBirthDate = theDataset.GetDataElementDAValue(
                new DataElementTag(TAG_PatientsBirthDate));
            _PatientsSex = theDataset.GetDataElementCSValue(
                new DataElementTag(TAG_PatientsSex));
            _ReferringPhysicianName = theDataset.GetDataElementPNValue(
                new DataElementTag(TAG_ReferringPhysicianName));
            _AdmissionID = theDataset.GetDataElementLOValue(
                new DataElementTag(TAG_AdmissionID));
            _RequestingPhysician = theDataset.GetDataElementPNValue(
                new DataElementTag(TAG_RequestingPhysician));
            _RequestedProcedureID = theDataset.GetDataElementSHValue(
                new DataElementTag(TAG_RequestedProcedureID));
            _RequestedProcedurePriority = theDataset.GetDataElementSHValue(
                new DataElementTag(TAG_RequestedProcedurePriority));

            // The list is built only when the sequence element exists. Otherwise the field stays
            // null and ValidateModule reports the sequence as not set. Each item's nested Dataset
            // becomes one ScheduledProcedureStepItem, in order, so a sequence of two items gives
            // Count 2, which validation then rejects.
            var aScheduledProcedureStepSequenceDataElement =
                theDataset.GetDataElement(new DataElementTag(TAG_ScheduledProcedureStepSequence));
            if (aScheduledProcedureStepSequenceDataElement != null)
            {
                _ScheduledProcedureStepSequence = new List<ScheduledProcedureStepItem>();
                foreach (var aSequenceItem in aScheduledProcedureStepSequenceDataElement.ItemSequenceField)
                {
                    _ScheduledProcedureStepSequence.Add(
                        new ScheduledProcedureStepItem(aSequenceItem.Dataset));
                }
            }
        }

        /// <summary>
        /// Adds each non-null attribute under its tag in the order written here, then the sequence.
        /// No validation happens here, so callers reach this only through ToDataset.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            var aDataset = new Dataset();

            if (SpecificCharacterSet != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_SpecificCharacterSet),
                    SpecificCharacterSet));
            }

            if (AccessionNumber != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AccessionNumber),
                    AccessionNumber));
            }

            if (PatientsName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsName),
                    PatientsName));
            }

            if (PatientsID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsID),
                    PatientsID));
            }

            if (ReferringPhysicianName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ReferringPhysicianName),
                    ReferringPhysicianName));
            }

            if (PatientsBirthDate != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthDate),
                    PatientsBirthDate));
            }

            if (PatientsSex != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsSex),
                    PatientsSex));
            }

            if (AdmissionID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AdmissionID),
                    AdmissionID));
            }

            if (RequestingPhysician != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestingPhysician),
                    RequestingPhysician));
            }

            if (RequestedProcedureID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedProcedureID),
                    RequestedProcedureID));
            }

            if (RequestedProcedurePriority != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedProcedurePriority),
                    RequestedProcedurePriority));
            }

            // Writes the sequence only when the list holds exactly one item, which is the same
            // condition ValidateModule enforces. That item is serialized through its own ToDataset
            // and wrapped as the sole SequenceItem of the sequence element.
            if (ScheduledProcedureStepSequence != null && ScheduledProcedureStepSequence.Count == 1)
            {
                aDataset.AddDataElement(new DataElement(
                    new DataElementTag(TAG_ScheduledProcedureStepSequence),
                    new List<SequenceItem> {new SequenceItem(ScheduledProcedureStepSequence[0].ToDataset())}));
            }

            return aDataset;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Validates first, so a missing name, ID or single step item throws
        /// ModuleValidationException before any dataset is built.
        /// </summary>
        public Dataset ToDataset()
        {
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Delegates to the out overload and throws ModuleValidationException with the collected
        /// messages when it returns false.
        /// </summary>
        public void ValidateModule()
        {
            List<string> aValidationErrors;
            if (!ValidateModule(out aValidationErrors))
            {
                throw new ModuleValidationException(aValidationErrors);
            }
        }

        /// <summary>
        /// Gathers all problems and returns true only if none were found. Only the name, ID and
        /// step sequence are checked here. The sequence check treats null and any count other than
        /// one alike, so an empty list and a two-item list get the same message. Example: a null ID
        /// and an empty sequence give two messages and false.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (PatientsName == null)
            {
                theValidationErrors.Add("PatientsName has not been set");
            }
            if (PatientsID== null)
            {
                theValidationErrors.Add("PatientsID has not been set");
            }
            if (ScheduledProcedureStepSequence == null || ScheduledProcedureStepSequence.Count != 1)
            {
                theValidationErrors.Add("ScheduledProcedureStepSequence has not been set with a single Item");
            }
            if (PatientsName != null && PatientsName.VM!=1)
            {
                theValidationErrors.Add("PatientsName value multiplicity shall be equal to 1");
            }
            if (PatientsID != null && PatientsID.VM != 1)
            {
                theValidationErrors.Add("PatientsID value multiplicity shall be equal to 1");
            }
            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
