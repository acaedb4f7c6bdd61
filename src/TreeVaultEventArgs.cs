/*
 * Event data carrying four independent boolean flags, each false by default, that raisers set and
 * handlers read.
 */
using FtmFramework;
using System;
using FTM.Data.DF;

namespace Sync.JALTALOR
{
    public class TreeVaultEventArgs : EventArgs
    {
        public bool TreeVaultAutoBackup { get; set; }
        public bool TreeVaultIncludeMedia { get; set; }
        public bool DocumentNotFound { get; set; }
        public bool HasToBeUploaded { get; set; }
    }
}
