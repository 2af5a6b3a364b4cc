/*
 * Describes a backup job: its vendor, product and id, which together locate the job's external
 * data folder under the common application data folder, and its licensing state. ExecutionMode is
 * fetched lazily from a derived class. It can be rechecked synchronously with UpdateStatus, or on
 * a BackgroundWorker with UpdateStatusAsync, which tracks checks in progress in an active request
 * list. CleanupExternalData uses the internal QueryConfiguration event to ask every subscribed
 * destination configuration which ids are in use, then deletes the other destination folders. The
 * derived class supplies the execution mode, user id, trial check and file format through abstract
 * hooks.
 */
using System.ComponentModel;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;


using NLog;

namespace  Net.Tortevik.Destination.Core{
    /// <summary>
    /// Базовый класс для описания параметров задачи резервирования.
    /// </summary>
    public abstract class JobDescriptionBase : IJobDescription, INotifyPropertyChanged {
        /// <summary>
        /// Приватная часть пути по отношению к общим папкам.
        /// </summary>
        private const string ExternalSubPath = @"Destinations\External";

        /// <summary>
        /// Журнал приложения.
        /// </summary>
        private static Logger Logger {
            get {
                return LogManager.GetCurrentClassLogger();
            }
        }

        #region Fields
        private Guid _jobId;
        /// <summary>
        /// Cached result of GetExternalCommonPath. It is recomputed when JobId changes and filled
        /// lazily by ExternalCommonPath while empty.
        /// </summary>
        private string _externalCommonPath;
        /// <summary>
        /// Unknown here means the mode has not been fetched yet, so the ExecutionMode getter then
        /// asks OnGetExecutionMode.
        /// </summary>
        private volatile ApplicationExecutionMode _executionMode;
        /// <summary>
        /// Names of background requests still running: AcceptTrialModeAsync adds "ExecutionMode"
        /// and removes it on completion, and UpdateStatusAsync waits until the list is empty.
        /// </summary>
        private readonly List<string> _activeRequests;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Проверяет, добавлено ли указанное назначение.
        /// </summary>
        /// <param name="destinationId">Идентификатор проверяемого назначения.</param>
        /// <returns>True - если назначение найдено. False - в противном случае.</returns>
        protected abstract bool IsDestinationAdded(Guid destinationId);

        protected abstract string OnGetUserId();

        /// <summary>
        /// Called by the ExecutionMode getter each time the cached value is Unknown; returning
        /// Unknown means the next read asks again.
        /// </summary>
        protected abstract ApplicationExecutionMode OnGetExecutionMode();

        /// <summary>
        /// Called after the field has changed and before PropertyChanged is raised.
        /// </summary>
        protected abstract void OnSetExecutionMode(ApplicationExecutionMode value);

        /// <summary>
        /// Returns the license info or sets message to a non-empty error; both the synchronous and
        /// the background checks treat a non-empty message as failure.
        /// </summary>
        protected abstract TrialModeInfo OnCheckRequestTrialMode(out string message);

        protected abstract OutputFileFormat OnGetFileFormat();
        #endregion

        #region Constructor

        protected JobDescriptionBase() {
            _activeRequests = new List<string>();
            VendorName = string.Empty;
            ProductName = string.Empty;
            // _jobId already defaults to Guid.Empty, so this assignment changes nothing and leaves
            // the path cache empty until its first read.
            JobId = Guid.Empty;
            _executionMode = ApplicationExecutionMode.Unknown;
            InitializeInstance(this);
        }

        private static void InitializeInstance(JobDescriptionBase jobDescription) {

        }
        #endregion

        #region IJobDescription Members
        /// <summary>
        /// Название организации.
        /// </summary>
        public string VendorName {
            get;

            set;
        }

        /// <summary>
        /// Название продукта.
        /// </summary>
        public string ProductName {
            get;

            set;
        }

        /// <summary>
        /// Id задачи резервного копирования.
        /// </summary>
        public Guid JobId {
            get {
                return _jobId;
            }

            set {
                // Only an actual change recomputes the cached path; setting the same id keeps it.
                if (_jobId != value) {
                    _jobId = value;
                    _externalCommonPath = GetExternalCommonPath();
                }
            }
        }

