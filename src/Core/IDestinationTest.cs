/*
 * Contract for testing a destination synchronously or asynchronously. Outcomes are reported
 * through the TestException, TestCancelled and TestSuccess events.
 */
using System;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Destination test interface
	/// </summary>
	public interface IDestinationTest
	{
		IBackupDestination Destination{get;}
		
		/// <summary>
		/// Start test
		/// </summary>
		void Test();
		void TestAsync();
		
		bool CancelTest();
		
		bool IsBusy { get; }
		
		event EventHandler<DestinationExceptionEventArgs> TestException;
		event EventHandler<EventArgs> TestCancelled;
		event EventHandler<EventArgs> TestSuccess;
		
		/// <summary>
		/// TestProgressForm uses TestSuccessfullyText and TestTitle as the message and title of a
		/// successful result.
		/// </summary>
		string TestSuccessfullyText { get; }
		
		string TestTitle { get; }
		
		IDestinationTestResult Result { get; }
	}
}
