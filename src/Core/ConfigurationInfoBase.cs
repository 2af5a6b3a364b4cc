/*
 * Wraps a destination configuration and stores text values for that destination as files under the
 * job's ExternalCommonPath, with one folder per DestinationId and one file per key. Derived
 * classes react to the configuration through the SetConfiguration and DropConfiguration hooks,
 * which the private Configuration setter calls when the reference changes. They can also supply a
 * file size limit through the MaxFileSize hooks. Save, load and delete lock on the interned
 * DestinationId string, so callers working on the same destination in one process take turns. The
 * file work always runs inside a delegate passed to TaskTools.TryWithParentImpersonalization, and
 * failures are logged through NLog: delete swallows them, while the other methods throw.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Net.Tortevik.Destination.Settings.Defaults;
using Net.Tortevik.Destination.Tools;
using NLog;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Базовый класс для описания конфигурации назначения.
    /// </summary>
    /// <typeparam name="T">Тип параметров назначения</typeparam>
    public abstract class ConfigurationInfoBase<T> : IConfigurationInfo<T>, INotifyPropertyChanged where T : class, IDestinationConfiguration {
        #region Static

        /// <summary>
        /// Журнал приложения.
        /// </summary>
        private static Logger Logger {
            // Each access asks LogManager for the logger again, so the methods below read it once
            // into a local.
            get {
                return LogManager.GetCurrentClassLogger();
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// This field only changes through the private Configuration setter, which the constructor
        /// calls.
        /// </summary>
        private T _configuration;
        /// <summary>
        /// Backing field for IsSet; it stays false until a derived class sets it.
        /// </summary>
        private bool _isSet;
        #endregion

        #region Protected Methods
        /// <summary>
        /// Действия при установке конфигурации.
        /// </summary>
        protected abstract void SetConfiguration(IDestinationConfiguration configuration);

        /// <summary>
        /// Действия при сбросе конфигурации.
        /// </summary>
        protected abstract void DropConfiguration(IDestinationConfiguration configuration);
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// 	Происходит, когда меняется значение свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs e) {
            PropertyChanged?.Invoke(this, e);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// 	Initializes a new instance of the <see cref="ConfigurationInfoBase{T}"/> class.
        /// </summary>
        protected ConfigurationInfoBase(T configuration) {
            // This runs in the base constructor, so the abstract SetConfiguration is called before
            // the derived constructor body has run, and overrides can't rely on state that body
            // sets up. A null argument calls neither hook.
            Configuration = configuration;
        }
        #endregion

        #region IConfigurationInfo Members
        /// <summary>
        /// Параметры назначения.
        /// </summary>
        public T Configuration {
            get {
                return _configuration;
            }

            private set {
                // Assigning the same reference does nothing. Otherwise the old configuration is
                // dropped before the new one is set, and null on either side skips that side's
                // hook: replacing A with B calls DropConfiguration(A), then SetConfiguration(B).
                if (!ReferenceEquals(_configuration, value)) {
                    if (_configuration != null) {
                        DropConfiguration(_configuration);
                    }

                    _configuration = value;

                    if (_configuration != null) {
                        SetConfiguration(_configuration);
                    }
                }
            }
        }

        /// <summary>
        /// Указывает, что значение было установлено.
        /// </summary>
        public bool IsSet {
            get {
                return _isSet;
            }

            protected set {
                // PropertyChanged is raised only when the value actually changes.
                if (_isSet != value) {
                    _isSet = value;
                    RaisePropertyChanged("IsSet");
                }
            }
        }

        /// <summary>
        /// Максимально возможный размер файла.
        /// </summary>
        public long? MaxFileSize {
            get {
                // Delegates to the virtual DoGetMaxFileSize, which returns null unless a derived
                // class overrides it.
                return DoGetMaxFileSize();
            }

            protected set {
                DoSetMaxFileSize(value);
            }
        }

        /// <summary>
        /// Сохраняет указанные данные в папке общих данных.
        /// </summary>
        /// <param name="key">Ключ сохраняемых данных.</param>
        /// <param name="value">Сохраняемые данные.</param>
        public void SaveExternalCommonData(string key, string value) {
            var log = Logger;
            log.Debug("{0}. Key: \"{1}\"", "SaveExternalCommonData", key);
            try {
                // These precondition exceptions are thrown inside the try, so the catch below logs
                // them and throws them again wrapped in another InvalidOperationException.
                if (Configuration.JobDescription == null) {
                    throw new InvalidOperationException(string.Format("Cannot save common external data of \"{0}\". The job description is not defined", Configuration.Name));
                }
                if (Configuration.DestinationId == Guid.Empty) {
                    throw new InvalidOperationException(string.Format("Cannot save common external data of \"{0}\". The destination id is not defined", Configuration.DestinationId));
                }

                // string.Intern returns one shared instance per distinct string, so every object
                // in the process with the same DestinationId locks the same monitor. Load and
                // Delete lock the same object.
                var comObj = string.Intern(Configuration.DestinationId.ToString());
                Monitor.Enter(comObj);
                try {
                    // The destination folder is <ExternalCommonPath>\<DestinationId>, so for key
                    // "state" the file is <ExternalCommonPath>\<DestinationId>\state.
                    var extPath = Path.Combine(Configuration.JobDescription.ExternalCommonPath, Configuration.DestinationId.ToString());


                    // The user name and domain are traced from inside the delegate to show which
                    // account performs the file access.
                    TaskTools.TryWithParentImpersonalization(() => {
                        log.Trace("{0}. UserName: \"{1}\"; UserDomainName: \"{2}\"", "SaveExternalCommonData", Environment.UserName, Environment.UserDomainName);
                        if (!Directory.Exists(extPath)) {
                            log.Trace("{0}. Creating directory... Path: \"{1}\"", "SaveExternalCommonData", extPath);
                            // The folder is created on the first save for a destination, along
                            // with any missing parent folders.
                            Directory.CreateDirectory(extPath);
                        } else {
                            log.Trace("{0}. The directory exists. Path: \"{1}\"", "SaveExternalCommonData", extPath);
                        }

                        var filePath = Path.Combine(extPath, key);
                        log.Trace("{0}. Writting data to file... Path: \"{1}\"; ValueLength: \"{2}\"", "SaveExternalCommonData", filePath, value != null ? value.Length : 0);
                        // File.WriteAllText replaces any existing content stored for this key.
                        File.WriteAllText(filePath, value);
                    }, typeof(Exception));
                } finally {
                    Monitor.Exit(comObj);
                }


            } catch (Exception x) {
                log.ErrorException("SaveExternalCommonData", x);
                // The original exception is kept as InnerException, and its message is appended to
                // the new one.
                throw new InvalidOperationException(string.Format("Cannot save common external data of \"{0}\". {1}", Configuration.DestinationId, x.Message), x);
            }
            log.Debug("{0}. Done", "SaveExternalCommonData");
        }

        /// <summary>
        /// Загружает данные из папки общих данных.
        /// </summary>
        /// <param name="key">Ключ загружаемых данных.</param>
        /// <returns>Загруженные данные.</returns>
        public string LoadExternalCommonData(string key) {
            var log = Logger;
            log.Debug("{0}. Key: \"{1}\"", "LoadExternalCommonData", key);
            try {
                // Unlike the two-argument overload, this one treats a missing key as an error. The
                // existence check runs first, and the read then goes through the overload with
                // string.Empty as the fallback.
                if (!ExistsExternalCommonData(key)) {
                    throw new InvalidOperationException(string.Format("Cannot load common external data of \"{0}\". Key \"{1}\" not found", Configuration.DestinationId, key));
                }

                return LoadExternalCommonData(key, string.Empty);
            } catch (Exception x) {
                log.ErrorException("LoadExternalCommonData", x);
                // throw; rethrows the caught exception with its stack trace, whether it is the
                // InvalidOperationException above, the DestinationException from
                // ExistsExternalCommonData or the wrapper from the overload.
                throw;
            }
        }

        /// <summary>
        /// Загружает данные из папки общих данных.
        /// </summary>
        /// <param name="key">Ключ загружаемых данных.</param>
        /// <param name="defValue">Значение по умолчанию, в случае отсутствия элемента по заданному ключу.</param>
        /// <returns>Загруженные данные.</returns>
        public string LoadExternalCommonData(string key, string defValue) {
            var log = Logger;
            log.Debug("{0}. Loading data... Key: \"{1}\"; DefValueLength: \"{2}\"", "LoadExternalCommonData", key, defValue != null ? defValue.Length : 0);
            // Starts as defValue, so that value is returned when no file exists for the key.
            string result = defValue;
            try {
                var comObj = string.Intern(Configuration.DestinationId.ToString());
                Monitor.Enter(comObj);
                try {
                    // Same path layout as SaveExternalCommonData: ExternalCommonPath, then
                    // DestinationId, then key.
                    var path = Path.Combine(Path.Combine(Configuration.JobDescription.ExternalCommonPath, Configuration.DestinationId.ToString()), key);
                    log.Trace("{0}. FilePath: \"{1}\"", "LoadExternalCommonData", path);

                    TaskTools.TryWithParentImpersonalization(() => {
                        log.Trace("{0}. UserName: \"{1}\"; UserDomainName: \"{2}\"", "LoadExternalCommonData", Environment.UserName, Environment.UserDomainName);
                        if (File.Exists(path)) {
                            log.Trace("{0}. Loading data from file...", "LoadExternalCommonData");
                            // The whole file text is returned as the value.
                            result = File.ReadAllText(path);
                            log.Trace("{0}. Data loaded. ResultLength: \"{1}\"", "LoadExternalCommonData", result != null ? result.Length : (int?)null);
                        } else {
                            log.Trace("{0}. File not found. Returning the default value...", "LoadExternalCommonData");
                            result = defValue;
                        }
                    }, typeof(Exception));
                } finally {
                    Monitor.Exit(comObj);
                }
            } catch (Exception x) {
                log.ErrorException("LoadExternalCommonData", x);
                // Any failure, including one while reading the file, becomes an
                // InvalidOperationException with the cause as InnerException; defValue is not
                // returned in that case.
                throw new InvalidOperationException(string.Format("Cannot load common external data of \"{0}\"", Configuration.DestinationId), x);
            }
            log.Debug("{0}. Return. ResultLength: \"{1}\"", "LoadExternalCommonData", result != null ? result.Length : (int?)null);
            return result;
        }

        /// <summary>
        /// Проверяет, существует ли сохраненные общие данные по указанному ключу.
        /// </summary>
        /// <param name="key">Проверяемый ключ.</param>
        /// <returns>True - если данные существуют. False - в противном случае.</returns>
        public bool ExistsExternalCommonData(string key) {
            var log = Logger;
            log.Debug("{0}. Key: \"{1}\"", "ExistsExternalCommonData", key);
            var destinationConfig = Configuration;
            var jd = destinationConfig.JobDescription;
            bool result = false;

            try {
                // Builds the same <ExternalCommonPath>\<DestinationId>\<key> path as the other
                // methods and only asks whether that file exists.
                var path = Path.Combine(Path.Combine(jd.ExternalCommonPath, destinationConfig.DestinationId.ToString()), key);
                TaskTools.TryWithParentImpersonalization(() => {
                    log.Trace("{0}. Checking if the file exists... FilePath: \"{1}\"; UserDomainName: \"{2}\"; UserName: \"{3}\"", "ExistsExternalCommonData", path, Environment.UserDomainName, Environment.UserName);
                    // File.Exists returns false instead of throwing for an invalid path or missing
                    // permission, so those cases come back as false rather than reaching the catch
                    // below.
                    result = File.Exists(path);
                }, typeof(Exception));

            } catch (Exception x) {
                log.ErrorException("ExistsExternalCommonData", x);
                var message = string.Format("Cannot check common external data of \"{0}\" destination with id \"{1}\"",
                     destinationConfig.Name, destinationConfig.DestinationId
                     );

                // Failures are reported as a DestinationException with code 1002 that names the
                // destination and its id.
                throw new DestinationException(1002, message, x, false);
            }
            log.Debug("{0}. Return: \"{1}\"", "ExistsExternalCommonData", result);
            return result;
        }

        /// <summary>
        /// Удаляет файл с указанным ключом из папки общих данных.
        /// </summary>
        /// <param name="key">Ключ существующих общих данных.</param>
        public void DeleteExternalCommonData(string key) {
            var log = Logger;
            log.Debug("{0}. Key: \"{1}\"", "DeleteExternalCommonData", key);
            try {
                if (Configuration.JobDescription == null) {
                    throw new InvalidOperationException(string.Format("Cannot delete common external data of \"{0}\". The job description is not defined", Configuration.Name));
                }

                var destinationConfig = Configuration;
                var cp = destinationConfig.JobDescription.ExternalCommonPath;
                var path = Path.Combine(Path.Combine(cp, destinationConfig.DestinationId.ToString()), key);

                // The lock statement takes the same interned DestinationId monitor that Save and
                // Load enter through Monitor.Enter.
                lock (string.Intern(destinationConfig.DestinationId.ToString())) {
                    TaskTools.TryWithParentImpersonalization(() => {
                        log.Trace("{0}. Deleting the file... FilePath: \"{1}\"; UserDomainName: \"{2}\"; UserName: \"{3}\"", "DeleteExternalCommonData", path, Environment.UserDomainName, Environment.UserName);
                        // File.Delete does not throw when the file is already missing, so deleting
                        // an absent key succeeds silently.
                        File.Delete(path);
                        log.Trace("{0}. The file has deleted. FilePath: \"{1}\"", "DeleteExternalCommonData", path);
                    }, typeof(Exception));
                }
            } catch (Exception x) {
                // Errors are only logged; callers are not told that the delete failed.
                log.ErrorException("DeleteExternalCommonData", x);
            }
        }

        /// <summary>
        /// Override point for MaxFileSize; the base returns null.
        /// </summary>
        protected virtual long? DoGetMaxFileSize() {
            return null;
        }

        /// <summary>
        /// Setter hook for MaxFileSize; the base ignores the value.
        /// </summary>
        protected virtual void DoSetMaxFileSize(long? value) {

        }
        #endregion
    }
}