        /// <summary>
        /// Очищает данные назначений, которые не используются.
        /// </summary>
        public void CleanupExternalData() {
            // Each DestinationConfigurationBase linked to this job adds itself to the list while
            // handling the event. With no subscribers the list stays empty, and every destination
            // folder is treated as unused.
            var configurations = new List<IDestinationConfiguration>();
            RaiseQueryConfiguration(new QueryConfigurationEventArgs(configurations));
            // remove all not used configurations
            try {
                var externalDir = new DirectoryInfo(GetExternalCommonPath());
                if (externalDir.Exists) {
                    // The directory list is taken once, so both passes below work on the same
                    // snapshot.
                    var dirs = externalDir.GetDirectories();

                    // Auto remove all configuration directories which config has been deleted.
                    foreach (var d in dirs.Where(d => configurations.All(x => x.DestinationId.ToString() != d.Name)).ToList()) {
                        // Failures on single folders are ignored so the remaining folders are
                        // still cleaned.
                        try {
                            d.Delete(true);
                        } catch (Exception) {
                        }
                    }

                    // Second pass: configurations that answered the query but that
                    // IsDestinationAdded rejects lose their folders too.
                    foreach (var destinationConfiguration in configurations.Where(x => !IsDestinationAdded(x.DestinationId))) {
                        var dir = dirs.FirstOrDefault(x => x.Name == destinationConfiguration.DestinationId.ToString());
                        if (dir != null)
                            try {
                                dir.Delete(true);
                            } catch (Exception) {
                            }
                    }

                    // Remove common directory if there is no configuration and any directories.
                    if (externalDir.GetFiles().Length == 0 && externalDir.GetDirectories().Length == 0) {
                        // A non-recursive delete, reached only when the folder is empty.
                        externalDir.Delete();
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Удаляет данные назначений.
        /// </summary>
        public void RemoveExternalData() {
            try {
                // Recomputes the path instead of using the cache, then deletes the whole job
                // folder with everything under it; errors are ignored.
                var externalPath = GetExternalCommonPath();
                if (Directory.Exists(externalPath))
                    Directory.Delete(externalPath, true);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Режим применения программы.
        /// </summary>
        public ApplicationExecutionMode ExecutionMode {
            get {
                // The field is volatile, so other threads see the latest mode without locking.
                if (_executionMode == ApplicationExecutionMode.Unknown) {
                    _executionMode = OnGetExecutionMode();
                }
                return _executionMode;
            }

            set {
                if (_executionMode != value) {
                    _executionMode = value;
                    // Switching to Normal drops any trial info, and PropertyChanged fires only
                    // when the mode changes.
                    if (_executionMode == ApplicationExecutionMode.Normal) {
                        TrialModeInfo = null;
                    }
                    OnSetExecutionMode(value);
                    RaisePropertyChanged("ExecutionMode");
                }
            }
        }
        

        /// <summary>
        /// Общий путь до папки общих данных.
        /// </summary>
        public string ExternalCommonPath {
            get {
                // Если не определен общий путь до папки общих данных. Определим его.
                if (string.IsNullOrEmpty(_externalCommonPath)) {
                    _externalCommonPath = GetExternalCommonPath();
                }

                return _externalCommonPath;
            }
        }

        public event EventHandler<ValueFetchedEventArgs<string>> RequestTrialModeError;

        protected void RaiseRequestTrialModeError(ValueFetchedEventArgs<string> e) {
            var eh = RequestTrialModeError;
            if (eh != null) {
                eh(this, e);
            }
        }

        /// <summary>
        /// Receive information about license level from resource and check expired date if trial. Throws an exception if license and/or execution mode are not consistence. Trial mode can be expired.
        /// </summary>
        public void UpdateStatus() {
            // Only a job currently in Trial mode is rechecked, synchronously on the caller's
            // thread.
            if (ExecutionMode == ApplicationExecutionMode.Trial) {


                string message;
                var lic = CheckTrialMode(out message);
                // For a message "expired", this sets Normal, clears TrialModeInfo, raises
                // RequestTrialModeError with that text and stops.
                if (!string.IsNullOrEmpty(message)) {
                    ExecutionMode = ApplicationExecutionMode.Normal;
                    TrialModeInfo = null;
                    RaiseRequestTrialModeError(new ValueFetchedEventArgs<string>(message));
                    return;
                }

                // No license info means Normal; otherwise IsTrial chooses between Trial and
                // Normal.
                if (lic == null) {
                    ExecutionMode = ApplicationExecutionMode.Normal;
                } else {
                    ExecutionMode = lic.IsTrial ? ApplicationExecutionMode.Trial : ApplicationExecutionMode.Normal;
                }
            }
        }
        
        public void UpdateStatusAsync() {
            // Blocks the caller, polling every 100 ms, until no earlier background check is still
            // listed.
            while (ActiveRequests.Any()) {
                Thread.Sleep(100);
            }

            // The recheck itself runs on a BackgroundWorker, so this call returns at once.
            if (ExecutionMode == ApplicationExecutionMode.Trial) {
                AcceptTrialModeAsync();
            }
        }

        public IEnumerable<string> ActiveRequests {
            get {
                // Exposes the live list, not a copy, so its contents change as requests start and
                // finish.
                return _activeRequests;
            }
        }

        public ITrialModeInfo TrialModeInfo {
            get;
            protected set;
        }

        private string GetExternalCommonPath() {
            // For VendorName V, ProductName P and JobId g, this gives
            // <CommonApplicationData>\V\P\Destinations\External\g.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                string.Format(@"{0}\{1}\{2}\{3}", VendorName, ProductName,
                ExternalSubPath, JobId));
        }

        /// <summary>
        /// Запрос конфигураций назначений через обработчики события.
        /// </summary>
        internal event EventHandler<QueryConfigurationEventArgs> QueryConfiguration;

        /// <summary>
        /// Internal, and raised only by CleanupExternalData in this class.
        /// </summary>
        void RaiseQueryConfiguration(QueryConfigurationEventArgs e) {
            var eh = QueryConfiguration;
            if (eh != null) {
                eh(this, e);
            }
        }
        #endregion 

        /// <summary>
        ///		Событие изменения свойства объекта.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///		Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs e) {
            var eh = PropertyChanged;
            if (eh != null) {
                eh(this, e);
            }
        }

        /// <summary>
        ///		Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }


        #region Implementation
        private void AcceptTrialModeAsync() {
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (sender, args) => {
                string message;
                // Runs on a thread-pool thread. The result is the TrialModeInfo on success,
                // possibly null, or the message string on failure.
                var trialModeInfo = OnCheckRequestTrialMode(out message);
                if (string.IsNullOrEmpty(message)) {
                    args.Result = trialModeInfo;
                    return;
                }
                args.Result = message;
            };

            worker.RunWorkerCompleted += (sender, args) => {
                // The result type tells the outcomes apart: a non-empty string is an error, and
                // anything else is read as TrialModeInfo, with null meaning Normal.
                var message = args.Result as string;
                if (string.IsNullOrEmpty(message)) {
                    var lic = args.Result as TrialModeInfo;
                    if (lic == null) {
                        ExecutionMode = ApplicationExecutionMode.Normal;
                    } else {
                        ExecutionMode = lic.IsTrial ? ApplicationExecutionMode.Trial : ApplicationExecutionMode.Normal;
                    }
                    // Assigned after ExecutionMode, so a non-trial license stays stored even
                    // though switching to Normal cleared it.
                    TrialModeInfo = lic;
                } else {
                    ExecutionMode = ApplicationExecutionMode.Normal;
                    TrialModeInfo = null;
                    RaiseRequestTrialModeError(new ValueFetchedEventArgs<string>(message));
                }
                // Removing the entry lets waiting UpdateStatusAsync calls proceed.
                _activeRequests.Remove("ExecutionMode");
            };
            // Added before the worker starts, so a concurrent UpdateStatusAsync sees the check as
            // pending.
            _activeRequests.Add("ExecutionMode");
            // UserId is read here, on the calling thread, through OnGetUserId.
            worker.RunWorkerAsync(UserId);
        }
        #endregion
        /// <summary>
        /// Получить информацию об уровне лицензии и проверить на доступные даты в случае триального режима.
        /// </summary>
        /// <param name="message">В случае ошибки в выходном параметре содержится сообщение об ошибке.</param>
        /// <returns>Уровень лицензии. null - случае, если режим ExecutionMode - Normal.</returns>
        public TrialModeInfo CheckTrialMode(out string message) {
            // Synchronous check used by UpdateStatus; it neither changes ExecutionMode nor raises
            // events.
            return OnCheckRequestTrialMode(out message);
        }

        public string UpgradeUrl {
            get;
            set;
        }

        public string UserId {
            get {
                // Not cached: each read calls OnGetUserId.
                return OnGetUserId();
            }
        }

        public int LicenseLevel {
            get;
            set;
        }

        public OutputFileFormat FileFormat {
            get {
                // Not cached: each read calls OnGetFileFormat.
                return OnGetFileFormat();
            }
        }
    }
}
