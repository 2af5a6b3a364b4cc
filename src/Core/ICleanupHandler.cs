using System.Collections.Generic;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Description of ICleanupHandler.
	/// </summary>
	public interface ICleanupHandler
	{
		/// <summary>
		/// Selects items for deletion
		/// </summary>
		/// <param name="destination">current destination</param>
		/// <param name="files">file list</param>
		/// <param name="keepInfo">keeping information</param>
		/// <param name="workerResult">worker result</param>
		/// <returns>selected items for deletion</returns>
		IEnumerable<IRemoteFileInfo> SelectToDelete(IBackupDestination destination, IRemoteFileInfo[] files, IBackupKeepInfo keepInfo, DestinationsWorkerResult workerResult);

		/// <summary>
		/// Files and folders that need to be deleted
		/// </summary>
		IEnumerable<string> ItemsForCleaning { get; }

		/// <summary>
		/// Extensions that must be in root
		/// </summary>
		IEnumerable<string> BackupExtensions { get; }

		/// <summary>
		/// Keep temporary files in hours
		/// </summary>
		int KeepTemporaryFilesInHours { get; }

		/// <summary>
		/// Get subfolders as list
		/// </summary>
		/// <param name="workerResult">worker result</param>
		/// <returns></returns>
		IEnumerable<string> GetSubFolders(DestinationsWorkerResult workerResult);

		/// <summary>
		/// Indicate that root cleanup will be performed
		/// </summary>
		bool IsRootCleanup { get; }
	}
}
