namespace D360V4.Core.Data.VR
{ 
    /// <summary>This is the Data Element's value representation interface.</summary>
    public interface IVR
    {
        /// <summary>DICOM value representation, in software, its an enumerated value.</summary>
        VR.ValueRepresentations VR { get; }

        /// <summary>Encoded Value obtained after all processing which includes byte ordering.</summary>
        byte[] Value { get; }

        /// <summary>
        /// Defines whether VR has no known character, for instance, a string that has just spaces is empty.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>DICOM value multiplicity, that is the number of permitted values, the data element may have.</summary>
        int VM { get; }
    }
}
