/*
 * Runs a subclass's DoTest and turns its outcome into Result plus one event. Test runs it on the
 * caller's thread and catches every exception. TestAsync runs it on a BackgroundWorker and
 * finishes in RunWorkerCompleted. In both cases Complete sets Result to Success with
 * TestSuccessfullyText, or to Failed with the full exception message, before raising TestSuccess
 * or TestException. IsBusy is a volatile flag, set before the work starts and cleared before any
 * event is raised.
 */
using System;
using System.ComponentModel;
using System.IO;
using Net.Tortevik.Destination.Utils;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Базовый класс проверки назначения.
    /// </summary>
    public abstract class DestinationTestBase : IDestinationTest {
        private BackgroundWorker _worker;
        private volatile bool _isBusy;

        protected DestinationTestBase(IBackupDestination destination) {
            Destination = destination;
        }

        public IBackupDestination Destination { get; private set; }

        public abstract string TestSuccessfullyText { get; }

        public abstract string TestTitle { get; }

        public IDestinationTestResult Result { get; private set; }

        public bool IsBusy {
            get { return _isBusy; }
        }

        public event EventHandler<DestinationExceptionEventArgs> TestException;
        public event EventHandler<EventArgs> TestCancelled;
        public event EventHandler<EventArgs> TestSuccess;

        /// <summary>
        /// Выполнение проверки.
        /// </summary>
        protected abstract void DoTest();

        /// <summary>
        /// No exception leaves this method; a failure appears only in Result and TestException.
        /// Program relies on this when it reads Result right after the call.
        /// </summary>
        public void Test() {
            _isBusy = true;
            Exception error = null;
            try {
                DoTest();
            } catch (Exception x) {
                error = x;
            }
            _isBusy = false;
            Complete(error);
        }

        public void TestAsync() {
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            // Cancellation is only checked after DoTest returns, so a cancelled test still runs to
            // its end. If DoTest throws, Cancel is not set and the error goes to Complete as a
            // failure. A cancelled run leaves Result as it was before.
            worker.DoWork += (sender, e) => {
                DoTest();
                e.Cancel = worker.CancellationPending;
            };
            worker.RunWorkerCompleted += (sender, e) => {
                _isBusy = false;
                if (e.Cancelled) {
                    RaiseTestCancelled(EventArgs.Empty);
                } else {
                    Complete(e.Error);
                }
            };
            // Only the last worker is remembered, so CancelTest reaches just the most recent
            // TestAsync call.
            _worker = worker;
            _isBusy = true;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Отменяет выполняемую асинхронную проверку: по ее окончании вызывается TestCancelled.
        /// </summary>
        public bool CancelTest() {
            var worker = _worker;
            // Returns false when no asynchronous test was started or the last one has already
            // finished.
            if (worker == null || !worker.IsBusy) {
                return false;
            }
            worker.CancelAsync();
            return true;
        }

        /// <summary>
        /// Создает новый пустой файл с уникальным именем во временной папке.
        /// </summary>
        protected FileInfo GetTemporaryLocalFile() {
            // The name is a GUID in "N" form, which is 32 hex digits, followed by ".test".
            // Create().Dispose() leaves a zero-length file behind for the subclass to use.
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".test"));
            file.Create().Dispose();
            return file;
        }

        private void Complete(Exception error) {
            if (error == null) {
                Result = new DestinationTestResult(TestResult.Success, TestSuccessfullyText);
                RaiseTestSuccess(EventArgs.Empty);
            } else {
                Result = new DestinationTestResult(TestResult.Failed, ExceptionTool.GetFullMessage(error));
                RaiseTestException(new DestinationExceptionEventArgs(error));
            }
        }

        protected internal void RaiseTestException(DestinationExceptionEventArgs e) {
            TestException?.Invoke(this, e);
        }

        protected internal void RaiseTestCancelled(EventArgs e) {
            TestCancelled?.Invoke(this, e);
        }

        protected internal void RaiseTestSuccess(EventArgs e) {
            TestSuccess?.Invoke(this, e);
        }
    }
}
