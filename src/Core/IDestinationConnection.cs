using System;
using System.ComponentModel;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Description of IDestinationConnection.
	/// </summary>
	public interface IDestinationConnection
	{
		/// <summary>
		/// Destination that controlled with this object
		/// </summary>
		IBackupDestination Destination { get; }
		
		/// <summary>
		/// Get or set Connection status
		/// </summary>
		bool IsActive { get; set; }
		
		/// <summary>
		/// Connection start
		/// </summary>
		event EventHandler<EventArgs> OnConnecting;
		
		/// <summary>
		/// Connection established
		/// </summary>
		event EventHandler<EventArgs> OnConnected;
		
		/// <summary>
		/// Disconnecting
		/// </summary>
		event EventHandler<EventArgs> OnDisconnecting;
		
		/// <summary>
		/// Disconnected
		/// </summary>
		event EventHandler<EventArgs> OnDisconnected;
		
		/// <summary>
		/// Indicate, that current connection was reseted.
		/// </summary>
		bool IsResetConnection { get; }
	}
}
