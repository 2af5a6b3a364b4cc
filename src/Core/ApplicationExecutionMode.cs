namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Mode of application execution
	/// </summary>
	public enum ApplicationExecutionMode
	{
		/// <summary>
		/// First member, so it is the default value of an unset field.
		/// </summary>
		Unknown,
		/// <summary>
		/// Normal mode
		/// </summary>
		Normal,
		
		/// <summary>
		/// Trial  mode
		/// </summary>
		Trial
		
	}
}
