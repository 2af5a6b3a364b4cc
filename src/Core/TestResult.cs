namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Represents test result for destination
	/// </summary>
	public enum TestResult
	{
		/// <summary>
		/// Start state for <see cref="IDestinationTest.Result"/>
		/// </summary>
		None,
		
		/// <summary>
		/// Test success result
		/// </summary>
		Success,
		
		/// <summary>
		/// Test was failed
		/// </summary>
		Failed
	}
}
