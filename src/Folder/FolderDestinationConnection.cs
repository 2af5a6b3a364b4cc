/*
 * Opens and closes access to the folder a backup destination writes to, using the path and
 * credentials from the destination's FolderDestinationConfiguration. On open, a UNC path that
 * comes with a user name or password is first mapped through a NetworkDrive2 kept in _drive2. The
 * target folder is then created if it does not exist. On close, only a share mapped by the
 * preceding open is unmapped, so open and close work as a pair. Mapping failures are wrapped in
 * DestinationException; folder creation errors are logged and rethrown as they are.
 */
using System;
using NLog;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Network;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Подключение к каталогу.
    /// </summary>
    /// <remarks>
    /// <para>
    /// В качестве каталога может выступать: локальный каталог, сетевой каталог.
    /// </para>
    /// </remarks>
    public class FolderDestinationConnection : DestinationConnectionBase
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
        /// Uses an "as" cast, so the result is null when the destination holds a different
        /// configuration type.
        /// </summary>
        private FolderDestinationConfiguration GetConfiguration()
        {
            FolderDestinationConfiguration configuration = Destination.Configuration as FolderDestinationConfiguration;

            return configuration;
        }

        /// <summary>
        /// The share mapped by OpenConnection with explicit credentials. It stays null for local
        /// folders and for UNC paths without credentials, and CloseConnection reads null as nothing
        /// to unmap.
        /// </summary>
        private NetworkDrive2 _drive2;

        #endregion
        #region Constructors

        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// </summary>
        /// <param name="destination">Направление к которому устанавливается подключение.</param>
        public FolderDestinationConnection(IBackupDestination destination)
            : base(destination)
        {
        }

        #endregion
        #region DestinationConnectionBase

        /// <summary>
        /// Откртие подключения.
        /// </summary>
        protected override void OpenConnection()
        {
            Logger log = Log;
            FolderDestinationConfiguration configuration = GetConfiguration();
            
            log.Debug("{0}. Connecting to the Folder destination. Path: \"{1}\"; CurrentUser: \"{2}\"; CurrentDomain: \"{3}\"", "OpenConnection", configuration.Path, Environment.UserName, Environment.UserDomainName);
            bool isNetworkFolder = configuration.IsNetworkFolder;
            // Only UNC paths, which start with two backslashes, are mapped; local paths go
            // straight to the existence check below.
            if (configuration.IsNetworkFolder)
            {
                // Mapping happens only when a user name or password is set; otherwise the share is
                // reached as the current process user.
                if (!String.IsNullOrEmpty(configuration.UserName) || !String.IsNullOrEmpty(configuration.Password))
                {
                    log.Trace("{0}. IsNetworkFolder: \"{1}\"; UserName: \"{2}\"; PasswordLen: \"{3}\"", "OpenConnection", isNetworkFolder, configuration.UserName, configuration.Password?.Length ?? 0);

                    // The share is mapped without a local drive letter, without saving or
                    // prompting for credentials, and not persistently, so it lasts until
                    // CloseConnection unmaps it.
                    try
                    {
                        // подключение сетевой шары с авторизацией;
                        _drive2 = new NetworkDrive2
                        {
                            LocalDrive = String.Empty,
                            SaveCredentials = false,
                            ShareName = NetworkDrive2.GetShareName(configuration.Path),
                            Force = true,
                            PromptForCredentials = false,
                            Persistent = false
                        };

                        log.Trace("{0}. Connecting to the network shared folder. ShareName: \"{1}\"; UserName: \"{2}\"", "OpenConnection", _drive2.ShareName, configuration.UserName);
                        _drive2.MapDrive(configuration.UserName, configuration.Password);
                    }
                    catch (Exception ex)
                    {
                        log.ErrorException(String.Format("{0}. Failed to connect to a network shared folder", "OpenConnection"), ex);
                        
                        // Any mapping failure, including one from GetShareName, reaches callers as
                        // a DestinationException with InitializationError.
                        throw new DestinationException(MessageCodes.InitializationError, LocalStrings.DestinationConnectionExceptionMessage, ex);
                    }
                }
            }

            // Runs for local and network paths alike; CreateDirectory also creates missing
            // parents, so D:\Backup\Daily is created together with D:\Backup.
            if (!System.IO.Directory.Exists(configuration.Path))
            {
                log.Trace("{0}. Creating the destination folder: \"{1}\"", "OpenConnection", configuration.Path);
                try
                {
                    System.IO.Directory.CreateDirectory(configuration.Path);
                }
                catch (Exception ex)
                {
                    log.ErrorException(String.Format("{0}. Failed to create the folder", "OpenConnection"), ex);
                    
                    // Rethrows the original exception unchanged, so callers see the raw IO or
                    // access error here rather than a DestinationException.
                    throw;
                }
            }
        }

        /// <summary>
        /// Закрытие подключения.
        /// </summary>
        protected override void CloseConnection()
        {
            Logger log = Log;
            
            log.Debug("{0}. Disconnecting from folder destination", "CloseConnection");

            if (_drive2 != null)
            {
                // отключение сетевой шары;
                try
                {
                    log.Trace("{0}. Disconnecting from the network shared folder: \"{1}\"", "CloseConnection", _drive2.ShareName);
                    _drive2.UnMapDrive();
                }
                catch (Exception ex)
                {
                    log.ErrorException(String.Format("{0}. Failed to disconnect from a network shared folder", "CloseConnection"), ex);
                    
                    throw new DestinationException(MessageCodes.FinalizationError, LocalStrings.FolderDestinationExceptionMessage, ex);
                }
                finally
                {
                    // Cleared even when unmapping fails, so a repeated CloseConnection does not
                    // try to unmap the same share again.
                    _drive2 = null;
                }
            }
        }

        #endregion
    }
}
