using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace BriraTix
{
    /// <summary>
    /// Zips a folder into a .zip file (the .dralator export: a "json" file and an "image" folder)
    /// and unzips one. Paths may be given with '\' separators (the callers build them so); on a
    /// system whose separator is '/' they are turned into '/' first. Entry names inside the
    /// archive always use '/'; names written with '\' by other zip tools are read as well.
    /// </summary>
    public class ZipHelper
    {
        private static readonly ZipHelper _instance = new ZipHelper();

        private ZipHelper()
        {
        }

        public static ZipHelper GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Writes every file and folder under <paramref name="directory"/> into a new zip file at
        /// <paramref name="zipPath"/> (replacing one that is there), with paths relative to the
        /// folder. Level 0 stores the files, 1 to 5 compress fast, higher levels compress best.
        /// </summary>
        public void ZipFileFromDirectory(string directory, string zipPath, int level)
        {
            directory = NormalizePath(directory);
            zipPath = NormalizePath(zipPath);
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException(directory);
            }
            string root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            string fullZipPath = Path.GetFullPath(zipPath);
            string zipDir = Path.GetDirectoryName(fullZipPath);
            if (!string.IsNullOrEmpty(zipDir))
            {
                Directory.CreateDirectory(zipDir);
            }
            if (File.Exists(fullZipPath))
            {
                File.Delete(fullZipPath);
            }
            CompressionLevel compression = ToCompressionLevel(level);

            using (FileStream stream = new FileStream(fullZipPath, FileMode.CreateNew, FileAccess.Write))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string fullFile = Path.GetFullPath(file);
                    if (string.Equals(fullFile, fullZipPath, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    ZipArchiveEntry entry = archive.CreateEntry(GetEntryName(root, fullFile), compression);
                    entry.LastWriteTime = File.GetLastWriteTime(fullFile);
                    using (Stream input = File.OpenRead(fullFile))
                    using (Stream output = entry.Open())
                    {
                        input.CopyTo(output);
                    }
                }
                // Empty folders (an export without images still has its "image" folder) are
                // kept as folder entries.
                foreach (string dir in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
                {
                    if (Directory.GetFileSystemEntries(dir).Length == 0)
                    {
                        archive.CreateEntry(GetEntryName(root, Path.GetFullPath(dir)) + "/");
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the zip file into <paramref name="directory"/> (made when missing; files
        /// already there are overwritten) and returns the full paths of the extracted files, in
        /// archive order. Entries that would land outside the folder are skipped. A file that is
        /// not a zip file throws InvalidDataException.
        /// </summary>
        public string[] UnZip(string zipPath, string directory)
        {
            zipPath = NormalizePath(zipPath);
            directory = NormalizePath(directory);
            string root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(root);

            List<string> files = new List<string>();
            using (FileStream stream = new FileStream(zipPath, FileMode.Open, FileAccess.Read))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string name = entry.FullName.Replace('\\', '/');
                    bool isDirectory = name.EndsWith("/", StringComparison.Ordinal);
                    name = name.Trim('/');
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    string target = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)));
                    if (!target.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    if (isDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = entry.Open())
                    using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
                    {
                        input.CopyTo(output);
                    }
                    files.Add(target);
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// '\' becomes the system's separator where that is '/'; on Windows the path is kept.
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (Path.DirectorySeparatorChar == '/')
            {
                return path.Replace('\\', '/');
            }
            return path;
        }

        private static string GetEntryName(string root, string fullPath)
        {
            return fullPath.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static CompressionLevel ToCompressionLevel(int level)
        {
            if (level <= 0)
            {
                return CompressionLevel.NoCompression;
            }
            if (level <= 5)
            {
                return CompressionLevel.Fastest;
            }
            return CompressionLevel.Optimal;
        }
    }

    /// <summary>
    /// Where exports are put together and imports are unpacked.
    /// </summary>
    public static class ZipPath
    {
        /// <summary>
        /// The work folder for zipping and unzipping, under the user's application data
        /// (…/DralaTorAPP/DralaTor/ZipTemp), without a trailing separator. The callers empty it
        /// and make it themselves.
        /// </summary>
        public static string tempFilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "DralaTorAPP", "DralaTor", "ZipTemp");
            }
        }
    }
}
