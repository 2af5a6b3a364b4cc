/*
 * Records one destination's outcome for a piece of data as an immutable set of destination,
 * description text, State and optional exception. The two-argument constructor yields Success with
 * no exception, and the one taking an exception yields Failed even when that exception is null.
 */
#region Using Directives

using System;

#endregion

namespace Net.Tortevik.Destination.Core
{
    public class DestinationResult
    {
        public enum State
        {
            Success,
            Warning,
            Failed,
            Skipped
        }

        public DestinationResult(IBackupDestination destination, string dataText, Exception exception)
        {
            this.Result = State.Failed;
            this.Destination = destination;
            this.DataText = dataText;
            this.Exception = exception;
        }

        public DestinationResult(IBackupDestination destination, string dataText)
        {
            this.Result = State.Success;
            this.Destination = destination;
            this.DataText = dataText;
            this.Exception = null;
        }

        /// <summary>
        /// The explicit state lets Warning or Skipped results carry an exception, or Success carry
        /// none, without the other constructors' defaults.
        /// </summary>
        public DestinationResult(IBackupDestination destination, string dataText, State state, Exception exception)
        {
            this.Result = state;
            this.Destination = destination;
            this.DataText = dataText;
            this.Exception = exception;
        }

        public State Result { get; private set; }

        public IBackupDestination Destination { get; private set; }

        public Exception Exception { get; private set; }

        public string DataText { get; private set; }
    }
}
