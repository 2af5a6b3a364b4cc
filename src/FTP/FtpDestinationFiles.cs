/*
 * Implements DestinationFilesBase over an FtpDestinationConnection. Each operation branches on the
 * protocol: Sftp uses the connection's SftpClient, and the other protocols use its PowerTCP
 * FtpClient with raw commands where needed. Every operation runs inside Run, which passes a
 * DestinationException through unchanged and logs and wraps any other exception under the
 * operation's message code. Paths are joined with '/'. On plain FTP, existence and size come from
 * FindEntry listing the parent folder.
 */
using System;
using System.IO;
using System.Linq;
using Dart.PowerTCP.Ftp;
using Net.Tortevik.Destination.Core;
using NLog;
using FileType = Net.Tortevik.Destination.Core.FileType;

namespace Net.Tortevik.Destination.FTP
{
    /// <summary>
    /// Файлы на FTP- или SFTP-сервере. Пути отсчитываются от папки, открытой подключением.
    /// </summary>
    public class FtpDestinationFiles : DestinationFilesBase
    {
        /// <summary>
        /// The logger is fetched from NLog on each access rather than stored in a field.
        /// </summary>
        private static Logger Logger { get { return LogManager.GetCurrentClassLogger(); } }

        public FtpDestinationFiles(IBackupDestination destination) : base(destination)
        {
        }

        /// <summary>
        /// Both casts throw InvalidCastException if the destination was built with another
        /// configuration or connection type.
        /// </summary>
        private FtpDestinationConfiguration Configuration
        {
            get { return (FtpDestinationConfiguration)Destination.Configuration; }
        }

        private FtpDestinationConnection Connection
        {
            get { return (FtpDestinationConnection)Destination.Connection; }
        }

        private bool IsSftp
        {
            get { return Configuration.Protocol == FtpProtocol.Sftp; }
        }

        protected override char[] DoGetPathSeparator()
        {
            return new[] { '/' };
        }

        protected override bool DoIsFolderExists(string path)
        {
            return Run(MessageCodes.FolderExistsError, () =>
            {
                // An empty path, or one made only of slashes, counts as an existing folder without
                // contacting the server.
                if (path.Trim(PathSeparator).Length == 0)
                    return true;
                if (IsSftp)
                    return Connection.SftpClient.Exists(path) && Connection.SftpClient.GetAttributes(path).IsDirectory;
                var entry = FindEntry(path);
                return entry != null && !entry.IsFile;
            });
        }

        protected override bool DoIsFileExists(string path)
        {
            return Run(MessageCodes.FileExistsError, () =>
            {
                if (IsSftp)
                    return Connection.SftpClient.Exists(path) && Connection.SftpClient.GetAttributes(path).IsRegularFile;
                var entry = FindEntry(path);
                return entry != null && entry.IsFile;
            });
        }

        /// <summary>
        /// Создает папку и недостающие папки над ней; существующая папка остается как есть.
        /// </summary>
        protected override void DoCreateFolder(string path)
        {
            Run(MessageCodes.CreateFolderError, () =>
            {
                string folder = string.Empty;
                // Empty segments, including those from a leading slash or doubled slashes, are
                // skipped. Each pass extends the folder by one name through CombinePaths and
                // creates only the levels that are missing.
                foreach (var name in path.Split(PathSeparator, StringSplitOptions.RemoveEmptyEntries))
                {
                    folder = CombinePaths(folder, name);
                    // The nested call has its own Run; a DestinationException from it passes
                    // through this Run unchanged and keeps the FolderExistsError code.
                    if (DoIsFolderExists(folder))
                        continue;
                    if (IsSftp)
                        Connection.SftpClient.CreateDirectory(folder);
                    else
                        Connection.FtpClient.SendCommand("MKD " + folder);
                }
                return true;
            });
        }

