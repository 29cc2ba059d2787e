/*
 * Holds the attributes of an encapsulated document and turns them into a Dataset. An instance is
 * built either from constructor arguments or by reading a Dataset, and the properties can be
 * changed afterwards through their setters. ToDataset first runs ValidateModule, which throws if
 * any required value is missing. Only after that does GetDatasetFromModuleAttributes copy every
 * non-null attribute into a new Dataset. Validation has two levels: four attributes must be
 * non-null and non-empty, while the date, time, title and concept sequence only need to be
 * non-null.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.Modules
{
	/// <summary>
	/// Represents the encapsulated document moddule as defined in PS3.3
	/// </summary>
	public class EncapsulatedDocumentModule
	{
		// attribute tags
		public const string TAG_ContentDate = "0008,0023";
		public const string TAG_ContentTime = "0008,0033";
		public const string TAG_AcquisitionDateTime = "0008,002A";
		public const string TAG_InstanceNumber = "0020,0013";
		public const string TAG_DocumentTitle = "0042,0010";
		public const string TAG_HL7InstanceIdentifier = "0040,E001";
		/// <summary>
		/// This is the same tag value that DocumentContentMacro uses for its own
		/// ConceptNameCodeSequence.
		/// </summary>
		public const string TAG_ConceptNameCodeSequence = "0040,A043";
		public const string TAG_MIMETypeOfEncapsulatedDocument = "0042,0012";
		public const string TAG_EncapsulatedDocument = "0042,0011";
		public const string TAG_BurnedInAnnotation = "0028,0301";

		// member variables
		private DT _AcquisitionDateTime;
		private DA _ContentDate;
		private TM _ContentTime;
		private IS _InstanceNumber;
		private ST _DocumentTitle;
		private ST _HL7InstanceIdentifier;
		private List<CodeItem> _ConceptNameCodeSequence;
		private LO _MIMETypeOfEncapsulatedDocument;
		private OB _EncapsulatedDocument;
		/// <summary>
		/// When built from the boolean constructors this holds "YES" or "NO". When read from a
		/// Dataset it holds whatever CS value that Dataset carries under TAG_BurnedInAnnotation.
		/// </summary>
		private CS _BurnedIdAnnotation;

		#region Properties
		/// <summary>
		/// _AcquisitionDateTime attribute
		/// </summary>
		public DT AcquisitionDateTime
		{
			get { return this._AcquisitionDateTime; }
			set { this._AcquisitionDateTime = value; }
		}

		/// <summary>
		/// _ContentDate attribute
		/// </summary>
		public DA ContentDate
		{
			get { return this._ContentDate; }
			set { this._ContentDate = value; }
		}

		/// <summary>
		/// _ContentTime attribute
		/// </summary>
		public TM ContentTime
		{
			get { return this._ContentTime; }
			set { this._ContentTime = value; }
		}

		/// <summary>
		/// _InstanceNumber attribute
		/// </summary>
		public IS InstanceNumber
		{
			get { return this._InstanceNumber; }
			set { this._InstanceNumber = value; }
		}

		/// <summary>
		/// DocumentTitle attribute
		/// </summary>
		public ST DocumentTitle
		{
			get { return this._DocumentTitle; }
			set { this._DocumentTitle = value; }
		}

		/// <summary>
		/// HL7InstanceIdentifier attribute
		/// </summary>
		public ST HL7InstanceIdentifier
		{
			get { return this._HL7InstanceIdentifier; }
			set { this._HL7InstanceIdentifier = value; }
		}

		/// <summary>
		/// ConceptNameCodeSequence attribute
		/// </summary>
		public List<CodeItem> ConceptNameCodeSequence
		{
			get { return this._ConceptNameCodeSequence; }
			set { this._ConceptNameCodeSequence = value; }
		}

		/// <summary>
		/// MIMETypeOfEncapsulatedDocument attribute
		/// </summary>
		public LO MIMETypeOfEncapsulatedDocument
		{
			get { return this._MIMETypeOfEncapsulatedDocument; }
			set { this._MIMETypeOfEncapsulatedDocument = value; }
		}

		/// <summary>
		/// EncapsulatedDocument attribute
		/// </summary>
		public OB EncapsulatedDocument
		{
			get { return this._EncapsulatedDocument; }
			set { this._EncapsulatedDocument = value; }
		}

		/// <summary>
		/// BurnedIdAnnotation attribute
		/// </summary>
		public CS BurnedIdAnnotation
		{
			get { return this._BurnedIdAnnotation; }
			set { this._BurnedIdAnnotation = value; }
		}

		#endregion

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="theInstanceNumber"></param>
		public EncapsulatedDocumentModule(string theInstanceNumber, string theMIMETypeOfEncapsulatedDocument, byte[] theDocument, bool theContainsBurnedInAnnotation,string theEncoding)
		{
			// A null argument leaves the field null rather than throwing here, so the gap shows up
			// later as a ValidateModule error.
			this._InstanceNumber = (theInstanceNumber == null ? null : new IS(theInstanceNumber));
			// The LO is built with the caller's encoding. The four-argument constructor below uses
			// the LO constructor without an encoding.
			this._MIMETypeOfEncapsulatedDocument = (theMIMETypeOfEncapsulatedDocument == null ? null : new LO(theMIMETypeOfEncapsulatedDocument,theEncoding));
			this._EncapsulatedDocument = (theDocument == null ? null : new OB(theDocument));
			// Starting with an empty list means the null check in ValidateModule passes and the
			// sequence loop in GetDatasetFromModuleAttributes has something to iterate.
			this._ConceptNameCodeSequence = new List<CodeItem>();
			// For example, true gives CS "YES" and false gives CS "NO", so this attribute is never
			// null after either constructor.
			this._BurnedIdAnnotation = new CS(theContainsBurnedInAnnotation ? "YES" : "NO");
			// These default-constructed values are non-null. They therefore pass the null-only
			// checks in ValidateModule and are still written to the Dataset, whatever empty
			// content they carry.
			this._ContentDate = new DA();
			this._ContentTime = new TM();
			this._AcquisitionDateTime = new DT();
			// HL7InstanceIdentifier is never assigned by either constructor. It stays null, so it
			// is left out of the output and is not validated.
			this._DocumentTitle = new ST();
		}
		/// <summary>
		/// This matches the five-argument constructor except that the MIME type LO is built without
		/// an encoding.
		/// </summary>
		public EncapsulatedDocumentModule(string theInstanceNumber, string theMIMETypeOfEncapsulatedDocument, byte[] theDocument, bool theContainsBurnedInAnnotation)
		{
			this._InstanceNumber = (theInstanceNumber == null ? null : new IS(theInstanceNumber));
			this._MIMETypeOfEncapsulatedDocument = (theMIMETypeOfEncapsulatedDocument == null ? null : new LO(theMIMETypeOfEncapsulatedDocument));
			this._EncapsulatedDocument = (theDocument == null ? null : new OB(theDocument));
			this._ConceptNameCodeSequence = new List<CodeItem>();
			this._BurnedIdAnnotation = new CS(theContainsBurnedInAnnotation ? "YES" : "NO");
			this._ContentDate = new DA();
			this._ContentTime = new TM();
			this._AcquisitionDateTime = new DT();
			this._DocumentTitle = new ST();
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="theDataset"></param>
		public EncapsulatedDocumentModule(Dataset theDataset)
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
			this._ContentDate = theDataset.GetDataElementDAValue(new DataElementTag(TAG_ContentDate));
			this._ContentTime = theDataset.GetDataElementTMValue(new DataElementTag(TAG_ContentTime));
			this._AcquisitionDateTime = theDataset.GetDataElementDTValue(new DataElementTag(TAG_AcquisitionDateTime));
			this._InstanceNumber = theDataset.GetDataElementISValue(new DataElementTag(TAG_InstanceNumber));
			this._MIMETypeOfEncapsulatedDocument = theDataset.GetDataElementLOValue(new DataElementTag(TAG_MIMETypeOfEncapsulatedDocument));
			this._DocumentTitle = theDataset.GetDataElementSTValue(new DataElementTag(TAG_DocumentTitle));
			this._HL7InstanceIdentifier = theDataset.GetDataElementSTValue(new DataElementTag(TAG_HL7InstanceIdentifier));
			this._EncapsulatedDocument = theDataset.GetDataElementOBValue(new DataElementTag(TAG_EncapsulatedDocument));
			this._BurnedIdAnnotation = theDataset.GetDataElementCSValue(new DataElementTag(TAG_BurnedInAnnotation));
			// The list is created before the lookup. A Dataset without a concept name sequence
			// therefore yields an empty list rather than null, so ValidateModule does not report
			// it.
			this._ConceptNameCodeSequence = new List<CodeItem>();

			// Each sequence item's nested Dataset becomes one CodeItem, and the items keep their
			// order in the sequence.
			DataElement anElement = theDataset.GetDataElement(new DataElementTag(TAG_ConceptNameCodeSequence));
			if (anElement != null)
				foreach (SequenceItem anItem in anElement.ItemSequenceField)
					this._ConceptNameCodeSequence.Add(new CodeItem(anItem.Dataset));
		}

		/// <summary>
		/// Builds a new Dataset on every call. Each attribute that is null is skipped, so a null
		/// HL7InstanceIdentifier produces no element.
		/// </summary>
		private Dataset GetDatasetFromModuleAttributes()
		{
			Dataset SCEncapsulatedDocumentDataSet = new Dataset();

			// add attributes
			if (this.ContentDate != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ContentDate), this.ContentDate));

			if (this.ContentTime != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ContentTime), this.ContentTime));

			if (this.AcquisitionDateTime != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_AcquisitionDateTime), this.AcquisitionDateTime));

			if (this.InstanceNumber != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_InstanceNumber), this.InstanceNumber));

			if (this.MIMETypeOfEncapsulatedDocument != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_MIMETypeOfEncapsulatedDocument), this.MIMETypeOfEncapsulatedDocument));

			if (this.DocumentTitle != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_DocumentTitle), this.DocumentTitle));

			if (this.HL7InstanceIdentifier != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_HL7InstanceIdentifier), this.HL7InstanceIdentifier));

			if (this.EncapsulatedDocument != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_EncapsulatedDocument), this.EncapsulatedDocument));

			if (this.BurnedIdAnnotation != null)
				SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_BurnedInAnnotation), this.BurnedIdAnnotation));

			// Unlike the other attributes, the concept name sequence is not guarded by a null
			// check. The loop relies on ValidateModule having already rejected a null list.
			List<SequenceItem> aConceptNameCodeSequence = new List<SequenceItem>();
			foreach (CodeItem aCodeItem in this.ConceptNameCodeSequence)
				aConceptNameCodeSequence.Add(new SequenceItem(aCodeItem.ToDataset()));
			// The element is added even when the list is empty, which gives a sequence with zero
			// items.
			SCEncapsulatedDocumentDataSet.AddDataElement(new DataElement(new DataElementTag(TAG_ConceptNameCodeSequence), aConceptNameCodeSequence));

			return SCEncapsulatedDocumentDataSet;
		}

		/// <summary>
		/// This is the public path to a Dataset; GetDatasetFromModuleAttributes is private, so
		/// every conversion passes validation first.
		/// </summary>
		public Dataset ToDataset()
		{
			// Validation must come first. A ConceptNameCodeSequence set to null through its setter
			// would otherwise reach the foreach at 391 and throw there instead of producing a
			// ModuleValidationException.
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
			// The exception carries the whole list of messages collected by the overload, not just
			// the first failure.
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
			// A fresh list is created on each call. Every check below runs, so several problems
			// are reported together.
			theValidationErrors = new List<string>();

			// Test if inavlid
			if (this.InstanceNumber == null || this.InstanceNumber.IsEmpty)
				theValidationErrors.Add("InstanceNumber has not been set");

			// For example, a MIME type that is non-null but empty fails here, because IsEmpty is
			// tested in addition to null.
			if (this.MIMETypeOfEncapsulatedDocument == null || this.MIMETypeOfEncapsulatedDocument.IsEmpty)
				theValidationErrors.Add("MIMETypeOfEncapsulatedDocument has not been set");

			// A zero-length byte array passed to a constructor is wrapped in an OB rather than
			// left null, so rejecting it depends on this IsEmpty check.
			if (this.EncapsulatedDocument == null || this.EncapsulatedDocument.IsEmpty)
				theValidationErrors.Add("EncapsulatedDocument has not been set");

			if (this.BurnedIdAnnotation == null || this.BurnedIdAnnotation.IsEmpty)
				theValidationErrors.Add("BurnedIdAnnotation has not been set");

			// Only null is tested for ContentDate, ContentTime, AcquisitionDateTime and
			// DocumentTitle. The empty instances the constructors create therefore pass. For
			// example, new EncapsulatedDocumentModule("1", "application/pdf", bytes, false)
			// validates as long as bytes is non-empty.
			if (this.ContentDate == null)
				theValidationErrors.Add("ContentDate has not been set");

			if (this.ContentTime == null)
				theValidationErrors.Add("ContentTime has not been set");

			if (this.AcquisitionDateTime == null)
				theValidationErrors.Add("AcquisitionDateTime has not been set");

			// An empty list passes this check; only a null list, assigned through the setter, is
			// rejected.
			if (this.ConceptNameCodeSequence == null)
				theValidationErrors.Add("ConceptNameCodeSequence has not been set");

			if (this.DocumentTitle == null)
				theValidationErrors.Add("DocumentTitle has not been set");

			// True only when no check above added a message.
			return theValidationErrors.Count == 0;
		}
	}
}
