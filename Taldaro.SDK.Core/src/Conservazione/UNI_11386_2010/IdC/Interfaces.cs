namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2010.IdC
{
    /// <summary>
    /// Marks the name kinds an AgentName can hold (NameAndSurname, FormalName).
    /// </summary>
    public interface IName
    {
    }

    /// <summary>
    /// Marks the time kinds a time reference can hold.
    /// </summary>
    public interface ITime
    {
    }

    /// <summary>
    /// Marks the metadata kinds a MoreInfo can hold (EmbeddedMetadata, ExternalMetadata).
    /// </summary>
    public interface IMetaData
    {
    }
}
