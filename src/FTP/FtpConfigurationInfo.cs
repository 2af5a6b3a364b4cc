/*
 * Tracks whether an FTP destination configuration is usable and reports its maximum file size to
 * the shared configuration-info base. When a configuration is attached it subscribes to that
 * configuration's PropertyChanged and computes IsSet at once; detaching unsubscribes. Afterwards
 * IsSet is recomputed only when the Uri property changes.
 */
using System.ComponentModel;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.FTP
{
    public class FtpConfigurationInfo : ConfigurationInfoBase<FtpDestinationConfiguration>
    {
        #region Interface

        public FtpConfigurationInfo(FtpDestinationConfiguration configuration) : base(configuration)
        {
        }
        #endregion

        #region Implementation

        protected override void SetConfiguration(IDestinationConfiguration configuration)
        {
            configuration.PropertyChanged += OnConfigurationPropertyChanged;
            // Evaluates the Configuration property, not the argument, so that property must
            // already be non-null here or EvaluateIsSet throws on its Uri.
            IsSet = EvaluateIsSet(Configuration);
        }

        protected override void DropConfiguration(IDestinationConfiguration configuration)
        {
            configuration.PropertyChanged -= OnConfigurationPropertyChanged;
        }

        protected override long? DoGetMaxFileSize()
        {
            return Configuration?.MaxFileSize;
        }

        private void OnConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only Uri affects IsSet, so changes to any other property are ignored here.
                case "Uri":
                    IsSet = EvaluateIsSet(Configuration);
                    break;
            }
        }

        private static bool EvaluateIsSet(FtpDestinationConfiguration configuration)
        {
            // A whitespace-only Uri still counts as set; null and empty do not.
            return !string.IsNullOrEmpty(configuration.Uri);
        }
        #endregion
    }
}
