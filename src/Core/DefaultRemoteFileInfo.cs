using System;

namespace  Net.Tortevik.Destination.Core{
    /// <summary>
    /// Информация об удаленном файле.
    /// </summary>
    public class DefaultRemoteFileInfo : IRemoteFileInfo {
        /// <summary>
        /// Путь к файлу.
        /// </summary>
        public string Path {
            // Plain holder; nothing keeps Path, Name and Type consistent with each other.
            get;

            set;
        }

        /// <summary>
        /// Имя файла.
        /// </summary>
        public string Name {
            get;

            set;
        }

        /// <summary>
        /// Вид файла.
        /// </summary>
        public FileType Type {
            // Stays at the zero value of FileType until assigned.
            get;

            set;
        }

        /// <summary>
        /// Атрибуты файла на назначении.
        /// </summary>
        /// <remarks>
        /// Если не используется, то следует установить null.
        /// </remarks>
        public IRemoteFileAttributes Attributes {
            get;

            set;
        }
    }
}
