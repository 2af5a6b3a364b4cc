/*
 * Holds the settings of an FTP, FTPS or SFTP destination and produces the objects built from them:
 * a configuration info, a destination bound to this instance, an editing control and clones. Each
 * property is stored as an XML attribute, with the password also marked for encryption. Each
 * setter raises PropertyChanged only when the value changes, which drives the destination's Text
 * and the info's IsSet. The port helpers resolve the effective port from the Uri, the Port
 * property or the protocol's standard port.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using Net.Tortevik.BackupCore.XSerialization;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Settings.Defaults;

namespace Net.Tortevik.Destination.FTP
{
    public class FtpDestinationConfiguration : DestinationConfigurationBase
    {
        #region Interface

        /// <summary>
        /// Both constructors apply the same defaults through InitializeInstance.
        /// </summary>
        public FtpDestinationConfiguration():base()
        {
            InitializeInstance(this);
        }

        public FtpDestinationConfiguration(Guid destinationId)
            : base(destinationId)
        {
            InitializeInstance(this);
        }

        /// <summary>
        /// The three strings are set through their fields, so no PropertyChanged is raised for
        /// them, while PartLength and UseTempUpload go through setters and do raise it. Uri starts
        /// empty, not null, so IsSet starts false. Fields not set here keep type defaults: Port 0,
        /// Path and TempFileExtension null, Timeout, BufferSize and MaxFileSize null.
        /// </summary>
        private static void InitializeInstance(FtpDestinationConfiguration configuration)
        {
            configuration._password = string.Empty;
            configuration._userName = string.Empty;
            configuration._uri = string.Empty;
            configuration.PartLength = DefaultPartLength;
            configuration.UseTempUpload = true;
        }

        #endregion

        #region Implementation of DestinationConfigurationBase

        public override string Name
        {
            get { return LocalStrings.FtpConfigurationName; }
        }

        protected override IConfigurationInfo<IDestinationConfiguration> DoCreateConfigurationInfo()
        {
            return new FtpConfigurationInfo(this);
        }

        /// <summary>
        /// The destination receives this very instance, not a copy, so later edits here reach it
        /// through PropertyChanged.
        /// </summary>
        protected override IBackupDestination DoCreateDestination()
        {
            return new FtpDestination() { Configuration = this };
        }

        protected override Control CreateConfigurationControl()
        {
            return new FtpConfigurationControl();
        }

        /// <summary>
        /// Only DestinationId is carried over; every other value starts at the constructor
        /// defaults.
        /// </summary>
        protected override DestinationConfigurationBase CreateClone()
        {
            return new FtpDestinationConfiguration(DestinationId);
        }

        /// <summary>
        /// The target must be an FtpDestinationConfiguration; otherwise the cast yields null and
        /// the first assignment throws. Each value goes through the target's setters, so the target
        /// raises PropertyChanged for every value that differs. A new setting must be added here or
        /// copies lose it.
        /// </summary>
        public override void CopyTo(IDestinationConfiguration configuration)
        {
            base.CopyTo(configuration);

            var target = configuration as FtpDestinationConfiguration;
            target.Uri = Uri;
            target.Port = Port;
            target.Path = Path;
            target.UserName = UserName;
            target.Password = Password;
            target.DataConnection = DataConnection;
            target.Protocol = Protocol;
            target.TraceLog = TraceLog;
            target.PartLength = PartLength;
            target.UseControlAddressForPassive = UseControlAddressForPassive;
            target.TempFileExtension = TempFileExtension;
            target.UseTempUpload = UseTempUpload;
            target.MaxTransferRate = MaxTransferRate;
            target.BufferSize = BufferSize;
            target.MaxFileSize = MaxFileSize;
            target.Timeout = Timeout;
        }
        #endregion

        #region Implementation

        private string _uri;
        private int _port;
        private string _path;
        private string _userName;
        private string _password;
        private FtpDataConnection _dataConnection;
        private FtpProtocol _protocol;
        private bool _traceLog;
        private int? _partLength;
        /// <summary>
        /// 8 * 1024 * 1024 = 8,388,608 bytes.
        /// </summary>
        public const int DefaultPartLength = 8 * 1024 * 1024; // 8Mb
        private bool _useControlAddressForPassive;
        private string _tempFileExtension;
        private bool _useTempUpload;
        private int _maxTransferRate;
        private uint? _bufferSize;
        private long? _maxFileSize;
        private int? _timeout;
        /// <summary>
        /// 60 * 1000 = 60,000 ms, used wherever Timeout is null.
        /// </summary>
        public const int DefaultTimeout = 60 * 1000; //one minute in milliseconds

        internal int GetPortNumber()
        {
            int port;
            try
            {
                if (System.Uri.IsWellFormedUriString(Uri, UriKind.Absolute))
                {
                    var uri = new System.Uri(Uri);
                    port = uri.Port <= 0 ? GetDefaultPortNumber(Protocol) : uri.Port;
                }
                else
                {
                    port = Port;
                }
            }
            catch
            {
                port = GetDefaultPortNumber(Protocol);
            }
            return port;
        }

        /// <summary>
        /// SslImplicit uses 990, Sftp 22, and every other protocol, SslExplicit included, uses 21.
        /// </summary>
        internal static int GetDefaultPortNumber(FtpProtocol protocol)
        {
            int port = default(int);
            switch (protocol)
            {
                case FtpProtocol.SslImplicit:
                    port = 990;
                    break;
                case FtpProtocol.Sftp:
                    port = 22;
                    break;
                default:
                    port = 21;
                    break;
            }
            return port;
        }

        /// <summary>
        /// For FTP and FTPS the connection parses this as a full URL (host, port and directory);
        /// for SFTP it is passed as the host name.
        /// </summary>
        [XmlAttribute(@"Uri")]
        [DefaultConfiguration(@"Uri")]
        public string Uri
        {
            get { return _uri; }
            set
            {
                if (_uri != value)
                {
                    _uri = value;
                    RaisePropertyChanged("Uri");
                }
            }
        }

        /// <summary>
        /// Used directly as the SFTP port; FTP and FTPS take the port from the Uri instead.
        /// </summary>
        [XmlAttribute(@"Port")]
        [DefaultConfiguration(@"Port")]
        public int Port
        {
            get { return _port; }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    RaisePropertyChanged("Port");
                }
            }
        }

        /// <summary>
        /// Used as the SFTP working directory and in the SFTP display text; FTP takes its directory
        /// from the Uri's path.
        /// </summary>
        [XmlAttribute(@"Path")]
        [DefaultConfiguration(@"Path")]
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged("Path");
                }
            }
        }

        [XmlAttribute(@"UserName")]
        [DefaultConfiguration(@"UserName")]
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Persisted through the encryption attribute; the connection passes it to both FTP login
        /// and SFTP authentication.
        /// </summary>
        [XmlAttribute(@"Password")]
        [XmlEncryption(@"Password")]
        [DefaultConfiguration(@"Password", IsEncrypted = true)]
        public string Password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// No default-configuration attribute here, unlike Uri or Port. The connection treats any
        /// value other than Active as passive.
        /// </summary>
        [XmlAttribute(@"DataConnection")]
        public FtpDataConnection DataConnection
        {
            get { return _dataConnection; }
            set
            {
                if (_dataConnection != value)
                {
                    _dataConnection = value;
                    RaisePropertyChanged("DataConnection");
                }
            }
        }

        [XmlAttribute(@"Protocol")]
        [DefaultConfiguration(@"Protocol")]
        public FtpProtocol Protocol
        {
            get { return _protocol; }
            set
            {
                if (_protocol != value)
                {
                    _protocol = value;
                    RaisePropertyChanged("Protocol");
                }
            }
        }

        /// <summary>
        /// When true, the FTP command traffic is also written to the destination's log, not only to
        /// the trace logger.
        /// </summary>
        [XmlAttribute(@"TraceLog")]
        public bool TraceLog
        {
            get { return _traceLog; }
            set
            {
                if (_traceLog != value)
                {
                    _traceLog = value;
                    RaisePropertyChanged("TraceLog");
                }
            }
        }

        /// <summary>
        /// Nullable, so a loaded configuration can clear the 8 MiB constructor default.
        /// </summary>
        [XmlAttribute(@"PartLength")]
        public int? PartLength
        {
            get { return _partLength; }
            set
            {
                if (_partLength != value)
                {
                    _partLength = value;
                    RaisePropertyChanged("PartLength");
                }
            }
        }

        [XmlAttribute(@"UseControlAddressForPassive")]
        public bool UseControlAddressForPassive
        {
            get { return _useControlAddressForPassive; }
            set
            {
                if (_useControlAddressForPassive != value)
                {
                    _useControlAddressForPassive = value;
                    RaisePropertyChanged("UseControlAddressForPassive");
                }
            }
        }

        [XmlAttribute(@"TempFileExtension")]
        public string TempFileExtension
        {
            get { return _tempFileExtension; }
            set
            {
                if (_tempFileExtension != value)
                {
                    _tempFileExtension = value;
                    RaisePropertyChanged("TempFileExtension");
                }
            }
        }

        [XmlAttribute(@"UseTempUpload")]
        public bool UseTempUpload
        {
            get { return _useTempUpload; }
            set
            {
                if (_useTempUpload != value)
                {
                    _useTempUpload = value;
                    RaisePropertyChanged("UseTempUpload");
                }
            }
        }

        /// <summary>
        /// Handed straight to the FTP client; the SFTP client shown does not use it.
        /// </summary>
        [XmlAttribute(@"MaxTransferRate")]
        public int MaxTransferRate
        {
            get { return _maxTransferRate; }
            set
            {
                if (_maxTransferRate != value)
                {
                    _maxTransferRate = value;
                    RaisePropertyChanged("MaxTransferRate");
                }
            }
        }

        /// <summary>
        /// Applied to the SFTP client only when non-null; otherwise the client keeps its own buffer
        /// size.
        /// </summary>
        [XmlAttribute(@"BufferSize")]
        public uint? BufferSize
        {
            get { return _bufferSize; }
            set
            {
                if (_bufferSize != value)
                {
                    _bufferSize = value;
                    RaisePropertyChanged("BufferSize");
                }
            }
        }

        public static readonly Regex RexHost = new Regex(@"^((\d{1,3}(\.\d{1,3}){3})|((\w|-)+(\.(\w|-)+)*\.\w{2,}))$");

        /// <summary>
        /// Reported to the rest of the system through FtpConfigurationInfo's DoGetMaxFileSize.
        /// </summary>
        [XmlAttribute(@"MaxFileSize")]
        public long? MaxFileSize
        {
            get { return _maxFileSize; }
            set
            {
                if (_maxFileSize != value)
                {
                    _maxFileSize = value;
                    RaisePropertyChanged("MaxFileSize");
                }
            }
        }

        /// <summary>
        /// Milliseconds; null means DefaultTimeout. The connection uses it for every FTP timeout
        /// and as the SFTP connection timeout.
        /// </summary>
        [XmlAttribute(@"Timeout")]
        public int? Timeout
        {
            get { return _timeout; }
            set
            {
                if (_timeout != value)
                {
                    _timeout = value;
                    RaisePropertyChanged("Timeout");
                }
            }
        }
        #endregion
    }
}
