/*
 * Opens and closes the network session for an FTP destination, using an SFTP client when the
 * protocol is Sftp and an FTP or FTPS client otherwise. Each client is created lazily under one
 * shared lock, cached in a volatile field and configured from the destination's configuration on
 * open. Closing shuts down whichever clients exist and clears their caches, so the next open
 * builds fresh clients from the current settings. FTP traffic is logged with passwords masked, and
 * initialization failures are rethrown as DestinationException with InitializationError.
 */
using NLog;
using System;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Web;
using Dart.PowerTCP.Ftp;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Utils;
using Renci.SshNet;
using Renci.SshNet.Common;
using FileType = Dart.PowerTCP.Ftp.FileType;

namespace Net.Tortevik.Destination.FTP
{
    public class FtpDestinationConnection : DestinationConnectionBase
    {
        #region Interface

        public FtpDestinationConnection(IBackupDestination destination)
            : base(destination)
        {
            _syncRoot = new object();
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Looked up from LogManager on every access rather than stored.
        /// </summary>
        private static Logger Logger { get { return LogManager.GetCurrentClassLogger(); } }
        private readonly object _syncRoot;
        private volatile Ftp _ftpClient;
        private volatile SftpClient _sftpClient;

        protected override void OpenConnection()
        {
            var configuration = Destination.Configuration as FtpDestinationConfiguration;
            Logger.Debug(@"{0}. Uri: ""{1}""; Port: ""{2}""; Protocol: ""{3}""; Path: ""{4}""", @"OpenConnection", configuration.Uri, configuration.Port, configuration.Protocol, configuration.Path);
            if (configuration.Protocol == FtpProtocol.Sftp)
            {
                Logger.Trace(@"{0}. Initializing SFTP connection...", "OpenConnection");
                // Reading the property creates the client on first use, capturing the credentials,
                // host and port at that moment.
                var sftp = SftpClient;
                InitializeSftp(sftp, configuration);
            }
            else
            {
                Logger.Trace(@"{0}. Initializing FTP connection...", "OpenConnection");
                var ftp = FtpClient;
                // CloseConnection removes this subscription in its finally block, so each open
                // should be paired with a close.
                ftp.Trace += OnTraceLog;
                InitializeFtp(ftp, configuration);
            }
        }

        private void InitializeFtp(Ftp ftp, FtpDestinationConfiguration configuration)
        {
            Logger.Debug(@"InitializeFtp");
            try
            {
                var uri = new Uri(HttpUtility.UrlDecode(configuration.Uri));
                ftp.Server = uri.Host;
                ftp.ServerPort = uri.Port;
                ftp.UseControlAddressForPassive = configuration.UseControlAddressForPassive;
                // Only the two SSL protocols enable security; every other value connects
                // unencrypted.
                switch (configuration.Protocol)
                {
                    default:
                        ftp.Security = Security.None;
                        break;
                    case FtpProtocol.SslImplicit:
                        ftp.Security = Security.Implicit;
                        break;
                    case FtpProtocol.SslExplicit:
                        ftp.Security = Security.Explicit;
                        break;
                }
                // One value feeds the connect, send, receive and overall timeouts; a null Timeout
                // gives 60,000 ms for all four.
                var timeout = configuration.Timeout ?? FtpDestinationConfiguration.DefaultTimeout;
                ftp.Connection.ConnectTimeout = timeout;
                ftp.Connection.SendTimeout = timeout;
                ftp.Connection.ReceiveTimeout = timeout;
                ftp.Timeout = timeout;

                // Passive unless the configuration asks for Active explicitly.
                ftp.Passive = !(configuration.DataConnection == FtpDataConnection.Active);
                Logger.Trace(@"{0}. Server: ""{1}""; Port: ""{2}""; UseControlAddressForPassive: ""{3}""; Security: ""{4}""; Passive: ""{5}"" Connection.ConnectTimeout: ""{6}""; Connection.SentTimeout: ""{7}""; Connection.ReceiveTimeout: ""{8}""; Timeout: ""{9}""", @"InitializeFtp", ftp.Server, ftp.ServerPort, ftp.UseControlAddressForPassive, ftp.Security, ftp.Passive, ftp.Connection.ConnectTimeout, ftp.Connection.SendTimeout, ftp.Connection.ReceiveTimeout, ftp.Timeout);
                // An empty user name turns authentication off, and the password is then ignored.
                if (!string.IsNullOrEmpty(configuration.UserName))
                {
                    ftp.UseAuthentication = true;
                    ftp.Username = configuration.UserName;
                    ftp.Password = configuration.Password;
                }
                else
                {
                    ftp.UseAuthentication = false;
                }
                ftp.MaxTransferRate = configuration.MaxTransferRate;

                var path = uri.AbsolutePath.Trim('\\', '/');
                if (!string.IsNullOrEmpty(path))
                {
                    var directory = HttpUtility.UrlDecode(path).Replace("\r", string.Empty).Replace("\n", string.Empty);
                    Logger.Trace(@"{0}. CWD: ""{1}""", @"InitializeFtp", directory);
                    ftp.SendCommand(string.Format(@"CWD /{0}", directory));
                    // The extra GetDirectory request is made only when trace logging is enabled.
                    if (Logger.IsTraceEnabled)
                        Logger.Trace(@"{0}. CurrentDirectory: ""{1}""", @"InitializeFtp", ftp.GetDirectory());
                }
            }
            catch (ProtocolException ex)
            {
                // The message is passed through HidePassword before it is rethrown. The last
                // argument is false only when the message contains a 550 reply, such as a CWD to a
                // missing directory.
                Logger.ErrorException(string.Format(@"{0}. Failed to initialize FTP connection. (ProtocolException)", "InitializeFtp"), ex);
                var message = HidePassword(ExceptionTool.GetFullMessage(ex));
                throw new DestinationException(MessageCodes.InitializationError, 
                    message,
                    !ex.Message.Contains("Response: 550"));
            }
            catch (Exception e)
            {
                // Any other failure, a malformed Uri included, gets the generic localized message
                // with the original exception as inner.
                Logger.ErrorException(string.Format(@"{0}. Failed to initialize FTP connection", "InitializeFtp"), e);
                throw new DestinationException(MessageCodes.InitializationError, LocalStrings.FtpDestinationExceptionMessage, e, true);
            }
        }

        private void InitializeSftp(SftpClient client, FtpDestinationConfiguration configuration)
        {
            Logger.Debug("InitializeSftp");
            // Retry count and timeout are set on every open, before connecting, so they apply to
            // the next Connect.
            client.ConnectionInfo.RetryAttempts = 5;
            client.ConnectionInfo.Timeout = TimeSpan.FromMilliseconds(configuration.Timeout ?? FtpDestinationConfiguration.DefaultTimeout);
            try
            {
                // An already connected client is reused; only its directory is changed again.
                if (!client.IsConnected)
                {
                    Logger.Trace("{0}. Opening connection...", "InitializeSftp");
                    client.Connect();
                    Logger.Trace("{0}. The server connection has opened. Host: \"{1}\", Port: \"{2}\", ServerVersion: \"{3}\"", "InitializeSftp", client.ConnectionInfo.Host, client.ConnectionInfo.Port, client.ConnectionInfo.ServerVersion);
                }

                if (!string.IsNullOrEmpty(configuration.Path))
                {
                    Logger.Trace("{0}. Changing directory... Path: \"{1}\"", "InitializeSftp", configuration.Path);
                    client.ChangeDirectory(configuration.Path);
                }
            }
            catch (Exception e)
            {
                Logger.ErrorException(String.Format(@"{0}. Failed to initialize SFTP", "InitializeSftp"), e);
                throw new DestinationException(MessageCodes.InitializationError, LocalStrings.FtpDestinationExceptionMessage, e, true);
            }
        }

        /// <summary>
        /// An FTP close failure is logged as a warning instead of thrown; the finally block still
        /// unsubscribes the trace handler and clears the cache. SFTP Disconnect is not wrapped, so
        /// an exception from it propagates and leaves the SFTP client cached.
        /// </summary>
        protected override void CloseConnection()
        {
            {
                // Reads the field, not the property, so closing never creates a client just to
                // close it.
                var ftp = _ftpClient;
                if (ftp != null)
                {
                    try
                    {
                        ftp.Close();
                    }
                    catch (Exception x)
                    {
                        Destination.Logger.LogWarning(new DestinationException(MessageCodes.FinalizationError, LocalStrings.FtpDestinationExceptionMessage, x));
                    }
                    finally
                    {
                        ftp.Trace -= OnTraceLog;
                        FtpClient = null;
                    }
                }
            }

            {
                var sftp = _sftpClient;
                if (sftp != null)
                {
                    sftp.Disconnect();
                    SftpClient = null;
                }
            }
        }

        /// <summary>
        /// Double-checked lazy creation: binary mode, 100 KiB blocks, restart enabled. The
        /// certificate handler is attached once per client, and the instance lives until
        /// CloseConnection clears it.
        /// </summary>
        internal Ftp FtpClient
        {
            get
            {
                if (_ftpClient == null)
                {
                    lock (_syncRoot)
                    {
                        if (_ftpClient == null)
                        {
                            _ftpClient = new Ftp { BlockSize = 100 * 1024, Restart = true, FileType = FileType.Binary };
                            _ftpClient.CertificateReceived += OnCertificateReceived;
                        }
                    }
                }
                return _ftpClient;
            }
            private set
            {
                _ftpClient = value;
            }
        }

        private void OnCertificateReceived(object sender, CertificateReceivedEventArgs e)
        {
            // A server certificate is accepted only when validation reported no SSL policy errors.
            e.Accept = e.PolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Each non-empty segment is prefixed with "&gt;" if it was sent and "&lt;" if it was
        /// received. It goes to the destination log only when TraceLog is on, and always to the
        /// trace-level logger.
        /// </summary>
        private void OnTraceLog(object sender, SegmentEventArgs e)
        {
            if (e.Segment != null)
            {
                var text = HidePassword(e.Segment.ToString().Trim());
                if (text != string.Empty)
                {
                    var configuration = Destination.Configuration as FtpDestinationConfiguration;
                    var information = string.Format(@" {0} {1}", e.Segment.Sent ? ">" : "<", text);
                    if (configuration.TraceLog)
                        Destination.Logger.LogInfo(information);
                    Logger.Trace(@"{0}. {1}", "OnTraceLog", information);
                }
            }
        }

        /// <summary>
        /// Example: "PASS abc\r\n" becomes "PASS abc  ", then "PASS abc ", then "PASS *** ".
        /// Matching ignores case, and the double-space replacement runs once, so four spaces shrink
        /// to two.
        /// </summary>
        internal static string HidePassword(string text)
        {
            return Regex.Replace(text.Replace('\r',' ').Replace('\n',' ').Replace("  ", " "), @"PASS\s+\S+", @"PASS ***", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The credentials, host and port are read once, when the client is created; later
        /// configuration edits take effect only after CloseConnection clears the cache. The host is
        /// Uri as-is and the port is the Port property, not GetPortNumber, so SFTP expects a bare
        /// host name in Uri. Password and keyboard-interactive authentication are both offered.
        /// </summary>
        internal SftpClient SftpClient
        {
            get
            {
                if (_sftpClient == null)
                {
                    lock (_syncRoot)
                    {
                        if (_sftpClient == null)
                        {
                            var config = Destination.Configuration as FtpDestinationConfiguration;
                            var passAuthMethod = new PasswordAuthenticationMethod(config.UserName, config.Password);

                            var keybAuthMethod = new KeyboardInteractiveAuthenticationMethod(config.UserName);

                            keybAuthMethod.AuthenticationPrompt += (sender, e) =>
                            {
                                foreach (AuthenticationPrompt prompt in e.Prompts)
                                {
                                    // Only prompts beginning with "Password:", in any case,
                                    // receive the password; other prompts are left unanswered.
                                    if (prompt.Request.StartsWith("Password:", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        prompt.Response = config.Password;
                                    }
                                }
                            };
                            var sftpClient = new SftpClient(new ConnectionInfo(config.Uri, config.Port, config.UserName, passAuthMethod, keybAuthMethod));
                            if (config.BufferSize != null)
                                sftpClient.BufferSize = (uint)config.BufferSize;
                            sftpClient.HostKeyReceived += (sender, args) => { args.CanTrust = true; };
                            sftpClient.ErrorOccurred += SftpOnErrorOccurred;
                            _sftpClient = sftpClient;
                        }
                    }
                }
                return _sftpClient;
            }
            private set
            {
                _sftpClient = value;
            }
        }

        /// <summary>
        /// Errors the client reports through this event are only logged, not rethrown to the
        /// caller.
        /// </summary>
        void SftpOnErrorOccurred(object sender, ExceptionEventArgs e)
        {
            Logger.ErrorException("SftpOnErrorOccurred", e.Exception);
        }
        #endregion
    }
}
