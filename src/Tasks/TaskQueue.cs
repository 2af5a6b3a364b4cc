/*
 * Runs a caller-supplied stream of work items on BackgroundWorker threads, keeping at most
 * MaxConcurrentTasks running at once. RunAsync fills the free slots by asking OnCreateTask for
 * items until it returns null. Each worker calls OnExecuteTask, and its completion reports through
 * OnEndTask or OnTaskError before refilling the freed slot. OnJobCompleted fires once no task is
 * running and none could be started.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Net.Tortevik.Destination.Tasks {
	public class TaskQueue<T, TResult> where T : class where TResult : class {
		private volatile Dictionary<int, BackgroundWorker> _workers;

		private readonly object _syncRoot;
		private readonly object _syncWork;

		public TaskQueue() {
			_syncRoot = new Object();
			_syncWork = new Object();
		}

		/// <summary>
		/// Passes -1, which is never a task number because numbering starts at 1, so nothing is
		/// removed on the first fill.
		/// </summary>
		public void RunAsync() {
			RunNextTasks(-1);
		}

		/// <summary>
		/// Only stops new tasks from starting; running workers finish and still report.
		/// </summary>
		public void CancelAsync() {
			CancellationPending = true;
		}

		public bool CancellationPending {
			get;
			private set;
		}

		public int MaxConcurrentTasks {
			get;
			set;
		}

		public Func<TaskQueue<T, TResult>, int, T> OnCreateTask {
			get;
			set;
		}

		public Func<TaskQueue<T, TResult>, int, T, TResult> OnExecuteTask {
			get;
			set;
		}

		public Action<TaskQueue<T, TResult>, int, T, TResult> OnEndTask {
			get;
			set;
		}

		public Action<TaskQueue<T, TResult>, int, T, Exception> OnTaskError {
			get;
			set;
		}

		public Action<TaskQueue<T, TResult>> OnJobCompleted {
			get;
			set;
		}

		public bool HasTasks {
			get {
				lock (_syncWork) {
					Dictionary<int, BackgroundWorker> workers = Workers;
					bool res = workers.Count > 0;
					return res;
				}
			}
		}

		/// <summary>
		/// Frees the slot of the finished task, then starts tasks while slots remain and
		/// OnCreateTask returns non-null data. With MaxConcurrentTasks at 0, nothing starts and
		/// OnJobCompleted fires at once.
		/// </summary>
		private void RunNextTasks(int currentTaskNumber) {
			bool isStarted = false;
			lock (_syncWork) {
				Dictionary<int, BackgroundWorker> workers = Workers;
				workers.Remove(currentTaskNumber);
				if (!CancellationPending) {
					int activeWorked = workers.Count;
					if (activeWorked < MaxConcurrentTasks) {
						while (activeWorked < MaxConcurrentTasks) {
							int taskNumber = IncTaskNumber();
							T data = OnCreateTask(this, taskNumber);
							if (data == null) {
								break;
							}

							BackgroundWorker worker = CreateWorker();
							workers.Add(taskNumber, worker);

							WorkerData<T> workerData = new WorkerData<T>() { Data = data, TaskNumber = taskNumber };
							worker.RunWorkerAsync(workerData);

							activeWorked = workers.Count;
							isStarted = true;
						}
					}
				}
				// Only signals completion when this call started nothing and the dictionary is
				// empty, so the last finishing worker triggers it.
				if (!isStarted && workers.Count == 0) {
					OnJobCompleted(this);
				}
			}
		}

		private int IncTaskNumber() {
			int res;
			lock (_syncRoot) {
				res = LastTaskNumber;
				res++;
				LastTaskNumber = res;
			}
			return res;
		}

		protected int LastTaskNumber {
			get;
			private set;
		}

		/// <summary>
		/// Created lazily with a double check under _syncRoot.
		/// </summary>
		protected Dictionary<int, BackgroundWorker> Workers {
			get {
				if (_workers == null) {
					lock (_syncRoot) {
						if (_workers == null) {
							_workers = new Dictionary<int, BackgroundWorker>();
						}
					}
				}
				return _workers;
			}
		}

		private BackgroundWorker CreateWorker() {
			BackgroundWorker bgw = new BackgroundWorker() { WorkerSupportsCancellation = true };
			bgw.RunWorkerCompleted += OnRunWorkerCompleted;
			bgw.DoWork += OnDoWork;
			return bgw;
		}

		private void OnDoWork(object sender, DoWorkEventArgs e) {
			WorkerData<T> workerData = e.Argument as WorkerData<T>;
			WorkerResult<T, TResult> resData = new WorkerResult<T, TResult>() { Data = workerData };

			try {
				int n = 0;
				// Tries up to five times: on the fifth failure n is 5, which exceeds 4, so the
				// exception is rethrown and stored as the task's Error.
				while (true) {
					n++;
					try {
						TResult res = OnExecuteTask(this, workerData.TaskNumber, workerData.Data);
						resData.Result = res;
						break;
					} catch (Exception) {
						if (n > 4) {
							throw;
						}
					}
				}
			} catch (Exception ex) {
				resData.Error = ex;
			}
			e.Result = resData;
		}

		private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			WorkerResult<T, TResult> resData = e.Result as WorkerResult<T, TResult>;
			try {
				if (resData.Error == null) {
					OnEndTask(this, resData.Data.TaskNumber, resData.Data.Data, resData.Result);
				} else {
					// Rethrown so a stored task error and an exception from OnEndTask both reach
					// OnTaskError through the same catch.
					throw resData.Error;
				}
			} catch (Exception ex) {
				OnTaskError(this, resData.Data.TaskNumber, resData.Data.Data, ex);
			}
			RunNextTasks(resData.Data.TaskNumber);
		}
	}
}
