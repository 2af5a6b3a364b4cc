namespace Net.Tortevik.Destination.Tasks {
	/// <summary>
	/// A task of the queue handed to its worker.
	/// </summary>
	public class WorkerData<T> where T : class {
		public T Data { get; set; }

		public int TaskNumber { get; set; }
	}
}
