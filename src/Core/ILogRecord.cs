using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information about log record.
	/// </summary>
	public interface ILogRecord
	{
		/// <summary>
		/// Time of log
		/// </summary>
		DateTime TimeStamp {get;}

		/// <summary>
		/// Severity 
		/// </summary>
		Severity Severity {get;}
		
		/// <summary>
		/// Message to log
		/// </summary>
		string Message { get; }

		/// <summary>
		/// Error
		/// </summary>
		Exception Error { get; }
	}
}
