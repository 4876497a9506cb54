using App;
using SetUp.Wpf.Base;
using SetUp.Wpf.Models;
using SetUp.Wpf.ViewModels;
using SetUp.Wpf.Views;

namespace SetUp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Wires and shows the configurator before the App constructor returns.
        /// </summary>
        public App()
        {
            // Runs before the window is wired, because the model then starts a background check
            // that logs failures.
            AppContext.InitializeLogger();

            var model = new ConfiguratorModel();
            var viewModel = new ConfiguratorViewModel();
            var configuratorView = new ConfiguratorView();
            // ShowDialog blocks until the window closes. The dialog result is not used.
            _ = MvvmFactory.CreateWindow(model, viewModel, configuratorView).ShowDialog();
        }
    }
}
