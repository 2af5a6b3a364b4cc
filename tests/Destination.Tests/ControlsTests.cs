/*
 * Tests for the Windows Forms editors of the folder and FTP destinations, the test progress dialog
 * and the blank-zero numeric box. Each editor test builds a configuration, asks it for its control
 * and assigns the configuration through IConfigurationControl. It then reads and writes child
 * controls that Field finds by name. Edits go into the control's Destination configuration at
 * once, and reach the original object only after UpdateConfiguration. The dialog tests run a
 * destination test through TestProgressForm, which a one-minute timer can close, or through a
 * subclass that presses Cancel when the dialog is shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Net.Tortevik.Destination.CommonControls.Components;
using Net.Tortevik.Destination.CommonControls.Configuration;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Folder;
using Net.Tortevik.Destination.FTP;
using Xunit;

namespace Net.Tortevik.Destination.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Find searches every nested level of child controls, and Single throws when a name
        /// matches zero or several controls, so a renamed designer field makes the test fail at
        /// this lookup.
        /// </summary>
        private static T Field<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        [Fact]
        public void FolderControlShowsAndUpdatesTheConfiguration()
        {
            var configuration = new FolderDestinationConfiguration { Path = "/backups", UserName = "user", Password = "secret" };
            var control = configuration.GetConfigurationControl();
            ((IConfigurationControl)control).Configuration = configuration;

            Assert.Equal("/backups", Field<TextBox>(control, "pathTextBox").Text);
            Assert.Equal("user", Field<TextBox>(control, "userNameTextBox").Text);
            // Only the masking is checked; the password text is never read back from the box.
            Assert.True(Field<TextBox>(control, "passwordTextBox").UseSystemPasswordChar);
            Field<TextBox>(control, "pathTextBox").Text = "/other";
            Assert.Equal("/other", ((FolderDestinationConfiguration)((IConfigurationControl)control).Destination.Configuration).Path);
            Assert.Equal("/backups", configuration.Path);

            ((IConfigurationControl)control).UpdateConfiguration();
            // UpdateConfiguration copies the edited path back; the password was never touched in
            // the control and stays "secret".
            Assert.Equal("/other", configuration.Path);
            Assert.Equal("secret", configuration.Password);
        }

        [Fact]
        public void FtpControlShowsAndUpdatesTheConfiguration()
        {
            var configuration = new FtpDestinationConfiguration { Protocol = FtpProtocol.Sftp, Uri = "host", Port = 2222, Path = "backups", UserName = "user", Password = "secret", DataConnection = FtpDataConnection.Active,
                MaxTransferRate = 1000, BufferSize = 4096, MaxFileSize = 2048, Timeout = 5000, CheckSizeAfterUploading = false };
            var control = configuration.GetConfigurationControl();
            ((IConfigurationControl)control).Configuration = configuration;
            var tested = (FtpDestinationConfiguration)((IConfigurationControl)control).Destination.Configuration;
            // The values are compared as boxed objects, so their types must match too: 4096u needs
            // BufferSize to be uint and 2048L needs MaxFileSize to be long. The check shows these
            // fields survive assigning the configuration to the control even though no control for
            // them is inspected.
            Assert.Equal(new object[] { 1000, 4096u, 2048L, 5000, false }, new object[] { tested.MaxTransferRate, tested.BufferSize, tested.MaxFileSize, tested.Timeout, tested.CheckSizeAfterUploading });

            // The combo boxes show display names, so Sftp appears as "SFTP" and Active as
            // "Active".
            Assert.Equal("SFTP", Field<ComboBox>(control, "protocolComboBox").Text);
            Assert.Equal("host", Field<TextBox>(control, "hostTextBox").Text);
            Assert.Equal(2222, Field<SpecialNumericUpDown>(control, "portUpDown").Value);
            Assert.Equal("backups", Field<TextBox>(control, "pathTextBox").Text);
            Assert.Equal("Active", Field<ComboBox>(control, "dataConnectionComboBox").Text);

            Field<ComboBox>(control, "protocolComboBox").SelectedIndex = 0;
            // The host box takes a whole URI, which is stored in Uri unchanged.
            Field<TextBox>(control, "hostTextBox").Text = "ftp://server/folder";
            Field<SpecialNumericUpDown>(control, "portUpDown").Value = 0;
            Field<ComboBox>(control, "dataConnectionComboBox").SelectedIndex = 0;
            ((IConfigurationControl)control).UpdateConfiguration();

            Assert.Equal(FtpProtocol.Ftp, configuration.Protocol);
            Assert.Equal("ftp://server/folder", configuration.Uri);
            Assert.Equal(0, configuration.Port);
            Assert.Equal(FtpDataConnection.Passive, configuration.DataConnection);
            Assert.Equal("secret", configuration.Password);
        }

        /// <summary>
        /// Shows the dialog modally and returns its Result. The WinForms timer ticks on the
        /// dialog's own message loop and closes the form after 60000 ms if the test has not ended,
        /// so a test that hangs cannot block the run.
        /// </summary>
        private static TestProgressForm.TestResult RunTestProgressForm(IBackupDestination destination)
        {
            using (var form = new TestProgressForm { Destination = destination })
            using (var timeout = new Timer { Interval = 60000 })
            {
                timeout.Tick += (sender, e) => form.Close();
                timeout.Start();
                form.ShowDialog();
                // Result is read while both using blocks are still open, before the form and the
                // timer are disposed.
                return form.Result;
            }
        }

        /// <summary>
        /// Clicks Cancel as soon as the dialog has started its test.
        /// </summary>
        private class CancelledTestProgressForm : TestProgressForm
        {
            /// <summary>
            /// Exposes the protected Test so the caller can subscribe to it after ShowDialog has
            /// returned.
            /// </summary>
            public IDestinationTest StartedTest => Test;

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                // base.OnShown runs first, so the test has already started when Cancel is clicked
                // and the dialog closes while the test may still be busy.
                Field<Button>(this, "cancelButton").PerformClick();
            }
        }

        [Fact]
        public void TestProgressFormReportsTheTest()
        {
            // A fresh, existing folder lets the test pass and raise TestSuccess exactly once.
            var destination = new FolderDestinationConfiguration { Path = TestFiles.NewFolder(), JobDescription = new TestJobDescription() }.CreateDestination();
            int successes = 0;
            destination.Test.TestSuccess += (sender, e) => successes++;

            var result = RunTestProgressForm(destination);
            Assert.True(result.Success);
            // On success the dialog result carries the test's own success text and title.
            Assert.Equal(destination.Test.TestSuccessfullyText, result.Message);
            Assert.Equal(destination.Test.TestTitle, result.Title);
            Assert.Equal(1, successes);

            var file = TestFiles.NewFile(TestFiles.NewFolder(), "file", 1);
            // The path leads through an ordinary file, so the folder cannot be created and the
            // test fails with TestException.
            destination = new FolderDestinationConfiguration { Path = Path.Combine(file.FullName, "folder"), JobDescription = new TestJobDescription() }.CreateDestination();
            Exception error = null;
            destination.Test.TestException += (sender, e) => error = e.Exception;

            result = RunTestProgressForm(destination);
            Assert.False(result.Success);
            Assert.NotNull(error);
            // The dialog message starts with the outer message, a newline and the inner message,
            // and may go on after that. The error must carry an InnerException, or building the
            // expected text throws.
            Assert.StartsWith(error.Message + Environment.NewLine + error.InnerException.Message, result.Message);

            // Cancel while the test runs: a file stands where its folder goes, until the dialog is closed
            file = TestFiles.NewFile(TestFiles.NewFolder(), "file", 1);
            destination = new FolderDestinationConfiguration { Path = Path.Combine(file.FullName, "folder"), JobDescription = new TestJobDescription() }.CreateDestination();
            using (var form = new CancelledTestProgressForm { Destination = destination })
            {
                form.ShowDialog();
                // Deleting the file after the dialog closes means the still-running test is no
                // longer blocked by it, so only the cancellation decides the outcome.
                file.Delete();
                bool cancelled = false;
                form.StartedTest.TestCancelled += (sender, e) => cancelled = true;
                // The handler is attached only after ShowDialog returns. The loop waits up to 1000
                // × 10 ms = 10 s while the test is busy, calling DoEvents between checks to
                // process pending window messages.
                for (int i = 0; i < 1000 && form.StartedTest.IsBusy; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                Assert.True(cancelled);
                // A cancelled run leaves the dialog with no Result at all.
                Assert.Null(form.Result);
            }
        }

        [Fact]
        public void SpecialNumericUpDownLeavesZeroBlank()
        {
            using (var upDown = new SpecialNumericUpDown { Maximum = 100 })
            {
                upDown.Value = 21;
                Assert.Equal("21", upDown.Text);
                upDown.Value = 0;
                // Zero is shown as an empty box instead of "0", while any other value shows its
                // digits.
                Assert.Equal(string.Empty, upDown.Text);
            }
        }
    }
}
