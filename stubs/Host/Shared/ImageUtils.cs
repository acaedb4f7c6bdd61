// Stand-in for the host program (FTM.Shared): the image helper the album export calls.
using System.IO;

namespace FTM.Shared
{
    public static class ImageUtils
    {
        /// <summary>
        /// A JPEG copy of the picture, beside it, with the .jpg extension. The host re-encodes with
        /// its imaging library; this stand-in has none and copies the picture's bytes unchanged.
        /// </summary>
        public static string ConvertImageToJpg(string path)
        {
            var jpgPath = Path.ChangeExtension(path, ".jpg");
            File.Copy(path, jpgPath, true);
            return jpgPath;
        }
    }
}
