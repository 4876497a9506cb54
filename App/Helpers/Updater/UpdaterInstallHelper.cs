/*
 * Registers the updater's exe as a Windows service that starts automatically, then starts it, by
 * running sc.exe with no window and reading back its exit code and output. The checked path throws
 * on any nonzero exit code, so a failed create stops the install before start runs.
 * UpdaterProcessHelper calls RunServiceControl directly for stop and delete and ignores their
 * results.
 */
using System;
using System.Diagnostics;

namespace App.Helpers.Updater
{
    /// <summary>
    /// Registers and starts the updater as a Windows service through sc.exe.
    /// </summary>
    public static class UpdaterInstallHelper
    {
        internal const string ServiceName = "Updater";

        public static void InstallAndRunUpdater()
        {
            // sc.exe wants each option name with its equals sign as one token and the value as the
            // next, so a path with spaces stays a single argument.
            RunServiceControlChecked("create", ServiceName, "binPath=", UpdaterPathHelper.UpdaterExePath, "start=", "auto");
            RunServiceControlChecked("start", ServiceName);
        }

        /// <summary>
        /// Runs sc.exe and gives its exit code and what it printed.
        /// </summary>
        internal static (int ExitCode, string Output) RunServiceControl(params string[] arguments)
        {
            var startInfo = new ProcessStartInfo("sc.exe")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
            };
            foreach (var argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using var process = Process.Start(startInfo)!;
            // Reading all output before WaitForExit keeps sc.exe from blocking on a full output
            // pipe.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output);
        }

        private static void RunServiceControlChecked(params string[] arguments)
        {
            var (exitCode, output) = RunServiceControl(arguments);
            // Only zero counts as success; the message carries the full command line and what
            // sc.exe printed.
            if (exitCode != 0)
            {
                throw new InvalidOperationException($"sc.exe {string.Join(" ", arguments)} вернул код {exitCode}: {output}");
            }
        }
    }
}
