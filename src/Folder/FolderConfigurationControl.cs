/*
 * Edits a folder destination's path, user name and password through three text boxes. Setting
 * Configuration copies the stored values into the boxes. UpdateConfiguration writes the boxes back
 * into that same object, while Destination builds a destination from a clone, so the typed values
 * can be tried without changing the stored configuration. Configuration must be set before either
 * of them is used.
 */
using System.Windows.Forms;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Настройка локального или сетевого каталога.
    /// </summary>
    public partial class FolderConfigurationControl : UserControl, IConfigurationControl
    {
        private FolderDestinationConfiguration _configuration;

        public FolderConfigurationControl()
        {
            InitializeComponent();
        }

        public IDestinationConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // The value must be a FolderDestinationConfiguration; any other type throws
                // InvalidCastException.
                _configuration = (FolderDestinationConfiguration)value;
                pathTextBox.Text = _configuration.Path;
                userNameTextBox.Text = _configuration.UserName;
                passwordTextBox.Text = _configuration.Password;
            }
        }

        /// <summary>
        /// Назначение по конфигурации с текущими значениями полей (для проверки).
        /// </summary>
        public IBackupDestination Destination
        {
            get
            {
                // Cloning keeps unsaved edits out of _configuration until UpdateConfiguration is
                // called.
                var configuration = (FolderDestinationConfiguration)_configuration.Clone();
                WriteTo(configuration);
                return configuration.CreateDestination();
            }
        }

        public int LicenseLevel { get; set; }

        public void UpdateConfiguration()
        {
            WriteTo(_configuration);
        }

        private void WriteTo(FolderDestinationConfiguration configuration)
        {
            configuration.Path = pathTextBox.Text;
            configuration.UserName = userNameTextBox.Text;
            configuration.Password = passwordTextBox.Text;
        }
    }
}
