/*
 * Holds an immutable pair of outcome and message. The PropertyChanged accessors ignore
 * subscribers, so the event is never raised, which fits a value that cannot change.
 */
using System.ComponentModel;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Результат проверки назначения.
    /// </summary>
    public class DestinationTestResult : IDestinationTestResult {
        public DestinationTestResult(TestResult result, string message) {
            Result = result;
            Message = message;
        }

        public TestResult Result { get; private set; }

        public string Message { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged {
            add { }
            remove { }
        }
    }
}
