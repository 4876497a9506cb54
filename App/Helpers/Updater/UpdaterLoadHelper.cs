using System.IO;

namespace App.Helpers.Updater
{
    /// <summary>
    /// Downloads the updater's components from the update server.
    /// </summary>
    public static class UpdaterLoadHelper
    {
        /// <summary>
        /// Makes the service folder and the temp folder inside it that the zip is downloaded to.
        /// </summary>
        public static void CreateAllNeedFolders() =>
            _ = Directory.CreateDirectory(Path.GetDirectoryName(UpdaterPathHelper.TempUpdaterPackagesZipPath)!);

        public static void LoadUpdaterPackagesZip() =>
            AppContext.ServiceClient.DownloadFile("packages.zip", UpdaterPathHelper.TempUpdaterPackagesZipPath);

        public static void LoadUpdaterExe() =>
            AppContext.ServiceClient.DownloadFile("Updater.exe", UpdaterPathHelper.UpdaterExePath);
    }
}
