namespace Net.Tortevik.Destination.FTP
{
    /// <summary>
    /// FTP destination error codes run from 3000 to 3012. They are passed to DestinationException
    /// as message codes, so an existing number should keep its meaning and new codes should not
    /// reuse one.
    /// </summary>
    internal class MessageCodes
    {
        #region Константы

        /// <summary>
        /// Ошибка тестирования FTP-назначения.
        /// </summary>
        internal const int TestError = 3000;

        /// <summary>
        /// Не удается установить соединение с FTP-сервером.
        /// </summary>
        internal const int InitializationError = 3001;

        /// <summary>
        /// Ошибка дисконнекта с FTP-сервером.
        /// </summary>
        internal const int FinalizationError = 3002;

        /// <summary>
        /// Ошибка проверки существования директории.
        /// </summary>
        internal const int FolderExistsError = 3003;

        /// <summary>
        /// Ошибка проверки существования файла.
        /// </summary>
        internal const int FileExistsError = 3004;

        /// <summary>
        /// Ошибка создания папки.
        /// </summary>
        internal const int CreateFolderError = 3005;

        /// <summary>
        /// Ошибка копирования файла.
        /// </summary>
        internal const int UploadFileError = 3006;

        /// <summary>
        /// Ошибка при попытки удалить файл.
        /// </summary>
        internal const int DeleteFileError = 3007;

        /// <summary>
        /// Ошибка при поиске файлов.
        /// </summary>
        internal const int SearchFilesError = 3008;

        /// <summary>
        /// Ошибка при попытки проверить файл.
        /// </summary>
        internal const int VerifyFilesError = 3009;

        /// <summary>
        /// Ошибка при подготовке назначения к использованию.
        /// </summary>          
        internal const int PrepareDestinationError = 3010;

        /// <summary>
        /// Не удалось получить информацию о том, существует ли файл.
        /// </summary>
        internal const int CheckFileExistsError = 3011;

        /// <summary>
        /// Не удалось получить размер файла.
        /// </summary>
        internal const int GetFileSizeError = 3012;

        #endregion
    }
}
