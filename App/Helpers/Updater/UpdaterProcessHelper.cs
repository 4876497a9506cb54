using System.Diagnostics;
using System.IO;

namespace App.Helpers.Updater
{
    /// <summary>
    /// Stops and removes the updater's components. Both methods pass where nothing is installed.
    /// </summary>
    public static class UpdaterProcessHelper
    {
        /// <summary>
        /// Stops and unregisters the service first; their exit codes are not checked, as on a first
        /// install there is no service yet.
        /// </summary>
        public static void KillAndDeleteUpdaterProcess()
        {
            _ = UpdaterInstallHelper.RunServiceControl("stop", UpdaterInstallHelper.ServiceName);
            _ = UpdaterInstallHelper.RunServiceControl("delete", UpdaterInstallHelper.ServiceName);
            KillAndDelete("Updater", UpdaterPathHelper.UpdaterExePath);
        }

        public static void KillAndDeletePluginUpdaterProcess() =>
            KillAndDelete("PluginUpdater", UpdaterPathHelper.PluginUpdaterExePath);

        /// <summary>
        /// Waits for each killed process to exit, so its exe is no longer locked.
        /// </summary>
        private static void KillAndDelete(string processName, string exePath)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                process.Kill();
                process.WaitForExit();
            }

            if (File.Exists(exePath))
            {
                File.Delete(exePath);
            }
        }
    }
}
