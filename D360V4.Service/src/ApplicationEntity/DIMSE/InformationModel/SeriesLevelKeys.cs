/*
 * Holds the series-level keys (modality, series number, series instance UID and number of series
 * related instances) as typed values, built from strings or read from a Dataset. ToDataset
 * validates first. It throws ModuleValidationException if modality, series number or series
 * instance UID is null, or if any present key has multiplicity other than 1. It then writes each
 * non-null key into a new Dataset. The tag literals in the read and write methods must stay in
 * step with the TAG_ constants.
 */
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;

namespace D360V4.Service.ApplicationEntity.DIMSE.InformationModel
{
	public class SeriesLevelKeys
	{
		public const string TAG_Modality = "0008,0060";
		public const string TAG_SeriesNumber = "0020,0011";
		public const string TAG_SeriesInstanceUID = "0020,000E";
		public const string TAG_NumberOfSeriesRelatedInstances = "0020,1209";
		private CS _Modality;
		private IS _SeriesNumber;
		private UI _SeriesInstanceUID;
		private IS _NumberOfSeriesRelatedInstances;

		public CS Modality => _Modality;

		public IS SeriesNumber => _SeriesNumber;

		public UI SeriesInstanceUID => _SeriesInstanceUID;

		public IS NumberOfSeriesRelatedInstances => _NumberOfSeriesRelatedInstances;

		/// <summary>
		/// NumberOfSeriesRelatedInstances is left null, which validation allows, so it is omitted
		/// from ToDataset output. A null argument for any of the other three keys leaves it null
		/// and fails validation.
		/// </summary>
		public SeriesLevelKeys(string theModality, string theSeriesNumber, string theSeriesInstanceUID)
		{
			_Modality = ((theModality != null) ? new CS(theModality) : null);
			_SeriesNumber = ((theSeriesNumber != null) ? new IS(theSeriesNumber) : null);
			_SeriesInstanceUID = ((theSeriesInstanceUID != null) ? new UI(theSeriesInstanceUID) : null);
			_NumberOfSeriesRelatedInstances = null;
		}

		public SeriesLevelKeys(Dataset theDataset)
		{
			ReadModuleAttributesFromDataset(theDataset);
		}

		/// <summary>
		/// Replaces all four fields from the Dataset getters; theDataset is dereferenced with no
		/// null test.
		/// </summary>
		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			_Modality = theDataset.GetDataElementCSValue(new DataElementTag("0008,0060"));
			_SeriesNumber = theDataset.GetDataElementISValue(new DataElementTag("0020,0011"));
			_SeriesInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag("0020,000E"));
			_NumberOfSeriesRelatedInstances = theDataset.GetDataElementISValue(new DataElementTag("0020,1209"));
		}

		/// <summary>
		/// Uses a fixed order, skips null keys and does no validation of its own; ToDataset calls
		/// it only after ValidateModule succeeds.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset dataset = new Dataset();
			if (Modality != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0008,0060"), Modality));
			}
			if (SeriesNumber != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0020,0011"), SeriesNumber));
			}
			if (SeriesInstanceUID != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0020,000E"), SeriesInstanceUID));
			}
			if (NumberOfSeriesRelatedInstances != null)
			{
				dataset.AddDataElement(new DataElement(new DataElementTag("0020,1209"), NumberOfSeriesRelatedInstances));
			}
			return dataset;
		}

		public Dataset ToDataset()
		{
			ValidateModule();
			return GetDatasetFromModuleAttributes();
		}

		public void ValidateModule()
		{
			if (!ValidateModule(out var theValidationErrors))
			{
				throw new ModuleValidationException(theValidationErrors);
			}
		}

		/// <summary>
		/// Unlike the instance-level check, required keys are tested only for null and not IsEmpty,
		/// so an empty but non-null value passes the presence test and is judged only by its
		/// multiplicity. All four keys get a multiplicity check. For example, a null Modality with
		/// a two-valued SeriesNumber yields two messages and returns false.
		/// </summary>
		public bool ValidateModule(out List<string> theValidationErrors)
		{
			theValidationErrors = new List<string>();
			if (Modality == null)
			{
				theValidationErrors.Add("Modality has not been set");
			}
			if (SeriesNumber == null)
			{
				theValidationErrors.Add("SeriesNumber has not been set");
			}
			if (SeriesInstanceUID == null)
			{
				theValidationErrors.Add("SeriesInstanceUID has not been set");
			}
			if (Modality != null && Modality.VM != 1)
			{
				theValidationErrors.Add("Modality value multiplicity shall be equal to 1");
			}
			if (SeriesNumber != null && SeriesNumber.VM != 1)
			{
				theValidationErrors.Add("SeriesNumber value multiplicity shall be equal to 1");
			}
			if (SeriesInstanceUID != null && SeriesInstanceUID.VM != 1)
			{
				theValidationErrors.Add("SeriesInstanceUID value multiplicity shall be equal to 1");
			}
			if (NumberOfSeriesRelatedInstances != null && NumberOfSeriesRelatedInstances.VM != 1)
			{
				theValidationErrors.Add("NumberOfSeriesRelatedInstances value multiplicity shall be equal to 1");
			}
			return theValidationErrors.Count == 0;
		}
	}
}
