namespace SetUp.Wpf.Views
{
    /// <summary>
    /// Interaction logic for ConfiguratorView.xaml
    /// </summary>
    public partial class ConfiguratorView
    {
        public ConfiguratorView()
        {
            // Loads the XAML controls. Bindings resolve once MvvmFactory sets DataContext to the
            // view model.
            InitializeComponent();
        }
    }
}
