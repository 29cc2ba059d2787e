using System;
using System.Collections.Generic;
using System.Linq;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
	/// <summary>
	/// Represents the SC equipment module as defined in PS3.3
	/// </summary>
	public class SCEquipmentModule
	{
		// attribute tags
		public const string TAG_ConversionType = "0008,0064";

		// properties
		private ConversionTypes? _ConversionType;
		/// <summary>
		/// Null when the module was read from a dataset that lacks the attribute or holds a code
		/// not in the enum; the value cannot be changed after construction.
		/// </summary>
		public ConversionTypes? ConversionType
		{ get { return this._ConversionType; } }

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="theConversionType"></param>
		public SCEquipmentModule(ConversionTypes theConversionType)
		{
			this._ConversionType = theConversionType;
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="theDataset"></param>
		public SCEquipmentModule(Dataset theDataset)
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
			_ConversionType = GetConversionType(theDataset.GetDataElement(new DataElementTag(TAG_ConversionType)));
		}

		/// <summary>
		/// Unlike the other modules, this does not validate first, so a module without a conversion
		/// type yields an empty dataset instead of throwing.
		/// </summary>
		public Dataset ToDataset()
		{
			Dataset SCEquipmentDataSet = new Dataset();

			// add attributes
			if (this.ConversionType.HasValue)
			{
				SCEquipmentDataSet.AddDataElement( new DataElement(new DataElementTag(TAG_ConversionType),
					ValueRepresentations.CS, Utility.GetBytesFromString(this.GetConversionType())));
			}

			return SCEquipmentDataSet;
		}


		/// <summary>
		/// Validates the contents of the module.
		/// </summary>
		/// <exception cref="ModuleValidationException">If any attributes are determined to be invalid</exception>
		public void ValidateModule()
		{
			// call the overload function
			List<string> anErrorList = null;
			// The out overload always returns a non-null list, so the exception always carries the
			// error messages.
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
			theValidationErrors = new List<string>();

			// Test if inavlid
			if (!this.ConversionType.HasValue)
				theValidationErrors.Add("ConversionType has not been set");

			return theValidationErrors.Count == 0;
		}

		/// <summary>
		/// Maps the stored code string to the enum. A missing element or any unlisted code,
		/// including a different case or extra padding that VRConverter leaves in place, gives null
		/// and fails validation later.
		/// </summary>
		private ConversionTypes? GetConversionType(DataElement theDataElement)
		{
			if (theDataElement == null)
				return null;

			switch (VRConverter.ToString(theDataElement))
			{
				case "DV": return ConversionTypes.DV;
				case "DI": return ConversionTypes.DI;
				case "DF": return ConversionTypes.DF;
				case "WSD": return ConversionTypes.WSD;
				case "SD": return ConversionTypes.SD;
				case "SI": return ConversionTypes.SI;
				case "DRW": return ConversionTypes.DRW;
				case "SYN": return ConversionTypes.SYN;
			}

			return null;
		}

		/// <summary>
		/// Inverse of the reader above; the two switches must list the same codes, or a value read
		/// in will not write back out.
		/// </summary>
		private string GetConversionType()
		{
			switch (this.ConversionType)
			{
				case ConversionTypes.DV: return "DV";
				case ConversionTypes.DI: return "DI";
				case ConversionTypes.DF: return "DF";
				case ConversionTypes.WSD: return "WSD";
				case ConversionTypes.SD: return "SD";
				case ConversionTypes.SI: return "SI";
				case ConversionTypes.DRW: return "DRW";
				case ConversionTypes.SYN: return "SYN";
			}

			return null;
		}

		/// <summary>
		/// Members are matched by name in the switches, not by their numeric value, so reordering
		/// them changes nothing on the wire.
		/// </summary>
		public enum ConversionTypes
		{
			 DV = 0,
			 DI ,
			 DF ,
			 WSD ,
			 SD ,
			 SI ,
			 DRW ,
			 SYN 
		}
	}
}
