/*
 * Contract for checking a destination's consistency, synchronously or asynchronously, and holding
 * the resulting messages. Each message carries a code, a type and a priority.
 */
using System;
using System.Collections.Generic;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Consistency information for destination
	/// </summary>
	public interface IDestinationConsistency
	{
		IBackupDestination Destination { get; }
		
		IEnumerable<IConsistencyMessage> Messages { get; }
		
		void ClearMessages();
		
		/// <summary>
		/// Looks up a held message by its code string.
		/// </summary>
		IConsistencyMessage SearchMessage(string code);
		
		void CheckConsistency();
		
		void CheckConsistencyAsync();
		
		bool CancelConsistencyCheck();
		
		bool IsBusy { get; }
		
		/// <summary>
		/// Begin, Changed and Complete events frame a check. CancelConsistencyCheck returns a bool,
		/// and IsBusy reports whether a check is running.
		/// </summary>
		event EventHandler<EventArgs> ConsistencyCheckBegin;
		
		event EventHandler<ConsistencyChangedEventArgs> ConsistencyChanged;
		
		event EventHandler<EventArgs> ConsistencyCheckComplete;

		void PostAddConsistencyMessage(IConsistencyMessage message);
		void PostRemoveConsistencyMessage(IConsistencyMessage message);
	}
}
