/*
 * Tests for the folder destination: file operations, the connection test, consistency checks,
 * cleanup, and the retry path for network shares. Each test builds a destination through
 * CreateDestination with a fresh TestJobDescription, on temporary folders from TestFiles. The
 * assembly attribute turns off parallel test runs for the whole test assembly, so the timing-based
 * waits here and in the other classes do not compete. Logger, Test and Consistency events are
 * collected into lists and flags, which the assertions then compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Folder;
using Net.Tortevik.Destination.Settings.Defaults;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Net.Tortevik.Destination.Tests
{
    public class FolderTests
    {
        private static IBackupDestination CreateDestination(string path, IBackupKeepInfo keepInfo = null) =>
            new FolderDestinationConfiguration { Path = path, JobDescription = new TestJobDescription(), KeepInfo = keepInfo }.CreateDestination();

        [Fact]
        public void FilesAreUploadedSearchedVerifiedAndDeleted()
        {
            string local = TestFiles.NewFolder();
            string path = Path.Combine(TestFiles.NewFolder(), "backups");
            var destination = CreateDestination(path);
            var log = new List<ILogRecord>();
            destination.Logger.OnLog += (sender, e) => log.Add(e.Record);
            var files = destination.Files;

            // The root "backups" folder did not exist yet, and creating "daily" also creates it.
            files.CreateFolder("daily");
            Assert.True(Directory.Exists(path));
            Assert.True(files.IsFolderExists("daily"));
            files.UploadFiles(new[] { TestFiles.NewFile(local, "a.bak", 10), TestFiles.NewFile(local, "b.bak", 20), }, "daily");
            // UploadFile takes an explicit target path, while UploadFiles keeps each file's name
            // inside the given folder.
            files.UploadFile(TestFiles.NewFile(local, "c.log", 5), "daily/c.log");

            // The "*.bak" pattern leaves out c.log.
            Assert.Equal(new[] { "a.bak", "b.bak" }, files.Search("daily", "*.bak").Select(x => x.Name).OrderBy(x => x));
            Assert.True(files.IsFileExists("daily/b.bak"));
            Assert.True(files.VerifyFile(new FileInfo(Path.Combine(local, "b.bak")), "daily/b.bak", out _));
            // a copy that can't be read at first is checked again, and its size still counts
            System.Threading.Tasks.Task.Delay(300).ContinueWith(x => TestFiles.NewFile(Path.Combine(path, "daily"), "late.bak", 20));
            // late.bak appears about 300 ms after this call starts, so the first read fails and is
            // retried. Then the local a.bak of 10 bytes is compared with the remote 20 bytes, so
            // the check fails and its message names the size 20.
            Assert.False(files.VerifyFile(new FileInfo(Path.Combine(local, "a.bak")), "daily/late.bak", out string message));
            Assert.Contains("20", message);

            files.DeleteFile("daily/b.bak");
            // Deleting b.bak leaves its sibling a.bak on disk.
            Assert.False(files.IsFileExists("daily/b.bak"));
            Assert.True(File.Exists(Path.Combine(path, "daily", "a.bak")));

            var own = TestFiles.NewFile(path, "own.bak", 3);
            // own.bak already lies in the destination root. Uploading it logs a message saying so
            // and leaves the file at 3 bytes instead of copying it onto itself.
            files.UploadFile(own);
            Assert.Contains(log, x => x.Message.Contains("own.bak") && x.Message.Contains("already"));
            Assert.Equal(3, new FileInfo(own.FullName).Length);
        }

        [Fact]
        public void TestPassesOnAFolderAndFailsOnAFile()
        {
            var test = CreateDestination(TestFiles.NewFolder()).Test;
            int successes = 0;
            test.TestSuccess += (sender, e) => successes++;
            // A synchronous run on an existing folder raises TestSuccess once and stores Success
            // in Result.
            test.Test();
            Assert.Equal(1, successes);
            Assert.Equal(TestResult.Success, test.Result.Result);

            var file = TestFiles.NewFile(TestFiles.NewFolder(), "file", 1);
            test = CreateDestination(Path.Combine(file.FullName, "folder")).Test;
            Exception error = null;
            test.TestException += (sender, e) => error = e.Exception;
            test.Test();
            Assert.NotNull(error);
            Assert.Equal(TestResult.Failed, test.Result.Result);
            // A failed run keeps the exception's message inside its result message.
            Assert.Contains(error.Message, test.Result.Message);
        }

        [Fact]
        public void AsyncTestIsCancelledWhileItRuns()
        {
            var destination = CreateDestination(TestFiles.NewFolder());
            var test = destination.Test;
            var cancelled = new System.Threading.ManualResetEventSlim();
            bool? cancelAccepted = null, busy = null;
            bool succeeded = false;
            test.TestSuccess += (sender, e) => succeeded = true;
            test.TestCancelled += (sender, e) => cancelled.Set();
            // Cancelling from inside OnConnected means the test is still busy, so CancelTest
            // accepts the request.
            destination.Connection.OnConnected += (sender, e) => { busy = test.IsBusy; cancelAccepted = test.CancelTest(); };

            test.TestAsync();

            Assert.True(cancelled.Wait(10000));
            Assert.True(busy);
            Assert.True(cancelAccepted);
            // The run is cancelled before it can report success. Afterwards it is idle, so a
            // second CancelTest has nothing to stop and returns false.
            Assert.False(succeeded);
            Assert.False(test.IsBusy);
            Assert.False(test.CancelTest());
        }

        [Fact]
        public void ConsistencyFollowsThePath()
        {
            var destination = CreateDestination(string.Empty);
            var consistency = destination.Consistency;
            var changes = new List<string>();
            consistency.ConsistencyChanged += (sender, e) => changes.Add(e.AddedMessage != null ? "+" + e.AddedMessage.Code : "-" + e.RemovedMessage.Code);

            consistency.CheckConsistency();
            Assert.Equal(ConsistencyType.Error, consistency.SearchMessage("path").Type);
            // A second check with an unchanged state raises no event, because changes are reported
            // only when a message is added or removed.
            consistency.CheckConsistency();
            Assert.Equal(new[] { "+path" }, changes);

            string path = Path.Combine(TestFiles.NewFolder(), "missing");
            ((FolderDestinationConfiguration)destination.Configuration).Path = path;
            // The destination's Text follows the configured path directly.
            Assert.Equal(path, destination.Text);
            consistency.CheckConsistency();
            Assert.Equal(ConsistencyType.Warning, consistency.SearchMessage("notexists").Type);
            // A missing folder replaces the "path" error with a "notexists" warning: first the
            // removal, then the addition.
            Assert.Equal(new[] { "+path", "-path", "+notexists" }, changes);

            Directory.CreateDirectory(path);
            var complete = new System.Threading.ManualResetEventSlim();
            System.ComponentModel.AsyncCompletedEventArgs completion = null;
            consistency.ConsistencyCheckComplete += (sender, e) => { completion = e as System.ComponentModel.AsyncCompletedEventArgs; complete.Set(); };
            consistency.CheckConsistencyAsync();
            Assert.True(complete.Wait(10000));
            // Once the folder exists, the asynchronous check clears every message and completes
            // without being cancelled.
            Assert.Empty(consistency.Messages);
            Assert.Equal(new[] { "+path", "-path", "+notexists", "-notexists" }, changes);
            Assert.False(completion.Cancelled);

            complete.Reset();
            // This handler stays attached. Deleting the folder makes the next check add
            // "notexists", which fires the handler and cancels that check, so completion reports
            // Cancelled.
            consistency.ConsistencyChanged += (sender, e) => consistency.CancelConsistencyCheck();
            Directory.Delete(path);
            consistency.CheckConsistencyAsync();
            Assert.True(complete.Wait(10000));
            Assert.True(completion.Cancelled);
        }

        private class TestCleanupHandler : ICleanupHandler
        {
            /// <summary>
            /// Picks for deletion every backup whose name starts with "old", with no dates
            /// involved.
            /// </summary>
            public IEnumerable<IRemoteFileInfo> SelectToDelete(IBackupDestination destination, IRemoteFileInfo[] files, IBackupKeepInfo keepInfo, DestinationsWorkerResult workerResult) =>
                files.Where(x => x.Name.StartsWith("old"));
            public IEnumerable<string> ItemsForCleaning => Enumerable.Empty<string>();
            public IEnumerable<string> BackupExtensions => new[] { ".bak" };
            /// <summary>
            /// Temporary files older than 24 hours count as stale.
            /// </summary>
            public int KeepTemporaryFilesInHours => 24;
            public IEnumerable<string> GetSubFolders(DestinationsWorkerResult workerResult) => Enumerable.Empty<string>();
            public bool IsRootCleanup => true;
        }

        [Fact]
        public void CleanupDeletesSelectedCopiesAndStaleTemporaryFiles()
        {
            string path = TestFiles.NewFolder();
            foreach (var name in new[] { "old.bak", "new.bak", "stale.tmp", "fresh.tmp" })
                TestFiles.NewFile(path, name, 1);
            // stale.tmp is set to 25 hours old, past the 24-hour limit, while fresh.tmp was just
            // written.
            File.SetLastWriteTime(Path.Combine(path, "stale.tmp"), DateTime.Now.AddHours(-25));
            var handler = new TestCleanupHandler();
            var workerResult = new DestinationsWorkerResult(new DestinationResult[0]);

            CreateDestination(path).Files.Cleanup(handler, workerResult, () => false);
            // Without keep info even the stale temporary file survives, so all four files remain.
            Assert.Equal(4, Directory.GetFiles(path).Length);

            CreateDestination(path, new DefaultBackupKeepInfo { KeepDays = 7 }).Files.Cleanup(handler, workerResult, () => false);
            // With KeepDays set, old.bak goes because the handler selects it and stale.tmp goes
            // because of its age, leaving fresh.tmp and new.bak.
            Assert.Equal(new[] { "fresh.tmp", "new.bak" }, Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(x => x));
        }

        [Fact]
        public void NetworkShareWithCredentialsFailsWithoutWindowsAfterRetries()
        {
            var configuration = new FolderDestinationConfiguration { Path = @"\\server\share\backups", UserName = "user", Password = "secret", JobDescription = new TestJobDescription() };
            var destination = configuration.CreateDestination();
            var log = new List<ILogRecord>();
            destination.Logger.OnLog += (sender, e) => log.Add(e.Record);

            // Setting IsActive opens the connection, which must use the credentials for the share.
            var error = Assert.Throws<DestinationException>(() => destination.Connection.IsActive = true);

            Assert.Equal(2001, error.Code);
            // The inner exception must be a TypeLoadException or a type derived from it.
            Assert.IsAssignableFrom<TypeLoadException>(error.InnerException);
            // Every attempt except the last logs one warning and one retry message, so both counts
            // are Attempts.Length − 1; with three attempts, two of each are logged.
            Assert.Equal(DestinationConnectionBase.Attempts.Length - 1, log.Count(x => x.Severity == Severity.Warning));
            Assert.Equal(DestinationConnectionBase.Attempts.Length - 1, log.Count(x => x.Message == "Trying the action again..."));
        }
    }
}