        /// <summary>
        /// Выгружает файл; при UseTempUpload - под временным именем, которое затем меняется на заданное.
        /// </summary>
        protected override void DoUploadFile(FileInfo localFile, string remotePath)
        {
            var configuration = Configuration;
            // UseTempUpload is read once into a local copy. When it is off, uploadPath equals
            // remotePath and both renames are skipped.
            string uploadPath = configuration.UseTempUpload ? GetTemporaryFileName(remotePath, configuration.TempFileExtension) : remotePath;
            Logger.Debug("{0}. LocalFile: \"{1}\"; RemotePath: \"{2}\"; UploadPath: \"{3}\"", "DoUploadFile", localFile.FullName, remotePath, uploadPath);
            Run(MessageCodes.UploadFileError, () =>
            {
                if (IsSftp)
                {
                    using (var stream = localFile.OpenRead())
                        Connection.SftpClient.UploadFile(stream, uploadPath, true);
                    if (uploadPath != remotePath)
                        Connection.SftpClient.RenameFile(uploadPath, remotePath, true);
                }
                else
                {
                    Connection.FtpClient.Put(localFile.FullName, uploadPath);
                    if (uploadPath != remotePath)
                    {
                        // Under the FTP standard, RNTO renames the file named by the RNFR just
                        // before it, so the two commands must be sent in this order with nothing
                        // between them.
                        Connection.FtpClient.SendCommand("RNFR " + uploadPath);
                        Connection.FtpClient.SendCommand("RNTO " + remotePath);
                    }
                }
                return true;
            });
        }

        protected override void DoDeleteFile(string remotePath)
        {
            Run(MessageCodes.DeleteFileError, () =>
            {
                if (IsSftp)
                    Connection.SftpClient.DeleteFile(remotePath);
                else
                    Connection.FtpClient.SendCommand("DELE " + remotePath);
                return true;
            });
        }

        protected override IRemoteFileInfo[] DoSearch(string path, string searchPattern)
        {
            return Run(MessageCodes.SearchFilesError, () =>
            {
                // An empty path lists "." while Path in each result keeps the caller's original
                // value. Only regular files are kept, and the mask is applied to names on this
                // side.
                string folder = string.IsNullOrEmpty(path) ? "." : path;
                var files = IsSftp
                    ? Connection.SftpClient.ListDirectory(folder).Where(x => x.IsRegularFile).Select(x => new { x.Name, Modified = x.LastWriteTime })
                    : Connection.FtpClient.List(folder).Where(x => x.IsFile).Select(x => new { x.Name, x.Modified });
                return files.Where(x => IsFitMask(x.Name, searchPattern))
                    .Select(x => (IRemoteFileInfo)new DefaultRemoteFileInfo
                    {
                        Path = path,
                        Name = x.Name,
                        Type = FileType.File,
                        Attributes = new DefaultRemoteFileAttributes { UpdatedDateTime = x.Modified }
                    })
                    .ToArray();
            });
        }

        protected override bool DoVerifyFile(FileInfo localFile, string remotePath, out string message)
        {
            // Only sizes are compared, so files of equal length with different content pass. For
            // example, a remote size of 1000 against a local size of 1024 returns false with both
            // numbers in the message. A missing FTP file throws FileNotFoundException, which Run
            // turns into a DestinationException with VerifyFilesError instead of a false result.
            long remoteLength = Run(MessageCodes.VerifyFilesError, () =>
            {
                if (IsSftp)
                    return Connection.SftpClient.GetAttributes(remotePath).Size;
                var entry = FindEntry(remotePath);
                if (entry == null || !entry.IsFile)
                    throw new FileNotFoundException(remotePath);
                return entry.Size;
            });
            bool result = remoteLength == localFile.Length;
            message = result ? string.Empty : string.Format(LocalStrings.FilesSizeNotEqualsMessage, remoteLength, localFile.Length);
            return result;
        }

        /// <summary>
        /// Ищет элемент FTP-папки по его пути.
        /// </summary>
        private ListEntry FindEntry(string path)
        {
            // Lists the whole parent folder on every call and matches the name exactly and
            // case-sensitively, so the cost grows with the folder's size.
            string name = ExtractFileName(path);
            return Connection.FtpClient.List(ExtractFilePath(path)).FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Callers with no result return true, so void operations fit the Func signature. The plain
        /// throw keeps the original stack of a DestinationException. Any other exception is logged
        /// with its code and rethrown with a generic localized message, keeping the original as the
        /// inner exception.
        /// </summary>
        private static T Run<T>(int code, Func<T> function)
        {
            try
            {
                return function();
            }
            catch (DestinationException)
            {
                throw;
            }
            catch (Exception x)
            {
                Logger.ErrorException(string.Format("Failed. Code: \"{0}\"", code), x);
                throw new DestinationException(code, LocalStrings.FtpDestinationExceptionMessage, x);
            }
        }
    }
}
