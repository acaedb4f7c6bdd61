// Stand-in for the host program (MyFamily.Shared): the cloud backup settings of the open tree.
using System;

namespace MyFamily.Shared
{
    public interface ITreeVaultSettings
    {
        bool? TreeVaultIncludeMedia { get; set; }
        bool? TreeVaultAutoBackup { get; set; }
        void ResetTreeVaultAutoBackup();
        Uri LastFileLocationURI { get; }
        bool? TotalMediaSizeValidityFlag { get; set; }
        long? TotalMediaSize { get; set; }
    }
}
