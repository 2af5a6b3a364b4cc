/*
 * Base for destination settings: it holds the id, keep policy, size check flag and job link,
 * serializes them through XML attributes, and builds the destination object, its settings control
 * and its configuration info through abstract factory methods. Every construction is announced
 * through the static OnCreateConfiguration event. Linking a JobDescriptionBase subscribes this
 * object to that job's QueryConfiguration event, which is how CleanupExternalData learns which
 * destination folders are still in use. Clone pairs the abstract CreateClone with the virtual
 * CopyTo.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Net.Tortevik.BackupCore.XSerialization;
using Net.Tortevik.Destination.Settings.Defaults;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Базовый класс для описания параметров назначения резервного копирования.
    /// </summary>
    public abstract class DestinationConfigurationBase : IDestinationConfiguration, ICloneable, INotifyPropertyChanged {
        /// <summary>
        /// The event is static, so handlers see every configuration created in the process. It
        /// fires from the base constructor, before the derived constructor body runs, with a null
        /// sender.
        /// </summary>
        public static event EventHandler<DestinationConfigurationEventArgs> OnCreateConfiguration;

        static void RaiseOnCreateConfiguration(IDestinationConfiguration configuration) {
            var eh = OnCreateConfiguration;
            if (eh != null) {
                var args = new DestinationConfigurationEventArgs(configuration);
                eh(null, args);
            }
        }
        #region Fields

        private IJobDescription _jobDescription;
        /// <summary>
        /// Created on the first read of ConfigurationInfo and reused after that.
        /// </summary>
        private IConfigurationInfo<IDestinationConfiguration> _configurationInfo;
        private IBackupKeepInfo _keepInfo;
        private bool? _checkSizeAfterUploading;

        #endregion

        #region IDestinationConfiguration Members

        /// <summary>
        /// 	Наименование назначения резервного копирования.
        /// </summary>
        public abstract string Name {
            get;
        }

        public virtual string Title { get; protected set; }

        /// <summary>
        /// Параметры конфигурации назначения.
        /// </summary>
        public IConfigurationInfo<IDestinationConfiguration> ConfigurationInfo {
            get {
                return _configurationInfo ?? (_configurationInfo = DoCreateConfigurationInfo());
            }
        }

        /// <summary>
        ///  Параметры исполнения задачи резервного копирования.
        /// </summary>
        public IJobDescription JobDescription {
            get {
                return _jobDescription;
            }

            set {
                // The old job is unsubscribed before the new one is subscribed, so this
                // configuration answers queries only from its current job. Job descriptions that
                // are not JobDescriptionBase get no subscription.
                if (!ReferenceEquals(_jobDescription, value)) {
                    if (_jobDescription != null) {
                        var jd = _jobDescription as JobDescriptionBase;
                        if (jd != null) {
                            jd.QueryConfiguration -= OnQueryConfiguration;
                        }
                    }
                    _jobDescription = value;
                    if (_jobDescription != null) {
                        var jd = _jobDescription as JobDescriptionBase;
                        if (jd != null) {
                            jd.QueryConfiguration += OnQueryConfiguration;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 	Создает экземпляр объекта взаимодействия с назначением.
        /// </summary>
        public IBackupDestination CreateDestination() {
            var destination = DoCreateDestination();
            // The new destination gets this configuration object itself, not a copy.
            destination.Configuration = this;
            return destination;
        }

        /// <summary>
        /// Создает компонент управления параметрами подключения к назначению.
        /// </summary>
        public System.Windows.Forms.Control GetConfigurationControl() {
            return CreateConfigurationControl();
        }
        #endregion

        #region Constructor


        protected DestinationConfigurationBase() {
            // A fresh id means a fresh folder name under the job's external data path.
            DestinationId = Guid.NewGuid();
            RaiseOnCreateConfiguration(this);
        }

        /// <summary>
        /// Keeps an existing id, so data already stored under &lt;ExternalCommonPath&gt;\&lt;id&gt;
        /// stays reachable.
        /// </summary>
        protected DestinationConfigurationBase(System.Guid destinationId) {
            DestinationId = destinationId;
            RaiseOnCreateConfiguration(this);
        }
        #endregion

        /// <summary>
        /// 	Идентификатор назначения резервного копирования.
        /// </summary>
        [XmlAttribute("Id")]
        public Guid DestinationId {
            get;

            set;
        }

        /// <summary>
        /// Сведения о числе сохраняемых файлов бэкапа и сроках их хранения.
        /// </summary>
        [XmlElement("KeepInfo")]
        [XmlDataType(typeof(DefaultBackupKeepInfo))]
        [DefaultConfiguration("KeepInfo", Key = "Destinations")]
        public IBackupKeepInfo KeepInfo {
            get {
                return _keepInfo;
            }

            set {
                // Only DefaultBackupKeepInfo or null is accepted, which matches the XmlDataType
                // used to serialize it. PropertyChanged is raised on every set, even when the
                // value is unchanged.
                if (value != null && !(value is DefaultBackupKeepInfo)) {
                    throw new ArgumentException("KeepInfo should be DefaultBackupKeepInfo class", "KeepInfo");
                }
                _keepInfo = value;
                RaisePropertyChanged("KeepInfo");
            }
        }

        [XmlAttribute("CheckSizeAfterUploading")]
        public bool? CheckSizeAfterUploading {
            get {
                return _checkSizeAfterUploading;
            }
            set {
                // The nullable comparison treats null as its own state, so going from null to
                // false counts as a change and raises PropertyChanged.
                if (_checkSizeAfterUploading != value) {
                    _checkSizeAfterUploading = value;
                    RaisePropertyChanged("CheckSizeAfterUploading");
                }
            }
        }

        /// <summary>
        /// 	Происходит, когда меняется значение свойства. 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs e) {
            var eh = PropertyChanged;
            if (eh != null) {
                eh(this, e);
            }
        }

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #region ICloneable Members

        public object Clone() {
            // CreateClone supplies a new instance of the derived type and CopyTo fills it, so
            // overrides of CopyTo add derived settings on top of these base ones.
            var clone = CreateClone();
            CopyTo(clone);
            return clone;
        }

        /// <summary>
        /// Копирует конфигурацию в указанный экземпляр.
        /// </summary>
        /// <param name="configuration">Конфигурация, параметры которой будут заменены.</param>
        public virtual void CopyTo(IDestinationConfiguration configuration) {
            if (configuration == null) {
                throw new ArgumentNullException("configuration");
            }

            // KeepInfo is cloned so the copy can change it on its own, while JobDescription is
            // shared by reference. DestinationId is not copied.
            configuration.KeepInfo = KeepInfo != null ? (IBackupKeepInfo)KeepInfo.Clone() : null;
            // If the target derives from this class, this assignment also subscribes it to the
            // job's QueryConfiguration.
            configuration.JobDescription = JobDescription;
            configuration.CheckSizeAfterUploading = CheckSizeAfterUploading;
        }
        #endregion

        private void OnQueryConfiguration(object sender, QueryConfigurationEventArgs e) {
            // Adds this configuration unless the list already holds one with the same
            // DestinationId, so each id is reported once per query.
            if (!e.Configurations.Any(x => x.DestinationId == this.DestinationId)) {
                e.Configurations.Add(this);
            }
        }

        #region Abstract Functions

        /// <summary>
        /// Создает новый объект параметров конфигурации назначения.
        /// </summary>
        /// <remarks>Переопределяющий метод должен гарантировать инициализацию свойства Configuration.</remarks>
        protected abstract IConfigurationInfo<IDestinationConfiguration> DoCreateConfigurationInfo();

        /// <summary>
        /// Действия по созданию экземпляра объекта взаимодействия с назначением.
        /// </summary>
        protected abstract IBackupDestination DoCreateDestination();

        /// <summary>
        /// Действия по созданию компонента управления параметрами подключения к назначению.
        /// </summary>
        protected abstract System.Windows.Forms.Control CreateConfigurationControl();

        /// <summary>
        /// Returns the instance of the derived type that Clone fills through CopyTo.
        /// </summary>
        protected abstract DestinationConfigurationBase CreateClone();
        #endregion
    }
}
