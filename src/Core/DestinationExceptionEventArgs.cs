/*
 * Carries the exception of a failed check to TestException handlers; DestinationTestBase builds it
 * from the error it caught.
 */
using System;

namespace Net.Tortevik.Destination.Core {
    public class DestinationExceptionEventArgs : EventArgs {
        public DestinationExceptionEventArgs(Exception exception) {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
