namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Consistency type
	/// </summary>
	public enum ConsistencyType
	{
		/// <summary>
		/// Backup able to work on its own, but you need to address this issues
		/// </summary>
		Warning,
		/// <summary>
		/// Backup can't work with the destination. Configuration or destination structure must be fixed
		/// </summary>
		Error
	}
}
