// Stand-in for the host program (FTM.Shared): the host's file helpers, its data folder and its
// record of cloud jobs still open (one small file per job, so that jobs left open by a run that
// ended early are cleaned up by the next one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FTM.Shared
{
    public static class FileUtils
    {
        private static string _dataFolder;

        /// <summary>
        /// The folder of the host's own files (settings, caches, job records, logs). Set it, or the
        /// SYNC_JALTALOR_HOST_DATA environment variable; otherwise a folder under the user's local
        /// application data.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                if (_dataFolder != null)
                    return _dataFolder;
                var env = Environment.GetEnvironmentVariable("SYNC_JALTALOR_HOST_DATA");
                return !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sync.JALTALOR.Host");
            }
            set => _dataFolder = value;
        }

        public static string LongTermCacheDirectory => Path.Combine(DataFolder, "Cache");

        /// <summary>The file of the tree that is open in the program.</summary>
        public static string FtmTreeDataFilePath { get; set; }

        /// <summary>The media folder that belongs to a tree file: "&lt;tree name&gt; Media" beside it.</summary>
        public static string GetMediaDirectory(string treeFilePath)
        {
            if (string.IsNullOrEmpty(treeFilePath))
                return null;
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(treeFilePath)), Path.GetFileNameWithoutExtension(treeFilePath) + " Media");
        }

        private static string CurrentMediaDirectory => GetMediaDirectory(FtmTreeDataFilePath);

        /// <summary>Whether the path lies in the open tree's media folder.</summary>
        public static bool IsMediaInMediaFolder(string path)
        {
            var mediaDir = CurrentMediaDirectory;
            if (mediaDir == null || string.IsNullOrEmpty(path))
                return false;
            var dir = mediaDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(dir, StringComparison.Ordinal);
        }

        /// <summary>The path the file of the same name has in the open tree's media folder.</summary>
        public static string GetMediaPathInMediaFolder(string path)
        {
            var mediaDir = CurrentMediaDirectory;
            return mediaDir == null ? path : Path.Combine(mediaDir, Path.GetFileName(path));
        }

        /// <summary>A path in the host's temporary folder for name.extension; the file is made when <paramref name="create"/>.</summary>
        public static string CreateTempFile(string name, string extension, bool create)
        {
            var dir = Path.Combine(DataFolder, "Temp");
            Directory.CreateDirectory(dir);
            var path = Utils.FindNextAvailableFileName(dir, name, "." + extension.TrimStart('.'));
            if (create)
                File.Create(path).Dispose();
            return path;
        }

        public static string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);
        public static string GetExtension(string path) => Path.GetExtension(path);
        public static bool Exists(string path) => File.Exists(path);
        public static void Delete(string path) => File.Delete(path);
        public static void Copy(string source, string destination, bool overwrite = false) => File.Copy(source, destination, overwrite);

        public static void DeleteFiles(string directory, string searchPattern)
        {
            if (!Directory.Exists(directory))
                return;
            foreach (var file in Directory.GetFiles(directory, searchPattern))
                File.Delete(file);
        }

        #region Open cloud jobs

        // One folder per kind of job (data or media) and per store flag; a job is a file named
        // after its id, holding the error it stopped with (empty while none).
        private static string JobsFolder(bool isMedia, bool store)
            => Path.Combine(DataFolder, "Jobs", store ? "Current" : "Previous", isMedia ? "Media" : "Data");

        private static string JobFile(string jobId, bool isMedia, bool store)
            => Path.Combine(JobsFolder(isMedia, store), jobId + ".job");

        /// <summary>Records a job as open.</summary>
        public static void SetJobID(string jobId, bool isMedia, bool store)
        {
            if (string.IsNullOrEmpty(jobId))
                return;
            Directory.CreateDirectory(JobsFolder(isMedia, store));
            File.WriteAllText(JobFile(jobId, isMedia, store), "");
        }

        /// <summary>Drops the record of a job.</summary>
        public static void RemoveJobID(this string jobId, bool isMedia, bool store)
        {
            if (string.IsNullOrEmpty(jobId))
                return;
            File.Delete(JobFile(jobId, isMedia, store));
        }

        /// <summary>Keeps the error a job stopped with in its record.</summary>
        public static void SetUncleanedJobError(string jobId, bool isMedia, string error, bool store)
        {
            if (string.IsNullOrEmpty(jobId))
                return;
            Directory.CreateDirectory(JobsFolder(isMedia, store));
            File.WriteAllText(JobFile(jobId, isMedia, store), error ?? "");
        }

        /// <summary>The error kept for a job, "" when none was kept, null when the job has no record.</summary>
        public static string GetUncleanedJobError(string jobId, bool isMedia, bool store)
        {
            var file = JobFile(jobId, isMedia, store);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>The error kept for a job in whichever record it has.</summary>
        public static string GetUncleanedJobError(string jobId)
        {
            return new[] { (false, true), (true, true), (false, false), (true, false) }
                .Select(k => GetUncleanedJobError(jobId, k.Item1, k.Item2))
                .FirstOrDefault(e => e != null);
        }

        /// <summary>The recorded jobs of a kind: job id to its record, for <see cref="RemoveUncleanedJobID"/>.</summary>
        public static Dictionary<string, string> GetUncleanedJobsID(bool isMedia, bool store)
        {
            var dir = JobsFolder(isMedia, store);
            if (!Directory.Exists(dir))
                return new Dictionary<string, string>();
            return Directory.GetFiles(dir, "*.job").ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => f);
        }

        /// <summary>Drops a record got from <see cref="GetUncleanedJobsID"/>.</summary>
        public static void RemoveUncleanedJobID(string record) => File.Delete(record);

        #endregion
    }
}
