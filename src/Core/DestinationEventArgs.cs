/*
 * Event arguments that carry the backup destination an event concerns, set at construction.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    public class DestinationEventArgs : EventArgs {
        public DestinationEventArgs(IBackupDestination destination) {
            Destination = destination;
        }

        public IBackupDestination Destination { get; private set; }
    }
}
