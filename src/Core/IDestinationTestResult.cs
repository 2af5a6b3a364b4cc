/*
 * Observable test outcome: a TestResult value, None at start, plus a message.
 */
using System.ComponentModel;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Test result
	/// </summary>
	public interface IDestinationTestResult: INotifyPropertyChanged
	{
		TestResult Result { get; }
		
		string Message { get;}
	}
}
