using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information about remote files and folders
	/// </summary>
	public interface IRemoteFileInfo
	{
		/// <summary>
		/// File or folder path
		/// </summary>
		string Path { get; set; }

		/// <summary>
		/// File or folder name
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Indicate if remote item is a file or folder
		/// </summary>
		FileType Type { get; set; }

		/// <summary>
		/// Get attributes
		/// </summary>
		IRemoteFileAttributes Attributes { get; set; }
	}
}
