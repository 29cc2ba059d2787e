/*
 * Defines a class with no state or behavior beyond an empty parameterless constructor.
 */
namespace Beltevan.SDK.Core.Modules.RIL.Datasets
{
    public class MDL_RIL_REPORT2
    {
        public MDL_RIL_REPORT2()
        {
        }
    }
}
