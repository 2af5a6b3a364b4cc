using System.ComponentModel;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information about backup destination
	/// </summary>
	public interface IBackupDestination: INotifyPropertyChanged
	{
		/// <summary>
		/// Visible text
		/// </summary>
		string Text { get; }
		
		/// <summary>
		/// Symbolic name
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Destination configuration
		/// </summary>
		IDestinationConfiguration Configuration { get; set; }
		
		IDestinationConnection Connection { get; }
		
		IDestinationConsistency Consistency { get; }
		
		IDestinationFiles Files { get; }
		
		/// <summary>
		/// TestProgressForm runs a test on a clone of this destination. It raises the outcome here
		/// only when this Test derives from DestinationTestBase.
		/// </summary>
		IDestinationTest Test { get; }
		
		ILogger Logger { get; }
		
		/// <summary>
		/// Indicate that destination is busy
		/// </summary>
		bool IsBusy { get; }
		
		/// <summary>
		/// Execution check
		/// </summary>
		/// <param name="message">message that will be appended to the log and return with false</param>
		/// <returns>true if ok!</returns>
		bool CheckExecution(out string message);
	}
}
