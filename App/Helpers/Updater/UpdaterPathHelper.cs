using System;
using System.IO;

namespace App.Helpers.Updater
{
    /// <summary>
    /// Where the updater lives. Read on each use, from the ProgramData environment variable that
    /// Windows sets; elsewhere the common application data folder, unless ProgramData is set.
    /// </summary>
    public static class UpdaterPathHelper
    {
        public static string ServiceFolderPath =>
            Path.Combine(Environment.GetEnvironmentVariable("ProgramData")
                ?? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Updater");

        public static string UpdaterConfigPath => Path.Combine(ServiceFolderPath, "UpdaterConfig.json");

        public static string UpdaterExePath => Path.Combine(ServiceFolderPath, "Updater.exe");

        /// <summary>
        /// Comes out of the packages zip.
        /// </summary>
        public static string PluginUpdaterExePath => Path.Combine(ServiceFolderPath, "PluginUpdater.exe");

        public static string TempUpdaterPackagesZipPath => Path.Combine(ServiceFolderPath, "Temp", "packages.zip");
    }
}
