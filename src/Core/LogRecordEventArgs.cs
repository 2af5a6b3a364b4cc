/*
 * Carries one record from DestinationLogger.Log to OnLog handlers, such as the console printer
 * Program attaches.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    public class LogRecordEventArgs : EventArgs {
        public LogRecordEventArgs(ILogRecord record) {
            Record = record;
        }

        public ILogRecord Record { get; private set; }
    }
}
