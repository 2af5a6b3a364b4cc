namespace Net.Tortevik.Destination.Folder {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан системой StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalStrings() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Net.Tortevik.Destination.Folder.LocalStrings", typeof(LocalStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация.
        /// </summary>
        internal static string ConfigurationTitle {
            get {
                return ResourceManager.GetString("ConfigurationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку для сообщения о размещении папки на подключенном сетевом диске.
        /// </summary>
        internal static string ConsistencyFolderIsOnNetworkMapped {
            get {
                return ResourceManager.GetString("ConsistencyFolderIsOnNetworkMapped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбранной директории для сохранения не существует.
        /// </summary>
        internal static string ConsistencyFolderNotExists {
            get {
                return ResourceManager.GetString("ConsistencyFolderNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не указана директория для сохранения бекапов.
        /// </summary>
        internal static string ConsistencyFolderNotSpecified {
            get {
                return ResourceManager.GetString("ConsistencyFolderNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить доступ к сетевой папке.
        /// </summary>
        internal static string DestinationConnectionExceptionMessage {
            get {
                return ResourceManager.GetString("DestinationConnectionExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка работы с папкой назначения.
        /// </summary>
        internal static string DestinationErrorMessage {
            get {
                return ResourceManager.GetString("DestinationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер файла ({0}) не совпадает с размером локального файла ({1})..
        /// </summary>
        internal static string FilesSizeNotEqualsMessage {
            get {
                return ResourceManager.GetString("FilesSizeNotEqualsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Локальный или сетевой каталог.
        /// </summary>
        internal static string FolderConfigurationName {
            get {
                return ResourceManager.GetString("FolderConfigurationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с локальной или сетевой папкой.
        ///При подключении к удаленному каталогу выполните все необходимые настройки маршрутизации и сетевой доступности..
        /// </summary>
        internal static string FolderDestinationExceptionMessage {
            get {
                return ResourceManager.GetString("FolderDestinationExceptionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Локальный или сетевой каталог был успешно протестирован на предмет корректности настроек..
        /// </summary>
        internal static string FolderDestinationTestSuccess {
            get {
                return ResourceManager.GetString("FolderDestinationTestSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестирование локального или сетевого каталога.
        /// </summary>
        internal static string FolderDestinationTestTitle {
            get {
                return ResourceManager.GetString("FolderDestinationTestTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не установлен.
        /// </summary>
        internal static string PathNotSetText {
            get {
                return ResourceManager.GetString("PathNotSetText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь к папке не задан.
        ///В текущем подключении папка автоматически определяться не может..
        /// </summary>
        internal static string PathNotSpecifiedMessage {
            get {
                return ResourceManager.GetString("PathNotSpecifiedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует доступ к ресурсу, указанному в пути или недостаточно прав на чтение/запись..
        /// </summary>
        internal static string UnauthorizedAccessExceptionMessage {
            get {
                return ResourceManager.GetString("UnauthorizedAccessExceptionMessage", resourceCulture);
            }
        }
    }
}
