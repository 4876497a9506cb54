using System;
using System.IO;
using App.Helpers;
using App.Helpers.Updater;
using Serilog;

namespace App
{
    /// <summary>
    /// What the whole program shares: the logger, the one config and the update server's client.
    /// </summary>
    public static class AppContext
    {
        /// <summary>
        /// Loaded from the saved file where there is one, else empty.
        /// </summary>
        public static UpdaterConfig UpdaterConfig { get; } = UpdaterConfigHelper.Load();

        public static ServiceClient ServiceClient { get; } =
            new(Environment.GetEnvironmentVariable("UPDATER_SERVICE_URL") ?? "http://localhost:5000/");

        public static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(Path.Combine(UpdaterPathHelper.ServiceFolderPath, "SetUp.log"))
                .CreateLogger();
        }
    }
}
