using System.Collections.Generic;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Backup job parameters that the destinations read
	/// </summary>
	public interface IJobDescription
	{
		/// <summary>
		/// Folder of the destinations' common data
		/// </summary>
		string ExternalCommonPath { get; }

		/// <summary>
		/// Requests still running (the trial mode check)
		/// </summary>
		IEnumerable<string> ActiveRequests { get; }

		ApplicationExecutionMode ExecutionMode { get; }

		int LicenseLevel { get; }
	}
}
