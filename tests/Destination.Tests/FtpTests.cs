using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.FTP;
using Xunit;

namespace Net.Tortevik.Destination.Tests
{
    public class FtpTests
    {
        private static FtpDestinationConfiguration CreateConfiguration(FtpProtocol protocol, int port, string folder) =>
            new FtpDestinationConfiguration
            {
                Protocol = protocol,
                Uri = string.Format("ftp://{0}:{1}/{2}", TestServers.Host, port, folder),
                UserName = TestServers.User,
                Password = TestServers.Password,
                JobDescription = new TestJobDescription()
            };

        /// <summary>
        /// Uploads two files into a new subfolder, then searches, verifies and deletes one.
        /// </summary>
        internal static void RoundTrip(IBackupDestination destination)
        {
            string local = TestFiles.NewFolder();
            // The "N" format yields 32 hex digits without dashes, giving each run its own folder
            // on the shared server.
            string folder = Guid.NewGuid().ToString("N");
            var files = destination.Files;

            files.CreateFolder(folder);
            Assert.True(files.IsFolderExists(folder));
            // The sizes 1000, 2000 and 1 bytes let the later checks tell the files apart by size.
            files.UploadFiles(new[] { TestFiles.NewFile(local, "a.bak", 1000), TestFiles.NewFile(local, "b.bak", 2000), TestFiles.NewFile(local, "c.log", 1) }, folder);

            var found = files.Search(folder, "*.bak");
            Assert.Equal(new[] { "a.bak", "b.bak" }, found.Select(x => x.Name).OrderBy(x => x));
            // Modification times must come back within 10 minutes of local time, so they are both
            // parsed and close to the upload time.
            Assert.All(found, x => Assert.True(Math.Abs((DateTime.Now - x.Attributes.UpdatedDateTime.Value).TotalMinutes) < 10));
            Assert.True(files.IsFileExists(folder + "/a.bak"));
            Assert.True(files.VerifyFile(new FileInfo(Path.Combine(local, "b.bak")), folder + "/b.bak", out _));
            // Local a.bak has 1000 bytes and remote b.bak has 2000, so verification fails.
            Assert.False(files.VerifyFile(new FileInfo(Path.Combine(local, "a.bak")), folder + "/b.bak", out _));

            files.DeleteFile(folder + "/a.bak");
            Assert.False(files.IsFileExists(folder + "/a.bak"));
            // A null pattern lists every file, so c.log appears again next to the remaining b.bak.
            Assert.Equal(new[] { "b.bak", "c.log" }, files.Search(folder, null).Select(x => x.Name).OrderBy(x => x));
        }

        [Theory]
        [InlineData(FtpProtocol.Ftp, FtpDataConnection.Passive)]
        [InlineData(FtpProtocol.Ftp, FtpDataConnection.Active)]
        [InlineData(FtpProtocol.SslExplicit, FtpDataConnection.Passive)]
        [InlineData(FtpProtocol.SslImplicit, FtpDataConnection.Active)]
        public void FilesRoundTrip(FtpProtocol protocol, FtpDataConnection dataConnection)
        {
            // Implicit SSL needs its own port; plain and explicit SSL share the ordinary FTP port.
            int port = protocol == FtpProtocol.SslImplicit ? TestServers.FtpsImplicitPort : TestServers.FtpPort;
            var configuration = CreateConfiguration(protocol, port, TestServers.Folder);
            configuration.DataConnection = dataConnection;
            // With TraceLog on, every command sent is logged with the " > " prefix, which the
            // asserts below match.
            configuration.TraceLog = true;
            var destination = configuration.CreateDestination();
            var log = new System.Collections.Generic.List<string>();
            destination.Logger.OnLog += (sender, e) => log.Add(e.Record.Message);

            RoundTrip(destination);

            Assert.Contains(log, x => x.StartsWith(" > RNTO "));
            // The password is logged only as "***".
            Assert.Contains(log, x => x.StartsWith(" > PASS ***"));
            // Active mode sends PORT and passive mode sends PASV, so each data connection setting
            // is proved to reach the wire.
            Assert.Contains(log, x => x.StartsWith(dataConnection == FtpDataConnection.Active ? " > PORT" : " > PASV"));
        }

        [Fact]
        public void TestPasses()
        {
            var test = CreateConfiguration(FtpProtocol.Ftp, TestServers.FtpPort, TestServers.Folder).CreateDestination().Test;
            test.Test();
            Assert.Equal(TestResult.Success, test.Result.Result);
        }

        [Fact]
        public void TooLargeFileIsRefusedAndTheUploadUndone()
        {
            var configuration = CreateConfiguration(FtpProtocol.Ftp, TestServers.FtpPort, TestServers.Folder);
            configuration.MaxFileSize = 2048;
            var files = configuration.CreateDestination().Files;
            string local = TestFiles.NewFolder();
            string folder = Guid.NewGuid().ToString("N");
            files.CreateFolder(folder);

            // The limit is inclusive: small.bak has exactly 2048 bytes and passes, while large.bak
            // has 2049 bytes, one over.
            var error = Assert.Throws<DestinationException>(() => files.UploadFiles(new[] { TestFiles.NewFile(local, "small.bak", 2048), TestFiles.NewFile(local, "large.bak", 2049) }, folder));

            Assert.Equal(1004, error.Code);
            // The folder ends up empty, so the already accepted small.bak does not remain either.
            Assert.Empty(files.Search(folder, null));
        }

