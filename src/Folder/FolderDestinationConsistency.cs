/*
 * Checks a folder destination's configured path and keeps three findings in step with it: an error
 * for an empty path, a warning for a folder that does not exist, and a warning for a folder on a
 * mapped network drive. Each check either adds its message or removes it, so running the check
 * again clears findings that no longer hold.
 */
using System;
using System.IO;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Проверка состояния каталога.
    /// </summary>
    internal class FolderDestinationConsistency : DestinationConsistencyBase
    {
        public const string ConsistencyCodeEmptyPath = "path";
        public const string ConsistencyCodeFolderNotExists = "notexists";
        public const string ConsistencyCodeNetworkMapped = "networkmapped";

        public static readonly IConsistencyMessage EmptyPathMessage =
            new DefaultConsistencyMessage(ConsistencyCodeEmptyPath, ConsistencyType.Error, LocalStrings.ConsistencyFolderNotSpecified, 0);

        public static readonly IConsistencyMessage FolderNotExistsMessage =
            new DefaultConsistencyMessage(ConsistencyCodeFolderNotExists, ConsistencyType.Warning, LocalStrings.ConsistencyFolderNotExists, 1);

        public static readonly IConsistencyMessage NetworkMappedMessage =
            new DefaultConsistencyMessage(ConsistencyCodeNetworkMapped, ConsistencyType.Warning, LocalStrings.ConsistencyFolderIsOnNetworkMapped, 1);

        public FolderDestinationConsistency(IBackupDestination destination) : base(destination)
        {
        }

        protected override void DoCheckConsistency()
        {
            // Any other configuration type leaves the current messages unchanged.
            var configuration = Destination.Configuration as FolderDestinationConfiguration;
            if (configuration == null)
                return;

            string path = configuration.Path;
            bool isSet = !string.IsNullOrEmpty(path);
            // For an empty path, the two tests below pass trivially, so only the empty-path error
            // remains. For example, "" adds EmptyPathMessage and removes the other two.
            AssertConsistency(isSet, EmptyPathMessage);
            // the connection creates a missing folder
            AssertConsistency(!isSet || Directory.Exists(path), FolderNotExistsMessage);
            // For example, "Z:\Backup" on a mapped drive Z adds this warning, while a local
            // "C:\Backup" removes it.
            AssertConsistency(!isSet || !IsOnMappedNetworkDrive(path), NetworkMappedMessage);
        }

        /// <summary>
        /// Adding an existing code or removing an absent one is a no-op in the base class, so
        /// calling this every check is cheap and raises events only on change.
        /// </summary>
        private void AssertConsistency(bool assertion, IConsistencyMessage message)
        {
            if (assertion)
                RemoveMessage(message);
            else
                AddMessage(message);
        }

        private static bool IsOnMappedNetworkDrive(string path)
        {
            try
            {
                // GetFullPath resolves a relative path against the process's current directory
                // before the drive root is taken.
                return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).DriveType == DriveType.Network;
            }
            catch (Exception x) when (x is ArgumentException || x is NotSupportedException || x is PathTooLongException)
            {
                // a UNC path has no drive, nor has a path that is not valid
                return false;
            }
        }
    }
}
