/*
 * Weights for download items, where a media file's 400 is ten times a table's 40.
 */
namespace Sync.JALTALOR.Utils
{
    public enum DownloadWeights
    {
        Table = 40,
        MediaFile = 400
    }
}
