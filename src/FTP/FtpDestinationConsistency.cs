/*
 * Checks an FTP destination's configuration and keeps its consistency messages in step with it.
 * DoCheckConsistency reads the configuration, evaluates each rule and hands the result to
 * AssertConsistency, which adds the rule's message when the rule fails and removes it when it
 * passes. Because passing rules remove their message, running the check again clears messages for
 * problems that have since been corrected. Each message is a static instance built on first access
 * and reused, so every run adds or removes the same object.
 */
using System;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.FTP {
    internal class FtpDestinationConsistency : DestinationConsistencyBase
    {
        public const string ConsistencyCodeEmptyUri = "uri";
        /// <summary>
        /// Backing field for EmptyUriMessage; it stays null until the property is first read.
        /// </summary>
        private static IConsistencyMessage _emptyUriMessage = null;

        public const string ConsistencyCodeEmptyUserName = "user";
        private static IConsistencyMessage _emptyUserNameMessage = null;
       
        public const string ConsistencyCodeExplicitProtocol = "explicit";
        private static IConsistencyMessage _ftpExplicitLicenseMessage = null;

        public const string ConsistencyCodeImplicitProtocol = "implicit";
        private static IConsistencyMessage _ftpImplicitLicenseMessage = null;

        public const string ConsistencyCodeSftpProtocol = "sftp";
        private static IConsistencyMessage _sftpLicenseMessage = null;

        #region Constructor
        public FtpDestinationConsistency(IBackupDestination destination) : base(destination)
        {
        }
        #endregion

        protected override void DoCheckConsistency()
        {
            // If the configuration is not an FtpDestinationConfiguration, the method returns
            // before any rule runs, so existing messages are neither added nor removed.
            FtpDestinationConfiguration configuration = Destination.Configuration as FtpDestinationConfiguration;

            if (configuration == null)
                return;

            // An empty URI is reported as an error, while an empty user name on the next line is
            // only a warning.
            AssertConsistency(!string.IsNullOrEmpty(configuration.Uri), EmptyUriMessage);
            AssertConsistency(!string.IsNullOrEmpty(configuration.UserName), EmptyUserNameMessage);
            
            int licenseLevel = Destination.Configuration.JobDescription.LicenseLevel;
            bool trialVersion = Destination.Configuration.JobDescription.ExecutionMode == ApplicationExecutionMode.Trial;

            // Each protocol rule passes when the license level is at least 3, the chosen protocol
            // is a different one, or the job runs in trial mode. For example, with level 2,
            // protocol Sftp and no trial mode, this rule and the next pass and their messages are
            // removed, while the Sftp rule fails and its message is added.
            AssertConsistency(licenseLevel >= 3 || configuration.Protocol != FtpProtocol.SslExplicit || trialVersion, FtpExplicitLicenseMessage);
            AssertConsistency(licenseLevel >= 3 || configuration.Protocol != FtpProtocol.SslImplicit || trialVersion, FtpImplicitLicenseMessage);
            AssertConsistency(licenseLevel >= 3 || configuration.Protocol != FtpProtocol.Sftp || trialVersion, SftpLicenseLessage);
        }




        /// <summary>
        /// The message must be the same cached instance on every call, so that RemoveMessage can
        /// take out what an earlier AddMessage put in.
        /// </summary>
        private void AssertConsistency(bool assertion, IConsistencyMessage message)
        {
            if (assertion == true)
            {
                RemoveMessage(message);
            }
            else
            {
                AddMessage(message);
            }
        }





        public static IConsistencyMessage EmptyUriMessage
        {
            get
            {
                // The ?? assignment creates the message on the first read and returns the stored
                // instance on every later read.
                return _emptyUriMessage ?? (_emptyUriMessage = new DefaultConsistencyMessage(
                    ConsistencyCodeEmptyUri,
                    ConsistencyType.Error,
                   LocalStrings.ConsistencyHostNotSpecified,
                   0));
            }
        }

        public static IConsistencyMessage EmptyUserNameMessage
        {
            get
            {
                return _emptyUserNameMessage ?? (_emptyUserNameMessage = new DefaultConsistencyMessage(
                    ConsistencyCodeEmptyUserName,
                    ConsistencyType.Warning,
                    LocalStrings.ConsistencyUserNameNotSpecified,
                    1));
            }
        }



        public static IConsistencyMessage FtpExplicitLicenseMessage
        {
            get
            {
                // The three license messages share one format string, filled with the name of the
                // protocol that each message covers.
                return _ftpExplicitLicenseMessage ??
                       (_ftpExplicitLicenseMessage = new DefaultConsistencyMessage(
                           ConsistencyCodeExplicitProtocol,
                           ConsistencyType.Error,
                           string.Format(LocalStrings.FtpProtocolLicenseLevelErrorMessage,
                                         FtpProtocols.GetProtocolName(FtpProtocol.SslExplicit)),
                           2));
            }
        }



        public static IConsistencyMessage FtpImplicitLicenseMessage
        {
            get
            {
                return _ftpImplicitLicenseMessage ??
                       (_ftpImplicitLicenseMessage = new DefaultConsistencyMessage(
                           ConsistencyCodeImplicitProtocol,
                           ConsistencyType.Error,
                           string.Format(LocalStrings.FtpProtocolLicenseLevelErrorMessage,
                                         FtpProtocols.GetProtocolName(FtpProtocol.SslImplicit)),
                           2));
            }
        }



        public static IConsistencyMessage SftpLicenseLessage
        {
            get
            {
                return _sftpLicenseMessage ??
                       (_sftpLicenseMessage = new DefaultConsistencyMessage(
                           ConsistencyCodeSftpProtocol,
                           ConsistencyType.Error,
                           string.Format(LocalStrings.FtpProtocolLicenseLevelErrorMessage,
                                         FtpProtocols.GetProtocolName(FtpProtocol.Sftp)),
                           2));
            }
        }
    }
}
