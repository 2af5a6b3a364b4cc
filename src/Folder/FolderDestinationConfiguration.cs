using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net.Tortevik.BackupCore.XSerialization;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Network;
// ReSharper disable RedundantEmptyObjectInitializer

namespace Net.Tortevik.Destination.Folder
{
    /// <summary>
    /// Конфигурация локального или сетевого каталога.
    /// </summary>
    public class FolderDestinationConfiguration : DestinationConfigurationBase
    {
        #region Private members

        private string _path;
        private string _userName;
        private string _password;

        #endregion
        #region Constructors

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="FolderDestinationConfiguration"/> со значением по умолчанию.
        /// </summary>
        public FolderDestinationConfiguration()
        {
            // This runs after the base constructor, so every property starts as an empty string
            // rather than null. Both constructors apply the same defaults.
            InitializeInstance(this);
        }

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="FolderDestinationConfiguration"/>.
        /// </summary>
        /// <param name="destinationId">Зачение уникального идентификатора направления.</param>
        public FolderDestinationConfiguration(Guid destinationId)
            : base(destinationId)
        {
            InitializeInstance(this);
        }

        #endregion
        #region Privates
        
        /// <summary>
        /// Инициализация экземпляра.
        /// </summary>
        private static void InitializeInstance(FolderDestinationConfiguration config)
        {
            // Each value goes through its setter. A null field differs from an empty string, so
            // PropertyChanged is raised for all four properties during construction.
            config.Path = String.Empty;
            config.UserName = String.Empty;
            config.Password = String.Empty;
            config.Title = LocalStrings.ConfigurationTitle;
        }

        #endregion
        #region DestinationConfigurationBase
        
        /// <summary>
        /// Получение название конфигурации направления.
        /// </summary>
        public override string Name
        {
            get { return LocalStrings.FolderConfigurationName; }
        }

        /// <summary>
        /// Создание информации о конфигурации.
        /// </summary>
        protected override IConfigurationInfo<IDestinationConfiguration> DoCreateConfigurationInfo()
        {
            return new FolderConfigurationInfo(this);
        }

        /// <summary>
        /// Создание направления резервного копирования.
        /// </summary>
        protected override IBackupDestination DoCreateDestination()
        {
            IBackupDestination destination = new FolderDestination { Configuration = this };

            return destination;
        }

        /// <summary>
        /// Создается визуальный элемент с возможностью редактирования значений свойств конфигурации.
        /// </summary>
        /// <remarks>При необходимости вызывается методом <see cref="P:Configuration"/>.</remarks>
        protected override System.Windows.Forms.Control CreateConfigurationControl()
        {
            return new FolderConfigurationControl();
        }

        /// <summary>
        /// Создание клона (копии) текущей конфигурации направления.
        /// </summary>
        protected override DestinationConfigurationBase CreateClone()
        {
            // Only the identifier is passed on, so the new instance starts with the defaults from
            // InitializeInstance.
            FolderDestinationConfiguration clone = new FolderDestinationConfiguration(DestinationId);

            return clone;
        }
        
        /// <summary>
        /// Применение конфигурации.
        /// </summary>
        /// <param name="configuration">Конфигурация, к которой применяются все свойства и/или значения текущей конфигурации.</param>
        public override void CopyTo(IDestinationConfiguration configuration)
        {
            // Base values are copied first, then the three folder settings. The target must be a
            // FolderDestinationConfiguration.
            base.CopyTo(configuration);

            var target = configuration as FolderDestinationConfiguration;
            target.Path = Path;
            target.UserName = UserName;
            target.Password = Password;
        }

        #endregion

        /// <summary>
        /// Путь к папке куда будет выгружаться бекап.
        /// </summary>
        [XmlAttribute("Path")]
        public string Path
        {
            get
            {
                return _path;
            }

            set
            {
                // Notification fires only on a real change under ordinal string comparison.
                // Assigning an equal string raises nothing.
                if (_path != value)
                {
                    _path = value;
                    RaisePropertyChanged("Path");
                }
            }
        }

        /// <summary>
        /// Имя пользователя с правами доступа к ресурсу.
        /// </summary>
        [XmlAttribute("UserName")]
        public string UserName
        {
            get
            {
                return _userName;
            }

            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Пароль пользователя с правами доступа к ресурсу.
        /// </summary>
        [XmlAttribute("Password")]
        [XmlEncryption("Password")]
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Значение, показывающее есть ли сетевая папка.
        /// </summary>
        public bool IsNetworkFolder
        {
            get
            {
                string path = Path;

                // A null or empty path gives false and never throws.
                if (String.IsNullOrEmpty(path))
                {
                    return false;
                }

                // Only UNC paths count. "\\server\share\backup" gives true, while a mapped drive
                // path such as "Z:\backup" or a local "C:\backup" gives false.
                bool isNetworkFolder = path.StartsWith(@"\\");

                return isNetworkFolder;
            }
        }
    }
}
