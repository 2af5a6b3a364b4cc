/*
 * Tests for the per-destination common data store, the cleanup of that store, the fallback from a
 * refused trial to normal mode, and TaskQueue. The store tests save data through a configuration's
 * ConfigurationInfo under the job's ExternalCommonPath, then remove it all with
 * RemoveExternalData. The trial test runs UpdateStatus first synchronously and then
 * asynchronously, and waits for the job's ActiveRequests to drain. The queue test checks the
 * concurrency limit, the error path for a failing task and a single completion call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Folder;
using Net.Tortevik.Destination.Tasks;
using Xunit;

namespace Net.Tortevik.Destination.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CommonDataIsSavedLoadedAndDeleted()
        {
            var job = new TestJobDescription();
            var info = new FolderDestinationConfiguration { JobDescription = job }.ConfigurationInfo;
            try
            {
                Assert.False(info.ExistsExternalCommonData("state"));
                info.SaveExternalCommonData("state", "value");
                Assert.True(info.ExistsExternalCommonData("state"));
                Assert.Equal("value", info.LoadExternalCommonData("state"));
                Assert.Equal("default", info.LoadExternalCommonData("other", "default"));
                Assert.Throws<InvalidOperationException>(() => info.LoadExternalCommonData("other"));
                info.DeleteExternalCommonData("state");
                Assert.False(info.ExistsExternalCommonData("state"));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests never meet data left behind by
                // this job.
                job.RemoveExternalData();
            }
        }

        [Fact]
        public void CleanupExternalDataKeepsOnlyAddedConfigurations()
        {
            var job = new TestJobDescription();
            var added = new FolderDestinationConfiguration { JobDescription = job };
            var notAdded = new FolderDestinationConfiguration { JobDescription = job };
            var removed = new FolderDestinationConfiguration { JobDescription = job };
            job.AddedDestinations.Add(added.DestinationId);
            foreach (var configuration in new[] { added, notAdded, removed })
                configuration.ConfigurationInfo.SaveExternalCommonData("state", "value");
            removed.JobDescription = null;

            // Cleanup keeps the stored data only of destinations whose id is in AddedDestinations.
            job.CleanupExternalData();

            Assert.True(added.ConfigurationInfo.ExistsExternalCommonData("state"));
            Assert.False(notAdded.ConfigurationInfo.ExistsExternalCommonData("state"));
            // The removed configuration no longer has a job, so its data is checked directly as
            // the folder named by its DestinationId under the job's path.
            Assert.False(Directory.Exists(Path.Combine(job.ExternalCommonPath, removed.DestinationId.ToString())));

            job.RemoveExternalData();
            // RemoveExternalData deletes the job's whole common folder, not only the data of the
            // kept destination.
            Assert.False(Directory.Exists(job.ExternalCommonPath));
        }

        [Fact]
        public void RefusedTrialEndsInNormalMode()
        {
            var job = new TestJobDescription { ExecutionMode = ApplicationExecutionMode.Trial };
            var errors = new List<string>();
            var raised = new ManualResetEventSlim();
            job.RequestTrialModeError += (sender, e) => { errors.Add(e.Value); raised.Set(); };

            // The synchronous call returns with the mode already switched to Normal and the
            // refusal text raised once.
            job.UpdateStatus();
            Assert.Equal(ApplicationExecutionMode.Normal, job.ExecutionMode);
            Assert.Equal(new[] { "The licence server refused the request" }, errors);

            job.ExecutionMode = ApplicationExecutionMode.Trial;
            raised.Reset();
            job.UpdateStatusAsync();
            Assert.True(raised.Wait(10000));
            // The error event can arrive before the request has finished, so the test waits up to
            // 10 s for ActiveRequests to empty before it checks the final mode and TrialModeInfo.
            SpinWait.SpinUntil(() => !job.ActiveRequests.Any(), 10000);
            Assert.Equal(ApplicationExecutionMode.Normal, job.ExecutionMode);
            Assert.Null(job.TrialModeInfo);
            // Two errors in total, one for each update call.
            Assert.Equal(2, errors.Count);
        }

        [Fact]
        public void TaskQueueRunsEveryTaskWithinTheLimit()
        {
            int running = 0, maxRunning = 0, completed = 0;
            var results = new List<string>();
            var errors = new List<int>();
            var done = new ManualResetEventSlim();
            var queue = new TaskQueue<string, string>
            {
                MaxConcurrentTasks = 2,
                OnCreateTask = (q, number) => number <= 6 ? "task" + number : null,
                OnExecuteTask = (q, number, data) =>
                {
                    // The 50 ms sleep keeps tasks overlapping, so a queue that ran more than two
                    // at once would show it in maxRunning, which is updated under a lock.
                    int now = Interlocked.Increment(ref running);
                    lock (results) maxRunning = Math.Max(maxRunning, now);
                    Thread.Sleep(50);
                    Interlocked.Decrement(ref running);
                    // Task 3 always throws, so it reaches OnTaskError and never OnEndTask.
                    if (number == 3)
                        throw new IOException("fails every time");
                    return data + " done";
                },
                OnEndTask = (q, number, data, result) => { lock (results) results.Add(result); },
                OnTaskError = (q, number, data, error) => { lock (results) errors.Add(number); },
                OnJobCompleted = q => { Interlocked.Increment(ref completed); done.Set(); }
            };

            queue.RunAsync();

            Assert.True(done.Wait(30000));
            // The extra 200 ms gives a second OnJobCompleted call time to arrive, so the count of
            // 1 means it was not raised twice.
            Thread.Sleep(200);
            Assert.Equal(1, completed);
            // Six 50 ms tasks under a limit of 2 must reach exactly two running at once, no more
            // and no fewer.
            Assert.Equal(2, maxRunning);
            Assert.Equal(new[] { 3 }, errors);
            Assert.Equal(new[] { 1, 2, 4, 5, 6 }.Select(x => "task" + x + " done"), results.OrderBy(x => x));
            Assert.False(queue.HasTasks);
        }
    }
}
