/*
 * Holds the patient-level attributes of a query identifier as typed value-representation objects
 * and converts them to and from a Dataset. Values come either from the two-string constructor,
 * which fills only the name and ID, or from the Dataset constructor, which reads every tag listed
 * below. The properties have getters only, so an instance's contents are fixed once it is built.
 * ToDataset first runs ValidateModule, which throws when the name or ID is missing or a checked
 * attribute holds more than one value, and only then copies each non-null field into a new Dataset
 * under its tag.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.ApplicationEntity.DIMSE.InformationModel
{
    public class PatientLevelKeys
    {
        #region Public member variables

        /// <summary>
        /// Each tag is a group,element string handed to DataElementTag both when reading in
        /// ReadModuleAttributesFromDataset and when writing in GetDatasetFromModuleAttributes, so
        /// changing a constant changes both directions at once.
        /// </summary>
        public const string TAG_PatientsName = "0010,0010";
        public const string TAG_PatientID = "0010,0020";
        public const string TAG_IssuerOfPatientId = "0010,0021";
        public const string TAG_PatientsBirthDate = "0010,0030";
        public const string TAG_PatientsBirthTime = "0010,0032";
        public const string TAG_PatientsSex = "0010,0040";
        public const string TAG_OtherPatientIds = "0010,1000";
        public const string TAG_OtherPatientNames = "0010,1001";
        public const string TAG_EthnicGroup = "0010,2160";
        public const string TAG_PatientsComments = "0010,4000";
        public const string TAG_NumberOfPatientRelatedStudies = "0020,1200";
        public const string TAG_NumberOfPatientRelatedSeries = "0020,1202";
        public const string TAG_NumberOfPatientRelatedInstances = "0020,1204";

        #endregion

        #region Private member variables

        /// <summary>
        /// A null field means the attribute is not set: GetDatasetFromModuleAttributes leaves that
        /// element out, and for the name and ID ValidateModule reports it as missing.
        /// </summary>
        private PN _PatientsName;
        private LO _PatientID;
        private LO _IssuerOfPatientId;
        private DA _PatientsBirthDate;
        private TM _PatientsBirthTime;
        private CS _PatientsSex;
        private LO _OtherPatientIds;
        private PN _OtherPatientNames;
        private SH _EthnicGroup;
        private LT _PatientsComments;
        private IS _NumberOfPatientRelatedStudies;
        private IS _NumberOfPatientRelatedSeries;
        private IS _NumberOfPatientRelatedInstances;

        #endregion

        #region Public properties

        /// <summary>
        /// No setters exist, so fields can only be assigned by the constructors, and the values
        /// checked in ToDataset are the ones supplied when the instance was made.
        /// </summary>
        public PN PatientsName { get { return _PatientsName; } }
        public LO PatientID { get { return _PatientID; } }
        public LO IssuerOfPatientId { get { return _IssuerOfPatientId; } }
        public DA PatientsBirthDate { get { return _PatientsBirthDate; } }
        public TM PatientsBirthTime { get { return _PatientsBirthTime; } }
        public CS PatientsSex { get { return _PatientsSex; } }
        public LO OtherPatientIds { get { return _OtherPatientIds; } }
        public PN OtherPatientNames { get { return _OtherPatientNames; } }
        public SH EthnicGroup { get { return _EthnicGroup; } }
        public LT PatientsComments { get { return _PatientsComments; } }
        public IS NumberOfPatientRelatedStudies { get { return _NumberOfPatientRelatedStudies; } }
        public IS NumberOfPatientRelatedSeries { get { return _NumberOfPatientRelatedSeries; } }
        public IS NumberOfPatientRelatedInstances { get { return _NumberOfPatientRelatedInstances; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the name as PN and the ID as LO, and a null argument leaves that field null, which
        /// ValidateModule later reports as not set. Every other attribute is null, so a dataset
        /// made from this instance carries at most these two elements. Example: a name string with
        /// a null ID gives a PN name and a null ID, and ToDataset then throws with "PatientID has
        /// not been set".
        /// </summary>
        public PatientLevelKeys(string thePatientsName, string thePatientID)
        {
            _PatientsName = (thePatientsName != null ? new PN(thePatientsName): null);
            _PatientID = (thePatientID != null ? new LO(thePatientID) : null);
            _IssuerOfPatientId = null;
            _PatientsBirthDate = null;
            _PatientsBirthTime = null;
            _PatientsSex = null;
            _OtherPatientIds = null;
            _OtherPatientNames = null;
            _EthnicGroup = null;
            _PatientsComments = null;
            _NumberOfPatientRelatedStudies = null;
            _NumberOfPatientRelatedSeries = null;
            _NumberOfPatientRelatedInstances = null;
        }

        /// <summary>
        /// No validation runs here, so an incomplete dataset still yields an instance and the
        /// problem only surfaces at ToDataset or ValidateModule. theDataset must not be null, since
        /// its methods are called directly.
        /// </summary>
        public PatientLevelKeys(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each attribute is read with the Dataset getter that matches its value representation
        /// (PN, LO, DA, TM, CS, SH, LT, IS), and a new DataElementTag is built for each lookup.
        /// Every field takes whatever that getter returns for its tag.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            _PatientsName = theDataset.GetDataElementPNValue(
                new DataElementTag(TAG_PatientsName));
            _PatientID= theDataset.GetDataElementLOValue(
                new DataElementTag(TAG_PatientID));

            _IssuerOfPatientId = theDataset.GetDataElementLOValue(
                new DataElementTag(TAG_IssuerOfPatientId));
            _PatientsBirthDate = theDataset.GetDataElementDAValue(
                new DataElementTag(TAG_PatientsBirthDate));
            _PatientsBirthTime = theDataset.GetDataElementTMValue(
                new DataElementTag(TAG_PatientsBirthTime));
            _PatientsSex = theDataset.GetDataElementCSValue(
                new DataElementTag(TAG_PatientsSex));
            _OtherPatientIds = theDataset.GetDataElementLOValue(
                new DataElementTag(TAG_OtherPatientIds));
            _OtherPatientNames = theDataset.GetDataElementPNValue(
                new DataElementTag(TAG_OtherPatientNames));
            _EthnicGroup = theDataset.GetDataElementSHValue(
                new DataElementTag(TAG_EthnicGroup));
            _PatientsComments = theDataset.GetDataElementLTValue(
                new DataElementTag(TAG_PatientsComments));
            _NumberOfPatientRelatedStudies = theDataset.GetDataElementISValue(
                new DataElementTag(TAG_NumberOfPatientRelatedStudies));
            _NumberOfPatientRelatedSeries = theDataset.GetDataElementISValue(
                new DataElementTag(TAG_NumberOfPatientRelatedSeries));
            _NumberOfPatientRelatedInstances = theDataset.GetDataElementISValue(
                new DataElementTag(TAG_NumberOfPatientRelatedInstances));
        }

        /// <summary>
        /// Builds a fresh Dataset holding only the attributes whose fields are non-null, each
        /// wrapped in a DataElement under its tag constant. Nothing is validated here, which is why
        /// the public path goes through ToDataset. For an instance made with both a name and an ID,
        /// two elements are added.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            var aDataset = new Dataset();

            if (PatientsName != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsName),
                    PatientsName));
            }

            if (PatientID != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientID),
                    PatientID));
            }

            if (IssuerOfPatientId != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_IssuerOfPatientId),
                    IssuerOfPatientId));
            }

            if (PatientsBirthDate != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthDate),
                    PatientsBirthDate));
            }

            if (PatientsBirthTime != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthTime),
                    PatientsBirthTime));
            }

            if (PatientsSex != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsSex),
                    PatientsSex));
            }

            if (OtherPatientIds != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OtherPatientIds),
                    OtherPatientIds));
            }

            if (OtherPatientNames != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OtherPatientNames),
                    OtherPatientNames));
            }

            if (EthnicGroup != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_EthnicGroup),
                    EthnicGroup));
            }

            if (PatientsComments != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsComments),
                    PatientsComments));
            }

            if (NumberOfPatientRelatedStudies != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedStudies),
                    NumberOfPatientRelatedStudies));
            }

            if (NumberOfPatientRelatedSeries != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedSeries),
                    NumberOfPatientRelatedSeries));
            }

            if (NumberOfPatientRelatedInstances != null)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_NumberOfPatientRelatedInstances),
                    NumberOfPatientRelatedInstances));
            }
            return aDataset;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Validation has to come first: ValidateModule throws ModuleValidationException on any
        /// error, so no dataset is built from keys that lack a name or ID or that hold multi-valued
        /// attributes.
        /// </summary>
        public Dataset ToDataset()
        {
            ValidateModule();

            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Delegates to the out-parameter overload and raises ModuleValidationException carrying
        /// the full list of messages when that overload returns false. Otherwise it returns
        /// quietly.
        /// </summary>
        public void ValidateModule()
        {
            List<string> aValidationErrors = null;
            if (!ValidateModule(out aValidationErrors))
            {
                throw new ModuleValidationException(aValidationErrors);
            }
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, and returns true only when the
        /// list is empty. The list is non-null on return. Each multiplicity check is guarded by a
        /// null test, so a missing name or ID produces only the "not set" message, not a second
        /// one. Example: a name with two values and a null ID yield "PatientID has not been set"
        /// and then "PatientsName value multiplicity shall be equal to 1", and the method returns
        /// false.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            theValidationErrors = new List<string>();
            if (PatientsName == null)
            {
                theValidationErrors.Add("PatientsName has not been set");
            }
            if (PatientID == null)
            {
                theValidationErrors.Add("PatientID has not been set");
            }
            if (PatientsName != null && PatientsName.VM!=1)
            {
                theValidationErrors.Add("PatientsName value multiplicity shall be equal to 1");
            }
            if (PatientID != null && PatientID.VM != 1)
            {
                theValidationErrors.Add("PatientsID value multiplicity shall be equal to 1");
            }
            // Optional attributes have their multiplicity checked only when present.
            // OtherPatientIds and OtherPatientNames have no check in this method, so any
            // multiplicity passes for them.
            if (IssuerOfPatientId != null && IssuerOfPatientId.VM != 1)
            {
                theValidationErrors.Add("IssuerOfPatientId value multiplicity shall be equal to 1");
            }
            if (PatientsBirthDate != null && PatientsBirthDate.VM != 1)
            {
                theValidationErrors.Add("PatientsBirthDate value multiplicity shall be equal to 1");
            }
            if (PatientsBirthTime != null && PatientsBirthTime.VM != 1)
            {
                theValidationErrors.Add("PatientsBirthTime value multiplicity shall be equal to 1");
            }
            if (PatientsSex != null && PatientsSex.VM != 1)
            {
                theValidationErrors.Add("PatientsSex value multiplicity shall be equal to 1");
            }
            if (EthnicGroup != null && EthnicGroup.VM != 1)
            {
                theValidationErrors.Add("EthnicGroup value multiplicity shall be equal to 1");
            }
            if (PatientsComments != null && PatientsComments.VM != 1)
            {
                theValidationErrors.Add("PatientsComments value multiplicity shall be equal to 1");
            }
            if (NumberOfPatientRelatedStudies != null && NumberOfPatientRelatedStudies.VM != 1)
            {
                theValidationErrors.Add("NumberOfPatientRelatedStudies value multiplicity shall be equal to 1");
            }
            if (NumberOfPatientRelatedSeries != null && NumberOfPatientRelatedSeries.VM != 1)
            {
                theValidationErrors.Add("NumberOfPatientRelatedSeries value multiplicity shall be equal to 1");
            }
            if (NumberOfPatientRelatedInstances != null && NumberOfPatientRelatedInstances.VM != 1)
            {
                theValidationErrors.Add("NumberOfPatientRelatedInstances value multiplicity shall be equal to 1");
            }
            return (theValidationErrors.Count == 0);
        }
        #endregion
    }
}
