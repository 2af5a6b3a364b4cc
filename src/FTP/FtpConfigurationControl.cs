/*
 * Edits an FtpDestinationConfiguration. The Configuration setter copies its values into the
 * fields, and UpdateConfiguration copies them back. Destination builds a new destination from a
 * clone carrying the current field values, so a test can run without changing the stored
 * configuration. The two combo boxes hold KeyValuePair items from FtpProtocols and
 * FtpDataConnections and display their Value. WriteTo reads their keys, so both need a selection
 * before either path writes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.FTP
{
    /// <summary>
    /// Настройка FTP-, FTPS- или SFTP-сервера.
    /// </summary>
    public partial class FtpConfigurationControl : UserControl, IConfigurationControl
    {
        private FtpDestinationConfiguration _configuration;

        public FtpConfigurationControl()
        {
            InitializeComponent();
            protocolComboBox.DisplayMember = "Value";
            // ConvertAll boxes each pair to object because Items.AddRange takes an object array.
            protocolComboBox.Items.AddRange(FtpProtocols.Protocols.ConvertAll(x => (object)x).ToArray());
            dataConnectionComboBox.DisplayMember = "Value";
            dataConnectionComboBox.Items.AddRange(FtpDataConnections.DataConnections.ConvertAll(x => (object)x).ToArray());
            hostIcon.TooltipTitle = LocalStrings.HostTooltipTitle;
            hostIcon.TooltipText = LocalStrings.HostTooltipText;
        }

        public IDestinationConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // Any other configuration type throws InvalidCastException here.
                _configuration = (FtpDestinationConfiguration)value;
                // FindIndex gives -1 when the protocol is not in the list, which leaves no item
                // selected.
                protocolComboBox.SelectedIndex = FtpProtocols.Protocols.FindIndex(x => x.Key == _configuration.Protocol);
                hostTextBox.Text = _configuration.Uri;
                // NumericUpDown.Value throws ArgumentOutOfRangeException when Port lies outside
                // the control's Minimum and Maximum.
                portUpDown.Value = _configuration.Port;
                pathTextBox.Text = _configuration.Path;
                userNameTextBox.Text = _configuration.UserName;
                passwordTextBox.Text = _configuration.Password;
                dataConnectionComboBox.SelectedIndex = FtpDataConnections.DataConnections.FindIndex(x => x.Key == _configuration.DataConnection);
            }
        }

        /// <summary>
        /// Назначение по конфигурации с текущими значениями полей (для проверки).
        /// </summary>
        public IBackupDestination Destination
        {
            get
            {
                // Each read makes a new clone and a new destination.
                var configuration = (FtpDestinationConfiguration)_configuration.Clone();
                WriteTo(configuration);
                return configuration.CreateDestination();
            }
        }

        public int LicenseLevel { get; set; }

        public void UpdateConfiguration()
        {
            WriteTo(_configuration);
        }

        /// <summary>
        /// Unboxing SelectedItem to KeyValuePair throws when nothing is selected.
        /// </summary>
        private void WriteTo(FtpDestinationConfiguration configuration)
        {
            configuration.Protocol = ((KeyValuePair<FtpProtocol, string>)protocolComboBox.SelectedItem).Key;
            configuration.Uri = hostTextBox.Text;
            configuration.Port = (int)portUpDown.Value;
            configuration.Path = pathTextBox.Text;
            configuration.UserName = userNameTextBox.Text;
            configuration.Password = passwordTextBox.Text;
            configuration.DataConnection = ((KeyValuePair<FtpDataConnection, string>)dataConnectionComboBox.SelectedItem).Key;
        }
    }
}
