namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Severity of logging.
	/// </summary>
	public enum Severity
	{
		/// <summary>
		/// Debug severity
		/// </summary>
		Debug=1,
		/// <summary>
		/// Information severity
		/// </summary>
		Info=2,
		/// <summary>
		/// Warning severity
		/// </summary>
		Warning=3,
		/// <summary>
		/// Error severity
		/// </summary>
		Error=4
	}
}
