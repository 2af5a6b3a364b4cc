using System;

namespace Net.Tortevik.Destination.Core
{
    /// <summary>
    /// Атрибуты удаленного файла.
    /// </summary>
    public class DefaultRemoteFileAttributes : IRemoteFileAttributes
    {
        /// <summary>
        /// Дата и время создания файла на назначении.
        /// </summary>
        public DateTime? CreatedDateTime
        {
            // Both dates stay null until assigned; nothing in this class fills them.
            get;

            set;
        }

        /// <summary>
        /// Дата и время изменения файла на назначении.
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get;
            set;
        }
    }
}
