/*
 * Drives the configurator window. Its settings properties read and write the shared
 * AppContext.UpdaterConfig directly, and its actions run saving, installing, removing and a
 * startup version check on worker threads. Each action sets the loading state before it starts its
 * task, updates the message as steps go on, and clears it in a finally block. Errors are logged
 * and shown in a message box owned by the window, always through its Dispatcher, because a window
 * may only be touched on its own thread.
 */
using App;
using App.Helpers;
using App.Helpers.Updater;
using Serilog;
using SetUp.Wpf.Base;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace SetUp.Wpf.Models
{
    public class ConfiguratorModel : BaseModel
    {
        /// <summary>
        /// Each setting writes straight into AppContext.UpdaterConfig and raises a notice only when
        /// the value changes; nothing is saved until SaveConfig or Install saves that object.
        /// </summary>
        public string? PluginsFolderPath
        {
            get => AppContext.UpdaterConfig.PluginsFolderPath;
            set
            {
                if (AppContext.UpdaterConfig.PluginsFolderPath != value)
                {
                    AppContext.UpdaterConfig.PluginsFolderPath = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ExtendedLogging
        {
            get => AppContext.UpdaterConfig.ExtendedLogging;
            set
            {
                if (AppContext.UpdaterConfig.ExtendedLogging != value)
                {
                    AppContext.UpdaterConfig.ExtendedLogging = value;
                    OnPropertyChanged();
                }
            }
        }

        public string? MachineToken
        {
            get => AppContext.UpdaterConfig.MachineToken;
            set
            {
                if (AppContext.UpdaterConfig.MachineToken != value)
                {
                    AppContext.UpdaterConfig.MachineToken = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The startup check compares this as an exact string with the service's version, so any
        /// difference, such as "0.1.1", closes the window.
        /// </summary>
        public string ReleaseVersion => "0.1.0";

        public string ReleaseType => "dev";

        internal override void Run()
        {
            // MvvmFactory calls this once the view model and its window are set, which the check
            // needs. It only starts the check on a worker thread and returns before it finishes.
            CheckingRelevanceOfConfiguratorVersion();
        }

        /// <summary>
        /// The first SetLoadingMessage call runs on the calling thread, so the busy state shows
        /// before the task starts; the task then replaces the default message.
        /// </summary>
        public void SaveConfig()
        {
            SetLoadingMessage();

            _ = Task.Run(() =>
            {
                try
                {
                    SetLoadingMessage("Сохранение конфига.");

                    UpdaterConfigHelper.Save(AppContext.UpdaterConfig);
                }
                catch (System.Exception ex)
                {
                    Log.Error(ex, ex.Message);

                    ViewModel.Window.Dispatcher.Invoke(() =>
                    {
                        _ = MessageBox.Show(ViewModel.Window, $"Сохранение конфига завершилось ошибкой: {ex.Message}");
                    });
                }
                finally
                {
                    ClearLoadingMessage();
                }
            });
        }

        /// <summary>
        /// Calls the two KillAndDelete helpers first, then saves the config, creates folders,
        /// downloads the package zip, unpacks it from the temp path into the service folder, loads
        /// the exe, and finally installs and runs it; each step relies on the one before it.
        /// </summary>
        public void Install()
        {
            SetLoadingMessage();

            _ = Task.Run(() =>
            {
                try
                {
                    SetLoadingMessage("Удаление устаревших компонентов.");

                    UpdaterProcessHelper.KillAndDeletePluginUpdaterProcess();
                    UpdaterProcessHelper.KillAndDeleteUpdaterProcess();

                    SetLoadingMessage("Сохранение конфига.");

                    UpdaterConfigHelper.Save(AppContext.UpdaterConfig);

                    SetLoadingMessage("Загрузка компонентов.");

                    UpdaterLoadHelper.CreateAllNeedFolders();
                    UpdaterLoadHelper.LoadUpdaterPackagesZip();

                    SetLoadingMessage("Установка компонентов.");

                    ZipHelper.UnzipPackages(UpdaterPathHelper.TempUpdaterPackagesZipPath, UpdaterPathHelper.ServiceFolderPath);
                    
                    UpdaterLoadHelper.LoadUpdaterExe();
                    UpdaterInstallHelper.InstallAndRunUpdater();
                }
                catch (System.Exception ex)
                {
                    // Any failure removes whatever was partly installed. The error is logged and
                    // shown even if this cleanup throws, and finally still runs.
                    try
                    {
                        SetLoadingMessage("Удаление компонентов.");

                        UpdaterProcessHelper.KillAndDeletePluginUpdaterProcess();
                        UpdaterProcessHelper.KillAndDeleteUpdaterProcess();
                    }
                    finally
                    {
                        Log.Error(ex, ex.Message);

                        ViewModel.Window.Dispatcher.Invoke(() =>
                        {
                            _ = MessageBox.Show(ViewModel.Window, $"Установка компонентов завершилось ошибкой: {ex.Message}");
                        });
                    }
                }
                finally
                {
                    ClearLoadingMessage();
                }
            });
        }

        /// <summary>
        /// Runs the same two KillAndDelete calls that Install uses for cleanup; a failure is logged
        /// and shown, and the loading state is still cleared.
        /// </summary>
        public void Delete()
        {
            SetLoadingMessage();

            _ = Task.Run(() =>
            {
                try
                {
                    SetLoadingMessage("Удаление компонентов.");

                    UpdaterProcessHelper.KillAndDeletePluginUpdaterProcess();
                    UpdaterProcessHelper.KillAndDeleteUpdaterProcess();
                }
                catch (System.Exception ex)
                {
                    Log.Error(ex, ex.Message);

                    ViewModel.Window.Dispatcher.Invoke(() =>
                    {
                        _ = MessageBox.Show(ViewModel.Window, $"Удаление компонентов завершилось ошибкой: {ex.Message}");
                    });
                }
                finally
                {
                    ClearLoadingMessage();
                }
            });
        }

        /// <summary>
        /// Goes through the Dispatcher so it can be called from any thread; Dispatcher.Invoke waits
        /// until the window's Close has run.
        /// </summary>
        public void Close()
        {
            ViewModel.Window.Dispatcher.Invoke(ViewModel.Window.Close);
        }

        /// <summary>
        /// A null, empty or blank path fails before the disk is checked, and a path to a file
        /// rather than a folder fails Directory.Exists.
        /// </summary>
        public bool CanSaveConfig() => !string.IsNullOrWhiteSpace(PluginsFolderPath) && Directory.Exists(PluginsFolderPath);

        public bool CanInstall() => !string.IsNullOrWhiteSpace(PluginsFolderPath) && Directory.Exists(PluginsFolderPath);

        /// <summary>
        /// Both executables must exist; if either file is missing, the Delete command stays
        /// disabled.
        /// </summary>
        public bool CanDelete() => File.Exists(UpdaterPathHelper.UpdaterExePath) && File.Exists(UpdaterPathHelper.PluginUpdaterExePath);

        /// <summary>
        /// Asks the service for the current version and compares it with ReleaseVersion. The window
        /// closes on a mismatch or an exception but stays open when no version comes back.
        /// </summary>
        private void CheckingRelevanceOfConfiguratorVersion()
        {
            SetLoadingMessage();

            _ = Task.Run(() =>
            {
                try
                {
                    SetLoadingMessage("Запрос актуальной версии конфигуратора.");

                    var version = AppContext.ServiceClient.GetVersion(null, null);

                    // A null, empty or blank reply only warns, and the user can still work in the
                    // window.
                    if (string.IsNullOrWhiteSpace(version))
                    {
                        ViewModel.Window.Dispatcher.Invoke(() =>
                        {
                            _ = MessageBox.Show(ViewModel.Window, "Не удалось получить актуальную версию конфигуратора.");
                        });
                    }
                    else if (!version.Equals(ReleaseVersion))
                    {
                        // For example, a reply of "0.2.0" differs from "0.1.0", so the message
                        // names both versions and the window closes once the box is dismissed.
                        ViewModel.Window.Dispatcher.Invoke(() =>
                        {
                            _ = MessageBox.Show(ViewModel.Window, $"Версия конфигуратора не актуальная, скачайте актуальную. Актуальная: {version}. Текущая: {ReleaseVersion}");
                            ViewModel.Window.Close();
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Error(ex, ex.Message);

                    ViewModel.Window.Dispatcher.Invoke(() =>
                    {
                        _ = MessageBox.Show(ViewModel.Window, $"При проверке версии конфигуратора возникла ошибка: {ex.Message}");
                        ViewModel.Window.Close();
                    });
                }
                finally
                {
                    ClearLoadingMessage();
                }
            });
        }
    }
}
