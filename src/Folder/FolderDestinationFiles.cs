/*
 * Carries out the file operations of a folder destination against the local file system, resolving
 * relative paths against the configured Path read through GetPath. The existence checks, folder
 * creation, upload, delete and search methods share one error scheme. UnauthorizedAccessException
 * becomes a DestinationException with CopyFileError, and any other failure becomes a
 * DestinationException with an operation-specific code. DoUploadFile copies with overwrite and
 * skips the copy when source and target are the same file. DoVerifyFile then compares sizes,
 * polling for up to about fifteen seconds, and DoSearch maps found files to IRemoteFileInfo
 * through ConvertFile.
 */
using System;
using System.IO;
using System.Threading;
using NLog;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Network;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Управление файлами в каталоге.
    /// </summary>
    public class FolderDestinationFiles : DestinationFilesBase
    {
        #region Privates

        private static Logger Log
        {
            get
            {
                return LogManager.GetCurrentClassLogger();
            }
        }

        /// <summary>
        /// A direct cast, so a configuration of another type throws InvalidCastException here; an
        /// unset path is returned null or empty, as stored.
        /// </summary>
        private string GetPath()
        {
            return ((FolderDestinationConfiguration)Destination.Configuration).Path;
        }

        /// <summary>
        /// Path holds the absolute directory name from FileInfo, not a path relative to the
        /// destination root; only the creation and last write times go into the attributes.
        /// </summary>
        private IRemoteFileInfo ConvertFile(FileInfo fileInfo)
        {
            DefaultRemoteFileInfo remoteFile =
                new DefaultRemoteFileInfo
                    {
                        Path = fileInfo.DirectoryName,
                        Name = fileInfo.Name,
                        Type = FileType.File,
                        Attributes = new DefaultRemoteFileAttributes
                                         {
                                             CreatedDateTime = fileInfo.CreationTime,
                                             UpdatedDateTime = fileInfo.LastWriteTime
                                         }
                    };

            return remoteFile;
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        /// <param name="destination">Направление с которым выполняются файловые операции.</param>
        public FolderDestinationFiles(IBackupDestination destination)
            : base(destination)
        {
        }

        #endregion
        #region DestinationFilesBase

        /// <summary>
        /// Получение разделителя путей.
        /// </summary>
        protected override char[] DoGetPathSeparator()
        {
            // Returns only the platform's directory separator, a backslash on Windows.
            return new[] { System.IO.Path.DirectorySeparatorChar };
        }

        /// <summary>
        /// Проверка наличия папки по указанному пути.
        /// </summary>
        /// <param name="path">Путь к папке.</param>
        protected override bool DoIsFolderExists(string path)
        {
            Logger log = Log;
            
            log.Debug("{0}. Path: \"{1}\"", "DoIsFolderExists", path);

            // CombinePaths runs before the try, so a failure in building the path is not caught or
            // wrapped by the handlers below.
            string fullPath = CombinePaths(GetPath(), path);
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoIsFolderExists", fullPath);
            
            try
            {
                // Directory.Exists reports false instead of throwing when the folder is missing or
                // cannot be accessed.
                bool folderExists = Directory.Exists(fullPath);
                
                return folderExists;
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoIsFolderExists"), ex);

                // Access errors carry the CopyFileError code here too, as in every other method of
                // this class, and pass false as the extra constructor argument.
                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException("DoIsFolderExists", ex);
                throw new DestinationException(MessageCodes.FolderExistsError, LocalStrings.FolderDestinationExceptionMessage, ex);
            }
        }

        /// <summary>
        /// Проверка наличия файла по указанному пути.
        /// </summary>
        /// <param name="path">Путь и имя файла.</param>
        protected override bool DoIsFileExists(string path)
        {
            Logger log = Log;
            
            log.Debug("{0}. Path: \"{1}\"", "DoIsFileExists", path);

            string fullPath = CombinePaths(GetPath(), path);
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoIsFileExists", fullPath);

            try
            {
                // Like Directory.Exists, File.Exists gives false for a missing or unreadable file
                // instead of throwing.
                bool fileExists = File.Exists(fullPath);
                
                return fileExists;
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoIsFileExists"), ex);

                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException("DoIsFileExists", ex);
                
                throw new DestinationException(MessageCodes.FileExistsError, LocalStrings.FolderDestinationExceptionMessage, ex);
            }
        }

        /// <summary>
        /// Создание по указанному пути папки на текущем каталоге.
        /// </summary>
        /// <param name="path">Путь по которому создается папка.</param>
        /// <remarks>При наличии по данному пути папки метод ничего не делает.</remarks>
        protected override void DoCreateFolder(string path)
        {
            Logger log = Log;
            
            log.Debug("{0}. Path: \"{1}\"", "DoCreateFolder", path);
            
            string fullPath = CombinePaths(GetPath(), path);
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoCreateFolder", fullPath);
            
            try
            {
                // Directory.CreateDirectory does nothing for an existing folder and creates any
                // missing parents, which gives the no-op behaviour the remarks describe.
                Directory.CreateDirectory(fullPath);
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoCreateFolder"), ex);

                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException("DoCreateFolder", ex);
                throw new DestinationException(MessageCodes.CreateFolderError, LocalStrings.FolderDestinationExceptionMessage, ex);
            }
        }

        /// <summary>
        /// Проверка наличия файла на другом конце соединения (например сервере).
        /// </summary>
        /// <param name='fileInfo'>Локальный файл.</param>
        /// <param name='remotePath'>Путь к файлу на сервере.</param>
        protected override bool IsFileOnDestination(FileInfo fileInfo, string remotePath)
        {
            Logger log = Log;
            
            log.Debug("{0}. LocalFile: \"{1}\"; RemotePath: \"{2}\"", "IsFileOnDestination", fileInfo.FullName, remotePath);

            // Uses Path.Combine rather than CombinePaths; if remotePath is rooted, Path.Combine
            // returns it unchanged and the configured root is ignored.
            string remoteFilePath = System.IO.Path.Combine(GetPath(), remotePath);
            
            log.Trace("{0}. FullPath: \"{1}\"", "IsFileOnDestination", remoteFilePath);

            try
            {
                FileInfo remoteFileInfo = new FileInfo(remoteFilePath);
                // True only when the remote path resolves to the local file itself, compared
                // case-insensitively. For example, local D:\Backup\a.zip with root D:\Backup and
                // remote a.zip gives true. No file has to exist for this check.
                bool fileEquals = fileInfo.FullName.Equals(remoteFileInfo.FullName, StringComparison.InvariantCultureIgnoreCase);

                return fileEquals;
            }
            catch (Exception ex)
            {
                log.ErrorException("IsFileOnDestination", ex);
                
                throw;
            }
        }

        /// <summary>
        /// Копирование файла.
        /// </summary>
        /// <param name="localFile">Файл, выгружаемый на каталог.</param>
        /// <param name="remotePath">Путь к файлу на сервере.</param>
        protected override void DoUploadFile(FileInfo localFile, string remotePath)
        {
            Logger log = Log;
            
            log.Debug("{0}. LocalFile: \"{1}\"; RemotePath: \"{2}\"", "DoUploadFile", localFile.FullName, remotePath);

            string path = GetPath();
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoUploadFile", path);

            try
            {
                // The missing-path check sits inside the try, so it reaches callers as a
                // DestinationException with CopyFileError wrapping the InvalidOperationException.
                if (String.IsNullOrEmpty(path))
                {
                    throw new InvalidOperationException(LocalStrings.PathNotSpecifiedMessage);
                }

                FileInfo remoteFileInfo = new FileInfo(CombinePaths(path, remotePath));
                // Skips the copy when the target is the source file itself, which happens when the
                // local file already lies in the destination folder; copying a file onto itself
                // raises an IOException.
                if (remoteFileInfo.FullName.Equals(localFile.FullName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                // Overwrites an existing file of the same name; the target folder must already
                // exist.
                localFile.CopyTo(remoteFileInfo.FullName, true);
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoUploadFile"), ex);

                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException(String.Format("{0}. Exception", "DoUploadFile"), ex);
                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.DestinationErrorMessage, ex);
            }
        }

        /// <summary>
        /// Удаление файла.
        /// </summary>
        /// <param name="remotePath">Путь к файлу на сервере.</param>
        protected override void DoDeleteFile(string remotePath)
        {
            Logger log = Log;
            
            log.Debug("{0}. RemotePath: \"{1}\"", "DoDeleteFile", remotePath);

            string path = GetPath();
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoDeleteFile", path);

            try
            {
                // As in DoUploadFile, a missing path ends up wrapped, here with DeleteFileError.
                if (String.IsNullOrEmpty(path))
                {
                    throw new InvalidOperationException(LocalStrings.PathNotSpecifiedMessage);
                }

                FileInfo remoteFileInfo = new FileInfo(CombinePaths(path, remotePath));
                // FileInfo.Delete does not throw for an absent file, so deleting a missing file
                // succeeds silently.
                remoteFileInfo.Delete();
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoDeleteFile"), ex);

                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException(String.Format("{0}. Exception", "DoDeleteFile"), ex);
                throw new DestinationException(MessageCodes.DeleteFileError, LocalStrings.DestinationErrorMessage, ex);
            }
        }

        /// <summary>
        /// Получение информации о файлах на каталоге.
        /// </summary>
        /// <param name="path">Путь к искомым файлам.</param>
        /// <param name="searchPattern">Маска поиска.</param>
        /// <returns>Информация о файлах.</returns>
        protected override IRemoteFileInfo[] DoSearch(string path, string searchPattern)
        {
            Logger log = Log;
            
            log.Debug("{0}. Path: \"{1}\"; SearchPattern: \"{2}\"", "DoSearch", path, searchPattern);

            // An empty path searches the configured root itself; otherwise path is joined to the
            // root with Path.Combine.
            string fullPath = String.IsNullOrEmpty(path) ? GetPath() : System.IO.Path.Combine(GetPath(), path);
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoSearch", fullPath);

            IRemoteFileInfo[] remoteFiles;

            try
            {
                if (String.IsNullOrEmpty(fullPath))
                {
                    throw new InvalidOperationException(LocalStrings.PathNotSpecifiedMessage);
                }

                // GetFiles lists only the top directory, not subfolders. Without a pattern every
                // file is returned, while a pattern such as *.zip returns only zip files. A
                // missing folder raises DirectoryNotFoundException, which is wrapped below with
                // SearchFilesError.
                string[] filePaths = String.IsNullOrEmpty(searchPattern) ? Directory.GetFiles(fullPath) : Directory.GetFiles(fullPath, searchPattern);

                remoteFiles = new IRemoteFileInfo[filePaths.Length];
                for (int i = 0; i < filePaths.Length; i++)
                {
                    remoteFiles[i] = ConvertFile(new FileInfo(filePaths[i]));
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoSearch"), ex);

                throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
            }
            catch (Exception ex)
            {
                log.ErrorException(String.Format("{0}. Exception", "DoSearch"), ex);
                throw new DestinationException(MessageCodes.SearchFilesError, LocalStrings.DestinationErrorMessage, ex);
            }

            return remoteFiles;
        }

        /// <summary>
        /// Проверка файла размещенного на каталоге.
        /// </summary>
        /// <param name="localFile">Локальный файл с которым сравнивается файл на сервере.</param>
        /// <param name="remotePath">Путь к файлу на сервере.</param>
        /// <param name="message">Сообщение выводимое при ошибке.</param>
        /// <returns><see langword="true"/>, если файл загружался корректно.</returns>
        protected override bool DoVerifyFile(FileInfo localFile, string remotePath, out string message)
        {
            bool result = false;
            message = String.Empty;

            Logger log = Log;
            
            log.Debug("{0}. LocalFile: \"{1}\"; RemotePath: \"{2}\"", "DoVerifyFile", localFile.FullName, remotePath);

            string path = GetPath();
            
            log.Trace("{0}. FullPath: \"{1}\"", "DoVerifyFile", path);
            
            // This check is outside any try, so an unset path reaches callers as a plain
            // InvalidOperationException, not a DestinationException.
            if (String.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException(LocalStrings.PathNotSpecifiedMessage);
            }

            // One FileInfo is reused across attempts; Refresh below reloads its cached length.
            FileInfo remoteFileInfo = new FileInfo(System.IO.Path.Combine(path, remotePath));

            // attempts counts both size mismatches and exceptions. A mismatch that brings attempts
            // to 16 stops the loop, which allows at most 16 comparisons with 15 one-second pauses,
            // about fifteen seconds in all.
            int attempts = 0;
            const int pauseTime = 1000;
            const int maxAttempts = 15;
            do
            {
                try
                {
                    // Reading remoteFileInfo.Length throws FileNotFoundException while the remote
                    // file is missing, which sends this pass to the general catch and its retry.
                    log.Trace(
                        "{0}. Checking files... LocalFilePath: \"{1}\"; LocalFileLength: \"{2}\"; RemoteFilePath: \"{3}\"; RemoteFileLength: \"{4}\"",
                        "DoVerifyFile",
                        localFile.FullName,
                        localFile.Length,
                        remoteFileInfo.FullName,
                        remoteFileInfo.Length);
                        
                    result = localFile.Length == remoteFileInfo.Length;
                        
                    if (!result)
                    {
                        attempts++;
    
                        log.Trace("{0}. Files size are not equals. Attempt: \"{1}\"", "DoVerifyFile", attempts);
    
                        // After the break the loop ends with result false and message holding the
                        // remote and local sizes, in that order.
                        if (attempts > maxAttempts)
                        {
                            message = String.Format(LocalStrings.FilesSizeNotEqualsMessage, remoteFileInfo.Length, localFile.Length);
                            break;
                        }
    
                        log.Trace("{0}. Trying again... Pause: \"{1}\"", "DoVerifyFile", pauseTime);
                        Thread.Sleep(pauseTime);
    
                        log.Trace("{0}. Refreshing the files information...", "DoVerifyFile");
                        // FileInfo caches its data, so without Refresh every retry would compare
                        // the same stale lengths.
                        localFile.Refresh();
                        remoteFileInfo.Refresh();
                    }
                    else
                    {
                        message = String.Empty;
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.ErrorException(String.Format("{0}. UnauthorizedAccessException", "DoVerifyFile"), ex);

                    // Access errors are not retried; they leave the loop at once.
                    throw new DestinationException(MessageCodes.CopyFileError, LocalStrings.UnauthorizedAccessExceptionMessage, ex, false);
                }
                catch (Exception ex)
                {
                    log.ErrorException("DoVerifyFile", ex);

                    // The check runs before the increment, so exceptions while attempts is 0 to 15
                    // are retried, and the next one is thrown as VerifyFilesError.
                    if (attempts > maxAttempts)
                    {
                        log.Trace("{0}. Rethrowing the exception...", "DoVerifyFile");
                        throw new DestinationException(MessageCodes.VerifyFilesError, LocalStrings.DestinationErrorMessage, ex);
                    }

                    log.Trace("{0}. Trying again... Pause: \"{1}\"", "DoVerifyFile", pauseTime);
                    attempts++;
                    Thread.Sleep(pauseTime);
                }
            }
            while (!result);

            // True when the sizes matched on some pass, false after giving up on a size mismatch.
            return result;
        }

        #endregion
    }
}
