namespace Net.Tortevik.Destination.FTP
{
	/// <summary>
	/// Represents data connection mode
	/// </summary>
	public enum FtpDataConnection
	{
		/// <summary>
		/// Use passive mode for FTP data connection. Preferably for application running
		/// from the Local Area Network
		/// </summary>
		Passive,
		
		/// <summary>
		/// Enables an active mode for the FTP data connection
		/// </summary>
		Active
	}

	/// <summary>
	/// Transport for the FTP destination: plain FTP, FTP over TLS in implicit or explicit mode, or
	/// SFTP over SSH.
	/// </summary>
	public enum FtpProtocol
	{
		Ftp,
		SslImplicit,
		SslExplicit,
		Sftp
	}
}
