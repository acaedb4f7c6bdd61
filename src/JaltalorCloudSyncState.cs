/*
 * Holds the cloud sync state of a document; only code in the same assembly can set DocumentState.
 */
using FTM.Data.DF;
using Library.JaltalorCloudService;
using Sync.JALTALOR.Services.DownloadingServices;
using Sync.JALTALOR.Services.UploadingServices;
using System.Diagnostics.CodeAnalysis;

namespace Sync.JALTALOR
{
    public class JaltalorCloudSyncState
    {
        public DocumentState DocumentState { get; internal set; } = null!;
    }
}
