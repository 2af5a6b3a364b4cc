using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Represents file attributes
	/// </summary>
	public interface IRemoteFileAttributes
	{
		/// <summary>
		/// File creation time
		/// </summary>
		DateTime? CreatedDateTime { get; set; }

		/// <summary>
		/// Last write time for the file
		/// </summary>
		DateTime? UpdatedDateTime { get; set; }
	}
}
