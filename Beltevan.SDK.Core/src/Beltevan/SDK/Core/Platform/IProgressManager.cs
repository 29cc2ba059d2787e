/*
 * Contract for reporting progress: start with a title and maximum, announce steps, advance singly
 * or by batch, then end.
 */
namespace Beltevan.SDK.Core.Platform
{
    public interface IProgressManager
    {
        void StartProgress(string theTitle, int theMaximum);

        void AnnounceStep(string theTitle);

        void EndProgress();

        bool Stopped { get; }

        bool ProgressAndContinue();

        void ProgressBatch(int theProcessedCount);
    }
}
