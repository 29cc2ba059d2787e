/*
 * Lists twelve kinds of data operation, from Create to GetPrevious, as enum values.
 */
namespace Beltevan.SDK.Core.Platform.Data
{
    public enum Operations
    {
        Create,
        CreateRaw,
        CheckOverlapping,
        Read,
        Update,
        UpdateRaw,
        Delete,
        DeleteBulk,
        Garbage,
        Exists,
        GetNext,
        GetPrevious,
    }
}