        [Fact]
        public void MissingServerFolderFailsAtOnce()
        {
            var destination = CreateConfiguration(FtpProtocol.Ftp, TestServers.FtpPort, "missing-folder").CreateDestination();
            var watch = Stopwatch.StartNew();

            var error = Assert.Throws<DestinationException>(() => destination.Connection.IsActive = true);

            // The missing folder gives code 3001 and CanAttempt false, with the server's 550 reply
            // in the message.
            Assert.Equal(3001, error.Code);
            Assert.False(error.CanAttempt);
            Assert.Contains("550", error.Message);
            // Ending before the first retry delay (Attempts[0] milliseconds) shows that no retry
            // was waited for.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(DestinationConnectionBase.Attempts[0] / 1000.0));
        }

        [Fact]
        public void SecureProtocolsNeedLicenceLevelThreeOrTrial()
        {
            foreach (var protocol in new[] { FtpProtocol.SslExplicit, FtpProtocol.SslImplicit, FtpProtocol.Sftp })
            {
                // Only consistency and execution checks run here, so the port and empty folder are
                // never used to connect.
                var configuration = CreateConfiguration(protocol, 21, string.Empty);
                var job = (TestJobDescription)configuration.JobDescription;
                var destination = configuration.CreateDestination();

                destination.Consistency.CheckConsistency();
                Assert.Equal(ConsistencyType.Error, Assert.Single(destination.Consistency.Messages).Type);
                Assert.Contains(FtpProtocols.GetProtocolName(protocol), destination.Consistency.Messages.Single().Text);
                Assert.False(destination.CheckExecution(out string message));
                Assert.Equal(protocol + " option is available in Professional and Professional Plus versions only", message);

                // Licence level 3 clears both the consistency error and the execution block.
                job.LicenseLevel = 3;
                destination.Consistency.CheckConsistency();
                Assert.Empty(destination.Consistency.Messages);
                Assert.True(destination.CheckExecution(out _));

                job.LicenseLevel = 0;
                // Trial mode also unlocks the protocol, even with licence level 0.
                job.ExecutionMode = ApplicationExecutionMode.Trial;
                destination.Consistency.CheckConsistency();
                Assert.Empty(destination.Consistency.Messages);
                Assert.True(destination.CheckExecution(out _));
            }

            var empty = new FtpDestinationConfiguration { JobDescription = new TestJobDescription() }.CreateDestination();
            empty.Consistency.CheckConsistency();
            // An empty configuration raises only the "uri" and "user" codes; no code is raised for
            // the password.
            Assert.Equal(new[] { "uri", "user" }, empty.Consistency.Messages.Select(x => x.Code).OrderBy(x => x));

            // without its job description the check fails, and the async check tells so
            var withoutJob = new FtpDestinationConfiguration().CreateDestination();
            var completed = new System.Threading.ManualResetEventSlim();
            Exception error = null;
            withoutJob.Consistency.ConsistencyCheckComplete += (sender, e) => { error = (e as System.ComponentModel.AsyncCompletedEventArgs)?.Error; completed.Set(); };
            withoutJob.Consistency.CheckConsistencyAsync();
            Assert.True(completed.Wait(10000));
            // The failure is not thrown to the caller; it arrives as the Error of the completion
            // arguments.
            Assert.IsType<NullReferenceException>(error);
        }

        [Fact]
        public void CertificateForAnotherHostIsRefused()
        {
            // the test servers' certificate names TestServers.Host only
            var configuration = CreateConfiguration(FtpProtocol.SslExplicit, TestServers.FtpPort, TestServers.Folder);
            configuration.Uri = string.Format("ftp://localhost:{0}/{1}", TestServers.FtpPort, TestServers.Folder);

            // Connecting to "localhost" fails the TLS handshake with an AuthenticationException
            // wrapped in the DestinationException, instead of going on with the session.
            var error = Assert.Throws<DestinationException>(() => configuration.CreateDestination().Connection.IsActive = true);

            Assert.IsType<System.Security.Authentication.AuthenticationException>(error.InnerException);
        }
    }

    public class SftpTests
    {
        /// <summary>
        /// A null uri falls back to the test host, but an empty string is kept as it is, which
        /// FilesRoundTrip uses.
        /// </summary>
        private static IBackupDestination CreateDestination(string uri = null) =>
            new FtpDestinationConfiguration
            {
                Protocol = FtpProtocol.Sftp,
                Uri = uri ?? TestServers.Host,
                Port = TestServers.SftpPort,
                Path = TestServers.Folder,
                UserName = TestServers.User,
                Password = TestServers.Password,
                JobDescription = new TestJobDescription()
            }.CreateDestination();

        [Fact]
        public void FilesRoundTrip()
        {
            var destination = CreateDestination(string.Empty);
            // Without a host the Text reads "Not set".
            Assert.Equal("Not set", destination.Text);
            ((FtpDestinationConfiguration)destination.Configuration).Uri = TestServers.Host;
            // Once the host is set, Text joins the protocol, host, port and path as
            // "SFTP:host:port/folder".
            Assert.Equal(string.Format("SFTP:{0}:{1}/{2}", TestServers.Host, TestServers.SftpPort, TestServers.Folder), destination.Text);
            FtpTests.RoundTrip(destination);
        }

        [Fact]
        public void TestPasses()
        {
            var test = CreateDestination().Test;
            test.Test();
            Assert.Equal(TestResult.Success, test.Result.Result);
        }
    }
}
