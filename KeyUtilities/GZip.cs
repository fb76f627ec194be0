using System;
using System.IO;
using System.IO.Compression;

namespace KeyUtilities
{
    /// <summary>
    /// Outcome of GZip.Compress.
    /// </summary>
    public class GZipResult
    {
        public bool ErrorValue;
        public int FileCountValue;
    }

    /// <summary>
    /// Packs files of a folder into one .zip archive.
    /// </summary>
    public class GZip
    {
        /// <summary>
        /// Packs the files of srcDir that match the pattern into destDir\zipName; an existing
        /// archive of that name is replaced when overwrite is set, else it is an error.
        /// </summary>
        public GZipResult Compress(string srcDir, string pattern, SearchOption option, string destDir, string zipName, bool overwrite)
        {
            GZipResult result = new GZipResult();
            try
            {
                string zipPath = Path.Combine(destDir, zipName);
                Directory.CreateDirectory(destDir);
                if (File.Exists(zipPath))
                {
                    if (!overwrite)
                    {
                        result.ErrorValue = true;
                        return result;
                    }
                    File.Delete(zipPath);
                }
                string root = Path.GetFullPath(srcDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(srcDir, pattern, option))
                    {
                        string entry = Path.GetFullPath(file).Substring(root.Length).Replace('\\', '/');
                        zip.CreateEntryFromFile(file, entry);
                        result.FileCountValue++;
                    }
                }
            }
            catch (Exception)
            {
                result.ErrorValue = true;
            }
            return result;
        }
    }
}
