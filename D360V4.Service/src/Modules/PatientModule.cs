/*
 * Holds the fifteen patient attributes of a record, each as the record's own value type, and
 * converts them to and from a Dataset through the tag strings declared at the top. The
 * parameterless constructor starts with four empty required attributes, while the Dataset
 * constructor pulls every attribute through the matching typed getter. ToDataset writes back only
 * the attributes that are not null. ValidateModule checks presence, value multiplicity and the
 * allowed spellings of the coded attributes. Nothing here calls ValidateModule on its own, so
 * checking is up to the caller and can happen before or after conversion.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
    /// <summary>
    /// All attributes are public and mutable, and no setter checks anything, so a module can hold
    /// any mix of values. Errors surface only when ValidateModule is called, and ToDataset writes
    /// whatever is present, valid or not.
    /// </summary>
    public class PatientModule
    {
        /// <summary>
        /// Each tag string is passed to DataElementTag both when reading and when writing, so
        /// editing one constant changes the element read and the element written for that attribute
        /// together.
        /// </summary>
        public const string TAG_PatientsName = "0010,0010";
        public const string TAG_PatientID = "0010,0020";
        public const string TAG_PatientsBirthDate = "0010,0030";
        public const string TAG_PatientsSex = "0010,0040";
        public const string TAG_PatientsBirthTime = "0010,0032";
        public const string TAG_OtherPatientNames = "0010,1001";
        public const string TAG_EthnicGroup = "0010,2160";
        public const string TAG_PatientComments = "0010,4000";
        public const string TAG_PatientSpeciesDescription = "0010,2201";
        public const string TAG_PatientBreedDescription = "0010,2292";
        public const string TAG_ResponsiblePerson = "0010,2297";
        public const string TAG_ResponsiblePersonRole = "0010,2298";
        public const string TAG_ResponsibileOrganization = "0010,2299";
        public const string TAG_PatientIdentityRemoved = "0012,0062";
        public const string TAG_De_identificationMethod = "0012,0063";


        /// <summary>
        /// These names are used only as strings: ValidateModule passes the attribute's ToString
        /// result to Enum.IsDefined, so the numeric values of the members are never used.
        /// </summary>
        public enum PatientsSexValues
        {
            M,
            F,
            O
        }

        /// <summary>
        /// A PatientIdentityRemoved value passes the check in ValidateModule only when its string
        /// is exactly one of these two names.
        /// </summary>
        public enum PatientIdentityRemovedValues
        {
            YES,
            NO
        }
        /// <summary>
        /// A role is checked against these names only when one is set. A missing role is caught
        /// separately, and only if ResponsiblePerson is present.
        /// </summary>
        public enum ResponsiblePersonRoleValues
        {
            OWNER,
            PARENT,
            CHILD,
            SPOUSE,
            SIBLING,
            RELATIVE,
            GUARDIAN,
            CUSTODIAN,
            AGENT
        }

        /// <summary>
        /// Null in any of these fields means the attribute is absent. It is skipped by ToDataset
        /// and by the multiplicity and value checks, and it counts as missing only for the four
        /// required attributes and for the role.
        /// </summary>
        private PN _PatientsName;
        private LO _PatientID;
        private DA _PatientsBirthDate;
        private CS _PatientsSex;
        private TM _PatientsBirthTime;
        private PN _OtherPatientNames;
        private SH _EthnicGroup;
        private LT _PatientComments;
        private LO _PatientSpeciesDescription;
        private LO _PatientBreedDescription;
        private PN _ResponsiblePerson;
        private CS _ResponsiblePersonRole;
        private LO _ResponsibileOrganization;
        private CS _PatientIdentityRemoved;
        private LO _De_identificationMethod;

        /// <summary>
        /// Every setter stores the given reference as it is, so assigning null removes the
        /// attribute from ToDataset output; for a required attribute it also makes ValidateModule
        /// report it as required.
        /// </summary>
        public PN PatientsName
        {
            get
            {
                return _PatientsName;
            }
            set
            {
                _PatientsName = value;
            }
        }
        public LO PatientID
        {
            get
            {
                return _PatientID;
            }
            set
            {
                _PatientID = value;
            }
        }
        public DA PatientsBirthDate
        {
            get
            {
                return _PatientsBirthDate;
            }
            set
            {
                _PatientsBirthDate = value;
            }
        }
        public CS PatientsSex
        {
            get
            {
                return _PatientsSex;
            }
            set
            {
                _PatientsSex = value;
            }
        }
        public TM PatientsBirthTime
        {
            get
            {
                return _PatientsBirthTime;
            }
            set
            {
                _PatientsBirthTime = value;
            }
        }
        public PN OtherPatientNames
        {
            get
            {
                return _OtherPatientNames;
            }
            set
            {
                _OtherPatientNames = value;
            }
        }
        public SH EthnicGroup
        {
            get
            {
                return _EthnicGroup;
            }
            set
            {
                _EthnicGroup = value;
            }
        }
        public LT PatientComments
        {
            get
            {
                return _PatientComments;
            }
            set
            {
                _PatientComments = value;
            }
        }
        public LO PatientSpeciesDescription
        {
            get
            {
                return _PatientSpeciesDescription;
            }
            set
            {
                _PatientSpeciesDescription = value;
            }
        }
        public LO PatientBreedDescription
        {
            get
            {
                return _PatientBreedDescription;
            }
            set
            {
                _PatientBreedDescription = value;
            }
        }
        public PN ResponsiblePerson
        {
            get
            {
                return _ResponsiblePerson;
            }
            set
            {
                _ResponsiblePerson = value;
            }
        }
        public CS ResponsiblePersonRole
        {
            get
            {
                return _ResponsiblePersonRole;
            }
            set
            {
                _ResponsiblePersonRole = value;
            }
        }
        public LO ResponsibileOrganization
        {
            get
            {
                return _ResponsibileOrganization;
            }
            set
            {
                _ResponsibileOrganization = value;
            }
        }
        public CS PatientIdentityRemoved
        {
            get
            {
                return _PatientIdentityRemoved;
            }
            set
            {
                _PatientIdentityRemoved = value;
            }
        }
        public LO De_identificationMethod
        {
            get
            {
                return _De_identificationMethod;
            }
            set
            {
                _De_identificationMethod = value;
            }
        }

        /// <summary>
        /// Only the four attributes that ValidateModule treats as required get empty values here;
        /// every other attribute stays null, so ToDataset omits it until a caller sets it.
        /// </summary>
        public PatientModule()
        {
            // The required checks in ValidateModule test only for null, so these empty values
            // satisfy them, but the multiplicity checks still run against whatever VM an empty
            // value reports.
            _PatientsName = new PN();
            _PatientID = new LO();
            _PatientsBirthDate = new DA();
            _PatientsSex = new CS();
        }

        /// <summary>
        /// All fifteen attributes are taken from the record, so any attribute the record lacks is
        /// whatever the Dataset getter returns for a missing tag.
        /// </summary>
        public PatientModule(Dataset theDataset)
        {
            ReadModuleAttributesFromDataset(theDataset);
        }

        /// <summary>
        /// Every field is assigned, so calling this on a populated module would replace each
        /// earlier value. Each line pairs a tag constant with the getter for the field's own value
        /// type, one to one with the writes in GetDatasetFromModuleAttributes.
        /// </summary>
        private void ReadModuleAttributesFromDataset(Dataset theDataset)
        {
            // A new DataElementTag is built for each lookup from the constant string; no tag
            // object is shared between reads.
            _PatientsName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_PatientsName));
            _PatientID = theDataset.GetDataElementLOValue(new DataElementTag(TAG_PatientID));
            _PatientsBirthDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_PatientsBirthDate));
            _PatientsSex = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PatientsSex));
            _PatientsBirthTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_PatientsBirthTime));
            _OtherPatientNames = theDataset.GetDataElementPNValue(new DataElementTag(TAG_OtherPatientNames));
            _EthnicGroup = theDataset.GetDataElementSHValue(new DataElementTag(TAG_EthnicGroup));
            _PatientComments = theDataset.GetDataElementLTValue(new DataElementTag(TAG_PatientComments));
            _PatientSpeciesDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_PatientSpeciesDescription));
            _PatientBreedDescription = theDataset.GetDataElementLOValue(new DataElementTag(TAG_PatientBreedDescription));
            _ResponsiblePerson = theDataset.GetDataElementPNValue(new DataElementTag(TAG_ResponsiblePerson));
            _ResponsiblePersonRole = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ResponsiblePersonRole));
            _ResponsibileOrganization = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ResponsibileOrganization));
            _PatientIdentityRemoved = theDataset.GetDataElementCSValue(new DataElementTag(TAG_PatientIdentityRemoved));
            _De_identificationMethod = theDataset.GetDataElementLOValue(new DataElementTag(TAG_De_identificationMethod));
        }
        /// <summary>
        /// Builds a new Dataset with one element per non-null attribute, so a null attribute is
        /// left out of the record instead of being written as an empty element.
        /// </summary>
        private Dataset GetDatasetFromModuleAttributes()
        {
            // A new Dataset is created on every call, so two calls return two separate Dataset
            // objects built from the attributes as they stand at that moment.
            Dataset _dataset = new Dataset();
            // The checks go through the public properties, which here return the fields unchanged,
            // so the outcome is the same as testing the fields directly.
            if (PatientsName != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsName), PatientsName));
            }
            if (PatientID != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientID), PatientID));
            }
            if (PatientsBirthDate != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthDate), PatientsBirthDate));
            }
            if (PatientsSex != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsSex), PatientsSex));
            }
            if (PatientsBirthTime != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientsBirthTime), PatientsBirthTime));
            }
            if (OtherPatientNames != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_OtherPatientNames), OtherPatientNames));
            }
            if (EthnicGroup != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_EthnicGroup), EthnicGroup));
            }
            if (PatientComments != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientComments), PatientComments));
            }
            if (PatientSpeciesDescription != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientSpeciesDescription), PatientSpeciesDescription));
            }
            if (PatientBreedDescription != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientBreedDescription), PatientBreedDescription));
            }
            if (ResponsiblePerson != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ResponsiblePerson), ResponsiblePerson));
            }
            if (ResponsiblePersonRole != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ResponsiblePersonRole), ResponsiblePersonRole));
            }
            if (ResponsibileOrganization != null)
            {
                // TAG_ResponsibileOrganization and TAG_PatientBreedDescription hold different tag
                // strings, so when both attributes are set, each is added under its own tag.
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_ResponsibileOrganization), ResponsibileOrganization));
            }
            if (PatientIdentityRemoved != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_PatientIdentityRemoved), PatientIdentityRemoved));
            }
            if (De_identificationMethod != null)
            {
                _dataset.AddDataElement(new DataElement(new DataElementTag(TAG_De_identificationMethod), De_identificationMethod));
            }
            return _dataset;
        }
        /// <summary>
        /// No validation runs here. For example, a module from the parameterless constructor with
        /// nothing else set yields a Dataset with exactly four elements, the empty name, ID, birth
        /// date and sex values.
        /// </summary>
        public Dataset ToDataset()
        {
            return GetDatasetFromModuleAttributes();
        }

        /// <summary>
        /// Throws ModuleValidationException carrying every collected message, rather than stopping
        /// at the first failure.
        /// </summary>
        public void ValidateModule()
        {
            // The null start value is never read, because the out parameter of the overload below
            // is always assigned before it returns.
            List<string> _errors = null;
            // Only the overload below decides validity; this wrapper adds nothing but the throw.
            if (ValidateModule(out _errors) == false)
            {
                throw new ModuleValidationException(_errors);
            }
        }
        /// <summary>
        /// Collects every failed rule instead of stopping early, and returns true only when the
        /// list is empty; theValidationErrors is never null on return.
        /// </summary>
        public bool ValidateModule(out List<string> theValidationErrors)
        {
            // A new list is created on every call, so messages from an earlier validation never
            // carry over into this one.
            theValidationErrors = new List<string>();
            // The four required checks come first, so their messages lead the list. A null
            // attribute yields only its "is required" message, since every later check on it is
            // guarded by a null test.
            if (PatientsName == null)
            {
                theValidationErrors.Add("PatientsName is required");
            }
            if (PatientID == null)
            {
                theValidationErrors.Add("PatientID is required");
            }
            if (PatientsBirthDate == null)
            {
                theValidationErrors.Add("PatientsBirthDate is required");
            }
            if (PatientsSex == null)
            {
                theValidationErrors.Add("PatientsSex is required");
            }
            // A responsible person without a role is rejected, while a role with no person passes
            // this check.
            if (ResponsiblePerson != null && ResponsiblePersonRole == null)
            {
                theValidationErrors.Add("ResponsiblePersonRole is required if ResponsiblePerson is specified");
            }
            
            // The multiplicity checks run only on attributes that are present, so a missing
            // optional attribute never adds a multiplicity error.
            if (PatientsName != null && PatientsName.VM != 1)
            {
                // A VM other than one fails either way, for example a name holding two values (VM
                // 2) or no value (VM 0) adds this message.
                theValidationErrors.Add("PatientsName value multiplicity shall be equal to 1");
            }
            if (PatientID != null && PatientID.VM != 1)
            {
                theValidationErrors.Add("PatientID value multiplicity shall be equal to 1");
            }
            if (PatientsBirthDate != null && PatientsBirthDate.VM != 1)
            {
                theValidationErrors.Add("PatientsBirthDate value multiplicity shall be equal to 1");
            }
            if (PatientsSex != null && PatientsSex.VM != 1)
            {
                theValidationErrors.Add("PatientsSex value multiplicity shall be equal to 1");
            }
            if (PatientsBirthTime != null && PatientsBirthTime.VM != 1)
            {
                theValidationErrors.Add("PatientsBirthTime value multiplicity shall be equal to 1");
            }
            if (EthnicGroup != null && EthnicGroup.VM != 1)
            {
                theValidationErrors.Add("EthnicGroup value multiplicity shall be equal to 1");
            }
            if (PatientComments != null && PatientComments.VM != 1)
            {
                theValidationErrors.Add("PatientComments value multiplicity shall be equal to 1");
            }
            if (PatientSpeciesDescription != null && PatientSpeciesDescription.VM != 1)
            {
                theValidationErrors.Add("PatientSpeciesDescription value multiplicity shall be equal to 1");
            }
            if (PatientBreedDescription != null && PatientBreedDescription.VM != 1)
            {
                theValidationErrors.Add("PatientBreedDescription value multiplicity shall be equal to 1");
            }
            if (ResponsiblePerson != null && ResponsiblePerson.VM != 1)
            {
                theValidationErrors.Add("ResponsiblePerson value multiplicity shall be equal to 1");
            }
            if (ResponsiblePersonRole != null && ResponsiblePersonRole.VM != 1)
            {
                theValidationErrors.Add("ResponsiblePersonRole value multiplicity shall be equal to 1");
            }
            if (ResponsibileOrganization != null && ResponsibileOrganization.VM != 1)
            {
                theValidationErrors.Add("ResponsibileOrganization value multiplicity shall be equal to 1");
            }
            // OtherPatientNames and De_identificationMethod get no multiplicity check, so any
            // number of values passes for them.
            if (PatientIdentityRemoved != null && PatientIdentityRemoved.VM != 1)
            {
                theValidationErrors.Add("PatientIdentityRemoved value multiplicity shall be equal to 1");
            }
            // Enum.IsDefined with a string is an exact, case-sensitive name match, so "m" or "M "
            // fails here while "M" passes; this relies on ToString giving the bare stored value.
            if (PatientsSex != null && !Enum.IsDefined(typeof(PatientsSexValues), PatientsSex.ToString()))
            {
                theValidationErrors.Add("PatientsSex invalid value");
            }
            // Only the exact strings "YES" and "NO" pass here; "yes" or "Y" adds the invalid value
            // message.
            if (PatientIdentityRemoved != null && !Enum.IsDefined(typeof(PatientIdentityRemovedValues), PatientIdentityRemoved.ToString()))
            {
                theValidationErrors.Add("PatientIdentityRemoved invalid value");
            }
            // The role must spell one of the enum names exactly, for example "GUARDIAN"; the enum
            // order carries no meaning.
            if (ResponsiblePersonRole != null && !Enum.IsDefined(typeof(ResponsiblePersonRoleValues), ResponsiblePersonRole.ToString()))
            {
                theValidationErrors.Add("ResponsiblePersonRole invalid value");
            }
            // For example, setting PatientID to null on an otherwise valid module leaves one
            // message, so Count is 1 and the result is false. The parameterless ValidateModule
            // then throws with that single message.
            return theValidationErrors.Count == 0;
        }

    }
}
