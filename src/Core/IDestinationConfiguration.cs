using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Net.Tortevik.Destination.Core
{
	/// <summary>
	/// Information about destination configuration
	/// </summary>
	public interface IDestinationConfiguration: ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// Provides name of the destination
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Provides title (visible text) of the destination
		/// </summary>
		string Title { get;}


		/// <summary>
		/// Configuration information
		/// </summary>
		IConfigurationInfo<IDestinationConfiguration> ConfigurationInfo { get; }

		/// <summary>
		/// Job description 
		/// </summary>
		IJobDescription JobDescription { get; set; }
		
		/// <summary>
		/// Create new destination from configuration
		/// </summary>
		/// <returns>new destination</returns>
		IBackupDestination CreateDestination();
		
		/// <summary>
		/// Gets destination configuration control.
		/// </summary>
		/// <returns>control that provice destination configuration</returns>
		Control GetConfigurationControl();

		/// <summary>
		/// Destination ID
		/// </summary>
		Guid DestinationId { get; set; }

		/// <summary>
		/// Keeping configuration information
		/// </summary>
		IBackupKeepInfo KeepInfo { get; set; }

		/// <summary>
		/// Check files size after uploading
		/// </summary>
		bool? CheckSizeAfterUploading { get; set; }

		/// <summary>
		/// Copies settings onto an existing instance, while Clone makes a new one. TestProgressForm
		/// needs Clone to return an IDestinationConfiguration, or it fails on the cast result.
		/// </summary>
		void CopyTo(IDestinationConfiguration configuration);
	}
}
