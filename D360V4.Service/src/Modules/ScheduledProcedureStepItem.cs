using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
	/// <summary>
	/// Defines the required parameters for a ScheduledProcedureStep
	/// </summary>
	public class ScheduledProcedureStepItem
	{
		// attribute tags
		public const string TAG_ScheduledStationAETitle = "0040,0001";
		public const string TAG_ScheduledProcedureStepStartDate = "0040,0002";
		public const string TAG_ScheduledProcedureStepStartTime = "0040,0003";
		public const string TAG_Modality = "0008,0060";
		public const string TAG_ScheduledPerformingPhysiciansName = "0040,0006";

		// member variables
		private CS _Modality;
		/// <summary>
		/// Each field stays null until set; ToDataset refuses to export while any of them is null.
		/// </summary>
		private AE _ScheduledStationAETitle;
		private DA _ScheduledProcedureStepStartDate;
		private TM _ScheduledProcedureStepStartTime;
		private PN _ScheduledPerformingPhysiciansName;

		#region Properties
		/// <summary>
		/// Modality attribute
		/// </summary>
		public CS Modality
		{
			get { return _Modality; }
			set { _Modality = value; }
		}

		/// <summary>
		/// ScheduledStationAETitle attribute
		/// </summary>
		public AE ScheduledStationAETitle
		{
			get { return _ScheduledStationAETitle; }
			set { _ScheduledStationAETitle = value; }
		}

		/// <summary>
		/// ScheduledProcedureStepStartDate attribute
		/// </summary>
		public DA ScheduledProcedureStepStartDate
		{
			get { return _ScheduledProcedureStepStartDate; }
			set { _ScheduledProcedureStepStartDate = value; }
		}

		/// <summary>
		/// ScheduledProcedureStepStartTime attribute
		/// </summary>
		public TM ScheduledProcedureStepStartTime
		{
			get { return _ScheduledProcedureStepStartTime; }
			set { _ScheduledProcedureStepStartTime = value; }
		}

		/// <summary>
		/// ScheduledPerformingPhysiciansName attribute
		/// </summary>
		public PN ScheduledPerformingPhysiciansName
		{
			get { return _ScheduledPerformingPhysiciansName; }
			set { _ScheduledPerformingPhysiciansName = value; }
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduledProcedureStepItem"/> class.
		/// </summary>
		public ScheduledProcedureStepItem()
		{
			this._Modality = null;
			this._ScheduledStationAETitle = null;
			this._ScheduledProcedureStepStartDate = null;
			this._ScheduledProcedureStepStartTime = null;
			this._ScheduledPerformingPhysiciansName = null;
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="theDataset"></param>
		public ScheduledProcedureStepItem(Dataset theDataset)
		{
			// read data from supplied dataset
			this.ReadModuleAttributesFromDataset(theDataset);
		}

		/// <summary>
		/// This method is responsible for setting the properties of this object from a
		/// supplied dataset
		/// </summary>
		/// <param name="theDataset">The Dataset.</param>
		private void ReadModuleAttributesFromDataset(Dataset theDataset)
		{
			// get attributes
			this.Modality = theDataset.GetDataElementCSValue(new DataElementTag(TAG_Modality));
			// Each getter's result is stored as is, so an attribute absent from the dataset leaves
			// its property null and the item fails validation.
			this.ScheduledStationAETitle = theDataset.GetDataElementAEValue(new DataElementTag(TAG_ScheduledStationAETitle));
			this.ScheduledProcedureStepStartDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ScheduledProcedureStepStartDate));
			this.ScheduledProcedureStepStartTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ScheduledProcedureStepStartTime));
			this.ScheduledPerformingPhysiciansName = theDataset.GetDataElementPNValue(new DataElementTag(TAG_ScheduledPerformingPhysiciansName));
		}

		/// <summary>
		/// Writes only the non-null attributes, in the order shown. It is private, so the only
		/// export path is ToDataset, which validates first.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset ScheduledProcedureStepDataSet = new Dataset();

			// add attributes
			if (this.Modality != null)
				ScheduledProcedureStepDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_Modality), this.Modality));

			if (this.ScheduledStationAETitle != null)
				ScheduledProcedureStepDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ScheduledStationAETitle), this.ScheduledStationAETitle));

			if (this.ScheduledProcedureStepStartDate != null)
				ScheduledProcedureStepDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ScheduledProcedureStepStartDate), this.ScheduledProcedureStepStartDate));

			if (this.ScheduledProcedureStepStartTime != null)
				ScheduledProcedureStepDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ScheduledProcedureStepStartTime), this.ScheduledProcedureStepStartTime));

			if (this.ScheduledPerformingPhysiciansName != null)
				ScheduledProcedureStepDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ScheduledPerformingPhysiciansName), this.ScheduledPerformingPhysiciansName));

			return ScheduledProcedureStepDataSet;
		}

		public Dataset ToDataset()
		{
			// Throws ModuleValidationException before building anything, so a caller never
			// receives a partial item.
			this.ValidateModule();

			return this.GetDatasetFromModuleAttributes();
		}

		/// <summary>
		/// Validates the contents of the module.
		/// </summary>
		/// <exception cref="ModuleValidationException">If any attributes are determined to be invalid</exception>
		public void ValidateModule()
		{
			// call the overload function
			List<string> anErrorList = null;
			if (!this.ValidateModule(out anErrorList))
				throw new ModuleValidationException(anErrorList);
		}

		/// <summary>
		/// Validates the contents of the module.
		/// </summary>
		/// <param name="theValidationErrors">Object containing validation failures (if any failures occur).</param>
		/// <returns>
		///		True if validation successfull
		///		False if one or more requirement is violated
		/// </returns>
		public bool ValidateModule(out List<string> theValidationErrors)
		{
			// Every missing attribute is reported, not just the first, so one exception lists all
			// that need setting. Only null counts as missing; an empty value passes here.
			theValidationErrors = new List<string>();

			// Test if inavlid
			if (this.Modality == null)
				theValidationErrors.Add("Modality has not been set");

			if (this.ScheduledStationAETitle == null)
				theValidationErrors.Add("ScheduledStationAETitle has not been set");

			if (this.ScheduledProcedureStepStartDate == null)
				theValidationErrors.Add("ScheduledProcedureStepStartDate has not been set");

			if (this.ScheduledProcedureStepStartTime == null)
				theValidationErrors.Add("ScheduledProcedureStepStartTime has not been set");

			if (this.ScheduledPerformingPhysiciansName == null)
				theValidationErrors.Add("ScheduledPerformingPhysiciansName has not been set");

			return theValidationErrors.Count == 0;
		}
	}
}
