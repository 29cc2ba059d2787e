/*
 * Keeps a dataset's elements in one public list and finds them by comparing the text form of their
 * tags. New elements are inserted in ascending tag-text order, and a chosen policy decides what
 * happens when the tag is already present. The typed getters build a value-representation object
 * from an element's raw ValueField. When that object fails validation, the getter logs a warning
 * and returns null. The text types PN, LO, SH, LT, UT and ST also receive the character set, which
 * is read from element 0008,0005 on every call. The file also provides a recursive search through
 * sequence items, a summed serialized length, a text dump and a prototype-driven merge.
 */
using System;
using System.Collections.Generic;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data
{
    /// <summary>
    /// Dicom Dataset.
    /// </summary>
    public class Dataset
    {
        /// <summary>
        /// Policy used when an element with the same tag already exists. DiscardIfExists keeps the
        /// old element untouched. OvverideExisting copies only the new ValueField into the existing
        /// element. RaiseException throws DuplicateDataElementException.
        /// </summary>
        public enum AddingModality
        {
            DiscardIfExists,
            OvverideExisting,
            RaiseException
        }

        /// <summary>
        /// Tag text used by GetDatasetEncoding to find the character-set element.
        /// </summary>
        public const string TAG_SpecificCharacterSet = "0008,0005";

        /// <summary>
        /// The given list becomes DataElements itself and is not re-sorted, so later sorted
        /// insertions only stay ordered if this list is already in ascending tag-text order.
        /// </summary>
        public Dataset(List<DataElement> theDataElements)
        {
            DataElements = theDataElements;
        }

        public Dataset()
        {
            DataElements = new List<DataElement>();
        }

        public string GetDatasetEncoding()
        {
            // With no default supplied, a missing or empty character-set value falls through to
            // "ISO_IR 6".
            return GetDatasetEncoding(null);
        }

        /// <summary>
        /// Precedence runs from a non-empty 0008,0005 value, to a non-null and non-empty
        /// theDefaultEncoding, to "ISO_IR 6". A 0008,0005 that fails CS validation comes back null
        /// from GetDataElementCSValue, so it falls through to the default just like a missing one.
        /// For example, with no 0008,0005 and a default of "ISO_IR 100", the result is "ISO_IR
        /// 100".
        /// </summary>
        public string GetDatasetEncoding(string theDefaultEncoding)
        {
            CS aSpecificCharacterSet = GetDataElementCSValue(new DataElementTag(TAG_SpecificCharacterSet));

            if (aSpecificCharacterSet != null && !aSpecificCharacterSet.IsEmpty)
            {
                return aSpecificCharacterSet.ToString();
            }
            else
            {
                if (theDefaultEncoding != null && theDefaultEncoding != "")
                {
                    return theDefaultEncoding;
                }
                else
                {
                    return "ISO_IR 6";
                }
            }
        }

        public void AddDataElement(DataElement theDataElement)
        {
            // Overwriting is the default policy.
            AddDataElement(theDataElement, AddingModality.OvverideExisting);
        }

        public void AddDataElement(DataElement theDataElement, AddingModality theAddingModality)
        {
            // Duplicates are detected by tag text, so two different DataElementTag instances with
            // equal numbers count as the same tag.
            DataElement anExistDataElement = FindDataElement(theDataElement.Tag);

            if (anExistDataElement != null)
            {
                if (theAddingModality == AddingModality.RaiseException)
                {
                    throw new DuplicateDataElementException();
                }
                else if (theAddingModality == AddingModality.DiscardIfExists)
                {
                    return;
                }
                else if (theAddingModality == AddingModality.OvverideExisting)
                {
                    // The existing element keeps its place and identity. Only the passed element's
                    // ValueField is used, and the passed object itself is not stored.
                    SetDataElementValue(anExistDataElement.Tag, theDataElement.ValueField);
                }
            }
            else
            {
                bool found = false;

                // Linear scan for the first element whose tag text is greater than or equal to the
                // new one. Because every tag text has the same fixed-width "GGGG,EEEE" shape, this
                // ordering follows group and then element. For example, with 0008,0005 and
                // 0010,0010 present, adding 0008,0020 inserts at index 1. Equality cannot occur
                // here, because FindDataElement already found no match.
                for (int i = 0; i < DataElements.Count; i++)
                {
                    if (string.Compare(theDataElement.Tag.ToString(), DataElements[i].Tag.ToString()) <= 0)
                    {
                        DataElements.Insert(i, theDataElement);
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // Reached when the list is empty or the new tag sorts after every existing
                    // one.
                    DataElements.Add(theDataElement);
                }
            }
        }

        public void AddDataset(Dataset theDataset)
        {
            // Merges with the overwrite policy.
            AddDataset(theDataset, AddingModality.OvverideExisting);
        }

        public void AddDataset(Dataset theDataset, AddingModality theAddingModality)
        {
            // Elements are applied one at a time. With RaiseException, elements added before the
            // duplicate stay in this dataset. Newly inserted elements are the same instances as in
            // theDataset, so both datasets then share them.
            foreach (DataElement aDataElement in theDataset.DataElements)
            {
                AddDataElement(aDataElement, theAddingModality);
            }
        }

        public void SetDataElementValue(DataElementTag theDataElementTag, byte[] theValueField)
        {
            // An absent tag is silently ignored; nothing is added.
            DataElement aDataElement = GetDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                aDataElement.UpdateValue(theValueField);
            }
        }

        public DataElement GetDataElement(DataElementTag theDataElementTag)
        {
            return FindDataElement(theDataElementTag);
        }

        /// <summary>
        /// Returns whatever the element's Value property yields. The result is null only when the
        /// tag is absent, unless Value itself is null.
        /// </summary>
        public object GetDataElementValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                return aDataElement.Value;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Template for every typed getter below. It finds the element by tag text and constructs
        /// the type from the raw ValueField. A VRValidationException is logged as a warning and the
        /// method returns null. Any other exception is rethrown. Callers therefore get null for
        /// both a missing tag and an invalid value and cannot tell them apart.
        /// </summary>
        public UI GetDataElementUIValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new UI(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    // The warning carries the exception message and the tag text so the failing
                    // element can be located. Execution then falls through to the final return
                    // null.
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{B227E596-CCB2-4f98-B386-FDA287C1F4F0}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            // Reached when the tag is absent or validation failed.
            return null;
        }

        /// <summary>
        /// Like GetDataElementUIValue, but the bytes are decoded with this dataset's character set.
        /// </summary>
        public PN GetDataElementPNValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    // GetDatasetEncoding re-reads 0008,0005 each time, falling back to "ISO_IR 6",
                    // so a later change to that element affects later reads.
                    return new PN(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{6F5F05F6-435A-4f27-B6D3-C2AE14AA434E}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoded with the dataset character set, like PN.
        /// </summary>
        public LO GetDataElementLOValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new LO(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{8C77963B-D8D9-4ff5-9202-4C7217A4FB02}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone; no character set is passed.
        /// </summary>
        public DA GetDataElementDAValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new DA(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{5FC3199B-4EE4-4441-8BF6-35BBE3FF01A9}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone, like DA.
        /// </summary>
        public TM GetDataElementTMValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new TM(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{49381956-D937-414c-8878-65DCADB7AEEC}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone.
        /// </summary>
        public DT GetDataElementDTValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new DT(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{29E3B188-D30E-40a3-81A7-307BD7EA9CE5}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoded with the dataset character set.
        /// </summary>
        public SH GetDataElementSHValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new SH(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{5131E8FF-5D84-45a8-9922-49E6744B4954}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone.
        /// </summary>
        public AE GetDataElementAEValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new AE(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{D1A7E725-7CB3-4a96-856C-5F1E27F41C30}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes with no character set or byte-order argument.
        /// </summary>
        public OB GetDataElementOBValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new OB(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{82C047D0-EF9F-47b7-8C7D-B5B2034EAB50}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes with no character set or byte-order argument.
        /// </summary>
        public OW GetDataElementOWValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new OW(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{D581F6D3-870D-418d-B94C-D59D490D033F}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes only. Any byte-order handling is left to the UL constructor.
        /// </summary>
        public UL GetDataElementULValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new UL(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{98DBDF74-05FB-4523-98EC-D778A3E766B9}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes only, like UL.
        /// </summary>
        public US GetDataElementUSValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new US(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{076C2BF2-BEE3-4e7e-B586-E1FC2012FF5A}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes only.
        /// </summary>
        public SS GetDataElementSSValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new SS(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{6CA10DE0-62C9-475a-91ED-2FE06BE670B5}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from the raw bytes only.
        /// </summary>
        public AT GetDataElementATValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new AT(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{DCE7F2E9-F0ED-4f96-8593-ECC24792CAAE}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Also used by GetDatasetEncoding, so a CS validation failure here logs a warning and
        /// makes the dataset fall back to its default encoding.
        /// </summary>
        public CS GetDataElementCSValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new CS(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{6F25454E-FF5F-492a-91E1-C0E4EF4C0E4E}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone.
        /// </summary>
        public IS GetDataElementISValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new IS(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{E49AE4CF-E78F-439c-B8B6-5B8A38291456}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoded with the dataset character set.
        /// </summary>
        public LT GetDataElementLTValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new LT(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{C0B0EA2B-4C02-4c89-BD6B-BCC0D2202DC9}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoded with the dataset character set.
        /// </summary>
        public UT GetDataElementUTValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new UT(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{C5E81DAA-9032-42e8-ABB8-788216D3192E}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Decoded with the dataset character set.
        /// </summary>
        public ST GetDataElementSTValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new ST(aDataElement.ValueField, GetDatasetEncoding());
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{45F7522B-B569-4bd7-88AF-68EB5E3A7D9B}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone.
        /// </summary>
        public AS GetDataElementASValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new AS(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{753AADEE-07FD-4b55-BE08-A7A1182EEAA4}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Built from bytes alone.
        /// </summary>
        public DS GetDataElementDSValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return new DS(aDataElement.ValueField);
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{50DF57B8-77D8-4755-8251-D9A92A40A963}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other getters, this builds no new object and returns the element's
        /// ItemSequenceField as-is. The result is null both when the tag is absent and when that
        /// field is null.
        /// </summary>
        public List<SequenceItem> GetDataElementSQValue(DataElementTag theDataElementTag)
        {
            DataElement aDataElement = FindDataElement(theDataElementTag);

            if (aDataElement != null)
            {
                try
                {
                    return aDataElement.ItemSequenceField;
                }
                catch (VRValidationException e)
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Warning, "{8B940A08-C287-4c9d-A947-436F870819C8}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, e.Message, "DataElementTag=" + aDataElement.Tag.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every element whose tag text matches, in list order and depth-first. A matching
        /// element is added before the search descends into its own items. Passing a null list
        /// makes the method create one, which the caller receives through ref. With theRecursive
        /// false, only this dataset's top level is searched. For example, a tag present at top
        /// level and inside two items of one sequence yields three entries, top-level first.
        /// </summary>
        public void FindDataElements(DataElementTag theDataElementTag, ref List<DataElement> theDataElements, bool theRecursive)
        {
            if (theDataElements == null)
            {
                theDataElements = new List<DataElement>();
            }

            foreach (DataElement aDataElement in DataElements)
            {
                if (aDataElement.Tag.ToString() == theDataElementTag.ToString())
                {
                    theDataElements.Add(aDataElement);
                }

                if ((aDataElement.ItemSequenceField != null) & theRecursive)
                {
                    foreach (SequenceItem aSequenceItem in aDataElement.ItemSequenceField)
                    {
                        // Nested datasets are always searched recursively once recursion has
                        // started.
                        aSequenceItem.Dataset.FindDataElements(theDataElementTag, ref theDataElements, true);
                    }
                }
            }
        }

        /// <summary>
        /// Public and mutable. Direct edits bypass AddDataElement, so the ascending tag-text order
        /// that sorted insertion relies on is kept only by convention.
        /// </summary>
        public List<DataElement> DataElements;

        private DataElement FindDataElement(DataElementTag theDataElementTag)
        {
            // Linear search that returns the first match by tag text, or null if there is none.
            return DataElements.Find(delegate(DataElement DataElementToTest) { return DataElementToTest.Tag.ToString() == theDataElementTag.ToString(); });
        }

        #region Serializer

        /// <summary>
        /// Sums each element's outer length for the given structure, so an empty dataset gives 0.
        /// SequenceItem.GetInnerLength uses this value for nested datasets.
        /// </summary>
        public uint GetLength(DataElementStructures theDataElementStructure)
        {
            uint anOuterDatasetLength = 0;

            foreach (DataElement aDataElement in DataElements)
            {
                anOuterDatasetLength = anOuterDatasetLength
                    + aDataElement.GetOuterLength(theDataElementStructure);
            }

            return anOuterDatasetLength;
        }
        #endregion

        /// <summary>
        /// Concatenates each element's dump lines in list order; an empty dataset gives an empty
        /// list.
        /// </summary>
        public List<string> Dump()
        {
            List<string> aDump = new List<string>();

            foreach (DataElement aDataElement in DataElements)
            {
                foreach (string aLine in aDataElement.Dump())
                {
                    aDump.Add(aLine);
                }
            }

            return aDump;
        }

        /// <summary>
        /// Walks the prototype in its own order and takes the source's element for each tag where
        /// one exists, otherwise the prototype's. Source elements whose tags are not in the
        /// prototype are dropped. For example, a prototype with 0008,0000, 0009,0010, 0010,0010 and
        /// 0010,0020, merged with a source holding 0010,0010 and 0020,000D, gives the source's
        /// 0010,0010 followed by the prototype's 0010,0020. The result shares element instances
        /// with both inputs and is not re-sorted.
        /// </summary>
        public static Dataset MergeDataset(Dataset thePrototypeDataset, Dataset theSourceDataset)
        {
            List<DataElement> aDataElements = new List<DataElement>();

            foreach (DataElement aPrototypeDataElement in thePrototypeDataset.DataElements)
            {
                // can't be a group length tag and can't be a private tag
                if ((aPrototypeDataElement.Tag.ElementNumber > 0) && (aPrototypeDataElement.Tag.GroupNumber % 2 == 0))
                {
                    DataElement aSourceDataElement = theSourceDataset.GetDataElement(aPrototypeDataElement.Tag);

                    if (aSourceDataElement != null)
                    {
                        aDataElements.Add(aSourceDataElement);
                    }
                    else
                    {
                        aDataElements.Add(aPrototypeDataElement);
                    }
                }
            }

            return new Dataset(aDataElements);
        }
    }
}
