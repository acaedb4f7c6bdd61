/*
 * Lets media be handled as a stream: a per-id check picks streaming, and downloaded content
 * arrives as bytes.
 */
using System.IO;
using FTM.Data.DF;

namespace Sync.JALTALOR.CloudServices.Media
{
    internal interface ITreeVaultVirtualMediaHelperService
    {
        bool ShouldUseStream(long id, IDatabaseManager databaseManager);
        Stream GetMediaStream(long id, IDatabaseManager databaseManager, string pathToMediaDirectory);
        void OnDownloadCompleted(IDatabaseManager databaseManager, long id, byte[] content);
    }
}
