/*
 * A progress dialog that runs a destination test on a copy of the configuration and closes when
 * the test ends. Shown clones Destination's configuration, builds a new destination from the
 * clone, subscribes to that destination's test events and starts the test asynchronously. Each
 * outcome handler sets Result, relays the event to the original destination's test when it derives
 * from DestinationTestBase, and closes the form. FormClosed then unsubscribes. Destination must be
 * set before the form is shown.
 */
using System;
using System.Windows.Forms;
using Net.Tortevik.Destination.Core;
using Net.Tortevik.Destination.Resources;

namespace Net.Tortevik.Destination.CommonControls.Configuration
{
	/// <summary>
	/// Description of TestProgressForm.
	/// </summary>
	public partial class TestProgressForm : Form
	{
		public TestProgressForm()
		{
			InitializeComponent();
		}
		
		public IBackupDestination Destination { get; set; }
		
		protected IDestinationTest Test { get; private set; }
		
		void CancelButtonClick(object sender, EventArgs e)
		{
			// Requests cancellation and closes at once without waiting for TestCancelled, so
			// Result keeps whatever value it already had.
			IDestinationTest test = Test;
			if(test != null){
				test.CancelTest();
				progressLabel.Text = Strings.TestCancellingText;
			}
			Close();
		}
		
		void TestProgressFormFormClosing(object sender, FormClosingEventArgs e)
		{
		}
		
		void TestProgressFormShown(object sender, EventArgs e)
		{
			// Cleared first, so a form shown with no Destination reports null rather than an
			// earlier result.
			Result = null;
			IBackupDestination destination = Destination;
			if(destination == null)
				return;
			// Because the test runs on a destination built from a cloned configuration, it does
			// not share the instance being edited.
			IDestinationConfiguration cfg = destination.Configuration.Clone() as IDestinationConfiguration;
			IBackupDestination dest = cfg.CreateDestination();
			IDestinationTest test = dest.Test;
			test.TestException += new EventHandler<DestinationExceptionEventArgs>(OnTestException);
			test.TestCancelled += new EventHandler<EventArgs>(OnTestCancelled);
			test.TestSuccess += new EventHandler<EventArgs>(OnTestSuccess);
			progressLabel.Text = Strings.TestRunningText;
			// Stored before TestAsync starts, so the Cancel button and FormClosed can reach the
			// running test.
			Test = test;
			test.TestAsync();
		}

		void TestProgressFormFormClosed(object sender, FormClosedEventArgs e)
		{
			IDestinationTest test = Test;
			if(test != null){
				// Fresh delegates can unsubscribe because delegate equality compares the target
				// and the method.
				test.TestException -= new EventHandler<DestinationExceptionEventArgs>(OnTestException);
				test.TestCancelled -= new EventHandler<EventArgs>(OnTestCancelled);
				test.TestSuccess -= new EventHandler<EventArgs>(OnTestSuccess);
			}
		}
		
		void OnTestException(object sender, DestinationExceptionEventArgs e)
		{
			IDestinationTest test = sender as IDestinationTest;
			System.Text.StringBuilder message = new System.Text.StringBuilder();
			// Walks the inner-exception chain, one message per line. For example, an outer "Upload
			// failed" wrapping "Access denied" gives those two lines in that order.
			for(Exception ex = e.Exception; ex != null; ex = ex.InnerException)
			{
				if(message.Length > 0)
					message.Append(Environment.NewLine);
				message.Append(ex.Message);
			}
			Result = new TestResult(false, message.ToString(), test.TestTitle);
			IBackupDestination destination = Destination;
			// The outcome of the cloned run is relayed to the original destination's test so that
			// its own listeners hear it.
			DestinationTestBase testControler = destination != null ? (destination.Test as DestinationTestBase) : null;
			if(testControler != null)
				testControler.RaiseTestException(e);
			Close();
		}
		
		void OnTestCancelled(object sender, EventArgs e)
		{
			// A cancelled test leaves Result null, the same as when no test ran.
			Result = null;
			IBackupDestination destination = Destination;
			DestinationTestBase testControler = destination != null ? (destination.Test as DestinationTestBase) : null;
			if(testControler != null)
				testControler.RaiseTestCancelled(e);
			Close();
		}
		
		void OnTestSuccess(object sender, EventArgs e)
		{
			IDestinationTest test = sender as IDestinationTest;
			Result = new TestResult(true, test.TestSuccessfullyText, test.TestTitle);
			IBackupDestination destination = Destination;
			DestinationTestBase testControler = destination != null ? (destination.Test as DestinationTestBase) : null;
			if(testControler != null)
				testControler.RaiseTestSuccess(e);
			Close();
		}
		
		/// <summary>
		/// Null until a test succeeds or fails; callers read it after the form closes.
		/// </summary>
		public TestResult Result { get; private set; }
		
		/// <summary>
		/// Immutable record of one test outcome: whether it succeeded, the message and the test
		/// title.
		/// </summary>
		public class TestResult
		{
			public TestResult(bool success, string message, string title)
			{
				Success = success;
				Message = message;
				Title = title;
			}
			
			public bool Success { get; private set; }
			public string Message { get; private set; }
			public string Title { get; private set; }
		}
	}
}
