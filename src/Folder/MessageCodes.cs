namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Коды сообщений генерируемых компонентом.
    /// </summary>
    internal class MessageCodes
    {
        /// <summary>Ошибка тестирования локального или сетевого каталога.</summary>
        internal const int TestError = 2000;

        /// <summary>Ошибка инициализации каталога.</summary>
        internal const int InitializationError = 2001;

        /// <summary>Ошибка уничтожения каталога.</summary>
        internal const int FinalizationError = 2002;

        /// <summary>Ошибка копирования файла.</summary>
        internal const int CopyFileError = 2003;

        /// <summary>Ошибка проверки наличия папки.</summary>
        internal const int FolderExistsError = 2004;

        /// <summary>Ошибка проверки наличия файла.</summary>
        internal const int FileExistsError = 2005;

        /// <summary>Ошибка при создании папки.</summary>
        internal const int CreateFolderError = 2006;

        /// <summary>Ошибка при удалении файла.</summary>
        internal const int DeleteFileError = 2007;

        /// <summary>Ошибка при поиске файлов.</summary>
        internal const int SearchFilesError = 2008;

        /// <summary>Ошибка проверки загрузки файла на каталог.</summary>
        internal const int VerifyFilesError = 2009;
    }
}
