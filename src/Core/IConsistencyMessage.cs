using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information about consistency
	/// </summary>
	public interface IConsistencyMessage
	{
		/// <summary>
		/// Priority
		/// </summary>
		int Priority { get; }
		
		/// <summary>
		/// Information code
		/// </summary>
		string Code { get; }
		
		/// <summary>
		/// Information type
		/// </summary>
		ConsistencyType Type { get; }
		
		/// <summary>
		/// Message text
		/// </summary>
		string Text { get; set; }
	}
}
