using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Provides logging functionality.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		/// Log record
		/// </summary>
		/// <param name="record">information</param>
		void Log(ILogRecord record);
		
		/// <summary>
		/// Log debug <see cref="Severity"/>
		/// </summary>
		/// <param name="message">message</param>
		void LogDebug(string message);

		/// <summary>
		/// Log information
		/// </summary>
		/// <param name="message">message</param>
		void LogInfo(string message);

		/// <summary>
		/// Log warning
		/// </summary>
		/// <param name="message">message</param>
		void LogWarning(string message);

		/// <summary>
		/// Log warning with exception
		/// </summary>
		/// <param name="exception">exception</param>
		void LogWarning(Exception exception);

		/// <summary>
		/// Log warning with exception
		/// </summary>
		/// <param name="message">message</param>
		/// <param name="exception">exception</param>
		void LogWarning(string message, Exception exception);

		/// <summary>
		/// Log error
		/// </summary>
		/// <param name="message">message</param>
		void LogError(string message);

		/// <summary>
		/// Log exception
		/// </summary>
		/// <param name="exception">exception</param>
		void LogError(Exception exception);

		/// <summary>
		/// Get or set log level
		/// </summary>
		Severity Level { set; get; }
		
		/// <summary>
		/// Occurs while something is logging
		/// </summary>
		event EventHandler<LogRecordEventArgs> OnLog;

	}
}
