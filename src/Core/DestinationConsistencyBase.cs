/*
 * Keeps the current findings of a destination's state check, at most one per code. A subclass's
 * DoCheckConsistency adds and removes them through AddMessage and RemoveMessage, and each real
 * change raises ConsistencyChanged. CheckConsistency runs the check on the caller's thread, while
 * CheckConsistencyAsync runs it on a BackgroundWorker. Both raise ConsistencyCheckBegin before the
 * check and ConsistencyCheckComplete after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Базовый класс проверки состояния назначения.
    /// </summary>
    public abstract class DestinationConsistencyBase : IDestinationConsistency {
        /// <summary>
        /// Keyed by message code and guarded by locking on itself, since the asynchronous check
        /// changes it from a worker thread.
        /// </summary>
        private readonly Dictionary<string, IConsistencyMessage> _messages = new Dictionary<string, IConsistencyMessage>();
        /// <summary>
        /// Holds the worker of the latest asynchronous check, so CancelConsistencyCheck can cancel
        /// only that one.
        /// </summary>
        private BackgroundWorker _worker;
        /// <summary>
        /// Volatile because the worker or completion thread writes it while other threads read
        /// IsBusy.
        /// </summary>
        private volatile bool _isBusy;

        protected DestinationConsistencyBase(IBackupDestination destination) {
            Destination = destination;
        }

        public IBackupDestination Destination { get; private set; }

        public IEnumerable<IConsistencyMessage> Messages {
            get {
                lock (_messages) {
                    // Returns a snapshot array, so callers can enumerate it, or remove from the
                    // dictionary while doing so, without holding the lock.
                    return _messages.Values.ToArray();
                }
            }
        }

        public bool IsBusy {
            get { return _isBusy; }
        }

        public event EventHandler<EventArgs> ConsistencyCheckBegin;
        public event EventHandler<ConsistencyChangedEventArgs> ConsistencyChanged;
        public event EventHandler<EventArgs> ConsistencyCheckComplete;

        /// <summary>
        /// Выполнение проверки: добавляет и удаляет сообщения.
        /// </summary>
        protected abstract void DoCheckConsistency();

        /// <summary>
        /// Runs the check synchronously on the caller's thread. If the check throws, IsBusy is
        /// still reset, but the exception propagates and ConsistencyCheckComplete is not raised.
        /// </summary>
        public void CheckConsistency() {
            _isBusy = true;
            try {
                ConsistencyCheckBegin?.Invoke(this, EventArgs.Empty);
                DoCheckConsistency();
            } finally {
                _isBusy = false;
            }
            ConsistencyCheckComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the check in the background. ConsistencyCheckComplete then gets the worker's RunWorkerCompletedEventArgs:
        /// its Error and Cancelled tell a check that failed or was cancelled.
        /// </summary>
        public void CheckConsistencyAsync() {
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            worker.DoWork += (sender, e) => {
                DoCheckConsistency();
                // Cancellation does not interrupt the check: it runs to the end, and only then is
                // Cancelled reported if CancelAsync was requested meanwhile.
                e.Cancel = worker.CancellationPending;
            };
            worker.RunWorkerCompleted += (sender, e) => {
                // Also runs when DoCheckConsistency threw, so IsBusy is reset even after a failed
                // check.
                _isBusy = false;
                ConsistencyCheckComplete?.Invoke(this, e);
            };
            _worker = worker;
            _isBusy = true;
            ConsistencyCheckBegin?.Invoke(this, EventArgs.Empty);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Returns false when no asynchronous check was started or the last one has finished. True
        /// only means cancellation was requested.
        /// </summary>
        public bool CancelConsistencyCheck() {
            var worker = _worker;
            if (worker == null || !worker.IsBusy) {
                return false;
            }
            worker.CancelAsync();
            return true;
        }

        public IConsistencyMessage SearchMessage(string code) {
            lock (_messages) {
                IConsistencyMessage message;
                return _messages.TryGetValue(code, out message) ? message : null;
            }
        }

        /// <summary>
        /// Removes each message of a snapshot one at a time, so every removal raises its own
        /// ConsistencyChanged.
        /// </summary>
        public void ClearMessages() {
            foreach (var message in Messages) {
                RemoveMessage(message);
            }
        }

        /// <summary>
        /// Forwards synchronously, so the event is raised on the calling thread.
        /// </summary>
        public void PostAddConsistencyMessage(IConsistencyMessage message) {
            AddMessage(message);
        }

        public void PostRemoveConsistencyMessage(IConsistencyMessage message) {
            RemoveMessage(message);
        }

        /// <summary>
        /// Добавляет сообщение, если сообщения с таким кодом еще нет.
        /// </summary>
        protected void AddMessage(IConsistencyMessage message) {
            lock (_messages) {
                // A second message with an existing code is ignored and raises no event, so
                // repeated checks only report changes.
                if (_messages.ContainsKey(message.Code)) {
                    return;
                }
                _messages.Add(message.Code, message);
            }
            // Raised after the lock is released, so handlers do not run while holding it. The
            // first argument is the added message.
            ConsistencyChanged?.Invoke(this, new ConsistencyChangedEventArgs(message, null));
        }

        /// <summary>
        /// Удаляет сообщение с кодом указанного сообщения, если оно есть.
        /// </summary>
        protected void RemoveMessage(IConsistencyMessage message) {
            // Only the code of the argument is used; the event carries the stored instance, which
            // may be a different object with the same code.
            IConsistencyMessage removed;
            lock (_messages) {
                if (!_messages.TryGetValue(message.Code, out removed)) {
                    return;
                }
                _messages.Remove(message.Code);
            }
            ConsistencyChanged?.Invoke(this, new ConsistencyChangedEventArgs(null, removed));
        }
    }
}
