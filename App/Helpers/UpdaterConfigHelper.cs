using System.IO;
using System.Text.Json;
using App.Helpers.Updater;

namespace App.Helpers
{
    /// <summary>
    /// Keeps the updater's config as JSON at UpdaterPathHelper.UpdaterConfigPath.
    /// </summary>
    public static class UpdaterConfigHelper
    {
        /// <summary>
        /// Makes the service folder first: Install saves before it creates folders.
        /// </summary>
        public static void Save(UpdaterConfig config)
        {
            _ = Directory.CreateDirectory(UpdaterPathHelper.ServiceFolderPath);
            File.WriteAllText(UpdaterPathHelper.UpdaterConfigPath, JsonSerializer.Serialize(config));
        }

        public static UpdaterConfig Load()
        {
            var path = UpdaterPathHelper.UpdaterConfigPath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<UpdaterConfig>(File.ReadAllText(path)) ?? new UpdaterConfig()
                : new UpdaterConfig();
        }
    }
}
