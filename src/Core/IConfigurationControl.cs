namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Provide destination configuration control
	/// </summary>
	public interface IConfigurationControl
	{
		/// <summary>
		/// Destination configuration
		/// </summary>
		IDestinationConfiguration Configuration { get; set; }
		
		/// <summary>
		/// Backup desination for testing
		/// </summary>
		IBackupDestination Destination { get; }
		
		/// <summary>
		/// Apply all changes to the configuration
		/// </summary>
		void UpdateConfiguration();

		/// <summary>
		/// License level given to the configuration control by its host.
		/// </summary>
		int LicenseLevel { get; set; }
	}
}
