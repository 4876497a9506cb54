/*
 * Exposes ConfiguratorModel's settings and actions to the view. Property setters write through to
 * the model, whose change notices come back here under the same names, and each command calls a
 * model action gated by the matching Can method.
 */
using SetUp.Wpf.Base;
using SetUp.Wpf.Models;

namespace SetUp.Wpf.ViewModels
{
    public class ConfiguratorViewModel : BaseViewModel
    {
        /// <summary>
        /// Null when the linked model is not a ConfiguratorModel, which sets every getter to its
        /// default and disables every command except Close.
        /// </summary>
        public new ConfiguratorModel? Model => base.Model as ConfiguratorModel;
        
        public string? PluginsFolderPath
        {
            get => Model?.PluginsFolderPath;
            set => Model!.PluginsFolderPath = value;
        }

        public bool ExtendedLogging
        {
            get => Model?.ExtendedLogging == true;
            set => Model!.ExtendedLogging = value;
        }

        public string? MachineToken
        {
            get => Model?.MachineToken;
            set => Model!.MachineToken = value;
        }

        public string? ReleaseVersion => Model?.ReleaseVersion;

        public string? ReleaseType => Model?.ReleaseType;

        public RelayCommand SaveConfigCommand =>
            new(_ => Model?.SaveConfig(), _ => Model?.CanSaveConfig() == true);

        public RelayCommand InstallCommand =>
            new(_ => Model?.Install(), _ => Model?.CanInstall() == true);

        public RelayCommand DeleteCommand =>
            new(_ => Model?.Delete(), _ => Model?.CanDelete() == true);

        public RelayCommand CloseCommand =>
            new(_ => Model?.Close());

        public ConfiguratorViewModel()
        {
            base.Model = new ConfiguratorModel();
        }
    }
}
