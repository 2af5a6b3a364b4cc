// Does the part of the backup application that loads this library, and nothing more:
// it hands a destination its job description and runs the destination's jobs from the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Net.Tortevik.Destination.CommonControls.Configuration;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Folder;
using Net.Tortevik.Destination.FTP;
using Net.Tortevik.Destination.Settings.Defaults;

namespace Net.Tortevik.Destination.Example
{
    /// <summary>
    /// The host's job description: licence level 0, normal mode, and a licence server that always refuses.
    /// </summary>
    internal class ExampleJobDescription : JobDescriptionBase
    {
        /// <summary>
        /// Starts as Normal and is replaced by OnSetExecutionMode, so a mode set through the job
        /// description stays set for this instance.
        /// </summary>
        private ApplicationExecutionMode _mode = ApplicationExecutionMode.Normal;

        /// <summary>
        /// Each instance gets a fresh random JobId, so every run and every configure session is a
        /// separate job.
        /// </summary>
        public ExampleJobDescription()
        {
            VendorName = "Example";
            ProductName = "Destinations";
            JobId = Guid.NewGuid();
        }

        /// <summary>
        /// Reports every destination id as already added to the job.
        /// </summary>
        protected override bool IsDestinationAdded(Guid destinationId) => true;
        protected override string OnGetUserId() => Environment.UserName;
        protected override ApplicationExecutionMode OnGetExecutionMode() => _mode;
        protected override void OnSetExecutionMode(ApplicationExecutionMode value) => _mode = value;
        protected override OutputFileFormat OnGetFileFormat() => OutputFileFormat.DateTime;

        protected override TrialModeInfo OnCheckRequestTrialMode(out string message)
        {
            message = "The licence server refused the request.";
            return null;
        }
    }

    /// <summary>
    /// Deletes copies older than the destination's KeepInfo, and temporary files older than TemporaryHours.
    /// </summary>
    internal class ExampleCleanupHandler : ICleanupHandler
    {
        /// <summary>
        /// Starts at 24; Run overwrites it from --temp-hours before the destination exists. Cleanup
        /// reads it through KeepTemporaryFilesInHours.
        /// </summary>
        public int TemporaryHours { get; set; } = 24;

        /// <summary>
        /// The cutoff is now minus KeepMonths and then minus KeepDays. For example, KeepMonths 0
        /// and KeepDays 7 at 10 March 12:00 give 3 March 12:00. Only files updated strictly before
        /// that moment are selected. keepInfo must not be null because it is dereferenced straight
        /// away.
        /// </summary>
        public IEnumerable<IRemoteFileInfo> SelectToDelete(IBackupDestination destination, IRemoteFileInfo[] files, IBackupKeepInfo keepInfo, DestinationsWorkerResult workerResult)
        {
            var oldest = DateTime.Now.AddMonths(-keepInfo.KeepMonths).AddDays(-keepInfo.KeepDays);
            // One temporary extension is derived from each backup extension through the
            // destination's files; with only ".bak" listed, the result has a single entry.
            var temporary = BackupExtensions.Select(destination.Files.GetTemporaryFileExtansion).ToList();
            // Files whose names end in a temporary extension are never returned from this method,
            // however old they are.
            return files.Where(x => x.Attributes.UpdatedDateTime < oldest && !temporary.Any(x.Name.EndsWith));
        }

        public IEnumerable<string> ItemsForCleaning => Enumerable.Empty<string>();
        public IEnumerable<string> BackupExtensions => new[] { ".bak" };
        public int KeepTemporaryFilesInHours => TemporaryHours;
        /// <summary>
        /// No subfolders are returned, whatever the worker result holds.
        /// </summary>
        public IEnumerable<string> GetSubFolders(DestinationsWorkerResult workerResult) => Enumerable.Empty<string>();
        public bool IsRootCleanup => true;
    }

