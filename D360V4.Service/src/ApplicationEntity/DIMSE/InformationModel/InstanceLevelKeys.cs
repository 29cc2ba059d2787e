/*
 * Holds the instance-level keys (instance number, SOP instance and SOP class UIDs, related general
 * SOP class UID and container identifier) as typed values. They are built either from strings or
 * by reading a Dataset. ToDataset first runs ValidateModule, which throws
 * ModuleValidationException if the instance number or SOP instance UID is missing or empty, or if
 * a checked key has multiplicity other than 1. Only after that does it copy each non-null key into
 * a new Dataset. The read and write methods use tag literals that match the TAG_ constants, so a
 * tag change must be made in all three places.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.ApplicationEntity.DIMSE.InformationModel
{
	public class InstanceLevelKeys
	{
		public const string TAG_InstanceNumber = "0020,0013";
		public const string TAG_SOPInstanceUID = "0008,0018";
		public const string TAG_SOPClassUID = "0008,0016";
		public const string TAG_RelatedGeneralSOPClassUID = "0008,001A";
		public const string TAG_ContainerIdentifier = "0040,0512";
		private IS _InstanceNumber;
		private UI _SOPInstanceUID;
		private UI _SOPClassUID;
		private UI _RelatedGeneralSOPClassUID;
		private LO _ContainerIdentifier;

		public IS InstanceNumber => _InstanceNumber;

		public UI SOPInstanceUID => _SOPInstanceUID;

		public UI SOPClassUID => _SOPClassUID;

		public UI RelatedGeneralSOPClassUID => _RelatedGeneralSOPClassUID;

		public LO ContainerIdentifier => _ContainerIdentifier;

		/// <summary>
		/// Sets only the two keys that validation requires, and the other three stay null, so
		/// ToDataset writes just these two elements. A null argument leaves its key null, which
		/// later fails validation with a "has not been set" message.
		/// </summary>
		public InstanceLevelKeys(string theInstanceNumber, string theSOPInstanceUID)
		{
			_InstanceNumber = ((theInstanceNumber != null) ? new IS(theInstanceNumber) : null);
			_SOPInstanceUID = ((theSOPInstanceUID != null) ? new UI(theSOPInstanceUID) : null);
			_SOPClassUID = null;
			_RelatedGeneralSOPClassUID = null;
			_ContainerIdentifier = null;
		}

		/// <summary>
		/// A null argument leaves its key null, and that key is then left out of the Dataset built
		/// by GetDatasetFromModuleAttributes.
		/// </summary>
		public InstanceLevelKeys(string theInstanceNumber, string theSOPInstanceUID, string theSOPClassUID, string theRelatedGeneralSOPClassUID, string theContainerIdentifier)
		{
			_InstanceNumber = ((theInstanceNumber != null) ? new IS(theInstanceNumber) : null);
			_SOPInstanceUID = ((theSOPInstanceUID != null) ? new UI(theSOPInstanceUID) : null);
			_SOPClassUID = ((theSOPClassUID != null) ? new UI(theSOPClassUID) : null);
			_RelatedGeneralSOPClassUID = ((theRelatedGeneralSOPClassUID != null) ? new UI(theRelatedGeneralSOPClassUID) : null);
			_ContainerIdentifier = ((theContainerIdentifier != null) ? new LO(theContainerIdentifier) : null);
		}

		public InstanceLevelKeys(Dataset theDataset)
		{
			ReadModuleAttributesFromDataset(theDataset);
		}

		/// <summary>
		/// Replaces every field with the result of the Dataset getter for its tag; theDataset is
		/// dereferenced with no null test, so it must be non-null.
		/// </summary>
		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			_InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag("0020,0013"));
			_SOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag("0008,0018"));
			_SOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag("0008,0016"));
			_RelatedGeneralSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag("0008,001A"));
			_ContainerIdentifier = theDataset.GetDataElementLOValue(new DataElementTag("0040,0512"));
		}

		/// <summary>
		/// Adds elements in a fixed order and skips null keys. It does no validation itself, so
		/// callers go through ToDataset to get checked output.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset dataset = new Dataset();
			if (InstanceNumber != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0020,0013"), InstanceNumber));
			}
			if (SOPInstanceUID != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0008,0018"), SOPInstanceUID));
			}
			if (SOPClassUID != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0008,0016"), SOPClassUID));
			}
			if (RelatedGeneralSOPClassUID != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0008,001A"), RelatedGeneralSOPClassUID));
			}
			if (ContainerIdentifier != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0040,0512"), ContainerIdentifier));
			}
			return dataset;
		}

		public Dataset ToDataset()
		{
			ValidateModule();
			return GetDatasetFromModuleAttributes();
		}

		/// <summary>
		/// Throwing wrapper around the out overload; the exception receives the full list of
		/// messages, not just the first.
		/// </summary>
		public void ValidateModule()
		{
			if (!ValidateModule(out var theValidationErrors))
			{
				throw new ModuleValidationException(theValidationErrors);
			}
		}

		/// <summary>
		/// Collects every problem instead of stopping at the first, and returns true only when the
		/// list is empty. A null key yields only its "has not been set" message, because each
		/// multiplicity check is guarded by a null test. For example, a null InstanceNumber with a
		/// one-valued SOPInstanceUID gives one message and false. RelatedGeneralSOPClassUID has no
		/// check here.
		/// </summary>
		public bool ValidateModule(out List<string> theValidationErrors)
		{
			theValidationErrors = new List<string>();
			// Empty counts as unset, so a key holding an empty value fails just like a null one.
			if (InstanceNumber == null || InstanceNumber.IsEmpty)
			{
				theValidationErrors.Add("InstanceNumber has not been set");
			}
			if (SOPInstanceUID == null || SOPInstanceUID.IsEmpty)
			{
				theValidationErrors.Add("SOPInstanceUID has not been set");
			}
			if (InstanceNumber != null && InstanceNumber.VM != 1)
			{
				theValidationErrors.Add("InstanceNumber value multiplicity shall be equal to 1");
			}
			if (SOPInstanceUID != null && SOPInstanceUID.VM != 1)
			{
				theValidationErrors.Add("SOPInstanceUID value multiplicity shall be equal to 1");
			}
			if (SOPClassUID != null && SOPClassUID.VM != 1)
			{
				theValidationErrors.Add("SOPClassUID value multiplicity shall be equal to 1");
			}
			if (ContainerIdentifier != null && ContainerIdentifier.VM != 1)
			{
				theValidationErrors.Add("ContainerIdentifier value multiplicity shall be equal to 1");
			}
			return theValidationErrors.Count == 0;
		}
	}
}
