/*
 * Represents a backup target in a local or network folder and creates the folder-specific
 * connection, consistency, file and test helpers on request. Its display Text follows the attached
 * configuration. On attach, Text is computed and a PropertyChanged handler is added. On detach,
 * that handler is removed, so later edits to the old configuration stop affecting this
 * destination.
 */
using System.ComponentModel;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Направление резервного копирования в локальный или сетевой каталог.
    /// </summary>
    public class FolderDestination : BackupDestinationBase
    {
        private string _text;

        public FolderDestination()
        {
            Name = "Folder";
        }

        public override string Text
        {
            get { return _text; }
            protected set
            {
                // Raises PropertyChanged only when the text actually differs, so repeated
                // recomputations stay silent.
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        public override string Name { get; protected set; }

        protected override IDestinationConnection CreateConnection()
        {
            return new FolderDestinationConnection(this);
        }

        protected override IDestinationConsistency CreateConsistency()
        {
            return new FolderDestinationConsistency(this);
        }

        protected override IDestinationFiles CreateDestinationFiles()
        {
            return new FolderDestinationFiles(this);
        }

        protected override IDestinationTest CreateTest()
        {
            return new FolderDestinationTest(this);
        }

        protected override void OnConfigurationChanging(IDestinationConfiguration configuration)
        {
            base.OnConfigurationChanging(configuration);
            // Unsubscribes from the outgoing configuration so its later edits no longer update
            // Text.
            if (configuration != null)
                configuration.PropertyChanged -= OnConfigurationPropertyChanged;
        }

        protected override void OnConfigurationChanged(IDestinationConfiguration configuration)
        {
            base.OnConfigurationChanged(configuration);
            if (configuration != null)
            {
                // The text reads ConfigurationInfo, which must see a change of the path first.
                Text = EvaluateText();
                configuration.PropertyChanged += OnConfigurationPropertyChanged;
            }
        }

        private void OnConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change triggers a recomputation; the setter suppresses the event when
            // the result is unchanged.
            Text = EvaluateText();
        }

        private string EvaluateText()
        {
            var configuration = (FolderDestinationConfiguration)Configuration;
            // Example: Path D:\Backup yields D:\Backup, while an empty Path makes IsSet false and
            // yields LocalStrings.PathNotSetText.
            return configuration.ConfigurationInfo.IsSet ? configuration.Path : LocalStrings.PathNotSetText;
        }
    }
}
