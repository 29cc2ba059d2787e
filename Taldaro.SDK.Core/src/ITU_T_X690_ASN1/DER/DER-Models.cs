namespace Taldaro.SDK.Core.ITU_T_X690_ASN1.DER
{
    /// <summary>
    /// The identifier classes
    /// </summary>
    public enum IdentifierClasses
    {
        /// <summary>
        /// The universal class
        /// </summary>
        Universal = 0,

        /// <summary>
        /// The application class
        /// </summary>
        Application = 1,

        /// <summary>
        /// The context-specific class
        /// </summary>
        ContextSpecific = 2,

        /// <summary>
        /// The private class
        /// </summary>
        Private = 3
    }

    /// <summary>
    /// The encoding types
    /// </summary>
    public enum EncodingTypes
    {
        /// <summary>
        /// The primitive
        /// </summary>
        Primitive = 0,

        /// <summary>
        /// The constructed
        /// </summary>
        Constructed = 1
    }
}
