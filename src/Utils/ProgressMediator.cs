using System;
using System.Threading;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Sums the steps that the parallel parts of a download report and passes the running total to
    /// the caller's progress. The total is the given steps plus 400 for each media file, the steps
    /// one downloaded media file reports.
    /// </summary>
    public class ProgressMediator : IProgressExtender
    {
        private const long StepsPerMedia = 400;

        private readonly IProgressExtender _progress;
        private long _doneSteps;

        public ProgressMediator(IProgressExtender progress, long totalSteps, int mediaCount = 0)
        {
            _progress = progress;
            OnDownloadStarted(totalSteps + mediaCount * StepsPerMedia);
        }

        public long TotalSteps { get; set; }

        public void OnDownloadStarted(long totalSteps)
        {
            TotalSteps = totalSteps;
            _progress.OnDownloadStarted(totalSteps);
        }

        /// <summary>
        /// Adds the records of a finished part and reports the steps done so far against the total.
        /// </summary>
        public void ReportTableProgress(string description, long records = 0L)
        {
            var done = Interlocked.Add(ref _doneSteps, records);
            _progress.Report((Math.Min(done, TotalSteps), TotalSteps, description));
        }

        public void Report((long, long, string) value)
        {
            _progress.Report(value);
        }
    }
}
