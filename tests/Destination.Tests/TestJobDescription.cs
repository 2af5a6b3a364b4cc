/*
 * Provides test fixtures: a job description whose mode lives in a field, a reader for server
 * settings taken from DESTINATION_TEST_ environment variables, and helpers that make unique
 * temporary folders holding zero-filled files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Net.Tortevik.Destination.Core;

namespace Net.Tortevik.Destination.Tests
{
    /// <summary>
    /// The host's job description; its licence server always refuses.
    /// </summary>
    public class TestJobDescription : JobDescriptionBase
    {
        private ApplicationExecutionMode _mode = ApplicationExecutionMode.Normal;

        public TestJobDescription()
        {
            VendorName = "DestinationTests";
            // Each instance gets a new 32-hex-digit product name.
            ProductName = Guid.NewGuid().ToString("N");
            JobId = Guid.NewGuid();
        }

        public HashSet<Guid> AddedDestinations { get; } = new HashSet<Guid>();

        /// <summary>
        /// A destination counts as added only after a test puts its id into this set, which starts
        /// empty.
        /// </summary>
        protected override bool IsDestinationAdded(Guid destinationId) => AddedDestinations.Contains(destinationId);

        protected override string OnGetUserId() => "user";

        protected override ApplicationExecutionMode OnGetExecutionMode() => _mode;

        protected override void OnSetExecutionMode(ApplicationExecutionMode value) => _mode = value;

        protected override TrialModeInfo OnCheckRequestTrialMode(out string message)
        {
            message = "The licence server refused the request";
            // The caller gets null trial info plus the refusal message.
            return null;
        }

        protected override OutputFileFormat OnGetFileFormat() => OutputFileFormat.DateTime;
    }

    /// <summary>
    /// The test servers that tests/run.sh starts, read from its settings.
    /// </summary>
    public static class TestServers
    {
        /// <summary>
        /// Each property reads its variable again on every access. A missing variable throws,
        /// naming it, and a non-numeric port makes int.Parse throw.
        /// </summary>
        private static string Setting(string name) =>
            Environment.GetEnvironmentVariable("DESTINATION_TEST_" + name) ?? throw new InvalidOperationException("Run the tests with tests/run.sh: DESTINATION_TEST_" + name + " is not set");

        public static string Host => Setting("HOST");
        public static int FtpPort => int.Parse(Setting("FTP_PORT"));
        public static int FtpsImplicitPort => int.Parse(Setting("FTPS_IMPLICIT_PORT"));
        public static int SftpPort => int.Parse(Setting("SFTP_PORT"));
        public static string User => Setting("USER");
        public static string Password => Setting("PASSWORD");
        public static string Folder => Setting("FOLDER");
    }

    public static class TestFiles
    {
        public static string NewFolder()
        {
            // Each call gives a new folder such as destination-tests/<32 hex digits> under the
            // temp path. CreateDirectory also creates the parent, and nothing here deletes the
            // folder.
            var path = Path.Combine(Path.GetTempPath(), "destination-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static FileInfo NewFile(string folder, string name, int length)
        {
            var path = Path.Combine(folder, name);
            // Overwrites any existing file with length zero bytes. A negative length throws.
            File.WriteAllBytes(path, new byte[length]);
            return new FileInfo(path);
        }
    }
}
