/*
 * A backup destination for plain FTP, FTPS and SFTP. It creates connection, consistency, file and
 * test helpers that are all bound to this destination. It keeps a display Text in step with the
 * configuration by subscribing to the configuration's PropertyChanged when it is attached and
 * unsubscribing when it changes. Before execution it waits until no requests are active, then
 * rejects secured protocols below a minimum license level unless the job runs in trial mode.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.License;
using LicenseProvider = Net.Tortevik.Destination.License.LicenseProvider;

namespace Net.Tortevik.Destination.FTP
{
    public class FtpDestination : BackupDestinationBase
    {
        #region Private / Constructors

        private string _text;

        /// <summary>
        /// Minimum license level for SslExplicit, SslImplicit and Sftp; lower levels may use only
        /// unsecured FTP outside trial mode.
        /// </summary>
        internal const int LicenseLevelForExtProtocols = 3;
        public FtpDestination()
        {
            InitializeInstance(this);
        }

        private static void InitializeInstance(FtpDestination destination)
        {
            destination.Name = "FTP";
        }

        #endregion

        #region Implementation of BackupDestinationBase

        public override string Text
        {
            get { return _text; }
            protected set
            {
                // Raises the event only when the value really changes, so recomputing the same
                // text on every configuration change stays quiet.
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// The cast assumes an FtpDestinationConfiguration; any other type leaves configuration
        /// null and the IsSet access throws. Example: SFTP, Uri "host", Port 22, Path "backup"
        /// gives "SFTP:host:22/backup"; an empty Path gives "SFTP:host:22"; other protocols show
        /// the Uri alone; an unset configuration shows the localized not-set text.
        /// </summary>
        private string EvaluateText()
        {
            var configuration = Configuration as FtpDestinationConfiguration;
            string text;
            if (configuration.ConfigurationInfo.IsSet)
            {
                if (configuration.Protocol == FtpProtocol.Sftp)
                    text = string.Format(@"SFTP:{0}:{1}{2}", configuration.Uri, configuration.Port, string.IsNullOrEmpty(configuration.Path) ? string.Empty : string.Format(@"/{0}", configuration.Path));
                else
                    text = configuration.Uri;
            }
            else
                text = LocalStrings.FtpNotSetText;
            return text;
        }

        public override string Name { get; protected set; }

        protected override IDestinationConnection CreateConnection()
        {
            return new FtpDestinationConnection(this);
        }

        protected override IDestinationConsistency CreateConsistency()
        {
            return new FtpDestinationConsistency(this);
        }

        protected override IDestinationFiles CreateDestinationFiles()
        {
            return new FtpDestinationFiles(this);
        }

        protected override IDestinationTest CreateTest()
        {
            return new FtpDestinationTest(this);
        }

        /// <summary>
        /// Stops the given configuration from updating Text through later property changes; a null
        /// argument skips this.
        /// </summary>
        protected override void OnConfigurationChanging(IDestinationConfiguration configuration)
        {
            base.OnConfigurationChanging(configuration);
            if (configuration != null)
                configuration.PropertyChanged -= OnConfigurationPropertyChanged;
        }

        protected override void OnConfigurationChanged(IDestinationConfiguration configuration)
        {
            base.OnConfigurationChanged(configuration);
            if (configuration != null)
            {
                // Text is computed before subscribing, so it is current even if no property ever
                // changes; a null configuration leaves Text as it was.
                Text = EvaluateText();
                configuration.PropertyChanged += OnConfigurationPropertyChanged;
            }
        }

        private void OnConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change recomputes the text, including ones that do not affect it; the
            // setter drops unchanged results.
            Text = EvaluateText();
        }
        protected override bool DoCheckExecution(out string message)
        {
            var jobDescription = Configuration.JobDescription;
            // Polls every 100 ms and blocks the calling thread until the job has no active
            // requests, with no upper time limit.
            while (jobDescription.ActiveRequests.Any())
            {
                Thread.Sleep(100);
            }
            var isTrialMode = Configuration.JobDescription.ExecutionMode == ApplicationExecutionMode.Trial;
            // Example: level 2, not trial, protocol Sftp returns false with a message; level 3 or
            // higher, or trial mode, passes for any protocol.
            if (jobDescription.LicenseLevel < LicenseLevelForExtProtocols && !isTrialMode)
            {
                var config = Configuration as FtpDestinationConfiguration;
                if (config.Protocol == FtpProtocol.SslExplicit ||
                    config.Protocol == FtpProtocol.SslImplicit ||
                    config.Protocol == FtpProtocol.Sftp)
                {
                    message = GetInvalidLicenseMessage(config.Protocol);
                    return false;
                }
            }
            message = string.Empty;
            return true;
        }

        internal static string GetInvalidLicenseMessage(FtpProtocol protocol)
        {
            var licenseLevelName = LicenseProvider.GetLicenseName(FtpDestination.LicenseLevelForExtProtocols);
            // The message names both LicenseLevelForExtProtocols and level 4; the protocol appears
            // as its enum name, e.g. "SslImplicit option is available in … versions only".
            var expandedLevelName = LicenseProvider.GetLicenseName(4);
            return string.Format(@"{0} option is available in {1} and {2} versions only", protocol, licenseLevelName, expandedLevelName);
        }

        #endregion
    }
}
