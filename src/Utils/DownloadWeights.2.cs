/*
 * Relative weights: a media file counts ten times as much as a table (400 versus 40).
 */
namespace Sync.JALTALOR.Utils
{
    public enum DownloadWeights
    {
        Table = 40,

        MediaFile = 400
    }
}
