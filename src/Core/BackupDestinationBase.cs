/*
 * Serves as the base for a destination. It holds the configuration and builds the connection,
 * consistency check, file access and test through abstract factory methods the first time each is
 * read, then keeps that object for the life of the destination. Replacing Configuration runs a
 * fixed sequence: the changing hook receives the old value, the field is stored, the changed hook
 * receives the new value, and PropertyChanged is raised. Logger is one DestinationLogger created
 * with the instance. IsBusy reflects only the consistency check.
 */
using System.ComponentModel;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Базовый класс назначения резервного копирования.
    /// </summary>
    public abstract class BackupDestinationBase : IBackupDestination {
        private IDestinationConfiguration _configuration;
        private IDestinationConnection _connection;
        private IDestinationConsistency _consistency;
        private IDestinationFiles _files;
        private IDestinationTest _test;
        private readonly ILogger _logger = new DestinationLogger();

        public abstract string Text { get; protected set; }

        public abstract string Name { get; protected set; }

        public IDestinationConfiguration Configuration {
            get {
                return _configuration;
            }

            set {
                // The comparison is by reference. Assigning the same instance again, even after
                // its contents changed, runs no hooks and raises no event. An equal but distinct
                // instance does run them.
                if (!ReferenceEquals(_configuration, value)) {
                    OnConfigurationChanging(_configuration);
                    _configuration = value;
                    OnConfigurationChanged(value);
                    RaisePropertyChanged("Configuration");
                }
            }
        }

        public IDestinationConnection Connection {
            // The cached objects are kept when Configuration is later replaced, so a connection
            // created earlier is not rebuilt by the setter.
            get { return _connection ?? (_connection = CreateConnection()); }
        }

        public IDestinationConsistency Consistency {
            get { return _consistency ?? (_consistency = CreateConsistency()); }
        }

        public IDestinationFiles Files {
            get { return _files ?? (_files = CreateDestinationFiles()); }
        }

        public IDestinationTest Test {
            get { return _test ?? (_test = CreateTest()); }
        }

        public ILogger Logger {
            get { return _logger; }
        }

        /// <summary>
        /// Назначение занято, пока выполняется проверка его состояния.
        /// </summary>
        public bool IsBusy {
            // Reading IsBusy never creates the consistency object, so it is false until
            // Consistency has been read at least once.
            get { return _consistency != null && _consistency.IsBusy; }
        }

        public bool CheckExecution(out string message) {
            return DoCheckExecution(out message);
        }

        /// <summary>
        /// By default execution is always allowed and the message is empty. A subclass overrides
        /// this to refuse and explain why, and Program stops with exit code 1 on a refusal.
        /// </summary>
        protected virtual bool DoCheckExecution(out string message) {
            message = string.Empty;
            return true;
        }

        /// <summary>
        /// Вызывается перед заменой конфигурации; получает прежнюю конфигурацию.
        /// </summary>
        protected virtual void OnConfigurationChanging(IDestinationConfiguration configuration) {
        }

        /// <summary>
        /// Вызывается после замены конфигурации; получает новую конфигурацию.
        /// </summary>
        protected virtual void OnConfigurationChanged(IDestinationConfiguration configuration) {
        }

        protected abstract IDestinationConnection CreateConnection();

        protected abstract IDestinationConsistency CreateConsistency();

        protected abstract IDestinationFiles CreateDestinationFiles();

        protected abstract IDestinationTest CreateTest();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
