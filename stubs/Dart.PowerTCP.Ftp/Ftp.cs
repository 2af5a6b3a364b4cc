// Stand-in for the Dart PowerTCP FTP component (Dart.PowerTCP.Ftp), which no package registry serves.
// It holds only the members that the FTP destination calls and hands the real work on to FluentFTP.
using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using FluentFTP;

namespace Dart.PowerTCP.Ftp
{
    public enum Security { None, Explicit, Implicit }

    public enum FileType { Ascii, Binary }

    /// <summary>An error reply of the server.</summary>
    public class ProtocolException : Exception
    {
        public ProtocolException(string message) : base(message) { }
    }

    public class CertificateReceivedEventArgs : EventArgs
    {
        public CertificateReceivedEventArgs(X509Certificate certificate, SslPolicyErrors policyErrors) { Certificate = certificate; PolicyErrors = policyErrors; }
        public X509Certificate Certificate { get; private set; }
        /// <summary>What the platform's check of the certificate's chain and name found wrong.</summary>
        public SslPolicyErrors PolicyErrors { get; private set; }
        public bool Accept { get; set; }
    }

    /// <summary>A command sent to the server or a reply received from it.</summary>
    public class Segment
    {
        public Segment(string text, bool sent) { Text = text; Sent = sent; }
        public string Text { get; private set; }
        public bool Sent { get; private set; }
        public override string ToString() { return Text; }
    }

    public class SegmentEventArgs : EventArgs
    {
        public SegmentEventArgs(Segment segment) { Segment = segment; }
        public Segment Segment { get; private set; }
    }

    /// <summary>Timeouts of the control and data connections, in milliseconds.</summary>
    public class ConnectionSettings
    {
        public int ConnectTimeout { get; set; }
        public int SendTimeout { get; set; }
        public int ReceiveTimeout { get; set; }
    }

    /// <summary>An entry of a folder listing.</summary>
    public class ListEntry
    {
        public string Name { get; set; }
        public bool IsFile { get; set; }
        public long Size { get; set; }
        public DateTime Modified { get; set; }
    }

    public class Ftp
    {
        private FtpClient _client;

        public Ftp()
        {
            Connection = new ConnectionSettings();
            Passive = true;
        }

        public string Server { get; set; }
        public int ServerPort { get; set; }
        public Security Security { get; set; }
        public bool Passive { get; set; }
        public bool UseControlAddressForPassive { get; set; }
        public ConnectionSettings Connection { get; private set; }
        public int Timeout { get; set; }
        public bool UseAuthentication { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>Upload limit in bytes per second, 0 for none.</summary>
        public int MaxTransferRate { get; set; }
        public int BlockSize { get; set; }
        public bool Restart { get; set; }
        public FileType FileType { get; set; }

        public event EventHandler<CertificateReceivedEventArgs> CertificateReceived;
        public event EventHandler<SegmentEventArgs> Trace;

        /// <summary>Sends a raw command; an error reply throws a <see cref="ProtocolException"/>.</summary>
        public string SendCommand(string command)
        {
            var reply = Client.Execute(command);
            if (!reply.Success)
                throw new ProtocolException(string.Format("Command \"{0}\" failed. Response: {1} {2}", command.Split(' ')[0], reply.Code, reply.Message));
            return reply.Message;
        }

        public string GetDirectory()
        {
            return Client.GetWorkingDirectory();
        }

        /// <summary>Uploads a local file to a path relative to the current folder.</summary>
        public void Put(string localFile, string remoteFile)
        {
            if (Client.UploadFile(localFile, remoteFile, FtpRemoteExists.Overwrite, false, FtpVerify.None, null) != FtpStatus.Success)
                throw new ProtocolException(string.Format("Upload of \"{0}\" failed", remoteFile));
        }

        /// <summary>Lists a folder relative to the current folder.</summary>
        public ListEntry[] List(string path)
        {
            return Client.GetListing(string.IsNullOrEmpty(path) ? "." : path)
                .Where(x => x.Type != FtpObjectType.Link)
                .Select(x => new ListEntry { Name = x.Name, IsFile = x.Type == FtpObjectType.File, Size = x.Size, Modified = x.Modified })
                .ToArray();
        }

        public void Close()
        {
            var client = _client;
            _client = null;
            if (client != null)
            {
                try { client.Disconnect(); }
                finally { client.Dispose(); }
            }
        }

        /// <summary>The FluentFTP client, connected and logged in on first use.</summary>
        private FtpClient Client
        {
            get
            {
                if (_client == null)
                {
                    var config = new FtpConfig
                    {
                        EncryptionMode = Security == Security.Implicit ? FtpEncryptionMode.Implicit : Security == Security.Explicit ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None,
                        DataConnectionType = !Passive ? FtpDataConnectionType.PORT : UseControlAddressForPassive ? FtpDataConnectionType.PASVEX : FtpDataConnectionType.PASV,
                        UploadDataType = FileType == FileType.Binary ? FtpDataType.Binary : FtpDataType.ASCII,
                        UploadRateLimit = (uint)((MaxTransferRate + 1023) / 1024),
                        ConnectTimeout = Connection.ConnectTimeout,
                        ReadTimeout = Math.Max(Timeout, Connection.ReceiveTimeout),
                        WriteTimeout = Connection.SendTimeout,
                        DataConnectionConnectTimeout = Connection.ConnectTimeout,
                        DataConnectionReadTimeout = Connection.ReceiveTimeout,
                        DataConnectionWriteTimeout = Connection.SendTimeout,
                    };
                    if (BlockSize > 0)
                        config.TransferChunkSize = BlockSize;
                    var client = UseAuthentication
                        ? new FtpClient(Server, Username, Password, ServerPort, config, null)
                        : new FtpClient(Server, "anonymous", "anonymous@", ServerPort, config, null);
                    client.ValidateCertificate += (control, e) =>
                    {
                        var args = new CertificateReceivedEventArgs(e.Certificate, e.PolicyErrors);
                        CertificateReceived?.Invoke(this, args);
                        e.Accept = args.Accept;
                    };
                    client.LegacyLogger = OnLog;
                    client.Connect();
                    _client = client;
                }
                return _client;
            }
        }

        private void OnLog(FtpTraceLevel level, string text)
        {
            var trace = Trace;
            if (trace == null || text == null)
                return;
            // FluentFTP writes each command as "Command:  ..." and each reply as "Response: ...".
            text = text.Trim();
            if (text.StartsWith("Command:", StringComparison.Ordinal))
                trace(this, new SegmentEventArgs(new Segment(text.Substring(8).Trim(), true)));
            else if (text.StartsWith("Response:", StringComparison.Ordinal))
                trace(this, new SegmentEventArgs(new Segment(text.Substring(9).Trim(), false)));
        }
    }
}
