namespace D360V4.Service.UpperLayer
{
    /// <summary>
    /// Marks an indication or confirmation primitive that the upper layer issues to the service user.
    /// </summary>
    public interface IIndicationOrConfirmation
    {
    }
}
