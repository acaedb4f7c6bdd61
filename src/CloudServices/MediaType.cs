using System;

namespace Sync.JALTALOR.CloudServices
{
    [Flags]
    public enum MediaType
    {
        /// <summary>
        /// photos
        /// </summary>
        SpecialDataImportant = 0x01,

        /// <summary>
        /// audio || video
        /// </summary>
        SpecialDataUsual = 0x02,

        CommonDataUsual = 0x04,

        /// <summary>
        /// logo 
        /// </summary>
        Service = 0x100,

        /// <summary>
        /// All leaves out Service, so logo media is excluded unless it is asked for explicitly.
        /// </summary>
        All = SpecialDataImportant | SpecialDataUsual | CommonDataUsual
    }
}
