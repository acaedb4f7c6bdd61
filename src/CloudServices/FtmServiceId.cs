/*
 * Gives each cloud service a fixed integer, from 0 to 3.
 */
namespace Sync.JALTALOR.CloudServices
{
    public enum FtmServiceId
    {
        Sso = 0,
        FtmCloud = 1,
        FtmWeather = 2,
        AlbumWalkGallery = 3
    }
}
