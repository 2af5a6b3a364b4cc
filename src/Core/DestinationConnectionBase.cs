/*
 * Base class for a backup destination connection, where setting IsActive to a new value opens or
 * closes the connection. Subclasses supply OpenConnection and CloseConnection. Connecting logs,
 * raises OnConnecting, opens, then raises OnConnected. Disconnecting follows the same order with
 * the disconnect events. All instances share one static Attempts array.
 */
using System;
using System.Threading;

namespace Net.Tortevik.Destination.Core {
    public abstract class DestinationConnectionBase : IDestinationConnection {
        private bool _isActive;

        public IBackupDestination Destination { get; }
        public bool IsActive {
            get { return _isActive; }
            set {
                // Setting the current value again does nothing: no log, no events, no open or
                // close.
                if(_isActive != value) {
                    var destination = Destination;
                    var logger = destination.Logger;
                    var destinationFiles = destination.Files as DestinationFilesBase;
                    if(value) {
                        // Before connecting, the setter polls every 250 ms until the destination
                        // is not busy. There is no timeout, so the calling thread stays blocked
                        // meanwhile.
                        while(destination.IsBusy)
                            Thread.Sleep(250);
                        // If Files is a DestinationFilesBase, the logged text comes from
                        // GetDestinationTextToLog; otherwise the raw Text is logged.
                        var destinationTextToLog = destinationFiles != null ? destinationFiles.GetDestinationTextToLog(destination.Text) : destination.Text;
                        logger.LogInfo(string.Format("Connecting to {0}", destinationTextToLog));
                        RaiseOnConnecting(EventArgs.Empty);
                        // The open runs through AttemptAction with the shared Attempts array.
                        DestinationActions.AttemptAction(OpenConnection, Attempts, Destination);
                    } else {
                        var destinationTextToLog = destinationFiles != null ? destinationFiles.GetDestinationTextToLog(destination.Text) : destination.Text;
                        logger.LogInfo(string.Format("Disconnecting from {0}", destinationTextToLog));
                        RaiseOnDisconnecting(EventArgs.Empty);
                        DestinationActions.AttemptAction(CloseConnection, Attempts, Destination);
                    }

                    // The flag changes only after the action returns. If the action throws,
                    // IsActive keeps its old value and neither OnConnected nor OnDisconnected is
                    // raised.
                    _isActive = value;
                    if(_isActive)
                        RaiseOnConnected();
                    else
                        RaiseOnDisconnected();
                }
            }
        }

        public event EventHandler<EventArgs> OnConnecting;

        internal void RaiseOnConnecting(EventArgs e) {
            OnConnecting?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> OnConnected;
        protected void RaiseOnConnected() {
            OnConnected?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnDisconnecting;
        internal void RaiseOnDisconnecting(EventArgs e) {
            OnDisconnecting?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> OnDisconnected;
        protected void RaiseOnDisconnected() {
            OnDisconnected?.Invoke(this, EventArgs.Empty);
        }

        public bool IsResetConnection {
            get { return DoGetIsResetConnection(); }
        }

        protected abstract void OpenConnection();
        protected abstract void CloseConnection();

        /// <summary>
        /// The base returns false; subclasses override this to report a reset connection.
        /// </summary>
        protected virtual bool DoGetIsResetConnection() {
            return false;
        }

        protected DestinationConnectionBase(IBackupDestination destination) {
            Destination = destination;
        }

        private static readonly object SyncRoot = new object();
        /// <summary>
        /// With volatile and the lock, the double check in the getter creates the array once, even
        /// across threads.
        /// </summary>
        private static volatile int[] _attempts;
        public static int[] Attempts {
            get {
                if(_attempts == null)
                    lock(SyncRoot) {
                        if(_attempts == null)
                            _attempts = new[] { 1000, 1500, 2500, 3000, 5000, 10000 };
                    }

                return _attempts;
            }
        }
    }
}
