using System.IO.Compression;

namespace App.Helpers
{
    public static class ZipHelper
    {
        /// <summary>
        /// Extracts over what is there, so a second install over a first passes.
        /// </summary>
        public static void UnzipPackages(string zipPath, string folderPath) =>
            ZipFile.ExtractToDirectory(zipPath, folderPath, overwriteFiles: true);
    }
}
