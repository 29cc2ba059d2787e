/*
 * Defines sort directions and horizontal alignments for data list columns.
 */
namespace Beltevan.SDK.Core.Platform
{
    public enum DataListSortType
    {
        Ascending,
        Descending,
        Unsorted
    }

    public enum DataListAlignment
    {
        Left,
        Right,
        Center,
    }
}
