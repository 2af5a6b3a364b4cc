/*
 * Forwards records to OnLog handlers when their severity is at or above Level, which starts at
 * Debug. The comparison uses the numeric order of the Severity members. The shortcut methods build
 * a DefaultLogRecord with a fixed severity, and the exception overloads use
 * ExceptionTool.GetFullMessage as the text and keep the exception in the record. With no handler
 * attached, a record is built and then dropped.
 */
using System;
using Net.Tortevik.Destination.Utils;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Журнал назначения: передает записи не ниже уровня <see cref="Level"/> обработчикам OnLog.
    /// </summary>
    public class DestinationLogger : ILogger {
        public DestinationLogger() {
            Level = Severity.Debug;
        }

        public Severity Level { get; set; }

        public event EventHandler<LogRecordEventArgs> OnLog;

        public void Log(ILogRecord record) {
            if (record.Severity >= Level) {
                OnLog?.Invoke(this, new LogRecordEventArgs(record));
            }
        }

        public void LogDebug(string message) {
            Log(new DefaultLogRecord(Severity.Debug, message, null));
        }

        public void LogInfo(string message) {
            Log(new DefaultLogRecord(Severity.Info, message, null));
        }

        public void LogWarning(string message) {
            Log(new DefaultLogRecord(Severity.Warning, message, null));
        }

        public void LogWarning(Exception exception) {
            LogWarning(ExceptionTool.GetFullMessage(exception), exception);
        }

        public void LogWarning(string message, Exception exception) {
            Log(new DefaultLogRecord(Severity.Warning, message, exception));
        }

        public void LogError(string message) {
            Log(new DefaultLogRecord(Severity.Error, message, null));
        }

        public void LogError(Exception exception) {
            Log(new DefaultLogRecord(Severity.Error, ExceptionTool.GetFullMessage(exception), exception));
        }
    }
}
