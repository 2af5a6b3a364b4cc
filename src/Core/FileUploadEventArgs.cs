using System;
using System.IO;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Информация о загружаемом на назначение файле.
    /// </summary>
    public class FileUploadEventArgs : EventArgs {
        /// <summary>
        /// Локальный файл.
        /// </summary>
        public FileInfo LocalFile {
            get;
            private set;
        }

        /// <summary>
        /// Путь для хранения файла на назначении.
        /// </summary>
        public string RemotePath {
            get;
            private set;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="localFile">Информация о локальном файле.</param>
        /// <param name="remotePath">Путь, по которому файл будет храниться на назначении.</param>
        public FileUploadEventArgs(FileInfo localFile, string remotePath) {
            // Neither argument is checked. A FileInfo can describe a file that does not exist, so
            // LocalFile.Exists is not implied.
            LocalFile = localFile;
            RemotePath = remotePath;
        }
    }
}
