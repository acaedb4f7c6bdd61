// Stands in for the host program (FTM.Data): small data-layer helpers the sync engine calls (value unboxing,
// where person pictures and media backups are kept, the tree file keys, the tables' numbers).
using System;
using System.IO;

namespace FTM.Data.DF.Utils
{
    public static class IntegralUnboxing
    {
        /// <summary>Any integral value (or its text) as a long; null and DBNull give 0.</summary>
        public static long ToInt64(this object value) => ToNInt64(value) ?? 0;

        public static long? ToNInt64(this object value) => value == null || value is DBNull ? (long?)null : Convert.ToInt64(value);
    }
}

namespace FTM.Data
{
    /// <summary>A person's cropped picture is kept as {person ID}.jpg in the PersonProfiles folder of the media directory.</summary>
    public static class PersonProfilesUtil
    {
        public static string GetPersonProfileFolder(string mediaDirectory) =>
            string.IsNullOrEmpty(mediaDirectory) ? null : Path.Combine(mediaDirectory, "PersonProfiles");

        public static string ConstructMediaPath(long personId, string mediaDirectory)
        {
            var folder = GetPersonProfileFolder(mediaDirectory);
            return folder == null ? null : Path.Combine(folder, personId + ".jpg");
        }
    }
}

namespace FTM.Data.DF.Utils.Media
{
    /// <summary>Before a media file is edited, the host keeps its original in the backup directory.</summary>
    public static class MediaBackuper
    {
        /// <summary>The backup directory of the open tree, set by the host when it opens the tree.</summary>
        public static string BackupDirectory { get; set; }

        public static string GetBackupDirectoryByMediaDirectory(string mediaDirectory) =>
            string.IsNullOrEmpty(mediaDirectory) ? null : Path.Combine(mediaDirectory, "Backup");

        /// <summary>"photo.jpg" of media file 7 is backed up as "photo_7.jpg".</summary>
        public static string ConstructBackupName(string fileName, long mediaFileId)
        {
            var name = Path.GetFileName(fileName.Replace('\\', '/'));
            return Path.GetFileNameWithoutExtension(name) + "_" + mediaFileId + Path.GetExtension(name);
        }
    }
}

namespace FTM.Data.NextDB
{
    public static class NextDbUtil
    {
        /// <summary>
        /// The key of the given slot, which the host opens its encrypted tree files with. The stand-in's tree files
        /// are plain SQLite: the key is only carried along and decodes nothing.
        /// </summary>
        public static byte[] GetB(int index) => BitConverter.GetBytes(index);

        /// <summary>A table's number: its place in the tree's schema, from 1; 0 for a table the schema does not hold.</summary>
        public static int GetTableID(string tableName) =>
            Array.FindIndex(FTM.Data.DB.SQLite.TreeSchema.Tables, t => string.Equals(t.Name, tableName, StringComparison.OrdinalIgnoreCase)) + 1;
    }
}

namespace FTM.Data.DB
{
    public static class DbUtil
    {
        /// <summary>The same numbering as <see cref="FTM.Data.NextDB.NextDbUtil.GetTableID"/>.</summary>
        public static int GetTableID(string tableName) => FTM.Data.NextDB.NextDbUtil.GetTableID(tableName);
    }
}
