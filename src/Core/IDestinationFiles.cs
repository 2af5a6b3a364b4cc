using System;
using System.Collections.Generic;
using System.IO;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Interface for the service of uploading files to destination.
	/// </summary>
	public interface IDestinationFiles
	{
		/// <summary>
		/// Backup destination
		/// </summary>
		IBackupDestination Destination {get; }
		
		/// <summary>
		/// Upload file to default path. After uploading remote file name will be equal with file name and will be place in the root destination folder
		/// </summary>
		/// <param name="localFile"></param>
		void UploadFile(FileInfo localFile);

		/// <summary>
		/// Upload file to remote path. After uploading remote file name will be equal with file name
		/// </summary>
		/// <param name="localFile"></param>
		void UploadFile(FileInfo localFile, string remotePath);

		/// <summary>
		/// Upload array of files to the default path.
		/// </summary>
		/// <param name="localFiles"></param>
		void UploadFiles(IEnumerable<FileInfo> localFiles);

		/// <summary>
		/// Upload array of files to the default path.
		/// </summary>
		/// <param name="locaFiles"></param>
		void UploadFiles(IEnumerable<FileInfo> locaFiles, IEnumerable<string> remotePaths);


		/// <summary>
		/// Upload array of files to the remote path.
		/// </summary>
		/// <param name="localFiles"></param>
		/// <param name="remotePath"></param>
		void UploadFiles(IEnumerable<FileInfo> localFiles, string remotePath);
		
		/// <summary>
		/// Executes before uploading file
		/// </summary>
		event EventHandler<FileUploadEventArgs> BeforeUpload;
		
		/// <summary>
		/// Executes after uploading file
		/// </summary>
		event EventHandler<FileUploadEventArgs> AfterUpload;
		
		/// <summary>
		/// Deleting file by path
		/// </summary>
		/// <param name="remotePath">relative path</param>
		void DeleteFile(string remotePath);
		
		/// <summary>
		/// Search files in the destination that corresponds with the search pattern
		/// </summary>
		/// <param name="path">path</param>
		/// <param name="searchPattern">search mask</param>
		/// <returns>founded files</returns>
		IRemoteFileInfo[] Search(string path, string searchPattern);
		
		/// <summary>
		/// Show that there is a need to verify the file after loading
		/// </summary>
		bool IsNeedToVerifyFile { get; }
		
		/// <summary>
		/// Verification of downloaded file
		/// </summary>
		/// <param name="localFile">local file</param>
		/// <param name="remotePath">remote file path</param>
		/// <param name="message">failure message</param>
		/// <returns>verification result</returns>
		bool VerifyFile(FileInfo localFile, string remotePath, out string message);

		/// <summary>
		/// Clear file system destination
		/// </summary>
		/// <param name="cleanupHandler"></param>
		/// <param name="workerResult">worker result</param>
		/// <param name="checkCancellation"></param>
		void Cleanup(ICleanupHandler cleanupHandler, DestinationsWorkerResult workerResult, Func<bool> checkCancellation);
		
		/// <summary>
		/// Settable per run, unlike IsNeedToVerifyFile, which only reports.
		/// </summary>
		bool UseSafeUpload { get; set; }

		/// <summary>
		/// Creates temporary file name with extension as suffix file name
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="extension">extension</param>
		/// <returns>temporary file name</returns>
		string GetTemporaryFileName(string fileName, string extension);

		/// <summary>
		/// Returns temporary file extension
		/// </summary>
		/// <param name="fileExtension">file extension</param>
		/// <returns>temporary extension</returns>
		string GetTemporaryFileExtansion(string fileExtension);

		/// <summary>
		/// Destination path separator
		/// </summary>
		char[] PathSeparator { get; }

		/// <summary>
		/// Combine two destination paths
		/// </summary>
		/// <param name="path1">first path, as root will have priority</param>
		/// <param name="path2">second path, as root have less priority</param>
		/// <returns>combined path</returns>
		string CombinePaths(string path1, string path2);

		/// <summary>
		/// Check folder existance
		/// </summary>
		/// <param name="path">remote path</param>
		/// <returns>true if exists</returns>
		bool IsFolderExists(string path);

		/// <summary>
		/// Check file existance
		/// </summary>
		/// <param name="path">remote path</param>
		/// <returns>true if exists</returns>
		bool IsFileExists(string path);

		/// <summary>
		/// Remote paths follow PathSeparator and can be built with CombinePaths.
		/// </summary>
		void CreateFolder(string path);
	}
}
