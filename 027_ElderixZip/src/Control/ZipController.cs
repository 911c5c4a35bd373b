using System;
using System.IO;
using System.IO.Compression;

namespace Elderix.Zip.Control
{
    /// <summary>
    /// Unpacks zip archives (configuration packages, plugin packages) into folders.
    /// </summary>
    public static class ZipController
    {
        /// <summary>
        /// Unpacks the zip file into a new folder under the temp folder and returns that folder.
        /// </summary>
        public static string UnzipToTempFolder(string zipFile)
        {
            return UnzipToTempFolder(File.ReadAllBytes(zipFile));
        }

        /// <summary>
        /// Unpacks the zip data into a new folder under the temp folder and returns that folder.
        /// </summary>
        public static string UnzipToTempFolder(byte[] data)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            UnzipToFolder(data, folder);
            return folder;
        }

        /// <summary>
        /// Unpacks the zip data into the folder, overwriting files of the same name.
        /// </summary>
        public static void UnzipToFolder(byte[] data, string folder)
        {
            Directory.CreateDirectory(folder);
            using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    var target = Path.Combine(folder, entry.FullName.Replace('\\', '/'));
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }
    }
}
