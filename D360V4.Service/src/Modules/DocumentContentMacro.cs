using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
	/// <summary>
	/// Represents the DocumentContent macro as defined in PS 3.3
	/// </summary>
	public class DocumentContentMacro
	{
		// attribute tags
		public const string TAG_ValueType = "0040,A040";
		public const string TAG_ConceptNameCodeSequence = "0040,A043";
		public const string TAG_TextValue = "0040,A160";
		public const string TAG_ConceptCodeSequence = "0040,A168";

		// member variables
		private CS _ValueType;
		private UT _TextValue;
		private List<CodeItem> _ConceptNameCodeSequence;
		private List<CodeItem> _ConceptCodeSequence;

		/// <summary>
		/// ValueType attribute
		/// </summary>
		public CS ValueType
		{
			get { return this._ValueType; }
		}
        public UT TextValue
        {
            get { return this._TextValue; }
        }
        public List<CodeItem> ConceptNameCodeSequence
        {
            get { return this._ConceptNameCodeSequence; }
        }
        public List<CodeItem> ConceptCodeSequence
        {
            get { return this._ConceptCodeSequence; }
        }
		/// <summary>
		/// A null value type stays null and fails validation. The concept name list is kept by
		/// reference, so later changes by the caller show up on export.
		/// </summary>
		public DocumentContentMacro(string theValueType, List<CodeItem> theConceptNameCodeSequence)
		{
			this._ValueType = (theValueType == null ? null : new CS(theValueType));
			this._ConceptNameCodeSequence = theConceptNameCodeSequence;
			this._TextValue = null;
			this._ConceptCodeSequence = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentContentMacro"/> class.
		/// </summary>
		/// <param name="theDataset">The Dataset.</param>
		public DocumentContentMacro(Dataset theDataset)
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
			this._ValueType = theDataset.GetDataElementCSValue(new DataElementTag(TAG_ValueType));
			this._TextValue = theDataset.GetDataElementUTValue(new DataElementTag(TAG_TextValue));

			// A missing sequence element leaves the list null, which is not the same as an element
			// with zero items; the writer keeps that difference on export.
			DataElement anElement = theDataset.GetDataElement(new DataElementTag(TAG_ConceptNameCodeSequence));
			if (anElement != null)
			{
				this._ConceptNameCodeSequence = new List<CodeItem>();
				foreach (SequenceItem anItem in anElement.ItemSequenceField)
					this._ConceptNameCodeSequence.Add(new CodeItem(anItem.Dataset));
			}

			anElement = theDataset.GetDataElement(new DataElementTag(TAG_ConceptCodeSequence));
			if (anElement != null)
			{
				this._ConceptCodeSequence = new List<CodeItem>();
				foreach (SequenceItem anItem in anElement.ItemSequenceField)
					this._ConceptCodeSequence.Add(new CodeItem(anItem.Dataset));
			}
		}

		/// <summary>
		/// A present but empty code list is still written as a sequence element with no items; only
		/// a null list is left out.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset DocumentContentDataSet = new Dataset();

			// add attributes
			if (this.ValueType != null)
				DocumentContentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ValueType), this.ValueType));

			if (this.TextValue != null)
				DocumentContentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_TextValue), this.TextValue));

			if (this.ConceptNameCodeSequence != null)
			{
				List<SequenceItem> aConceptNameCodeSequence = new List<SequenceItem>();
				foreach (CodeItem aCodeItem in this.ConceptNameCodeSequence)
					aConceptNameCodeSequence.Add(new SequenceItem(aCodeItem.ToDataset()));
				DocumentContentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ConceptNameCodeSequence), aConceptNameCodeSequence));
			}

			if (this.ConceptCodeSequence != null)
			{
				List<SequenceItem> aConceptCodeSequence = new List<SequenceItem>();
				foreach (CodeItem aCodeItem in this.ConceptCodeSequence)
					aConceptCodeSequence.Add(new SequenceItem(aCodeItem.ToDataset()));
				DocumentContentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ConceptCodeSequence), aConceptCodeSequence));
			}

			return DocumentContentDataSet;
		}


		public Dataset ToDataset()
		{
			// Throws before export unless the value type is set and the concept name sequence
			// holds exactly one item.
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
			theValidationErrors = new List<string>();
			
			// Test if inavlid
			if (this.ValueType == null || this.ValueType.IsEmpty)
				theValidationErrors.Add("ValueType has not been set");

			// Exactly one item is required, so both an empty list and a list with two or more
			// items are rejected.
			if (this.ConceptNameCodeSequence == null || this.ConceptNameCodeSequence.Count != 1)
				theValidationErrors.Add("ConceptNameCodeSequence has not been set with a single Item");

			return theValidationErrors.Count == 0;
		}
	}
}
