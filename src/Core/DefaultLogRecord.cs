/*
 * Holds one immutable log entry; TimeStamp is the local time when the record object is
 * constructed, which DestinationLogger does just before filtering and raising OnLog.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Запись журнала назначения.
    /// </summary>
    public class DefaultLogRecord : ILogRecord {
        public DefaultLogRecord(Severity severity, string message, Exception error) {
            TimeStamp = DateTime.Now;
            Severity = severity;
            Message = message;
            Error = error;
        }

        public DateTime TimeStamp { get; private set; }

        public Severity Severity { get; private set; }

        public string Message { get; private set; }

        public Exception Error { get; private set; }
    }
}
