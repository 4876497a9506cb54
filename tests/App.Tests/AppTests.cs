using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using App.Helpers;
using App.Helpers.Updater;
using Serilog;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Starts stubs/update-server.sh on a free port and points the App namespace at it, with
    /// stubs/ first on PATH, before AppContext is first touched.
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        public const string ServedVersion = "7.3.1";

        private readonly Process _server;

        public StandIns()
        {
            var root = Directory.GetCurrentDirectory();
            // Climbs from the working directory to the folder holding SetUp.slnx, where stubs/
            // lives.
            while (!File.Exists(Path.Combine(root, "SetUp.slnx")))
            {
                root = Path.GetDirectoryName(root)!;
            }

            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            var port = FreePort();
            // AppContext.ServiceClient reads this only once, when it is built, so it has to be set
            // first.
            Environment.SetEnvironmentVariable("UPDATER_SERVICE_URL", $"http://localhost:{port}/");

            var startInfo = new ProcessStartInfo("bash") { ArgumentList = { Path.Combine(root, "stubs", "update-server.sh"), port.ToString() } };
            // The version test compares GetVersion's answer with this value.
            startInfo.Environment["VERSION"] = ServedVersion;
            _server = Process.Start(startInfo)!;
            // Polls every 100 ms and fails after 100 tries, about ten seconds.
            for (var tries = 0; !Listens(port); tries++)
            {
                Assert.True(tries < 100, "the update server stand-in did not start");
                Thread.Sleep(100);
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is released straight away for the
            // caller.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Listens(int port)
        {
            try
            {
                // The connect succeeds only once the server is listening; a refused connect throws
                // SocketException.
                using var client = new TcpClient("localhost", port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Runs once, after the class's last test.
            _server.Kill();
            _server.WaitForExit();
        }
    }

    public class AppTests : IClassFixture<StandIns>
    {
        private readonly string _scLog;

        public AppTests(StandIns standIns)
        {
            // Each test starts on an empty ProgramData of its own.
            var programData = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("ProgramData", programData);
            _scLog = Path.Combine(programData, "sc.log");
            // Tests read sc.exe calls back from this file, one line per call.
            Environment.SetEnvironmentVariable("SC_LOG", _scLog);
        }

        [Fact]
        public void LoggerWritesIntoTheServiceFolder()
        {
            AppContext.InitializeLogger();
            Log.Error("проверка журнала");
            // Flushing and closing releases SetUp.log so it can be read in full.
            Log.CloseAndFlush();

            Assert.Contains("проверка журнала", File.ReadAllText(Path.Combine(UpdaterPathHelper.ServiceFolderPath, "SetUp.log")));
        }

        [Fact]
        public void SavedConfigIsReadBackByAFreshLoad()
        {
            // These edits go to the shared config, which later Install calls save as well.
            AppContext.UpdaterConfig.PluginsFolderPath = "/plugins";
            AppContext.UpdaterConfig.ExtendedLogging = true;
            AppContext.UpdaterConfig.MachineToken = "token-42";

            UpdaterConfigHelper.Save(AppContext.UpdaterConfig);
            var loaded = UpdaterConfigHelper.Load();

            Assert.Equal(("/plugins", true, "token-42"), (loaded.PluginsFolderPath, loaded.ExtendedLogging, loaded.MachineToken));
        }

        [Fact]
        public void VersionIsWhatTheServerServesAndNoServerThrows()
        {
            // Passing null for both arguments sends a bare "version" request with no query string.
            Assert.Equal(StandIns.ServedVersion, AppContext.ServiceClient.GetVersion(null, null));

            // No one listens on a freshly freed port, so the connect fails and surfaces as
            // HttpRequestException.
            var nobody = new ServiceClient($"http://localhost:{StandIns.FreePort()}/");
            _ = Assert.Throws<HttpRequestException>(() => nobody.GetVersion(null, null));
        }

        [Fact]
        public void InstallTwiceLeavesTheComponentsAndRegistersTheService()
        {
            Install();
            // The second run deletes the first run's exe, ignores sc.exe's stop and delete results
            // and unzips over the files already there.
            Install();

            Assert.True(File.Exists(UpdaterPathHelper.UpdaterExePath));
            Assert.True(File.Exists(UpdaterPathHelper.PluginUpdaterExePath));
            var log = File.ReadAllLines(_scLog);
            Assert.Contains($"create Updater binPath= {UpdaterPathHelper.UpdaterExePath} start= auto", log);
            Assert.Equal("start Updater", log[^1]);
        }

        [Fact]
        public void DeleteRemovesTheComponentsAndTheService()
        {
            Install();

            UpdaterProcessHelper.KillAndDeletePluginUpdaterProcess();
            UpdaterProcessHelper.KillAndDeleteUpdaterProcess();

            Assert.False(File.Exists(UpdaterPathHelper.UpdaterExePath));
            Assert.False(File.Exists(UpdaterPathHelper.PluginUpdaterExePath));
            // The last two sc.exe calls, stop before delete, come from
            // KillAndDeleteUpdaterProcess.
            Assert.Equal(new[] { "stop Updater", "delete Updater" }, File.ReadAllLines(_scLog)[^2..]);
        }

        [Fact]
        public void DownloadTheServerCannotAnswerThrows()
        {
            UpdaterLoadHelper.CreateAllNeedFolders();

            // The error status throws inside Get, before File.Create, so no file is written.
            _ = Assert.Throws<HttpRequestException>(() =>
                AppContext.ServiceClient.DownloadFile("missing.zip", UpdaterPathHelper.TempUpdaterPackagesZipPath));
        }

        /// <summary>
        /// ConfiguratorModel.Install's steps, in its order.
        /// </summary>
        private static void Install()
        {
            // Processes are killed before their exes are deleted and downloaded again; Save runs
            // before CreateAllNeedFolders, relying on Save to create the service folder.
            UpdaterProcessHelper.KillAndDeletePluginUpdaterProcess();
            UpdaterProcessHelper.KillAndDeleteUpdaterProcess();
            UpdaterConfigHelper.Save(AppContext.UpdaterConfig);
            UpdaterLoadHelper.CreateAllNeedFolders();
            UpdaterLoadHelper.LoadUpdaterPackagesZip();
            ZipHelper.UnzipPackages(UpdaterPathHelper.TempUpdaterPackagesZipPath, UpdaterPathHelper.ServiceFolderPath);
            UpdaterLoadHelper.LoadUpdaterExe();
            UpdaterInstallHelper.InstallAndRunUpdater();
        }
    }
}
