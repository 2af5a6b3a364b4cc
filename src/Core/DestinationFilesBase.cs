/*
 * Provides the file operations of a backup destination on top of abstract Do* primitives that
 * subclasses implement: separator, exists checks, folder creation, upload, delete, search and
 * verification. Each public operation runs through DoRemoteAction or DoRemoteFunction. These
 * switch the destination connection on if it was inactive, write an optional log line, retry
 * through AttemptAction or AttemptFunction with the pauses in DestinationConnectionBase.Attempts,
 * and switch the connection back off in a finally. An upload skips files already present, enforces
 * the configured size limit, raises BeforeUpload, uploads, optionally verifies and raises
 * AfterUpload. Batch uploads delete what they already sent before rethrowing a failure. Cleanup
 * walks the handler's subfolders and optionally the root, deleting the files the handler selects
 * plus stale temporary files.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using Net.Tortevik.Destination.Resources;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Net.Tortevik.Destination.Core
{
    public abstract class DestinationFilesBase : IDestinationFiles
    {
        #region Constructors and Destructor

        /// <summary>
        /// Every member dereferences Destination for its Logger, Configuration, Connection, Name or
        /// Text without a null check, so the destination passed here must be usable before any
        /// call.
        /// </summary>
        protected DestinationFilesBase(IBackupDestination destination)
        {
            Destination = destination;
            UseSafeUpload = true;
        }

        #endregion //Constructors and Destructor
        
        #region Properties

        public const string DefaultTemporaryFileExtension = ".tmp";

        /// <summary>
        /// Each access asks NLog for the class logger. It carries internal trace and debug output,
        /// separate from Destination.Logger, which receives the user-facing messages built from
        /// Strings resources.
        /// </summary>
        private static Logger Logger
        {
            get
            {
                return LogManager.GetCurrentClassLogger();
            }
        }

        /// <summary>
        /// A null or empty name is returned unchanged. Otherwise Path.ChangeExtension replaces only
        /// the last extension, so "db.bak.zip" with a null extension becomes "db.bak.tmp", and an
        /// extension given without a dot, such as "part", still yields "db.bak.part".
        /// </summary>
        public virtual string GetTemporaryFileName(string fileName, string extension)
        {
            string ret = fileName;
            if (string.IsNullOrEmpty(fileName) == false)
            {
                string ext = string.IsNullOrEmpty(extension) ? DefaultTemporaryFileExtension : extension;
                ret = Path.ChangeExtension(fileName, ext);
            }
            return ret;
        }

        /// <summary>
        /// The argument is ignored and ".tmp" is returned for every input, so the list Cleanup
        /// builds from several backup extensions holds ".tmp" once per extension.
        /// </summary>
        public string GetTemporaryFileExtansion(string fileExtension)
        {
            return DefaultTemporaryFileExtension;
        }

        /// <summary>
        /// The array comes from the subclass on each access and must have at least one element.
        /// Element 0 is the separator written when joining paths, while every element counts when
        /// splitting, trimming or searching.
        /// </summary>
        public char[] PathSeparator
        {
            get
            {
                return DoGetPathSeparator();
            }
        }

        protected abstract char[] DoGetPathSeparator();

        /// <summary>
        /// The base implementation hands the path back unchanged, and subclasses may override it to
        /// rewrite paths.
        /// </summary>
        protected virtual string UpdatePath(string path)
        {
            return path;
        }

        /// <summary>
        /// Joins with exactly one separator between the parts when each side has at most one at the
        /// seam. With '/', "a/" + "/b", "a/" + "b" and "a" + "b" all give "a/b". Only one leading
        /// character of path2 is dropped, so "a/" + "//b" gives "a//b". An empty side returns the
        /// other side untouched.
        /// </summary>
        public string CombinePaths(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }
            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            var sep = PathSeparator;
            if (sep.Contains(path1.Last()) && sep.Contains(path2.First()))
            {
                string secondPart = path2.Substring(1);
                return path1 + secondPart;
            }
            else if (sep.Contains(path1.Last()) || sep.Contains(path2.First()))
            {
                return path1 + path2;
            }
            return path1 + sep[0] + path2;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// The existence checks go through DoRemoteFunction, so the connection is activated for the
        /// call and retryable DestinationExceptions from the subclass are retried.
        /// </summary>
        public bool IsFolderExists(string path)
        {
            return DoRemoteFunction(() => DoIsFolderExists(path));
        }

        protected abstract bool DoIsFolderExists(string path);

        public bool IsFileExists(string path)
        {
            return DoRemoteFunction(() => DoIsFileExists(path));
        }

        protected abstract bool DoIsFileExists(string path);

        /// <summary>
        /// No log action is passed, so folder creation writes no user-facing message before its
        /// attempts.
        /// </summary>
        public void CreateFolder(string path)
        {
            DoRemoteAction((x) =>
                                {
                                    DoCreateFolder(path);
                                }, null);
        }

        protected abstract void DoCreateFolder(string path);

        public bool UseSafeUpload { get; set; }

        public IBackupDestination Destination { get; protected set; }

        #region UploadFile

        /// <summary>
        /// The remote path is the bare file name. A null localFile throws NullReferenceException on
        /// this line, before the two-argument overload's argument check runs.
        /// </summary>
        public void UploadFile(FileInfo localFile)
        {
            this.UploadFile(localFile, localFile.Name);
        }
        
        public void UploadFile(FileInfo localFile, string remotePath)
        {
            if (localFile == null)
            {
                throw new ArgumentNullException("localFile");
            }
            ILogger logger = Destination.Logger;
            // The base IsFileOnDestination always returns false, so this early exit only occurs
            // when a subclass overrides it. In that case no events are raised and no verification
            // runs.
            if (IsFileOnDestination(localFile, remotePath))
            {
                logger.LogInfo(string.Format(Strings.FileIsOnTheDestination, localFile.Name));
                return;
            }

            Exception exception;

            // Check file on length limit
            bool canUpload = this.CheckFileBeforeUpload(localFile, out exception);
            // CheckFileBeforeUpload sets exception only when the file exceeds the size limit. It
            // is thrown before BeforeUpload, so event handlers never see an oversized file.
            if (canUpload == false)
            {
                throw exception;
            }

            // The same event-args instance is given to both BeforeUpload and AfterUpload, so the
            // handlers of both events share any state on it.
            var e = new FileUploadEventArgs(localFile, remotePath);
            this.RaiseBeforeUpload(e);
            // The log lambda runs once in DoRemoteAction before the retry loop, so the "uploading"
            // message appears once however many attempts are made.
            this.DoRemoteAction((x) => {
                                            DoUploadFile(localFile, remotePath);
                                        },
                                        (log) =>
                                        {
                                            log.LogInfo(string.Format(Strings.Uploading0To1Remote2, localFile.Name, GetDestinationTextToLog(Destination.Text), remotePath));
            });
            // On a failed check this throws DestinationException 1003 with the subclass's message,
            // and AfterUpload is not raised. On success it logs the subclass message, or a default
            // text when that message is empty.
            if (IsNeedToVerifyFile)
            {
                string message;
                bool verifyResult = this.VerifyFile(localFile, remotePath, out message);
                if (verifyResult == false)
                {
                    throw new DestinationException(1003, message);
                }
                logger.LogInfo(string.IsNullOrEmpty(message) ? Strings.RemoteFileSizeVerified : message);
            }
            // Reached only after the upload and any verification have succeeded. Exceptions from
            // handlers propagate to the caller of UploadFile.
            this.RaiseAfterUpload(e);
        }

        protected virtual bool IsFileOnDestination(FileInfo fileInfo, string remotePath)
        {
            return false;
        }

        /// <summary>
        /// The input is materialised once, and the files are uploaded in order under their bare
        /// names. On the first failure the error is logged, the names uploaded so far are deleted
        /// and the original exception is rethrown. The file that failed is not in the list, so none
        /// of its own upload is removed.
        /// </summary>
        public void UploadFiles(IEnumerable<FileInfo> localFiles)
        {
            if (localFiles == null)
            {
                throw new ArgumentNullException("localFiles");
            }

            FileInfo[] localFilesArr = localFiles.ToArray();
            var uploadedFiles = new List<string>(localFilesArr.Length);
            try
            {
                foreach (var f in localFilesArr)
                {
                    this.UploadFile(f);
                    uploadedFiles.Add(f.Name);
                }
            }
            catch (Exception e)
            {
                Destination.Logger.LogError(e);
                this.DeleteFilesSilent(uploadedFiles);
                throw;
            }
        }

        /// <summary>
        /// Files and paths are paired by index, so both sequences must have the same length, which
        /// is checked after both are materialised. Rollback deletes by remote path, the same path
        /// each upload used.
        /// </summary>
        public void UploadFiles(IEnumerable<FileInfo> locaFiles, IEnumerable<string> remotePaths)
        {
            if (locaFiles == null)
            {
                throw new ArgumentNullException("locaFiles");
            }
            if (remotePaths == null)
            {
                throw new ArgumentNullException("remotePaths");
            }

            FileInfo[] localFilesArr = locaFiles.ToArray();
            string[] remotePathsArr = remotePaths.ToArray();
            if (localFilesArr.Length != remotePathsArr.Length)
            {
                throw new ArgumentException("Length of localFiles argument is not equal to length of remotePaths");
            }

            var uploadedFiles = new List<string>(localFilesArr.Length);

            try
            {
                for (int i = 0; i < localFilesArr.Length; ++i)
                {
                    FileInfo localFile = localFilesArr[i];
                    string remotePath = remotePathsArr[i];
                    this.UploadFile(localFile, remotePath);
                    uploadedFiles.Add(remotePath);
                }
            }
            catch (Exception e)
            {
                Destination.Logger.LogError(e);
                this.DeleteFilesSilent(uploadedFiles);
                throw;
            }
        }

        /// <summary>
        /// An empty remotePath falls back to the name-only overload. Otherwise each file goes to
        /// CombinePaths(remotePath, name); with '/', "backups" and "a.zip" give "backups/a.zip".
        /// Those combined paths are what rollback deletes.
        /// </summary>
        public void UploadFiles(IEnumerable<FileInfo> localFiles, string remotePath)
        {
            if (localFiles == null)
            {
                throw new ArgumentNullException("localFiles");
            }
            if (string.IsNullOrEmpty(remotePath))
            {
                this.UploadFiles(localFiles);
                return;
            }

            FileInfo[] localFilesArr = localFiles.ToArray();
            var uploadedFiles = new List<string>(localFilesArr.Length);
            try
            {
                foreach (var localFile in localFilesArr)
                {
                    string rmtpath = this.CombinePaths(remotePath, localFile.Name);
                    this.UploadFile(localFile, rmtpath);
                    uploadedFiles.Add(rmtpath);
                }
            }
            catch (Exception e)
            {
                Destination.Logger.LogError(e);
                this.DeleteFilesSilent(uploadedFiles);
                throw;
            }
        }

        /// <summary>
        /// Each deletion is wrapped on its own, so a failure is only logged as a warning and the
        /// remaining files are still tried. The caller then rethrows its original exception.
        /// DeleteFile runs its own DoRemoteAction, so two retry loops nest here.
        /// </summary>
        private void DeleteFilesSilent(IEnumerable<string> remoteFiles)
        {
            foreach (var remoteFile in remoteFiles)
            {
                try
                {
                    string file = remoteFile;
                    DoRemoteAction(x => this.DeleteFile(file), null);
                }
                catch (Exception e)
                {
                    Destination.Logger.LogWarning(e);
                }

            }
        }

        protected abstract void DoUploadFile(FileInfo localFile, string remotePath);

        #endregion UploadFile

        #region Events

        public event EventHandler<FileUploadEventArgs> BeforeUpload;

        /// <summary>
        /// Copying the delegate into a local means a handler that unsubscribes between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected void RaiseBeforeUpload(FileUploadEventArgs e)
        {
            var h = BeforeUpload;
            if (h != null)
            {
                h(this, e);
            }
        }

        public event EventHandler<FileUploadEventArgs> AfterUpload;

        protected void RaiseAfterUpload(FileUploadEventArgs e)
        {
            var h = AfterUpload;
            if (h != null)
            {
                h(this, e);
            }
        }

        #endregion //Events

        /// <summary>
        /// Trims every leading and trailing separator character, so "/backups/a.zip/" becomes
        /// "backups/a.zip" with '/'. The trimmed path is the one logged and handed to DoDeleteFile.
        /// A null remotePath throws here.
        /// </summary>
        public void DeleteFile(string remotePath)
        {
            string path = remotePath.Trim(this.PathSeparator);
            DoRemoteAction((x) => {
                                            DoDeleteFile(path);
                                        },
                                        (log) =>
                                        {
                                            log.LogInfo(string.Format(Strings.Deleting0From1, path, GetDestinationTextToLog(Destination.Text)));
            });
        }

        protected abstract void DoDeleteFile(string remotePath);

        /// <summary>
        /// The result may be null, and Cleanup treats null as "nothing to process".
        /// </summary>
        public IRemoteFileInfo[] Search(string path, string searchPattern)
        {
            return DoRemoteFunction(() => this.DoSearch(path, searchPattern));
        }

        protected abstract IRemoteFileInfo[] DoSearch(string path, string searchPattern);

        /// <summary>
        /// An unset CheckSizeAfterUploading counts as true, so verification runs unless the
        /// configuration explicitly disables it.
        /// </summary>
        public virtual bool IsNeedToVerifyFile
        {
            get
            {
                return Destination.Configuration.CheckSizeAfterUploading ?? true;
            }
        }

        /// <summary>
        /// When verification is off, the method returns true with a fixed message and never
        /// contacts the destination. Otherwise DoVerifyFile runs inside the retry loop, and ret and
        /// msg, captured by the lambda, hold the values from the attempt that completed.
        /// </summary>
        public bool VerifyFile(FileInfo localFile, string remotePath, out string message)
        {
            if (IsNeedToVerifyFile)
            {
                bool ret = false;
                string msg = string.Empty;
                this.DoRemoteAction(x => {
                                                ret = DoVerifyFile(localFile, remotePath, out msg);
                                            },
                                        null);
                message = msg;
                return ret;
            }
            message = Strings.FileSizeVerificationNotNeededMessage;
            return true;
        }

        protected abstract bool DoVerifyFile(FileInfo localFile, string remotePath, out string message);

        /// <summary>
        /// Returns without work when KeepInfo is null or both KeepMonths and KeepDays are 0. The
        /// connection is activated once for the whole run, so the nested DoRemoteAction and
        /// DoRemoteFunction calls find it active and leave it alone. The finally restores the
        /// inactive state only if this method changed it.
        /// </summary>
        public void Cleanup(ICleanupHandler cleanupHandler, DestinationsWorkerResult workerResult, Func<bool> checkCancellation)
        {
            const string funcName = "Cleanup";
            Logger.Debug("{0}. Running cleanup for the destination... DestinationName: \"{1}\"", funcName, this.Destination.Name);

            IBackupKeepInfo keepInfo = this.Destination.Configuration.KeepInfo;
            if (keepInfo == null)
            {
                Logger.Trace("{0}. KeepInfo is null. Return", funcName);
                return;
            }
            if (keepInfo.KeepMonths == 0 && keepInfo.KeepDays == 0)
            {
                Logger.Trace("{0}. KeepMonths: \"{1}\"; KeepDays: \"{2}\". Return", funcName, keepInfo.KeepMonths, keepInfo.KeepDays);
                return;
            }

            Logger.Trace("{0}. Running cleanup... KeepMonths: \"{1}\"; KeepDays: \"{2}\"", funcName, keepInfo.KeepMonths,
                keepInfo.KeepDays);

            ILogger logger = Destination.Logger;
            logger.LogInfo(string.Format(Strings.CleaningDestination0, GetDestinationTextToLog(Destination.Text)));
            // The subfolders are fetched before the connection is activated, so the handler must
            // work without an open connection.
            string[] subFolders = cleanupHandler.GetSubFolders(workerResult).ToArray();
            Logger.Trace("{0}. SubfolderCount: \"{1}\"", funcName, subFolders.Length);

            IDestinationConnection connection = Destination.Connection;
            bool wasActive = connection.IsActive;
            if (wasActive == false)
            {
                connection.IsActive = true;
            }
            try
            {
                // Subfolders are processed before the root, which is passed as an empty path.
                // Cancellation is checked only inside the per-folder deletion loop, so each
                // remaining subfolder is still searched and stops at its first selected deletion.
                foreach (var subFolder in subFolders)
                {
                    Logger.Trace("{0}. Cleanup in the subfolder: \"{1}\"...", funcName, subFolder);
                    logger.LogDebug(string.Format(Strings.CleaningSubfolder0, subFolder));
                    this.Cleanup(cleanupHandler, workerResult, checkCancellation, subFolder);
                }
                if (cleanupHandler.IsRootCleanup)
                {
                    Logger.Trace("{0}. Cleanup in root folder...", funcName);
                    logger.LogDebug(Strings.CleaningDestinationFolder);
                    this.Cleanup(cleanupHandler, workerResult, checkCancellation, string.Empty);
                }
                else
                {
                    Logger.Trace("{0}. It does not need to cleanup in root folder", funcName);
                }

                // The hook runs inside the try, while the connection is still held active.
                this.AfterCleanup(cleanupHandler, checkCancellation);
            }
            finally
            {
                if (wasActive == false)
                {
                    connection.IsActive = false;
                }
            }
        }

        /// <summary>
        /// A missing folder is only logged, and the search runs anyway. Only a null search result
        /// skips the folder. The handler selects files from the full listing using the configured
        /// KeepInfo.
        /// </summary>
        private void Cleanup(ICleanupHandler cleanupHandler, DestinationsWorkerResult workerResult, Func<bool> checkCancellation, string path)
        {
            Logger.Debug("Cleanup. Destination: \"{0}\"; Path: \"{1}\"", this.Destination.Text, path);
            bool folderExists = this.IsFolderExists(path);
            if (!folderExists)
            {
                Logger.Trace("Cleanup. Folder does not exist. Path: \"{0}\"", path);
            }
            var data = this.Search(path, string.Empty);
            if (data != null)
            {
                Logger.Trace("Cleanup. Found \"{0}\" files in \"{1}\" folder on \"{2}\" destination. Selecting files to delete...", data.Length, path, this.Destination.Text);
                var toDelete = cleanupHandler.SelectToDelete(Destination, data, Destination.Configuration.KeepInfo, workerResult).ToArray();
                Logger.Trace("Cleanup. Selected \"{0}\" files.", toDelete.Length);
                foreach (IRemoteFileInfo remoteFileInfo in toDelete)
                {
                    // Cancellation is polled before each deletion, so a pending cancellation can
                    // still let the current DeleteFile finish but stops the next one.
                    if (checkCancellation())
                    {
                        break;
                    }
                    string filePath = this.CombinePaths(path, remoteFileInfo.Name);
                    this.DeleteFile(filePath);
                }

                // With the base extension method this list holds ".tmp" once per backup extension.
                var temporaryFileExtensions = cleanupHandler.BackupExtensions.Select(GetTemporaryFileExtansion).ToList();
                // Local time is compared with UpdatedDateTime plus KeepTemporaryFilesInHours. A
                // file updated at 10:00 with 24 hours is deleted once Now is after 10:00 the next
                // day. Entries without UpdatedDateTime, and non-file entries, are never removed
                // here, and this pass does not check cancellation.
                DateTime currentDate = DateTime.Now;
                foreach (IRemoteFileInfo remoteFileInfo in data)
                {
                    if (remoteFileInfo.Type == FileType.File && IsFileExtension(remoteFileInfo.Name, temporaryFileExtensions))
                    {
                        if (remoteFileInfo.Attributes.UpdatedDateTime != null)
                        {
                            if (remoteFileInfo.Attributes.UpdatedDateTime.Value.AddHours(cleanupHandler.KeepTemporaryFilesInHours) < currentDate)
                            {
                                string filePath = this.CombinePaths(path, remoteFileInfo.Name);
                                this.DeleteFile(filePath);
                            }
                        }
                    }
                }

            }
            else
            {
                Logger.Trace("Cleanup. File search result is null. Return. Path: \"{0}\".", path);
            }
        }

        protected virtual void AfterCleanup(ICleanupHandler cleanupHandler, Func<bool> checkCancellation)
        {
        }

        /// <summary>
        /// Null or empty extensions are ignored, and the test is a suffix match with the default
        /// culture-sensitive, case-sensitive EndsWith, so "a.zip.tmp" matches ".tmp" but "A.TMP"
        /// does not.
        /// </summary>
        private bool IsFileExtension(string fileName, IEnumerable<string> extensions)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (extensions == null)
            {
                return false;
            }

            return extensions.Where(ext => !string.IsNullOrEmpty(ext)).Any(fileName.EndsWith);
        }

        /// <summary>
        /// Only the call that switched the connection on switches it off again, so nested calls
        /// leave the state to the outermost one. The log action runs once, before any attempt.
        /// </summary>
        protected void DoRemoteAction(Action<DestinationFilesBase> action, Action<ILogger> logAction, Action<DestinationFilesBase> warningAction = null)
        {
            IDestinationConnection connection = this.Destination.Connection;
            bool wasActive = connection.IsActive;
            if (wasActive == false)
            {
                connection.IsActive = true;
            }
            try
            {
                if (logAction != null)
                {
                    logAction(Destination.Logger);
                }
                this.AttemptAction(action, DestinationConnectionBase.Attempts, warningAction);
            }
            finally
            {
                if (wasActive == false)
                {
                    connection.IsActive = false;
                }
            }
        }

        /// <summary>
        /// The length of attempts is the number of tries, and attempts[i] is the pause in
        /// milliseconds after failed try i, so the last pause is never used. With {1000, 5000,
        /// 10000}: try, wait 1 s, try, wait 5 s, try, then throw. An empty array never runs the
        /// action.
        /// </summary>
        protected void AttemptAction(Action<DestinationFilesBase> action, int[] attempts, Action<DestinationFilesBase> warningAction = null) 
        {
            for (int i = 0; i < attempts.Length; ++i)
            {
                try
                {
                    action.Invoke(this);
                }
                catch (DestinationException e)
                {
                    // The last try, or a DestinationException that does not allow another attempt,
                    // propagates unchanged.
                    if (i >= attempts.Length - 1 || e.CanAttempt == false)
                    {
                        throw;
                    }
                    ILogger logger = Destination.Logger;
                    logger.LogWarning(e);
                    Thread.Sleep(attempts[i]);
                    if (warningAction != null)
                    {
                        try
                        {
                            // The warning action runs after the pause and before the next try. Its
                            // failure ends the retries as DestinationException 1002.
                            warningAction.Invoke(this);
                        }
                        catch (Exception ex)
                        {
                            throw new DestinationException(1002, Strings.GeneralDestinationError, ex);
                        }
                    }
                    logger.LogInfo(Strings.TryingActionAgain);
                    continue;
                }
                catch (Exception e)
                {
                    throw new DestinationException(1002, Strings.GeneralDestinationError, e);
                }
                // Reached only when the action completed, ending the loop after the first success.
                break;
            }
        }

        /// <summary>
        /// Same connection and logging handling as DoRemoteAction, but the function's value is
        /// returned after the finally restores the connection state.
        /// </summary>
        protected T DoRemoteFunction<T>(Func<T> function, Action<ILogger> logAction = null, Action<DestinationFilesBase> warningAction = null, Func<Exception, Exception> exceptionAction = null)
        {
            IDestinationConnection connection = this.Destination.Connection;
            bool wasActive = connection.IsActive;
            if (wasActive == false)
            {
                connection.IsActive = true;
            }
            try
            {
                if (logAction != null)
                {
                    logAction(Destination.Logger);
                }
                return this.AttemptFunction(function, DestinationConnectionBase.Attempts, warningAction, exceptionAction);
            }
            finally
            {
                if (wasActive == false)
                {
                    connection.IsActive = false;
                }
            }
        }

        /// <summary>
        /// Unlike AttemptAction, a non-DestinationException is rethrown unchanged rather than
        /// wrapped. An empty attempts array returns default(T) without calling func, for example
        /// false for the existence checks.
        /// </summary>
        protected T AttemptFunction<T>(Func<T> func, int[] attempts, Action<DestinationFilesBase> warningAction = null, Func<Exception, Exception> exceptionAction = null)
        {
            const string funcName = "AttemptFunction";
            var logger = Logger;

            T ret = default(T);

            for (int i = 0; i < attempts.Length; ++i)
            {
                logger.Trace("{0}. Attempt: \"{1}\"", funcName, i);
                try
                {
                    ret = func();
                    logger.Trace("{0}. Done", funcName);
                }
                catch (Exception e)
                {
                    // Every failure, including one that will be retried, is written at error level
                    // to the class logger before the retry decision.
                    logger.ErrorException(string.Format("{0}. Exception", funcName), e);
                    var destinationException = e as DestinationException;
                    if (destinationException == null)
                    {
                        logger.Trace("{0}. Rethrowing the exception...", funcName);
                        throw;
                    }
                    if (i >= attempts.Length - 1 || destinationException.CanAttempt == false)
                    {
                        logger.Trace("{0}. Throwing the Exception...", funcName);
                        throw;
                    }
                    ILogger destinationLogger = Destination.Logger;
                    destinationLogger.LogWarning(e);

                    logger.Trace("{0}. Sleeping... Pause: \"{1}\"", funcName, attempts[i]);
                    Thread.Sleep(attempts[i]);
                    if (warningAction != null)
                    {
                        logger.Trace("{0}. Running the warning action...", funcName);
                        try
                        {
                            warningAction(this);
                        }
                        catch (Exception ex)
                        {
                            logger.ErrorException(string.Format("{0}. Exception on warning action", funcName), ex);
                            throw new DestinationException(1002, Strings.GeneralDestinationError, ex);
                        }
                    }
                    destinationLogger.LogInfo(Strings.TryingActionAgain);
                    continue;
                }
                break;
            }
            return ret;
        }

        /// <summary>
        /// Returns the text after the last separator, so "a/b/c.zip" gives "c.zip" and "a/b/" gives
        /// an empty string. A path without separators is returned whole.
        /// </summary>
        protected string ExtractFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            char[] pathSeparator = this.PathSeparator;
            int endFileNameIndex = path.LastIndexOfAny(pathSeparator);
            string ret;
            if (endFileNameIndex >= 0)
            {
                string processedPart = path.Substring(endFileNameIndex);
                ret = string.IsNullOrEmpty(processedPart) ? string.Empty : new string(processedPart.Where(x => !pathSeparator.Contains(x)).ToArray());
            }
            else
            {
                ret = new string(path.Where(x => !pathSeparator.Contains(x)).ToArray());
            }
            if (string.IsNullOrEmpty(ret) == false)
            {
                ret = ret.Trim(pathSeparator);
            }
            return ret;
        }

        /// <summary>
        /// Takes the last non-empty segment, so "a/b/" gives "b" and "a/b/c.zip" gives "c.zip". A
        /// path made only of separators yields null rather than an empty string.
        /// </summary>
        protected string ExtractFolderName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            string[] dirs = path.Split(this.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
            return dirs.LastOrDefault(x => !string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// Joins every segment before the last with PathSeparator[0], dropping empty segments, so
        /// "/a//b/c" gives "a/b" and a single segment gives an empty string. The last non-empty
        /// entry is always the final list element, so index is Count - 1.
        /// </summary>
        protected string ExtractFolderPath(string path) 
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var dirs = path.Split(this.PathSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
            string dir = dirs.LastOrDefault(x => !string.IsNullOrEmpty(x));
            if (string.IsNullOrEmpty(dir))
            {
                return string.Empty;
            }
            int index = dirs.LastIndexOf(dir);
            var sb = new StringBuilder();
            for (int i = 0; i < index; ++i)
            {
                if (sb.Length > 0)
                {
                    sb.Append(this.PathSeparator[0]);
                }
                sb.Append(dirs[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the text before the last separator with trailing separators trimmed but leading
        /// ones kept. "/a/b/c.zip" gives "/a/b", "a//c" gives "a", and "/c" or "c" give an empty
        /// string.
        /// </summary>
        protected string ExtractFilePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            char[] pathSeparator = this.PathSeparator;
            int endFileNameIndex = path.LastIndexOfAny(pathSeparator);
            if (endFileNameIndex >= 0)
            {
                string ret = path.Substring(0, endFileNameIndex);
                if (string.IsNullOrEmpty(ret))
                {
                    return string.Empty;
                }
                ret = ret.TrimEnd(pathSeparator);
                return ret;

            }
            return string.Empty;
        }

        /// <summary>
        /// Every user-facing log line that names the destination passes through this method, so an
        /// override changes how the destination appears in all of them.
        /// </summary>
        public virtual string GetDestinationTextToLog(string destinationText)
        {
            return destinationText;
        }

        /// <summary>
        /// A null MaxFileSize means no limit. The message reports sizes in KiB by integer division,
        /// so a limit of 1048576 bytes and a file of 1500000 bytes appear as 1024 and 1464. An
        /// oversized file yields DestinationException 1004.
        /// </summary>
        private bool CheckFileBeforeUpload(FileInfo localFile, out Exception exception)
        {
            long? maximumFileSize = Destination.Configuration.ConfigurationInfo.MaxFileSize;
            exception = null;
            if (maximumFileSize != null)
            {
                if (localFile.Length > maximumFileSize)
                {
                    string destinationName = Destination.Name;
                    string message = string.Format(Strings.FileLengthLimitAPIMessage,
                        destinationName,
                        maximumFileSize.Value/1024,
                        localFile.Length/1024);
                    exception = new DestinationException(1004, message);
                }
            }
            bool ret = (exception == null);
            return ret;
        }

        /// <summary>
        /// '*' matches any run of characters and '?' exactly one, case-insensitively and against
        /// the whole name. Every other character is matched literally, so "*.zip" matches
        /// "Backup.ZIP" but not "a.zip.tmp". An empty mask or "*" matches without building a regex.
        /// </summary>
        protected static bool IsFitMask(string fileName, string fileMask)
        {
            bool ret;
            if (string.IsNullOrEmpty(fileMask) || fileMask == "*")
            {
                ret = true;
            }
            else
            {
                var regex = new Regex("^" + Regex.Escape(fileMask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
                                      RegexOptions.IgnoreCase);
                ret = regex.IsMatch(fileName);
            }
            return ret;
        }

        #endregion //Methods
    }
}
