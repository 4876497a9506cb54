namespace App
{
    /// <summary>
    /// The updater's settings that the configurator edits and saves as JSON.
    /// </summary>
    public class UpdaterConfig
    {
        public string? PluginsFolderPath { get; set; }

        public bool ExtendedLogging { get; set; }

        public string? MachineToken { get; set; }
    }
}
