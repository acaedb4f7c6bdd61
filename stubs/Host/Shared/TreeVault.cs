// Stand-in for the host program (FTM.Shared.Interfaces, FTM.Shared.TreeVault,
// FTM.Shared.TreeVault.ArgsEvent): the progress and status interfaces the host's cloud backup UI
// hands to the sync engine.
using System;

namespace FTM.Shared.Interfaces
{
    using FTM.Shared.TreeVault;

    /// <summary>Progress of an upload, download or sync run, as the engine reports it.</summary>
    public interface IProgressNotificationTV
    {
        void Begin();
        void ResetIteration();
        void Commit();
        void Committed();
        void ContinueLoad(ProgressAction action);
        void PartOfComplete(ProgressAction action, int count);
        void SetNumberOfParts(long count);
        void End();
    }

    /// <summary>Watches the original files of media; suspended while sync writes them.</summary>
    public interface IExistenceOriginalFileWatcher
    {
        bool IsSupended { get; }
        void Suspend(bool value);
        void Resume();
    }
}

namespace FTM.Shared.TreeVault
{
    using FTM.Shared.TreeVault.ArgsEvent;

    public enum ProgressAction
    {
        Upload,
        Uploaded,
        UploadService,
        UploadCommon,
        Delete,
        Publication
    }

    public enum ProgressState
    {
        StartedQueue,
        SetNumberOfPart,
        Work,
        ResetIteration,
        Commit,
        Committed,
        FinishedQueue
    }

    /// <summary>The UI side of a progress: the reports it shows.</summary>
    public interface IUIProgressNotificationTV
    {
        event EventHandler<UploadProgressReportArgs> ReportProgress;
    }

    /// <summary>Shows cloud backup status messages to the user.</summary>
    public interface ITreeVaultStatusMessageProvider
    {
    }
}

namespace FTM.Shared.TreeVault.ArgsEvent
{
    using FTM.Shared.TreeVault;

    public class UploadProgressReportArgs : EventArgs
    {
        public UploadProgressReportArgs(ProgressState state, ProgressAction action, double percent, long count, long loaded)
        {
            State = state;
            Action = action;
            Percent = percent;
            Count = count;
            Loaded = loaded;
        }

        public ProgressState State { get; }
        public ProgressAction Action { get; }
        public double Percent { get; }
        public long Count { get; }
        public long Loaded { get; }
    }
}