    /// <summary>
    /// Parses the command line, builds a folder or FTP configuration, creates the destination,
    /// checks it, runs one command and turns the outcome into an exit code.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Printed to standard error after every ArgumentException, so it must stay in step with
        /// the parsing order in Run.
        /// </summary>
        private const string Usage = @"Usage:
  Example.exe folder PATH [USER PASSWORD] [OPTIONS] COMMAND
  Example.exe ftp Ftp|SslExplicit|SslImplicit|Sftp URI PORT PATH USER PASSWORD Passive|Active [OPTIONS] COMMAND
  Example.exe configure folder|ftp
Commands:
  test                  test the destination
  upload FILE...        upload the files, then list the destination
  list [MASK]           list the destination's files
  delete REMOTE-PATH    delete a file
  cleanup               delete copies older than --keep-days and temporary files older than --temp-hours
Options:
  --keep-days N         keep copies N days (sets the destination's KeepInfo)
  --temp-hours N        keep temporary files N hours (default 24)
  --subfolder NAME      upload into / list this subfolder";

        /// <summary>
        /// Used twice: to tell a folder's optional USER from a command, and to validate the command
        /// itself.
        /// </summary>
        private static readonly string[] Commands = { "test", "upload", "list", "delete", "cleanup" };

        /// <summary>
        /// Windows Forms expects a single-threaded apartment for the dialogs that Configure shows.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Exit codes: 0 for success, 1 for a failure, refusal or cancelled dialog, and 2 for a
            // usage error. An ArgumentException thrown by library code also prints the usage and
            // returns 2.
            try
            {
                return Run(args.ToList());
            }
            catch (ArgumentException x)
            {
                Console.Error.WriteLine(x.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
            catch (Exception x)
            {
                Console.Error.WriteLine(x.Message);
                return 1;
            }
        }

        /// <summary>
        /// The arguments are consumed from the front in a fixed order: kind, destination arguments,
        /// options, command. Whatever remains belongs to the command.
        /// </summary>
        private static int Run(List<string> args)
        {
            // Running out of arguments throws ArgumentException, which Main reports with the usage
            // text.
            string Take()
            {
                if (args.Count == 0)
                    throw new ArgumentException("An argument is missing.");
                var value = args[0];
                args.RemoveAt(0);
                return value;
            }
            // The enum match ignores case. Enum.TryParse also accepts numeric strings such as "1".
            T Parse<T>(string value) where T : struct =>
                Enum.TryParse(value, true, out T result) ? result : throw new ArgumentException("Unknown value: " + value);

            string kind = Take();
            // Only one further argument is read for configure; anything after it is ignored.
            if (kind == "configure")
                return Configure(Take());

            DestinationConfigurationBase configuration;
            if (kind == "folder")
            {
                var folder = new FolderDestinationConfiguration { Path = Take() };
                // The next argument is taken as USER only if it is neither a command nor an
                // option. For example, "folder D:\b test" has no credentials, while "folder
                // \\srv\s bob pw test" reads bob and pw. A user literally named "list" would be
                // read as the command.
                if (args.Count > 0 && !Commands.Contains(args[0]) && !args[0].StartsWith("--"))
                {
                    folder.UserName = Take();
                    folder.Password = Take();
                }
                configuration = folder;
            }
            else if (kind == "ftp")
            {
                // Object initializer assignments run in textual order, so the Take calls consume
                // PROTOCOL, URI, PORT, PATH, USER, PASSWORD and the data connection in the order
                // the usage text shows.
                configuration = new FtpDestinationConfiguration
                {
                    Protocol = Parse<FtpProtocol>(Take()),
                    Uri = Take(),
                    Port = int.TryParse(Take(), out int port) ? port : throw new ArgumentException("PORT is not a number."),
                    Path = Take(),
                    UserName = Take(),
                    Password = Take(),
                    DataConnection = Parse<FtpDataConnection>(Take())
                };
            }
            else
                throw new ArgumentException("Unknown destination: " + kind);

            // Created before the options loop so that --temp-hours can set it.
            var cleanupHandler = new ExampleCleanupHandler();
            string subfolder = string.Empty;
            // Options are recognised only between the destination arguments and the command; an
            // option after the command is treated as one of the command's arguments.
            while (args.Count > 0 && args[0].StartsWith("--"))
            {
                string option = Take();
                if (option == "--subfolder")
                    subfolder = Take();
                else if (option == "--keep-days" && int.TryParse(Take(), out int days))
                    configuration.KeepInfo = new DefaultBackupKeepInfo { KeepDays = days };
                else if (option == "--temp-hours" && int.TryParse(Take(), out int hours))
                    cleanupHandler.TemporaryHours = hours;
                else
                    throw new ArgumentException("Wrong option: " + option);
            }
            string command = Take();
            // && binds tighter than ||, so the command is rejected if it is unknown, or if it is
            // upload or delete with no argument left.
            if (!Commands.Contains(command) || (command == "upload" || command == "delete") && args.Count == 0)
                throw new ArgumentException("Wrong command: " + command);

            // Set before CreateDestination, so the destination is built from a configuration that
            // already carries the job description.
            configuration.JobDescription = new ExampleJobDescription();
            var destination = configuration.CreateDestination();
            // Attached before the consistency check, so messages logged from then on reach the
            // console.
            destination.Logger.OnLog += (sender, e) => Console.WriteLine("[{0}] {1}", e.Record.Severity, e.Record.Message);
            Console.WriteLine("Destination: {0}", destination.Text);

            // Consistency messages are only printed; the run stops only when CheckExecution
            // refuses.
            destination.Consistency.CheckConsistency();
            foreach (var message in destination.Consistency.Messages)
                Console.WriteLine("{0}: {1}", message.Type, message.Text);
            if (!destination.CheckExecution(out string refusal))
            {
                Console.WriteLine("Refused: {0}", refusal);
                return 1;
            }

            // Files is created on first read and cached by BackupDestinationBase, so every step
            // below uses the same object.
            var files = destination.Files;
            switch (command)
            {
                case "test":
                    destination.Test.Test();
                    Console.WriteLine("{0}: {1}", destination.Test.Result.Result, destination.Test.Result.Message);
                    // Test catches failures itself, so the exit code comes from Result rather than
                    // from an exception.
                    return destination.Test.Result.Result == TestResult.Success ? 0 : 1;
                case "upload":
                    // With no --subfolder the path is empty; the folder is created only when the
                    // check reports it missing.
                    if (!files.IsFolderExists(subfolder))
                        files.CreateFolder(subfolder);
                    // Every remaining argument is a local file to upload; the switch then breaks
                    // to the listing below.
                    files.UploadFiles(args.Select(x => new FileInfo(x)), subfolder);
                    break;
                case "delete":
                    // Only the first remaining argument is used, and delete returns without
                    // listing.
                    files.DeleteFile(args[0]);
                    return 0;
                case "cleanup":
                    // The worker result holds a single DestinationResult for this destination, and
                    // the last argument is a callback that always returns false.
                    files.Cleanup(cleanupHandler, new DestinationsWorkerResult(new[] { new DestinationResult(destination, "cleanup") }), () => false);
                    break;
            }
            // Reached after upload, list and cleanup. A mask is passed only for list when it has
            // an argument; otherwise it is null.
            foreach (var file in files.Search(subfolder, args.Count > 0 && command == "list" ? args[0] : null))
                Console.WriteLine("{0:yyyy-MM-dd HH:mm}  {1}", file.Attributes.UpdatedDateTime, files.CombinePaths(subfolder, file.Name));
            return 0;
        }

        /// <summary>
        /// Shows the configuration control of a destination with OK and Test buttons, then prints the configuration.
        /// </summary>
        private static int Configure(string kind)
        {
            // An unknown kind throws ArgumentException, giving the usage text and exit code 2.
            DestinationConfigurationBase configuration =
                kind == "folder" ? new FolderDestinationConfiguration() :
                kind == "ftp" ? (DestinationConfigurationBase)new FtpDestinationConfiguration() :
                throw new ArgumentException("Unknown destination: " + kind);
            configuration.JobDescription = new ExampleJobDescription();
            var control = configuration.GetConfigurationControl();
            // The control must implement IConfigurationControl; otherwise this cast throws and
            // Main returns 1.
            var configurationControl = (IConfigurationControl)control;
            // Setting Configuration fills the control's fields from the new configuration.
            configurationControl.Configuration = configuration;

            var form = new Form { Text = configuration.Name, Width = 460, Height = 330 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var test = new Button { Text = "Test" };
            test.Click += (sender, e) =>
            {
                // Destination is built from the current field values, so a test does not alter the
                // configuration before OK. No message box appears when the progress form gives no
                // result.
                using (var progress = new TestProgressForm { Destination = configurationControl.Destination })
                {
                    progress.ShowDialog(form);
                    var result = progress.Result;
                    if (result != null)
                        MessageBox.Show(form, result.Message, result.Title, MessageBoxButtons.OK, result.Success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                }
            };
            // With right-to-left flow, OK is added first and ends up rightmost.
            buttons.Controls.AddRange(new Control[] { ok, test });
            control.Dock = DockStyle.Fill;
            // Windows Forms docks controls in reverse order of the collection, so the button
            // panel, added last, takes the bottom first and the filled control gets the remaining
            // space.
            form.Controls.Add(control);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            // Cancel or closing the window returns 1 and leaves the configuration unwritten.
            if (form.ShowDialog() != DialogResult.OK)
                return 1;

            // Copies the field values into the configuration before it is printed.
            configurationControl.UpdateConfiguration();
            // Prints public properties of value types and strings except Password. Reference-typed
            // properties such as JobDescription are skipped.
            foreach (var property in configuration.GetType().GetProperties().Where(x => x.Name != "Password" && (x.PropertyType.IsValueType || x.PropertyType == typeof(string))))
                Console.WriteLine("{0}: {1}", property.Name, property.GetValue(configuration));
            return 0;
        }
    }
}
