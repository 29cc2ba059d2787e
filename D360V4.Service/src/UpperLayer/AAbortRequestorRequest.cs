/*
 * Abort request type that declares no fields or members of its own.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortRequestorRequest
    {
    }
}
