using System;

namespace Net.Tortevik.Destination.Tasks {
	/// <summary>
	/// What a worker of the queue hands back: its task, and the task's result or error.
	/// </summary>
	public class WorkerResult<T, TResult> where T : class where TResult : class {
		public WorkerData<T> Data { get; set; }

		public TResult Result { get; set; }

		public Exception Error { get; set; }
	}
}
