/*
 * Tracks whether a folder configuration counts as set, which it does exactly when its Path is
 * neither null nor empty. It listens to the configuration's PropertyChanged events so that IsSet
 * follows edits.
 */
using System.ComponentModel;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Информация о конфигурации каталога: задана, пока указан путь.
    /// </summary>
    public class FolderConfigurationInfo : ConfigurationInfoBase<FolderDestinationConfiguration>
    {
        public FolderConfigurationInfo(FolderDestinationConfiguration configuration) : base(configuration)
        {
        }

        protected override void SetConfiguration(IDestinationConfiguration configuration)
        {
            configuration.PropertyChanged += OnConfigurationPropertyChanged;
            // Computed at once so that IsSet reflects a configuration attached with a path already
            // filled in.
            IsSet = EvaluateIsSet(Configuration);
        }

        protected override void DropConfiguration(IDestinationConfiguration configuration)
        {
            configuration.PropertyChanged -= OnConfigurationPropertyChanged;
        }

        private void OnConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Path can change the result, so other properties are ignored.
            if (e.PropertyName == "Path")
            {
                IsSet = EvaluateIsSet(Configuration);
            }
        }

        private static bool EvaluateIsSet(FolderDestinationConfiguration configuration)
        {
            return !string.IsNullOrEmpty(configuration.Path);
        }
    }
}
